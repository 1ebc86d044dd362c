/*
 * Plain data passed between the app and the service: a recursive tree of names for the junctions,
 * and the settings of a turned volume grid between two named surfaces.
 */
using System.Collections.Generic;

namespace PRIRONOR.Civil.CivilIL.BO
{
    // A node of the junctions tree.
    public class C3DTreeViewEntity
    {
        public string Name { get; set; }
        /// <summary>
        /// No default list here, so Children is null unless set; ToViewModels in DataProvider calls
        /// Select on it at every level and so needs a list, which ToEntities always supplies.
        /// </summary>
        public List<C3DTreeViewEntity> Children { get; set; }
    }

    public class GridVolSurfDataModel
    {
        public string Name { get; set; }
        public string BaseSurface { get; set; }
        public string ComparisonSurface { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Angle { get; set; } // radians
        public double StepX { get; set; }
        public double StepY { get; set; }
    }
}
