/*
 * Bindable wrappers: a tree node whose children start as an empty collection, and a holder for the
 * grid settings the provider sends to the service.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Civil.CivilIL.BO;

namespace PRIRONOR.Civil.CivilIL2021App.Presentation.ViewModels
{
    public class MTreeViewModel
    {
        public string Name { get; set; }
        public ObservableCollection<MTreeViewModel> Children { get; set; } = new ObservableCollection<MTreeViewModel>();
    }

    public class GridVolSurfDataViewModel
    {
        public GridVolSurfDataModel Data { get; set; } = new GridVolSurfDataModel();
    }
}
