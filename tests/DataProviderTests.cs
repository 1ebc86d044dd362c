/*
 * Drives the provider against the real service over HTTP. The stub host's drawing is reloaded from
 * drawing.xml before each test, and the console is captured to check what the service writes and
 * to feed typed points. The service host is opened once per test class. Parallel runs are off
 * because every test replaces the process-wide Drawing.Active and the Console streams.
 */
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Civil.CivilIL.Tests
{
    public class DataProviderTests
    {
        private readonly DataProvider provider = new DataProvider();
        private readonly StringWriter console = new StringWriter();

        /// <summary>
        /// xUnit builds a new instance for each test, so opening the host in the static constructor
        /// rather than the instance one keeps it to a single open host.
        /// </summary>
        static DataProviderTests() => new CivilDbServiceHost().Initialize();

        public DataProviderTests()
        {
            // Reloading per test undoes whatever earlier tests drew or stored. The path climbs
            // from the test binary's folder, so it depends on the depth of the build output.
            Drawing.Active = Drawing.Open(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "../../../../stubs/Cad/drawing.xml"));
            Console.SetOut(console);
        }

        /// <summary>
        /// Formats each drawn text as value@x,y/height, so whole label sets compare as strings in
        /// drawing order.
        /// </summary>
        private static IEnumerable<string> Labels() => Drawing.Active.Texts.Select(t => $"{t.Value}@{t.X},{t.Y}/{t.Height}");

        [Fact]
        public void SendMessageWritesOnTheCommandLine()
        {
            provider.SendMessage("hello");
            // Trim drops the line end that WriteLine appends.
            Assert.Equal("hello", console.ToString().Trim());
        }

        [Fact]
        public void CorridorListsKeepOnlyTheNamedCorridors()
        {
            Assert.Equal(new[] { "C1", "C2" }, provider.GetAllDrawingCorridors().Select(c => c.Name));
            List<string> named = new List<string> { "C2" };
            Assert.Equal(new[] { "C2 SA3", "C2 SA4" }, provider.GetSubAssemblies(named).Select(s => s.CorridorName + " " + s.Name));
            Assert.Equal(new[] { "SA3 L", "SA3 R", "SA4 L", "SA4 R" },
                provider.GetSubAssemblyPoints(named).Select(p => p.SubAssemblyName + " " + p.Code));
        }

        [Fact]
        public void CorridorElevationsAreLabelledAtTheirPoints()
        {
            provider.UpdateCorridorsElevation(new List<C3DCorridorModel> { new C3DCorridorModel { Name = "C1" } }, 1.5);
            // Four labels are expected, all at height 1.5 as passed in, not the drawing's TextSize
            // of 2.5 that the pipe labels use.
            Assert.Equal(new[] { "10.00@0,0/1.5", "10.25@4,0/1.5", "10.50@0,5/1.5", "10.75@4,5/1.5" }, Labels());
        }

        [Fact]
        public void JunctionsTreeRoundTripsWithNestedChildren()
        {
            // A freshly loaded drawing holds no junctions tree, so the first read is empty.
            Assert.Empty(provider.GetJunctionsData());
            MTreeViewModel node = new MTreeViewModel { Name = "J1", Children = { new MTreeViewModel { Name = "J2" } } };
            // The outer node has no Name, so a null name must survive the round trip. J2 sits
            // three levels down: root, then J1, then J2.
            provider.SetJunctionsData(new ObservableCollection<MTreeViewModel> { new MTreeViewModel { Children = { node } } });
            Assert.Equal("J2", provider.GetJunctionsData().Single().Children.Single().Children.Single().Name);
        }

        [Fact]
        public void PipeEndsAreLabelledWithTheirInvertElevations()
        {
            provider.MTPipesIElevation();
            // Labels go at pipe ends at the drawing's text size. The two 8.10 labels at 30,0 mark
            // where one pipe's end and the next pipe's start meet.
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
            // Before anything is stored, the service returns an object rather than null, with a
            // null AlignmentName.
            Assert.Null(provider.GetPredefineStationCtrlData().AlignmentName);
            provider.SetStationCtrlData(new C3DStationCtrlModel { AlignmentName = "A1", Station = 120 });
            Assert.Equal(120, provider.GetPredefineStationCtrlData().Station);
        }

        [Fact]
        public void GridPicksComeFromTypedPoints()
        {
            // Points are typed in the order they are asked for. Base 3,4 comes first, then 4,5,
            // which lies at atan2(1,1) = π/4 from it. The last two, 1,1 and 6,3, differ by 5 and
            // 2, which gives the steps.
            Console.SetIn(new StringReader("3,4\n4,5\n1,1\n6,3\n"));
            double x, y, angle;
            provider.SelectGridBasePoint(out x, out y);
            provider.SelectGridBaseAngle(x, y, out angle);
            // Equal to 9 decimal places, since the angle comes from floating-point trigonometry.
            Assert.Equal(Math.PI / 4, angle, 9);
            provider.SelectGridStep(out x, out y);
            Assert.Equal(new[] { 5.0, 2.0 }, new[] { x, y });
        }

        [Fact]
        public void TurnedGridVolumeIsFillOneWayRoundAndCutTheOther()
        {
            GridVolSurfDataViewModel grid = new GridVolSurfDataViewModel { Data = { Name = "G", BaseSurface = "Ground",
                ComparisonSurface = "Design", X = -1, Y = -1, Angle = Math.PI / 2, StepX = 5, StepY = 5 } };
            provider.CalculateGridVolSurf(grid);
            grid.Data.BaseSurface = "Design";
            grid.Data.ComparisonSurface = "Ground";
            provider.CalculateGridVolSurf(grid);
            // Swapping the base and comparison surfaces swaps cut and fill. Contains then EndsWith
            // also fixes the order: fill from the first run, cut from the second.
            Assert.Contains("Cut: 0.00 Fill: 450.00\n", console.ToString());
            Assert.EndsWith("Cut: 450.00 Fill: 0.00\n", console.ToString());
            // Cell centres at 1.5, 6.5 and 11.5 each way: the grid turns about its base point.
            List<Point> centres = Drawing.Active.Surfaces[2].Points;
            // Drawing.Add removes any surface of the same name before appending. The second run's
            // G therefore replaces the first and sits after the drawing's two surfaces. Nine
            // centres make a 3 by 3 grid, and the sums are rounded so floating error does not
            // break the comparison.
            Assert.Equal("9 58.5 58.5", $"{centres.Count} {Math.Round(centres.Sum(p => p.X), 9)} {Math.Round(centres.Sum(p => p.Y), 9)}");
        }
    }
}
