// Stands in for the CAD host (AutoCAD Civil 3D), which is not rebuilt: a drawing read from an XML
// file, the console as its command line and screen, and the loading of an add-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;

namespace Cad
{
    public interface IPlugin
    {
        void Initialize();
    }

    public class Point
    {
        [XmlAttribute] public string Code;
        [XmlAttribute] public double X, Y, Z;
    }

    public class SubAssembly
    {
        [XmlAttribute] public string Name;
        public List<Point> Points;
    }

    public class Corridor
    {
        [XmlAttribute] public string Name;
        public List<SubAssembly> SubAssemblies;
    }

    public class Alignment
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public double Slope;
    }

    // The Z of Start and End is the invert elevation at that end.
    public class Pipe
    {
        [XmlAttribute] public string Name;
        public Point Start, End;
    }

    public class Surface
    {
        [XmlAttribute] public string Name;
        public List<Point> Points;

        /// <summary>
        /// This returns the Z of the single nearest stored point, with no interpolation, and throws
        /// if Points is empty. A Civil 3D surface instead interpolates over its triangles.
        /// </summary>
        public double ElevationAt(double x, double y) => Points.OrderBy(p => (p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y)).First().Z;
    }

    public class Text
    {
        public string Value;
        public double X, Y, Height;
    }

    public class Drawing
    {
        public static Drawing Active;

        [XmlAttribute] public double TextSize = 2.5;
        public List<Corridor> Corridors;
        public List<Alignment> Alignments;
        public List<Pipe> Pipes;
        public List<Surface> Surfaces;
        public List<Text> Texts;

        [XmlIgnore] public Dictionary<string, object> Data = new Dictionary<string, object>();

        public static Drawing Open(string path) =>
            (Drawing) new XmlSerializer(typeof(Drawing)).Deserialize(new StringReader(File.ReadAllText(path)));

        public void Add(Text text)
        {
            Texts.Add(text);
            Console.WriteLine("Text {0} drawn at {1},{2}", text.Value, text.X, text.Y);
        }

        public void Add(Surface surface)
        {
            Surfaces.RemoveAll(s => s.Name == surface.Name);
            Surfaces.Add(surface);
            Console.WriteLine("Surface {0} drawn with {1} points", surface.Name, surface.Points.Count);
        }

        public void WriteMessage(string msg) => Console.WriteLine(msg);

        /// <summary>
        /// This parses "x,y" from the console and throws on malformed input, leaving Z at 0. A
        /// Civil 3D editor prompt instead returns a status the caller checks, such as a cancel.
        /// </summary>
        public Point GetPoint(string prompt)
        {
            Console.Write(prompt + " (x,y): ");
            double[] xy = Console.ReadLine().Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Point { X = xy[0], Y = xy[1] };
        }
    }

    public static class Host
    {
        public static void Main(string[] args)
        {
            Drawing.Active = Drawing.Open(args[0]);
            foreach (Type type in Assembly.LoadFrom(args[1]).GetTypes().Where(t => typeof(IPlugin).IsAssignableFrom(t)))
            {
                ((IPlugin) Activator.CreateInstance(type)).Initialize();
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
