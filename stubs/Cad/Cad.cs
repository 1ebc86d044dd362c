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
    /// <summary>
    /// What the host calls in an add-in that it loads.
    /// </summary>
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

    /// <summary>
    /// The Z of Start and End is the invert elevation at that end.
    /// </summary>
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
        /// The Z of the surface's point nearest to (x, y).
        /// </summary>
        public double ElevationAt(double x, double y)
        {
            return Points.OrderBy(p => (p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y)).First().Z;
        }
    }

    public class Text
    {
        public string Value;
        public double X, Y, Height;
    }

    public class Drawing
    {
        /// <summary>
        /// The open drawing.
        /// </summary>
        public static Drawing Active;

        [XmlAttribute] public double TextSize = 2.5;
        public List<Corridor> Corridors = new List<Corridor>();
        public List<Alignment> Alignments = new List<Alignment>();
        public List<Pipe> Pipes = new List<Pipe>();
        public List<Surface> Surfaces = new List<Surface>();
        public List<Text> Texts = new List<Text>();

        /// <summary>
        /// The drawing's named objects, kept while it is open and not read from the file.
        /// </summary>
        [XmlIgnore] public Dictionary<string, object> Data = new Dictionary<string, object>();

        public static Drawing Open(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                return (Drawing) new XmlSerializer(typeof(Drawing)).Deserialize(stream);
            }
        }

        public void Add(Text text)
        {
            Texts.Add(text);
            Console.WriteLine("Text {0} drawn at {1},{2}", text.Value, text.X, text.Y);
        }

        /// <summary>
        /// Replaces a surface of the same name.
        /// </summary>
        public void Add(Surface surface)
        {
            Surfaces.RemoveAll(s => s.Name == surface.Name);
            Surfaces.Add(surface);
            Console.WriteLine("Surface {0} drawn with {1} points", surface.Name, surface.Points.Count);
        }

        public void WriteMessage(string msg)
        {
            Console.WriteLine(msg);
        }

        /// <summary>
        /// The picked point is typed as x,y.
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
        /// <summary>
        /// Opens the drawing file args[0] and loads the add-in assembly args[1].
        /// </summary>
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
