using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.ShortcutToolBar;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// The shortcut toolbar's buttons, one enum per group (each button is stored by its member
    /// name), and the toolbar files: one XML file per toolbar type in the user preferences folder
    /// or a shared settings folder.
    /// </summary>
    public static class ShortcutToolBarUtilities
    {
        public enum Note
        {
            Null, Vertex, Edge, Surface, Note3D, Note2D, AutoNote, C, D, NoteM, NoteF, Select, DrawingNote, EdgeNote, VertexNote
        }

        public enum LinearMeasurement
        {
            Null, VertexToVertex, VertexToEdge, VertexCoordinates, EdgeLength, SumOfConnectedEdges,
            ArcCenterCoordinates, ArcCenterToArcCenter, ArcCenterToEdge, ArcCenterToSurfacePoint,
            SurfacePointCoordinates, SurfacePointToEdge, SurfacePointToSurfacePoint, DistanceBetweenTwoSurfaces,
            Thickness, TwoEdgeIntersectionPointCoordinates, Curve, Burden, StationDiameter, MaterialLength,
            Overhang, OversizeLeft, OversizeRight, OversizeAll, MinimumToolDistance, Select,
            BoundaryAreaByVertices, BoundaryAreaByEdges, BoundaryCenterByEdges, MinimumDistanceBetweenEdges
        }

        public enum RadialMeasurement
        {
            Null, ArcRadius, ArcDiameter, CircleByThreeVertices, Select
        }

        public enum AngularMeasurement
        {
            Null, ThreeVerticesAngle, TwoEdgeAngle, TwoSurfacesAngle, TwoVerticesDraftAngle, SurfaceDraftAngle,
            SurfacePointToVertexAngle, SurfacePointToEdgeAngle, SurfacePointToSurfacePointAngle,
            SurfacePointToCircleTangentAngle, DeflectionAngle, RelativeDeflectionAngle, LeadingAngle,
            TrailingAngle, TaperAngle, Twist, Select, FourVerticesAngle
        }

        public enum AdvancedMeasurement
        {
            Null, MinimumDistance, MinimumDistanceBetweenEdges, MinimumDistanceBetweenSurfaces,
            MinimumArcCenterToSurfaceDistance, MinimumThickness, BoundaryAreaByEdges, BoundaryCenterByEdges,
            BoundaryVolumeBySurfaces, TubeLength
        }

        public enum PhysicalProperty
        {
            SurfaceArea, Volume, Weight, CenterOfMass, AxisAlignedBoundingBox, MinimumBoundingBox
        }

        private const string RootName = "ShortcutToolBar";
        private const string ButtonName = "Button";

        private static string GetFileName(ShortcutToolBarModel.ShortcutToolBarType type) => $"ShortcutToolBar{type}.xml";

        /// <summary>
        /// The built-in toolbar of a type: the common measurements and notes, hidden on load. The
        /// 2D bar's vertex note is VertexNote, the one the 2D tool bar activates.
        /// </summary>
        public static ShortcutToolBarModel GetDefaultShortcutToolBarViews(ShortcutToolBarModel.ShortcutToolBarType type)
        {
            var model = new ShortcutToolBarModel(type);
            model.ShortcutToolBarButtons.AddRange(new[]
            {
                LinearMeasurement.VertexToVertex.ToString(),
                LinearMeasurement.EdgeLength.ToString(),
                RadialMeasurement.ArcRadius.ToString(),
                RadialMeasurement.ArcDiameter.ToString(),
                AngularMeasurement.ThreeVerticesAngle.ToString(),
                (type == ShortcutToolBarModel.ShortcutToolBarType.ShortcutToolBar2D ? Note.VertexNote : Note.Vertex).ToString()
            });
            return model;
        }

        /// <summary>
        /// Writes the toolbar; the root carries the versionName attribute with versionValue. An
        /// empty fileName is replaced by the type's file in the user preferences folder.
        /// </summary>
        public static bool Save(ShortcutToolBarModel model, string versionName, string versionValue, ref string fileName, out ErrorData errorData)
        {
            errorData = new ErrorData();
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, GetFileName(model.Type));

                new XDocument(new XElement(RootName,
                    new XAttribute(versionName, versionValue ?? string.Empty),
                    new XAttribute(nameof(ShortcutToolBarModel.Type), model.Type),
                    new XAttribute(nameof(ShortcutToolBarModel.ShowOnLoad), model.ShowOnLoad),
                    model.ShortcutToolBarButtons.Select(b => new XElement(ButtonName, new XAttribute("Name", b))))).Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Reads a toolbar. An empty fileName is replaced by the type's file in the user preferences
        /// folder, and when that file doesn't exist the built-in toolbar is returned.
        /// </summary>
        public static bool Load(ShortcutToolBarModel.ShortcutToolBarType type, ref string fileName, out ShortcutToolBarModel model, out ErrorData errorData)
        {
            errorData = new ErrorData();
            model = null;
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, GetFileName(type));
                    if (!File.Exists(fileName))
                    {
                        model = GetDefaultShortcutToolBarViews(type);
                        return true;
                    }
                }

                var root = XDocument.Load(fileName).Root;
                if (root?.Name != RootName)
                    throw new InvalidDataException($"{fileName} holds no {RootName} element.");
                model = new ShortcutToolBarModel(type)
                {
                    ShowOnLoad = (bool?)root.Attribute(nameof(ShortcutToolBarModel.ShowOnLoad)) ?? false
                };
                model.ShortcutToolBarButtons.AddRange(root.Elements(ButtonName).Select(e => (string)e.Attribute("Name")).Where(n => !string.IsNullOrEmpty(n)));
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                model = null;
                return false;
            }
        }

        /// <summary>
        /// The toolbar of a type kept in the given (shared settings) folder, or null when there is
        /// none or it can't be read.
        /// </summary>
        public static ShortcutToolBarModel FindLoadToolBarModel(string directory, ShortcutToolBarModel.ShortcutToolBarType type)
        {
            var fileName = Path.Combine(directory, GetFileName(type));
            return File.Exists(fileName) && Load(type, ref fileName, out var model, out _) ? model : null;
        }
    }
}
