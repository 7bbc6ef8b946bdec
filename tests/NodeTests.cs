/*
 * Exercises the DuctTape nodes against an in-memory document. Each test builds its elements
 * through Add, which wraps the insert in a transaction and returns the Dynamo wrapper. It then
 * calls one node and reads the single value from the node's output dictionary. Node inputs are in
 * metres while the Revit elements store feet, so the expected numbers follow from 1 ft = 0.3048 m;
 * for example, 10 ft appears as 3.048.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Revit.Elements;
using RevitServices.Persistence;
using RevitServices.Transactions;
using Xunit;
using DB = Autodesk.Revit.DB;
using Element = Revit.Elements.Element;
using Level = Revit.Elements.Level;
using Nodes = DuctTape.Revit.Elements;

// The nodes share Dynamo's current document, so these tests run one at a time, each on a new one.
public class NodeTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own document and makes it
    /// current in the constructor.
    /// </summary>
    private readonly Document doc = new Document();

    public NodeTests() => DocumentManager.Instance.CurrentDBDocument = doc;

    /// <summary>
    /// Document.Add throws outside a transaction, so each insert opens one and closes it again
    /// before wrapping the element.
    /// </summary>
    private Element Add(DB.Element element)
    {
        TransactionManager.Instance.EnsureInTransaction(doc);
        doc.Add(element);
        TransactionManager.Instance.TransactionTaskDone();
        return element.ToDSType(true);
    }

    /// <summary>
    /// Single throws unless the output dictionary has exactly one entry, so every call through this
    /// helper also checks the output count.
    /// </summary>
    private static T Only<T>(Dictionary<string, object> output) => (T)output.Values.Single();

    [Fact]
    public void CreateByLineMakesOneTrayFromTheLineEndToItsStart()
    {
        var type = Add(new DB.Element());
        var level = (Level)Add(new DB.Level());
        // 3.048 m and 0.6096 m are 10 ft and 2 ft, the figures checked at 214.
        var line = Line.ByStartPointEndPoint(Point.ByCoordinates(0, 0, 0), Point.ByCoordinates(3.048, 0.6096, 0));

        var first = Only<Element>(Nodes.CableTray.CreateByLine(type, line, level)).InternalElement;
        // With no optional arguments, the expected values are Offset 0, Width 1 and Height 1/3, in
        // the order CableTray.Create fills the dictionary.
        Assert.Equal(new object[] { 0.0, 1.0, 1.0 / 3 }, first.Parameters.Values);
        var tray = (DB.Electrical.CableTray)Only<Element>(Nodes.CableTray.CreateByLine(type, line, level, 0.5, 2, 1)).InternalElement;

        // Two calls leave a single tray, and it is the second one.
        Assert.Equal(new[] { tray }, doc.Elements.OfType<DB.Electrical.CableTray>());
        // The start is rounded to 9 places because the metre-to-foot conversion leaves float
        // error. The tray starts at the line's end, (10, 2) ft, and ends at its start, (0, 0).
        Assert.Equal((10, 2, 0, 0), (Math.Round(tray.StartPoint.X, 9), Math.Round(tray.StartPoint.Y, 9), tray.EndPoint.X, tray.EndPoint.Y));
        Assert.Equal((type.InternalElement.Id, level.InternalElement.Id), (tray.TypeId, tray.LevelId));
        Assert.Equal(new object[] { 0.5, 2.0, 1.0 }, tray.Parameters.Values);
        // A document that is no longer modifiable shows the node committed its transaction.
        Assert.False(doc.IsModifiable);
    }

    [Fact]
    public void ElementsWrapsTheMembersAndGivesOneNullForADeletedSystem()
    {
        var member = Add(new DB.Element());
        var system = Add(new DB.Mechanical.MechanicalSystem(0, 0, member.InternalElement));

        Assert.Same(member.InternalElement, Only<List<Element>>(Nodes.MechanicalSystem.Elements(system)).Single().InternalElement);

        TransactionManager.Instance.EnsureInTransaction(doc);
        // Deleting clears the system's Document, so reading its Elements throws. The assertion
        // below expects the node to return a list holding one null instead.
        doc.Delete(new[] { system.InternalElement.Id });
        TransactionManager.Instance.TransactionTaskDone();
        Assert.Equal(new Element[] { null }, Only<List<Element>>(Nodes.MechanicalSystem.Elements(system)));
    }

    [Fact]
    public void GetFlowGivesOneFlowPerSystemInOrderAndThrowsForOtherElements()
    {
        var systems = new List<Element> { Add(new DB.Mechanical.MechanicalSystem(2.5, 0)), Add(new DB.Mechanical.MechanicalSystem(1.5, 0)) };

        Assert.Equal(new[] { 2.5, 1.5 }, Only<List<double>>(Nodes.MechanicalSystem.GetFlow(systems)));
        systems.Add(Add(new DB.Element()));
        // A single non-system element makes the whole call throw rather than being skipped.
        Assert.Throws<InvalidCastException>(() => Nodes.MechanicalSystem.GetFlow(systems));
    }

    [Fact]
    public void GetStaticPressureGivesOneValuePerSystemInOrder()
    {
        var systems = new List<Element> { Add(new DB.Mechanical.MechanicalSystem(0, 30)), Add(new DB.Mechanical.MechanicalSystem(0, 20)) };

        Assert.Equal(new[] { 30.0, 20.0 }, Only<List<double>>(Nodes.MechanicalSystem.GetStaticPressure(systems)));
    }

    /// <summary>
    /// Values are rounded to 9 places to absorb conversion error, and a null point stays null so
    /// failed vertices can be compared.
    /// </summary>
    private static double[] Coordinates(Point p) => p == null ? null : new[] { p.X, p.Y, p.Z }.Select(c => Math.Round(c, 9)).ToArray();

    [Fact]
    public void VerticesGivesEachVertexInMetresAndNullForOneThatFails()
    {
        // The null middle vertex must come back as null while its neighbours convert: 10 ft to
        // 3.048 m, 5 ft to 1.524 m and 20 ft to 6.096 m.
        var wire = Add(new DB.Electrical.Wire(new XYZ(10, 0, 5), null, new XYZ(0, 20, 0)));

        var vertices = Only<List<Point>>(Nodes.Wire.Vertices(wire));

        Assert.Equal(new double[][] { new[] { 3.048, 0, 1.524 }, null, new[] { 0, 6.096, 0 } }, vertices.Select(Coordinates));
    }

    [Fact]
    public void CurveHasTheVerticesAsControlPointsAndDegreeCountLessOne()
    {
        var wire = Add(new DB.Electrical.Wire(new XYZ(0, 0, 0), new XYZ(10, 0, 0), new XYZ(10, 10, 0)));

        var curve = Only<NurbsCurve>(Nodes.Wire.Curve(wire));

        Assert.Equal(2, curve.Degree);
        Assert.Equal(new[] { new[] { 0.0, 0, 0 }, new[] { 3.048, 0, 0 }, new[] { 3.048, 3.048, 0 } }, curve.ControlPoints.Select(Coordinates));
    }

    [Fact]
    public void SpaceAtPointGivesTheSpaceHoldingThePointOrNull()
    {
        // The space spans 5 to 10 ft on every axis. The point (2,2,2) m is about 6.56 ft on each
        // axis, so it lies inside. The point (4,2,2) m puts x at about 13.1 ft, outside the box,
        // so the node should give null.
        var space = Add(new DB.Mechanical.Space(new XYZ(5, 5, 5), new XYZ(10, 10, 10))).InternalElement;

        Assert.Same(space, Only<Element>(DuctTape.Revit.Selection.Select.SpaceAtPoint(Point.ByCoordinates(2, 2, 2))).InternalElement);
        Assert.Null(Only<Element>(DuctTape.Revit.Selection.Select.SpaceAtPoint(Point.ByCoordinates(4, 2, 2))));
    }
}
