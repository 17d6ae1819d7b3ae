/*
 * Defines the WCF service contract named for the master-to-slave direction. It covers files, image
 * export, coordinate systems, inserted lines and shells, section planes, assembly-tree queries and
 * selection, display settings, assembly transforms and point export. Its operations largely mirror
 * IScriptContextManager. A WCF contract cannot hold two operations with the same name, so each
 * overload there gets its own name here, such as the ByName, WithPath and ByPath variants. Results
 * come back as a status string, a bool, a data model or a Task, with extra text in out parameters.
 * Every operation declares ServiceFault as the fault it may send.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;

using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.Scripting.Models;
using SpinFire.Common.Services;

namespace SpinFire.Scripting.Interfaces
{
    /// <summary>
    /// Marking the interface as a ServiceContract lets WCF build endpoints and client proxies from
    /// it. A method added later also needs OperationContract, or WCF leaves it out of the service.
    /// </summary>
    [ServiceContract]
    public interface IMasterToSlaveScriptCommunication
    {
        /// <summary>
        /// OnClosing returns void but is not marked IsOneWay, so WCF still treats it as
        /// request-reply: the caller waits for the other side to finish and receives any
        /// ServiceFault it raises.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OnClosing();

        /// <summary>
        /// Is3D is an operation here but a read-only property on IScriptContextManager, because a
        /// WCF contract carries methods, not properties.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool Is3D();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String FilePath();

        /// <summary>
        /// CloseFile returns a bare Task, whereas IScriptContextManager.CloseFile yields a
        /// CloseFileResult, so a caller of this operation learns only of completion or a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task CloseFile();

        /// <summary>
        /// Null defaults for width and height are applied by the C# compiler at the call site, so
        /// they help only callers compiled against this interface; a copy of the signature without
        /// them, such as a generated proxy, needs explicit values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> CopyScreenshotToClipboard(int? width = null, int? height = null);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> ExportImage(int? width = null, int? height = null);

        /// <summary>
        /// ExportImageWithPath is the named counterpart of the ExportImage(string path, ...)
        /// overload on IScriptContextManager, which returns a plain string there, while both export
        /// operations here return Task&lt;String&gt;.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> ExportImageWithPath(String path, int? width = null, int? height = null);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> ImportFile(String filePath);

        /// <summary>
        /// SaveFile and SaveFileWithPath both default replaceExistingFile to false, so a caller
        /// that omits it sends false.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> SaveFile(bool replaceExistingFile = false);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<String> SaveFileWithPath(String path, bool replaceExistingFile = false);

        /// <summary>
        /// The out message is serialised into the reply alongside the returned model, so a WCF
        /// caller gets both from one round trip; every operation here with an out string message
        /// works this way.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message);

        /// <summary>
        /// Addressing both the target and its base by name is the GetCoordinateSystem(string,
        /// string, out string) overload of IScriptContextManager under a separate operation name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel GetCoordinateSystemByName(string coordinateSystemName, string baseCoordinateSystemName, out string message);

        /// <summary>
        /// Creation takes the base system, the new name and separate position, orientation and
        /// rotation parameter objects, all of which WCF must be able to serialise to carry them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel CreateCoordinateSystemByName(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        /// <summary>
        /// UpdateCoordinateSystem picks the system to change by index and passes its new name and
        /// parameters; the ByName variant picks it by its current name instead.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel UpdateCoordinateSystem(int index, string newCoordinateSystemName, CSPositionParams newPositionParams, CSOrientationParams newOrientationParams, CSRotationParams newRotationParams, out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel UpdateCoordinateSystemByName(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams newPositionParams, CSOrientationParams newOrientationParams, CSRotationParams newRotationParams, out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CoordinateSystemDataModel[] GetCoordinateSystems(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ZoomFit();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ShowCoordinateSystem(int index);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String HideCoordinateSystem(int index);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ShowCoordinateSystemByName(string name);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String HideCoordinateSystemByName(string name);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String SetCoordinateSystemActive(int index);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String SetCoordinateSystemActiveByName(string name);

        /// <summary>
        /// SelectVertex, SelectEdge and SelectSurface return void here, while the same methods on
        /// IScriptContextManager return SelectPointDataModel, SelectEdgeDataModel and
        /// SelectSurfaceDataModel, the very types that the Receive operations of
        /// ISlaveToMasterScriptCommunication take.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SelectVertex(string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SelectEdge(string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SelectSurface(string message);

        /// <summary>
        /// The point arrays have no fixed length in the signature, and colour travels as text;
        /// InsertLine and InsertPolyline both answer with an InsertLineDataModel, matching the two
        /// InsertLine overloads on IScriptContextManager.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        InsertLineDataModel InsertPolyline(float[][] points, string colorText, float width, bool updateCanvas);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String UpdateCanvas();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String DeleteLine(string lineID, bool updateCanvas);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string DeleteUserGeometry(bool updateCanvas = true);

        /// <summary>
        /// Only points, faces and faceColorText are required; the other seven parameters have
        /// defaults, with edgeColorText, faceColorTexts and faceVisibilities defaulting to null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String DeleteShell(string shellID, bool updateCanvas);

        /// <summary>
        /// MoveSectionPlane and the rotate and reset operations take an AxisAlignedPlane to choose
        /// the plane, while MoveSelectedSectionPlane takes only the offsets.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MoveSelectedSectionPlane(float x, float y, float z);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ResetSectionPlaneTransformation(AxisAlignedPlane plane);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ResetSectionPlaneTransformations();

        /// <summary>
        /// GetSectionCutEdges returns a Task of a model, so the service side may finish it
        /// asynchronously while the caller waits for the reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<SectionCutEdgesModel> GetSectionCutEdges();

        /// <summary>
        /// GetProjectionArea and GetProjectionAreaWithPlane are the two GetProjectionArea overloads
        /// of IScriptContextManager under separate names.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ProjectionAreaModel GetProjectionArea(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ProjectionAreaModel GetProjectionAreaWithPlane(AxisAlignedPlane plane, out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ExportSectionCutProfiles();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ExportSectionCutProfilesWithPath(String path);

        /// <summary>
        /// SectionOperations takes one SectionOperation value and returns only a Task, so it
        /// reports nothing but completion or a ServiceFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SectionOperations(SectionOperation sectionOperation);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AssemblyItemPropertiesModel[] GetProperties(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TreeItemModel[] GetSelectedItems(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TreeParentItemModel[] GetChildren(out string message);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool RenameSelectedItem(string name, out string message);

        /// <summary>
        /// Every selection operation defaults clearSelection to true, so a caller must pass false
        /// to keep the current selection; SelectItems takes an array of int paths and returns a
        /// String[] rather than one string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String SelectItem(int[] path, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String[] SelectItems(int[][] paths, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectItemsByName(string name, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectItemsByNames(string[] names, bool clearSelection = true);

        /// <summary>
        /// The selection type is TreeItemModel.TreeItemType, the same nested type used by the tree
        /// item models that GetSelectedItems returns.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectItemsByType(TreeItemModel.TreeItemType type, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectItemsByTypes(TreeItemModel.TreeItemType[] types, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectParentItems(string name, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SelectParentItemsByNames(string[] names, bool clearSelection = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ClearSelectedItems();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String SetFrontAndBackColors(string colorText);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SetFrontColor(string colorText);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SetBackColor(string colorText);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SetRenderMode(RenderMode renderMode);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SetTransparency(int transparency);

        /// <summary>
        /// Move, Rotate, Scale, UniformScale and Mirror each come in a pair: the int form picks the
        /// coordinate system by number with a default of 0, and the ByName form requires a name
        /// with no default.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MoveAssemblyItemsByName(float x, float y, float z, string coordinateSystemName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String RotateAssemblyItems(Axis axis, double directedAngle, int coordinateSystemNumber = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String RotateAssemblyItemsByName(Axis axis, double directedAngle, string coordinateSystemName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ScaleAssemblyItemsByName(float scaleX, float scaleY, float scaleZ, string coordinateSystemName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String UniformScaleAssemblyItemsByName(float uniformScaling, string coordinateSystemName);

        /// <summary>
        /// FromToAssemblyItems is the one transform pair that takes two coordinate systems and
        /// gives neither a default, so both must always be supplied.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String FromToAssemblyItemsByName(string fromCoordinateSystemName, string toCoordinateSystemName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String MirrorAssemblyItemsByName(AxisAlignedPlane plane, string coordinateSystemName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ExportAllPoints();

        /// <summary>
        /// ExportAllPointsByPath uses a ByPath suffix where the image and profile exports use
        /// WithPath, and ExportSelectedPoints instead folds the path into one optional parameter
        /// defaulting to null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ExportAllPointsByPath(string path);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String ExportSelectedPoints(string path = null);

        /// <summary>
        /// The out message comes before showPanel, the only operation here whose out parameter is
        /// not last, so a positional C# caller passes it first.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CreateAxisAlignedBoundingBox(out string message, bool showPanel);
    }
}
