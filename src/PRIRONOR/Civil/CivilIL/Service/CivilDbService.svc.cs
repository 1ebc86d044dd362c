/*
 * Exposes the active drawing to a WCF client through Drawing.Active. The service lists corridors,
 * subassemblies, points and alignments, adds elevation text labels, sets alignment slopes, keeps
 * junction and station settings in the drawing's Data dictionary, and builds grid volume surfaces.
 * Grid parameters come from the three Select calls. GridVolSurfPreDefine adds a surface of cell
 * centres named data.Name. UpdateBySurfaceSelection then sets each centre's Z to the comparison
 * elevation minus the base elevation. CalculateGridVolSurf runs those two steps in that order and
 * then reports cut and fill.
 */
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

    public class CivilDbService : ICivilDbService
    {
        public void SendMessage(string msg) => Drawing.Active.WriteMessage(msg);

        public List<C3DCorridorModel> GetAllDrawingCorridors() =>
            Drawing.Active.Corridors.Select(c => new C3DCorridorModel { Name = c.Name }).ToList();

        /// <summary>
        /// Pairs each subassembly with its owning corridor's name. Requested names that match no
        /// drawing corridor add nothing.
        /// </summary>
        public List<C3DSubAssemblyModel> GetSubAssemblies(List<string> corridorsName) => Named(corridorsName)
            .SelectMany(c => c.SubAssemblies.Select(s => new C3DSubAssemblyModel { Name = s.Name, CorridorName = c.Name })).ToList();

        /// <summary>
        /// Flattens across all matched corridors, so each point keeps its subassembly name but not
        /// its corridor name.
        /// </summary>
        public List<C3DAssemblyPointsModel> GetSubAssemblyPoints(List<string> corridorsName) => Named(corridorsName)
            .SelectMany(c => c.SubAssemblies)
            .SelectMany(s => s.Points.Select(p => new C3DAssemblyPointsModel { Code = p.Code, SubAssemblyName = s.Name })).ToList();

        public void UpdateCorridorsElevation(List<C3DCorridorModel> list, double textHeight)
        {
            // Only Name is read from the incoming models. Matching runs over the drawing's
            // corridors, so a name repeated in the list still labels each point once.
            foreach (Point point in Named(list.Select(c => c.Name)).SelectMany(c => c.SubAssemblies).SelectMany(s => s.Points))
            {
                LabelElevation(point, textHeight);
            }
        }

        /// <summary>
        /// When nothing is stored under the key yet, an empty list comes back instead of null.
        /// </summary>
        public List<C3DTreeViewEntity> GetJunctionsData() => Stored<List<C3DTreeViewEntity>>("Junctions");

        /// <summary>
        /// Replaces the whole stored list rather than merging with it.
        /// </summary>
        public void SetJunctionsData(List<C3DTreeViewEntity> data) => Drawing.Active.Data["Junctions"] = data;

        public void MTPipesIElevation()
        {
            // Both ends of every pipe get a label at the drawing's own text size, so a point
            // shared by two pipes is labelled twice.
            foreach (Pipe pipe in Drawing.Active.Pipes)
            {
                LabelElevation(pipe.Start, Drawing.Active.TextSize);
                LabelElevation(pipe.End, Drawing.Active.TextSize);
            }
        }

        public List<C3DAlingmentModel> GetAllDrawingAlingments() =>
            Drawing.Active.Alignments.Select(a => new C3DAlingmentModel { Name = a.Name, Slope = a.Slope }).ToList();

        public void SetSlopeToSelectedAlingments(List<C3DAlingmentModel> alingments)
        {
            foreach (C3DAlingmentModel model in alingments)
            {
                // Every alignment with that name gets the slope, and unmatched names are ignored.
                // If a name repeats in the list, its last entry wins.
                foreach (Alignment alignment in Drawing.Active.Alignments.Where(a => a.Name == model.Name))
                {
                    alignment.Slope = model.Slope;
                }
            }
        }

        public void CalculateGridVolSurf(GridVolSurfDataModel data)
        {
            // SurfaceNamed takes the first surface with a given name. If a surface named data.Name
            // already exists, the update and the sums work on that one.
            GridVolSurfPreDefine(data);
            UpdateBySurfaceSelection(data);
            List<Point> points = SurfaceNamed(data.Name).Points;
            // Cell area times the summed Z gives volume. With StepX 2, StepY 3 and Z values -0.5,
            // 1.2 and 0.4, cut is -6 × -0.5 = 3 and fill is 6 × 1.6 = 9.6.
            double cell = data.StepX * data.StepY;
            double cut = -cell * points.Where(p => p.Z < 0).Sum(p => p.Z), fill = cell * points.Where(p => p.Z > 0).Sum(p => p.Z);
            Drawing.Active.WriteMessage($"Cut: {cut:0.00} Fill: {fill:0.00}");
        }

        public void GridVolSurfPreDefine(GridVolSurfDataModel data)
        {
            // Math.Cos takes radians, which matches the Atan2 result from SelectGridBaseAngle.
            double cos = Math.Cos(data.Angle), sin = Math.Sin(data.Angle);
            List<Point> basePoints = SurfaceNamed(data.BaseSurface).Points;
            // Rotates each base point into the grid frame, with its origin at (data.X, data.Y) and
            // u along the grid direction.
            double[] u = basePoints.Select(p => (p.X - data.X) * cos + (p.Y - data.Y) * sin).ToArray();
            double[] v = basePoints.Select(p => (p.Y - data.Y) * cos - (p.X - data.X) * sin).ToArray();
            // Enumerable.Max throws on an empty sequence, so a base surface with no points stops
            // here.
            double uMax = u.Max(), vMax = v.Max();
            List<Point> centres = new List<Point>();
            // Starting at Floor(min/step) makes the first cell hold the minimum. Cells are added
            // while their lower edge is below the maximum. With step 10 and u from -3 to 25, i
            // runs from -1 to 2, giving centres at -5, 5, 15 and 25.
            for (double i = Math.Floor(u.Min() / data.StepX); i * data.StepX < uMax; i++)
            {
                for (double j = Math.Floor(v.Min() / data.StepY); j * data.StepY < vMax; j++)
                {
                    // Takes the centre of the cell and rotates it back to world coordinates, the
                    // inverse of the rotation above.
                    double cu = (i + 0.5) * data.StepX, cv = (j + 0.5) * data.StepY;
                    centres.Add(new Point { X = data.X + cu * cos - cv * sin, Y = data.Y + cu * sin + cv * cos });
                }
            }
            // The centres keep their default Z until UpdateBySurfaceSelection sets it.
            Drawing.Active.Add(new Surface { Name = data.Name, Points = centres });
        }

        public void UpdateBySurfaceSelection(GridVolSurfDataModel data)
        {
            Surface baseSurface = SurfaceNamed(data.BaseSurface), comparison = SurfaceNamed(data.ComparisonSurface);
            foreach (Point point in SurfaceNamed(data.Name).Points)
            {
                // A positive Z means the comparison surface lies above the base;
                // CalculateGridVolSurf counts that as fill.
                point.Z = comparison.ElevationAt(point.X, point.Y) - baseSurface.ElevationAt(point.X, point.Y);
            }
        }

        public void SelectGridBasePoint(out double x, out double y)
        {
            Point point = Drawing.Active.GetPoint("Grid base point");
            x = point.X;
            y = point.Y;
        }

        public void SelectGridBaseAngle(double x, double y, out double angle)
        {
            Point point = Drawing.Active.GetPoint("Grid angle");
            // Radians in the range -π to π, measured from the base point to the picked point.
            angle = Math.Atan2(point.Y - y, point.X - x);
        }

        public void SelectGridStep(out double x, out double y)
        {
            Point corner = Drawing.Active.GetPoint("Grid cell corner"), opposite = Drawing.Active.GetPoint("Opposite corner");
            // Absolute values make the result the same whichever corner is picked first.
            x = Math.Abs(corner.X - opposite.X);
            y = Math.Abs(corner.Y - opposite.Y);
        }

        public void SetStationCtrlData(C3DStationCtrlModel c3DStationCtrlModel) => Drawing.Active.Data["StationCtrl"] = c3DStationCtrlModel;

        public C3DStationCtrlModel GetPredefineStationCtrlData() => Stored<C3DStationCtrlModel>("StationCtrl");

        /// <summary>
        /// Results follow the drawing's corridor order, not the order of the requested names.
        /// </summary>
        private static IEnumerable<Corridor> Named(IEnumerable<string> corridorsName) =>
            Drawing.Active.Corridors.Where(c => corridorsName.Contains(c.Name));

        /// <summary>
        /// Enumerable.First throws InvalidOperationException when no surface has this name.
        /// </summary>
        private static Surface SurfaceNamed(string name) => Drawing.Active.Surfaces.First(s => s.Name == name);

        /// <summary>
        /// The label sits at the point's X and Y and shows Z rounded to two decimals.
        /// </summary>
        private static void LabelElevation(Point point, double height) =>
            Drawing.Active.Add(new Text { Value = point.Z.ToString("0.00"), X = point.X, Y = point.Y, Height = height });

        /// <summary>
        /// A missing key yields a new T. A stored value of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static T Stored<T>(string key) where T : new()
        {
            object data;
            return Drawing.Active.Data.TryGetValue(key, out data) ? (T) data : new T();
        }
    }
}
