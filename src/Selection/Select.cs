/*
 * Finds the space that contains a Dynamo point in the Revit document currently open and returns it
 * as a Dynamo element under the key "space".
 */
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using DynamoServices;
using Revit.Elements;
using Revit.GeometryConversion;
using RevitServices.Persistence;
using RevitServices.Transactions;
using DB = Autodesk.Revit.DB;
using Element = Revit.Elements.Element;


namespace DuctTape.Revit.Selection
{
    public class Select
    {
        private Select()
        {
        }

        [MultiReturn(new[] { "space" })]
        public static Dictionary<string, object> SpaceAtPoint(Autodesk.DesignScript.Geometry.Point point)
        {
            var rDoc = DocumentManager.Instance.CurrentDBDocument;

            // The point is converted to a Revit XYZ before the lookup, and the space found is
            // wrapped with ToDSType.
            var space = rDoc.GetSpaceAtPoint(point.ToXyz(true)).ToDSType(true);

            return new Dictionary<string, object>
            {
                { "space", space }
            };
        }
    }
}
