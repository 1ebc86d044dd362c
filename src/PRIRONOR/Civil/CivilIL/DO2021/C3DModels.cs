/*
 * Flat records that the service returns and takes back: corridors, their subassemblies and point
 * codes, each linked to its parent only by name, alignments with a slope, and a station on a named
 * alignment.
 */
namespace PRIRONOR.Civil.CivilIL.DO2021
{
    public class C3DCorridorModel
    {
        public string Name { get; set; }
    }

    public class C3DSubAssemblyModel
    {
        public string Name { get; set; }
        public string CorridorName { get; set; }
    }

    public class C3DAssemblyPointsModel
    {
        public string Code { get; set; }
        public string SubAssemblyName { get; set; }
    }

    public class C3DAlingmentModel
    {
        public string Name { get; set; }
        public double Slope { get; set; }
    }

    public class C3DStationCtrlModel
    {
        public string AlignmentName { get; set; }
        public double Station { get; set; }
    }
}
