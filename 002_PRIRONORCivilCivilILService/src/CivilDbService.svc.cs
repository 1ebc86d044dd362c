using System.Collections.Generic;
using PRIRONOR.Civil.CivilIL.BO;
using PRIRONOR.Civil.CivilIL.DO2021;
using System.ServiceModel;


namespace PRIRONOR.Civil.CivilIL.Service
{
    #region Interface

    [ServiceContract]
    public interface ICivilDbService
    {
        /// <summary>
        /// No operation here sets IsOneWay, so every call, even a void one, waits for the service's
        /// reply before the client continues.
        /// </summary>
        [OperationContract]
        void SendMessage(string msg);

        [OperationContract]
        List<C3DCorridorModel> GetAllDrawingCorridors();

        [OperationContract]
        List<C3DSubAssemblyModel> GetSubAssemblies(List<string> corridorsName);

        [OperationContract]
        List<C3DAssemblyPointsModel> GetSubAssemblyPoints(List<string> corridorsName);

        /// <summary>
        /// One textHeight applies to every corridor in the list.
        /// </summary>
        [OperationContract]
        void UpdateCorridorsElevation(List<C3DCorridorModel> list, double textHeight);

        [OperationContract]
        List<C3DTreeViewEntity> GetJunctionsData();

        [OperationContract]
        void SetJunctionsData(List<C3DTreeViewEntity> data);

        [OperationContract]
        void MTPipesIElevation();

        [OperationContract]
        List<C3DAlingmentModel> GetAllDrawingAlingments();

        [OperationContract]
        void SetSlopeToSelectedAlingments(List<C3DAlingmentModel> alingments);
        
        [OperationContract]
        void CalculateGridVolSurf(GridVolSurfDataModel data);

        [OperationContract]
        void GridVolSurfPreDefine(GridVolSurfDataModel data);

        [OperationContract]
        void UpdateBySurfaceSelection(GridVolSurfDataModel data);
        
        /// <summary>
        /// Out parameters go back to the client in the reply message, so the caller waits until the
        /// pick is done.
        /// </summary>
        [OperationContract]
        void SelectGridBasePoint(out double x,out double y);
        
        /// <summary>
        /// The caller passes x and y in, so this call has no point pick of its own and only returns
        /// the angle.
        /// </summary>
        [OperationContract]
        void SelectGridBaseAngle(double x,double y, out double angle);

        [OperationContract]
        void SelectGridStep(out double x, out double y);

        [OperationContract]
        void SetStationCtrlData(C3DStationCtrlModel c3DStationCtrlModel);

        [OperationContract]
        C3DStationCtrlModel GetPredefineStationCtrlData();
    }

    #endregion
}
