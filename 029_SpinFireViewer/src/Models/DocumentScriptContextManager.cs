using System.Threading.Tasks;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Managers;
using SpinFire.Scripting.Models;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.Viewer.ViewModels;
using static SpinFire.Graphics.Models.PlaneModel;

namespace SpinFire.Viewer.Models
{
    /// <summary>
    /// The script context of a document in this viewer process (scripts run from the document's own
    /// tool bar): every call goes to the document's script runtime; opening a file asks the main
    /// program, closing closes this viewer.
    /// </summary>
    public class DocumentScriptContextManager : BaseScriptContextManager, IScriptContextManager, IScriptWindowManager
    {
        private readonly ISlaveToMasterCommunication _pipeChannel;
        private readonly DocumentViewModel _documentViewModel;
        private readonly MainViewModel _mainViewModel;

        private ScriptRuntimeManager Manager => _documentViewModel.ScriptManager;

        public DocumentScriptContextManager(ISlaveToMasterCommunication pipeChannel, DocumentViewModel documentViewModel, MainViewModel mainViewModel)
        {
            _pipeChannel = pipeChannel;
            _documentViewModel = documentViewModel;
            _mainViewModel = mainViewModel;
        }

        public bool Is3D => _documentViewModel is Document3DViewModel;

        /// <summary>
        /// The file opens in a viewer of its own; the script goes on in that viewer's context, which
        /// reaches it by its id, as in the main program. A file that did not open gets no context.
        /// </summary>
        public async Task<OpenFileScriptResult> OpenFile(string filePath)
        {
            var result = await _pipeChannel.OpenFile(filePath);
            return new OpenFileScriptResult(result.OpenFileStatus, result.OpenFileStatus == OpenFileStatus.Opened ? new ExternalViewerScriptContextManager(this, result.ViewerId) : null, result.ViewerId);
        }

        public Task<OpenFileScriptResult> OpenFileScript(string filePath) => OpenFile(filePath);

        public Task Close() => Task.Run(_mainViewModel.Close);

        public async Task<CloseFileResult> CloseFile()
        {
            var filePath = _documentViewModel.FilePath;
            await Task.Run(_mainViewModel.Close);
            return new CloseFileResult(CloseFileStatus.Closed, filePath);
        }

        /// <summary>The runtime belongs to the document, which disposes of it.</summary>
        public void Dispose()
        {
        }

        public Task<string> CopyScreenshotToClipboard(int? width = null, int? height = null) => Manager.CopyScreenshotToClipboard(width, height);
        public string ExportImage(int? width = null, int? height = null) => Manager.ExportImage(width, height);
        public string ExportImage(string path, int? width = null, int? height = null) => Manager.ExportImage(path, width, height);
        public Task<string> ImportFile(string filePath) => Manager.ImportFile(filePath);
        public Task<string> SaveFile(bool replaceExistingFile = false) => Manager.SaveFile(replaceExistingFile);
        public Task<string> SaveFile(string path, bool replaceExistingFile = false) => Manager.SaveFile(path, replaceExistingFile);

