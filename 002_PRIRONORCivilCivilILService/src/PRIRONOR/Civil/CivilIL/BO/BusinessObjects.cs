using System.Collections.Generic;

namespace PRIRONOR.Civil.CivilIL.BO
{
    /// <summary>
    /// A node of the junctions tree.
    /// </summary>
    public class C3DTreeViewEntity
    {
        public string Name { get; set; }
        public List<C3DTreeViewEntity> Children { get; set; }
    }

    /// <summary>
    /// The grid volume surface Name, between the BaseSurface and the ComparisonSurface; the grid's
    /// base point is (X, Y), its Angle in radians, its cells StepX by StepY.
    /// </summary>
    public class GridVolSurfDataModel
    {
        public string Name { get; set; }
        public string BaseSurface { get; set; }
        public string ComparisonSurface { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Angle { get; set; }
        public double StepX { get; set; }
        public double StepY { get; set; }
    }
}
