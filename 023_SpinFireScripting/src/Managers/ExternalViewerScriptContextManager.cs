using System;
using System.Threading.Tasks;

using SpinFire.Common.Models;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Models;

namespace SpinFire.Scripting.Managers
{
    /// <summary>
    /// Script context of a file opened in a viewer process: every command goes over the script pipe
    /// of that process (IMasterToSlaveScriptCommunication, overloads under their contract names);
    /// selections wait for the viewer's reply. Opening another file goes through the window
    /// manager, as in the main context. Disposing closes the pipes and ends this instance.
    /// </summary>
    public class ExternalViewerScriptContextManager : BaseScriptContextManager, IScriptContextManager, IDisposable
    {
        private readonly IScriptWindowManager windowManager;
        private readonly SlaveToMasterScriptCommunication communication;

        private IMasterToSlaveScriptCommunication Viewer => communication.MasterToSlaveCommunication;

        public ExternalViewerScriptContextManager(IScriptWindowManager windowManager, string processId)
        {
            this.windowManager = windowManager;
            communication = new SlaveToMasterScriptCommunication(processId);
        }

        public bool Is3D => Viewer.Is3D();

        public Task<OpenFileScriptResult> OpenFile(string filePath) => windowManager.OpenFileScript(filePath);

        /// <summary>
        /// Waits until the viewer has closed; the message names the file it held.
        /// </summary>
        public async Task<CloseFileResult> CloseFile()
        {
            var filePath = Viewer.FilePath();
            await communication.CloseFile();
            return new CloseFileResult(CloseFileStatus.Closed, filePath);
        }

        public void Dispose()
        {
            IsActiveScriptInstance = false;
            communication.Dispose();
        }

        public Task<string> CopyScreenshotToClipboard(int? width = null, int? height = null) => Viewer.CopyScreenshotToClipboard(width, height);
        public string ExportImage(int? width = null, int? height = null) => Viewer.ExportImage(width, height).GetAwaiter().GetResult();
        public string ExportImage(string path, int? width = null, int? height = null) => Viewer.ExportImageWithPath(path, width, height).GetAwaiter().GetResult();
        public Task<string> ImportFile(string filePath) => Viewer.ImportFile(filePath);
        public Task<string> SaveFile(bool replaceExistingFile = false) => Viewer.SaveFile(replaceExistingFile);
        public Task<string> SaveFile(string path, bool replaceExistingFile = false) => Viewer.SaveFileWithPath(path, replaceExistingFile);

