/*
 * Declares the operations that the presentation controls rely on, grouped by the control that uses
 * them: the Junction Tool, Utility Tool, GridVolMapSurvey and Station controls. The model lists
 * returned by the corridor and alignment queries are the same types that the update methods take
 * back. Junction tree data, station control data and the grid settings object each move through
 * matching read and write calls. Grid picking methods hand their results back through out
 * parameters.
 */
using PRIRONOR.Civil.CivilIL.DO2021;
using PRIRONOR.Civil.CivilIL2021App.Presentation.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIRONOR.Civil.CivilIL2021App.Presentation.Models.Provider
{
    public interface IDataProvider
    {
        //------------------------- Junction Tool Ctrl -------------------------
        void SendMessage(string msg);
        List<C3DCorridorModel> GetAllDrawingCorridors();
        List<C3DAlingmentModel> GetAllDrawingAlingments();
        List<C3DSubAssemblyModel> GetSubAssemblies(List<string> corridorsName);
        List<C3DAssemblyPointsModel> GetSubAssemblyPoints(List<string> corridorsName);
        void UpdateCorridorsElevation(List<C3DCorridorModel> list, double textHeight);
        //---------------------------- JunctionTool Ctrl ----------------------------------
        ObservableCollection<MTreeViewModel> GetJunctionsData();
        /// <summary>
        /// Takes the same collection type that GetJunctionsData returns, so a tree can be read,
        /// edited in the view and written back.
        /// </summary>
        void SetJunctionsData(ObservableCollection<MTreeViewModel> data);

        //---------------------------- Utility Tool Ctrl ----------------------------------
        void MTPipesIElevation();
        void SetSlopeToSelectedAlingments(List<C3DAlingmentModel> list);

        //---------------------------- GridVolMapSurvey Ctrl ----------------------------------
        void CalculateGridVolSurf(GridVolSurfDataViewModel dataObject);
        void GridVolSurfPreDefine(GridVolSurfDataViewModel dataObject);
        void UpdateBySurfaceSelection(GridVolSurfDataViewModel dataObject);
        void SelectGridBasePoint(out double x, out double y);
        /// <summary>
        /// Takes a base point as input; its x and y match the out values that SelectGridBasePoint
        /// produces.
        /// </summary>
        void SelectGridBaseAngle(double x, double y, out double angle);
        void SelectGridStep(out double x, out double y);

        //---------------------- Station Ctrl (PropertyTab) ----------------------------------
        C3DStationCtrlModel GetPredefineStationCtrlData();
        /// <summary>
        /// Accepts the same model type that GetPredefineStationCtrlData returns.
        /// </summary>
        void SetStationCtrlData(C3DStationCtrlModel data);

    }
}
