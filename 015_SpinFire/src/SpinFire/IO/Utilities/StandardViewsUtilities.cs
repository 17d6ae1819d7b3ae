using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// The standard views and their file. A view's look direction points from the model towards
    /// the camera (Front is +Z, Top is +Y, Default the (1,1,1) corner) with Y up.
    /// </summary>
    public static class StandardViewsUtilities
    {
        public enum CameraDirection
        {
            Default, Front, Back, Left, Right, Top, Bottom, Custom, CrossSection, ZDirection
        }

        private const string FileName = "StandardViews.xml";
        private const string RootName = "StandardViews";
        private const string ViewName = "StandardView";

        private static StandardViewItemModel CreateView(CameraDirection direction, Vector3D? lookDirection = null, Vector3D? upDirection = null)
        {
            var cameraModel = new CameraModel();
            if (lookDirection.HasValue)
                cameraModel.LookDirection = lookDirection.Value;
            if (upDirection.HasValue)
                cameraModel.UpDirection = upDirection.Value;
            return new StandardViewItemModel
            {
                Name = direction.ToString(),
                CameraDirection = direction,
                CameraModel = cameraModel,
                IsReadOnly = true
            };
        }

        /// <summary>
        /// The built-in views: Default (isometric), Front, Back, Left, Right, Top and Bottom, all
        /// orthographic.
        /// </summary>
        public static StandardViewsModel GetDefaultStandardViews()
        {
            var standardViewsModel = new StandardViewsModel();
            standardViewsModel.StandardViewItemModels.AddRange(new[]
            {
                CreateView(CameraDirection.Default),
                CreateView(CameraDirection.Front, new Vector3D(0, 0, 1)),
                CreateView(CameraDirection.Back, new Vector3D(0, 0, -1)),
                CreateView(CameraDirection.Left, new Vector3D(-1, 0, 0)),
                CreateView(CameraDirection.Right, new Vector3D(1, 0, 0)),
                CreateView(CameraDirection.Top, new Vector3D(0, 1, 0), new Vector3D(0, 0, -1)),
                CreateView(CameraDirection.Bottom, new Vector3D(0, -1, 0), new Vector3D(0, 0, 1))
            });
            return standardViewsModel;
        }

        /// <summary>
        /// The built-in orthogonal view a camera looking along forwardDirection shows, or Custom.
        /// Each of those views has its own look direction, so the up direction doesn't decide.
        /// </summary>
        public static CameraDirection GetMatchingOrthogonalCameraDirection(Vector3D upDirection, Vector3D forwardDirection)
        {
            var length = Math.Sqrt(forwardDirection.X * forwardDirection.X + forwardDirection.Y * forwardDirection.Y + forwardDirection.Z * forwardDirection.Z);
            if (length == 0)
                return CameraDirection.Custom;
            foreach (var view in GetDefaultStandardViews().StandardViewItemModels.Where(v => v.CameraDirection != CameraDirection.Default))
            {
                var look = view.CameraModel.LookDirection;
                // The look direction points at the camera, against the forward direction.
                var cosine = -(look.X * forwardDirection.X + look.Y * forwardDirection.Y + look.Z * forwardDirection.Z) / length;
                if (cosine > 1 - 1e-6)
                    return view.CameraDirection;
            }

            return CameraDirection.Custom;
        }

        private static XElement ToElement(string name, Vector3D vector) =>
            new XElement(name,
                new XAttribute("x", vector.X.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("y", vector.Y.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("z", vector.Z.ToString("R", CultureInfo.InvariantCulture)));

        private static Vector3D ToVector(XElement element) =>
            new Vector3D((double)element.Attribute("x"), (double)element.Attribute("y"), (double)element.Attribute("z"));

        /// <summary>
        /// Writes the views; the root carries the versionName attribute with versionValue. An empty
        /// fileName is replaced by the file in the user preferences folder.
        /// </summary>
        public static bool Save(StandardViewsModel standardViewsModel, string versionName, string versionValue, ref string fileName, out ErrorData errorData)
        {
            errorData = new ErrorData();
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, FileName);

                new XDocument(new XElement(RootName,
                    new XAttribute(versionName, versionValue ?? string.Empty),
                    standardViewsModel.StandardViewItemModels.Select(v => new XElement(ViewName,
                        new XAttribute("Name", v.Name ?? string.Empty),
                        new XAttribute("CameraDirection", v.CameraDirection),
                        new XAttribute("Projection", v.CameraModel.Projection),
                        ToElement("LookDirection", v.CameraModel.LookDirection),
                        ToElement("UpDirection", v.CameraModel.UpDirection))))).Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Reads the views. An empty fileName is replaced by the file in the user preferences
        /// folder, and when that file doesn't exist the built-in views are returned. Only custom
        /// views can be edited.
        /// </summary>
        public static bool Load(ref string fileName, out StandardViewsModel standardViewsModel, out ErrorData errorData)
        {
            errorData = new ErrorData();
            standardViewsModel = null;
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.Combine(UserPreferences.UserPreferencesDirectory, FileName);
                    if (!File.Exists(fileName))
                    {
                        standardViewsModel = GetDefaultStandardViews();
                        return true;
                    }
                }

                var root = XDocument.Load(fileName).Root;
                if (root?.Name != RootName)
                    throw new InvalidDataException($"{fileName} holds no {RootName} element.");
                var model = new StandardViewsModel();
                foreach (var element in root.Elements(ViewName))
                {
                    var direction = (CameraDirection)Enum.Parse(typeof(CameraDirection), (string)element.Attribute("CameraDirection"));
                    model.StandardViewItemModels.Add(new StandardViewItemModel
                    {
                        Name = (string)element.Attribute("Name"),
                        CameraDirection = direction,
                        CameraModel = new CameraModel
                        {
                            LookDirection = ToVector(element.Element("LookDirection")),
                            UpDirection = ToVector(element.Element("UpDirection")),
                            Projection = (CameraProjection)Enum.Parse(typeof(CameraProjection), (string)element.Attribute("Projection"))
                        },
                        IsReadOnly = direction != CameraDirection.Custom
                    });
                }

                standardViewsModel = model;
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// The views kept in the given (shared settings) folder, or null when there are none or
        /// they can't be read.
        /// </summary>
        public static StandardViewsModel FindLoadStandardViews(string directory)
        {
            var fileName = Path.Combine(directory, FileName);
            return File.Exists(fileName) && Load(ref fileName, out var model, out _) ? model : null;
        }
    }
}
