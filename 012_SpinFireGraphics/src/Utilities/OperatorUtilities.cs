using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Sectioning;
using static SpinFire.Graphics.Models.Options.SelectionModeOptionModel;
using Axis = SpinFire.IO.Data.Primitives.Axis;
using CalculationType = SpinFire.IO.Data.Markups.CalculationType;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;
using Point = HPS.Point;
using Type = HPS.Type;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// The picking core the operators share: selects geometry, markups, section planes and assembly items
    /// under a window point and maps the keys found to the models that own them.
    /// </summary>
    public static partial class OperatorUtilities
    {
        /// <summary>Pixels, as a fraction of the window, within which an edge or point under the cursor is picked.</summary>
        public const float SelectionProximity = 0.02f;

        /// <summary>Segments below a segment of this name hold geometry the user (or a script) drew, not the model's.</summary>
        public const string UserGeometrySegmentName = "UserGeometry";

        public enum PointType { None, Vertex, Mesh, Line, Edge, Polyline, MidPoint, Midpoint = MidPoint, ArcPoint, ArcCenter, Drawing }

        /// <summary>How a selected point was found, with the geometry it was found on.</summary>
        public class PointSelectionData
        {
            public PointType PointType { get; set; }
            public List<Point> EdgePoints { get; set; } = new List<Point>();
            public Point CenterPoint { get; set; }
            public MarkerKey MarkerKey { get; set; }
        }

        /// <summary>The scale from drawn to model units and the view a selected key lies in.</summary>
        public class SelectedGeometryViewData
        {
            public double Scale { get; set; } = 1.0;
            public int ViewId { get; set; }
        }

        #region Selection by point

        /// <summary>Selects at the window point at the given level; what was hit comes back nearest first.</summary>
        private static bool SelectAt(GraphicsView view, Point windowPoint, Selection.Level level, out SelectionResults results)
        {
            results = new SelectionResults();
            if (view?.WindowKey == null) return false;
            var options = new SelectionOptionsKit().SetLevel(level).SetProximity(SelectionProximity)
                .SetSorting(Selection.Sorting.Proximity).SetAlgorithm(Selection.Algorithm.Analytic);
            return view.WindowKey.GetSelectionControl().SelectByPoint(windowPoint, options, out results) > 0;
        }

        private static IEnumerable<SelectionItem> Items(SelectionResults results)
        {
            for (var it = results.GetIterator(); it.IsValid(); it.Next()) yield return it.GetItem();
        }

        /// <summary>The first item hit whose key is of one of the given types and not excluded.</summary>
        private static bool FirstOf(GraphicsView view, Point windowPoint, Type[] types, Key[] exclude, out SelectionItem item, out Key key)
        {
            item = null;
            key = null;
            if (!SelectAt(view, windowPoint, Selection.Level.Entity, out var results)) return false;
            foreach (var candidate in Items(results))
            {
                if (!candidate.ShowSelectedItem(out var k) || !types.Contains(k.Type())) continue;
                if (exclude != null && exclude.Any(e => e.GetInstanceID() == k.GetInstanceID())) continue;
                item = candidate;
                key = k;
                return true;
            }
            return false;
        }

        private static Point[] WorldPoints(SelectionItem item, Key key)
        {
            Point[] points;
            switch (key.Type())
            {
                case Type.LineKey: new LineKey(key).ShowPoints(out points); break;
                case Type.ShellKey: new ShellKey(key).ShowPoints(out points); break;
                case Type.MeshKey: new MeshKey(key).ShowPoints(out points); break;
                case Type.MarkerKey: new MarkerKey(key).ShowPoint(out var p); points = new[] { p }; break;
                default: points = new Point[0]; break;
            }
            if (item != null && item.ShowPath(out var path)) path.ConvertCoordinate(Coordinate.Space.Object, points, Coordinate.Space.World, out points);
            return points;
        }

        private static Point SelectionPosition(SelectionItem item, GraphicsView view, Point windowPoint)
            => view.ConvertWindowPointToCoordinateSpace((WindowPoint)windowPoint, Coordinate.Space.World);

        private static bool Edge(GraphicsModel model, GraphicsView view, Point windowPoint, Key[] exclude, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, out Point[] points)
        {
            component = null;
            selectionPoint = windowPoint;
            points = new Point[0];
            if (!FirstOf(view, windowPoint, new[] { Type.LineKey }, exclude, out selectionItem, out key)) return false;
            component = model.GetComponentFromKey(key);
            points = WorldPoints(selectionItem, key);
            selectionPoint = NearestPoint(points, SelectionPosition(selectionItem, view, windowPoint));
            return points.Length > 1;
        }

        public static bool SelectEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, out Point[] points, Key[] excludeFromSelectionKeyList = null)
            => Edge(graphicsModel, graphicsView, windowPoint, excludeFromSelectionKeyList, out selectionItem, out component, out key, out selectionPoint, out points);

        public static bool SelectEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint)
            => SelectEdge(graphicsModel, graphicsView, windowPoint, out selectionItem, out component, out key, out selectionPoint, out _);

        /// <summary>An edge made of two points only, a straight segment.</summary>
        public static bool SelectStraightEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, out Point[] points)
            => Edge(graphicsModel, graphicsView, windowPoint, null, out selectionItem, out component, out key, out selectionPoint, out points) && IsStraight(points);

        private static bool IsStraight(Point[] points)
        {
            if (points.Length < 2) return false;
            var direction = (points[points.Length - 1] - points[0]).Normalize();
            return points.All(p => (p - points[0]).Cross(direction).Length() < 1e-6f);
        }

        /// <summary>A straight edge that meets the given one; endPoints are its first and last points.</summary>
        public static bool SelectIntersectingStraightEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, Point[] otherEdgePoints, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, out Point[] endPoints, out Point[] points)
        {
            endPoints = new Point[0];
            if (!SelectStraightEdge(graphicsModel, graphicsView, windowPoint, out selectionItem, out component, out key, out selectionPoint, out points)) return false;
            endPoints = new[] { points[0], points[points.Length - 1] };
            return otherEdgePoints != null && endPoints.Any(e => otherEdgePoints.Any(o => Math3DUtilities.Equal(e, o, 1e-5)));
        }

        /// <summary>An edge sharing an end point with the last selected one; the end points move on to the new edge.</summary>
        public static bool SelectNeighborEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, ref Point[] lastSelectedEndPoints, out Point[] points, Key[] excludeFromSelectionKeyList = null)
        {
            if (!Edge(graphicsModel, graphicsView, windowPoint, excludeFromSelectionKeyList, out selectionItem, out component, out key, out selectionPoint, out points)) return false;
            var ends = new[] { points[0], points[points.Length - 1] };
            var last = lastSelectedEndPoints;
            if (last != null && last.Length > 0 && !ends.Any(e => last.Any(l => Math3DUtilities.Equal(e, l, 1e-5)))) return false;
            lastSelectedEndPoints = ends;
            return true;
        }

        /// <summary>
        /// A neighbor edge that lies in the plane of the edges chosen so far and does not go back to a visited point.
        /// </summary>
        public static bool SelectCoplanarNeighborEdge(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, List<Point> visitedPoints, Point[] neighborEdgesPoints, out SelectionItem selectionItem, out Component component, out Key key, out Point selectionPoint, out Point[] selectedEndPoints, out Point[] points, Key[] excludeFromSelectionKeyList = null)
        {
            selectedEndPoints = new Point[0];
            if (!Edge(graphicsModel, graphicsView, windowPoint, excludeFromSelectionKeyList, out selectionItem, out component, out key, out selectionPoint, out points)) return false;
            var ends = new[] { points[0], points[points.Length - 1] };
            var visited = visitedPoints ?? new List<Point>();
            if (visited.Count > 0 && !ends.Any(e => Math3DUtilities.Equal(e, visited[visited.Count - 1], 1e-5))) return false;
            var all = (neighborEdgesPoints ?? new Point[0]).Concat(points).ToArray();
            if (!IsCoplanar(all)) return false;
            selectedEndPoints = ends;
            return true;
        }

        private static bool IsCoplanar(Point[] points)
        {
            if (points.Length < 4) return true;
            var origin = points[0];
            Vector normal = new Vector();
            for (int i = 1; i < points.Length - 1 && normal.Length() < 1e-9f; i++)
                for (int j = i + 1; j < points.Length && normal.Length() < 1e-9f; j++)
                    normal = (points[i] - origin).Cross(points[j] - origin);
            if (normal.Length() < 1e-9f) return true;
            normal = normal.Normalize();
            return points.All(p => Math.Abs((p - origin).Dot(normal)) < 1e-4f);
        }

        /// <summary>
        /// The points of the selected edge in world space: for a B-rep edge the whole edge, for a tessellated one the line drawn.
        /// </summary>
        public static bool GetTrimmedEdgePoints(GraphicsModel graphicsModel, SelectionItem selectionItem, out Point[] points)
        {
            points = new Point[0];
            if (selectionItem == null || !selectionItem.ShowSelectedItem(out var key)) return false;
            points = WorldPoints(selectionItem, key);
            return points.Length > 1;
        }

        /// <summary>
        /// Selects the nearest vertex: a marker, an end point of an edge or polyline, a mid point, or a corner of a mesh or shell.
        /// </summary>
        public static bool SelectPoint(GraphicsView graphicsView, GraphicsModel graphicsModel, Point windowPoint, out Point point, out PointSelectionData pointSelectionData, out Key selectedKey)
        {
            point = windowPoint;
            pointSelectionData = new PointSelectionData();
            selectedKey = null;
            if (!FirstOf(graphicsView, windowPoint, new[] { Type.MarkerKey, Type.LineKey, Type.ShellKey, Type.MeshKey }, null, out var item, out var key)) return false;
            var points = WorldPoints(item, key);
            if (points.Length == 0) return false;
            var at = SelectionPosition(item, graphicsView, windowPoint);
            var candidates = points.ToList();
            var type = key.Type() == Type.MarkerKey ? PointType.Vertex : key.Type() == Type.LineKey ? (points.Length > 2 ? PointType.Polyline : PointType.Edge) : key.Type() == Type.MeshKey ? PointType.Mesh : PointType.Vertex;
            if (key.Type() == Type.LineKey)
                for (int i = 0; i + 1 < points.Length; i++) candidates.Add(new Point((points[i].x + points[i + 1].x) / 2, (points[i].y + points[i + 1].y) / 2, (points[i].z + points[i + 1].z) / 2));
            point = NearestPoint(candidates.ToArray(), at);
            if (key.Type() == Type.LineKey && Array.IndexOf(points, point) < 0) type = PointType.MidPoint;
            if (graphicsModel is Graphics2DModel) type = type == PointType.MidPoint ? type : PointType.Drawing;
            pointSelectionData.PointType = type;
            pointSelectionData.EdgePoints = points.ToList();
            if (key.Type() == Type.MarkerKey) pointSelectionData.MarkerKey = new MarkerKey(key);
            selectedKey = key;
            return true;
        }

        /// <summary>
        /// Selects a shell (a face) under the point; non-assembly surfaces such as section caps count only when accepted.
        /// </summary>
        public static bool SelectShell(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView, Point windowPoint, out SelectionItem selectionItem, out ShellKey shellKey, out Component component, out Point? selectionPoint, out KeyPath keyPath, bool acceptNonAssemblySurfaces = false)
        {
            shellKey = null;
            component = null;
            selectionPoint = null;
            keyPath = null;
            if (!FirstOf(graphics3DView, windowPoint, new[] { Type.ShellKey, Type.MeshKey }, null, out selectionItem, out var key)) return false;
            component = graphics3DModel.GetComponentFromKey(key);
            if (component == null && !acceptNonAssemblySurfaces) return false;
            selectionItem.ShowPath(out keyPath);
            shellKey = new ShellKey(key);
            selectionPoint = SelectionPosition(selectionItem, graphics3DView, windowPoint);
            return true;
        }

        /// <summary>
        /// The normal of the shell face nearest the selection point, in world space; the point moves onto that face.
        /// The normal comes from the tessellation.
        /// </summary>
        public static Vector CalculateNormalOnSurface(SelectionItem selectionItem, ShellKey shellKey, Component component, KeyPath keyPath, Point windowPoint, ref Point selectionPoint, out CalculationType calculationType)
        {
            calculationType = CalculationType.Tessellation;
            var faceIndex = -1;
            if (shellKey == null || !shellKey.ShowPoints(out var points) || !shellKey.ShowFacelist(out var facelist)) return new Vector(0, 0, 1);
            if (keyPath != null) keyPath.ConvertCoordinate(Coordinate.Space.Object, points, Coordinate.Space.World, out points);
            var best = new Vector(0, 0, 1);
            var bestDistance = double.MaxValue;
            for (int i = 0, face = 0; i < facelist.Length; i += facelist[i] + 1, face++)
            {
                if (facelist[i] < 3) continue;
                var a = points[facelist[i + 1]];
                var normal = (points[facelist[i + 2]] - a).Cross(points[facelist[i + 3]] - a);
                if (normal.Length() < 1e-12f) continue;
                normal = normal.Normalize();
                var distance = Math.Abs((selectionPoint - a).Dot(normal));
                if (distance >= bestDistance) continue;
                bestDistance = distance;
                best = normal;
                faceIndex = face;
            }
            if (faceIndex >= 0) selectionPoint = selectionPoint - best * (selectionPoint - points[FaceStart(facelist, faceIndex)]).Dot(best);
            return best;
        }

        private static int FaceStart(int[] facelist, int faceIndex)
        {
            int i = 0;
            for (int face = 0; face < faceIndex; face++) i += facelist[i] + 1;
            return facelist[i + 1];
        }

        /// <summary>Selects a marker (a handle) under the point.</summary>
        public static MarkerKey SelectMarker(GraphicsView graphicsView, Point windowPoint)
            => FirstOf(graphicsView, windowPoint, new[] { Type.MarkerKey }, null, out _, out var key) ? new MarkerKey(key) : null;

        #endregion

        #region Models owning a key

        /// <summary>The top segment above the key: the one right below the root.</summary>
        public static SegmentKey GetRootSegmentKey(Key key)
        {
            var segment = key.Type() == Type.SegmentKey ? new SegmentKey(key) : key.Owner();
            while (segment.HasOwner() && segment.Owner().HasOwner()) segment = segment.Owner();
            return segment;
        }

        /// <summary>Whether the key lies below a user geometry segment.</summary>
        public static bool IsUserGeometry(Key key)
        {
            for (var segment = key.Owner(); !segment.Empty(); segment = segment.Owner())
                if (segment.Name() == UserGeometrySegmentName) return true;
            return false;
        }

        /// <summary>
        /// Drawn lengths are model lengths times the scale of the drawing view they lie in; a key outside any scaled
        /// view (all of 3D) has scale 1. The view is told by the segment holding the scale.
        /// </summary>
        public static bool GetSelectionGeometryViewData(Key key, DocumentType documentType, out SelectedGeometryViewData data)
        {
            data = new SelectedGeometryViewData { Scale = 1.0, ViewId = 1 };
            if (key == null || key.Type() == Type.None) return false;
            if (documentType != DocumentType.Document2D) return true;
            for (var segment = key.Type() == Type.SegmentKey ? new SegmentKey(key) : key.Owner(); !segment.Empty(); segment = segment.Owner())
            {
                if (!segment.ShowModellingMatrix(out var matrix)) continue;
                var scale = (matrix.Transform(new Point(1, 0, 0)) - matrix.Transform(new Point(0, 0, 0))).Length();
                if (Math.Abs(scale - 1) < 1e-9) continue;
                data.Scale = 1.0 / scale;
                data.ViewId = (int)segment.GetInstanceID();
                break;
            }
            return true;
        }

        /// <summary>
        /// The assembly item the key belongs to: the face itself in surface mode, else the part (or body in 2D views) above it.
        /// </summary>
        public static AssemblyItemModel GetAssemblyItem(Key key, Component component, KeyPath keyPath, Graphics3DModel graphicsModel, SelectionMode selectionMode = SelectionMode.Part, bool updateUi = true, int viewIndex = -1, bool surfaceItemsOnly = false)
        {
            if (graphicsModel == null || key == null) return null;
            component ??= graphicsModel.GetComponentFromKey(key);
            if (component == null) return null;
            AssemblyItemModel item = null;
            foreach (var root in graphicsModel.CADModelItemModels)
                if ((item = root.FindChildByComponent(component)) != null) break;
            if (item == null) return null;
            if (surfaceItemsOnly) return item.Type == AssemblyItemModel.AssemblyItemType.BRepSurface || item.Type == AssemblyItemModel.AssemblyItemType.TessellatedSurface ? item : null;
            if (selectionMode != SelectionMode.Part) return item;
            while (item.Parent != null && item.Type != AssemblyItemModel.AssemblyItemType.Part) item = item.Parent;
            return item;
        }

        /// <summary>The solid (the part) the key belongs to.</summary>
        public static AssemblyItemModel GetSolid(Key key, Component component, KeyPath keyPath, Graphics3DModel graphicsModel, SelectionMode selectionMode)
            => GetAssemblyItem(key, component, keyPath, graphicsModel, SelectionMode.Part, false);

        /// <summary>The face of the branch item drawn by the key, or the branch item itself.</summary>
        public static AssemblyItemModel GetAssociatedFace(AssemblyBranchItemModel branch, Key key)
            => branch.Children.FirstOrDefault(child => child.Key != null && child.Key.GetInstanceID() == key.GetInstanceID()) ?? branch;

        /// <summary>Adds the faces of the branch item drawn by the key to the items selected.</summary>
        public static void GetAssociatedFaces(AssemblyBranchItemModel branch, Key key, ref HashSet<AssemblyItemModel> selectedAssemblyItems)
        {
            selectedAssemblyItems.Add(GetAssociatedFace(branch, key));
        }

        public static MarkupModel GetMarkup(Key key, GraphicsModel graphicsModel, bool includeCoordinateSystems = false)
        {
            if (graphicsModel == null || key == null || key.Type() == Type.None) return null;
            for (var segment = key.Type() == Type.SegmentKey ? new SegmentKey(key) : key.Owner(); !segment.Empty(); segment = segment.Owner())
            {
                var markup = graphicsModel.MarkupsModel.FindMarkup(segment);
                if (markup != null && (includeCoordinateSystems || !(markup is CoordinateSystemModel))) return markup;
            }
            return null;
        }

        public static MarkupModel SelectMarkup(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, bool includeCoordinateSystems = false)
            => SelectMarkup(graphicsModel, graphicsView, windowPoint, out _, includeCoordinateSystems);

        public static MarkupModel SelectMarkup(GraphicsModel graphicsModel, GraphicsView graphicsView, Point windowPoint, out Point selectedPoint, bool includeCoordinateSystems = false)
        {
            selectedPoint = windowPoint;
            if (!SelectAt(graphicsView, windowPoint, Selection.Level.Entity, out var results)) return null;
            foreach (var item in Items(results))
            {
                if (!item.ShowSelectedItem(out var key)) continue;
                var markup = GetMarkup(key, graphicsModel, includeCoordinateSystems);
                if (markup == null) continue;
                selectedPoint = SelectionPosition(item, graphicsView, windowPoint);
                return markup;
            }
            return null;
        }

        public static bool SelectCoordinateSystemAxis(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView, Point windowPoint, out CoordinateSystemModel coordinateSystem, out Axis? axis, CoordinateSystemModel activeCoordinateSystem = null)
        {
            coordinateSystem = null;
            axis = null;
            if (!SelectAt(graphics3DView, windowPoint, Selection.Level.Entity, out var results)) return false;
            foreach (var item in Items(results))
            {
                if (!item.ShowSelectedItem(out var key)) continue;
                for (var segment = key.Owner(); !segment.Empty() && coordinateSystem == null; segment = segment.Owner())
                {
                    coordinateSystem = graphics3DModel.MarkupsModel.FindCoordinateSystem(segment);
                    if (coordinateSystem == null) axis = AxisOf(segment.Name()) ?? axis;
                }
                if (coordinateSystem != null && (activeCoordinateSystem == null || coordinateSystem == activeCoordinateSystem) && axis != null) return true;
                coordinateSystem = null;
                axis = null;
            }
            return false;
        }

        private static Axis? AxisOf(string segmentName)
        {
            switch (segmentName?.ToUpperInvariant())
            {
                case "X": case "XAXIS": return Axis.XAxis;
                case "Y": case "YAXIS": return Axis.YAxis;
                case "Z": case "ZAXIS": return Axis.ZAxis;
                default: return null;
            }
        }

        /// <summary>The section plane whose handle or plane lies under the point.</summary>
        public static SectionPlaneGraphicsModel SelectSectionPlane(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView, Point windowPoint, out MarkerKey markerKey)
        {
            markerKey = null;
            if (!SelectAt(graphics3DView, windowPoint, Selection.Level.Entity, out var results)) return null;
            foreach (var item in Items(results))
            {
                if (!item.ShowSelectedItem(out var key)) continue;
                var plane = graphics3DModel.SectionCutModel.SectionPlaneGraphicsModels.FirstOrDefault(p => Contains(p.SegmentKey, key));
                if (plane == null) continue;
                markerKey = new MarkerKey(key);
                return plane;
            }
            return null;
        }

        public static SectionProfileModel GetSectionProfile(Key key, Graphics3DModel graphics3DModel)
            => graphics3DModel.SectionProfileModels?.FirstOrDefault(profile => Contains(profile.SegmentKey, key));

        public static SectionProfileModel SelectSectionProfile(SelectionResults selectionResults, Graphics3DModel graphics3DModel)
            => Items(selectionResults).Select(item => item.ShowSelectedItem(out var key) ? GetSectionProfile(key, graphics3DModel) : null).FirstOrDefault(profile => profile != null);

        private static bool Contains(SegmentKey segment, Key key)
        {
            if (segment == null || segment.Empty()) return false;
            for (Key k = key; !k.Empty(); k = k.Owner())
                if (k.GetInstanceID() == segment.GetInstanceID()) return true;
            return false;
        }

        /// <summary>The deepest drawing item (sheet, view, ...) whose segment holds the key.</summary>
        public static DrawingItemModel SelectDrawingItem(Key key, KeyPath keyPath, Graphics2DModel graphics2DModel)
            => graphics2DModel?.DrawingRoot == null || key == null ? null : FindDrawingItem(graphics2DModel.DrawingRoot, key);

        private static DrawingItemModel FindDrawingItem(DrawingBranchItemModel branch, Key key)
        {
            foreach (var child in branch.Children)
            {
                if (!Contains(child.SegmentKey, key)) continue;
                return (child is DrawingBranchItemModel childBranch ? FindDrawingItem(childBranch, key) : null) ?? child;
            }
            return null;
        }

        public static bool SelectDrawingItem(Graphics2DModel graphics2DModel, Graphics2DView graphics2DView, Point windowPoint, out DrawingItemModel drawingItemModel)
        {
            drawingItemModel = null;
            if (!SelectAt(graphics2DView, windowPoint, Selection.Level.Entity, out var results)) return false;
            foreach (var item in Items(results))
            {
                if (item.ShowSelectedItem(out var key) && item.ShowPath(out var path) && (drawingItemModel = SelectDrawingItem(key, path, graphics2DModel)) != null)
                    return true;
            }
            return false;
        }

        #endregion

        #region Geometry

        /// <summary>The point of the list nearest the given one.</summary>
        public static Point NearestPoint(Point[] points, Point point)
            => points == null || points.Length == 0 ? point : points.OrderBy(p => (p - point).Length()).First();

        /// <summary>
        /// The point on the tessellated circle edge nearest the given point, projected onto the circle through
        /// its first, middle and last points, so the tessellation's chords don't shorten a distance.
        /// </summary>
        public static Point GetAccurateCircleEdge(Point point, Point[] edgePoints)
        {
            if (edgePoints == null || edgePoints.Length < 3) return NearestPoint(edgePoints, point);
            Point a = edgePoints[0], b = edgePoints[edgePoints.Length / 2], c = edgePoints[edgePoints.Length - 1];
            Vector ab = b - a, ac = c - a, normal = ab.Cross(ac);
            if (normal.Length() < 1e-9f) return NearestPoint(edgePoints, point);
            // The circumcentre of a, b and c: a + (|ac|^2 (n x ab) + |ab|^2 (ac x n)) / (2 |n|^2).
            var center = a + (normal.Cross(ab) * ac.Dot(ac) + ac.Cross(normal) * ab.Dot(ab)) * (1f / (2 * normal.Dot(normal)));
            var radius = (a - center).Length();
            normal = normal.Normalize();
            var inPlane = (point - center) - normal * (point - center).Dot(normal);
            return inPlane.Length() < 1e-9f ? NearestPoint(edgePoints, point) : center + inPlane.Normalize() * radius;
        }

        #endregion

        #region Camera and keys

        /// <summary>Zooms by the vertical mouse movement since the last call: up zooms in.</summary>
        public static void DragZoom(WindowPoint location, ref WindowPoint previousLocation, GraphicsView graphicsView)
        {
            var delta = location.y - previousLocation.y;
            previousLocation = location;
            if (delta != 0) graphicsView.ZoomScaleFactor((float)Math.Pow(2, delta), true);
        }

        /// <summary>The text a key (a Windows virtual key code) types with the modifiers held; empty when it types none.</summary>
        public static string VirtualKeyCodeToUnicode(uint keyCode, bool shift, bool alt, bool controlReturn, bool capsLock)
        {
            var c = KeyToChar(keyCode, shift, alt, controlReturn, capsLock);
            return c == '\0' ? string.Empty : c.ToString();
        }

        private static char KeyToChar(uint keyCode, bool shift, bool alt, bool controlReturn, bool capsLock)
        {
            if (controlReturn) return '\n';
            var key = (System.Windows.Forms.Keys)keyCode;
            if (alt) return '\0';
            if (key >= System.Windows.Forms.Keys.A && key <= System.Windows.Forms.Keys.Z)
                return (char)((shift ^ capsLock ? 'A' : 'a') + (key - System.Windows.Forms.Keys.A));
            if (key >= System.Windows.Forms.Keys.D0 && key <= System.Windows.Forms.Keys.D9)
                return shift ? ")!@#$%^&*("[key - System.Windows.Forms.Keys.D0] : (char)('0' + (key - System.Windows.Forms.Keys.D0));
            if (key >= System.Windows.Forms.Keys.NumPad0 && key <= System.Windows.Forms.Keys.NumPad9) return (char)('0' + (key - System.Windows.Forms.Keys.NumPad0));
            switch (key)
            {
                case System.Windows.Forms.Keys.Space: return ' ';
                case System.Windows.Forms.Keys.Return: return '\r';
                case System.Windows.Forms.Keys.Tab: return '\t';
                case System.Windows.Forms.Keys.OemPeriod: return shift ? '>' : '.';
                case System.Windows.Forms.Keys.Oemcomma: return shift ? '<' : ',';
                case System.Windows.Forms.Keys.OemMinus: return shift ? '_' : '-';
                case System.Windows.Forms.Keys.Oemplus: return shift ? '+' : '=';
                case System.Windows.Forms.Keys.OemQuestion: return shift ? '?' : '/';
                case System.Windows.Forms.Keys.OemSemicolon: return shift ? ':' : ';';
                case System.Windows.Forms.Keys.OemQuotes: return shift ? '"' : '\'';
                case System.Windows.Forms.Keys.OemOpenBrackets: return shift ? '{' : '[';
                case System.Windows.Forms.Keys.OemCloseBrackets: return shift ? '}' : ']';
                case System.Windows.Forms.Keys.OemPipe: return shift ? '|' : '\\';
                case System.Windows.Forms.Keys.Oemtilde: return shift ? '~' : '`';
                case System.Windows.Forms.Keys.Multiply: return '*';
                case System.Windows.Forms.Keys.Add: return '+';
                case System.Windows.Forms.Keys.Subtract: return '-';
                case System.Windows.Forms.Keys.Divide: return '/';
                case System.Windows.Forms.Keys.Decimal: return '.';
                default: return '\0';
            }
        }

        #endregion
    }
}
