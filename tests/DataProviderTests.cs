using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Cad;
using PRIRONOR.Civil.CivilIL.DO2021;
using PRIRONOR.Civil.CivilIL.Service;
using PRIRONOR.Civil.CivilIL2021App.Presentation.Models.Provider;
using PRIRONOR.Civil.CivilIL2021App.Presentation.ViewModels;
using Xunit;

// The service is opened once, on its one port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Civil.CivilIL.Tests
{
    public class DataProviderTests
    {
        private readonly DataProvider provider = new DataProvider();
        private readonly StringWriter console = new StringWriter();

        static DataProviderTests()
        {
            new CivilDbServiceHost().Initialize();
        }

        public DataProviderTests()
        {
            Drawing.Active = Drawing.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Cad/drawing.xml"));
            Console.SetOut(console);
        }

        private IEnumerable<string> Labels()
        {
            return Drawing.Active.Texts.Select(t => t.Value + "@" + t.X + "," + t.Y + "/" + t.Height);
        }

        [Fact]
        public void SendMessageWritesOnTheCommandLine()
        {
            provider.SendMessage("hello");
            Assert.Equal("hello", console.ToString().Trim());
        }

        [Fact]
        public void CorridorListsKeepOnlyTheNamedCorridors()
        {
            Assert.Equal(new[] { "C1", "C2" }, provider.GetAllDrawingCorridors().Select(c => c.Name));
            List<string> named = new List<string> { "C2", "none" };
            Assert.Equal(new[] { "C2 SA3", "C2 SA4" }, provider.GetSubAssemblies(named).Select(s => s.CorridorName + " " + s.Name));
            Assert.Equal(new[] { "SA3 L", "SA3 R", "SA4 L", "SA4 R" },
                provider.GetSubAssemblyPoints(named).Select(p => p.SubAssemblyName + " " + p.Code));
        }

        [Fact]
        public void CorridorElevationsAreLabelledAtTheirPoints()
        {
            provider.UpdateCorridorsElevation(new List<C3DCorridorModel> { new C3DCorridorModel { Name = "C1" } }, 1.5);
            Assert.Equal(new[] { "10.00@0,0/1.5", "10.25@4,0/1.5", "10.50@0,5/1.5", "10.60@2,5/1.5", "10.75@4,5/1.5" }, Labels());
        }

        [Fact]
        public void JunctionsTreeRoundTripsWithNestedChildren()
        {
            Assert.Empty(provider.GetJunctionsData());
            MTreeViewModel leaf = new MTreeViewModel { Name = "J1.1.1" };
            MTreeViewModel node = new MTreeViewModel { Name = "J1.1", Children = { leaf } };
            provider.SetJunctionsData(new ObservableCollection<MTreeViewModel> { new MTreeViewModel { Name = "J1", Children = { node } }, leaf });
            ObservableCollection<MTreeViewModel> tree = provider.GetJunctionsData();
            Assert.Equal(new[] { "J1", "J1.1.1" }, tree.Select(n => n.Name));
            Assert.Equal("J1.1.1", tree[0].Children.Single().Children.Single().Name);
        }

        [Fact]
        public void PipeEndsAreLabelledWithTheirInvertElevations()
        {
            provider.MTPipesIElevation();
            Assert.Equal(new[] { "8.40@0,0/2.5", "8.10@30,0/2.5", "8.10@30,0/2.5", "7.75@30,40/2.5" }, Labels());
        }

        [Fact]
        public void SlopeIsSetOnTheChosenAlignmentOnly()
        {
            provider.SetSlopeToSelectedAlingments(new List<C3DAlingmentModel> { new C3DAlingmentModel { Name = "A2", Slope = 0.05 } });
            Assert.Equal(new[] { "A1 0.01", "A2 0.05" }, provider.GetAllDrawingAlingments().Select(a => a.Name + " " + a.Slope));
        }

        [Fact]
        public void StationCtrlDataIsNewUntilStored()
        {
            Assert.Null(provider.GetPredefineStationCtrlData().AlignmentName);
            provider.SetStationCtrlData(new C3DStationCtrlModel { AlignmentName = "A1", Station = 120 });
            C3DStationCtrlModel data = provider.GetPredefineStationCtrlData();
            Assert.Equal("A1 120", data.AlignmentName + " " + data.Station);
        }
    }
}
