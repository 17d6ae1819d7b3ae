/*
 * Answers every scripting call with a fixed outcome, except OpenFile, which forwards its path to
 * the injected window manager. Most string-returning members hand back the text found under the
 * resource key ScriptingNoOpenedFile. Members with an out parameter set that text and return null,
 * false or an empty array, while the select-by-prompt members and GetSectionCutEdges return null
 * without any text. Async members other than OpenFile wrap their values in already completed
 * tasks, so awaiting them continues at once. No state is kept besides the window manager
 * reference.
 */
using SpinFire.Common.Models;
using static SpinFire.Graphics.Models.PlaneModel;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Managers;
using SpinFire.Scripting.Models;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace SpinFire.Managers
{
    public class MainScriptContextManager : BaseScriptContextManager, IScriptContextManager
    {
        /// <summary>
        /// Supplied by the constructor and used only by OpenFile; this class never disposes it.
        /// </summary>
        private readonly IScriptWindowManager windowManager;

        /// <summary>
        /// Looks the text up on every call through Application.Current, so it needs a running WPF
        /// application whose resources define ScriptingNoOpenedFile; TryFindResource returns null
        /// for a missing key, and calling ToString on that null would throw.
        /// </summary>
        private static string GetNoOpenedFileResultMessage()
        {
            return Application.Current.TryFindResource("ScriptingNoOpenedFile").ToString();
        }

        /// <summary>
        /// Pairs the message with Array.Empty&lt;T&gt;(), a cached zero-length array, so callers
        /// can check Length or loop without a null test; GetChildren, for example, yields Length 0
        /// plus the message.
        /// </summary>
        private static T[] GetArrayWithNoOpenedFileResult<T>(out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return Array.Empty<T>();
        }

        /// <summary>
        /// Constant false; nothing in this class changes it.
        /// </summary>
        public bool Is3D => false;

        #region Central

        /// <summary>
        /// Passes the path unchanged to the window manager and returns its result as is; a null
        /// windowManager, which the constructor does not reject, would throw here.
        /// </summary>
        public async Task<OpenFileScriptResult> OpenFile(string filePath)
        {
            return await windowManager.OpenFileScript(filePath);
        }

        /// <summary>
        /// Reports CloseFileStatus.Failed with the resource message instead of closing anything;
        /// Task.FromResult makes the task already complete.
        /// </summary>
        public async Task<CloseFileResult> CloseFile()
        {
            return await Task.FromResult(new CloseFileResult(
                CloseFileStatus.Failed, GetNoOpenedFileResultMessage()));
        }

        /// <summary>
        /// Width and height are ignored; the returned task already holds the message and no image
        /// is produced.
        /// </summary>
        public async Task<string> CopyScreenshotToClipboard(int? width = null, int? height = null)
        {
            return await Task.FromResult(GetNoOpenedFileResultMessage());
        }

        /// <summary>
        /// Both ExportImage overloads return the message without writing any image, whatever path
        /// or size is passed.
        /// </summary>
        public string ExportImage(int? width = null, int? height = null)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ExportImage(string path, int? width = null, int? height = null)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// The file path is not read; the message comes back in a completed task.
        /// </summary>
        public async Task<string> ImportFile(string filePath)
        {
            return await Task.FromResult(GetNoOpenedFileResultMessage());
        }

        /// <summary>
        /// Neither SaveFile overload writes anything, and replaceExistingFile has no effect.
        /// </summary>
        public async Task<string> SaveFile(bool replaceExistingFile = false)
        {
            return await Task.FromResult(GetNoOpenedFileResultMessage());
        }

        public async Task<string> SaveFile(string path, bool replaceExistingFile = false)
        {
            return await Task.FromResult(GetNoOpenedFileResultMessage());
        }

        /// <summary>
        /// Returns null with the message in the out parameter, by index or by name alike, so
        /// callers must check for null before using the result.
        /// </summary>
        public CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        public CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName,
            string baseCoordinateSystemName, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        /// <summary>
        /// Returns an empty array, not null, unlike the single-item lookups above.
        /// </summary>
        public CoordinateSystemDataModel[] GetCoordinateSystems(out string message)
        {
            return GetArrayWithNoOpenedFileResult<CoordinateSystemDataModel>(out message);
        }

        /// <summary>
        /// Nothing is fitted; only the message is returned.
        /// </summary>
        public string ZoomFit()
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// All create and update overloads ignore their position, orientation and rotation
        /// parameters and return null plus the message.
        /// </summary>
        public CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName,
            CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams,
            out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        public CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName,
            string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams,
            CSRotationParams rotationParams, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        public CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName,
            CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams,
            out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        public CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName,
            string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams,
            CSRotationParams rotationParams, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        /// <summary>
        /// Show, hide and activate, by index or by name, do no range or name checks, so an index of
        /// -1 or an unknown name gives the same message.
        /// </summary>
        public string ShowCoordinateSystem(int index)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string HideCoordinateSystem(int index)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ShowCoordinateSystem(string name)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string HideCoordinateSystem(string name)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SetCoordinateSystemActive(int index)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SetCoordinateSystemActive(string name)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// The three select-by-prompt members return null and never use the prompt text; unlike
        /// most members here they give the caller no message.
        /// </summary>
        public SelectPointDataModel SelectVertex(string message)
        {
            return null;
        }

        public SelectEdgeDataModel SelectEdge(string message)
        {
            return null;
        }

        public SelectSurfaceDataModel SelectSurface(string message)
        {
            return null;
        }

        /// <summary>
        /// InsertLineDataModel gets null as its first argument and the message as its second;
        /// points, color, width and updateCanvas are not examined, so even a null point array gives
        /// the same result.
        /// </summary>
        public InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText,
            float width, bool updateCanvas)
        {
            return new InsertLineDataModel(null, GetNoOpenedFileResultMessage());
        }

        public InsertLineDataModel InsertLine(float[][] points, string colorText, float width,
            bool updateCanvas)
        {
            return new InsertLineDataModel(null, GetNoOpenedFileResultMessage());
        }

        /// <summary>
        /// UpdateCanvas, DeleteLine and DeleteUserGeometry return the message; any line ID, even
        /// null, is accepted.
        /// </summary>
        public string UpdateCanvas()
        {
            return GetNoOpenedFileResultMessage();
        }

        public string DeleteLine(string lineID, bool updateCanvas)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string DeleteUserGeometry(bool updateCanvas = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Same shape as InsertLine: null plus the message, and none of the optional arguments
        /// change the outcome.
        /// </summary>
        public InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText,
            bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false,
            string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
        {
            return new InsertShellDataModel(null, GetNoOpenedFileResultMessage());
        }

        public string DeleteShell(string shellID, bool updateCanvas)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Section plane moves, rotations and resets return the message for any plane, axis or
        /// angle.
        /// </summary>
        public string MoveSelectedSectionPlane(float x, float y, float z)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ResetSectionPlaneTransformation(AxisAlignedPlane plane)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ResetSectionPlaneTransformations()
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Completes with null rather than an empty model, so awaiting callers need a null check.
        /// </summary>
        public async Task<SectionCutEdgesModel> GetSectionCutEdges()
        {
            return await Task.FromResult(null as SectionCutEdgesModel);
        }

        /// <summary>
        /// Both GetProjectionArea overloads report the message through the out parameter and return
        /// null.
        /// </summary>
        public ProjectionAreaModel GetProjectionArea(out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        public ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return null;
        }

        /// <summary>
        /// ExportSectionCutProfiles, with or without a path, writes no file.
        /// </summary>
        public string ExportSectionCutProfiles()
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ExportSectionCutProfiles(string path)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Returns Task.CompletedTask, so an awaiting caller resumes at once and receives no text
        /// back.
        /// </summary>
        public Task SectionOperations(SectionOperation sectionOperation)
        {
            GetNoOpenedFileResultMessage();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Physical and general property queries return empty arrays through the shared helper.
        /// </summary>
        public AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message)
        {
            return GetArrayWithNoOpenedFileResult<AssemblyItemPhysicalPropertiesModel>(out message);
        }

        public AssemblyItemPropertiesModel[] GetProperties(out string message)
        {
            return GetArrayWithNoOpenedFileResult<AssemblyItemPropertiesModel>(out message);
        }

        /// <summary>
        /// GetSelectedItems and GetChildren return empty arrays, so a loop over either runs zero
        /// times.
        /// </summary>
        public TreeItemModel[] GetSelectedItems(out string message)
        {
            return GetArrayWithNoOpenedFileResult<TreeItemModel>(out message);
        }

        public TreeParentItemModel[] GetChildren(out string message)
        {
            return GetArrayWithNoOpenedFileResult<TreeParentItemModel>(out message);
        }

        /// <summary>
        /// Returns false and sets the message; the new name is not validated.
        /// </summary>
        public bool RenameSelectedItem(string name, out string message)
        {
            message = GetNoOpenedFileResultMessage();

            return false;
        }

        /// <summary>
        /// Selection members return the message regardless of path, name or type, and
        /// clearSelection has no effect.
        /// </summary>
        public string SelectItem(int[] path, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Returns a one-element array holding the message however many paths are passed: three
        /// paths still give one entry, so callers must not match entries to paths by position.
        /// </summary>
        public string[] SelectItems(int[][] paths, bool clearSelection = true)
        {
            return new[] { GetNoOpenedFileResultMessage() };
        }

        /// <summary>
        /// Unlike the path overload, the name- and type-based overloads return a single string even
        /// when several names or types are given.
        /// </summary>
        public string SelectItems(string name, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SelectItems(string[] names, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SelectParentItems(string name, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SelectParentItems(string[] names, bool clearSelection = true)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Returns the message; no selection is touched.
        /// </summary>
        public string ClearSelectedItems()
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Color texts are not parsed, so any string, including an invalid one, yields the message.
        /// </summary>
        public string SetFrontAndBackColors(string colorText)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SetFrontColor(string colorText)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SetBackColor(string colorText)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Render mode and transparency are not range-checked; SetTransparency(500) returns the
        /// same message as SetTransparency(0).
        /// </summary>
        public string SetRenderMode(RenderMode renderMode)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string SetTransparency(int transparency)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Move, rotate, scale, uniform scale and mirror overloads return the message whether the
        /// coordinate system is given by number (default 0) or by name.
        /// </summary>
        public string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string RotateAssemblyItems(Axis axis, double directedAngle,
            int coordinateSystemNumber = 0)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ,
            int coordinateSystemNumber = 0)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string UniformScaleAssemblyItems(float uniformScaling,
            int coordinateSystemNumber = 0)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// FromTo overloads accept any pair of numbers or names and return the message.
        /// </summary>
        public string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Point export overloads write no file; ExportSelectedPoints defaults its path to null and
        /// still returns the message.
        /// </summary>
        public string ExportAllPoints()
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ExportAllPoints(string path)
        {
            return GetNoOpenedFileResultMessage();
        }

        public string ExportSelectedPoints(string path = null)
        {
            return GetNoOpenedFileResultMessage();
        }

        /// <summary>
        /// Returns false with the message; showPanel has no effect.
        /// </summary>
        public bool CreateAxisAlignedBoundingBox(out string message, bool showPanel)
        {
            message = GetNoOpenedFileResultMessage();

            return false;
        }

        #endregion

        /// <summary>
        /// Empty: the only field is the window manager passed in, which is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Stores the window manager without a null check; it is needed only when OpenFile is
        /// called.
        /// </summary>
        public MainScriptContextManager(IScriptWindowManager windowManager)
        {
            this.windowManager = windowManager;
        }
    }
}
