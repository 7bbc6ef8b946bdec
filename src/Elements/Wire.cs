/*
 * Reads the vertices of a Revit wire and returns them as a list of Dynamo points or as one NURBS
 * curve built on them. Both methods step through indices 0 to NumberOfVertices minus one and store
 * null for any vertex whose read or conversion throws, so the list keeps one entry per vertex.
 */
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB.Electrical;
using Revit.Elements;
using Revit.GeometryConversion;
using Point = Autodesk.DesignScript.Geometry.Point;
using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace DuctTape.Revit.Elements
{
    public class Wire
    {
        private Wire()
        {
        }

        [MultiReturn(new[] { "vertices" })]
        public static Dictionary<string, object> Vertices(Element wire)
        {
            var rWire = (Autodesk.Revit.DB.Electrical.Wire)wire.InternalElement;

            var index = 0;
            var count = rWire.NumberOfVertices;
            var vertices = new List<Point>();

            while (index < count)
            {
                try
                {
                    vertices.Add(rWire.GetVertex(index).ToPoint(true));
                }
                catch
                {
                    vertices.Add(null);
                }

                index++;
            }

            return new Dictionary<string, object>
            {
                { @"vertices", vertices }
            };
        }

        [MultiReturn(new[] { "curve" })]
        public static Dictionary<string, object> Curve(Element wire)
        {
            var rWire = (Autodesk.Revit.DB.Electrical.Wire)wire.InternalElement;
            
            var index = 0;
            var count = rWire.NumberOfVertices;
            var vertices = new List<Point>();

            while (index < count)
            {
                try
                {
                    vertices.Add(rWire.GetVertex(index).ToPoint(true));
                }
                catch
                {
                    vertices.Add(null);
                }

                index++;
            }

            // The degree is the vertex count minus one, so a wire with 3 vertices gives a degree-2
            // curve using every vertex as a control point; the points are disposed afterwards
            // because only the curve is returned.
            var curve = Autodesk.DesignScript.Geometry.NurbsCurve.ByControlPoints(vertices,vertices.Count-1);
            foreach (var p in vertices)
            {
                p.Dispose();
            }

            return new Dictionary<string, object>
            {
                { @"curve", curve }
            };
        }
    }
}
