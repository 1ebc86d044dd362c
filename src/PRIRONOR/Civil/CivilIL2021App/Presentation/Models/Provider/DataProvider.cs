/*
 * Client side of the CAD service: each call goes over a basic-HTTP channel to the address
 * CivilDbServiceHost publishes. On the way, the junctions tree is converted between view models
 * and service entities, and only the data model inside a grid view model is sent. The host must
 * have opened the service before any call can succeed, as the tests arrange in their static
 * constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using PRIRONOR.Civil.CivilIL.BO;
using PRIRONOR.Civil.CivilIL.DO2021;
using PRIRONOR.Civil.CivilIL.Service;
using PRIRONOR.Civil.CivilIL2021App.Presentation.ViewModels;

namespace PRIRONOR.Civil.CivilIL2021App.Presentation.Models.Provider
{
    public class DataProvider : IDataProvider
    {
        /// <summary>
        /// One channel is built with the provider and kept for its whole life. Building a WCF
        /// channel does not contact the service, so a missing host shows up only at the first call.
        /// </summary>
        private readonly ICivilDbService service =
            new ChannelFactory<ICivilDbService>(new BasicHttpBinding(), CivilDbServiceHost.Address).CreateChannel();

        public void SendMessage(string msg) => service.SendMessage(msg);
        public List<C3DCorridorModel> GetAllDrawingCorridors() => service.GetAllDrawingCorridors();
        public List<C3DAlingmentModel> GetAllDrawingAlingments() => service.GetAllDrawingAlingments();
        public List<C3DSubAssemblyModel> GetSubAssemblies(List<string> corridorsName) => service.GetSubAssemblies(corridorsName);
        public List<C3DAssemblyPointsModel> GetSubAssemblyPoints(List<string> corridorsName) => service.GetSubAssemblyPoints(corridorsName);
        public void UpdateCorridorsElevation(List<C3DCorridorModel> list, double textHeight) => service.UpdateCorridorsElevation(list, textHeight);
        public ObservableCollection<MTreeViewModel> GetJunctionsData() => ToViewModels(service.GetJunctionsData());
        public void SetJunctionsData(ObservableCollection<MTreeViewModel> data) => service.SetJunctionsData(ToEntities(data));
        public void MTPipesIElevation() => service.MTPipesIElevation();
        public void SetSlopeToSelectedAlingments(List<C3DAlingmentModel> list) => service.SetSlopeToSelectedAlingments(list);
        /// <summary>
        /// These three grid calls send only the wrapped Data, serialized. Nothing the service
        /// changes in its copy comes back to the view model; picked values return through out
        /// parameters instead.
        /// </summary>
        public void CalculateGridVolSurf(GridVolSurfDataViewModel dataObject) => service.CalculateGridVolSurf(dataObject.Data);
        public void GridVolSurfPreDefine(GridVolSurfDataViewModel dataObject) => service.GridVolSurfPreDefine(dataObject.Data);
        public void UpdateBySurfaceSelection(GridVolSurfDataViewModel dataObject) => service.UpdateBySurfaceSelection(dataObject.Data);
        public void SelectGridBasePoint(out double x, out double y) => service.SelectGridBasePoint(out x, out y);
        public void SelectGridBaseAngle(double x, double y, out double angle) => service.SelectGridBaseAngle(x, y, out angle);
        public void SelectGridStep(out double x, out double y) => service.SelectGridStep(out x, out y);
        public C3DStationCtrlModel GetPredefineStationCtrlData() => service.GetPredefineStationCtrlData();
        public void SetStationCtrlData(C3DStationCtrlModel data) => service.SetStationCtrlData(data);

        /// <summary>
        /// Copies the tree recursively, one level per call. A leaf's empty Children gives an empty
        /// list, which ends the recursion, so depth is bounded only by the tree.
        /// </summary>
        private static List<C3DTreeViewEntity> ToEntities(IEnumerable<MTreeViewModel> nodes) =>
            nodes.Select(n => new C3DTreeViewEntity { Name = n.Name, Children = ToEntities(n.Children) }).ToList();

        /// <summary>
        /// The inverse of ToEntities. It builds a new ObservableCollection at every level, so the
        /// returned tree shares no collection with the lists the service sent.
        /// </summary>
        private static ObservableCollection<MTreeViewModel> ToViewModels(IEnumerable<C3DTreeViewEntity> nodes) =>
            new ObservableCollection<MTreeViewModel>(nodes.Select(n => new MTreeViewModel { Name = n.Name, Children = ToViewModels(n.Children) }));
    }
}