        public CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message) => Viewer.GetCoordinateSystem(index, baseIndex, out message);
        public CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message) => Viewer.GetCoordinateSystemByName(coordinateSystemName, baseCoordinateSystemName, out message);
        public CoordinateSystemDataModel[] GetCoordinateSystems(out string message) => Viewer.GetCoordinateSystems(out message);
        public string ZoomFit() => Viewer.ZoomFit();
        public CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Viewer.CreateCoordinateSystem(baseIndex, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Viewer.CreateCoordinateSystemByName(baseCoordinateSystemName, coordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Viewer.UpdateCoordinateSystem(index, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message)
            => Viewer.UpdateCoordinateSystemByName(coordinateSystemName, newCoordinateSystemName, positionParams, orientationParams, rotationParams, out message);
        public string ShowCoordinateSystem(int index) => Viewer.ShowCoordinateSystem(index);
        public string HideCoordinateSystem(int index) => Viewer.HideCoordinateSystem(index);
        public string ShowCoordinateSystem(string name) => Viewer.ShowCoordinateSystemByName(name);
        public string HideCoordinateSystem(string name) => Viewer.HideCoordinateSystemByName(name);
        public string SetCoordinateSystemActive(int index) => Viewer.SetCoordinateSystemActive(index);
        public string SetCoordinateSystemActive(string name) => Viewer.SetCoordinateSystemActiveByName(name);

        public SelectPointDataModel SelectVertex(string message) => communication.SelectVertex(message);
        public SelectEdgeDataModel SelectEdge(string message) => communication.SelectEdge(message);
        public SelectSurfaceDataModel SelectSurface(string message) => communication.SelectSurface(message);

        public InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas) => Viewer.InsertLine(startPoint, endPoint, colorText, width, updateCanvas);
        public InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas) => Viewer.InsertPolyline(points, colorText, width, updateCanvas);
        public string UpdateCanvas() => Viewer.UpdateCanvas();
        public string DeleteLine(string lineID, bool updateCanvas) => Viewer.DeleteLine(lineID, updateCanvas);
        public string DeleteUserGeometry(bool updateCanvas = true) => Viewer.DeleteUserGeometry(updateCanvas);
        public InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
            => Viewer.InsertShell(points, faces, faceColorText, updateCanvas, setFaces, setEdges, setLights, edgeColorText, faceColorTexts, faceVisibilities);
        public string DeleteShell(string shellID, bool updateCanvas) => Viewer.DeleteShell(shellID, updateCanvas);

        public string MoveSelectedSectionPlane(float x, float y, float z) => Viewer.MoveSelectedSectionPlane(x, y, z);
        public string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z) => Viewer.MoveSectionPlane(plane, x, y, z);
        public string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle) => Viewer.RotateSectionPlane(plane, axis, directedAngle);
        public string ResetSectionPlaneTransformation(AxisAlignedPlane plane) => Viewer.ResetSectionPlaneTransformation(plane);
        public string ResetSectionPlaneTransformations() => Viewer.ResetSectionPlaneTransformations();
        public Task<SectionCutEdgesModel> GetSectionCutEdges() => Viewer.GetSectionCutEdges();
        public ProjectionAreaModel GetProjectionArea(out string message) => Viewer.GetProjectionArea(out message);
        public ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message) => Viewer.GetProjectionAreaWithPlane(plane, out message);
        public string ExportSectionCutProfiles() => Viewer.ExportSectionCutProfiles();
        public string ExportSectionCutProfiles(string path) => Viewer.ExportSectionCutProfilesWithPath(path);
        public Task SectionOperations(SectionOperation sectionOperation) => Viewer.SectionOperations(sectionOperation);

        public AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message) => Viewer.GetPhysicalProperties(out message);
        public AssemblyItemPropertiesModel[] GetProperties(out string message) => Viewer.GetProperties(out message);
        public TreeItemModel[] GetSelectedItems(out string message) => Viewer.GetSelectedItems(out message);
        public TreeParentItemModel[] GetChildren(out string message) => Viewer.GetChildren(out message);
        public bool RenameSelectedItem(string name, out string message) => Viewer.RenameSelectedItem(name, out message);
        public string SelectItem(int[] path, bool clearSelection = true) => Viewer.SelectItem(path, clearSelection);
        public string[] SelectItems(int[][] paths, bool clearSelection = true) => Viewer.SelectItems(paths, clearSelection);
        public string SelectItems(string name, bool clearSelection = true) => Viewer.SelectItemsByName(name, clearSelection);
        public string SelectItems(string[] names, bool clearSelection = true) => Viewer.SelectItemsByNames(names, clearSelection);
        public string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true) => Viewer.SelectItemsByType(type, clearSelection);
        public string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true) => Viewer.SelectItemsByTypes(types, clearSelection);
        public string SelectParentItems(string name, bool clearSelection = true) => Viewer.SelectParentItems(name, clearSelection);
        public string SelectParentItems(string[] names, bool clearSelection = true) => Viewer.SelectParentItemsByNames(names, clearSelection);
        public string ClearSelectedItems() => Viewer.ClearSelectedItems();
        public string SetFrontAndBackColors(string colorText) => Viewer.SetFrontAndBackColors(colorText);
        public string SetFrontColor(string colorText) => Viewer.SetFrontColor(colorText);
        public string SetBackColor(string colorText) => Viewer.SetBackColor(colorText);
        public string SetRenderMode(RenderMode renderMode) => Viewer.SetRenderMode(renderMode);
        public string SetTransparency(int transparency) => Viewer.SetTransparency(transparency);

        public string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0) => Viewer.MoveAssemblyItems(x, y, z, coordinateSystemNumber);
        public string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName) => Viewer.MoveAssemblyItemsByName(x, y, z, coordinateSystemName);
        public string RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0) => Viewer.RotateAssemblyItems(axis, directedAngle, coordinateSystemNumber);
        public string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName) => Viewer.RotateAssemblyItemsByName(axis, directedAngle, coordinateSystemName);
        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0) => Viewer.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemNumber);
        public string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName) => Viewer.ScaleAssemblyItemsByName(scaleX, scaleY, scaleZ, coordinateSystemName);
        public string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0) => Viewer.UniformScaleAssemblyItems(uniformScaling, coordinateSystemNumber);
        public string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName) => Viewer.UniformScaleAssemblyItemsByName(uniformScaling, coordinateSystemName);
        public string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber) => Viewer.FromToAssemblyItems(fromCoordinateSystemNumber, toCoordinateSystemNumber);
        public string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName) => Viewer.FromToAssemblyItemsByName(fromCoordinateSystemName, toCoordinateSystemName);
        public string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0) => Viewer.MirrorAssemblyItems(plane, coordinateSystemNumber);
        public string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName) => Viewer.MirrorAssemblyItemsByName(plane, coordinateSystemName);

        public string ExportAllPoints() => Viewer.ExportAllPoints();
        public string ExportAllPoints(string path) => Viewer.ExportAllPointsByPath(path);
        public string ExportSelectedPoints(string path = null) => Viewer.ExportSelectedPoints(path);
        public bool CreateAxisAlignedBoundingBox(out string message, bool showPanel) => Viewer.CreateAxisAlignedBoundingBox(out message, showPanel);
    }
}
