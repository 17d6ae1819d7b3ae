using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Operators.Picking.Parameters;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using Application = System.Windows.Application;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;
using ProjectionAreaModel = SpinFire.UI.Graphics.Models.Sectioning.ProjectionAreaModel;
using Color = System.Windows.Media.Color;
using Execute = Caliburn.Micro.Execute;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Managers;

/// <summary>
/// The script API of a 3D document: picks in the selected view, the assembly tree's selection,
/// styles and transforms of the selected items, coordinate systems, section planes, measurements
/// and the user geometry of the base class with three coordinates per point.
/// </summary>
public class Script3DRuntimeManager : ScriptRuntimeManager
{
    private readonly Interactive3DCanvas _interactiveCanvas;
    public Interactive3DView Interactive3DView => _interactiveCanvas.SelectedInteractive3DView;
    public Graphics3DModel Graphics3DModel => _interactiveCanvas.Graphics3DModel;
    public IBrowser3DAssemblyViewModel Browser3DAssemblyViewModel => _interactiveCanvas.Browser3DAssemblyViewModel;

    private static string Resource(string key) => Application.Current.TryFindResource(key)?.ToString() ?? key;

    public Script3DRuntimeManager(Interactive3DCanvas interactiveCanvas) : base(interactiveCanvas.GraphicsModel, interactiveCanvas)
    {
        _interactiveCanvas = interactiveCanvas;
    }

    #region Tree

    /// <summary>The items of the assembly tree below the scene, depth first.</summary>
    private IEnumerable<AssemblyItemModel> GetAllAssemblyItems()
    {
        var stack = new Stack<AssemblyItemModel>(Graphics3DModel.Scene?.AssemblyBranchItemModel?.Children.Reverse() ?? Enumerable.Empty<AssemblyItemModel>());
        while (stack.Count > 0)
        {
            var item = stack.Pop();
            yield return item;
            foreach (var child in item.AssemblyBranchItemModel?.Children.Reverse() ?? Enumerable.Empty<AssemblyItemModel>())
                stack.Push(child);
        }
    }

    private AssemblyItemModel[] GetSelected() => Browser3DAssemblyViewModel.GetSelectedAssemblyItemModels();

    /// <summary>Walks the tree from the scene one child index per level; null with a message when an index is out of range.</summary>
    private AssemblyItemModel FindByPath(int[] path, out string message)
    {
        AssemblyItemModel item = Graphics3DModel.Scene;
        for (int i = 0; i < path.Length; i++)
        {
            var children = item?.AssemblyBranchItemModel?.Children;
            if (children == null || path[i] < 0 || path[i] >= children.Count)
            {
                message = string.Format(Resource("FailedToGetChildItemWithIndex"), path[i], i);
                return null;
            }
            item = children[path[i]];
        }

        message = EmptyMessage;
        return item;
    }

    private string Select(AssemblyItemModel[] items, bool clearSelection, string successKey, string noneMessage)
    {
        if (items.Length == 0)
            return noneMessage;

        Execute.OnUIThread(() => Browser3DAssemblyViewModel.SelectAssemblyItemModels(items, clearSelection));
        return string.Format(Resource(successKey), items.Length);
    }

    public override TreeItemModel[] GetSelectedItems(out string message)
    {
        var items = GetSelected();
        message = items.Length == 0 ? Resource("NoSelectedAssemblyItems") : EmptyMessage;
        return items.Select(a => new TreeItemModel(a)).ToArray();
    }

    public override TreeParentItemModel[] GetChildren(out string message)
    {
        var items = GetSelected();
        message = items.Length == 0 ? Resource("NoSelectedAssemblyItems") : EmptyMessage;
        return items.Select(a => new TreeParentItemModel(new TreeItemModel(a),
            (a.AssemblyBranchItemModel?.Children ?? new List<AssemblyItemModel>()).Select(c => new TreeItemModel(c)).ToArray())).ToArray();
    }

    public override bool RenameSelectedItem(string name, out string message)
    {
        var items = GetSelected();
        if (items.Length != 1)
        {
            message = Resource("PleaseSelectASingleItem");
            return false;
        }

        Execute.OnUIThread(() => items[0].Name = name);
        message = EmptyMessage;
        return true;
    }

