// Stand-in for Dynamo for Revit (RevitNodes, RevitServices), which does not run here: element
// wrappers, unit conversion, the current document, trace binding and the transaction manager.
using System;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;

namespace Revit.Elements
{
    /// <summary>
    /// Wraps Revit database elements as Dynamo elements, choosing Level for levels, and converts
    /// points between metres and feet; the element binder holds one traced element shared by every
    /// node, and the transaction manager opens at most one transaction until TransactionTaskDone
    /// commits it.
    /// </summary>
    public class Element
    {
        public Autodesk.Revit.DB.Element InternalElement { get; internal set; }

        public void SetParameterByName(string name, object value)
        {
            if (!InternalElement.Parameters.ContainsKey(name))
                throw new InvalidOperationException("The element has no parameter " + name + ".");
            InternalElement.Document.Modify();
            InternalElement.Parameters[name] = value;
        }
    }

    public class Level : Element
    {
    }

    public static class ElementWrapping
    {
        public static Element ToDSType(this Autodesk.Revit.DB.Element element, bool isRevitOwned) =>
            element == null ? null
            : element is Autodesk.Revit.DB.Level ? new Level { InternalElement = element }
            : new Element { InternalElement = element };
    }
}

namespace Revit.GeometryConversion
{
    // Dynamo works in metres, Revit internally in feet.
    public static class UnitConversion
    {
        private const double MetresPerFoot = 0.3048;

        public static XYZ ToXyz(this Point point, bool convertUnits)
        {
            var scale = convertUnits ? 1 / MetresPerFoot : 1;
            return new XYZ(point.X * scale, point.Y * scale, point.Z * scale);
        }

        public static Point ToPoint(this XYZ xyz, bool convertUnits)
        {
            var scale = convertUnits ? MetresPerFoot : 1;
            return Point.ByCoordinates(xyz.X * scale, xyz.Y * scale, xyz.Z * scale);
        }
    }
}

namespace RevitServices.Persistence
{
    public class DocumentManager
    {
        public static DocumentManager Instance { get; } = new DocumentManager();

        // The document the nodes work on; the host sets it.
        public Document CurrentDBDocument { get; set; }
    }

    // One slot: the element made by the last run of a node.
    public static class ElementBinder
    {
        private static Autodesk.Revit.DB.Element traced;

        public static void SetElementForTrace(Autodesk.Revit.DB.Element element) => traced = element;

        public static T GetElementFromTrace<T>(Document document) where T : Autodesk.Revit.DB.Element =>
            traced is T element && element.Document == document ? element : null;
    }
}

namespace RevitServices.Transactions
{
    public class TransactionManager
    {
        private Transaction transaction;

        public static TransactionManager Instance { get; } = new TransactionManager();

        public void EnsureInTransaction(Document document)
        {
            if (transaction != null)
                return;
            transaction = new Transaction(document);
            transaction.Start();
        }

        public void TransactionTaskDone()
        {
            transaction.Commit();
            transaction = null;
        }
    }
}
