/*
 * Reads data from Revit mechanical systems for Dynamo: the members of one system, and the flow and
 * static pressure of each system in a list. Each method casts the wrapped element's internal Revit
 * element to a mechanical system and returns its result in a one-key dictionary whose key matches
 * the MultiReturn name.
 */
using System.Collections.Generic;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB.Mechanical;
using Revit.Elements;

namespace DuctTape.Revit.Elements
{
    public class MechanicalSystem
    {
        private MechanicalSystem()
        {
        }

        [MultiReturn(new[] { "elements" })]
        public static Dictionary<string, object> Elements(Element mechanicalSystem)
        {
            var elements = new List<Element>();

            // A wrapped element that is not a mechanical system makes this cast throw before the
            // try block starts.
            var rMechSys = (Autodesk.Revit.DB.Mechanical.MechanicalSystem)mechanicalSystem.InternalElement;

            try
            {
                var rElements = rMechSys.Elements;
                foreach (Autodesk.Revit.DB.Element rEle in rElements)
                {
                    elements.Add(rEle.ToDSType(true));
                }
            }
            catch
            {
                // Any failure while reading or wrapping members appends one null after the members
                // already added, so a partial list can end in null.
                elements.Add(null);
            }

            return new Dictionary<string, object>
            {
                { "elements", elements }
            };
        }
        [MultiReturn(new[] { "flow" })]
        public static Dictionary<string,object> GetFlow(List<Element> mechanicalSystem)
        {
            var flows = new List<double>();

            // One value per input element, in input order; an empty list gives an empty result,
            // and an element that is not a mechanical system throws from the cast.
            foreach (var mechSys in mechanicalSystem)
            {
                var rMechSys= (Autodesk.Revit.DB.Mechanical.MechanicalSystem)mechSys.InternalElement;
                flows.Add(rMechSys.GetFlow());
            }

            return new Dictionary<string, object>
            {
                { "flow", flows }
            };
        }

        [MultiReturn(new[] { "staticPressure" })]
        public static Dictionary<string, object> GetStaticPressure(List<Element> mechanicalSystem)
        {
            var staticPressures = new List<double>();

            foreach (var mechSys in mechanicalSystem)
            {
                var rMechSys = (Autodesk.Revit.DB.Mechanical.MechanicalSystem)mechSys.InternalElement;
                staticPressures.Add(rMechSys.GetStaticPressure());
            }

            return new Dictionary<string, object>
            {
                { "staticPressure", staticPressures }
            };
        }

    }
}