        public CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message) => Manager.GetCoordinateSystem(index, baseIndex, out message);
        public CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message) => Manager.GetCoordinateSystem(coordinateSystemName, baseCoordinateSystemName, out message);
        public CoordinateSystemDataModel[] GetCoordinateSystems(out string message) => Manager.GetCoordinateSystems(out message);
        public string ZoomFit() => Manager.ZoomFit();
        public CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Manager.CreateCoordinateSystem(baseIndex, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Manager.CreateCoordinateSystem(baseCoordinateSystemName, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Manager.UpdateCoordinateSystem(index, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Manager.UpdateCoordinateSystem(coordinateSystemName, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public string ShowCoordinateSystem(int index) => Manager.ShowCoordinateSystem(index);
        public string HideCoordinateSystem(int index) => Manager.HideCoordinateSystem(index);
        public string ShowCoordinateSystem(string name) => Manager.ShowCoordinateSystem(name);
        public string HideCoordinateSystem(string name) => Manager.HideCoordinateSystem(name);
        public string SetCoordinateSystemActive(int index) => Manager.SetCoordinateSystemActive(index);
        public string SetCoordinateSystemActive(string name) => Manager.SetCoordinateSystemActive(name);

        public SelectPointDataModel SelectVertex(string message) => Manager.SelectVertex(message);
        public SelectEdgeDataModel SelectEdge(string message) => Manager.SelectEdge(message);
        public SelectSurfaceDataModel SelectSurface(string message) => Manager.SelectSurface(message);

        public InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas) => Manager.InsertLine(startPoint, endPoint, colorText, width, updateCanvas);
        public InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas) => Manager.InsertLine(points, colorText, width, updateCanvas);
        public string UpdateCanvas() => Manager.UpdateCanvas();
        public string DeleteLine(string lineID, bool updateCanvas) => Manager.DeleteLine(lineID, updateCanvas);
        public string DeleteUserGeometry(bool updateCanvas = true) => Manager.DeleteUserGeometry(updateCanvas);
        public InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
            => Manager.InsertShell(points, faces, faceColorText, updateCanvas, setFaces, setEdges, setLights, edgeColorText, faceColorTexts, faceVisibilities);
        public string DeleteShell(string shellID, bool updateCanvas) => Manager.DeleteShell(shellID, updateCanvas);

        public string MoveSelectedSectionPlane(float x, float y, float z) => Manager.MoveSelectedSectionPlane(x, y, z);
        public string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z) => Manager.MoveSectionPlane(plane, x, y, z);
        public string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle) => Manager.RotateSectionPlane(plane, axis, directedAngle);
        public string ResetSectionPlaneTransformation(AxisAlignedPlane plane) => Manager.ResetSectionPlaneTransformation(plane);
        public string ResetSectionPlaneTransformations() => Manager.ResetSectionPlaneTransformations();
        public Task<SectionCutEdgesModel> GetSectionCutEdges() => Manager.GetSectionCutEdges();
        public ProjectionAreaModel GetProjectionArea(out string message) => Manager.GetProjectionArea(out message);
        public ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message) => Manager.GetProjectionArea(plane, out message);
        public string ExportSectionCutProfiles() => Manager.ExportSectionCutProfiles();
        public string ExportSectionCutProfiles(string path) => Manager.ExportSectionCutProfiles(path);
        public Task SectionOperations(SectionOperation sectionOperation) => Task.Run(() => Manager.SectionOperations(sectionOperation));

        public AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message) => Manager.GetPhysicalProperties(out message);
        public AssemblyItemPropertiesModel[] GetProperties(out string message) => Manager.GetProperties(out message);
        public TreeItemModel[] GetSelectedItems(out string message) => Manager.GetSelectedItems(out message);
        public TreeParentItemModel[] GetChildren(out string message) => Manager.GetChildren(out message);
        public bool RenameSelectedItem(string name, out string message) => Manager.RenameSelectedItem(name, out message);
        public string SelectItem(int[] path, bool clearSelection = true) => Manager.SelectItem(path, clearSelection);
        public string[] SelectItems(int[][] paths, bool clearSelection = true) => Manager.SelectItems(paths, clearSelection);
        public string SelectItems(string name, bool clearSelection = true) => Manager.SelectItems(name, clearSelection);
        public string SelectItems(string[] names, bool clearSelection = true) => Manager.SelectItems(names, clearSelection);
        public string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true) => Manager.SelectItems(type, clearSelection);
        public string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true) => Manager.SelectItems(types, clearSelection);
        public string SelectParentItems(string name, bool clearSelection = true) => Manager.SelectParentItems(name, clearSelection);
        public string SelectParentItems(string[] names, bool clearSelection = true) => Manager.SelectParentItems(names, clearSelection);
        public string ClearSelectedItems() => Manager.ClearSelectedItems();

        public string SetFrontAndBackColors(string colorText) => Manager.SetFrontAndBackColors(colorText);
        public string SetFrontColor(string colorText) => Manager.SetFrontColor(colorText);
        public string SetBackColor(string colorText) => Manager.SetBackColor(colorText);
        public string SetRenderMode(RenderMode renderMode) => Manager.SetRenderMode(renderMode);
        public string SetTransparency(int transparency) => Manager.SetTransparency(transparency);

        public string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0) => Manager.MoveAssemblyItems(x, y, z, coordinateSystemNumber);
        public string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName) => Manager.MoveAssemblyItems(x, y, z, coordinateSystemName);
        public string RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0) => Manager.RotateAssemblyItems(axis, directedAngle, coordinateSystemNumber);
        public string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName) => Manager.RotateAssemblyItems(axis, directedAngle, coordinateSystemName);
        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0) => Manager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemNumber);
        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName) => Manager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemName);
        public string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0) => Manager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemNumber);
        public string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName) => Manager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemName);
        public string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber) => Manager.FromToAssemblyItems(fromCoordinateSystemNumber, toCoordinateSystemNumber);
        public string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName) => Manager.FromToAssemblyItems(fromCoordinateSystemName, toCoordinateSystemName);
        public string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0) => Manager.MirrorAssemblyItems(plane, coordinateSystemNumber);
        public string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName) => Manager.MirrorAssemblyItems(plane, coordinateSystemName);

        public string ExportAllPoints() => Manager.ExportAllPoints();
        public string ExportAllPoints(string path) => Manager.ExportAllPoints(path);
        public string ExportSelectedPoints(string path = null) => Manager.ExportSelectedPoints(path);
        public bool CreateAxisAlignedBoundingBox(out string message, bool showPanel) => Manager.CreateAxisAlignedBoundingBox(out message, showPanel);
    }
}
