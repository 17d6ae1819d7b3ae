/*
 * Declares the script operations on an open document as ordinary C# members, mirroring
 * IMasterToSlaveScriptCommunication but using overloads where that contract needs distinct names.
 * It adds members with no counterpart there: OpenFile, Dispose and UpdateScriptManager, which
 * takes a Python.NET PyObject together with another IScriptContextManager. Most calls return a
 * status string or a data model, with out string message parameters for extra text, and a few
 * return Tasks.
 */
using System.Threading.Tasks;

using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.Scripting.Models;
using Python.Runtime;

namespace SpinFire.Scripting.Interfaces
{
    public interface IScriptContextManager
    {
        /// <summary>
        /// Is3D is a read-only property here; across WCF the same value is fetched by the Is3D()
        /// operation.
        /// </summary>
        bool Is3D { get; }
        /// <summary>
        /// OpenFile returns an OpenFileScriptResult, the same result type that
        /// IScriptWindowManager.OpenFileScript produces.
        /// </summary>
        Task<OpenFileScriptResult> OpenFile(string filePath);
        /// <summary>
        /// CloseFileResult is reached through its Common.Models namespace prefix because no using
        /// directive in this file imports that namespace.
        /// </summary>
        Task<Common.Models.CloseFileResult> CloseFile();
        /// <summary>
        /// Dispose is declared as a plain member, and the interface lists no base interfaces, so
        /// callers invoke it directly.
        /// </summary>
        void Dispose();
        /// <summary>
        /// UpdateScriptManager is the only member here that names a Python type, and it is why this
        /// interface depends on Python.Runtime.
        /// </summary>
        void UpdateScriptManager(PyObject scriptContext, IScriptContextManager scriptManager);
        Task<string> CopyScreenshotToClipboard(int? width = null, int? height = null);
        /// <summary>
        /// Both ExportImage overloads return string synchronously, unlike CopyScreenshotToClipboard
        /// above them, while the WCF contract wraps both in Task&lt;String&gt;.
        /// </summary>
        string ExportImage(int? width = null, int? height = null);
        string ExportImage(string path, int? width = null, int? height = null);
        Task<string> ImportFile(string filePath);
        /// <summary>
        /// The SaveFile overloads differ only by the leading path string, so SaveFile(true) binds
        /// to this bool overload, since a bool cannot convert to string.
        /// </summary>
        Task<string> SaveFile(bool replaceExistingFile = false);
        Task<string> SaveFile(string path, bool replaceExistingFile = false);
        CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message);
        /// <summary>
        /// The name overload takes the target and its base both as strings, so a call that mixes an
        /// index and a name matches neither overload and does not compile.
        /// </summary>
        CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message);
        CoordinateSystemDataModel[] GetCoordinateSystems(out string message);
        string ZoomFit();
        CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);
        CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);
        CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);
        CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);
        string ShowCoordinateSystem(int index);
        string HideCoordinateSystem(int index);
        string ShowCoordinateSystem(string name);
        string HideCoordinateSystem(string name);
        string SetCoordinateSystemActive(int index);
        string SetCoordinateSystemActive(string name);
        SelectPointDataModel SelectVertex(string message);
        SelectEdgeDataModel SelectEdge(string message);
        SelectSurfaceDataModel SelectSurface(string message);
        InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas);
        /// <summary>
        /// The polyline form is an InsertLine overload told apart by taking one float[][] instead
        /// of two float[] endpoints.
        /// </summary>
        InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas);
        string UpdateCanvas();
        string DeleteLine(string lineID, bool updateCanvas);
        string DeleteUserGeometry(bool updateCanvas = true);
        InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null);
        string DeleteShell(string shellID, bool updateCanvas);
        string MoveSelectedSectionPlane(float x, float y, float z);
        string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z);
        string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle);
        string ResetSectionPlaneTransformation(AxisAlignedPlane plane);
        string ResetSectionPlaneTransformations();
        Task<SectionCutEdgesModel> GetSectionCutEdges();
        ProjectionAreaModel GetProjectionArea(out string message);
        ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message);
        string ExportSectionCutProfiles();
        string ExportSectionCutProfiles(string path);
        Task SectionOperations(SectionOperation sectionOperation);
        AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message);
        AssemblyItemPropertiesModel[] GetProperties(out string message);
        TreeItemModel[] GetSelectedItems(out string message);
        TreeParentItemModel[] GetChildren(out string message);
        bool RenameSelectedItem(string name, out string message);
        string SelectItem(int[] path, bool clearSelection = true);
        /// <summary>
        /// SelectItems has five overloads: the int[][] form alone returns string[], and the others
        /// take a name, names, a TreeItemType or an array of TreeItemType values.
        /// </summary>
        string[] SelectItems(int[][] paths, bool clearSelection = true);
        string SelectItems(string name, bool clearSelection = true);
        string SelectItems(string[] names, bool clearSelection = true);
        string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true);
        string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true);
        string SelectParentItems(string name, bool clearSelection = true);
        string SelectParentItems(string[] names, bool clearSelection = true);
        string ClearSelectedItems();
        string SetFrontAndBackColors(string colorText);
        string SetFrontColor(string colorText);
        string SetBackColor(string colorText);
        string SetRenderMode(RenderMode renderMode);
        string SetTransparency(int transparency);
        /// <summary>
        /// Move, Rotate, Scale, UniformScale and Mirror each pair an int overload defaulting to 0
        /// with a string overload, so MoveAssemblyItems(1, 2, 3) binds to the int form with
        /// coordinate system 0.
        /// </summary>
        string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0);
        string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName);
        string RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0);
        string RotateAssemblyItems(Axis axis, double directedAngle, string coordinateSystemName);
        string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0);
        string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName);
        string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0);
        string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName);
        string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber);
        string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName);
        string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0);
        string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName);
        /// <summary>
        /// ExportAllPoints is overloaded with and without a path, while ExportSelectedPoints uses
        /// one optional path that defaults to null.
        /// </summary>
        string ExportAllPoints();
        string ExportAllPoints(string path);
        string ExportSelectedPoints(string path = null);
        bool CreateAxisAlignedBoundingBox(out string message, bool showPanel);
    }
}
