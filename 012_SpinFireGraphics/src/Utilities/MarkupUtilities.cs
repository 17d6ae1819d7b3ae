using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Caliburn.Micro;
using HPS;
using UnitsNet;
using SpinFire.Common.ViewModels;
using SpinFire.Common.Utilities;
using SpinFire.Drawing;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using Point = HPS.Point;
using Vector = HPS.Vector;
using AngleUnit = UnitsNet.Units.AngleUnit;
using CADModel = HPS.Exchange.CADModel;

namespace SpinFire.Graphics.Utilities
{
    public static class MarkupUtilities
    {
        public const string MarkupsSegmentKeyName = "PellenixMarkups";
        public static byte[] MarkupSignature { get; } = Encoding.ASCII.GetBytes("SpinFireMarkup");
        public static byte[] GeometrySignature2D { get; } = Encoding.ASCII.GetBytes("GeometrySignature");
        public static byte[] CoordinateSystemSignature { get; } = Encoding.ASCII.GetBytes("CoordinateSystem");
        public static byte[] CoordinateSystemAxisSignature { get; } = Encoding.ASCII.GetBytes("CoordinateSystemAxis");
        public static byte[] XSignature { get; } = {0x00};
        public static byte[] YSignature { get; } = {0x01};
        public static byte[] ZSignature { get; } = {0x02};
        public static byte[] HighlightGeometrySignature { get; } = Encoding.ASCII.GetBytes("SpinFireHighlightGeometry");
        public static byte[] MarkerPointSignature { get; } = Encoding.ASCII.GetBytes("SpinFireMarkerPoint");
        public static byte[] MarkerDrawingPointSignature { get; } = Encoding.ASCII.GetBytes("SpinFireMarkerDrawingPoint");
        public static byte[] MarkerCenterPointSignature { get; } = Encoding.ASCII.GetBytes("SpinFireMarkerCenterPoint");
        public static byte[] GraphicsViewSignature { get; } = Encoding.ASCII.GetBytes("SpinFireGraphicsView");
        public static readonly char NumberSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ","? ',' : ';';

        public static void UnsetZDepth(HPS.SegmentKey segmentKey)
        {
            // unset depth range
            segmentKey.GetDrawingAttributeControl().UnsetDepthRange();
        }

        public static bool CheckIfDataNeedsUpdate(GraphicsModel graphicsModel, int minVersion)
        {
            var loadedVersion = graphicsModel.LoadedFileVersion;
            return loadedVersion > 0 && loadedVersion < minVersion;
        }

        public static double GetImportedLengthUnits(GraphicsModel graphicsModel)
        {
            return GetImportedLengthUnits(graphicsModel.ImportConfigurationModel.ImportedCADModel);
        }

        public static double GetImportedLengthUnits(CADModel cadModel)
        {
            var importCadModel = new CADModel(cadModel);
            var exchangeEntity = importCadModel.GetExchangeEntity();
            ExchangeEntityUtilities.GetModelUnit(exchangeEntity, out var lengthUnit);
            return lengthUnit;
        }

        public static string FormatLength(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, double length, int decimalPlaces, bool showTitle = true)
        {
            var precisionString = "F" + decimalPlaces;
            return (string.Format(showTitle? "L = {0}" : "{0}", graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(length * graphicsModel.CalibrationFactor, lengthUnit).ToString(precisionString)))
                .AddUnitsString(lengthUnit, displayUnits);
        }

        public static string FormatDistance(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, double distance, DistanceType distanceType, int decimalPlaces)
        {
            var precisionString = "F" + decimalPlaces;
            var text = distanceType switch
            {
                DistanceType.AlongX => "Dx",
                DistanceType.AlongY => "Dy",
                DistanceType.AlongZ => "Dz",
                DistanceType.Circle => "Dc",
                _ => "D",
            };

            return string.Format("{0} = {1}", text, graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(distance * graphicsModel.CalibrationFactor, lengthUnit).ToString(precisionString)).AddUnitsString(lengthUnit, displayUnits);
        }

