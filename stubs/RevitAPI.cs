// Stand-in for the Revit API, a CAD host that does not run here: a document holding elements in
// memory, transactions, cable trays, wires, mechanical systems and spaces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public record XYZ(double X, double Y, double Z);

    public record ElementId(long Value);

    public class Element
    {
        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
        public Dictionary<string, object> Parameters { get; } = new();
    }

    public class Level : Element
    {
    }

    public class Document
    {
        private readonly Dictionary<ElementId, Element> elements = new();
        private long lastId;

        public bool IsModifiable { get; internal set; }
        public IEnumerable<Element> Elements => elements.Values;

        internal void Modify()
        {
            if (!IsModifiable)
                throw new InvalidOperationException("The document cannot be changed outside a transaction.");
        }

        public T Add<T>(T element) where T : Element
        {
            Modify();
            element.Id = new ElementId(++lastId);
            element.Document = this;
            elements.Add(element.Id, element);
            return element;
        }

        public void Delete(ICollection<ElementId> elementIds)
        {
            Modify();
            foreach (var id in elementIds)
            {
                // Delete here removes only the listed ids and returns nothing, unlike Revit, whose
                // Delete also removes dependent elements and returns the ids of everything it
                // deleted.
                elements[id].Document = null;
                elements.Remove(id);
            }
        }

        public Mechanical.Space GetSpaceAtPoint(XYZ point) =>
            elements.Values.OfType<Mechanical.Space>().FirstOrDefault(space => space.Holds(point));
    }

    public class Transaction(Document document)
    {
        /// <summary>
        /// Start and Commit here only toggle IsModifiable and return nothing, unlike Revit, whose
        /// versions return a TransactionStatus and whose Commit can report failure.
        /// </summary>
        public void Start() => document.IsModifiable = true;
        public void Commit() => document.IsModifiable = false;
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : Element
    {
        public ElementId TypeId { get; private set; }
        public ElementId LevelId { get; private set; }
        public XYZ StartPoint { get; private set; }
        public XYZ EndPoint { get; private set; }

        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId) =>
            document.Add(new CableTray
            {
                TypeId = cableTrayType, LevelId = levelId, StartPoint = startPoint, EndPoint = endPoint,
                Parameters = { ["Offset"] = 0.0, ["Width"] = 0.0, ["Height"] = 0.0 }
            });
    }

    public class Wire(params XYZ[] vertices) : Element
    {
        public int NumberOfVertices => vertices.Length;
        public XYZ GetVertex(int index) => vertices[index];
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystem(double flow, double staticPressure, params Element[] members) : Element
    {
        // As in Revit, a deleted element can no longer be read.
        public Element[] Elements =>
            Document != null ? members : throw new InvalidOperationException("The system has been deleted.");

        public double GetFlow() => flow;
        public double GetStaticPressure() => staticPressure;
    }

    // A space is the box between two corners.
    public class Space(XYZ min, XYZ max) : Element
    {
        internal bool Holds(XYZ p) =>
            min.X <= p.X && p.X <= max.X && min.Y <= p.Y && p.Y <= max.Y && min.Z <= p.Z && p.Z <= max.Z;
    }
}
