/*
 * Creates a Revit cable tray along a Dynamo line and returns it as a Dynamo element, replacing any
 * tray that an earlier run of the same node made. It deletes the traced tray in one transaction
 * task, creates the new one and sets its size in a second task, then binds the new tray to trace
 * so the next run can find it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using DynamoServices;
using Revit.Elements;
using Revit.GeometryConversion;
using RevitServices.Persistence;
using RevitServices.Transactions;
using DB = Autodesk.Revit.DB;
using Transaction = Autodesk.Revit.DB.Transaction;
using Document = Autodesk.Revit.DB.Document;
using Element = Revit.Elements.Element;
using Level = Revit.Elements.Level;

namespace DuctTape.Revit.Elements
{
    [RegisterForTrace]
    public class CableTray
    {
        private CableTray()
        {
        }

        [MultiReturn(new[] { "CableTray" })]
        public static Dictionary<string, object> CreateByLine(
            Element cableTrayType,
            Autodesk.DesignScript.Geometry.Line line,
            Level level,
            double offset = 0.0,
            double width = 1.0,
            double height = 1.0/3.0)
        {
            var rDoc = DocumentManager.Instance.CurrentDBDocument;

            // The end point is handed to Create before the start point, so the tray runs from the
            // line's end back to its start.
            var curveEnd = line.EndPoint.ToXyz(true);
            var curveStart = line.StartPoint.ToXyz(true);

            // get the element from trace
            var recycledObj =
                ElementBinder.GetElementFromTrace<DB.Electrical.CableTray>(rDoc);
            // An element is found only after an earlier run; it is deleted rather than updated, so
            // every run yields a new tray.
            if (recycledObj != null)
            {
                // delete previously made element
                TransactionManager.Instance.EnsureInTransaction(rDoc);
                var deletedElements = new List<ElementId>();
                deletedElements.Add(recycledObj.Id);
                rDoc.Delete(deletedElements);
                TransactionManager.Instance.TransactionTaskDone();
            }

            TransactionManager.Instance.EnsureInTransaction(rDoc);
            var rTray = DB.Electrical.CableTray.Create(rDoc,
                cableTrayType.InternalElement.Id,
                curveEnd,
                curveStart,
                level.InternalElement.Id).ToDSType(true);

            // Values are written as given inside the creation task; with all defaults the tray is
            // 1 wide, one third high and at offset 0.
            rTray.SetParameterByName("Offset", offset);
            rTray.SetParameterByName("Width", width);
            rTray.SetParameterByName("Height", height);

            TransactionManager.Instance.TransactionTaskDone();
            // Binding happens after the task closes, so a failed creation leaves the old trace
            // entry.
            ElementBinder.SetElementForTrace(rTray.InternalElement);

            return new Dictionary<string, object>
            {
                {"CableTray", rTray}
            };
        }

    }
}
