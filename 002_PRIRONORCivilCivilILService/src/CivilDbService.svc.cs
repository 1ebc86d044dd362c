using System;
using System.Collections.Generic;
using System.Linq;
using Cad;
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

    #region Service

    /// <summary>
    /// Carries out ICivilDbService on the active drawing.
    /// </summary>
    public class CivilDbService : ICivilDbService
    {
        public void SendMessage(string msg)
        {
            Drawing.Active.WriteMessage(msg);
        }

        public List<C3DCorridorModel> GetAllDrawingCorridors()
        {
            return Drawing.Active.Corridors.Select(c => new C3DCorridorModel { Name = c.Name }).ToList();
        }

        public List<C3DSubAssemblyModel> GetSubAssemblies(List<string> corridorsName)
        {
            return Named(corridorsName)
                .SelectMany(c => c.SubAssemblies.Select(s => new C3DSubAssemblyModel { Name = s.Name, CorridorName = c.Name }))
                .ToList();
        }

        public List<C3DAssemblyPointsModel> GetSubAssemblyPoints(List<string> corridorsName)
        {
            return Named(corridorsName).SelectMany(c => c.SubAssemblies)
                .SelectMany(s => s.Points.Select(p => new C3DAssemblyPointsModel { Code = p.Code, SubAssemblyName = s.Name }))
                .ToList();
        }

        public void UpdateCorridorsElevation(List<C3DCorridorModel> list, double textHeight)
        {
            foreach (Point point in Named(list.Select(c => c.Name)).SelectMany(c => c.SubAssemblies).SelectMany(s => s.Points))
            {
                LabelElevation(point, textHeight);
            }
        }

        public List<C3DTreeViewEntity> GetJunctionsData()
        {
            return Stored<List<C3DTreeViewEntity>>("Junctions");
        }

        public void SetJunctionsData(List<C3DTreeViewEntity> data)
        {
            Drawing.Active.Data["Junctions"] = data;
        }

        public void MTPipesIElevation()
        {
            foreach (Pipe pipe in Drawing.Active.Pipes)
            {
                LabelElevation(pipe.Start, Drawing.Active.TextSize);
                LabelElevation(pipe.End, Drawing.Active.TextSize);
            }
        }

        public List<C3DAlingmentModel> GetAllDrawingAlingments()
        {
            return Drawing.Active.Alignments.Select(a => new C3DAlingmentModel { Name = a.Name, Slope = a.Slope }).ToList();
        }

        public void SetSlopeToSelectedAlingments(List<C3DAlingmentModel> alingments)
        {
            foreach (C3DAlingmentModel model in alingments)
            {
                foreach (Alignment alignment in Drawing.Active.Alignments.Where(a => a.Name == model.Name))
                {
                    alignment.Slope = model.Slope;
                }
            }
        }

        public void CalculateGridVolSurf(GridVolSurfDataModel data)
        {
            throw new NotImplementedException();
        }

        public void GridVolSurfPreDefine(GridVolSurfDataModel data)
        {
            throw new NotImplementedException();
        }

        public void UpdateBySurfaceSelection(GridVolSurfDataModel data)
        {
            throw new NotImplementedException();
        }

        public void SelectGridBasePoint(out double x, out double y)
        {
            throw new NotImplementedException();
        }

        public void SelectGridBaseAngle(double x, double y, out double angle)
        {
            throw new NotImplementedException();
        }

        public void SelectGridStep(out double x, out double y)
        {
            throw new NotImplementedException();
        }

        public void SetStationCtrlData(C3DStationCtrlModel c3DStationCtrlModel)
        {
            Drawing.Active.Data["StationCtrl"] = c3DStationCtrlModel;
        }

        public C3DStationCtrlModel GetPredefineStationCtrlData()
        {
            return Stored<C3DStationCtrlModel>("StationCtrl");
        }

        private static IEnumerable<Corridor> Named(IEnumerable<string> corridorsName)
        {
            return Drawing.Active.Corridors.Where(c => corridorsName.Contains(c.Name));
        }

        private static void LabelElevation(Point point, double height)
        {
            Drawing.Active.Add(new Text { Value = point.Z.ToString("0.00"), X = point.X, Y = point.Y, Height = height });
        }

        /// <summary>
        /// The drawing's object stored under key, or a new one when there is none.
        /// </summary>
        private static T Stored<T>(string key) where T : new()
        {
            object data;
            return Drawing.Active.Data.TryGetValue(key, out data) ? (T) data : new T();
        }
    }

    #endregion
}
