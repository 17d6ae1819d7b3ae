/*
 * Runs script commands against a 2D drawing canvas by overriding the base script runtime manager.
 * Commands either act on the drawing item tree or return the localized NotSupportedIn2D message.
 * The view, the drawing model and the drawing browser are all read through the single canvas
 * passed to the constructor. Selection commands resolve items from Graphics2DModel.DrawingRoot,
 * hand the selection change to the UI thread through Execute.OnUIThread, and return a result
 * string. Pick commands run a callback through the base SelectGraphicsItem and clear focus and
 * measurements around the pick. Insert commands check 2D coordinate arrays, convert them from the
 * active to the default length unit and pass points with z = 0 to the base AddLine or AddShell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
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
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Execute = Caliburn.Micro.Execute;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Managers;

/// <summary>
/// Script runtime for the 2D canvas: most 3D-only commands report a not-supported message instead
/// of acting.
/// </summary>
public class Script2DRuntimeManager : ScriptRuntimeManager
{
    /// <summary>
    /// Canvas given to the constructor; the three properties below read from it on every access, so
    /// they follow whatever the canvas currently holds.
    /// </summary>
    private readonly Interactive2DCanvas _interactiveCanvas;
    public Interactive2DView Interactive2DView => _interactiveCanvas.Interactive2DView;
    public Graphics2DModel Graphics2DModel => _interactiveCanvas.Graphics2DModel;
    public IBrowser2DDrawingViewModel Browser2DDrawingsViewModel => _interactiveCanvas.Browser2DDrawingsViewModel;

    /// <summary>
    /// Maps each matched item to its parent's model through its view model, dropping items with no
    /// view model, no parent, or a parent without a model; Distinct keeps each parent once, so two
    /// matches under parent P and one root-level match with no parent yield [P].
    /// </summary>
    private static DrawingItemModel[] GetAllowed(IEnumerable<DrawingItemModel> source) =>
        source.Where(a => a.DrawingItemViewModel?.Parent?.DrawingItemModel is not null)
            .Select(a => a.DrawingItemViewModel.Parent.DrawingItemModel)
            .Distinct()
            .ToArray();

    /// <summary>
    /// Looks up the NotSupportedIn2D string from the application resources on each call, so the
    /// text follows the currently loaded resources.
    /// </summary>
    private static string GetNotSupportedMessage() => Application.Current.TryFindResource("NotSupportedIn2D").ToString();

    /// <summary>
    /// Hands the canvas's GraphicsModel and the canvas itself to the base runtime manager, then
    /// keeps the canvas for the 2D-specific members.
    /// </summary>
    public Script2DRuntimeManager(Interactive2DCanvas interactiveCanvas) : base(interactiveCanvas.GraphicsModel, interactiveCanvas)
    {
        _interactiveCanvas = interactiveCanvas;
    }

    /// <summary>
    /// Forwards to the canvas so scripts can drop the current focus without reaching the canvas
    /// directly.
    /// </summary>
    public void CancelFocus()
    {
        _interactiveCanvas.CancelFocus();
    }

    #region 2D drafting

    /// <summary>
    /// The callback is invoked by the base SelectGraphicsItem with the pick parameters; it clears
    /// focus and measurements before the view starts the vertex pick, and they are cleared again
    /// after the result comes back. The nullable point is passed as it is to GetText and to the
    /// result model.
    /// </summary>
    public override SelectPointDataModel SelectVertex(string message)
    {
        // Captures message so the view can show the script's prompt while picking.
        Action<PickItemParameters<Point3D?>> pickVertexCallback = pickItemParameters =>
        {
            CancelFocusAndMeasurements();
            Interactive2DView.PickVertex(pickItemParameters, message);
        };

        Point3D? point = SelectGraphicsItem(pickVertexCallback);

        // Runs after the pick returns so nothing from the pick stays highlighted once the script
        // continues.
        CancelFocusAndMeasurements();

        return new SelectPointDataModel(point, GetText(point));
    }

    /// <summary>
    /// Same flow as SelectVertex, except the edge pick yields the edge's vertex array, which is
    /// passed unchanged to GetText and the result model.
    /// </summary>
    public override SelectEdgeDataModel SelectEdge(string message)
    {
        Action<PickItemParameters<Point3D[]>> pickEdgeCallback = pickItemParameters =>
        {
            CancelFocusAndMeasurements();
            Interactive2DView.PickEdge(pickItemParameters, message);
        };

        Point3D[] vertices = SelectGraphicsItem(pickEdgeCallback);

        CancelFocusAndMeasurements();

        return new SelectEdgeDataModel(vertices, GetText(vertices));
    }

    /// <summary>
    /// Returns null with no message, unlike the unsupported commands below, which report
    /// NotSupportedIn2D.
    /// </summary>
    public override SelectSurfaceDataModel SelectSurface(string message) => null;

    #endregion

    #region Sectioning

    /// <summary>
    /// The method is not async, so the exception is thrown at the call itself rather than stored in
    /// a returned task.
    /// </summary>
    public override Task<SectionCutEdgesModel> GetSectionCutEdges() => throw new NotSupportedException(GetNotSupportedMessage());
    /// <summary>
    /// Both projection-area overloads set the not-supported message and return null.
    /// </summary>
    public override ProjectionAreaModel GetProjectionArea(out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }
    public override ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }

    #endregion

    #region Assembly

    /// <summary>
    /// Assembly property queries return an empty array together with the message, so callers can
    /// iterate the result without a null check.
    /// </summary>
    public override AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message)
    {
        message = GetNotSupportedMessage();
        return [];
    }

    public override AssemblyItemPropertiesModel[] GetProperties(out string message)
    {
        message = GetNotSupportedMessage();
        return [];
    }

    /// <summary>
    /// Reads the browser's current selection; with nothing selected it returns an empty array and
    /// the NoSelectedDrawingItems message, otherwise EmptyMessage and one TreeItemModel per
    /// selected drawing item in the order the browser gives them.
    /// </summary>
    public override TreeItemModel[] GetSelectedItems(out string message)
    {
        DrawingItemModel[] drawingItemModels = Browser2DDrawingsViewModel.GetSelectedDrawingItemModels();

        if (drawingItemModels.Length == 0)
        {
            message = Application.Current.TryFindResource("NoSelectedDrawingItems").ToString();
            return [];
        }

        message = EmptyMessage;
        return drawingItemModels.Select(drawingItemModel => new TreeItemModel(drawingItemModel)).ToArray();
    }

    #endregion

    #region Coordinate systems

    /// <summary>
    /// Every coordinate system command in this region, whether it looks up, creates, updates,
    /// shows, hides or activates, only reports the not-supported message; the ones with a model
    /// result return null or an empty array.
    /// </summary>
    public override CoordinateSystemDataModel[] GetCoordinateSystems(out string message)
    {
        message = GetNotSupportedMessage();
        return [];
    }

    public override CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }
    public override CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }

    public override CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }
    public override CoordinateSystemDataModel
        CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }
    public override CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }
    public override CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
    {
        message = GetNotSupportedMessage();
        return null;
    }

    /// <summary>
    /// These string-returning coordinate system commands return the not-supported message as their
    /// whole result.
    /// </summary>
    public override string ShowCoordinateSystem(int index) => GetNotSupportedMessage();
    public override string HideCoordinateSystem(int index) => GetNotSupportedMessage();
    public override string ShowCoordinateSystem(string name) => GetNotSupportedMessage();
    public override string HideCoordinateSystem(string name) => GetNotSupportedMessage();

    public override string SetCoordinateSystemActive(int index) => GetNotSupportedMessage();
    public override string SetCoordinateSystemActive(string name) => GetNotSupportedMessage();

    #endregion

    /// <summary>
    /// Nothing is renamed; false signals failure and the message gives the reason.
    /// </summary>
    public override bool RenameSelectedItem(string name, out string message)
    {
        message = GetNotSupportedMessage();
        return false;
    }

    /// <summary>
    /// For each selected drawing item, pairs its TreeItemModel with TreeItemModels for its visual
    /// children, one level deep only; with no selection it returns the same empty result and
    /// message as GetSelectedItems.
    /// </summary>
    public override TreeParentItemModel[] GetChildren(out string message)
    {
        DrawingItemModel[] drawingItemModels = Browser2DDrawingsViewModel.GetSelectedDrawingItemModels();

        if (drawingItemModels.Length == 0)
        {
            message = Application.Current.TryFindResource("NoSelectedDrawingItems").ToString();
            return [];
        }

        message = EmptyMessage;

        return drawingItemModels.Select(drawingItemModel => new TreeParentItemModel(
                new TreeItemModel(drawingItemModel),
                drawingItemModel.GetVisualChildren()
                    .Select(childItemModel => new TreeItemModel(childItemModel)).ToArray()))
            .ToArray();
    }

    /// <summary>
    /// Walks the path as child indices from DrawingRoot: path [1, 0] picks the root's second child,
    /// then that child's first child. An empty path skips the loop and selects DrawingRoot itself.
    /// The display name is returned after the selection change is handed to the UI thread.
    /// </summary>
    public override string SelectItem(int[] path, bool clearSelection = true)
    {
        IDrawingItemViewModel drawingItemViewModel = Graphics2DModel.DrawingRoot.DrawingItemViewModel;
        DrawingItemModel selectedItemModel = Graphics2DModel.DrawingRoot;

        for (int i = 0; i < path.Length; i++)
        {
            int index = path[i];
            // Children are materialized once per level so that the bounds check and the indexing
            // use the same snapshot.
            IDrawingItemViewModel[] children = drawingItemViewModel.GetChildren().ToArray();

            // The failure message is formatted with the bad index and the depth i at which it
            // failed, so a path of [0, 7] whose second level has three children reports index 7 at
            // depth 1.
            if (index < 0 || index >= children.Length)
                return string.Format(Application.Current.TryFindResource("FailedToGetChildItemWithIndex").ToString(), index, i);

            drawingItemViewModel = children[index];
            selectedItemModel = drawingItemViewModel.DrawingItemModel;

            // A child view model with no model behind it counts as the same failure, reported with
            // the same index and depth.
            if (selectedItemModel is null)
                return string.Format(Application.Current.TryFindResource("FailedToGetChildItemWithIndex").ToString(), index, i);
        }

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModel(selectedItemModel, clearSelection));
        return selectedItemModel.DisplayName;
    }

    /// <summary>
    /// Resolves each path on its own from the root and returns one string per path in input order:
    /// the display name on success, or the formatted error on failure. With paths [[0], [5]] and a
    /// root of two children, the result is [name of child 0, error for index 5 at depth 0], and
    /// only child 0 is selected.
    /// </summary>
    public override string[] SelectItems(int[][] paths, bool clearSelection = true)
    {
        string[] currentSelectionItemNames = new string[paths.Length];
        List<DrawingItemModel> selectedItemModels = [];

        for (int i = 0; i < paths.Length; i++)
        {
            int[] path = paths[i];
            // The walk is reset to the root for each path so that one path's result does not carry
            // into the next.
            IDrawingItemViewModel drawingItemViewModel = Graphics2DModel.DrawingRoot.DrawingItemViewModel;
            DrawingItemModel selectedItemModel = Graphics2DModel.DrawingRoot;

            for (int j = 0; j < path.Length; j++)
            {
                int index = path[j];
                IDrawingItemViewModel[] children = drawingItemViewModel.GetChildren().ToArray();

                if (index < 0 || index >= children.Length)
                {
                    currentSelectionItemNames[i] = string.Format(Application.Current.TryFindResource("FailedToGetChildItemWithIndex").ToString(), index, j);
                    // Clearing the model is needed because it may still hold the previous level's
                    // item; without this the check after the loop would select a partial path.
                    selectedItemModel = null;
                    break;
                }
                drawingItemViewModel = children[index];
                selectedItemModel = drawingItemViewModel.DrawingItemModel;

                if (selectedItemModel is null)
                {
                    currentSelectionItemNames[i] = string.Format(Application.Current.TryFindResource("FailedToGetChildItemWithIndex").ToString(), index, j);
                    selectedItemModel = null;
                    break;
                }
            }

            // Only fully resolved paths are added; an empty path resolves to DrawingRoot, the same
            // as in SelectItem.
            if (selectedItemModel is not null)
            {
                currentSelectionItemNames[i] = selectedItemModel.DisplayName;
                selectedItemModels.Add(selectedItemModel);
            }
        }

        // All successful items are selected in one UI-thread call; it is made even when the list
        // is empty, and clearSelection is passed through unchanged.
        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(selectedItemModels.ToArray(), clearSelection));
        return currentSelectionItemNames;
    }

    /// <summary>
    /// Compares PrepareName output on both the requested name and each item's display name, so
    /// items match whenever the base normalization makes them equal. Every matching item in the
    /// whole tree is selected, and duplicates by name are all included in the count.
    /// </summary>
    public override string SelectItems(string name, bool clearSelection = true)
    {
        var preparedName = PrepareName(name);

        DrawingItemModel[] drawingItemModels = Graphics2DModel.DrawingRoot.GetAllDrawingItems()
            .Where(a => PrepareName(a.DisplayName) == preparedName)
            .ToArray();

        // The not-found message shows the prepared name rather than the raw input.
        if (drawingItemModels.Length is 0)
            return string.Format(Application.Current.TryFindResource("FoundNoItemsWithName").ToString(), preparedName);

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(drawingItemModels, clearSelection));
        return string.Format(Application.Current.TryFindResource("ItemsSelectionSuccess").ToString(), drawingItemModels.Length);
    }

    /// <summary>
    /// The HashSet removes duplicate requested names after preparation; an item is selected when
    /// its prepared name equals any of them.
    /// </summary>
    public override string SelectItems(string[] names, bool clearSelection = true)
    {
        var preparedNames = names.Select(PrepareName).ToHashSet();

        DrawingItemModel[] drawingItemModels = Graphics2DModel.DrawingRoot.GetAllDrawingItems()
            .Where(a => preparedNames.Contains(PrepareName(a.DisplayName)))
            .ToArray();

        // Unlike the single-name overload, the not-found message here does not list the names.
        if (drawingItemModels.Length is 0)
            return Application.Current.TryFindResource("FoundNoItemsWithNames").ToString();

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(drawingItemModels, clearSelection));
        return string.Format(Application.Current.TryFindResource("ItemsSelectionSuccess").ToString(), drawingItemModels.Length);
    }

    /// <summary>
    /// Wraps the single type in an array so the one-type wording of the messages in the array
    /// overload applies.
    /// </summary>
    public override string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true) => SelectItems([type], clearSelection);

    /// <summary>
    /// Maps tree item types to drawing item types and drops those with no drawing equivalent
    /// (null). Types that do not map are ignored when at least one other type maps. The one-or-many
    /// choice of message depends on the number of requested types, not on how many mapped.
    /// </summary>
    public override string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true)
    {
        var drawingItemTypes = types.Select(TreeItemModel.GetDrawingItemType)
            .Where(a => a is not null)
            .Select(a => a.Value)
            .ToHashSet();

        // Example: [A] with A unmapped gives UnknownItemType naming A, while [A, B] with both
        // unmapped gives the generic UnknownItemTypes message.
        if (drawingItemTypes.Count is 0)
            return types.Length == 1
                ? string.Format(Application.Current.TryFindResource("UnknownItemType").ToString(), types[0])
                : Application.Current.TryFindResource("UnknownItemTypes").ToString();

        // Matches every item in the tree whose Type is in the mapped set.
        DrawingItemModel[] drawingItemModels = Graphics2DModel.DrawingRoot.GetAllDrawingItems()
            .Where(a => drawingItemTypes.Contains(a.Type))
            .ToArray();

        if (drawingItemModels.Length is 0)
            return types.Length == 1
                ? string.Format(Application.Current.TryFindResource("FoundNoItemsWithType").ToString(), types[0])
                : Application.Current.TryFindResource("FoundNoItemsWithTypes").ToString();

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(
            drawingItemModels,
            clearSelection));
        return string.Format(Application.Current.TryFindResource("ItemsSelectionSuccess").ToString(), drawingItemModels.Length);
    }

    /// <summary>
    /// Finds items whose prepared display name matches, then selects their distinct parents through
    /// GetAllowed rather than the items themselves. Three items named Bolt under two parents select
    /// two parents and report a count of 2.
    /// </summary>
    public override string SelectParentItems(string name, bool clearSelection = true)
    {
        var preparedName = PrepareName(name);

        DrawingItemModel[] drawingItemModels = GetAllowed(Graphics2DModel.DrawingRoot.GetAllDrawingItems()
            .Where(a => PrepareName(a.DisplayName) == preparedName));

        // Matches that have no parent model are dropped by GetAllowed, so matches that all sit
        // under the root still end in the not-found message.
        if (drawingItemModels.Length is 0)
            return string.Format(Application.Current.TryFindResource("FoundNoParentItemsWithName").ToString(), preparedName);

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(drawingItemModels, clearSelection));
        return string.Format(Application.Current.TryFindResource("ParentItemsSelectionSuccess").ToString(), drawingItemModels.Length);
    }

    /// <summary>
    /// Same as the single-name overload, but an item matches when its prepared name is in the set
    /// of prepared requested names.
    /// </summary>
    public override string SelectParentItems(string[] names, bool clearSelection = true)
    {
        HashSet<string> preparedNames = names.Select(PrepareName).ToHashSet();

        DrawingItemModel[] drawingItemModels = GetAllowed(Graphics2DModel.DrawingRoot.GetAllDrawingItems()
            .Where(a => preparedNames.Contains(PrepareName(a.DisplayName))));

        if (drawingItemModels.Length is 0)
            return Application.Current.TryFindResource("FoundNoParentItemsWithNames").ToString();

        Execute.OnUIThread(() => Browser2DDrawingsViewModel.SelectDrawingItemModels(drawingItemModels, clearSelection));
        return string.Format(Application.Current.TryFindResource("ParentItemsSelectionSuccess").ToString(), drawingItemModels.Length);
    }

    /// <summary>
    /// The success message is returned after the clear is handed to the UI thread; the result does
    /// not depend on whether anything was selected.
    /// </summary>
    public override string ClearSelectedItems()
    {
        Execute.OnUIThread(() => Browser2DDrawingsViewModel.ClearSelectedDrawingItemModels());
        return Application.Current.TryFindResource("SelectedItemsCleanedSuccess").ToString();
    }

    /// <summary>
    /// Colour, render mode and transparency commands have no 2D handling and return the
    /// not-supported message.
    /// </summary>
    public override string SetFrontAndBackColors(string colorText) => GetNotSupportedMessage();

    public override string SetFrontColor(string colorText) => GetNotSupportedMessage();

    public override string SetBackColor(string colorText) => GetNotSupportedMessage();

    public override string SetRenderMode(RenderMode renderMode) => GetNotSupportedMessage();

    public override string SetTransparency(int transparency) => GetNotSupportedMessage();

    /// <summary>
    /// Every assembly transform overload, whether by coordinate system number or by name, returns
    /// the not-supported message without touching the drawing.
    /// </summary>
    public override string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0) => GetNotSupportedMessage();

    public override string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName) => GetNotSupportedMessage();

    public override string RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0) => GetNotSupportedMessage();

    public override string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName) => GetNotSupportedMessage();

    public override string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0) => GetNotSupportedMessage();

    public override string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName) => GetNotSupportedMessage();

    public override string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0) => GetNotSupportedMessage();

    public override string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName) => GetNotSupportedMessage();

    public override string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber) => GetNotSupportedMessage();

    public override string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName) => GetNotSupportedMessage();
    public override string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0) => GetNotSupportedMessage();

    public override string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName) => GetNotSupportedMessage();

    /// <summary>
    /// Point export is unsupported; the path arguments are ignored.
    /// </summary>
    public override string ExportAllPoints() => GetNotSupportedMessage();
    public override string ExportAllPoints(string path) => GetNotSupportedMessage();
    public override string ExportSelectedPoints(string path = null) => GetNotSupportedMessage();

    /// <summary>
    /// Section plane movement, rotation, reset and profile export are 3D-only here and only report
    /// the not-supported message.
    /// </summary>
    public override string MoveSelectedSectionPlane(float x, float y, float z) => GetNotSupportedMessage();

    public override string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z) => GetNotSupportedMessage();

    public override string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle) => GetNotSupportedMessage();

    public override string ResetSectionPlaneTransformation(AxisAlignedPlane plane) => GetNotSupportedMessage();

    public override string ResetSectionPlaneTransformations() => GetNotSupportedMessage();

    public override string ExportSectionCutProfiles() => GetNotSupportedMessage();
    public override string ExportSectionCutProfiles(string path) => GetNotSupportedMessage();

    /// <summary>
    /// Returns void, so this no-op has no way to report that it is unsupported.
    /// </summary>
    public override void SectionOperations(SectionOperation sectionOperation) { }

    /// <summary>
    /// Both bounding box overloads return false with the message; showPanel is ignored.
    /// </summary>
    public override bool CreateAxisAlignedBoundingBox(out string message)
    {
        message = GetNotSupportedMessage();
        return false;
    }
    public override bool CreateAxisAlignedBoundingBox(out string message, bool showPanel)
    {
        message = GetNotSupportedMessage();
        return false;
    }

    #region Transient Geometry

    /// <summary>
    /// Each endpoint must have exactly two entries (x, y); the error names the offending parameter
    /// through nameof. The colour is checked after the coordinates, and on failure TryGetColor's
    /// message is returned. Coordinates and width are converted from the active to the default
    /// length unit, and z is set to 0, so startPoint [10, 20] becomes Point(conv(10), conv(20), 0).
    /// </summary>
    public override InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas)
    {
        if (startPoint.Length != 2)
            return new InsertLineDataModel(null, string.Format(Application.Current.TryFindResource("Invalid2DCoordinatesArrayLength").ToString(), nameof(startPoint)));
        if (endPoint.Length != 2)
            return new InsertLineDataModel(null, string.Format(Application.Current.TryFindResource("Invalid2DCoordinatesArrayLength").ToString(), nameof(endPoint)));
        // color.Value below relies on TryGetColor having produced a colour whenever it returns
        // true.
        if (!TryGetColor(colorText, out Color? color, out string message))
            return new InsertLineDataModel(null, message);

        Point[] points =
        [
            new Point((float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(startPoint[0]), (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(startPoint[1]), 0),
            new Point((float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(endPoint[0]), (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(endPoint[1]), 0)
        ];
        // AddLine reports the new line's GUID and a message through out parameters; both are
        // returned to the script in the result model.
        AddLine(points, color.Value, (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(width), updateCanvas,
                out string lineGuid, out message);

        return new InsertLineDataModel(lineGuid, message);
    }

    /// <summary>
    /// A polyline needs at least two points. Points are checked in order and the first one without
    /// exactly two entries is reported by its index, so coordinate errors are returned before any
    /// colour error. Nothing is added unless every point and the colour are valid.
    /// </summary>
    public override InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas)
    {
        if (points.Length <= 1)
            return new InsertLineDataModel(null, Application.Current.TryFindResource("NotEnoughPointsProvided").ToString());

        Point[] arrayPoints = new Point[points.Length];

        for (int i = 0; i < points.Length; i++)
        {
            float[] point = points[i];
            if (point.Length != 2)
                return new InsertLineDataModel(null,
                                               string.Format(Application.Current.TryFindResource("Invalid2DCoordinatesArrayAtPositionLength").ToString(),
                                                             i));
            // Each point is converted to the default length unit and placed at z = 0, like the
            // two-point overload.
            arrayPoints[i] = new Point((float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(point[0]), (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(point[1]), 0);
        }
        if (!TryGetColor(colorText, out Color? color, out string message))
            return new InsertLineDataModel(null, message);

        AddLine(arrayPoints, color.Value, (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(width), updateCanvas,
                out string lineGuid, out message);

        return new InsertLineDataModel(lineGuid, message);
    }

    /// <summary>
    /// A shell needs more than two points and more than three face entries; the face array is
    /// passed to AddShell unchanged. Points get the same two-entry check and unit conversion as
    /// InsertLine.
    /// </summary>
    public override InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
    {
        if (points.Length <= 2)
            return new InsertShellDataModel(null, Application.Current.TryFindResource("NotEnoughShellPointsProvided").ToString());
        if (faces.Length <= 3)
            return new InsertShellDataModel(null, Application.Current.TryFindResource("NotEnoughFacesProvided").ToString());

        Point[] shellPoints = new Point[points.Length];

        for (int i = 0; i < points.Length; i++)
        {
            float[] point = points[i];
            if (point.Length != 2)
                return new InsertShellDataModel(null, string.Format(Application.Current.TryFindResource("Invalid2DCoordinatesArrayAtPositionLength").ToString(), i));
            shellPoints[i] = new Point((float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(point[0]), (float)GraphicsModel.ConvertLengthFromActiveToDefaultUnit(point[1]), 0);
        }
        // TryGetShellColor resolves the main face colour, an optional edge colour and optional
        // per-face colours in one step; any failure returns its message and adds nothing.
        if (!TryGetShellColor(faceColorText, edgeColorText, faceColorTexts, out Color? color, out Color? aEdgeColor, out Color[] faceBackColors, out string message))
            return new InsertShellDataModel(null, message);

        // The flags, the edge colour, the per-face colours and the visibilities are passed through
        // as given, and AddShell reports the new shell's GUID and a message through out
        // parameters.
        AddShell(shellPoints, faces, color.Value, out string shellGuid, out message, updateCanvas,
                 setFaces, setEdges, setLights, aEdgeColor, faceBackColors, faceVisibilities);

        return new InsertShellDataModel(shellGuid, message);
    }

    #endregion
}
