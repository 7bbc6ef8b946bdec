// Stand-in for Dynamo (DynamoServices, ProtoGeometry), which does not run here: the node
// attributes, and points, lines and NURBS curves held in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesignScript.Runtime
{
    /// <summary>
    /// Holds geometry as bare coordinate arrays and references with no kernel behind them, so no
    /// degree, point count or line length is checked; a disposed Point throws on any coordinate
    /// read.
    /// </summary>
    public class MultiReturnAttribute(string[] keys) : Attribute
    {
        public string[] Keys { get; } = keys;
    }
}

namespace DynamoServices
{
    public class RegisterForTraceAttribute : Attribute
    {
    }
}

namespace Autodesk.DesignScript.Geometry
{
    public class Point
    {
        private double[] coordinates;

        private double[] Coordinates => coordinates ?? throw new ObjectDisposedException("Point");
        public double X => Coordinates[0];
        public double Y => Coordinates[1];
        public double Z => Coordinates[2];

        public static Point ByCoordinates(double x, double y, double z) =>
            new Point { coordinates = new[] { x, y, z } };

        public void Dispose() => coordinates = null;
    }

    public class Curve
    {
    }

    public class Line : Curve
    {
        public Point StartPoint { get; private set; }
        public Point EndPoint { get; private set; }

        public static Line ByStartPointEndPoint(Point start, Point end) =>
            new Line { StartPoint = start, EndPoint = end };
    }

    public class NurbsCurve : Curve
    {
        public Point[] ControlPoints { get; private set; }
        public int Degree { get; private set; }

        // Copies the points, so the caller may dispose its own.
        public static NurbsCurve ByControlPoints(IEnumerable<Point> points, int degree) =>
            new NurbsCurve { ControlPoints = points.Select(p => Point.ByCoordinates(p.X, p.Y, p.Z)).ToArray(), Degree = degree };
    }
}
