/*
 * Reads legacy markups, coordinate systems, user views and a 3D preview from XML elements and
 * files, and turns them into the application's data and model objects. Each public Import entry
 * point takes an element and an XmlNamespaceManager that must map the "sf" prefix used by every
 * XPath query. It then chooses a case from a type attribute (TYPE, LTYPE, STYPE, NTYPE, PTYPE,
 * CTYPE or DTYPE) and calls a private Transfer method that fills a data object, which is wrapped
 * in a model, initialized and added to the matching markups collection. The Transfer methods share
 * small parsers for points, planes, colors, fonts and units, and return null for data they judge
 * empty (mostly anchor points at the origin) so callers skip it. A static constructor reads the
 * screen's logical pixels per inch once for converting legacy 3D font sizes, and the class also
 * holds the constant file and key names of the archive format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using HPS;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.PInvoke;
using SpinFire.Graphics.Controls;
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Serialization;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.IO.Data.Sectioning;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.ExtendedHPS;
using SpinFire.Visualize.Utilities;
using Axis = SpinFire.IO.Data.Primitives.Axis;
using Color = System.Windows.Media.Color;
using Point = HPS.Point;
using Plane = HPS.Plane;
using Vector = HPS.Vector;
using Window = HPS.Window;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Represents the pellenix importers and exporters utilities.
    /// </summary>
    public static partial class PellenixImportExportUtilities
    {
        #region File Headers

        /// <summary>
        /// Suffix of the archive extension; the two shattered-assembly extension properties below
        /// append it, so both of them end in this value.
        /// </summary>
        public const string Pellenix3DFileExtension = ".ACT3D";

        // New keys - faster and easer to parse
        public const string BackgroundString = "Background";
        /// <summary>
        /// These keys are plain strings whose text is part of the stored format, so any reader and
        /// writer of the same files must use identical values; changing one makes previously stored
        /// keys unmatched.
        /// </summary>
        public const string GradientBackgroundEnabledString = "GradientBackgroundEnabled";
        public const string IsPartiallyLoadedString = "IsPartiallyLoaded";
        public const string IsShatteredAssembly = "IsShatteredAssembly";

        //Before we stores in our file format a section for the 2D and 3D documents,
        //then a section for the meta data for each of the documents. So if we had two
        //documents in the file, one being 2D and one being 3D, we would have these sections:
        //
        //<Documents>
        //   <Document Type="2D">         <-- the 2D type element
        //   ...                          <-- the meta data for the 2D document
        //   </Document>
        //   <Document Type="3D">         <-- the 3D type element
        //   ...                          <-- the meta data for the 3D document
        //   </Document>
        //</Documents>
        //
        //Along with that, we also stored the ordering of the documents with an element, like:
        //
        //<WindowOrder>
        //   <Document Type="2D" />       <-- the 2D element
        //   <Document Type="3D" />       <-- the 3D element
        //</WindowOrder>

        public const string Document2D                           = "2D";
        public const string Document3D                           = "3D";                                  //type of the document: 2D or 3D
        /// <summary>
        /// Element and attribute names for the per-document sections sketched above:
        /// DocumentsString wraps each DocumentString entry, and ModelTypeString is the "Type"
        /// attribute whose value is Document2D or Document3D.
        /// </summary>
        public const string DocumentString                       = "Document";
        public const string DocumentsString                      = "Documents";                           //this element contains all documents
        public const string File2DHSFDocumentName                = "Model.hsf";                           //HSF file name for 2D drawings
        public const string File3DPRCDocumentName                = "Model.prc";                           //3D PRC file name
        public const string File2DDrawingsXMLName                = "Drawings.xml";                        //drawing XML file name
        public const string File3DModelsXMLName                  = "Models.xml";
        public const string File3DCoordinateSystemsXMLName       = "CoordinateSystems.xml";               //coordinate systems for 3D file
        public const string File3DDocumentsXMLName               = "Documents.xml";
        public const string SubassembliesXMLName                 = "Subassemblies.xml";                   //assembly hierarchy
        public const string File3DModelComparesXMLName           = "ModelCompares.xml";
        public const string File3DDraftAngleAnalysisXMLName      = "DraftAngleAnalysis.xml";              //draft angle analyses for 3D file
        public const string File3DWallThicknessAnalysisXMLName   = "WallThicknessAnalysis.xml";           //wall thickness analyses for 3D file
        public const string File3DCurvatureAnalysisXMLName       = "CurvatureAnalysis.xml";               //curvature analyses for 3D file
        public const string File3DMeasurementsXMLName            = "Measurements.xml";                    //measurement tags for 3D file
        public const string File3DNotesXMLName                   = "Notes.xml";                           //note tags for 3D file
        public const string File3DStampsXMLName                  = "Stamps.xml";                          //stamp tags for 3D file
        public const string File3DShapesXMLName                  = "Shapes.xml";                          //shape tags for 3D file
        public const string File3DSectionProfilesXMLName         = "SectionProfiles.xml";                 //section profile tags for 3D file
        public const string File3DSFPropertiesXMLName            = "properties.xml";                      //CAD agent properties
        public const string File3DSFCatalogXMLName               = "sf_catalog.xml";                      //CAD agent catalog data
        public const string File3DUserViewGeostateExtension      = ".geostate";                           //geostate extension to view geostate
        public const string File3DUserViewsXMLName               = "UserViews.xml";                       //user view for 3D file
        public const string FileGraphics3DViewsXMLName           = "Graphics3DViews.xml";                 //graphics3d views
        public const string FileModelItemMaterialsXMLName        = "ModelItemMaterials.xml";              //model item materials
        public const string FileExternalMetadataXMLName          = "ExternalMetadata.xml";                //external metadata
        public const string ImageFolder                          = "Images";                              //name of the folder that holds the images
        public const string ModelTypeString                      = "Type";
        public const string NameString                           = "Name";
        public const string Preview3DFileName                    = "Preview3D.hsf";                       //hsf file that holds the 3D Model saved with the document
        public const string Preview3DGradientEnabled             = "Preview3DGradientEnabled";
        public const string Preview3DBackground                  = "Preview3DBackground";
        public const string ThumbnailFileName                    = "Thumb.png";                           //file name of the thumbnail image of the document

        // New compression attribute - faster and easer to parse
        public const string BRepCompressionString                = "BRepCompression";
        public const string BRepIncludeString                    = "IncludeBRep";
        public const string HiddenObjectsEnabledString           = "HiddenObjectsEnabled";
        public const string CompressTessellationString           = "TessellationCompression";
        public const string SavePreview3DString                  = "SavePreview3D";
        public const string IsExplorerVisible                    = "IsExplorerVisible";
        public const string ExplorerWidth                        = "ExplorerWidth";
        public const string AnimateTransitions                   = "AnimateTransitions";

        /// <summary>
        /// Lower-case extensions matching the endings of File3DPRCDocumentName and
        /// File2DHSFDocumentName.
        /// </summary>
        public const string PRCExtension                         = ".prc";
        public const string HSFExtension                         = ".hsf";
        #endregion

        // 45 degrees in radians
        private const double DefaultFieldOfView = 0.7853981633974483;

        // GetDeviceCaps index for the logical pixels per inch along the screen height
        private const int LogPixelsY = 90;

        /// <summary>
        /// Written in the expanded "{namespace}" form so that concatenating a local name yields an
        /// XName directly, as the ORIENTATION lookups in TransferBoundingBoxData do; those
        /// Descendants calls do not go through the XmlNamespaceManager.
        /// </summary>
        private const string SpinFireXmlNamespace = "{http://www.pellenix.com/namespaces/SpinFire}";

        /// <summary>
        /// Set once by the static constructor and used as the divisor in ParseLegacy3DFont when
        /// turning a stored pixel size into points.
        /// </summary>
        private static readonly int LogicalPixelsPerInch;

        /// <summary>
        /// Built from the application resource "Shattered", upper-cased and wrapped with dots; if
        /// that resource held "Shattered" the result would be ".SHATTERED.ACT3D". This needs a
        /// current Application and the resource to exist.
        /// </summary>
        public static string PellenixShatteredAssemblyMainFileExtension =>
            $".{Application.Current.TryFindResource("Shattered").ToString().ToUpper()}{Pellenix3DFileExtension}";

        /// <summary>
        /// When there is no current Application the null-conditional chain yields null and the
        /// fallback "PART" is used, giving ".PART.ACT3D"; otherwise the "Part" resource is
        /// upper-cased the same way as the main-file extension.
        /// </summary>
        public static string PellenixShatteredAssemblyPartFileExtension =>
            $".{Application.Current?.TryFindResource("Part").ToString().ToUpper() ?? "PART"}{Pellenix3DFileExtension}";

        #region Import Methods

        //helper function to convert Pellenix generated time strings into a DateTime object
        private static DateTime ConvertPellenixDateTimeStringToDateTime(string createdString)
        {
            // The expected text is a three-letter English day name, a two-digit month, an unpadded
            // day, a 24-hour time and a four-digit year, separated by single spaces; the invariant
            // culture fixes the day names. Any other layout throws FormatException, and no caller
            // here catches it, so one bad time string aborts the import of that element.
            return DateTime.ParseExact(createdString, "ddd MM d HH:mm:ss yyyy", CultureInfo.InvariantCulture);
        }

        //parse 3D markup data
        private static void Populate3DMarkupData(XElement markupElement, XmlNamespaceManager namespaceManager, MarkupData markupData)
        {
            //determine if the markup should always be displayed on top
            XAttribute stayFrontAtt = markupElement.Attribute("STAYFRONT");
            // STAYFRONT and LOCKPOSITION are optional and leave the flags untouched when absent.
            // Convert.ToBoolean accepts "True" or "False" in any case and throws for other text
            // such as "1".
            if (stayFrontAtt != null)
            {
                markupData.StayOnTop = Convert.ToBoolean(stayFrontAtt.Value);
            }

            XAttribute lockPositionAtt = markupElement.Attribute("LOCKPOSITION");
            if (lockPositionAtt != null)
            {
                markupData.LockPosition = Convert.ToBoolean(lockPositionAtt.Value);
            }

            //determine the font for text elements
            XElement fontElement = markupElement.XPathSelectElements("sf:FONT", namespaceManager).FirstOrDefault();
            // A FONT child marks a markup that shows text: only then are the note font, both note
            // colors and DrawInNonUserView set; without it they keep whatever the data object
            // already held.
            if (fontElement != null)
            {
                markupData.NoteFont = ParseLegacy3DFont(fontElement);

                markupData.DrawInNonUserView = true;

                //determine the background color for text elements
                markupData.NoteBackgroundColor = ParseABGRColor(markupElement.XPathSelectElements("sf:COLOR", namespaceManager).FirstOrDefault(), markupElement.Attribute("TRANSPARENCY").Value);
                // The text color comes from the FONT element itself; no alpha string is passed, so
                // it is fully opaque.
                markupData.NoteColor = ParseABGRColor(fontElement);
            }

            //get the creator name of the design markup
            XElement createSFElement = markupElement.XPathSelectElements("sf:CREATOR", namespaceManager).FirstOrDefault();
            if (createSFElement != null)
            {
                markupData.Creator = createSFElement.Value;
            }

            //get the creation time of the markup
            XElement createTimeSFElement = markupElement.XPathSelectElements("sf:CREATION_TIME", namespaceManager).FirstOrDefault();
            if (createTimeSFElement != null)
            {
                string creationTimeString = createTimeSFElement.Value;
                markupData.CreationTime = ConvertPellenixDateTimeStringToDateTime(creationTimeString);
            }

            //get the changer of the design markup
            XElement changerSFElement = markupElement.XPathSelectElements("sf:CHANGER", namespaceManager).FirstOrDefault();
            if (changerSFElement != null)
            {
                markupData.LastModifier = changerSFElement.Value;
            }

            //get the last modified time of the markup
            XElement lastModifiedTimeSFElement = markupElement.XPathSelectElements("sf:LASTMODIFIED", namespaceManager).FirstOrDefault();
            if (lastModifiedTimeSFElement != null)
            {
                string lastModifiedTimeString = lastModifiedTimeSFElement.Value;
                markupData.LastModified = ConvertPellenixDateTimeStringToDateTime(lastModifiedTimeString);
            }

            // Shared tail with Transfer3DMarkupData: pen colors, comment text, hyperlink,
            // description and the VISIBLE flag, which must be present on every element passed in.
            Transfer3DMarkupDimensionData(markupElement, namespaceManager, markupData);
        }

        private static void Transfer3DMarkupData(XElement element, XmlNamespaceManager namespaceManager, MarkupData data)
        {
            // The 2D legacy path does not read STAYFRONT or LOCKPOSITION; these markups are fixed
            // to draw on top and to stay movable.
            data.StayOnTop = true;
            data.LockPosition = false;

            // Once a MODIFIED or CREATE child exists, both its TIME and BY attributes are
            // required; TIME goes through the same strict date parser as the 3D path.
            var modifiedElement = element.XPathSelectElements("sf:MODIFIED", namespaceManager).FirstOrDefault();

            if (modifiedElement != null)
            {
                data.LastModified = ConvertPellenixDateTimeStringToDateTime(modifiedElement.Attribute("TIME").Value);
                data.LastModifier = modifiedElement.Attribute("BY").Value;
            }

            var createElement = element.XPathSelectElements("sf:CREATE", namespaceManager).FirstOrDefault();

            if (createElement != null)
            {
                data.CreationTime = ConvertPellenixDateTimeStringToDateTime(createElement.Attribute("TIME").Value);
                data.Creator = createElement.Attribute("BY").Value;
            }

            Transfer3DMarkupDimensionData(element, namespaceManager, data);
        }

        private static void TransferLine2DShapeData(XElement element, XmlNamespaceManager namespaceManager, Line2DData data)
        {
            // Common markup fields first, so that lines, polylines, closed polylines and curves
            // all carry creator, times, pen colors and visibility before their own fields are
            // added.
            Transfer3DMarkupData(element, namespaceManager, data);

            // points
            XElement pointsSFElement = element.XPathSelectElement("sf:POINTS", namespaceManager);

            if (pointsSFElement != null)
            {
                // Each PT child becomes one point in document order; ParseDocumentVertex negates
                // y, so a PT of "10 20" becomes (10, -20, 0).
                data.Points = pointsSFElement.XPathSelectElements("sf:PT", namespaceManager).Select(ParseDocumentVertex).ToArray();
            }

            // pen
            XElement penSFElement = element.XPathSelectElement("sf:PEN", namespaceManager);

            if (penSFElement != null)
            {
                XAttribute widthSFAtt = penSFElement.Attribute("WIDTH");
                if (widthSFAtt != null)
                {
                    // Optional pen width, parsed with the invariant culture so "1.5" reads the
                    // same whatever the user's locale; without WIDTH the data keeps its default
                    // width.
                    data.Width = float.Parse(widthSFAtt.Value, CultureInfo.InvariantCulture);
                }

                // The pen color overrides the ArrowColor/LineColor pair that Transfer3DMarkupData
                // already derived from the same PEN element, storing it as the line's own
                // PenColor.
                data.PenColor = ParseLegacyColor(penSFElement);
            }

            // Marked loaded only after every field is filled, so a model built from this data sees
            // the complete set.
            data.IsLoaded = true;
        }

        private static void TransferPolyline2DShapeData(XElement element, XmlNamespaceManager namespaceManager, Polyline2DData data)
        {
            TransferLine2DShapeData(element, namespaceManager, data);

            // STARTCAP and ENDCAP are optional children whose TYPE attribute is matched to
            // CapStyle case-insensitively; a missing child, a missing attribute or an unknown name
            // leaves the cap at the data object's default.
            if (ParseEnumAttribute(namespaceManager, element,
                "sf:STARTCAP", "TYPE", out CapStyle capStyle))
            {
                data.StartCap = capStyle;
            }

            if (ParseEnumAttribute(namespaceManager, element,
                "sf:ENDCAP", "TYPE", out capStyle))
            {
                data.EndCap = capStyle;
            }
        }

        private static void TransferClosedPolyline2DShapeData(XElement element, XmlNamespaceManager namespaceManager, ClosedPolyline2DData data)
        {
            // Closed polylines share the line fields but read no caps; instead an optional BRUSH
            // child gives the fill color.
            TransferLine2DShapeData(element, namespaceManager, data);

            // brush
            XElement brushElement = element.XPathSelectElement("sf:BRUSH", namespaceManager);

            if (brushElement != null)
            {
                data.BrushColor = ParseLegacyColor(brushElement);
            }
        }

        private static void Transfer3DMarkupDimensionData(XElement element, XmlNamespaceManager namespaceManager, MarkupData data)
        {
            // With a PEN child, arrow and line share the pen's color; without one the arrow
            // defaults to opaque red and the line to opaque white.
            XElement penSFElement = element.XPathSelectElements("sf:PEN", namespaceManager).FirstOrDefault();
            if (penSFElement != null)
            {
                data.ArrowColor = ParseLegacyColor(penSFElement);
                data.LineColor = data.ArrowColor;
            }
            else
            {
                data.ArrowColor = Color.FromArgb(255, 255, 0, 0);
                data.LineColor = Color.FromArgb(255, 255, 255, 255);
            }

            // Free comment text comes from XTEXT, while the one-line description comes from XLINE
            // further down; both are optional.
            XElement textSFElement = element.XPathSelectElements("sf:XTEXT", namespaceManager).FirstOrDefault();
            if (textSFElement != null)
            {
                data.Comments = textSFElement.Value;
            }

            // An "A" child carries the hyperlink in its HREF attribute, which is required once the
            // child exists.
            XElement hyperlinkSFElement = element.XPathSelectElements("sf:A", namespaceManager).FirstOrDefault();
            if (hyperlinkSFElement != null)
            {
                data.Hyperlink = hyperlinkSFElement.Attribute("HREF").Value;
            }

            XElement descriptionSFElement = element.XPathSelectElements("sf:XLINE", namespaceManager).FirstOrDefault();
            if (descriptionSFElement != null)
            {
                data.Description = descriptionSFElement.Value;
            }

            //set the visible flag
            data.IsVisible = Convert.ToBoolean(element.Attribute("VISIBLE").Value);
        }

        private static void TransferDimensionData(XElement element, XmlNamespaceManager namespaceManager, DimensionData data, Graphics3DModel graphics3DModel = null)
        {
            XElement frameSFElement = element.XPathSelectElements("sf:REF_FRAME", namespaceManager).FirstOrDefault();
            // The relative coordinate system is resolved only when a 3D model is passed, so the 2D
            // path never sets it. The REF_FRAME ID is compared with coordinate system names, and
            // ImportLegacyCoordinateSystem3D names each system from its ID attribute, so a system
            // can only be found if it is already in CoordinateSystemModels when the dimension is
            // read. No match leaves RelativeCoordinateSystem unset.
            if (frameSFElement != null && graphics3DModel != null)
            {
                CoordinateSystemModel coordinateSystem = graphics3DModel.CoordinateSystemModels.FirstOrDefault(cs => cs.Name.Equals(frameSFElement.Attribute("ID")?.Value));

                if (coordinateSystem != null)
                {
                    data.RelativeCoordinateSystem = coordinateSystem.GUID.ToString();
                }
            }
        }

        private static void Transfer2DDimensionData(XElement element, XmlNamespaceManager namespaceManager, DimensionData data)
        {
            // Called without a 3D model, so no coordinate-system lookup happens for 2D dimensions.
            TransferDimensionData(element, namespaceManager, data);

            XElement textSFElement = element.XPathSelectElements("sf:TEXT", namespaceManager).FirstOrDefault();
            if (textSFElement != null)
            {

                // On the 2D path the format settings live on the TEXT child as DECIMALPLACES and
                // SHOWUNITS; both are required once TEXT exists, e.g. "3" gives three decimals.
                // Without TEXT both keep their defaults.
                data.DecimalPlaces = Convert.ToInt16(textSFElement.Attribute("DECIMALPLACES").Value);
                data.DisplayUnits = Convert.ToBoolean(textSFElement.Attribute("SHOWUNITS").Value);
            }
        }

        private static void Transfer3DDimensionData(XElement element, XmlNamespaceManager namespaceManager, DimensionData data, Graphics3DModel graphics3DModel)
        {
            TransferDimensionData(element, namespaceManager, data, graphics3DModel);

            // On the 3D path the same settings sit on the markup element itself under the
            // different names DECIMALS and SHOWUNIT, and both are required.
            data.DecimalPlaces = Convert.ToInt16(element.Attribute("DECIMALS").Value);
            data.DisplayUnits = Convert.ToBoolean(element.Attribute("SHOWUNIT").Value);
        }

        /// <summary>
        /// Transfers the two points data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <param name="distanceType">Type of the distance.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        private static void TransferTwoPointsData(XElement element, XmlNamespaceManager namespaceManager,
            in Point3D point1, in Point3D point2, DistanceType distanceType, float offset, MarkupData data)
        {
            // Stays 0 when there is no TEXT child or no OFFSET attribute, which places the text
            // exactly at the offset midpoint.
            float textOffset = 0f;

            XElement textSFElement = element.XPathSelectElements("sf:TEXT", namespaceManager)
                .FirstOrDefault();

            if (textSFElement != null)
            {
                if (textSFElement.Attribute("OFFSET") != null)
                {
                    textOffset = float.Parse(textSFElement.Attribute("OFFSET").Value, CultureInfo.InvariantCulture.NumberFormat);
                }

                // A TEXT child turns on text display: drawn in non-user views, on a transparent
                // background, with color and transparency from the TEXT element's COLOR and
                // TRANSPARENCY attributes.
                data.DrawInNonUserView = true;
                data.NoteBackgroundColor = Colors.Transparent;
                data.NoteColor = ParseLegacyColor(textSFElement);
                // The TEXT size is treated as millimetres and scaled to points only when the
                // markup's TYPE parses, case-insensitively, as MeasurementMarkup; TYPE must be
                // present and name a LegacyMarkupTypes member, otherwise Enum.Parse throws.
                data.NoteFont = ParseLegacy2DFont(textSFElement,
                    Enum.Parse(typeof(LegacyMarkupTypes), element.Attribute("TYPE").Value, true)
                        .Equals(LegacyMarkupTypes.MeasurementMarkup)).FontData;
            }

            // The insert point is set even without a TEXT child, in which case it is the midpoint
            // moved only by the perpendicular offset.
            data.InsertPoint = GetMidPoint(point1, point2, distanceType, offset, textOffset);
        }

        /// <summary>
        /// The text position of a two-point dimension: the midpoint of the measured points, moved off the measured
        /// direction by the offset (within the XY plane, where legacy 2D drawings lie) and along it by the text offset.
        /// </summary>
        private static Point3D GetMidPoint(in Point3D point1, in Point3D point2, DistanceType distanceType, float offset, float textOffset)
        {
            // For the axis types the direction is the fixed unit axis, whatever the two points
            // are; only a direct distance uses the vector between them.
            Vector3D direction = distanceType switch
            {
                DistanceType.AlongX => Vector3D.UnitX,
                DistanceType.AlongY => Vector3D.UnitY,
                DistanceType.AlongZ => Vector3D.UnitZ,
                _ => point2 - point1
            };
            // Coincident points give a zero vector, which cannot be normalized, so the direction
            // falls back to X.
            direction = direction.Length() > 0 ? direction.Normalize() : Vector3D.UnitX;

            // The side direction is the measured one turned a quarter turn in the XY plane; a measure along Z
            // is moved along Y.
            Vector3D side = new Vector3D(-direction.Y, direction.X, 0);
            // The same fallback also covers a direct measurement parallel to Z, e.g. from (0, 0,
            // 0) to (0, 0, 5), whose quarter-turned vector is zero as well.
            side = side.Length() > 0 ? side.Normalize() : Vector3D.UnitY;

            var midPoint = new Point3D((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2, (point1.Z + point2.Z) / 2);
            // Worked example: points (0, 0, 0) and (4, 0, 0), Direct, offset 2, text offset 1 give
            // direction (1, 0, 0), side (0, 1, 0), midpoint (2, 0, 0) and result (3, 2, 0).
            return midPoint + side * offset + direction * textOffset;
        }

        private static VertexToVertexData TransferDistanceDimensionData(XElement element, XmlNamespaceManager namespaceManager)
        {
            VertexToVertexData dimensionData = new VertexToVertexData();

            // Descendants flattens every point under POINTS into one list; the first two are the
            // anchors, and fewer than two points throws ArgumentOutOfRangeException.
            List<XElement> pointsSFElement = element.XPathSelectElements("sf:POINTS", namespaceManager).Descendants().ToList();
            dimensionData.AnchorPoint1 = ParseDocumentVertex(pointsSFElement[0]);
            dimensionData.AnchorPoint2 = ParseDocumentVertex(pointsSFElement[1]);

            // The markup is dropped only when both anchors are at the origin; ParseDocumentVertex
            // also returns the origin for a missing or empty point, so a markup with neither point
            // readable is never imported.
            Point3D point = dimensionData.AnchorPoint1;
            if (point.Equals(Point3D.Origin))
            {
                point = dimensionData.AnchorPoint2;
                if (point.Equals(Point3D.Origin))
                {
                    return null;
                }
            }

            // The lower-case LTYPE names match the cases that ImportLegacyMeasurementMarkup routes
            // here; any other value would leave DistanceType at its default.
            switch (element.Attribute("LTYPE").Value)
            {
                case "distance":
                    dimensionData.DistanceType = DistanceType.Direct;

                    break;
                case "distanceX":
                    dimensionData.DistanceType = DistanceType.AlongX;

                    break;
                case "distanceY":
                    dimensionData.DistanceType = DistanceType.AlongY;

                    break;
                case "distanceZ":
                    dimensionData.DistanceType = DistanceType.AlongZ;

                    break;
            }

            // set the distance offset value
            XElement layoutSFElement = element.XPathSelectElements("sf:LAYOUT", namespaceManager).FirstOrDefault();

            // 2D files store no insert position, so the LAYOUT HEIGHT becomes the perpendicular
            // offset that GetMidPoint applies; without LAYOUT the text sits on the measured line.
            float offset = 0f;

            // with 2D we don't have insert position at all, so we have to set offset for correct
            // distance text placement
            if (layoutSFElement != null)
            {
                offset = float.Parse(
                    layoutSFElement.Attribute("HEIGHT").Value,
                    CultureInfo.InvariantCulture.NumberFormat);
            }

            var anchorPo1 = dimensionData.AnchorPoint1;
            var anchorPoint2 = dimensionData.AnchorPoint2;
            // Runs first so the insert point and note text settings are in place; the calls that
            // follow set markup metadata and number format, and none of them touch the insert
            // point.
            TransferTwoPointsData(element, namespaceManager, anchorPo1, anchorPoint2, dimensionData.DistanceType, offset, dimensionData);

            Transfer3DMarkupData(element, namespaceManager, dimensionData);
            Transfer2DDimensionData(element, namespaceManager, dimensionData);
            // 2D files store the unit as a numeric code, so ParseLengthUnit is used here rather
            // than the symbol-based Parse3DLengthUnit.
            dimensionData.LengthUnit = ParseLengthUnit(element.Attribute("UNITS").Value);

            dimensionData.IsLoaded = true;
            return dimensionData;
        }

        private static DimensionData TransferDistanceCoordinateData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            // A single-point coordinate markup is stored as arc-center data: the picked point from
            // POINT becomes ArcCenter and POSITION becomes the text position.
            ArcCenterCoordinatesData dimensionData = new ArcCenterCoordinatesData();

            dimensionData.ArcCenter = ParsePoint3D(element.XPathSelectElements("sf:POINT", namespaceManager)
                .FirstOrDefault());
            dimensionData.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager)
                .FirstOrDefault());

            //bad data, don't import it
            if (dimensionData.ArcCenter.Equals(Point3D.Origin))
            {
                return null;
            }

            // The metadata read comes before the number format, and both before the unit, so all
            // three are in place when IsLoaded is set.
            Populate3DMarkupData(element, namespaceManager, dimensionData);
            Transfer3DDimensionData(element, namespaceManager, dimensionData, graphics3DModel);
            
            dimensionData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            dimensionData.IsLoaded = true;

            return dimensionData;
        }

        private static ArcDimensionData TransferArcCoordinateData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            // Missing POINT1, POINT2 or POINT3 elements come back as the origin and take part in
            // the circle fit as such.
            Point3D vertex1 = ParsePoint3D(element.XPathSelectElements("sf:POINT1", namespaceManager).FirstOrDefault());
            Point3D vertex2 = ParsePoint3D(element.XPathSelectElements("sf:POINT2", namespaceManager).FirstOrDefault());
            Point3D vertex3 = ParsePoint3D(element.XPathSelectElements("sf:POINT3", namespaceManager).FirstOrDefault());
            Point3D[] points = { vertex1, vertex2, vertex3 };

            // points need to be valid to perform calculation, ignore if it's not
            if (
                !CircularGeometry.CircleCenterAndRadiusByThreePoints(in vertex1,
                    in vertex2, in vertex3,
                    out CircularGeometry geometry))
            {
                return null;
            }

            // CTYPE is compared after lower-casing, so "Circle" and "circle" both count as a full
            // circle; any other value, such as "Arc", is treated as an arc.
            bool isCircle = element.Attribute("CTYPE").Value.ToLower() == "circle";

            double arcLength;

            // An arc's length runs from the first to the third point around the fitted center and
            // normal; a full circle uses the circumference, e.g. radius 2 gives about 12.566.
            if (!isCircle)
            {
                Point3D center = geometry.Center;
                Vector3D normal = geometry.Normal;
                arcLength = ArcGeometry.CalculateCircularArcLength(
                    in vertex1, in vertex3, in center,
                    in normal, geometry.Radius);
            }
            else
            {
                arcLength = geometry.Circumference();
            }

            CircularArcData centerCoordinatesData = null;
            ArcMeasurementType? measurementType = null;

            // DTYPE is lower-cased before matching; an unrecognized value leaves measurementType
            // empty, and the method then returns null below.
            switch (element.Attribute("DTYPE").Value.ToLower())
            {
                case "diameter":
                    measurementType = ArcMeasurementType.Diameter;

                    break;
                case "radius":
                    measurementType = ArcMeasurementType.Radius;

                    break;
                case "arclength":
                    measurementType = ArcMeasurementType.ArcLength;

                    break;
            }

            if (measurementType.HasValue)
            {
                // Every arc or circle imported from this path shows its center point coordinates.
                centerCoordinatesData = new CircularArcData
                {
                    MeasurementType = measurementType.Value,
                    Center = geometry.Center,
                    Radius = geometry.Radius,
                    Points = points,
                    ArcLength = arcLength,
                    ShowCenterPointCoordinates = true
                };
            }

            if (centerCoordinatesData == null)
            {
                return null;
            }

            Populate3DMarkupData(element, namespaceManager, centerCoordinatesData);
            Transfer3DDimensionData(element, namespaceManager, centerCoordinatesData, graphics3DModel);

            //don't understand why there seems to be two positions (different for text in the markup panel vs. there on the shape),
            //using insert point seems to work, with position we have 2D and 3D text in different trees
            centerCoordinatesData.InsertPoint = ParsePoint3D(
                element.XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());

            centerCoordinatesData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            // The arc itself is drawn only for arcs; a full circle's data has ShowArc false.
            centerCoordinatesData.ShowArc = !isCircle;
            centerCoordinatesData.IsLoaded = true;

            return centerCoordinatesData;
        }

        private static VertexToVertexData TransferDistanceCoordinateFromVertexData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            VertexToVertexData dimensionData = new VertexToVertexData();

            // FIRST and SECOND are 3D points, so no y flip applies here, unlike the 2D distance
            // path.
            dimensionData.AnchorPoint1 = ParsePoint3D(element.XPathSelectElements("sf:FIRST", namespaceManager).FirstOrDefault());
            dimensionData.AnchorPoint2 = ParsePoint3D(element.XPathSelectElements("sf:SECOND", namespaceManager).FirstOrDefault());
            dimensionData.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());

            // Dropped only when both anchors are at the origin; a single anchor at the origin is
            // allowed.
            if (dimensionData.AnchorPoint1.Equals(Point3D.Origin))
            {
                if (dimensionData.AnchorPoint2.Equals(Point3D.Origin))
                {
                    return null;
                }
            }

            // DTYPE is matched case-sensitively against "NORMAL" and the mixed-case axis names,
            // unlike the lower-case LTYPE names of the 2D distance markup; any other value leaves
            // the default distance type.
            switch (element.Attribute("DTYPE").Value)
            {
                case "NORMAL":
                    dimensionData.DistanceType = DistanceType.Direct;
                    break;
                case "AlongX":
                    dimensionData.DistanceType = DistanceType.AlongX;
                    break;
                case "AlongY":
                    dimensionData.DistanceType = DistanceType.AlongY;
                    break;
                case "AlongZ":
                    dimensionData.DistanceType = DistanceType.AlongZ;
                    break;
            }

            Populate3DMarkupData(element, namespaceManager, dimensionData);
            Transfer3DDimensionData(element, namespaceManager, dimensionData, graphics3DModel);

            dimensionData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            dimensionData.IsLoaded = true;

            return dimensionData;
        }

        private static TwoVerticesDraftAngleData TransferDraftAngleFromTwoVerticesData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            TwoVerticesDraftAngleData dimensionData = new TwoVerticesDraftAngleData();

            dimensionData.FirstPoint = ParsePoint3D(element.
                XPathSelectElements("sf:FIRST", namespaceManager).FirstOrDefault());
            dimensionData.MiddlePoint = ParsePoint3D(element.
                XPathSelectElements("sf:SECOND", namespaceManager).FirstOrDefault());
            dimensionData.InsertPoint = ParsePoint3D(element.
                XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());

            // A leading minus marks a flipped axis: "-Y" gives FlipAxis true with AxisDirection Y,
            // while "Z" gives Z unflipped. Replace strips every minus sign, and letters other than
            // X, Y or Z leave AxisDirection at its default.
            string direction = element.Attribute("DIRECTION").Value;
            if (direction.StartsWith("-"))
            {
                dimensionData.FlipAxis = true;
                direction = direction.Replace("-", string.Empty);
            }

            switch (direction)
            {
                case "X":
                    dimensionData.AxisDirection = Axis.XAxis;
                    break;
                case "Y":
                    dimensionData.AxisDirection = Axis.YAxis;
                    break;
                case "Z":
                    dimensionData.AxisDirection = Axis.ZAxis;
                    break;
            }

            // Stricter than the other point checks: the markup is dropped if either point is at
            // the origin, not only if both are.
            if (dimensionData.FirstPoint.Equals(Point3D.Origin) || dimensionData.MiddlePoint.Equals(Point3D.Origin))
            {
                return null;
            }

            Populate3DMarkupData(element, namespaceManager, dimensionData);
            Transfer3DDimensionData(element, namespaceManager, dimensionData, graphics3DModel);
            
            // ATYPE holds unit names such as "Degrees", so the name-based ParseAngularUnit3D is
            // used instead of the numeric 2D parser.
            dimensionData.AngularUnit = ParseAngularUnit3D(element.Attribute("ATYPE").Value);
            dimensionData.IsLoaded = true;

            return dimensionData;
        }

        private static ThreeVerticesAngleData TransferDraftAngleFromThreeVerticesData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            ThreeVerticesAngleData dimensionData = new ThreeVerticesAngleData();

            dimensionData.FirstPoint = ParsePoint3D(element.
                XPathSelectElements("sf:FIRST", namespaceManager).FirstOrDefault());
            // The middle point of the three comes from the VERTEX child, while FIRST and SECOND
            // supply the two outer points.
            dimensionData.SecondPoint = ParsePoint3D(element.
                XPathSelectElements("sf:VERTEX", namespaceManager).FirstOrDefault());
            dimensionData.ThirdPoint = ParsePoint3D(element.
                XPathSelectElements("sf:SECOND", namespaceManager).FirstOrDefault());
            dimensionData.InsertPoint = ParsePoint3D(element.
                XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());

            // The nested checks drop the markup only when all three points are at the origin.
            if (dimensionData.FirstPoint.Equals(Point3D.Origin))
            {
                if (dimensionData.SecondPoint.Equals(Point3D.Origin))
                {
                    if (dimensionData.ThirdPoint.Equals(Point3D.Origin))
                    {
                        return null;
                    }
                }
            }

            Populate3DMarkupData(element, namespaceManager, dimensionData);
            Transfer3DDimensionData(element, namespaceManager, dimensionData, graphics3DModel);
            
            dimensionData.AngularUnit = ParseAngularUnit3D(element.Attribute("ATYPE").Value);
            dimensionData.IsLoaded = true;

            return dimensionData;
        }

        /// <summary>
        /// Tranfers the sum of connected edges data from the given xml element.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="namespaceManager"></param>
        /// <returns></returns>
        private static SumOfConnectedEdgesData TransferSumOfConnectedEdgesData(XElement element,
            XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            // Edge points are read in document order from every descendant of EDGEPOINTS, and
            // their summed length is computed before the emptiness check below.
            var edgesPoints = element.XPathSelectElements("sf:EDGEPOINTS", namespaceManager)
                .Descendants().Select(ParsePoint3D).ToList();

            var sfData = new SumOfConnectedEdgesData
            {
                EdgesPoints = new Point3D[1][],
                SumOfEdgeLengths = EdgeOps.SumOfEdgeLengths(edgesPoints)
            };

            // we need to store points in this format to coincide with the way computed
            //  data is stored.
            sfData.EdgesPoints[0] = new Point3D[edgesPoints.Count];
            sfData.EdgesPoints[0] = edgesPoints.ToArray();

            // The first edge point becomes the anchor of the dimension.
            sfData.AnchorPoint = sfData.EdgesPoints[0][0];

            // All points at the origin means unusable data, so the markup is dropped.
            if (edgesPoints.All(p => p.Equals(Point3D.Origin)))
            {
                return null;
            }

            Populate3DMarkupData(element, namespaceManager, sfData);
            Transfer3DDimensionData(element, namespaceManager, sfData, graphics3DModel);
            
            // The unit is read from the symbol-based UNITS attribute before the text position is
            // taken from POSITION.
            sfData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            sfData.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager).
                FirstOrDefault());
            sfData.IsLoaded = true;

            return sfData;
        }

        private static TubeLengthData TransferTubeLengthDimensionData(XElement element,
            XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            // These converted points serve only the all-zero check further down; the tube geometry
            // itself comes from the PIPEBOM attribute.
            var edgesPoints = element.XPathSelectElements("sf:EDGEPOINTS", namespaceManager)
                .Descendants().Select(edgeElement =>
                {
                    Point3D point = ParsePoint3D(edgeElement);
                    return PointConversions.ToHpsPoint(ref point);
                }).ToList();

            var dimData = new TubeLengthData();

            // COMPUTEDLENGTH is required and parsed with the invariant culture, so "12.5" reads
            // the same in every locale.
            dimData.TubeLength = double.Parse(element.Attribute("COMPUTEDLENGTH").Value,
                CultureInfo.InvariantCulture.NumberFormat);

            // PIPEBOM lists sections separated by '|', with empty entries dropped. Within a
            // section the comma-separated fields used are: index 0 a type name, 2 the diameter, 3
            // to 5 the start point, 6 to 8 the end point and 14 to 16 an optional arc center. A
            // section therefore needs at least 15 fields, and 17 when index 14 is filled.
            var tubeSections = element.Attribute("PIPEBOM").Value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            var sectionDatas = new List<TubeSectionData>();

            foreach (var section in tubeSections)
            {
                var args = section.Split(',');

                // Sections whose first field is empty are skipped entirely.
                if (!string.IsNullOrEmpty(args[0]))
                {
                    Enum.TryParse<TubeSectionType>(args[0], out var type);

                    var diameter = float.Parse(args[2], CultureInfo.InvariantCulture.NumberFormat);

                    var startPoint = new Point(float.Parse(args[3], CultureInfo.InvariantCulture.NumberFormat),
                      float.Parse(args[4], CultureInfo.InvariantCulture.NumberFormat), float.Parse(args[5], CultureInfo.InvariantCulture.NumberFormat));

                    var endPoint = new Point(float.Parse(args[6], CultureInfo.InvariantCulture.NumberFormat), float.Parse(args[7], CultureInfo.InvariantCulture.NumberFormat), float.Parse(args[8], CultureInfo.InvariantCulture.NumberFormat));

                    // An empty field 14 means the section has no arc center and stands for a
                    // straight run.
                    var arcCenter = string.IsNullOrEmpty(args[14]) ? Point.Origin() : new Point(float.Parse(args[14], CultureInfo.InvariantCulture.NumberFormat), float.Parse(args[15], CultureInfo.InvariantCulture.NumberFormat), float.Parse(args[16], CultureInfo.InvariantCulture.NumberFormat));

                    Vector inXDirection, inYDirection;

                    // A center within 1e-05 of zero is read as straight: both directions are the
                    // normalized start-to-end vector. Otherwise x points from start to center and
                    // y from center to end, e.g. start (0, 0, 0), center (0, 2, 0) and end (2, 2,
                    // 0) give x (0, 1, 0) and y (1, 0, 0). A bend whose center really lies at the
                    // origin is therefore read as straight.
                    if (Math3DUtilities.Equal(arcCenter, Point.Zero(), 1e-05))
                    {
                        Vector vector = endPoint - startPoint;
                        inXDirection = vector.Normalize();
                        inYDirection = inXDirection;
                    }
                    else
                    {
                        Vector vector = arcCenter - startPoint;
                        inXDirection = vector.Normalize();
                        vector = endPoint - arcCenter;
                        inYDirection = vector.Normalize();
                    }

                    var startPointD = PointConversions.ToPoint3D(startPoint);
                    var xDirection = VectorConversions.ToVector3D(inXDirection);
                    // hasBend is passed as false for every section, whether or not an arc center
                    // was given.
                    bool hasBend = false;
                    var endPointD = PointConversions.ToPoint3D(endPoint);
                    var yDirection = VectorConversions.ToVector3D(inYDirection);
                    var tubeSection = new TubeSection(in startPointD, in xDirection, hasBend, in endPointD, in yDirection, diameter);
                    // Only the section's data record is kept; the TubeSection object exists just
                    // to produce it.
                    sectionDatas.Add(tubeSection.TubeSectionData);
                }
            }
            dimData.TubeSections = sectionDatas.ToArray();

            //bad data, don't import it
            if (edgesPoints.All(p => p.Equals(Point.Zero())))
            {
                return null;
            }

            Populate3DMarkupData(element, namespaceManager, dimData);
            Transfer3DDimensionData(element, namespaceManager, dimData, graphics3DModel);
            dimData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            dimData.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());
            // Imported tube dimensions always show their arc center points.
            dimData.ShowArcCenterPoints = true;
            dimData.IsLoaded = true;

            return dimData;
        }

        private static BoundaryCenterByEdgesData TransferBoundaryCenterByEdgesData(XElement element,
            XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            var edgesPoints = element.XPathSelectElements("sf:EDGEPOINTS", namespaceManager)
                .Descendants().Select(ParsePoint3D).ToList();

            // Both the visited points and the center are taken from every edge point, before the
            // emptiness check.
            var sfData = new BoundaryCenterByEdgesData()
            {
                VisitedPoints = edgesPoints.ToArray(),
                CenterPoint = NavOps.CalculateVertexAverage(edgesPoints)
            };

            // All points at the origin means unusable data, so the markup is dropped.
            if (edgesPoints.All(p => p.Equals(Point3D.Origin)))
            {
                return null;
            }

            Populate3DMarkupData(element, namespaceManager, sfData);
            Transfer3DDimensionData(element, namespaceManager, sfData, graphics3DModel);
            
            sfData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            sfData.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager).
                FirstOrDefault());
            sfData.IsLoaded = true;

            return sfData;
        }

        private static DimensionData TransferBoundingBoxData(XElement element,
            XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel,
            out List<AxisLengthData> childData)
        {
            //get the data
            Point3D minPoint3D = ParsePoint3D(element.XPathSelectElements("sf:MINPOINT", namespaceManager)
                .FirstOrDefault());

            Point minPointHPS = PointConversions.ToHpsPoint(ref minPoint3D);

            Point3D maxPoint3D = ParsePoint3D(element.XPathSelectElements("sf:MAXPOINT", namespaceManager)
                .FirstOrDefault());

            Point maxPointHPS = PointConversions.ToHpsPoint(ref maxPoint3D);

            // We should abort if the Min/Max Points are at Origin (0,0,0)
            if (minPointHPS.Equals(Point.Zero()) && maxPointHPS.Equals(Point.Zero()))
            {
                childData = new List<AxisLengthData>();
                return null;
            }

            // The index pairs below select edges of this corner array: 0 and 4 for X, 4 and 6 for
            // Y, 0 and 1 for Z. They depend on the corner order returned by
            // GetEightPointAxisAlignedBoundingBox.
            Point[] points = BoundingBoxUtilities.GetEightPointAxisAlignedBoundingBox(new[]
            {
                minPointHPS,
                maxPointHPS
            });

            var boundingBoxType = BoundingBoxType.AxisAligned;

            // ORIENTATION children mark a minimum (oriented) box. The four planes become the rows
            // of a 4x4 matrix, each row holding a, b, c and d, and the matrix moves the eight
            // axis-aligned corners into place. When ORIENTATIONX is present, Y, Z and W must be
            // present too, or First throws.
            if (element.Descendants(SpinFireXmlNamespace + "ORIENTATIONX").Any())
            {
                boundingBoxType = BoundingBoxType.Minimum;
                var splaneX = ParsePlane(element.Descendants(SpinFireXmlNamespace + "ORIENTATIONX").First());
                var splaneY = ParsePlane(element.Descendants(SpinFireXmlNamespace + "ORIENTATIONY").First());
                var splaneZ = ParsePlane(element.Descendants(SpinFireXmlNamespace + "ORIENTATIONZ").First());
                var splaneW = ParsePlane(element.Descendants(SpinFireXmlNamespace + "ORIENTATIONW").First());

                var sMatrix = new MatrixKit(new[]
                    {splaneX.a, splaneX.b, splaneX.c, splaneX.d,
                     splaneY.a, splaneY.b, splaneY.c, splaneY.d,
                     splaneZ.a, splaneZ.b, splaneZ.c, splaneZ.d,
                     splaneW.a, splaneW.b, splaneW.c, splaneW.d
                    });

                points = sMatrix.Transform(points.ToArray());
            }

            // Text positions for the three child axis dimensions; a missing one becomes the
            // origin.
            Point3D xPos3D = ParsePoint3D(element.XPathSelectElements("sf:POSITIONX", namespaceManager).FirstOrDefault());
            Point3D yPos3D = ParsePoint3D(element.XPathSelectElements("sf:POSITIONY", namespaceManager).FirstOrDefault());
            Point3D zPos3D = ParsePoint3D(element.XPathSelectElements("sf:POSITIONZ", namespaceManager).FirstOrDefault());

            AxisLengthData xData = new AxisLengthData()
            {
                AxisType = DistanceType.AlongX,
                InsertPoint = xPos3D,
                AnchorPoint1 = PointConversions.ToPoint3D(points[0]),
                AnchorPoint2 = PointConversions.ToPoint3D(points[4])
            };

            AxisLengthData yData = new AxisLengthData()
            {
                AxisType = DistanceType.AlongY,
                InsertPoint = yPos3D,
                AnchorPoint1 = PointConversions.ToPoint3D(points[4]),
                AnchorPoint2 = PointConversions.ToPoint3D(points[6])
            };

            AxisLengthData zData = new AxisLengthData()
            {
                AxisType = DistanceType.AlongZ,
                InsertPoint = zPos3D,
                AnchorPoint1 = PointConversions.ToPoint3D(points[0]),
                AnchorPoint2 = PointConversions.ToPoint3D(points[1])
            };

            childData = new List<AxisLengthData>
            {
                xData,
                yData,
                zData
            };

            // The box is always recorded as computed from B-rep geometry.
            var data = new BoundingBoxData
            {
                BoundingBoxType = boundingBoxType,
                BoundingBox = PointConversions.ToBoundingBox(points),
                CalculationType = CalculationType.BRep
            };

            XElement pathSFElement = element.XPathSelectElement("sf:GEOMETRY", namespaceManager);

            if (pathSFElement != null)
            {
                // The stored path has "//" removed and '/' turned into '\\', so "//Top/Sub/Part"
                // becomes "Top\Sub\Part" before AssemblyPathData takes it and yields the segments
                // walked below.
                AssemblyPathData savedPath = new AssemblyPathData(pathSFElement.Value.Replace("//", string.Empty).Replace('/', '\\'));

                List<string> assemblyItemGuids = new List<string>();

                // The walk starts at the scene root and descends one matched child per segment,
                // collecting the Id of each item it steps into.
                AssemblyItemModel currentItem = graphics3DModel.Scene;
                foreach (string path in savedPath.AssemblyPath)
                {
                    AssemblyItemModel nextItem = FindChildByName(currentItem, path);

                    if (nextItem == null && currentItem.AssemblyBranchItemModel != null)
                    {
                        //there are cases in which pellenix will add the root assembly to the path, however
                        //it isn't actually included in our scene, check the first child and see if it is 
                        //a CAD model and if this is a valid path
                        var firstChild = currentItem.AssemblyBranchItemModel.Children.FirstOrDefault();

                        if (firstChild?.Type == AssemblyItemModel.AssemblyItemType.CADModel)
                        {
                            nextItem = FindChildByName(firstChild, path);

                            if (nextItem != null)
                            {
                                // The skipped CAD-model child's Id is recorded before the matched
                                // item's Id, so the id list still follows the scene tree without
                                // gaps.
                                assemblyItemGuids.Add(firstChild.Id);
                            }
                        }
                    }

                    // A segment that matches nothing is skipped, and the next segment is searched
                    // under the same current item.
                    if (nextItem != null)
                    {
                        currentItem = nextItem;
                        assemblyItemGuids.Add(currentItem.Id);
                    }
                }

                // If no segment resolved to a scene item, the whole bounding box is dropped.
                if (assemblyItemGuids.Count == 0)
                {
                    return null;
                }

                // The resolved ids form one path from the top of the scene down to the deepest
                // matched item.
                data.AssemblyItems = new[]
                {
                    new AssemblyPathData(assemblyItemGuids.ToArray())
                };
            }

            Populate3DMarkupData(element, namespaceManager, data);
            Transfer3DDimensionData(element, namespaceManager, data, graphics3DModel);

            data.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            //leave behind the markup insert point, it is bogus
            data.IsLoaded = true;

            return data;
        }

        private static AssemblyItemModel FindChildByName(AssemblyItemModel model, string name)
        {
            // Matching is by prefix and the first child in order wins, so "Part" also matches a
            // child named "Part1". The result is null when the item has no branch model or no
            // children, and children with empty names never match.
            return model.AssemblyBranchItemModel?.Children?.FirstOrDefault(child => !string.IsNullOrEmpty(child.Name) && child.Name.StartsWith(name));
        }

        private static PhysicalPropertiesData TransferPhysicalPropertiesDimensionData(XElement element, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            var dimensionData = new PhysicalPropertiesData();

            // CENTERMASS falls back to the origin when missing, but VOLUME and SURFAREA are
            // required, since their Value is read directly.
            dimensionData.CenterOfMass = ParsePoint3D(element.XPathSelectElement("sf:CENTERMASS", namespaceManager));
            dimensionData.Volume = float.Parse(element.XPathSelectElement("sf:VOLUME", namespaceManager).Value, CultureInfo.InvariantCulture.NumberFormat);
            dimensionData.Surface = float.Parse(element.XPathSelectElement("sf:SURFAREA", namespaceManager).Value, CultureInfo.InvariantCulture.NumberFormat);

            // All three values are stored whatever the property type; PTYPE only selects which one
            // the dimension displays, and an unknown value leaves the default.
            switch (element.Attribute("PTYPE").Value.ToLower())
            {
                case "centermass":
                    dimensionData.PropertyType = PhysicalProperty.CenterOfMass;
                    break;
                case "surface":
                    dimensionData.PropertyType = PhysicalProperty.SurfaceArea;
                    break;
                case "volume":
                    dimensionData.PropertyType = PhysicalProperty.Volume;
                    break;
            }

            Populate3DMarkupData(element, namespaceManager, dimensionData);
            Transfer3DDimensionData(element, namespaceManager, dimensionData, graphics3DModel);
            
            dimensionData.LengthUnit = Parse3DLengthUnit(element.Attribute("UNITS").Value);
            dimensionData.InsertPoint = ParsePoint3D(element.XPathSelectElement("sf:POSITION", namespaceManager));
            dimensionData.IsLoaded = true;

            return dimensionData;
        }

        private static Note3DData TransferNoteMarkupData(XElement element, XmlNamespaceManager namespaceManager)
        {
            // TEXT is required: its content becomes the note text, and TransferTwoPointsData below
            // also reads its font and color attributes.
            var markup = new Note3DData { Name = element.XPathSelectElement("sf:TEXT", namespaceManager).Value };

            Transfer3DMarkupData(element, namespaceManager, markup);

            List<XElement> pointsSFElement = element.XPathSelectElements("sf:POINTS", namespaceManager).Descendants().ToList();
            Point3D point1 = ParseDocumentVertex(pointsSFElement[0]);
            Point3D point2 = ParseDocumentVertex(pointsSFElement[1]);

            // The note's insert point is the midpoint of its two POINTS entries, moved along the
            // line between them by any TEXT OFFSET.
            TransferTwoPointsData(element, namespaceManager, point1, point2, DistanceType.Direct, 0, markup);
            markup.IsLoaded = true;

            return markup;
        }

        private static StampData TransferStampMarkupData(XElement element, XmlNamespaceManager namespaceManager, List<StampViewModel> stamps)
        {
            //get the data from the element
            StampData stampData = new StampData();

            // Each legacy STYPE code maps to a stamp key and its default color; any other code
            // returns null, which is how ImportLegacyShapeMarkup discards shape types it does not
            // know.
            switch (element.Attribute("STYPE").Value)
            {
                case "st_approved":
                    stampData.StampKey = "Approved";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.ApprovedStampDefaultColor;

                    break;
                case "st_accepted":
                    stampData.StampKey = "Accepted";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.AcceptedStampDefaultColor;
                    break;
                case "st_rejected":
                    stampData.StampKey = "Rejected";
                        stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.RejectedStampDefaultColor;

                        break;
                case "st_confidential":
                    stampData.StampKey = "Confidential";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.ConfidentialStampDefaultColor;

                    break;
                case "st_forrev":
                    stampData.StampKey = "ForReview";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.ForReviewStampDefaultColor;

                    break;
                case "st_received":
                    stampData.StampKey = "Received";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.ReceivedStampDefaultColor;

                    break;
                case "st_draft":
                    stampData.StampKey = "Draft";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.DraftStampDefaultColor;

                    break;
                case "st_prelim":
                    stampData.StampKey = "Preliminary";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.PreliminaryStampDefaultColor;

                    break;
                case "st_final":
                    stampData.StampKey = "Final";
                    stampData.StampColor =
                        SpinFire.Common.Utilities.StampUtilities.FinalStampDefaultColor;

                    break;
                default:
                    return null;
            }

            // The stamp font is chosen in this order: the stamp whose Key equals the mapped key;
            // else the stamp named by the saved SelectedStamp setting; else the first stamp. With
            // an empty list the font is left unset.
            var stamp = stamps.Any(x => x.Key == stampData.StampKey) ? 
                stamps.FirstOrDefault(x => x.Key == stampData.StampKey) : 
                stamps.FirstOrDefault(x => x.Name == Viewer2DSettings.Default.SelectedStamp);
            stamp ??= stamps.FirstOrDefault();

            if (stamp != null)
            {
                stampData.StampFont = stamp.Font.FontData;
            }

            Transfer3DMarkupData(element, namespaceManager, stampData);
            // Sets the stamp's insert point, size and rotation from the two POINTS corners and the
            // ANGLE attribute.
            TransferTransformableShapeMarkupData(element, namespaceManager, stampData);

            return stampData;
        }

        private static Note3DData TransferStickyMarkupData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var markup = new Note3DData
            {
                Name = element.XPathSelectElement("sf:TEXT", namespaceManager).Value
            };

            Populate3DMarkupData(element, namespaceManager, markup);
            
            // A note without an anchor point takes its position straight from POSITION as a 3D
            // point, with no y flip.
            markup.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager)
                .FirstOrDefault());
            markup.IsLoaded = true;

            return markup;
        }

        /// <summary>
        /// Transfers the note2 d data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static Note2DData TransferNote2DData(XElement element, XmlNamespaceManager namespaceManager)
        {
            Note2DData markup = new Note2DData { Name = element.XPathSelectElement("sf:TEXT", namespaceManager).Value };

            Populate3DMarkupData(element, namespaceManager, markup);

            // ParseDocumentVertex negates y and the sign flip below negates it back, so the net
            // mapping is x' = 2(x - 0.5), y' = 2(y - 0.5). A stored (0.5, 0.5) lands at (0, 0),
            // and (1, 0) lands at (1, -1).
            Point3D inPos = ParseDocumentVertex(
                element.XPathSelectElements("sf:POSITION", namespaceManager).FirstOrDefault());
            Point pos = PointConversions.ToHpsPoint(ref inPos);

            // From the center -0.5f
            pos.x -= 0.5f;

            // 5.0 does not yet support negative coordinates, 4.4 clamps the position.x = Max(position, 0)
            pos.y *= -1f;
            pos.y -= 0.5f;

            // 5.0 expects the center of the screen to be 0,0 and the boundaries of the screen to be
            // 1,1 as viewed from -z 
            pos *= 2f;

            markup.InsertPoint = PointConversions.ToPoint3D(pos);
            markup.IsLoaded = true;

            return markup;
        }

        /// <summary>
        /// Transfers the vertex note3 d data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static Vertex3DNoteData TransferVertexNote3DData(XElement element, XmlNamespaceManager namespaceManager)
        {
            // The anchor comes from POINT and, below, the text position from POSITION; both are 3D
            // points read without a y flip.
            Vertex3DNoteData markup = new Vertex3DNoteData
            {
                Name = element.XPathSelectElement("sf:TEXT", namespaceManager).Value,
                AnchorPoint = ParsePoint3D(element.XPathSelectElements("sf:POINT", namespaceManager)
                    .FirstOrDefault())
            };

            Populate3DMarkupData(element, namespaceManager, markup);

            markup.InsertPoint = ParsePoint3D(element.XPathSelectElements("sf:POSITION", namespaceManager)
                .FirstOrDefault());
            
            markup.IsLoaded = true;

            return markup;
        }

        /// <summary>
        /// Transfers the circle by three vertices data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns>A <see cref="CircleByThreeVerticesData"/> object.</returns>
        private static CircleByThreeVerticesData TransferCircleByThreeVerticesData(XElement element, XmlNamespaceManager namespaceManager)
        {
            // Three points are read in document order; fewer than three throws
            // ArgumentOutOfRangeException.
            List<XElement> points = element.
                XPathSelectElements("sf:POINTS", namespaceManager).Descendants().ToList();

            Point3D firstPoint = ParseDocumentVertex(points[0]);
            Point3D secondPoint = ParseDocumentVertex(points[1]);
            Point3D thirdPoint = ParseDocumentVertex(points[2]);

            // points need to be valid to perform calculation, ignore if it's not
            if (
                !CircularGeometry.CircleCenterAndRadiusByThreePoints(in firstPoint,
                    in secondPoint, in thirdPoint,
                    out CircularGeometry geometry))
            {
                return null;
            }

            // 2D circle dimensions do not show center coordinates, unlike the 3D arc path.
            CircleByThreeVerticesData data = new CircleByThreeVerticesData
            {
                Center = geometry.Center,
                Radius = geometry.Radius,
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                ShowCenterPointCoordinates = false
            };

            // The text is placed halfway between the first point and the center, i.e. at the
            // middle of a radius: center (0, 0, 0) and first point (4, 0, 0) give (2, 0, 0),
            // before any TEXT OFFSET.
            TransferTwoPointsData(element, namespaceManager, data.FirstPoint, data.Center, DistanceType.Direct, 0f, data);
            Transfer3DMarkupData(element, namespaceManager, data);
            Transfer2DDimensionData(element, namespaceManager, data);

            data.LengthUnit = ParseLengthUnit(element.Attribute("UNITS").Value);
            data.IsLoaded = true;

            return data;
        }

        /// <summary>
        /// Transfers the shape markup data.
        /// </summary>
        /// <param name="element"> The element. </param>
        /// <param name="namespaceManager"> The namespace manager. </param>
        /// <param name="data"> The shape data. </param>
        private static void TransferShapeMarkupData(XElement element, XmlNamespaceManager namespaceManager,
            ref ShapeWithText2DData data)
        {
            // Unlike notes, shapes may have no TEXT child, in which case Name keeps its default.
            if (element.XPathSelectElement("sf:TEXT", namespaceManager) != null)
            {
                data.Name = element.XPathSelectElement("sf:TEXT", namespaceManager).Value;
            }

            Transfer3DMarkupData(element, namespaceManager, data);

            // brush
            var brushElement = element.XPathSelectElement("sf:BRUSH", namespaceManager);
            if (brushElement != null)
            {
                data.BrushColor = ParseLegacyColor(brushElement);
            }

            // pen
            var penSFElement = element.XPathSelectElement("sf:PEN", namespaceManager);
            if (penSFElement != null)
            {
                XAttribute widthSFAtt = penSFElement.Attribute("WIDTH");
                if (widthSFAtt != null)
                {
                    // The pen width is stored as the shape's Weight; without a WIDTH attribute the
                    // weight keeps its default.
                    data.Weight = float.Parse(
                        widthSFAtt.Value, CultureInfo.InvariantCulture);
                }

                data.PenColor = ParseLegacyColor(penSFElement);
            }

            // Shared with stamps: size, rotation and insert point come from the two corner points
            // and ANGLE.
            TransferTransformableShapeMarkupData(element, namespaceManager, data);
        }

        /// <summary>
        /// Transfers the rectangle data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns>A Rectangle2D object.</returns>
        private static Rectangle2DData TransferRectangleData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new Rectangle2DData();
            // A ref argument must be a variable of exactly the parameter's type, so the subclass
            // instance is held in a base-typed local; both refer to the same object, and the
            // returned data carries every field set through it.
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        /// <summary>
        /// Transfers the rounded rectangle data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns>A <see cref="RoundedRectangle2DData"/> object.</returns>
        private static RoundedRectangle2DData TransferRoundedRectangleData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new RoundedRectangle2DData();
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        /// <summary>
        /// Transfers the oval data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static Oval2DData TransferOvalData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new Oval2DData();
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        /// <summary>
        /// Transfers the call out right shape data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static RightCallout2DData TransferCallOutRightShapeData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new RightCallout2DData();
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        /// <summary>
        /// Transfers the call out left shape data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static LeftCallout2DData TransferCallOutLeftShapeData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new LeftCallout2DData();
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        /// <summary>
        /// Transfers the cloud shape data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static CloudCallout2DData TransferCloudShapeData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var data = new CloudCallout2DData();
            ShapeWithText2DData shapeData = data;

            TransferShapeMarkupData(element, namespaceManager, ref shapeData);

            return data;
        }

        private static void TransferTransformableShapeMarkupData(XElement element, XmlNamespaceManager namespaceManager, Transformable2DData data)
        {
            // Exactly the first two points are used as opposite corners; fewer than two throws
            // ArgumentOutOfRangeException.
            List<XElement> pointsSFElement = element.XPathSelectElements("sf:POINTS", namespaceManager).Descendants().ToList();
            Point3D point1 = ParseDocumentVertex(pointsSFElement[0]);
            Point3D point2 = ParseDocumentVertex(pointsSFElement[1]);

            // With a direct distance and zero offset, the insert point is the center of the box
            // spanned by the two corners.
            TransferTwoPointsData(element, namespaceManager, point1, point2, DistanceType.Direct, 0, data);

            // Width and height are absolute differences, so corner order does not matter: (10,
            // -20) and (40, -5) give width 30 and height 15. The y flip from ParseDocumentVertex
            // does not change these values.
            data.Width = System.Math.Abs(point2.X - point1.X);
            data.Height = System.Math.Abs(point2.Y - point1.Y);
            // ANGLE is required and parsed with the invariant culture.
            data.Rotation = float.Parse(
                element.Attribute("ANGLE").Value,
                CultureInfo.InvariantCulture.NumberFormat);

            data.IsLoaded = true;
        }

        /// <summary>
        /// Transfers the angle data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static AngleData TransferAngleData(XElement element, XmlNamespaceManager namespaceManager)
        {
            ThreeVerticesAngleData threeVertices = null;

            List<XElement> pointsSFElement = element.XPathSelectElements("sf:POINTS", namespaceManager).Descendants().ToList();
            string angleType = element.Attribute("LTYPE").Value;
            // "angle" reads three points and "angle4pt" four; any other LTYPE leaves threeVertices
            // null, and the markup is dropped below.
            switch (angleType)
            {
                case "angle":

                    threeVertices = new ThreeVerticesAngleData()
                    {
                        FirstPoint = ParseDocumentVertex(pointsSFElement[0]),
                        SecondPoint = ParseDocumentVertex(pointsSFElement[1]),
                        ThirdPoint = ParseDocumentVertex(pointsSFElement[2])
                    };

                    break;

                case "angle4pt":
                    threeVertices = new FourVerticesAngleData()
                    {
                        FirstPoint = ParseDocumentVertex(pointsSFElement[0]),
                        SecondPoint = ParseDocumentVertex(pointsSFElement[1]),
                        ThirdPoint = ParseDocumentVertex(pointsSFElement[2]),
                        FourthPoint = ParseDocumentVertex(pointsSFElement[3])
                    };

                    break;
            }
           
            //bad data, don't import it
            if (threeVertices == null 
                || (threeVertices.FirstPoint.Equals(Point3D.Origin) 
                && threeVertices.SecondPoint.Equals(Point3D.Origin) 
                && threeVertices.ThirdPoint.Equals(Point3D.Origin)))
            {
                return null;
            }

            // The text is placed halfway between the first and second points.
            TransferTwoPointsData(element, namespaceManager, threeVertices.FirstPoint, threeVertices.SecondPoint, DistanceType.Direct, 0, threeVertices);
            Transfer3DMarkupData(element, namespaceManager, threeVertices);
            Transfer2DDimensionData(element, namespaceManager, threeVertices);

            // The 2D file stores the angular unit as a numeric code.
            threeVertices.AngularUnit = ParseAngularUnit(element.Attribute("UNITS").Value);
            threeVertices.IsLoaded = true;

            return threeVertices;
        }

        /// <summary>
        /// Transfers the area data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <returns></returns>
        private static BoundaryAreaByVerticesData TransferAreaByVerticesData(XElement element, XmlNamespaceManager namespaceManager)
        {
            var points = element.XPathSelectElements("sf:POINTS", namespaceManager)
                .Descendants().Select(ParseDocumentVertex).ToList();

            // The polygon is closed by repeating the first point, so three vertices become four
            // entries.
            var areaPoints = new Point3D[points.Count + 1];
            points.CopyTo(areaPoints);
            areaPoints[areaPoints.Length - 1] = areaPoints[0];

            // The center and the area are computed from the closed list, so the center calculation
            // sees the first vertex twice.
            var areaData = new BoundaryAreaByVerticesData()
            {
                VisitedPoints = areaPoints,
                CenterPoint = NavOps.CalculateVertexAverage(areaPoints),
                Area = Math3DUtilities.PolygonArea2D(PointConversions.ToHpsPoints(areaPoints))
            };

            if (points.All(p => p.Equals(Point3D.Origin)))
            {
                return null;
            }

            // Still called for its text settings (note font and color); the insert point it
            // computes is replaced below by the TEXT element's own position.
            TransferTwoPointsData(
                element, namespaceManager,
                areaData.VisitedPoints[0],
                areaData.CenterPoint, 
                DistanceType.Direct, 0f, areaData);

            Transfer3DMarkupData(element, namespaceManager, areaData);
            Transfer2DDimensionData(element, namespaceManager, areaData);
            areaData.LengthUnit = ParseLengthUnit(element.Attribute("UNITS").Value);

            XElement textSFElement = element.XPathSelectElements("sf:TEXT", namespaceManager).FirstOrDefault();
            // The TEXT element's content is read as the text coordinates, with y flipped; with no
            // TEXT child the text goes to the origin.
            areaData.InsertPoint = ParseDocumentVertex(textSFElement);
            areaData.IsLoaded = true;

            return areaData;
        }

        /// <summary>
        /// Parses a legacy 2D font description.
        /// </summary>
        /// <param name="fontElement">The element holding the font attributes.</param>
        /// <param name="isMeasurement">Whether the size is given in millimeters and has to be converted to points.</param>
        /// <returns></returns>
        private static FontModel ParseLegacy2DFont(XElement fontElement, bool isMeasurement)
        {
            FontModel font = new FontModel(FontUtilities.CreateFontData(fontElement.Attribute("FACE").Value));

            // STYLE codes combine weight and slant: "0" plain, "1" bold, "2" oblique, "3" bold
            // oblique; any other value keeps the FontModel defaults.
            switch (fontElement.Attribute("STYLE").Value)
            {
                case "0":
                    font.FontWeight = FontWeights.Normal;
                    font.FontStyle = FontStyles.Normal;
                    break;
                case "1":
                    font.FontWeight = FontWeights.Bold;
                    font.FontStyle = FontStyles.Normal;
                    break;
                case "2":
                    font.FontWeight = FontWeights.Normal;
                    font.FontStyle = FontStyles.Oblique;
                    break;
                case "3":
                    font.FontWeight = FontWeights.Bold;
                    font.FontStyle = FontStyles.Oblique;
                    break;
            }

            // 2.8346457 points per millimeter
            font.Size = System.Math.Round(
                float.Parse(fontElement.Attribute("SIZE").Value, CultureInfo.InvariantCulture.NumberFormat) * (isMeasurement ? 2.8346457f : 1f),
                2);

            return font;
        }

        /// <summary>
        /// Parses a legacy 3D font description.
        /// </summary>
        /// <param name="fontElement">The element holding the font attributes.</param>
        /// <returns></returns>
        private static FontData ParseLegacy3DFont(XElement fontElement)
        {
            Gdi32.LogFont logFont = new Gdi32.LogFont();

            string faceName = fontElement.Attribute("face").Value;
            FontFamily fontFamily = (FontFamily)new FontFamilyConverter().ConvertFromString(faceName);

            // The stored face is kept only when it is an installed system font family; otherwise
            // the generic sans-serif family name is used, so Font.FromLogFont gets a face that
            // exists. The 3D font attributes use lower-case "face" and "size", unlike the
            // upper-case 2D ones.
            logFont.FaceName = Fonts.SystemFontFamilies.Contains(fontFamily) ? faceName : System.Drawing.FontFamily.GenericSansSerif.Name;
            // Enum.Parse accepts either the member name or its numeric value; anything else
            // throws, and this happens outside the try block below.
            logFont.CharSet = (byte)Enum.Parse(typeof(Gdi32.FontCharSet), fontElement.Attribute("CharSet").Value);
            logFont.PitchAndFamily = (byte)Enum.Parse(typeof(Gdi32.FontPitchAndFamily), fontElement.Attribute("PitchAndFamily").Value);
            // Integer arithmetic truncates: size 16 at 96 logical pixels per inch gives 1152 / 96
            // = 12, while size 13 gives 9 rather than 9.75.
            logFont.Height = int.Parse(fontElement.Attribute("size").Value, CultureInfo.InvariantCulture.NumberFormat) * 72 / LogicalPixelsPerInch;

            try
            {
                // If the font cannot be created, the catch block builds a text description
                // instead, such as "<face>, 12 pt", followed by weight and style entries when the
                // LogFont carries them.
                return FontUtilities.CreateFont(System.Drawing.Font.FromLogFont(logFont));
            }
            catch (Exception)
            {
                //fall back to a font description when the font can't be created
                string fontDescription = $"{faceName}, {System.Math.Abs(logFont.Height)} pt";
                string weight = string.Empty;

                switch ((Gdi32.FontWeight)logFont.Weight)
                {
                    case Gdi32.FontWeight.Thin:
                    case Gdi32.FontWeight.ExtraLight:
                    case Gdi32.FontWeight.Light:
                        weight = "Light";
                        break;
                    case Gdi32.FontWeight.SemiBold:
                        weight = "SemiBold";
                        break;
                    case Gdi32.FontWeight.Bold:
                    case Gdi32.FontWeight.ExtraBold:
                        weight = "Bold";
                        break;
                }

                if (!string.IsNullOrWhiteSpace(weight))
                {
                    fontDescription = $"{fontDescription}, FontWeight={weight}";
                }

                if (logFont.Italic == 1)
                {
                    fontDescription = $"{fontDescription}, FontStyle=Oblique";
                }

                return FontUtilities.CreateFontData(fontDescription);
            }
        }

        /// <summary>
        /// Parses a 2D document vertex, flipping the y coordinate.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static Point3D ParseDocumentVertex(XElement element)
        {
            // A missing or empty element returns the origin, which is why the Transfer methods use
            // the origin as the sign of absent data.
            if (element == null || element.IsEmpty)
            {
                return Point3D.Origin;
            }

            // Values are split on single spaces, so double spaces create an empty entry and
            // float.Parse throws. A z value is optional: "10 20" becomes (10, -20, 0).
            string[] args = element.Value.Split(' ');

            return new Point3D(
                float.Parse(args[0], CultureInfo.InvariantCulture.NumberFormat),
                -float.Parse(args[1], CultureInfo.InvariantCulture.NumberFormat),
                args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture.NumberFormat) : 0f);
        }

        /// <summary>
        /// Parses a 3D point.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static Point3D ParsePoint3D(XElement element)
        {
            if (element == null || element.IsEmpty)
            {
                return Point3D.Origin;
            }

            // Unlike ParseDocumentVertex, exactly three values are required and y keeps its sign.
            string[] args = element.Value.Split(' ');

            return new Point3D(
                float.Parse(args[0], CultureInfo.InvariantCulture.NumberFormat),
                float.Parse(args[1], CultureInfo.InvariantCulture.NumberFormat),
                float.Parse(args[2], CultureInfo.InvariantCulture.NumberFormat));
        }

        /// <summary>
        /// Parses a plane.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static Plane ParsePlane(XElement element)
        {
            if (element == null || element.IsEmpty)
            {
                // A missing plane yields a zero plane; in TransferBoundingBoxData that would put a
                // zero row into the orientation matrix.
                return Plane.Zero();
            }

            string[] args = element.Value.Split(' ');

            // The four values are the plane coefficients a, b, c and d, in that order.
            return new Plane(
                float.Parse(args[0], CultureInfo.InvariantCulture.NumberFormat),
                float.Parse(args[1], CultureInfo.InvariantCulture.NumberFormat),
                float.Parse(args[2], CultureInfo.InvariantCulture.NumberFormat),
                float.Parse(args[3], CultureInfo.InvariantCulture.NumberFormat));
        }

        /// <summary>
        /// Parses the legacy html color and transparency of the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static System.Windows.Media.Color ParseLegacyColor(XElement element)
        {
            if (element == null)
            {
                return Colors.Black;
            }

            // Red and blue are swapped, because the stored value keeps blue in the first position:
            // "#0000FF" reads as R 0, G 0, B 255 and becomes opaque-channel red. TRANSPARENCY is
            // required and becomes alpha 1 minus its value, so "0.25" gives 0.75.
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(element.Attribute("COLOR").Value);
            float alpha = 1f - float.Parse(element.Attribute("TRANSPARENCY").Value, CultureInfo.InvariantCulture.NumberFormat);

            return ConvertLegacyColor(color, alpha);
        }

        private static bool ParseEnumAttribute<T>(XElement element, string attributeName, out T value) where T : struct
        {
            // Case-insensitive, and Enum.TryParse also accepts numeric strings, even numbers that
            // name no member; an absent attribute or unparsable text yields false with the default
            // value.
            if (element.Attribute(attributeName) != null && Enum.TryParse(element.Attribute(attributeName).Value, true, out value))
            {
                return true;
            }

            value = default(T);
            return false;
        }

        private static bool ParseEnumAttribute<T>(XmlNamespaceManager namespaceManager, XElement element,
            string elementPath, string attributeName, out T value) where T : struct
        {
            // Finds the child first; the attribute is read only from that child, never from the
            // element itself.
            XElement childElement = element.XPathSelectElement(elementPath, namespaceManager);

            if (childElement != null && ParseEnumAttribute(childElement, attributeName, out value))
            {
                return true;
            }

            value = default(T);
            return false;
        }

        private static void ImportLegacyLine2DMarkup(XElement markupElement, XmlNamespaceManager namespaceManager, Graphics2DModel graphics2DModel)
        {
            XAttribute lineTypeAtt = markupElement.Attribute("LTYPE");
            // Markups without LTYPE, or with an LTYPE other than single, poly or spline, are
            // skipped.
            if (lineTypeAtt == null)
            {
                return;
            }

            Line2DModel lineModel;

            switch (lineTypeAtt.Value)
            {
                case "single":
                {
                    var data = new TwoPointsLine2DData();
                    TransferPolyline2DShapeData(markupElement, namespaceManager, data);
                    lineModel = new TwoPointsLine2DModel(graphics2DModel, data);
                    break;
                }
                case "poly":
                {
                    XAttribute closedAtt = markupElement.Attribute("CLOSEPOLYLINE");
                    // Only a CLOSEPOLYLINE that parses as true (bool.TryParse ignores case) makes
                    // a closed polyline; a missing or unparsable value gives an open polyline with
                    // caps.
                    if (closedAtt != null && bool.TryParse(closedAtt.Value, out bool isClosed) && isClosed)
                    {
                        var data = new ClosedPolyline2DData();
                        TransferClosedPolyline2DShapeData(markupElement, namespaceManager, data);
                        lineModel = new ClosedPolyline2DModel(graphics2DModel, data);
                    }
                    else
                    {
                        var data = new Polyline2DData();
                        TransferPolyline2DShapeData(markupElement, namespaceManager, data);
                        lineModel = new Polyline2DModel(graphics2DModel, data);
                    }

                    break;
                }
                case "spline":
                {
                    var data = new CurveLine2DData();
                    TransferPolyline2DShapeData(markupElement, namespaceManager, data);
                    lineModel = new CurveLine2DModel(graphics2DModel, data);
                    break;
                }
                default:
                    return;
            }

            // Initialized before it is added, so the shapes collection receives a ready model; the
            // Import methods below follow the same order.
            lineModel.Initialize();
            graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(lineModel);
        }

        #endregion

        #region Model Color Conversions

        /// <summary>
        /// Parses a legacy html color stored in blue-green-red order from the given attribute of the element
        /// into a media color, returning black when there is no element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static System.Windows.Media.Color ParseLegacyABGRColor(XElement element, string colorAttributeName)
        {
            if (element == null)
            {
                return Colors.Black;
            }

            // Alpha comes from the HTML value, so "#RRGGBB" text gives full opacity; red and blue
            // are swapped, e.g. "#102030" gives R 0x30, G 0x20 and B 0x10. The named attribute
            // must exist.
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(element.Attribute(colorAttributeName).Value);
            return new System.Windows.Media.Color { R = color.B, G = color.G, B = color.R, A = color.A };
        }

        /// <summary>
        /// Parses a legacy brg color (html type) and the alpha to a Media Color.
        /// </summary>
        /// <param name="brgColor">The legacy BRG color.</param>
        /// <param name="alpha">Alpha value</param>
        /// <returns></returns>
        public static System.Windows.Media.Color ConvertLegacyColor(System.Drawing.Color brgColor, float alpha)
        {
            // ScA takes the alpha as a 0 to 1 float rather than a byte; red and blue are swapped
            // as in the other legacy color parsers.
            return new System.Windows.Media.Color { R = brgColor.B, G = brgColor.G, B = brgColor.R, ScA = alpha };
        }

        /// <summary>
        /// Parses the legacy render mode from the element
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="renderingAttributeName">Name of the rendering attribute, should be the RenderMode attribute</param>
        /// <param name="textureAttributeName">Name of the texture attribute, should be the DefaultTexture attribute</param>
        /// <returns></returns>
        public static RenderMode? ParseLegacyRenderMode(XElement element, string renderingAttributeName, string textureAttributeName)
        {
            XAttribute modeAtt = element.Attribute(renderingAttributeName);

            if (modeAtt != null)
            {
                // The attribute is hexadecimal text, e.g. "C" is 12. The bit tests run in order
                // and the first match wins: 12 has bits 4 and 8 and yields Shaded, because 4 is
                // tested first.
                uint drawMode = uint.Parse(modeAtt.Value, NumberStyles.AllowHexSpecifier);

                if ((drawMode & 1) == 1)
                {
                    return RenderMode.WireframeHidden;
                }

                if ((drawMode & 2) == 2)
                {
                    return RenderMode.WireframeWithBackFacesTransparent;
                }

                if ((drawMode & 16386) == 16386)
                {
                    return RenderMode.ShadedWithHiddenLines;
                }

                if ((drawMode & 4) == 4)
                {
                    return RenderMode.Shaded;
                }

                if ((drawMode & 8) == 8)
                {
                    return RenderMode.Transparent;
                }

                if ((drawMode & 16) == 16)
                {
                    return RenderMode.WireframeShowBackFaces;
                }

                // For the texture bit, the texture attribute picks reflection or stripes; a
                // missing or other texture name gives ShadedTextured, e.g. render mode "200"
                // without a texture attribute.
                if ((drawMode & 512) == 512)
                {
                    XAttribute textureAtt = element.Attribute(textureAttributeName);

                    if (textureAtt != null)
                    {
                        switch (textureAtt.Value)
                        {
                            case "SFReflective":
                                return RenderMode.ShadedReflection;

                            case "SFStripes":
                                return RenderMode.ShadedGIS;
                        }
                    }

                    return RenderMode.ShadedTextured;
                }
            }

            // Also returned when the attribute is missing or none of the tested bits is set.
            return RenderMode.WireframeWithBackFacesTransparent;
        }

        public static bool ParseLegacyInvisibility(XElement element)
        {
            XAttribute modeAtt = element.Attribute("RenderMode");

            // True only when RenderMode exists and the 0x1000 bit is clear: "4" gives true and
            // "1004" gives false; without the attribute the result is false.
            return modeAtt != null && (uint.Parse(modeAtt.Value, NumberStyles.AllowHexSpecifier) & 0x1000) == 0;
        }

        public static bool ParseLegacyItemIndex(XElement element, out int index)
        {
            // The "number" attribute must exist; text that is not an integer returns false with
            // index 0.
            return int.TryParse(element.Attribute("number").Value, out index);
        }

        #endregion

        #region Model Color Helpers
        /// <summary>
        /// Parses the color from the given element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="alphaValue"></param>
        /// <returns></returns>
        private static System.Windows.Media.Color ParseABGRColor(XElement element, string alphaValue = null)
        {
            System.Windows.Media.Color color = Colors.Black;

            if (element == null)
            {
                return color;
            }

            // RGBcolor is preferred over LABEL; with neither, the color stays black but the alpha
            // below is still applied.
            if (element.Attribute("RGBcolor") != null)
            {
                color = ParseStringToABGRColor(element.Attribute("RGBcolor").Value);
            }
            else if (element.Attribute("LABEL") != null)
            {
                color = ParseStringToABGRColor(element.Attribute("LABEL").Value);

            }

            float alpha = 1;
            if (!string.IsNullOrWhiteSpace(alphaValue))
            {
                // alphaValue is a transparency, so "0.3" gives alpha 0.7; null or blank text means
                // fully opaque.
                alpha -= float.Parse(alphaValue, CultureInfo.InvariantCulture.NumberFormat);
            }

            return new System.Windows.Media.Color { R = color.R, G = color.G, B = color.B, ScA = alpha };
        }

        private static System.Windows.Media.Color ParseStringToABGRColor(string value)
        {
            //Pellenix saves this as 0 0 0 with values that represent percentages instead of 0-255 bytes, so do the conversion here
            string[] args = value.Split(' ');

            //red
            float r = float.Parse(args[0], CultureInfo.InvariantCulture.NumberFormat);

            //green
            float g = float.Parse(args[1], CultureInfo.InvariantCulture.NumberFormat);

            //blue
            float b = float.Parse(args[2], CultureInfo.InvariantCulture.NumberFormat);

            // Each fraction is scaled by 255 and truncated by the byte cast: "1 0.5 0" gives (255,
            // 127, 0). FromRgb sets full alpha, which ParseABGRColor then replaces.
            return System.Windows.Media.Color.FromRgb(((byte)(r * 255)), (byte)(255 * g), (byte)(255 * b));
        }
        #endregion

        #region Model Length Unit Helpers
        private static LengthUnit ParseLengthUnit(string unit)
        {
            // Numeric codes from 2D files: 0 to 4 are the metric units and 10 to 14 the imperial
            // ones. Any other code gives Unknown.
            switch (unit)
            {
                case "0":   // Pellenix units
                    return LengthUnit.Micrometers;
                case "1":
                    return LengthUnit.Millimeters;
                case "2":
                    return LengthUnit.Centimeters;
                case "3":
                    return LengthUnit.Meters;
                case "4":
                    return LengthUnit.Kilometers;
                case "10": //3D Formats
                    return LengthUnit.MicroInches;
                case "11":
                    return LengthUnit.Mils;
                case "12":
                    return LengthUnit.Inches;
                case "13":
                    return LengthUnit.Feet;
                case "14":
                    return LengthUnit.Miles;
                case "":
                    // An empty code falls back to the 2D viewer's saved length unit, and to
                    // Unknown if that setting does not parse.
                    return !Enum.TryParse(Viewer2DSettings.Default.LengthUnit, out LengthUnit unitType) ?
                        LengthUnit.Unknown : unitType;
                default:
                    return LengthUnit.Unknown;
            }
        }

        private static LengthUnit Parse3DLengthUnit(string unit)
        {
            // Unit symbols are matched after trimming, so " mm " works; both "ml" and "mils" map
            // to Mils.
            switch (unit.Trim())
            {
                case "µ":
                    return LengthUnit.Micrometers;
                case "mm":
                    return LengthUnit.Millimeters;
                case "cm":
                    return LengthUnit.Centimeters;
                case "m":
                    return LengthUnit.Meters;
                case "km":
                    return LengthUnit.Kilometers;
                case "µ-in":
                    return LengthUnit.MicroInches;
                case "ml":
                    return LengthUnit.Mils;
                case "in":
                    return LengthUnit.Inches;
                case "ft":
                    return LengthUnit.Feet;
                case "miles":
                    return LengthUnit.Miles;
                case "mils":
                    return LengthUnit.Mils;
                case "":
                    // An empty symbol falls back to the 3D viewer's saved length unit, and to
                    // Unknown if that setting does not parse.
                    return !Enum.TryParse(Viewer3DSettings.Default.LengthUnit, out LengthUnit unitType) ?
                        LengthUnit.Unknown : unitType;
                default:
                    return LengthUnit.Unknown;
            }
        }

        #endregion

        #region Model Angle Unit Helpers

        /// <summary>
        /// Parses the 2D angular unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private static AngularUnit ParseAngularUnit(string unit)
        {
            // Numeric codes for the 2D path; unlike the length parser, an unknown code falls back
            // to Degrees rather than to an unknown value.
            switch (unit)
            {
                case "0":
                    return AngularUnit.Degrees;

                case "1":
                    return AngularUnit.Radians;

                case "2":
                    return AngularUnit.DegMinSec;

                case "3":
                    return AngularUnit.Grads;

                case "":
                    // An empty code uses the 2D viewer's saved angular unit when it parses, and
                    // Degrees otherwise.
                    if (!Enum.TryParse(Viewer2DSettings.Default.AngularUnit, out AngularUnit unitType))
                    {
                        return AngularUnit.Degrees;

                    }

                    return unitType;

                default:
                    return AngularUnit.Degrees;
            }
        }
        /// <summary>
        /// Parses the 3D angular unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private static AngularUnit ParseAngularUnit3D(string unit)
        {
            // Unit names are matched case-sensitively; "DegreeMinSec" is the stored spelling for
            // DegMinSec, and any other name gives Degrees.
            switch (unit)
            {
                case "Degrees":
                    return AngularUnit.Degrees;

                case "Radians":
                    return AngularUnit.Radians;

                case "DegreeMinSec":
                    return AngularUnit.DegMinSec;

                case "Grads":
                    return AngularUnit.Grads;

                case "":
                    if (!Enum.TryParse(Viewer3DSettings.Default.AngularUnit, out AngularUnit unitType))
                    {
                        return AngularUnit.Degrees;
                    }

                    return unitType;

                default:
                    return AngularUnit.Degrees;
            }
        }


        #endregion

        #region Utility methods

        /// <summary>
        /// Imports the coordinate system3 d.
        /// </summary>
        /// <param name="referenceElement">The reference element.</param>
        /// <param name="graphics3DModel">The graphics3 d model.</param>
        public static void ImportLegacyCoordinateSystem3D(XElement referenceElement, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            // We can't just fetch the text of a coordinate element into a Point3D - we also need
            //  to convert the point into pixel data.
            Point3D Xcoord3d = ParsePoint3D(referenceElement.XPathSelectElement("sf:XAXIS", namespaceManager));
            // Each axis and the origin pass through HPS points so that their float components can
            // fill the matrix below.
            Point X = PointConversions.ToHpsPoint(ref Xcoord3d);

            Point3D Ycoord3d = ParsePoint3D(referenceElement.XPathSelectElement("sf:YAXIS", namespaceManager));
            Point Y = PointConversions.ToHpsPoint(ref Ycoord3d);

            Point3D Zcoord3d = ParsePoint3D(referenceElement.XPathSelectElement("sf:ZAXIS", namespaceManager));
            Point Z = PointConversions.ToHpsPoint(ref Zcoord3d);

            Point3D cOrigin = ParsePoint3D(referenceElement.XPathSelectElement("sf:ORIGIN", namespaceManager));
            Point origin = PointConversions.ToHpsPoint(ref cOrigin);
           
            // The matrix is row-major: the X, Y and Z axes fill the first three rows with a 0 in
            // the fourth column, and the origin fills the last row with a 1. Name comes from the
            // required ID attribute, which TransferDimensionData later matches against REF_FRAME
            // IDs.
            CoordinateSystemData coordData = new CoordinateSystemData
            {
                Name = referenceElement.Attribute("ID").Value,
                GUID = Guid.Empty,
                ModellingMatrixElements = new float[]
                {
                    X.x, X.y, X.z, 0,
                    Y.x, Y.y, Y.z, 0,
                    Z.x, Z.y, Z.z, 0,
                    origin.x, origin.y, origin.z, 1
                },
                IsVisible = bool.Parse(referenceElement.Attribute("VISIBLE").Value)
            };

            CoordinateSystemsModel coordinateSystemsModel = graphics3DModel.MarkupsModel.CoordinateSystemsModel;

            // The model is created from the data, its graphics are built at scale 1, and only then
            // is the matrix applied, so the graphics exist when the transform is set.
            CoordinateSystemModel coordinateSystem = CoordinateSystemFactory.Create(coordinateSystemsModel, coordData);
            coordinateSystem.CreateCoordinateSystemGraphicsModel(1f);
            coordinateSystem.SetModellingMatrixElements(coordData.ModellingMatrixElements);

            // ACTIVE and VISIBLE are required and must be "True" or "False" in any case, since
            // bool.Parse throws for other text.
            if (bool.Parse(referenceElement.Attribute("ACTIVE").Value))
            {
                coordinateSystem.Activate();
            }

            // Also reads the markup metadata and pen colors, which requires the element's VISIBLE
            // attribute once more.
            Populate3DMarkupData(referenceElement, namespaceManager, coordData);
            coordinateSystemsModel.AddMarkupModel(coordinateSystem);
            coordData.IsLoaded = true;
        }

        /// <summary>
        /// Imports the legacy user view data.
        /// </summary>
        /// <param name="tempFolderPath">The temporary folder path.</param>
        /// <param name="userViewElement">The user view element.</param>
        /// <returns></returns>
        public static UserViewData ImportLegacyUserViewData(string tempFolderPath, XElement userViewElement,
            XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            UserViewData data = new UserViewData();

            // ID is required and becomes the view name; START is optional and leaves IsStartup at
            // its default when absent.
            data.Name = userViewElement.Attribute("ID").Value;
            if (userViewElement.Attribute("START") != null)
            {
                data.IsStartup = bool.Parse(userViewElement.Attribute("START").Value);
            }

            //camera
            XElement cameraSFElement = userViewElement.XPathSelectElements("sf:CAMERA", namespaceManager).FirstOrDefault();
            if (cameraSFElement != null)
            {
                XElement projectionSFElement = cameraSFElement.XPathSelectElements("sf:PROJ", namespaceManager).FirstOrDefault();
                // PROJ is parsed case-sensitively; a missing or unknown value gives a weak
                // perspective camera.
                var projection = projectionSFElement != null && Enum.TryParse(projectionSFElement.Value, out CameraProjection proj) ? proj : CameraProjection.WeakPerspective;
                
                Point3D target = ParsePoint3D(cameraSFElement.XPathSelectElement("sf:TARGET", namespaceManager));
                Point targetHps = PointConversions.ToHpsPoint(ref target);

                Point3D position = ParsePoint3D(cameraSFElement.XPathSelectElement("sf:EYE", namespaceManager));
                Point positionHps = PointConversions.ToHpsPoint(ref position);

                Point3D upVector = ParsePoint3D(cameraSFElement.XPathSelectElement("sf:VUV", namespaceManager));
                Point upVectorHps = PointConversions.ToHpsPoint(ref upVector);

                // Without a ZOOMFACTOR element the zoom factor is 1.
                float fieldSize = 1;

                XElement zoomFactorSfElement = cameraSFElement.XPathSelectElements("sf:ZOOMFACTOR", namespaceManager).FirstOrDefault();
                if (zoomFactorSfElement != null)
                {
                    fieldSize = float.Parse(zoomFactorSfElement.Value, CultureInfo.InvariantCulture.NumberFormat);
                }

                var targetDistance = (positionHps - targetHps).Length();

                // this default 45 degree field of view was used by SpinFire 4.X, new cameras that are created with
                // this field of view appear not to zoom correctly as the main camera
                var fieldOfView = DefaultFieldOfView;

                // tan(45°) is 1, so the field equals eye-to-target distance times the zoom factor:
                // an eye 10 units from the target with zoom 2 gives a 20 by 20 field.
                float fieldDistance = (float)(targetDistance * fieldSize * System.Math.Tan(fieldOfView));

                // The camera is built from the default kit with the same field width and height,
                // so it is always square.
                CameraKit camera = CameraKit.GetDefault()
                    .SetTarget(targetHps)
                    .SetPosition(positionHps)
                    .SetProjection(GraphicsView.GetHPSCameraProjection(projection))
                    .SetUpVector(new Vector(upVectorHps))
                    .SetField(fieldDistance, fieldDistance);

                data.Camera = new CameraData(camera);
            }

            XElement xSectionSFElement = userViewElement.XPathSelectElements("sf:XSECTION", namespaceManager).FirstOrDefault();
            if (xSectionSFElement != null)
            {
                var sectionData = new SectionCutData();

                Point3D planePosition = ParsePoint3D(xSectionSFElement.XPathSelectElement("sf:POSITION", namespaceManager));
                Point planePositionHps = PointConversions.ToHpsPoint(ref planePosition);

                Point3D planeDirection = ParsePoint3D(xSectionSFElement.XPathSelectElement("sf:DIRECTION", namespaceManager));
                Point planeDirectionHps = PointConversions.ToHpsPoint(ref planeDirection);

                // Pellenix likes to deal with the view direction as the normal to the section plane, so convert it before passing in
                Vector viewDirection = new Vector(-planeDirectionHps.x, -planeDirectionHps.y, -planeDirectionHps.z);
                
                sectionData.EnabledStatus = true;
                sectionData.ShowSectionPlanes = true;
                sectionData.Matrices = SectionCutModel.GetMatrices(planePositionHps, viewDirection).Select(x => MatrixConversions.ToMatrix4x4D(x)).ToArray();
                // Only the first of the three section planes is enabled, and the section is
                // neither flipped nor offset.
                sectionData.PlaneStatus = new[]
                {
                    true,
                    false,
                    false
                };
                sectionData.IsFlipped = false;
                sectionData.IsOffsetSection = false;

                data.SectionData = sectionData;
            }

            XElement creatorSFElement = userViewElement.XPathSelectElements("sf:CREATOR", namespaceManager).FirstOrDefault();
            if (creatorSFElement != null)
            {
                data.UserName = creatorSFElement.Value;
            }

            // User views use CREATIONTIME, without the underscore used by markups' CREATION_TIME,
            // but the same strict date format.
            XElement createSFElement = userViewElement.XPathSelectElements("sf:CREATIONTIME", namespaceManager).FirstOrDefault();
            if (createSFElement != null)
            {
                data.Created = ConvertPellenixDateTimeStringToDateTime(createSFElement.Value);
            }

            //geostate data
            XElement geostateSFElement = userViewElement.XPathSelectElements("sf:GEOSTATE", namespaceManager).FirstOrDefault();
            if (geostateSFElement != null)
            {
                XElement geostateFileSFELement = geostateSFElement.XPathSelectElements("sf:GEOSTATEFILE", namespaceManager).FirstOrDefault();
                if (geostateFileSFELement != null && !geostateFileSFELement.IsEmpty)
                {
                    //get the full path
                    string geostateFileName = geostateFileSFELement.Value + ".xml";
                    // The file name is the element's text plus ".xml", so "view1" becomes
                    // "view1.xml", read from the temporary folder by GeometryStateManager.
                    data.Geometry = GeometryStateManager.ReadGeometryStateFile(graphics3DModel, tempFolderPath, geostateFileName, namespaceManager);

                    if (geostateFileSFELement.Attribute("ID") != null)
                    {
                        // The optional ID attribute must be valid Guid text, otherwise the Guid
                        // constructor throws.
                        data.ViewId = new Guid(geostateFileSFELement.Attribute("ID").Value);
                    }
                }
            }


            return data;
        }

        /// <summary>
        /// Imports the legacy text markup.
        /// </summary>
        /// <param name="markupElement">The markup element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <param name="graphics2DModel">The graphics2 d model.</param>
        public static void ImportLegacyTextMarkup(XElement markupElement, XmlNamespaceManager namespaceManager, Graphics2DModel graphics2DModel)
        {
            // Legacy text markups on a drawing become 3D note models attached to the 2D graphics
            // model.
            Note3DData data = TransferNoteMarkupData(markupElement, namespaceManager);

            if (data == null)
            {
                return;
            }

            Note3DModel note3D = new Note3DModel(graphics2DModel, data);
            note3D.Initialize();
            graphics2DModel.MarkupsModel.NotesModel.AddMarkupModel(note3D);
        }

        /// <summary>
        /// Imports the legacy shape markup.
        /// </summary>
        /// <param name="markupElement">The markup element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <param name="graphics2DModel">The graphics2 d model.</param>
        public static void ImportLegacyShapeMarkup(XElement markupElement, XmlNamespaceManager namespaceManager, Graphics2DModel graphics2DModel)
        {
            Transformable2DModel newMarkupModel;
            // STYPE is required. Named shapes go to the shapes collection; any other value is
            // tried as a stamp code, and unknown codes come back null and are skipped.
            string shapeType = markupElement.Attribute("STYPE").Value;

            switch (shapeType)
            {
                case "rectangle":
                {
                    Rectangle2DData data = TransferRectangleData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new Rectangle2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                case "rrectangle":
                {
                    RoundedRectangle2DData data = TransferRoundedRectangleData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new RoundedRectangle2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                case "ellipse":
                {
                    Oval2DData data = TransferOvalData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new Oval2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                case "calloutright":
                {
                    RightCallout2DData data = TransferCallOutRightShapeData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new RightCallout2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                case "calloutleft":
                {
                    LeftCallout2DData data = TransferCallOutLeftShapeData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new LeftCallout2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                case "cloud":
                {
                    CloudCallout2DData data = TransferCloudShapeData(markupElement, namespaceManager);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new CloudCallout2DModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.ShapesModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                default:
                {
                    StampData data = TransferStampMarkupData(markupElement, namespaceManager, graphics2DModel.Stamps);
                    if (data == null)
                    {
                        return;
                    }

                    newMarkupModel = new StampModel(graphics2DModel, data);
                    newMarkupModel.Initialize();
                    graphics2DModel.MarkupsModel.StampsModel.AddMarkupModel(newMarkupModel);
                    break;
                }
                
            }
        }

        /// <summary>
        /// Imports the legacy measurement markup.
        /// </summary>
        /// <param name="markupElement">The markup element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <param name="graphics2DModel">The graphics2 d model.</param>
        public static void ImportLegacyMeasurementMarkup(XElement markupElement, XmlNamespaceManager namespaceManager, Graphics2DModel graphics2DModel)
        {
            // LTYPE is required; values outside the listed cases are ignored, so nothing is added
            // for them.
            switch (markupElement.Attribute("LTYPE").Value)
            {
                case "distance":
                case "distanceX":
                case "distanceY":
                case "distanceZ":
                    {
                        DimensionData data = TransferDistanceDimensionData(markupElement, namespaceManager);
                        if (data == null)
                        {
                            return;
                        }

                        VertexToVertexModel dimension2D = new VertexToVertexModel(graphics2DModel, (VertexToVertexData)data);

                        dimension2D.Initialize();
                        graphics2DModel.MarkupsModel.DimensionsModel.AddMarkupModel(dimension2D);
                        break;
                    }
                case "diameter":
                    {
                        DimensionData data = TransferCircleByThreeVerticesData(markupElement, namespaceManager);
                        if (data == null)
                        {
                            return;
                        }

                        CircleByThreeVerticesModel dimension2D = new CircleByThreeVerticesModel(graphics2DModel, (CircleByThreeVerticesData)data);

                        dimension2D.Initialize();
                        graphics2DModel.MarkupsModel.DimensionsModel.AddMarkupModel(dimension2D);
                        break;
                    }
                case "angle4pt":
                case "angle":
                    {
                        DimensionData data = TransferAngleData(markupElement, namespaceManager);
                        if (data == null)
                        {
                            return;
                        }

                        AngleModel dimension2D = null;

                        // FourVerticesAngleData is tested first because a four-point angle is also
                        // a ThreeVerticesAngleData; the reverse order would build three-point
                        // models for both.
                        if (data is FourVerticesAngleData fourVertices)
                        {
                            dimension2D = new FourVerticesAngleModel(graphics2DModel, fourVertices);
                        }
                        else if (data is ThreeVerticesAngleData threeVertices)
                        {
                            dimension2D = new ThreeVerticesAngleModel(graphics2DModel, threeVertices);
                        }

                        if (dimension2D == null)
                        {
                            break;
                        }

                        dimension2D.Initialize();
                        graphics2DModel.MarkupsModel.DimensionsModel.AddMarkupModel(dimension2D);

                        break;
                    }
                case "area":
                    {
                        DimensionData data = TransferAreaByVerticesData(markupElement, namespaceManager);
                        if (data == null)
                        {
                            return;
                        }

                        BoundaryAreaByVerticesModel dimension2D = new BoundaryAreaByVerticesModel(graphics2DModel, (BoundaryAreaByVerticesData)data);

                        dimension2D.Initialize();
                        graphics2DModel.MarkupsModel.DimensionsModel.AddMarkupModel(dimension2D);
                        break;
                    }
            }
        }

        /// <summary>
        /// Imports the legacy measurement markup3d.
        /// </summary>
        /// <param name="markupElement">The markup element.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <param name="graphics3DModel">The graphics3 d model.</param>
        public static void ImportLegacyMeasurementMarkup3D(XElement markupElement, XmlNamespaceManager namespaceManager, Graphics3DModel graphics3DModel)
        {
            DimensionData dimData;
            DimensionModel dimension3D = null;

            // TYPE is required. Most cases only set dimension3D, which is initialized and added
            // once after the switch; the bounding box and note cases add their own models and
            // leave it null.
            string elementType = markupElement.Attribute("TYPE").Value;

            switch (elementType)
            {
                case "distance":
                    {
                        dimData = TransferDistanceCoordinateFromVertexData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new VertexToVertexModel(graphics3DModel, (VertexToVertexData)dimData);

                        break;
                    }
                case "vertex":
                    {
                        dimData = TransferDistanceCoordinateData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new ArcCenterCoordinatesModel(graphics3DModel, (ArcCenterCoordinatesData)dimData);

                        break;
                    }
                case "massproperties":
                    {
                        dimData = TransferPhysicalPropertiesDimensionData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new PhysicalPropertiesModel(graphics3DModel, (PhysicalPropertiesData)dimData);
                        
                        break;
                    }
                case "boundbox":
                    {
                        dimData = TransferBoundingBoxData(markupElement, namespaceManager, graphics3DModel, out List<AxisLengthData> axisDimDatas);
                
                        // Null means the box was empty or its assembly path matched no scene item;
                        // in both cases nothing is added.
                        if(!(dimData is BoundingBoxData boundingBoxData)) return;

                        BoundingBoxModel boundingBoxModel = new BoundingBoxModel(graphics3DModel, boundingBoxData);

                        foreach (var axisDimData in axisDimDatas)
                        {
                            // Each axis length is created with the box model as its parent and
                            // copies the box's note font, colors, comments, decimals, unit and
                            // hyperlink, then is initialized and added both to the dimensions and
                            // to the box's children.
                            AxisLengthModel axisLengthModel =
                                AxisLengthModel.Create(graphics3DModel ,
                                    axisDimData.AnchorPoint1,
                                    axisDimData.AnchorPoint2,
                                    axisDimData.InsertPoint,
                                    axisDimData.AxisType,
                                    boundingBoxModel);

                            axisLengthModel.NoteFont = boundingBoxModel.NoteFont;
                            axisLengthModel.NoteColor = boundingBoxModel.NoteColor;
                            axisLengthModel.NoteBackgroundColor = boundingBoxModel.NoteBackgroundColor;
                            axisLengthModel.Comments = boundingBoxModel.Comments;
                            axisLengthModel.DecimalPlaces = boundingBoxModel.DecimalPlaces;
                            axisLengthModel.LengthUnit = boundingBoxModel.LengthUnit;
                            axisLengthModel.Hyperlink = boundingBoxModel.Hyperlink;

                            axisLengthModel.HyperlinkUpdated();
                            axisLengthModel.Initialize();

                            graphics3DModel.MarkupsModel.DimensionsModel.AddMarkupModel(axisLengthModel);
                            boundingBoxModel.AddChild(axisLengthModel, true);
                        }

                        // The box is initialized after its children are attached, and it is told
                        // about its relative coordinate system only when TransferDimensionData
                        // found one.
                        boundingBoxModel.Initialize();

                        if (boundingBoxModel.RelativeCoordinateSystem != null)
                        {
                            boundingBoxModel.NotifyOfRelativeCoordinateSystemChanged();
                        }
                        graphics3DModel.MarkupsModel.DimensionsModel.AddMarkupModel(boundingBoxModel);

                        break;
                    }
                case "2PtDraftAngle":
                    {
                        dimData = TransferDraftAngleFromTwoVerticesData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new TwoVerticesDraftAngleModel(graphics3DModel, (TwoVerticesDraftAngleData)dimData);

                        break;
                    }
                case "3ptangle":
                    {
                        dimData = TransferDraftAngleFromThreeVerticesData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new ThreeVerticesAngleModel(graphics3DModel, (ThreeVerticesAngleData)dimData);

                        break;
                    }
                case "3ptcircle":
                    {
                        // The same CTYPE and DTYPE values that TransferArcCoordinateData accepts,
                        // compared case-insensitively; other combinations add nothing.
                        if ((markupElement.Attribute("CTYPE").Value.Equals("Circle", StringComparison.OrdinalIgnoreCase) || markupElement.Attribute("CTYPE").Value.Equals("Arc", StringComparison.OrdinalIgnoreCase))
                            && (markupElement.Attribute("DTYPE").Value.Equals("Diameter", StringComparison.OrdinalIgnoreCase) || markupElement.Attribute("DTYPE").Value.Equals("Radius", StringComparison.OrdinalIgnoreCase) || markupElement.Attribute("DTYPE").Value.Equals("ArcLength", StringComparison.OrdinalIgnoreCase)))
                        {
                            dimData = TransferArcCoordinateData(markupElement, namespaceManager, graphics3DModel);
                            if (dimData == null)
                            {
                                return;
                            }

                            ArcDimensionData arcData = (ArcDimensionData)dimData;

                            dimension3D = new ArcDimensionModel(graphics3DModel, arcData);
                        }
                        break;
                    }
                // PTYPE selects edge length, tube length or boundary center; any other value adds
                // nothing.
                case "FreeEdge":
                    //each of these models looks for a valid dimdata
                    if (markupElement.Attribute("PTYPE").Value.Equals("Length", StringComparison.OrdinalIgnoreCase))
                    {
                        dimData = TransferSumOfConnectedEdgesData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new SumOfConnectedEdgesModel(graphics3DModel, (SumOfConnectedEdgesData)dimData);
                    }
                    else if (markupElement.Attribute("PTYPE").Value.Equals("Pipe", StringComparison.OrdinalIgnoreCase))
                    {
                        dimData = TransferTubeLengthDimensionData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new TubeLengthModel(graphics3DModel, (TubeLengthData)dimData);
                    }
                    else if (markupElement.Attribute("PTYPE").Value.Equals("Center", StringComparison.OrdinalIgnoreCase))
                    {
                        dimData = TransferBoundaryCenterByEdgesData(markupElement, namespaceManager, graphics3DModel);
                        if (dimData == null)
                        {
                            return;
                        }

                        dimension3D = new BoundaryCenterByEdgesModel(graphics3DModel, (BoundaryCenterByEdgesData)dimData);
                    }

                    break;
                case "note":
                    {
                        // NTYPE "WithPoint" makes an anchored 3D note and "NoPoint" a free one,
                        // compared case-insensitively; other values add nothing.
                        if (markupElement.Attribute("NTYPE").Value.Equals("WithPoint", StringComparison.OrdinalIgnoreCase))
                        {
                            //create the model
                            Vertex3DNoteData noteData = TransferVertexNote3DData(markupElement, namespaceManager);
                            if (noteData == null)
                            {
                                return;
                            }

                            Vertex3DNoteModel noteModel = new Vertex3DNoteModel(graphics3DModel, noteData);
                            noteModel.Initialize();

                            graphics3DModel.MarkupsModel.NotesModel.AddMarkupModel(noteModel);
                        }
                        else if (markupElement.Attribute("NTYPE").Value.Equals("NoPoint", StringComparison.OrdinalIgnoreCase))
                        {
                            //create the model
                            Note3DData noteData = TransferStickyMarkupData(markupElement, namespaceManager);
                            if (noteData == null)
                            {
                                return;
                            }

                            Note3DModel noteModel = new Note3DModel(graphics3DModel, noteData);
                            noteModel.Initialize();

                            graphics3DModel.MarkupsModel.NotesModel.AddMarkupModel(noteModel);
                        }

                        break;
                    }
                case "note2d":
                    {
                        Note2DData noteData = TransferNote2DData(markupElement, namespaceManager);
                        if (noteData == null)
                        {
                            return;
                        }

                        // note2d markups become screen-space notes whose position
                        // TransferNote2DData has already mapped into the -1 to 1 range.
                        Note2DModel noteModel = new Note2DModel(graphics3DModel, noteData);
                        noteModel.Initialize();

                        graphics3DModel.MarkupsModel.NotesModel.AddMarkupModel(noteModel);
                        break;
                    }
            }
            
            if (dimension3D != null)
            {
                dimension3D.Initialize();
                graphics3DModel.MarkupsModel.DimensionsModel.AddMarkupModel(dimension3D);
            }
        }

        public static void ImportLegacyMarkups2D(XDocument drawingDocument, XmlNamespaceManager namespaceManager, Graphics2DModel graphics2DModel)
        {
            // Markups from every PAGE under DXDOC go into the same 2D model; ToList takes the full
            // set before any import runs.
            foreach (XElement markupElement in drawingDocument.XPathSelectElements("sf:DXDOC/sf:PAGE/sf:MARKUP", namespaceManager).ToList())
            {
                // TYPE is matched case-insensitively against LegacyMarkupTypes, and numeric text
                // also parses, so "1" selects TextMarkup; unknown types are skipped.
                if (markupElement.HasAttributes &&
                    Enum.TryParse(markupElement.Attribute("TYPE").Value, true, out LegacyMarkupTypes type))
                {
                    switch (type)
                    {
                        case LegacyMarkupTypes.MeasurementMarkup:
                            ImportLegacyMeasurementMarkup(markupElement, namespaceManager, graphics2DModel);
                            break;

                        case LegacyMarkupTypes.TextMarkup:
                            ImportLegacyTextMarkup(markupElement, namespaceManager, graphics2DModel);
                            break;

                        case LegacyMarkupTypes.LineMarkup:
                            ImportLegacyLine2DMarkup(markupElement, namespaceManager, graphics2DModel);
                            break;

                        case LegacyMarkupTypes.ShapeMarkup:
                            ImportLegacyShapeMarkup(markupElement, namespaceManager, graphics2DModel);
                            break;
                    }
                }
            }
        }
        #endregion

        #region ACT3D preview extraction
        /// <summary>
        /// Loads the preview3D.
        /// </summary>
        /// <param name="filePath">The file path of the act file that we are extracting the hsf contents from.</param>
        /// <param name="gradientEnabled">The option that controls whether or not GradientBackground is enabled.</param>
        /// <param name="windowBackgroundColor">The background color.</param>
        /// <param name="updateProcessingAction">The action that updates the viewer toolbar with the import progress.</param>
        /// <returns></returns>
        public static Preview3DData LoadPreview3D(string filePath, string gradientEnabled,
            string windowBackgroundColor, Action<int> updateProcessingAction, bool antiAliasing = true, uint antiAliasingLevel = 4)
        {
            // Any exception in the steps below is shown in an error box, and a default
            // Preview3DData with a null Control is returned instead.
            try
            {
                //load preview3D
                var viewModel = HpsViewFactory.Create();
                var model = Factory.CreateModel();
                viewModel.AttachModel(model);

                // The file is imported straight into the root segment of the newly created model.
                Stream.ImportOptionsKit kit = new Stream.ImportOptionsKit()
                    .SetSegment(model.GetSegmentKey());

                //import the file into the view model's model
                IONotifier notifier = Stream.File.Import(filePath, kit);
                
                IOResult status;
                // Blocks the calling thread, polling every 100 ms and reporting progress as a
                // percentage until the import leaves the in-progress state.
                while ((status = notifier.Status(out float percent)) == IOResult.InProgress)
                {
                    updateProcessingAction((int)(percent * 100));

                    System.Threading.Thread.Sleep(100);
                }

                // Reports 99 rather than 100, since the view still has to be built after the
                // import ends.
                updateProcessingAction(99);

                SprocketsControl viewControl = new SprocketsControl();

                // The preview gets its own control on the DirectX 11 driver, with anti-aliasing on
                // at level 4 unless the caller passes other values.
                viewControl.Initialize(Window.Driver.DirectX11, "ViewControl",
                    new Visualization3DOptions
                    {
                        AntiAliasing = antiAliasing,
                        AntiAliasingLevel = antiAliasingLevel
                    }, null);

                //attach this view model to the view
                viewControl.Canvas.AttachViewAsLayout(viewModel);

                //view operators
                viewControl.Canvas.GetFrontView().GetOperatorControl().Push(new MouseWheelOperator(), Operator.Priority.Low)
                    .Push(new ZoomOperator(MouseButtons.ButtonMiddle()))
                    .Push(new PanOperator(MouseButtons.ButtonRight()))
                    .Push(new OrbitOperator(MouseButtons.ButtonLeft()));

                //lights
                var lightsModel = new LightsModel(viewModel.GetSegmentKey());
                viewModel.GetSegmentKey().GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);

                //background
                if (!string.IsNullOrEmpty(gradientEnabled) && bool.Parse(gradientEnabled) && !string.IsNullOrEmpty(windowBackgroundColor))
                {
                    //we need to compute a contrast color since in this case (the viewer's initial state)
                    //the user has not yet set their background color
                    RGBAColor windowContrastColor = ColorUtilities.ComputeGradientContrastColor(
                        SerializationUtilities.DeserializeToColor(windowBackgroundColor));

                    viewModel.GetSegmentKey().GetSubwindowControl().SetBackground(Subwindow.Background.GradientBottomToTop);
                    viewModel.GetSegmentKey().GetMaterialMappingControl().SetWindowContrastColor(
                        windowContrastColor);
                }
                else
                {
                    viewModel.GetSegmentKey().GetSubwindowControl().SetBackground(Subwindow.Background.SolidColor);
                }

                // The window color is set whenever a background color is given, with or without a
                // gradient.
                if (!string.IsNullOrEmpty(windowBackgroundColor))
                {
                    viewModel.GetSegmentKey().GetMaterialMappingControl().SetWindowColor(
                        ColorUtilities.RGBAColorFromColor(SerializationUtilities.DeserializeToColor(windowBackgroundColor)));
                }
                // Fits the camera to the imported geometry before the control is handed back.
                viewModel.FitWorld();

                //assign the preview3D data
                return new Preview3DData(viewControl, lightsModel);
            }
            catch (Exception e)
            {
                MessageBox.Show($"{e.Message}{Environment.NewLine}{e.InnerException?.Message}" ?? string.Empty, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return new Preview3DData();
        }
        #endregion

        static PellenixImportExportUtilities()
        {
            // Runs once, before the class is first used; the graphics object for the desktop
            // window gives the screen's logical pixels per inch, e.g. 96 at 100% scaling or 144 at
            // 150%.
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                LogicalPixelsPerInch = Gdi32.GetDeviceCaps(graphics.GetHdc(), LogPixelsY);
            }
        }

        #region Types
        /// <summary>
        /// The names are matched case-insensitively against a markup's TYPE attribute, and numeric
        /// text maps by position (0 for MeasurementMarkup to 3 for LineMarkup), so reordering the
        /// members changes which numbers select which import.
        /// </summary>
        public enum LegacyMarkupTypes
        {
            MeasurementMarkup,
            TextMarkup,
            ShapeMarkup,
            LineMarkup
        }

        /// <summary>
        /// The default value, returned when LoadPreview3D fails, has a null Control and a null
        /// LightsModel.
        /// </summary>
        public struct Preview3DData
        {
            public System.Windows.Forms.UserControl Control;
            public LightsModel LightsModel;

            public Preview3DData(System.Windows.Forms.UserControl control, LightsModel lightsModel)
            {
                Control = control;
                LightsModel = lightsModel;
            }
        }

        #endregion
    }
}