        public static string FormatAllDistances(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, int decimalPlaces, double length, double xLength, double yLength, double zLength)
        {
            var allDistances = string.Format(
                "{0}\n{1}\n{2}",
                FormatDistance(graphicsModel, lengthUnit, displayUnits, length, DistanceType.Direct, decimalPlaces),
                FormatDistance(graphicsModel, lengthUnit, displayUnits, xLength, DistanceType.AlongX, decimalPlaces),
                FormatDistance(graphicsModel, lengthUnit, displayUnits, yLength, DistanceType.AlongY, decimalPlaces));
            if (graphicsModel.Type == DocumentType.Document3D)
            {
                allDistances += string.Format("\n{0}", FormatDistance(graphicsModel, lengthUnit, displayUnits, zLength, DistanceType.AlongZ, decimalPlaces));
            }
            return allDistances;
        }
        
        public static string FormatPoint(GraphicsModel graphicsModel, LengthUnit lengthUnit, double x, double y, double z, int decimalPlaces)
        {
            return FormatPoint(graphicsModel, lengthUnit, x, y, z, decimalPlaces, NumberSeparator);
        }

        public static string FormatPoint(GraphicsModel graphicsModel, LengthUnit lengthUnit, double x, double y, double z, int decimalPlaces, char numberSeparator)
        {
            var precisionString = "F" + decimalPlaces;
            return string.Format(
                "[{0}{1} {2}{3} {4}]",
                graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(x * graphicsModel.CalibrationFactor, lengthUnit).ToString(precisionString),
                numberSeparator,
                graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(y * graphicsModel.CalibrationFactor, lengthUnit).ToString(precisionString),
                numberSeparator,
                graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(z * graphicsModel.CalibrationFactor, lengthUnit).ToString(precisionString));
        }

        private static string FormatCenterPoint(GraphicsModel graphicsModel, LengthUnit lengthUnit, Point center, int decimalPlaces, bool showCenterPointCoordinates)
        {
            return showCenterPointCoordinates ? $"{FormatPoint(graphicsModel, lengthUnit, center.x, center.y, center.z, decimalPlaces)}\n" : string.Empty;
        }

        public static string FormatEllipticalArcDiameter(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
            double diameterX, double diameterY, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var precisionString = "F" + decimalPlaces;
            return $"{centerPointText}{(char)216}X = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((diameterX * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString).AddUnitsString(lengthUnit, displayUnits)}\n" +
                   $"{(char)216}Y = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((diameterY * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString).AddUnitsString(lengthUnit, displayUnits)}";
        }

        public static string FormatCircularArcDiameter(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
            double diameter, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var precisionString = "F" + decimalPlaces;
            return $"{centerPointText}{(char)216} = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((diameter * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString)}".AddUnitsString(lengthUnit, displayUnits);
        }

        public static string FormatEllipticalArcRadius(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
            double radiusX, double radiusY, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var precisionString = "F" + decimalPlaces;
            return $"{centerPointText}RX = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((radiusX * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString).AddUnitsString(lengthUnit, displayUnits)}\n" +
                   $"RY = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((radiusY * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString).AddUnitsString(lengthUnit, displayUnits)}";
        }

        public static string FormatEllipticalArcLength(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits,
            Point center, double arcLength, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var l = $"{graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(arcLength * graphicsModel.CalibrationFactor, lengthUnit).ToString("F" + decimalPlaces)}".AddUnitsString(lengthUnit, displayUnits);
            return $"{centerPointText}L = {l}";
        }

        public static string FormatCircularArcRadius(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
            double radius, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var precisionString = "F" + decimalPlaces;
            return $"{centerPointText}R = {graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit((radius * graphicsModel.CalibrationFactor), lengthUnit).ToString(precisionString)}".AddUnitsString(lengthUnit, displayUnits);
        }

        public static string FormatCircularArcLength(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits,
            Point center, double arcLength, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);
            var l = $"{graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(arcLength * graphicsModel.CalibrationFactor, lengthUnit).ToString("F" + decimalPlaces)}".AddUnitsString(lengthUnit, displayUnits);
            return $"{centerPointText}L = {l}";
        }

        public static string FormatEllipticalArcAll(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
                                                    double radiusX, double radiusY, double arcLength, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);

