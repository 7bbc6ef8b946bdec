// The start: does Dynamo's part. Builds a small model in a stand-in document, makes it current,
// calls each node as Dynamo would and prints what it returns.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Revit.Elements;
using Revit.GeometryConversion;
using RevitServices.Persistence;
using RevitServices.Transactions;
using DB = Autodesk.Revit.DB;
using Element = Revit.Elements.Element;
using Nodes = DuctTape.Revit.Elements;

var doc = new Document();
TransactionManager.Instance.EnsureInTransaction(doc);
var level = (Revit.Elements.Level)doc.Add(new DB.Level()).ToDSType(true);
var trayType = doc.Add(new DB.Element()).ToDSType(true);
var wire = doc.Add(new DB.Electrical.Wire(new XYZ(0, 0, 0), new XYZ(10, 0, 0), new XYZ(10, 10, 0))).ToDSType(true);
// The duct stays a raw DB element because MechanicalSystem takes DB members. It becomes the only
// member of the first system, so MechanicalSystem.Elements has one element to print and the second
// system has none.
var duct = doc.Add(new DB.Element());
var systems = new List<Element>
{
    doc.Add(new DB.Mechanical.MechanicalSystem(120, 0.35, duct)).ToDSType(true),
    doc.Add(new DB.Mechanical.MechanicalSystem(80, 0.2)).ToDSType(true)
};
// The space spans (0,0,0) to (20,20,10) in feet. The probe at (1,1,1) m is about (3.28, 3.28,
// 3.28) ft, which is inside. The probe at (10,1,1) m puts x at about 32.8 ft, which is outside, so
// it should print null.
doc.Add(new DB.Mechanical.Space(new XYZ(0, 0, 0), new XYZ(20, 20, 10)));
TransactionManager.Instance.TransactionTaskDone();
// The nodes read the document from DocumentManager, so it must be current before the first node
// call.
DocumentManager.Instance.CurrentDBDocument = doc;

string Show(Point p) => p == null ? "null" : $"({p.X:0.###}, {p.Y:0.###}, {p.Z:0.###})";
string Id(Element e) => e == null ? "null" : "element " + e.InternalElement.Id.Value;

// The line runs 3.048 m, which is 10 ft once converted to Revit units.
var line = Line.ByStartPointEndPoint(Point.ByCoordinates(0, 0, 0), Point.ByCoordinates(3.048, 0, 0));
// The result of this first call is discarded. The tests expect a second call to leave only one
// tray, so the count printed below should be 1.
Nodes.CableTray.CreateByLine(trayType, line, level);
// The tests show the fourth argument landing in the tray's Offset parameter.
var tray = (Element)Nodes.CableTray.CreateByLine(trayType, line, level, 0.5)["CableTray"];
var rTray = (DB.Electrical.CableTray)tray.InternalElement;
// The tests expect the tray to start at the line's end, so this should print from (10, 0, 0) to
// (0, 0, 0) in feet.
Console.WriteLine($"CableTray.CreateByLine, run twice: {doc.Elements.OfType<DB.Electrical.CableTray>().Count()} tray, {Id(tray)}, "
    + $"from {Show(rTray.StartPoint.ToPoint(false))} to {Show(rTray.EndPoint.ToPoint(false))} (ft), "
    + string.Join(", ", rTray.Parameters.Select(p => $"{p.Key} {p.Value:0.###}")));

var members = (List<Element>)Nodes.MechanicalSystem.Elements(systems[0])["elements"];
Console.WriteLine("MechanicalSystem.Elements: " + string.Join(", ", members.Select(Id)));
Console.WriteLine("MechanicalSystem.GetFlow: " + string.Join(", ", (List<double>)Nodes.MechanicalSystem.GetFlow(systems)["flow"]));
Console.WriteLine("MechanicalSystem.GetStaticPressure: "
    + string.Join(", ", (List<double>)Nodes.MechanicalSystem.GetStaticPressure(systems)["staticPressure"]));

var vertices = (List<Point>)Nodes.Wire.Vertices(wire)["vertices"];
// The wire's vertices are stored in feet, so the 10 ft vertices print as 3.048.
Console.WriteLine("Wire.Vertices (m): " + string.Join(", ", vertices.Select(Show)));
var curve = (NurbsCurve)Nodes.Wire.Curve(wire)["curve"];
// The tests expect the degree to be the vertex count less one, which is 2 here, with the vertices
// as the control points.
Console.WriteLine($"Wire.Curve: degree {curve.Degree}, control points (m) {string.Join(", ", curve.ControlPoints.Select(Show))}");

foreach (var point in new[] { Point.ByCoordinates(1, 1, 1), Point.ByCoordinates(10, 1, 1) })
{
    var space = (Element)DuctTape.Revit.Selection.Select.SpaceAtPoint(point)["space"];
    Console.WriteLine($"Select.SpaceAtPoint {Show(point)} (m): {Id(space)}");
}