    public override string SelectItem(int[] path, bool clearSelection = true)
    {
        var item = FindByPath(path, out string message);
        if (item == null)
            return message;

        Execute.OnUIThread(() => Browser3DAssemblyViewModel.SelectAssemblyItemModel(item, clearSelection));
        return item.Name;
    }

    public override string[] SelectItems(int[][] paths, bool clearSelection = true)
    {
        var names = new string[paths.Length];
        var items = new List<AssemblyItemModel>();
        for (int i = 0; i < paths.Length; i++)
        {
            var item = FindByPath(paths[i], out string message);
            names[i] = item?.Name ?? message;
            if (item != null)
                items.Add(item);
        }

        Execute.OnUIThread(() => Browser3DAssemblyViewModel.SelectAssemblyItemModels(items.ToArray(), clearSelection));
        return names;
    }

    public override string SelectItems(string name, bool clearSelection = true)
    {
        var preparedName = PrepareName(name);
        return Select(GetAllAssemblyItems().Where(a => PrepareName(a.Name) == preparedName).ToArray(), clearSelection,
            "ItemsSelectionSuccess", string.Format(Resource("FoundNoItemsWithName"), preparedName));
    }

    public override string SelectItems(string[] names, bool clearSelection = true)
    {
        var preparedNames = new HashSet<string>(names.Select(PrepareName));
        return Select(GetAllAssemblyItems().Where(a => preparedNames.Contains(PrepareName(a.Name))).ToArray(), clearSelection,
            "ItemsSelectionSuccess", Resource("FoundNoItemsWithNames"));
    }

