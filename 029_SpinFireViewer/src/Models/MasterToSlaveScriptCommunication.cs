using System;
using System.ServiceModel;
using System.Threading.Tasks;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Models;
using SpinFire.UI.Graphics;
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
    /// The viewer's end of the script pipe: the main program's script runner
    /// (SlaveToMasterScriptCommunication) calls these members, and each one runs on the script
    /// manager of the active document. Selection results go back through the runner's pipe.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.Single)]
    public class MasterToSlaveScriptCommunication : IMasterToSlaveScriptCommunication, IDisposable
    {
        private readonly MainViewModel _mainViewModel;
        private readonly ServiceHost _host;
        private ISlaveToMasterScriptCommunication _slaveToMasterCommunication;

        public MasterToSlaveScriptCommunication(MainViewModel mainViewModel, string processId)
        {
            _mainViewModel = mainViewModel;
            _host = CommunicationBase.CreateServiceHost(this, typeof(IMasterToSlaveScriptCommunication), "net.pipe://localhost/SpinFireMasterToSlaveScript/" + processId);
            _host.Open();
            _slaveToMasterCommunication = new ServiceClientWrapper<ISlaveToMasterScriptCommunication>("net.pipe://localhost/SpinFireSlaveToMasterScript/", processId).GetPipeChannel();
        }

        private ScriptRuntimeManager Manager => _mainViewModel.ActiveDocumentViewModel?.ScriptManager
            ?? throw new InvalidOperationException("No document is open.");

        public void OnClosing() => Dispose();

        public bool Is3D() => Manager is not null && _mainViewModel.ActiveGraphics3DModel != null;

        public String FilePath() => _mainViewModel.FilePath;

        /// <summary>
        /// Tells the script runner through its OnClosing, which ends its wait, and closes the
        /// viewer. The notice goes first, before the viewer ends, and this reply doesn't wait for
        /// it: the runner closes its end of this call's pipe when it receives it.
        /// </summary>
        public Task CloseFile()
        {
            _ = Task.Run(() => PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c => c.OnClosing()));
            return Task.Run(_mainViewModel.Close);
        }

        public Task<String> ExportImage(int? width = null, int? height = null) => Task.FromResult(Manager.ExportImage(width, height));

        public Task<String> ExportImageWithPath(String path, int? width = null, int? height = null) => Task.FromResult(Manager.ExportImage(path, width, height));

        public Task<String> ImportFile(String filePath) => Manager.ImportFile(filePath);

        /// <summary>
        /// The picks return at once and wait for the user off the calling thread (as the viewer's
        /// own scripts do); the result goes back through the runner's pipe once picked, after the
        /// runner has attached its handler for it.
        /// </summary>
        public void SelectVertex(string message) => Task.Run(() => PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c => c.ReceiveSelectedPointResult(Manager.SelectVertex(message))));

        public void SelectEdge(string message) => Task.Run(() => PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c => c.ReceiveSelectedEdgeResult(Manager.SelectEdge(message))));

        public void SelectSurface(string message) => Task.Run(() => PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c => c.ReceiveSelectedSurfaceResult(Manager.SelectSurface(message))));

        public Task<String> CopyScreenshotToClipboard(int? width = null, int? height = null) => Manager.CopyScreenshotToClipboard(width, height);

        public Task<String> SaveFile(bool replaceExistingFile = false) => Manager.SaveFile(replaceExistingFile);

        public Task<String> SaveFileWithPath(String path, bool replaceExistingFile = false) => Manager.SaveFile(path, replaceExistingFile);

        public CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message) => Manager.GetCoordinateSystem(index, baseIndex, out message);

        public CoordinateSystemDataModel GetCoordinateSystemByName(string coordinateSystemName, string baseCoordinateSystemName, out string message) => Manager.GetCoordinateSystem(coordinateSystemName, baseCoordinateSystemName, out message);

        public CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message) => Manager.CreateCoordinateSystem(baseIndex, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);

        public CoordinateSystemDataModel CreateCoordinateSystemByName(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message) => Manager.CreateCoordinateSystem(baseCoordinateSystemName, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);

        public CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams newPositionParams, CSOrientationParams newOrientationParams, CSRotationParams newRotationParams, out string message) => Manager.UpdateCoordinateSystem(index, newCoordinateSystemName, newPositionParams, newOrientationParams, newRotationParams, out message);

        public CoordinateSystemDataModel UpdateCoordinateSystemByName(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams newPositionParams, CSOrientationParams newOrientationParams, CSRotationParams newRotationParams, out string message) => Manager.UpdateCoordinateSystem(coordinateSystemName, newCoordinateSystemName, newPositionParams, newOrientationParams, newRotationParams, out message);

        public CoordinateSystemDataModel[] GetCoordinateSystems(out string message) => Manager.GetCoordinateSystems(out message);

        public String ZoomFit() => Manager.ZoomFit();

        public String ShowCoordinateSystem(int index) => Manager.ShowCoordinateSystem(index);

        public String HideCoordinateSystem(int index) => Manager.HideCoordinateSystem(index);

        public String ShowCoordinateSystemByName(string name) => Manager.ShowCoordinateSystem(name);

        public String HideCoordinateSystemByName(string name) => Manager.HideCoordinateSystem(name);

        public String SetCoordinateSystemActive(int index) => Manager.SetCoordinateSystemActive(index);

        public String SetCoordinateSystemActiveByName(string name) => Manager.SetCoordinateSystemActive(name);

        public InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas) => Manager.InsertLine(startPoint, endPoint, colorText, width, updateCanvas);

        public InsertLineDataModel InsertPolyline(float[][] points, string colorText, float width, bool updateCanvas) => Manager.InsertLine(points, colorText, width, updateCanvas);

        public String UpdateCanvas() => Manager.UpdateCanvas();

        public String DeleteLine(string lineID, bool updateCanvas) => Manager.DeleteLine(lineID, updateCanvas);

        public string DeleteUserGeometry(bool updateCanvas = true) => Manager.DeleteUserGeometry(updateCanvas);

        public InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null) => Manager.InsertShell(points, faces, faceColorText, updateCanvas, setFaces, setEdges, setLights, edgeColorText, faceColorTexts, faceVisibilities);

        public String DeleteShell(string shellID, bool updateCanvas) => Manager.DeleteShell(shellID, updateCanvas);

        public String MoveSelectedSectionPlane(float x, float y, float z) => Manager.MoveSelectedSectionPlane(x, y, z);

        public String MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z) => Manager.MoveSectionPlane(plane, x, y, z);

        public String RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle) => Manager.RotateSectionPlane(plane, axis, directedAngle);

        public String ResetSectionPlaneTransformation(AxisAlignedPlane plane) => Manager.ResetSectionPlaneTransformation(plane);

        public String ResetSectionPlaneTransformations() => Manager.ResetSectionPlaneTransformations();

        public Task<SectionCutEdgesModel> GetSectionCutEdges() => Manager.GetSectionCutEdges();

        public ProjectionAreaModel GetProjectionArea(out string message) => Manager.GetProjectionArea(out message);

        public ProjectionAreaModel GetProjectionAreaWithPlane(AxisAlignedPlane plane, out string message) => Manager.GetProjectionArea(plane, out message);

        public String ExportSectionCutProfiles() => Manager.ExportSectionCutProfiles();

        public String ExportSectionCutProfilesWithPath(String path) => Manager.ExportSectionCutProfiles(path);

        public Task SectionOperations(SectionOperation sectionOperation) => Task.Run(() => Manager.SectionOperations(sectionOperation));

        public AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message) => Manager.GetPhysicalProperties(out message);

        public AssemblyItemPropertiesModel[] GetProperties(out string message) => Manager.GetProperties(out message);

        public TreeItemModel[] GetSelectedItems(out string message) => Manager.GetSelectedItems(out message);

        public TreeParentItemModel[] GetChildren(out string message) => Manager.GetChildren(out message);

        public bool RenameSelectedItem(string name, out string message) => Manager.RenameSelectedItem(name, out message);

        public String SelectItem(int[] path, bool clearSelection = true) => Manager.SelectItem(path, clearSelection);

        public String[] SelectItems(int[][] paths, bool clearSelection = true) => Manager.SelectItems(paths, clearSelection);

        public string SelectItemsByName(string name, bool clearSelection = true) => Manager.SelectItems(name, clearSelection);

        public string SelectItemsByNames(string[] names, bool clearSelection = true) => Manager.SelectItems(names, clearSelection);

        public string SelectItemsByType(TreeItemModel.TreeItemType type, bool clearSelection = true) => Manager.SelectItems(type, clearSelection);

        public string SelectItemsByTypes(TreeItemModel.TreeItemType[] types, bool clearSelection = true) => Manager.SelectItems(types, clearSelection);

        public string SelectParentItems(string name, bool clearSelection = true) => Manager.SelectParentItems(name, clearSelection);

        public string SelectParentItemsByNames(string[] names, bool clearSelection = true) => Manager.SelectParentItems(names, clearSelection);

        public String ClearSelectedItems() => Manager.ClearSelectedItems();

        public String SetFrontAndBackColors(string colorText) => Manager.SetFrontAndBackColors(colorText);

        public string SetFrontColor(string colorText) => Manager.SetFrontColor(colorText);

        public string SetBackColor(string colorText) => Manager.SetBackColor(colorText);

        public string SetRenderMode(RenderMode renderMode) => Manager.SetRenderMode(renderMode);

        public string SetTransparency(int transparency) => Manager.SetTransparency(transparency);

        public String MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0) => Manager.MoveAssemblyItems(x, y, z, coordinateSystemNumber);

        public String MoveAssemblyItemsByName(float x, float y, float z, string coordinateSystemName) => Manager.MoveAssemblyItems(x, y, z, coordinateSystemName);

        public String RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0) => Manager.RotateAssemblyItems(axis, directedAngle, coordinateSystemNumber);

        public String RotateAssemblyItemsByName(Axis axis, double directedAngle, string coordinateSystemName) => Manager.RotateAssemblyItems(axis, directedAngle, coordinateSystemName);

        public String ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0) => Manager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemNumber);

        public String ScaleAssemblyItemsByName(float scaleX, float scaleY, float scaleZ, string coordinateSystemName) => Manager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemName);

        public String UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0) => Manager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemNumber);

        public String UniformScaleAssemblyItemsByName(float uniformScaling, string coordinateSystemName) => Manager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemName);

        public String FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber) => Manager.FromToAssemblyItems(fromCoordinateSystemNumber, toCoordinateSystemNumber);

        public String FromToAssemblyItemsByName(string fromCoordinateSystemName, string toCoordinateSystemName) => Manager.FromToAssemblyItems(fromCoordinateSystemName, toCoordinateSystemName);

        public String MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0) => Manager.MirrorAssemblyItems(plane, coordinateSystemNumber);

        public String MirrorAssemblyItemsByName(AxisAlignedPlane plane, string coordinateSystemName) => Manager.MirrorAssemblyItems(plane, coordinateSystemName);

        public String ExportAllPoints() => Manager.ExportAllPoints();

        public String ExportAllPointsByPath(string path) => Manager.ExportAllPoints(path);

        public String ExportSelectedPoints(string path = null) => Manager.ExportSelectedPoints(path);

        public bool CreateAxisAlignedBoundingBox(out string message, bool showPanel) => Manager.CreateAxisAlignedBoundingBox(out message, showPanel);

        public void Dispose()
        {
            if (_slaveToMasterCommunication != null)
            {
                ServiceClientWrapperBase<ISlaveToMasterScriptCommunication>.DisposePipeChannel(_slaveToMasterCommunication);
                _slaveToMasterCommunication = null;
            }

            if (_host.State == CommunicationState.Opened)
                _host.Close();
        }
    }
}