            return $"{centerPointText}" +
                   $"{FormatEllipticalArcDiameter(graphicsModel, lengthUnit, displayUnits, center, radiusX * 2, radiusY * 2, decimalPlaces, showCenterPointCoordinates: false)}\n" + // Diameter
                   $"{FormatEllipticalArcRadius(graphicsModel, lengthUnit, displayUnits, center, radiusX, radiusY, decimalPlaces, showCenterPointCoordinates: false)}\n" + // Radius
                   FormatEllipticalArcLength(graphicsModel, lengthUnit, displayUnits, center, arcLength, decimalPlaces, showCenterPointCoordinates: false); // Arc Length
        }

        public static string FormatCircularArcAll(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, Point center,
                                                  double radius, double arcLength, int decimalPlaces, bool showCenterPointCoordinates = true)
        {
            var centerPointText = FormatCenterPoint(graphicsModel, lengthUnit, center, decimalPlaces, showCenterPointCoordinates);

            return $"{centerPointText}" +
                   $"{FormatCircularArcDiameter(graphicsModel, lengthUnit, displayUnits, center, radius * 2, decimalPlaces, showCenterPointCoordinates: false)}\n" + // Diameter
                   $"{FormatCircularArcRadius(graphicsModel, lengthUnit, displayUnits, center, radius, decimalPlaces, showCenterPointCoordinates: false)}\n" + // Radius
                   FormatCircularArcLength(graphicsModel, lengthUnit, displayUnits, center, arcLength, decimalPlaces, showCenterPointCoordinates: false); // Arc Length
        }

        public static string FormatPointCoordinates(GraphicsModel graphicsModel, Point3D point, string headerKey = null, bool displayUnits = true)
        {
            return FormatPointCoordinates(graphicsModel, graphicsModel.LengthUnit, displayUnits, point.X, point.Y, point.Z, graphicsModel.DecimalPlaces, headerKey);
        }

        public static string FormatPointCoordinates(GraphicsModel graphicsModel, double x, double y, double z, string headerKey = null, bool displayUnits = true)
        {
            return FormatPointCoordinates(graphicsModel, graphicsModel.LengthUnit, displayUnits, x, y, z, graphicsModel.DecimalPlaces, headerKey);
        }

        public static string FormatPointCoordinates(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits,
            double x, double y, double z, int decimalPlaces, string headerKey = null)
        {
            var label = !string.IsNullOrWhiteSpace(headerKey) ? $"{Application.Current.TryFindResource(headerKey)} = " : string.Empty;
            return label + (FormatPoint(graphicsModel, lengthUnit, x, y, z, decimalPlaces).
                    AddUnitsString(lengthUnit, displayUnits));
        }

        public static string FormatPointCoordinates(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits,
            double x, double y, double z, int decimalPlaces, char numberSeparator)
        {
            return FormatPoint(graphicsModel, lengthUnit, x, y, z, decimalPlaces, numberSeparator).
                AddUnitsString(lengthUnit, displayUnits);
        }

        public static string FormatAngle(AngularUnit angularUnit, bool displayUnits, double angle, int decimalPlaces)
        {
            var precisionString = "F" + decimalPlaces;
            string distanceString;
            var angle2 = angularUnit != AngularUnit.DegMinSec? Angle.From(angle, AngleUnit.Radian) : Angle.Zero;
            switch (angularUnit)
            {
                case AngularUnit.Degrees:
                    distanceString = angle2.As(AngleUnit.Degree).ToString(precisionString) + (displayUnits? "°" : string.Empty);
                    break;
                case AngularUnit.DegMinSec:
                    distanceString = FormatDegMinSec(180 * angle / Math.PI, "{0:F0}° {1:F0}' {2:F0}\"");
                    break;
                case AngularUnit.Grads:
                    distanceString = angle2.As(AngleUnit.Gradian).ToString(precisionString) + " " + (displayUnits? angularUnit.GetAbbreviation() : string.Empty);
                    break;
                default:
                    distanceString = angle2.As(AngleUnit.Radian).ToString(precisionString) + " " + (displayUnits? angularUnit.GetAbbreviation() : string.Empty);
                    break;
            }
            return $"{(char)223}={distanceString}";
        }

        public static string FormatAngleIntersectionPoint
            (GraphicsModel graphicsModel, AngularUnit angularUnit, bool displayUnits, double angle,
            int decimalPlaces, Point3D intersectionPoint, bool showIntersectionPoint)
        {
            var formattedAngle = FormatAngle(angularUnit, displayUnits, angle, decimalPlaces);
            var formattedIntersectionPoint = string.Empty;
            if (showIntersectionPoint)
            {
                var lengthUnit = graphicsModel.LengthUnit;
                formattedIntersectionPoint = $"\n{Application.Current.TryFindResource("IntersectionPoint").ToString()}: " +
                    FormatPoint(graphicsModel, lengthUnit, (float)intersectionPoint.X, (float)intersectionPoint.Y, (float)intersectionPoint.Z, decimalPlaces);
            }
            return $"{formattedAngle}{formattedIntersectionPoint} ";
        }

        public static string FormatDraftAngle
            (AngularUnit angularUnit, bool displayUnits, double angle,
            int decimalPlaces, IO.Data.Primitives.Axis axis)
        {
            var formattedAngle = FormatAngle(angularUnit, displayUnits, angle, decimalPlaces);
            var formattedAxis = string.Empty;
            switch (axis)
            {
                case IO.Data.Primitives.Axis.XAxis:
                    formattedAxis = Application.Current.TryFindResource("XAxis").ToString();
                    break;
                case IO.Data.Primitives.Axis.YAxis:
                    formattedAxis = Application.Current.TryFindResource("YAxis").ToString();
                    break;
                case IO.Data.Primitives.Axis.ZAxis:
                    formattedAxis = Application.Current.TryFindResource("ZAxis").ToString();
                    break;
            }
            return $"{formattedAngle} {formattedAxis}";
        }

        public static string FormatVolume(Graphics3DModel graphics3DModel, double volume, string headerKey = null, bool displayUnits = true)
        {
            return FormatVolume(graphics3DModel, graphics3DModel.LengthUnit, displayUnits, volume, graphics3DModel.DecimalPlaces, headerKey);
        }

        public static string FormatVolume(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits, double volume, int decimalPlaces, string headerKey = null)
        {
            var precisionString = "F" + decimalPlaces;

            if (string.IsNullOrWhiteSpace(headerKey))
            {
                headerKey = "Volume";
            }
            return $"{Application.Current.TryFindResource(headerKey)} = " + (graphics3DModel.ConvertVolumeFromDefaultToSpecifiedUnit(volume, lengthUnit).
                    ToString(precisionString).AddUnitsString(lengthUnit, displayUnits) + "³");
        }

        public static string GetPrecisionString(int decimalPlaces)
        {
            return "F" + decimalPlaces;
        }

        public static string FormatDirection(Vector direction, int decimalPlaces)
        {
            var precisionString = GetPrecisionString(decimalPlaces);
            return direction.x.ToString(precisionString) + ", " + direction.y.ToString(precisionString) + ", " + direction.z.ToString(precisionString);
        }

        public static string FormatSurfaceArea(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits, double surfaceArea, int decimalPlaces)
        {
            var precisionString = "F" + decimalPlaces;
            return $"{Application.Current.TryFindResource("SurfaceArea")} = " + (graphics3DModel.ConvertAreaFromDefaultToSpecifiedUnit(surfaceArea, lengthUnit).
                    ToString(precisionString).AddUnitsString(lengthUnit, displayUnits) + "²");
        }

        public static string FormatAreaAndDirection(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits,
            double surface, Vector directionVector, int decimalPlaces, bool showDirectionVector = true)
        {
            var precisionString = "F" + decimalPlaces;
            var areaText = FormatArea(graphicsModel, lengthUnit, displayUnits, surface, decimalPlaces);

            if (showDirectionVector)
            {
                areaText = $"{areaText}\n{Application.Current.TryFindResource("Direction").ToString()} = ({directionVector.x.ToString(precisionString)}, {directionVector.y.ToString(precisionString)}, {directionVector.z.ToString(precisionString)})";
            }
            return areaText;
        }

        public static string FormatArea(GraphicsModel graphicsModel, LengthUnit lengthUnit, bool displayUnits, double surface, int decimalPlaces)
        {
            var precisionString = "F" + decimalPlaces;
            return $"{Application.Current.TryFindResource("Area")} = " + (graphicsModel.ConvertAreaFromDefaultToSpecifiedUnit(surface * graphicsModel.CalibrationFactor * graphicsModel.CalibrationFactor, lengthUnit).
                    ToString(precisionString).AddUnitsString(lengthUnit, displayUnits) + "²");
        }

        public static string FormatCenterOfMass(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits, in Point3D centerPoint, int decimalPlaces)
        {
            return $"{Application.Current.TryFindResource("CenterOfMass")} = " +
                FormatPointCoordinates(graphics3DModel, lengthUnit, displayUnits, centerPoint.X, centerPoint.Y, centerPoint.Z, decimalPlaces);
        }

        public static string FormatCentroid(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits, in Point3D centroid, int decimalPlaces)
        {
            return $"{Application.Current.TryFindResource("Centroid")} = " +
                    FormatPointCoordinates(graphics3DModel, lengthUnit, displayUnits, centroid.X, centroid.Y, centroid.Z, decimalPlaces);
        }

        public static string FormatAllProperties(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits,
                                                 double volume, double surfaceArea, in Point3D centerPoint, int decimalPlaces)
        {
            return $"{FormatVolume(graphics3DModel, lengthUnit, displayUnits, volume, decimalPlaces)}\n" +
                   $"{FormatSurfaceArea(graphics3DModel, lengthUnit, displayUnits, surfaceArea, decimalPlaces)}\n" +
                   $"{FormatCenterOfMass(graphics3DModel, lengthUnit, displayUnits, centerPoint, decimalPlaces)}";
        }

        public static string FormatWeight(Graphics3DModel graphics3DModel, WeightUnitOptionModel.WeightUnit weightUnit, MaterialViewModel markupMaterial, bool displayUnits,
                                          double volume, double weight, int decimalPlaces)
        {
            var precisionString = "F" + decimalPlaces;
            var weightValue = weight == 0? graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume, weightUnit, markupMaterial) : weight;
                return $"{Application.Current.TryFindResource("Weight")} ({markupMaterial.Name}) = " + (weightValue.ToString(precisionString).AddUnitsString(weightUnit, displayUnits));
        }

        public static string FormatBoundingBox(Graphics3DModel graphics3DModel, string type, LengthUnit lengthUnit, bool displayUnits,
                                                  int decimalPlaces, double xAxisLength, double yAxisLength, double zAxisLength, double volume)
        {
            return $"{type}\n" +
                    $"[{FormatDistance(graphics3DModel, lengthUnit, displayUnits, xAxisLength, DistanceType.AlongX, decimalPlaces)}]\n" +
                    $"[{FormatDistance(graphics3DModel, lengthUnit, displayUnits, yAxisLength, DistanceType.AlongY, decimalPlaces)}]\n" +
                    $"[{FormatDistance(graphics3DModel, lengthUnit, displayUnits, zAxisLength, DistanceType.AlongZ, decimalPlaces)}]\n" +
                    $"[{FormatVolume(graphics3DModel, lengthUnit, displayUnits, volume, decimalPlaces)}]";
        }

        public static string FormatSurfaceThicknessAndCoordinates(Graphics3DModel graphics3DModel, LengthUnit lengthUnit, bool displayUnits,
                                                                  Point surfacePoint, float thickness, int decimalPlaces)
        {
            return FormatPoint(graphics3DModel, lengthUnit, surfacePoint.x, surfacePoint.y, surfacePoint.z, decimalPlaces) + " " + 
                   FormatDistance(graphics3DModel, lengthUnit, displayUnits, thickness, DistanceType.Direct, decimalPlaces);
        }

        public static string FormatNoDataAreaProperties()
        {
            return $"{Application.Current.TryFindResource("Area")} = " + $"{Application.Current.TryFindResource("NotApplicable")}\n" +
                   $"{Application.Current.TryFindResource("Centroid")} = " + $"{Application.Current.TryFindResource("NotApplicable")}\n" +
                   $"{"L"} = " + $"{Application.Current.TryFindResource("NotApplicable")}";
        }

        public static string GetAbbreviation(this LengthUnit lengthUnit)
        {
            return Application.Current?.TryFindResource(lengthUnit + "Abbreviation") is {} found
                ? found.ToString()
                : lengthUnit.ToString();
        }

        public static string GetAbbreviation(this AngularUnit angularUnit)
        {
            return (string)Application.Current.TryFindResource(angularUnit + "Abbreviation");
        }

        public static string GetAbbreviation(this WeightUnitOptionModel.WeightUnit weightUnit)
        {
            return (string)Application.Current.TryFindResource(weightUnit + "Abbreviation");
        }

        private static string AddUnitsString(this string originalString, LengthUnit lengthUnit, bool displayUnits)
        {
            return displayUnits? $"{originalString} {lengthUnit.GetAbbreviation()}" : originalString;
        }

        private static string AddUnitsString(this string originalString, WeightUnitOptionModel.WeightUnit weightUnit, bool displayUnits)
        {
            return displayUnits? $"{originalString} {weightUnit.GetAbbreviation()}" : originalString;
        }

        public static void OpenHyperlink(string hyperlink, IEventAggregator events)
        {
            if (string.IsNullOrWhiteSpace(hyperlink))
            {
                return;
            }

            var hyperlinkType = RecognizeHyperlinkType(hyperlink);
            switch (hyperlinkType)
            {
                case HyperlinkType.FileOrUrl:
                    Execute.OnUIThread(() => ProcessUtilities.LaunchDefaultProcess(hyperlink));
                    break;
                case HyperlinkType.DocumentAndUserView:
                    ExtractDocumentAndViewFromHyperlink(hyperlink, out var documentName, out var viewName);

                    if (!string.IsNullOrEmpty(documentName))
                        events.PublishOnUIThread(new SelectDocumentAndUserViewMessage(documentName, viewName));
                    else
                        events.PublishOnUIThread(new SelectUserViewMessage(viewName));
                    break;
                case HyperlinkType.DocumentAndCADView:
                    ExtractDocumentAndViewFromHyperlink(hyperlink, out documentName, out viewName);

                    if (!string.IsNullOrEmpty(documentName))
                        events.PublishOnUIThread(new SelectDocumentAndCADViewMessage(documentName, viewName));
                    else
                        events.PublishOnUIThread(new SelectCADViewMessage(viewName));
                    break;
                default:
                    break;
            }
        }

        public enum HyperlinkType
        {
            FileOrUrl = 0,
            DocumentAndUserView,
            DocumentAndCADView
        }

        public static HyperlinkType RecognizeHyperlinkType(string hyperlink)
        {
            // special character # or $ once means link to view in the current document
            // twice but within one pair of brackets means link to view in the document specified in the brackets
            // for distinguishing between User and CAD View, # or $ means which type of view is being specified
            var documentAndUserViewRegex = new Regex("^((\\[[^\\[\\]]+\\](#[^#]+)?)|(#[^#]+))$");
            if (documentAndUserViewRegex.IsMatch(hyperlink))
            {
                return HyperlinkType.DocumentAndUserView;
            }
            
            var documentAndCADViewRegex = new Regex("^((\\[[^\\[\\]]+\\](\\$[^\\$]+)?)|(\\$[^\\$]+))$");
            if (documentAndCADViewRegex.IsMatch(hyperlink))
            {
                return HyperlinkType.DocumentAndCADView;
            }
            else
            {
                return HyperlinkType.FileOrUrl;
            }
        }

        public static void ExtractDocumentAndViewFromHyperlink(string hyperlink, out string documentName, out string viewName)
        {
            if (!string.IsNullOrWhiteSpace(hyperlink))
            {
                var documentAndUserViewRegex = new Regex("^((\\[[^\\[\\]]+\\](#[^#]+)?)|(#[^#]+))$");
                if (documentAndUserViewRegex.IsMatch(hyperlink))
                {
                    var regex2 = new Regex("^(\\[(?<document>[^\\[\\]]+)\\])?(#(?<view>[^#]+))?$");
                    var m2 = regex2.Match(hyperlink);
                    documentName = m2.Groups["document"].Value;
                    viewName = m2.Groups["view"].Value;
                }
                else
                {
                    var regex2 = new Regex("^(\\[(?<document>[^\\[\\]]+)\\])?(\\$(?<view>[^\\$]+))?$");
                    var m2 = regex2.Match(hyperlink);
                    documentName = m2.Groups["document"].Value;
                    viewName = m2.Groups["view"].Value;
                }
            }
            else
            {
                documentName = null;
                viewName = null;
            }
        }

        public static string FormatDegMinSec(double angle, string format)
        {
            var degrees = Math.Truncate(angle);

            var remainder = (angle - degrees) * 60;
            var minutes = Math.Truncate(remainder);

            remainder = (remainder - minutes) * 60;
            var seconds = remainder;

            return string.Format(format, degrees, minutes, seconds);
        }

        public const string DegMinSecExtractPattern = @"^ *(?<deg>\d+)( +(?<min>\d+))?( +(?<sec>\d+))? *$";
        public static double ExtractAngleFromDegMinSecString(string formattedString)
        {
            var expression = new Regex(DegMinSecExtractPattern);
            var match = expression.Match(formattedString);

            var degrees = int.Parse(match.Groups["deg"].Value);
            var minutesString = match.Groups["min"].Value;
            var minutes = string.IsNullOrEmpty(minutesString) ? 0 : int.Parse(minutesString);
            var secondsString = match.Groups["sec"].Value;
            var seconds = string.IsNullOrEmpty(secondsString) ? 0 : int.Parse(secondsString);

            return degrees + minutes / 60.0 + seconds / 60.0 / 60.0;
        }

        private static AngleUnit GetAsUnit(this AngularUnit unit)
        {
            return unit switch
            {
                AngularUnit.Grads => AngleUnit.Gradian,
                AngularUnit.Radians => AngleUnit.Radian,
                _ => AngleUnit.Degree,
            };
        }

        /// <summary>
        /// Converts a given angle from one unit to another 
        /// </summary>
        /// <param name="sourceUnit">The angular unit to convert from</param>
        /// <param name="sourceValue">The value of the angle in the source unit</param>
        /// <param name="destinationUnit">The angular unit to convert to</param>
        /// <param name="destinationValue">The value of the converted angle</param>
        public static void ConvertAngle(AngularUnit sourceUnit, double sourceValue, AngularUnit destinationUnit, out double destinationValue)
        {
            var angle = Angle.From(sourceValue, sourceUnit.GetAsUnit());
            destinationValue = angle.As(destinationUnit.GetAsUnit());
        }

        public static void ConvertAngle(AngularUnit sourceUnit, object sourceValue, AngularUnit destinationUnit, out object destinationValue)
        {
            double numericalSourceValue;
            var sourceString = sourceValue as string;
            if (sourceUnit == AngularUnit.DegMinSec)
            {
                numericalSourceValue = ExtractAngleFromDegMinSecString(sourceString);
            }
            else if (sourceString != null)
            {
                numericalSourceValue = double.Parse(sourceString);
            }
            else
            {
                numericalSourceValue = (double)sourceValue;
            }


            if (destinationUnit == AngularUnit.DegMinSec)
            {
                ConvertAngle(sourceUnit, numericalSourceValue, AngularUnit.Degrees, out var degreesValue);
                destinationValue = FormatDegMinSec(degreesValue, "{0:F0} {1:F0} {2:F0}");
            }
            else
            {
                ConvertAngle(sourceUnit, numericalSourceValue, destinationUnit, out var numericalDestinationValue);
                destinationValue = numericalDestinationValue;
            }
        }

        public static void ConvertAngle(AngularUnit sourceUnit, object sourceValue, AngularUnit destinationUnit, out string destinationValue)
        {
            ConvertAngle(sourceUnit, sourceValue, destinationUnit, out object referenceDestinationValue);
            destinationValue = destinationUnit != AngularUnit.DegMinSec? ((double)referenceDestinationValue).ToString(CultureInfo.CurrentCulture) : (string)referenceDestinationValue;
        }

        public static HPS.SegmentKey GetMarkupSegmentFromShellKey(HPS.Key shellkey)
        {
            if (!shellkey.HasOwner())
                return null;

            var segKey = shellkey.Owner();
            if (!segKey.HasOwner())
                return null;

            segKey = segKey.Owner();
            if (segKey.ShowUserData(IntPtr.Zero, out var segUserData) && segUserData.SequenceEqual(MarkupSignature))
                return segKey;

            return null;
        }
    }
}