    public override string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true) => SelectItems(new[] { type }, clearSelection);

    public override string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true)
    {
        var assemblyItemTypes = new HashSet<AssemblyItemModel.AssemblyItemType>(types.SelectMany(TreeItemModel.GetAssemblyItemTypes));
        if (assemblyItemTypes.Count == 0)
            return types.Length == 1 ? string.Format(Resource("UnknownItemType"), types[0]) : Resource("UnknownItemTypes");

        return Select(GetAllAssemblyItems().Where(a => assemblyItemTypes.Contains(a.Type)).ToArray(), clearSelection, "ItemsSelectionSuccess",
            types.Length == 1 ? string.Format(Resource("FoundNoItemsWithType"), types[0]) : Resource("FoundNoItemsWithTypes"));
    }

    public override string SelectParentItems(string name, bool clearSelection = true) => SelectParentItems(new[] { name }, clearSelection);

    public override string SelectParentItems(string[] names, bool clearSelection = true)
    {
        var preparedNames = new HashSet<string>(names.Select(PrepareName));
        var parents = GetAllAssemblyItems().Where(a => preparedNames.Contains(PrepareName(a.Name)))
            .Select(a => (AssemblyItemModel)a.Parent).Where(a => a != null && a != Graphics3DModel.Scene).Distinct().ToArray();
        return Select(parents, clearSelection, "ParentItemsSelectionSuccess", Resource("FoundNoParentItemsWithNames"));
    }

    public override string ClearSelectedItems()
    {
        Execute.OnUIThread(() => Browser3DAssemblyViewModel.ClearSelectedAssemblyItemModels());
        return Resource("SelectedItemsCleanedSuccess");
    }

    #endregion

    #region Picking

    public override SelectPointDataModel SelectVertex(string message)
    {
        Point3D? point = SelectGraphicsItem<Point3D?>(parameters =>
        {
            CancelFocusAndMeasurements();
            Interactive3DView.PickVertex(parameters, message);
        });
        CancelFocusAndMeasurements();
        return new SelectPointDataModel(point, GetText(point));
    }

    public override SelectEdgeDataModel SelectEdge(string message)
    {
        Point3D[] vertices = SelectGraphicsItem<Point3D[]>(parameters =>
        {
            CancelFocusAndMeasurements();
            Interactive3DView.PickEdge(parameters, message);
        });
        CancelFocusAndMeasurements();
        return new SelectEdgeDataModel(vertices, GetText(vertices));
    }

    /// <summary>The picked surface's shell in world coordinates with its vertex normals; empty when nothing was picked.</summary>
    public override SelectSurfaceDataModel SelectSurface(string message)
    {
        SurfaceItemModel surface = SelectGraphicsItem<SurfaceItemModel>(parameters =>
        {
            CancelFocusAndMeasurements();
            Interactive3DView.PickSurface(parameters, message);
        });
        CancelFocusAndMeasurements();

        if (surface == null)
            return new SelectSurfaceDataModel(new Point3D[0], new int[0], new Vector3D[0], GetText((Point3D[])null));

        surface.CreateAggregateShell(out Point[] points, out int[] faces);
        var point3Ds = points.Select(a => a.ToPoint3D()).ToArray();
        var normals = surface.GetVertexNormals(Graphics3DModel.SelectedGraphics3DView)?.Select(a => new Vector3D(a.x, a.y, a.z)).ToArray() ?? new Vector3D[0];
        return new SelectSurfaceDataModel(point3Ds, faces, normals, GetText(point3Ds));
    }

    #endregion

    #region Properties and styles

    public override AssemblyItemPropertiesModel[] GetProperties(out string message)
    {
        var items = GetSelected();
        message = items.Length == 0 ? Resource("NoSelectedAssemblyItems") : EmptyMessage;
        return items.Select(a => new AssemblyItemPropertiesModel(a.Name, a.Alpha, a.BackColor, a.FrontColor,
            a.GetNetRenderMode(Graphics3DModel.AssociatedViewIndex), a.DisplayPoints, a.DisplayCurveAndPolyWire, a.DisplaySurfacesAndSolids,
            a.GetAttributes().ToArray())).ToArray();
    }

    /// <summary>Volume, area, centre of mass, bounds and minimum box of each selected item, in model units with their texts.</summary>
    public override AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message)
    {
        var items = GetSelected();
        message = items.Length == 0 ? Resource("NoSelectedAssemblyItems") : EmptyMessage;
        var unit = Graphics3DModel.LengthUnit;
        int decimals = Graphics3DModel.DecimalPlaces;

        return items.Select(a =>
        {
            var bounds = a.GetAxisAlignedBoundingBox(out _, Graphics3DModel.SelectedGraphics3DView);
            var min = bounds[0].ToPoint3D();
            var max = bounds[1].ToPoint3D();
            a.CreateAggregateShell(out Point[] points, out int[] faces);
            var centerOfMass = CenterOfMass(points.Select(p => p.ToPoint3D()).ToArray(), faces);
            var branch = a as AssemblyBranchItemModel;
            double dx = branch?.MinimumBoxDx ?? 0, dy = branch?.MinimumBoxDy ?? 0, dz = branch?.MinimumBoxDz ?? 0, boxVolume = branch?.MinimumBoxVolume ?? 0;

            return new AssemblyItemPhysicalPropertiesModel(a.Name, a.Volume, a.SurfaceArea, centerOfMass, min, max, dx, dy, dz, boxVolume,
                MarkupUtilities.FormatVolume(Graphics3DModel, unit, true, a.Volume, decimals),
                MarkupUtilities.FormatSurfaceArea(Graphics3DModel, unit, true, a.SurfaceArea, decimals),
                GetText(min), GetText(max),
                MarkupUtilities.FormatCenterOfMass(Graphics3DModel, unit, true, centerOfMass, decimals),
                GetText(new[] { new Point3D(dx, dy, dz) }),
                MarkupUtilities.FormatVolume(Graphics3DModel, unit, true, boxVolume, decimals));
        }).ToArray();
    }

    /// <summary>
    /// Centre of the solid a closed shell encloses (HPS face list: count, then indices; faces fanned
    /// into triangles with the origin); the mean of the points when it encloses no volume.
    /// </summary>
    private static Point3D CenterOfMass(Point3D[] points, int[] faces)
    {
        double volume = 0, x = 0, y = 0, z = 0;
        for (int i = 0; i < faces.Length; i += faces[i] + 1)
        {
            for (int j = 2; j < faces[i]; j++)
            {
                Point3D a = points[faces[i + 1]], b = points[faces[i + j]], c = points[faces[i + j + 1]];
                double v = (a.X * (b.Y * c.Z - b.Z * c.Y) - a.Y * (b.X * c.Z - b.Z * c.X) + a.Z * (b.X * c.Y - b.Y * c.X)) / 6;
                volume += v;
                x += v * (a.X + b.X + c.X) / 4;
                y += v * (a.Y + b.Y + c.Y) / 4;
                z += v * (a.Z + b.Z + c.Z) / 4;
            }
        }

        if (Math.Abs(volume) > double.Epsilon)
            return new Point3D(x / volume, y / volume, z / volume);
        return points.Length == 0 ? new Point3D(0, 0, 0)
            : new Point3D(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
    }

    private string ForSelected(Action<AssemblyItemModel> apply)
    {
        var items = GetSelected();
        if (items.Length == 0)
            return Resource("NoSelectedAssemblyItems");

        Execute.OnUIThread(() =>
        {
            foreach (var item in items)
                apply(item);
            Graphics3DModel.UpdateCanvas();
        });
        return EmptyMessage;
    }

    public override string SetFrontAndBackColors(string colorText) =>
        TryGetColor(colorText, out Color? color, out string message) ? ForSelected(a => a.SetFrontAndBackColors(color.Value)) : message;

    public override string SetFrontColor(string colorText) =>
        TryGetColor(colorText, out Color? color, out string message) ? ForSelected(a => a.FrontColor = color.Value) : message;

    public override string SetBackColor(string colorText) =>
        TryGetColor(colorText, out Color? color, out string message) ? ForSelected(a => a.BackColor = color.Value) : message;

    public override string SetRenderMode(RenderMode renderMode) => ForSelected(a => Graphics3DModel.SetRenderModeForAssemblyItem(a, renderMode));

    /// <summary>Transparency in percent: 25 gives alpha 0.75.</summary>
    public override string SetTransparency(int transparency)
    {
        if (transparency < 0 || transparency > 100)
            return Resource("InvalidTransparency");
        return ForSelected(a => Graphics3DModel.SetAlphaForAssemblyItem(a, 1 - transparency / 100f));
    }

    #endregion

    #region Coordinate systems

    private CoordinateSystemsModel CoordinateSystemsModel => Graphics3DModel.MarkupsModel.CoordinateSystemsModel;

    /// <summary>The global system is number 0, then the user's systems in the order they were made.</summary>
    private List<CoordinateSystemModel> CoordinateSystemModels => CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>().ToList();

    private CoordinateSystemModel FindCoordinateSystem(int index, out string message)
    {
        // The script API names the global system -1 as well.
        index = index == -1 ? 0 : index;
        var systems = CoordinateSystemModels;
        message = index < 0 || index >= systems.Count ? string.Format(Resource("CoordinateSystemWithIndexNotFound"), index) : EmptyMessage;
        return message.Length == 0 ? systems[index] : null;
    }

    private CoordinateSystemModel FindCoordinateSystem(string name, out string message)
    {
        var coordinateSystem = string.IsNullOrEmpty(name) ? CoordinateSystemsModel.GlobalCoordinates
            : CoordinateSystemModels.FirstOrDefault(a => PrepareName(a.DisplayName) == PrepareName(name) || PrepareName(a.Name) == PrepareName(name));
        message = coordinateSystem == null ? string.Format(Resource("CoordinateSystemWithNameNotFound"), name) : EmptyMessage;
        return coordinateSystem;
    }

    private CoordinateSystemDataModel ToData(CoordinateSystemModel coordinateSystem, CoordinateSystemModel baseCoordinateSystem = null) =>
        new CoordinateSystemDataModel(CoordinateSystemModels.IndexOf(coordinateSystem), coordinateSystem, Graphics3DModel.DecimalPlaces, baseCoordinateSystem);

    public override CoordinateSystemDataModel[] GetCoordinateSystems(out string message)
    {
        message = EmptyMessage;
        return CoordinateSystemModels.Select(a => ToData(a)).ToArray();
    }

    public override CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message)
    {
        var coordinateSystem = FindCoordinateSystem(index, out message);
        var baseCoordinateSystem = coordinateSystem == null ? null : FindCoordinateSystem(baseIndex, out message);
        return baseCoordinateSystem == null ? null : ToData(coordinateSystem, baseCoordinateSystem);
    }

    public override CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message)
    {
        var coordinateSystem = FindCoordinateSystem(coordinateSystemName, out message);
        var baseCoordinateSystem = coordinateSystem == null ? null : FindCoordinateSystem(baseCoordinateSystemName, out message);
        return baseCoordinateSystem == null ? null : ToData(coordinateSystem, baseCoordinateSystem);
    }

    /// <summary>Puts the system's origin and axes through the coordinate system editor, relative to the base system.</summary>
    private CoordinateSystemDataModel Edit(CoordinateSystemModel coordinateSystem, CoordinateSystemModel baseCoordinateSystem, string newName,
        CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        var editor = _interactiveCanvas.CoordinateSystemViewModel;
        if (editor == null)
        {
            message = Resource("CoordinateSystemEditorNotAvailable");
            return null;
        }

        Execute.OnUIThread(() =>
        {
            editor.SetCoordinateSystemModel(coordinateSystem, baseCoordinateSystem);
            if (positionParams != null)
                editor.SetPosition(positionParams.X, positionParams.Y, positionParams.Z);
            if (orientationParams != null && orientationParams.Axis != AxisType.None)
                editor.SetOrientation(ToAxis(orientationParams.Axis), orientationParams.X, orientationParams.Y, orientationParams.Z);
            if (rotationParams != null && rotationParams.Axis != AxisType.None)
                editor.SetSelectedAxisOrientation(ToAxis(rotationParams.Axis));
            if (coordinateSystem != null && !string.IsNullOrEmpty(newName))
                coordinateSystem.Name = newName;
        });

        message = EmptyMessage;
        var result = coordinateSystem ?? CoordinateSystemModels.LastOrDefault();
        if (result != null && coordinateSystem == null && !string.IsNullOrEmpty(newName))
            Execute.OnUIThread(() => result.Name = newName);
        return result == null ? null : ToData(result, baseCoordinateSystem);
    }

    private static Axis ToAxis(AxisType axisType) => axisType == AxisType.Y ? Axis.YAxis : axisType == AxisType.Z ? Axis.ZAxis : Axis.XAxis;

    public override CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        var baseCoordinateSystem = FindCoordinateSystem(baseIndex, out message);
        return baseCoordinateSystem == null ? null : Edit(null, baseCoordinateSystem, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
    }

    public override CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        var baseCoordinateSystem = FindCoordinateSystem(baseCoordinateSystemName, out message);
        return baseCoordinateSystem == null ? null : Edit(null, baseCoordinateSystem, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
    }

    public override CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        var coordinateSystem = FindCoordinateSystem(index, out message);
        return coordinateSystem == null ? null : Edit(coordinateSystem, CoordinateSystemsModel.GlobalCoordinates, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
    }

    public override CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        var coordinateSystem = FindCoordinateSystem(coordinateSystemName, out message);
        return coordinateSystem == null ? null : Edit(coordinateSystem, CoordinateSystemsModel.GlobalCoordinates, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
    }

    private string ForCoordinateSystem(CoordinateSystemModel coordinateSystem, string message, Action<CoordinateSystemModel> apply)
    {
        if (coordinateSystem == null)
            return message;

        Execute.OnUIThread(() =>
        {
            apply(coordinateSystem);
            Graphics3DModel.UpdateCanvas();
        });
        return EmptyMessage;
    }

    public override string ShowCoordinateSystem(int index) => ForCoordinateSystem(FindCoordinateSystem(index, out string message), message, a => a.Visible = true);
    public override string HideCoordinateSystem(int index) => ForCoordinateSystem(FindCoordinateSystem(index, out string message), message, a => a.Visible = false);
    public override string ShowCoordinateSystem(string name) => ForCoordinateSystem(FindCoordinateSystem(name, out string message), message, a => a.Visible = true);
    public override string HideCoordinateSystem(string name) => ForCoordinateSystem(FindCoordinateSystem(name, out string message), message, a => a.Visible = false);

    public override string SetCoordinateSystemActive(int index) =>
        ForCoordinateSystem(FindCoordinateSystem(index, out string message), message, a => CoordinateSystemsModel.ActiveCoordinateSystem = a);

    public override string SetCoordinateSystemActive(string name) =>
        ForCoordinateSystem(FindCoordinateSystem(name, out string message), message, a => CoordinateSystemsModel.ActiveCoordinateSystem = a);

    #endregion

    #region Transforms

    /// <summary>Transforms the selected items as the transform dialog does, as one undoable step.</summary>
    private string Transform(CoordinateSystemModel relativeTo, string message, Action<TransformModel, CoordinateSystemModel> setTransform)
    {
        if (relativeTo == null)
            return message;

        var items = GetSelected();
        if (items.Length == 0)
            return Resource("NoSelectedAssemblyItems");

        Execute.OnUIThread(() =>
        {
            var transformModel = new TransformModel(Graphics3DModel);
            setTransform(transformModel, relativeTo);
            var transaction = new TransformItemsTransaction(items.Cast<ITransformable>().ToList(), transformModel, false);
            transaction.ApplyTransform(false);
            Graphics3DModel.Push(transaction);
            Graphics3DModel.UpdateCanvas();
        });
        return EmptyMessage;
    }

    private static CoordinateSystemModel Relative(CoordinateSystemModel coordinateSystem) => coordinateSystem is GlobalCoordinatesModel ? null : coordinateSystem;

    private float ToModel(float length) => (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(length);

    public override string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = DefaultCoordinateSystemNumber) =>
        Transform(FindCoordinateSystem(coordinateSystemNumber, out string message), message, (t, cs) => t.SetTransform(ToModel(x), ToModel(y), ToModel(z), Relative(cs)));

    public override string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName) =>
        Transform(FindCoordinateSystem(coordinateSystemName, out string message), message, (t, cs) => t.SetTransform(ToModel(x), ToModel(y), ToModel(z), Relative(cs)));

    public override string RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = DefaultCoordinateSystemNumber) =>
        Transform(FindCoordinateSystem(coordinateSystemNumber, out string message), message, (t, cs) => t.SetTransform(axis, directedAngle, Relative(cs)));

    public override string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName) =>
        Transform(FindCoordinateSystem(coordinateSystemName, out string message), message, (t, cs) => t.SetTransform(axis, directedAngle, Relative(cs)));

    public override string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = DefaultCoordinateSystemNumber) =>
        Transform(FindCoordinateSystem(coordinateSystemNumber, out string message), message, (t, cs) => t.SetTransform(scaleX, scaleY, scaleZ, DefaultUniformScaling, false, Relative(cs)));

    public override string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName) =>
        Transform(FindCoordinateSystem(coordinateSystemName, out string message), message, (t, cs) => t.SetTransform(scaleX, scaleY, scaleZ, DefaultUniformScaling, false, Relative(cs)));

    public override string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = DefaultCoordinateSystemNumber) =>
        Transform(FindCoordinateSystem(coordinateSystemNumber, out string message), message, (t, cs) => t.SetTransform(1, 1, 1, uniformScaling, true, Relative(cs)));

    public override string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName) =>
        Transform(FindCoordinateSystem(coordinateSystemName, out string message), message, (t, cs) => t.SetTransform(1, 1, 1, uniformScaling, true, Relative(cs)));

    public override string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber)
    {
        var to = FindCoordinateSystem(toCoordinateSystemNumber, out string toMessage);
        return to == null ? toMessage : Transform(FindCoordinateSystem(fromCoordinateSystemNumber, out string message), message, (t, from) => t.SetTransform(from, to));
    }

    public override string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName)
    {
        var to = FindCoordinateSystem(toCoordinateSystemName, out string toMessage);
        return to == null ? toMessage : Transform(FindCoordinateSystem(fromCoordinateSystemName, out string message), message, (t, from) => t.SetTransform(from, to));
    }

    public override string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = DefaultCoordinateSystemNumber) =>
        Transform(FindCoordinateSystem(coordinateSystemNumber, out string message), message, (t, cs) => t.SetTransform(plane, Relative(cs)));

    public override string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName) =>
        Transform(FindCoordinateSystem(coordinateSystemName, out string message), message, (t, cs) => t.SetTransform(plane, Relative(cs)));

    #endregion

    #region Points

    /// <summary>A file beside the document named after it, for the exports called without a path.</summary>
    private string DefaultExportPath(string suffix) =>
        Path.Combine(Path.GetDirectoryName(GraphicsModel.FilePath) ?? string.Empty, Path.GetFileNameWithoutExtension(GraphicsModel.FilePath) + suffix);

    /// <summary>Writes the points of the items' point sets, one "x, y, z" line each in the shown unit.</summary>
    private string ExportPoints(IEnumerable<AssemblyItemModel> items, string path)
    {
        if (!CheckPath(path, "EmptyPath", "FailedToProcessPath", "EmptyDirectory", "EmptyFileName", out string message))
            return message;

        var lines = new List<string>();
        foreach (var item in items.Where(a => a.Type == AssemblyItemModel.AssemblyItemType.Pointset))
        {
            item.CreateAggregateShell(out Point[] points, out _);
            lines.AddRange(points.Select(p => string.Join(", ",
                new[] { p.x, p.y, p.z }.Select(v => GraphicsModel.ConvertLengthFromDefaultToActiveUnit(v).ToString("F" + GraphicsModel.DecimalPlaces)))));
        }

        if (lines.Count == 0)
            return Resource("NoPointsToExport");

        File.WriteAllLines(path, lines);
        return string.Format(Resource("PointsExportedSuccess"), lines.Count, path);
    }

    public override string ExportAllPoints() => ExportAllPoints(DefaultExportPath("_points.csv"));

    public override string ExportAllPoints(string path) => ExportPoints(GetAllAssemblyItems(), path);

    public override string ExportSelectedPoints(string path = null) =>
        ExportPoints(GetSelected().SelectMany(a => new[] { a }.Concat(Descendants(a))), path ?? DefaultExportPath("_selected_points.csv"));

    private static IEnumerable<AssemblyItemModel> Descendants(AssemblyItemModel item) =>
        (item.AssemblyBranchItemModel?.Children ?? new List<AssemblyItemModel>()).SelectMany(c => new[] { c }.Concat(Descendants(c)));

    #endregion

    #region Sectioning

    private SectionCutModel SectionCutModel => Graphics3DModel.SectionCutModel;

    private string ForSection(Action<SectionCutModel> apply)
    {
        if (!SectionCutModel.IsEnabled)
            return Resource("SectioningNotEnabled");

        Execute.OnUIThread(() =>
        {
            apply(SectionCutModel);
            SectionCutModel.UpdateSectionCutGraphics();
            Graphics3DModel.UpdateCanvas();
        });
        return EmptyMessage;
    }

    public override string MoveSelectedSectionPlane(float x, float y, float z) => ForSection(s => s.MoveSectionPlane(ToModel(x), ToModel(y), ToModel(z)));

    public override string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z) => ForSection(s => s.MoveSectionPlane(plane, ToModel(x), ToModel(y), ToModel(z)));

    public override string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle) => ForSection(s => s.RotateAroundAxis(plane, directedAngle, axis));

    public override string ResetSectionPlaneTransformation(AxisAlignedPlane plane) => ForSection(s => s.ResetSectionPlane(plane));

    public override string ResetSectionPlaneTransformations() => ForSection(s => s.ResetSectionPlanes());

    /// <summary>The edges of the current cut: per plane, per profile, the points of each loop.</summary>
    public override Task<SectionCutEdgesModel> GetSectionCutEdges() => Task.Run(() =>
    {
        if (!SectionCutModel.IsEnabled)
            return new SectionCutEdgesModel(null, null, Resource("SectioningNotEnabled"));

        var points = SectionCutModel.GetSectionCutEdges();
        return new SectionCutEdgesModel(points, points.Select(plane => plane.Select(GetText).ToArray()).ToArray(), null);
    });

    public override string ExportSectionCutProfiles() => ExportSectionCutProfiles(DefaultExportPath("_section_profiles.csv"));

    /// <summary>Writes the cut's loops, one line per loop of "x y z" points in the shown unit, planes and profiles in order.</summary>
    public override string ExportSectionCutProfiles(string path)
    {
        if (!CheckPath(path, "EmptyPath", "FailedToProcessPath", "EmptyDirectory", "EmptyFileName", out string message))
            return message;
        if (!SectionCutModel.IsEnabled)
            return Resource("SectioningNotEnabled");

        var text = new StringBuilder();
        foreach (var loop in SectionCutModel.GetSectionCutEdges().SelectMany(plane => plane))
            text.AppendLine(string.Join(", ", loop.Select(p => string.Join(" ",
                new[] { p.X, p.Y, p.Z }.Select(v => GraphicsModel.ConvertLengthFromDefaultToActiveUnit(v).ToString("F" + GraphicsModel.DecimalPlaces))))));

        File.WriteAllText(path, text.ToString());
        return string.Format(Resource("SectionProfilesExportedSuccess"), path);
    }

    public override void SectionOperations(SectionOperation sectionOperation) =>
        Execute.OnUIThread(() => _interactiveCanvas.ToolBar3DPanel?.SectionOperations(sectionOperation));

    /// <summary>The area the model covers seen along the current section plane's normal.</summary>
    public override ProjectionAreaModel GetProjectionArea(out string message)
    {
        if (!SectionCutModel.IsEnabled)
        {
            message = Resource("SectioningNotEnabled");
            return null;
        }

        SectionCutModel.CalculateProjectionArea(false);
        var plane = SectionCutModel.CurrentPlane;
        message = EmptyMessage;
        return new ProjectionAreaModel(SectionCutModel.ProjectionArea, new Vector3D(-plane.a, -plane.b, -plane.c),
            MarkupUtilities.FormatSurfaceArea(Graphics3DModel, Graphics3DModel.LengthUnit, true, SectionCutModel.ProjectionArea, Graphics3DModel.DecimalPlaces));
    }

    /// <summary>The projection along the normal of the given axis-aligned plane: the plane is taken as the last selected one first.</summary>
    public override ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message)
    {
        if (SectionCutModel.IsEnabled)
            SectionCutModel.LastSelectedPlane = plane;
        return GetProjectionArea(out message);
    }

    #endregion

    #region Bounding box

    public override bool CreateAxisAlignedBoundingBox(out string message) => CreateAxisAlignedBoundingBox(out message, true);

    /// <summary>An axis-aligned bounding box markup around the selected items (the panel follows the markup's creation).</summary>
    public override bool CreateAxisAlignedBoundingBox(out string message, bool showPanel)
    {
        var items = GetSelected().ToList();
        if (items.Count == 0)
        {
            message = Resource("NoSelectedAssemblyItems");
            return false;
        }

        message = EmptyMessage;
        Execute.OnUIThread(async () =>
        {
            var boundingBoxModel = await AssemblyItemModel.CreateBoundingBoxMarkupAsync(BoundingBoxType.AxisAligned, items, Events);
            if (boundingBoxModel != null)
                await Graphics3DModel.AddBoundingBoxAsync(boundingBoxModel);
        });
        return true;
    }

    #endregion

    #region Transient Geometry

    private bool TryGetPoint(float[] coordinates, string name, out Point point, out string message)
    {
        point = default;
        if (coordinates == null || coordinates.Length != 3)
        {
            message = string.Format(Resource("Invalid3DCoordinatesArrayLength"), name);
            return false;
        }

        point = new Point(ToModel(coordinates[0]), ToModel(coordinates[1]), ToModel(coordinates[2]));
        message = EmptyMessage;
        return true;
    }

    public override InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas)
    {
        if (!TryGetPoint(startPoint, nameof(startPoint), out Point start, out string message) ||
            !TryGetPoint(endPoint, nameof(endPoint), out Point end, out message) ||
            !TryGetColor(colorText, out Color? color, out message))
            return new InsertLineDataModel(null, message);

        AddLine(new[] { start, end }, color.Value, ToModel(width), updateCanvas, out string lineGuid, out message);
        return new InsertLineDataModel(lineGuid, message);
    }

    public override InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas)
    {
        if (points.Length <= 1)
            return new InsertLineDataModel(null, Resource("NotEnoughPointsProvided"));

        var linePoints = new Point[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            if (!TryGetPoint(points[i], i.ToString(), out linePoints[i], out _))
                return new InsertLineDataModel(null, string.Format(Resource("Invalid3DCoordinatesArrayAtPositionLength"), i));
        }

        if (!TryGetColor(colorText, out Color? color, out string message))
            return new InsertLineDataModel(null, message);

        AddLine(linePoints, color.Value, ToModel(width), updateCanvas, out string lineGuid, out message);
        return new InsertLineDataModel(lineGuid, message);
    }

    public override InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
    {
        if (points.Length <= 2)
            return new InsertShellDataModel(null, Resource("NotEnoughShellPointsProvided"));
        if (faces.Length <= 3)
            return new InsertShellDataModel(null, Resource("NotEnoughFacesProvided"));

        var shellPoints = new Point[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            if (!TryGetPoint(points[i], i.ToString(), out shellPoints[i], out _))
                return new InsertShellDataModel(null, string.Format(Resource("Invalid3DCoordinatesArrayAtPositionLength"), i));
        }

        if (!TryGetShellColor(faceColorText, edgeColorText, faceColorTexts, out Color? color, out Color? edgeColor, out Color[] faceColors, out string message))
            return new InsertShellDataModel(null, message);

        AddShell(shellPoints, faces, color.Value, out string shellGuid, out message, updateCanvas, setFaces, setEdges, setLights, edgeColor, faceColors, faceVisibilities);
        return new InsertShellDataModel(shellGuid, message);
    }

    #endregion
}
