/*
 * Writes open graphics documents into one zip package. A temporary folder is filled with a
 * thumbnail, an optional 3D preview, and one subfolder per document holding HSF and PRC geometry
 * plus XML for markups, views, analyses, layouts and metadata. Documents.xml is then saved and the
 * folder is zipped to the target path. ExportFile drives the whole run: it publishes progress,
 * checks the cancellation token between stages, and decides whether the result goes through a held
 * file lock or into a new file. Subassemblies are either embedded as PRC files or, in shattered
 * mode, saved as separate packages through SaveSubassemblyItemModel, and their file locks are
 * handed back in the caller's ExportConfigurationModel. Two static option kits are built on first
 * use and shared by every instance, so the PRC kit's per-model settings are reapplied on each
 * export.
 */
using HPS;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Serialization;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis;
using SpinFire.IO.Data.Analysis.ModelCompare;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Drawings;
using SpinFire.IO.Data.Interfaces;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Calibration;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.IO.Data.Sectioning;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Utilities;
using Guid = System.Guid;
using Convert = System.Convert;
using Type = System.Type;
using ViewItemModel = SpinFire.Graphics.Models.Views.ViewItemModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using System.Windows;
using File = HPS.Exchange.File;
using CADModel = HPS.Exchange.CADModel;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// ExportModel that defines exporting the SpinFire project file format (.ACT3D).
    /// </summary>
    public class PellenixExportModel : ExportModel
    {
        #region Constants

        /// <summary>
        /// The PRC options kit is built once per process and shared by every instance. Its BRep
        /// compression, BRep removal and tessellation compression are reset on each call.
        /// </summary>
        private static HPS.Exchange.ExportPRCOptionsKit m_exportPRCDefaultOptionsKit;

        /// <summary>
        /// Built on the first HSF export with every stream compression switch turned off, then
        /// reused unchanged for all later HSF exports in the process.
        /// </summary>
        private static HPS.Stream.ExportOptionsKit m_exportOptionsKit;
        /// <summary>
        /// Chosen once in the constructor. True saves subassemblies as separate part packages and
        /// keeps the target extension as given; false embeds them as PRC files and forces the ACT3D
        /// extension.
        /// </summary>
        private readonly bool m_SaveShatteredAssembly = false;

        /// <summary>
        /// Entry-name encoding passed to every ZipFile.CreateFromDirectory call here, so the main
        /// package and each part package name their entries the same way.
        /// </summary>
        private static readonly Encoding Utf8EncodingWithoutBom = new ZipEntryNameEncoding();
        #endregion

        #region Data Members
        /// <summary>
        /// Backing store for SaveFilePath, set from the constructor's filePath argument.
        /// </summary>
        private string m_SavedFilePath;

        /// <summary>
        /// Backing store for Options. ExportToPRC reads its BRep and tessellation settings on each
        /// call, so it must be set before any PRC export.
        /// </summary>
        private PellenixOptions m_PellenixOptions;

        /// <summary>
        /// The options used for exporting using the <see cref="PellenixExportModel"/>.
        /// </summary>
        public PellenixOptions Options
        {
            get { return m_PellenixOptions; }
            protected set { m_PellenixOptions = value; }
        }

        /// <summary>
        /// SaveFilePath
        /// </summary>
        public override string SaveFilePath
        {
            get { return m_SavedFilePath; }
            set { m_SavedFilePath = value; }
        }
        #endregion
        #region Static Public Methods

        /// <summary>
        /// Writes the thumbnail to a .png file.
        /// </summary>
        private static void WriteThumbnailToPng(BitmapImage thumbnailSource, string exportTempDirPath)
        {
            // A null thumbnail leaves Thumb.png out of the package entirely. Otherwise
            // FileMode.Create replaces any earlier file of that name in the temp folder.
            if (thumbnailSource != null)
            {
                using (var fs = new FileStream(ZlpPathHelper.Combine(exportTempDirPath, "Thumb.png"), FileMode.Create, FileAccess.Write))
                {
                    var encoder = new PngBitmapEncoder();
                    // The BitmapImage is wrapped in a single frame and PNG-encoded straight into
                    // the file stream, which the using block flushes and closes.
                    encoder.Frames.Add(BitmapFrame.Create(thumbnailSource));
                    encoder.Save(fs);
                }
            }
        }

        /// <summary>
        /// Sends a <see cref="ProcessingValueMessage"/> if the eventAggregator is not null.
        /// </summary>
        private static void SaveDebugPublishProgressMessage(IEventAggregator eventAggregator, double value)
        {
            // A null aggregator simply suppresses the report. ExportFile passes fractions between
            // 0 and 1, for example 0.02 before the preview and 0.03 after it.
            if (eventAggregator != null)
                eventAggregator.PublishOnUIThread(new ProcessingValueMessage(value));

            return;
        }

        /// <summary>
        /// Sends a <see cref="ProcessingMessageMessage"/> if the eventAggregator is not null.
        /// </summary>
        private static void SaveDebugPublishMessage(IEventAggregator eventAggregator, string text)
        {
            // Same null rule as the progress helper. The text is a status line, such as a
            // localized resource string followed by an ellipsis.
            if (eventAggregator != null)
                eventAggregator.PublishOnUIThread(new ProcessingMessageMessage(text));

            return;
        }

        /// <summary>
        /// Writes one XmlSerializer document for the given type to filePath, creating or replacing
        /// the file. The object must be serializable as that type or Serialize throws, and the
        /// exception reaches the caller's handler.
        /// </summary>
        private static void SerializeToFile(object data, Type type, string filePath)
        {
            // Shared writer settings from SerializationUtilities, so every XML file in the package
            // is formatted the same way.
            XmlWriterSettings settings = SerializationUtilities.XmlWriterSettings;

            using (XmlWriter xmlWriter = XmlWriter.Create(filePath, settings))
            {
                var serializer = new XmlSerializer(type);
                serializer.Serialize(xmlWriter, data);
            }
        }

        /// <summary>
        /// Writes one HPS segment and its subtree to an HSF file and blocks until the export
        /// finishes, so the file is complete before the folder is zipped.
        /// </summary>
        private static void ExportModelSegmentToHSF(string fileName, HPS.SegmentKey segment)
        {
            // Lazy initialization: the first caller builds the kit, and later callers, including
            // other instances, reuse it as is.
            if (m_exportOptionsKit == null)
            {
                m_exportOptionsKit = new HPS.Stream.ExportOptionsKit();
                m_exportOptionsKit.SetColorCompression(false).SetConnectivityCompression(false).SetImageCompression(false)
                                         .SetIndexCompression(false).SetNormalCompression(false)
                                         .SetParameterCompression(false).SetVertexCompression(false);
            }
            // Wait() blocks this thread until the HPS export completes.
            HPS.Stream.File.Export(fileName, segment, m_exportOptionsKit).Wait();
        }

        /// <summary>
        /// Writes a view's captured geometry state to '&lt;viewId&gt;.geostate' in the document
        /// folder; a null geometryData writes nothing. Any failure is shown in a message box on the
        /// UI thread and swallowed, so one failing view does not stop the rest of the export.
        /// </summary>
        private static void SaveGeometryData(string viewId, GeometryData geometryData, string exportTempDirPath, Graphics3DModel graphics3DModel)
        {
            // Write geometry state data to file if it is not null.
            if (geometryData != null)
            {
                string geostateFileName = $"{viewId}.geostate";
                string geostate3DPath = ZlpPathHelper.Combine(exportTempDirPath, geostateFileName);

                FileStream fileStream = null;

                try
                {
                    // FileMode.Create replaces any existing file of the same name.
                    fileStream = new FileStream(geostate3DPath, FileMode.Create);

                    // Once the BinaryWriter owns the stream it disposes it. fileStream is cleared
                    // just after, so the finally block disposes it only if the stream opened but
                    // the writer was never created.
                    using (var writer = new BinaryWriter(fileStream))
                    {
                        // fileStream is protected against multithreading issues because the using statement points to a different IDisposable and any further references to fileStream are not accessible!
                        fileStream = null;
                        geometryData.Write(graphics3DModel, writer);
                    }
                }
                catch (Exception ex)
                {
                    // The message box is marshalled to the UI thread because this method can run
                    // off it. ex.ToString() is passed as the detail text.
                    Execute.OnUIThread(() =>
                    {
                        SpinFire.Controls.MessageBox.MessageBox.Show(ex.Message, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK,
                            MessageBoxImage.Error, ex.ToString());
                    });
                }
                finally
                {
                    fileStream?.Dispose();
                }
            }
        }

        /// <summary>
        /// Acts only for a Graphics3DModel with SavePreview3D set. It records the model's
        /// background colour and gradient flag on the Documents root and exports its whole model
        /// segment to HSF. The last argument is the full Preview3D.hsf file path that ExportFile
        /// builds, not a directory.
        /// </summary>
        private static void SaveDocumentPreview3D(GraphicsModel activeModel, IEventAggregator eventAggregator, XElement act3DDocumentElement, string exportTempDirPath)
        {
            Graphics3DModel graphics3DModel = activeModel as Graphics3DModel;

            if (graphics3DModel != null && graphics3DModel.SavePreview3D)
            {
                SaveDebugPublishMessage(eventAggregator, $"{Application.Current?.TryFindResource("Saving3DPreview")}...");
                act3DDocumentElement.Add(new XAttribute("Preview3DBackground", graphics3DModel.WindowBackgroundColor));
                act3DDocumentElement.Add(new XAttribute("Preview3DGradientEnabled", graphics3DModel.GradientEnabled));
                ExportModelSegmentToHSF(exportTempDirPath, activeModel.ModelSegmentKey);
            }
        }

        /// <summary>
        /// Adds a 2D Document element to Documents and writes the drawing geometry into the
        /// document folder. A single drawing whose matrix is identity apart from a zero third
        /// diagonal entry is stored as Model.hsf with no Drawings.xml. Any other case writes one
        /// HSF per model key plus Drawings.xml carrying each drawing's modelling matrix.
        /// </summary>
        private static void SaveDocument2D(string exportTempDirPath, Graphics2DModel graphics2DModel, XElement act3dDocuments, string documentName, string documentGuid)
        {
            act3dDocuments.Add(new XElement("Document", new XAttribute("Name", documentName),
              new XAttribute("GUID", documentGuid),
              new XAttribute("Type", "2D"),
              new XAttribute("Background", graphics2DModel.WindowBackgroundColor.SerializeToString()),
              new XAttribute("IsExplorerVisible", graphics2DModel.IsExplorerVisible),
              new XAttribute("ExplorerWidth", graphics2DModel.ExplorerWidth)));

            // The shortcut needs exactly one model key. DrawingRoot.Children is read by the same
            // index as ModelKeys, so child 0 supplies the transform for key 0.
            if (graphics2DModel.ModelKeys.Count == 1)
            {
                HPS.MatrixKit modellingMatrix;
                graphics2DModel.DrawingRoot.Children[0].SegmentKey.ShowModellingMatrix(out modellingMatrix);

                modellingMatrix.ShowElements(out var elements);

                // Element 10 is the third diagonal entry of the 4x4 matrix. A flat drawing may
                // carry 0 there; it is replaced by 1 only for the identity test, so a matrix that
                // is identity except for that 0 still qualifies.
                if (elements[10] == 0.0f)
                {
                    // SetElement returns the changed kit, so the result has to be reassigned.
                    modellingMatrix = modellingMatrix.SetElement(10, 1.0f);
                    // Identity after the adjustment means no translation, rotation or other
                    // scaling, so the drawing can be stored without any matrix.
                    if (modellingMatrix.IsIdentity())
                    {
                        // Returning here leaves Drawings.xml out, so a single untransformed
                        // drawing is stored as Model.hsf alone.
                        ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath, "Model.hsf"), graphics2DModel.ModelKeys[0]);
                        return;
                    }
                }
            }


            // General case: count walks ModelKeys and DrawingRoot.Children together and doubles as
            // the array slot.
            int count = 0;
            DrawingsData drawingsData = new DrawingsData { Drawings = new DrawingData[graphics2DModel.ModelKeys.Count] };
            foreach (var modelKey in graphics2DModel.ModelKeys)
            {
                string guidString = Guid.NewGuid().ToString();

                HPS.MatrixKit modellingMatrix;
                graphics2DModel.DrawingRoot.Children[count].SegmentKey.ShowModellingMatrix(out modellingMatrix);

                modellingMatrix.ShowElements(out var elements);

                // Each drawing gets a fresh GUID that names both its HSF file and its Drawings.xml
                // entry. The 16 matrix elements are stored as read, without the zero-diagonal
                // adjustment used above.
                drawingsData.Drawings[count] = new DrawingData
                {
                    Guid = guidString,
                    ModellingMatrix = elements
                };

                ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath, guidString + ".hsf"), modelKey);
                count++;
            }
            // Written after every HSF so the index lists all drawings. With two model keys it
            // holds two entries, and the folder holds two GUID-named HSF files.
            SerializeToFile(drawingsData, typeof(DrawingsData), ZlpPathHelper.Combine(exportTempDirPath, "Drawings.xml"));
        }

        /// <summary>
        /// Stores every section profile's data in SectionProfiles.xml in list order; with no
        /// profiles, no file is written.
        /// </summary>
        private static void SaveLayouts(string exportTempDirPath, Graphics3DModel graphics3DModel)
        {
            int layoutCount = graphics3DModel.SectionProfileModels.Count;
            if (layoutCount > 0)
            {
                SectionProfilesData sectionProfilesData = new SectionProfilesData
                {
                    Items = new SectionProfileData[layoutCount]
                };

                for (int iItem = 0; iItem < layoutCount; iItem++)
                {
                    sectionProfilesData.Items[iItem] = graphics3DModel.SectionProfileModels[iItem].SectionProfileData;
                }

                SerializeToFile(sectionProfilesData, typeof(SectionProfilesData), ZlpPathHelper.Combine(exportTempDirPath, "SectionProfiles.xml"));
            }
        }

        /// <summary>
        /// Serializes data of type TData into an in-memory XDocument and returns its root. The root
        /// is then embedded as a child element of a Document entry instead of going to a separate
        /// file.
        /// </summary>
        private static XElement SerializeToXML<TData>(TData layoutsData)
        {
            XDocument act3D_XDoc = new XDocument();

            using (XmlWriter xmlWriter = act3D_XDoc.CreateWriter())
            {
                // Mapping the empty prefix to the empty namespace suppresses the xsi and xsd
                // namespace declarations that XmlSerializer would otherwise add to the root.
                XmlSerializerNamespaces emptyNs = new XmlSerializerNamespaces();
                emptyNs.Add("", "");
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(TData), "");
                xmlSerializer.Serialize(xmlWriter, layoutsData, emptyNs);
            }

            return act3D_XDoc.Root;
        }

        /// <summary>
        /// Writes a markup collection to fileName under the folder only when it has at least one
        /// item, so empty markup kinds leave no file behind. Items must be non-null or the Length
        /// check throws.
        /// </summary>
        private static void CreateDataFile<markupDataList, markupData>(markupDataList markups, string markupXmlFilePath, string fileName)
            where markupDataList : IMarkupsData<markupData>, new()
            where markupData : MarkupData
        {
            if (markups.Items.Length > 0)
                SerializeToFile(markups, typeof(markupDataList), ZlpPathHelper.Combine(markupXmlFilePath, fileName));
        }

        /// <summary>
        /// Notes, stamps and shapes follow the same pattern: turn the kind's markup models into
        /// data objects, then write the file only if any exist.
        /// </summary>
        private static void SaveNotes(SpinFire.Graphics.Models.Markups.MarkupsModel markupsModel, string markupXmlFilePath)
        {
            NotesData notesData = InitializeMarkupsData<NotesData, NoteData>(markupsModel.NotesModel.MarkupModels.ToList());
            CreateDataFile<NotesData, NoteData>(notesData, markupXmlFilePath, "Notes.xml");
        }

        /// <summary>
        /// Stamps.xml is written only from the 2D branch of ExportFile, not for 3D documents.
        /// </summary>
        private static void SaveStamps(SpinFire.Graphics.Models.Markups.MarkupsModel markupsModel, string markupXmlFilePath)
        {
            StampsData notesData = InitializeMarkupsData<StampsData, StampData>(markupsModel.StampsModel.MarkupModels.ToList());
            CreateDataFile<StampsData, StampData>(notesData, markupXmlFilePath, "Stamps.xml");
        }

        /// <summary>
        /// Like stamps, shapes are saved only from the 2D branch of ExportFile.
        /// </summary>
        private static void SaveShapes(SpinFire.Graphics.Models.Markups.MarkupsModel markupsModel, string markupXmlFilePath)
        {
            ShapesData shapesData = InitializeMarkupsData<ShapesData, ShapeData>(markupsModel.ShapesModel.MarkupModels.ToList());
            CreateDataFile<ShapesData, ShapeData>(shapesData, markupXmlFilePath, "Shapes.xml");
        }

        /// <summary>
        /// Saves user coordinate systems and which one is active. The built-in global system is
        /// filtered out of the items, and selecting it (or having none active) stores a null active
        /// id.
        /// </summary>
        private static void SaveCoordinateSystems(SpinFire.Graphics.Models.Markups.MarkupsModel markupsModel, string markupXmlFilePath)
        {
            CoordinateSystemsData coordinateSystemsData = InitializeMarkupsData<CoordinateSystemsData, CoordinateSystemData>(markupsModel.CoordinateSystemsModel.MarkupModels.Where(m => !(m is GlobalCoordinatesModel)).ToList());

            if (markupsModel.CoordinateSystemsModel.ActiveCoordinateSystem != null &&
                !ReferenceEquals(markupsModel.CoordinateSystemsModel.ActiveCoordinateSystem, markupsModel.CoordinateSystemsModel.GlobalCoordinates))
            {
                coordinateSystemsData.ActiveCoordinateSystem = markupsModel.CoordinateSystemsModel.ActiveCoordinateSystem.GUID.ToString();
            }
            else
            {
                coordinateSystemsData.ActiveCoordinateSystem = null;
            }

            CreateDataFile<CoordinateSystemsData, CoordinateSystemData>(coordinateSystemsData, markupXmlFilePath, "CoordinateSystems.xml");
        }

        /// <summary>
        /// Converts markup models into a TMarkupsData container, one item per model in list order.
        /// copying is handed to UpdateBeforeSerialization, and saved values are refreshed only when
        /// copying is false. When modelFolderPath is given, projection-area markups also export
        /// their files there under the projection area's ImageGuid.
        /// </summary>
        public static TMarkupsData InitializeMarkupsData<TMarkupsData, TMarkupData>(List<MarkupModel> markupModels, string modelFolderPath = null, bool copying = false)
            where TMarkupsData : IMarkupsData<TMarkupData>, new()
            where TMarkupData : MarkupData
        {
            var markupsData = new TMarkupsData();
            // A null list leaves Items at the container's default value. An empty list yields an
            // empty array, which CreateDataFile then skips.
            if (markupModels != null)
            {
                markupsData.Items = new TMarkupData[markupModels.Count];
                for (int iMarkup = 0; iMarkup < markupModels.Count; iMarkup++)
                {
                    MarkupModel markupModel = markupModels[iMarkup];
                    var markupData = markupModel.MarkupData;

                    markupData.UpdateBeforeSerialization(copying);
                    // The cast throws InvalidCastException if a model's data is not a TMarkupData,
                    // so callers must pass lists taken from the matching markup kind.
                    markupsData.Items[iMarkup] = (TMarkupData)markupData;

                    if (!copying)
                    {
                        markupsData.Items[iMarkup].UpdateSavedValues();
                    }

                    if (modelFolderPath != null)
                    {
                        var projectionAreaData = markupData as ProjectionAreaData;
                        if (projectionAreaData != null)
                            markupModel.ExportFiles(modelFolderPath, projectionAreaData.ImageGuid);
                    }
                }
            }

            return markupsData;
        }

        /// <summary>
        /// Saves measurements and prepends a calibration record when the document's calibration
        /// factor differs from 1.
        /// </summary>
        private static void SaveDimensions(SpinFire.Graphics.Models.Markups.MarkupsModel markupsModel, string markupXmlFilePath)
        {
            // HasListEntry filters out measurements without a list entry. markupXmlFilePath
            // doubles as modelFolderPath, so projection-area files land in the document folder
            // beside Measurements.xml.
            DimensionsData dimensionsData = InitializeMarkupsData<DimensionsData, DimensionData>(markupsModel.DimensionsModel.MarkupModels.Where(m => m.HasListEntry).ToList(), markupXmlFilePath);

            // Tolerance check against the default factor of 1: a factor of 1.0000000001 counts as
            // default and is omitted, while 25.4 is stored.
            if (Math.Abs(markupsModel.DimensionsModel.GraphicsModel.CalibrationFactor - 1) > 1e-08) // Skip default Calibration Factors.
            {
                // Example: three measurements with factor 25.4 give a four-item array, with
                // CalibrationFactorData at index 0 and the measurements copied to indices 1 to 3
                // in their original order.
                DimensionData[] oldDimensionsDataItems = dimensionsData.Items;
                dimensionsData.Items = new DimensionData[oldDimensionsDataItems.Length + 1];
                dimensionsData.Items[0] = new CalibrationFactorData
                {
                    CalibrationFactor = markupsModel.DimensionsModel.GraphicsModel.CalibrationFactor
                };
                Array.Copy(oldDimensionsDataItems, 0, dimensionsData.Items, 1, oldDimensionsDataItems.Length);
            }

            // Because the calibration record counts as an item, Measurements.xml is written even
            // with no measurements whenever the factor is not 1.
            CreateDataFile<DimensionsData, DimensionData>(dimensionsData, markupXmlFilePath, "Measurements.xml");
        }

        /// <summary>
        /// Adds a 3D Document element (display settings, export flags and embedded layouts) and
        /// writes the PRC geometry and external metadata into the document folder. With
        /// subassemblyItemModel set, only that subassembly's model and metadata are written; this
        /// is how part packages are built.
        /// </summary>
        private void SaveDocument3D(GraphicsModel model, XElement act3DDocuments, string exportTempDirPath, string documentName, string documentGuid, bool isPartiallyLoaded, bool isShatteredAssembly, CancellationToken cancellationToken, SubassemblyItemModel subassemblyItemModel = null)
        {
            SubassemblyItemModel SubassemblyItemModel = subassemblyItemModel;

            Graphics3DModel graphics3DModel = model as Graphics3DModel;
            bool importHiddenObjects = false;
            // Hidden-object import is recorded only when the import model implements
            // IImportHiddenObjects; any other import model records false.
            if (graphics3DModel.ImportModel is IImportHiddenObjects importHiddenObjectsController)
            {
                importHiddenObjects = importHiddenObjectsController.ImportHiddenObjects;
            }

            XElement document3D = new XElement("Document", new XAttribute("Name", documentName),
              new XAttribute("GUID", documentGuid),
              new XAttribute("Type", "3D"),
              new XAttribute("Background", graphics3DModel.WindowBackgroundColor.SerializeToString()),
              new XAttribute("GradientBackgroundEnabled", graphics3DModel.GradientEnabled),
              new XAttribute("IsExplorerVisible", graphics3DModel.IsExplorerVisible),
              new XAttribute("ExplorerWidth", graphics3DModel.ExplorerWidth),
              new XAttribute("AnimateTransitions", graphics3DModel.AnimateTransitions),
              new XAttribute("BRepCompression", (graphics3DModel.BRepCompression).ToString()),
              new XAttribute("IncludeBRep", (graphics3DModel.IncludeBRep).ToString()),
              new XAttribute("TessellationCompression",
                          (graphics3DModel.TessellationCompression).ToString()),
              new XAttribute("IsPartiallyLoaded",
              isPartiallyLoaded),
              new XAttribute("IsShatteredAssembly", isShatteredAssembly),
              new XAttribute("HiddenObjectsEnabled", importHiddenObjects));

            // Layout data is embedded as a child of this Document element, not written to its own
            // file.
            document3D.Add(SerializeToXML(graphics3DModel.GetGraphicsLayoutsData()));

            act3DDocuments.Add(document3D);

            // Choice of PRC layout: a subassembly, or a document with exactly one CAD model,
            // writes a single Model.prc. Zero or several CAD models go through
            // SaveCADModelItemModel, which names files by id and adds Models.xml.
            if (SubassemblyItemModel != null)
                SaveCADSubAssemblyRootItemModel(SubassemblyItemModel, exportTempDirPath, cancellationToken);
            else if (graphics3DModel.CADModelItemModels.Count == 1)
                SaveCADSubAssemblyRootItemModel(graphics3DModel.CADModelItemModels[0], exportTempDirPath, cancellationToken);
            else
                SaveCADModelItemModel(graphics3DModel.CADModelItemModels.ToArray(), exportTempDirPath, cancellationToken);

            // Write the external metadata data to xml file.
            SaveExternalMetadataData(exportTempDirPath, graphics3DModel, isShatteredAssembly, SubassemblyItemModel);
        }

        /// <summary>
        /// Writes one CAD model to Model.prc using the item's own tessellation compression choice.
        /// A null CADModel is passed on as a null model rather than wrapped.
        /// </summary>
        private void SaveCADSubAssemblyRootItemModel(CADSubAssemblyRootItemModel cadSubAssemblyItemModel, string exportTempDirPath, CancellationToken cancellationToken) => ExportToPRC(filepath: ZlpPathHelper.Combine(exportTempDirPath, "Model.prc"),
                cadModel: cadSubAssemblyItemModel.CADModel == null ? null : new CADModel(cadSubAssemblyItemModel.CADModel),
                cancellationToken,
                useTessellationCompression: cadSubAssemblyItemModel.CompressTessellation);

        /// <summary>
        /// Writes each CAD model to '&lt;Id&gt;.prc' and records in Models.xml the id and the
        /// modelling matrix of its segment, converted from float to double. An empty array still
        /// writes Models.xml, with no items.
        /// </summary>
        private void SaveCADModelItemModel(CADModelItemModel[] cadModelItemModels, string exportTempDirPath, CancellationToken cancellationToken)
        {
            var numberOfModelItems = cadModelItemModels.Length;
            ModelsData modelsData = new ModelsData() { Items = new ModelData[numberOfModelItems] };

            for (int iItem = 0; iItem < numberOfModelItems; iItem++)
            {
                var cadModelItemModel = cadModelItemModels[iItem];
                // Write the prc file.
                string cadFileName = $"{cadModelItemModel.Id}.prc";
                ExportToPRC(ZlpPathHelper.Combine(exportTempDirPath, cadFileName),
                    cadModel: new CADModel(cadModelItemModel.CADModel),
                    cancellationToken,
                    useTessellationCompression: cadModelItemModel.CompressTessellation);

                // When ShowElements reports no matrix, the model is stored with a null matrix.
                if (!cadModelItemModel.SegmentKey.GetModellingMatrixControl().ShowElements(out float[] matrixElements))
                {
                    modelsData.Items[iItem] = new ModelData()
                    {
                        Guid = cadModelItemModel.Id,
                        ModellingMatrix = null
                    };
                }
                else
                {
                    modelsData.Items[iItem] = new ModelData()
                    {
                        Guid = cadModelItemModel.Id,
                        ModellingMatrix = Array.ConvertAll(matrixElements, matrixElement => (double)matrixElement)
                    };
                }
            }

            SerializeToFile(modelsData, typeof(ModelsData), ZlpPathHelper.Combine(exportTempDirPath, "Models.xml"));
        }

        /// <summary>
        /// Exports the CAD model to a .prc file using the export options.
        /// </summary>
        private void ExportToPRC(string filepath, CADModel cadModel, CancellationToken cancellationToken, bool? useTessellationCompression = null)
        {
            // The PRC kit is created from the library defaults on the first export in the process.
            // Attribute removal is switched off once here and stays off for every later export.
            if (m_exportPRCDefaultOptionsKit == null)
            {
                m_exportPRCDefaultOptionsKit = HPS.Exchange.ExportPRCOptionsKit.GetDefault();
                m_exportPRCDefaultOptionsKit.SetAttributeRemoval(false);
            }

            // Set on every call because the kit is shared. A per-model tessellation value overrides Options;
            // null falls back to the options.
            m_exportPRCDefaultOptionsKit.SetBRepCompression(Options.BRepCompression);
            m_exportPRCDefaultOptionsKit.SetBRepRemoval(!Options.IncludeBRep);
            m_exportPRCDefaultOptionsKit.SetTessellationCompression(useTessellationCompression ?? Options.TessellationCompression);

            // Waits on the HPS export notifier through NotifierManager, passing the cancellation
            // token. The status it reports is discarded, so callers check cancellationToken
            // themselves afterwards.
            NotifierManager.WaitForNotifier(File.ExportPRC(cadModel, filepath, m_exportPRCDefaultOptionsKit), cancellationToken, out _);
        }

        /// <summary>
        /// Saves the document to a .act3d file.
        /// </summary>
        /// <param name="saveFilePath">Target file path.</param>
        /// <param name="graphicsModelsByName">Graphics Models to save.</param>
        /// <param name="activeModel">Active graphics model to save.</param>
        /// <param name="savingTime">Time to save the document (filled by this method).</param>
        /// <param name="errorMessage">Error message (filled by this method).</param>
        /// <param name="createSubassembliesDataForUnloadedSubassemblies">Creates Subassemblies Data for all AssemblyItemModels for files without Subasemblies.Xml that are not actual Subassemblies.</param>
        /// <returns>True if Save was successful, else false.</returns>
        public bool ExportFile(string saveFilePath, Dictionary<string, GraphicsModel> graphicsModelsByName, GraphicsModel activeModel, out TimeSpan savingTime, out string errorMessage, bool createSubassembliesDataForUnloadedSubassemblies = false, ExportConfigurationModel exportConfigurationsModel = null)
        {
            // Convenience overload. The thumbnail is the active model's screenshot without layout
            // (none when activeModel is null), and no progress aggregator or cancellation token is
            // used.
            return ExportFile(saveFilePath, graphicsModelsByName, activeModel?.GetScreenshotWithoutLayout(), activeModel, null,
                out savingTime, out errorMessage, createSubassembliesDataForUnloadedSubassemblies, exportConfigurationsModel);
        }

        /// <summary>
        /// Saves the document to a .act3d file.
        /// </summary>
        /// <param name="saveFilePath">Target file path.</param>
        /// <param name="graphicsModelsByName">Graphics Models to save.</param>
        /// <param name="activeModel">Active graphics model to save.</param>
        /// <param name="savingTime">Time to save the document (filled by this method).</param>
        /// <param name="errorMessage">Error message (filled by this method).</param>
        /// <param name="createSubassembliesDataForUnloadedSubassemblies">Creates Subassemblies Data for all AssemblyItemModels for files without Subasemblies.Xml that are not actual Subassemblies.</param>
        /// <param name="events">Optional event aggregator.</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns>True if Save was successful, else false.</returns>
        public bool ExportFile(string saveFilePath, Dictionary<string, GraphicsModel> graphicsModelsByName,
            BitmapImage thumbnailSource, GraphicsModel activeModel, IEventAggregator events,
            out TimeSpan savingTime, out string errorMessage, bool createSubassembliesDataForUnloadedSubassemblies = false,
            ExportConfigurationModel exportConfigurationsModel = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // errorMessage starts empty and is set only by a failed lock attempt or a caught
            // exception. startingTime is used to measure the whole save.
            errorMessage = string.Empty;
            DateTime startingTime = DateTime.Now;
            // Without a configuration model no one can take over a new lock, so it is released
            // after writing, as for a copy.
            exportConfigurationsModel ??= new ExportConfigurationModel { KeepSourceFilesLock = true };

            // True when a lock on the target exists, whether the caller passed it in or this call
            // took it.
            bool lockACT3DFile = false;
            // True only when this call took the target lock itself, so it must either hand the
            // lock on or release it.
            bool tempLockACT3DFile = false;
            // Part-file locks for shattered saves. It is filled from the caller's LockedFiles or
            // by SaveShatteredAssemblyModels.
            Dictionary<string, FileStream> subassemblyAct3DLockedFiles = new Dictionary<string, FileStream>();


            // Stream holding the target lock. When set, the package bytes are written into it
            // instead of replacing the file.
            FileStream lockedFile = null;

            // If act3d source file is locked, store lockedFile inside lockedFile and keep saving lockACT3DFile as false
            // and continue on using the same process as before. If act3d source file is not locked, store result of
            // CreateLockedFileStreamForACT3DFiles in a temp variable (tempLockACT3DFile), since we don't care about
            // locking act3d export file.
            if (exportConfigurationsModel?.LockedFiles != null)
            {
                // The caller's target lock is expected as the first entry of LockedFiles. Only
                // that entry is compared with saveFilePath, using ordinal string equality.
                var keyValuePair = exportConfigurationsModel.LockedFiles.FirstOrDefault();
                lockedFile = keyValuePair.Key == saveFilePath ? keyValuePair.Value : null;
                lockACT3DFile = lockedFile != null;

                if (lockACT3DFile)
                {
                    // The remaining entries are part-file locks. They are copied into a new
                    // dictionary that this save can change before handing it back.
                    subassemblyAct3DLockedFiles = exportConfigurationsModel.LockedFiles
                        .Where(a => a.Key != keyValuePair.Key) // Save everything but the export file.
                        .ToDictionary(a => a.Key, a => a.Value);
                }
            }

            // With no caller lock and locking enabled in settings, a new lock is taken on the
            // target. If that fails, the save stops before any temp folder is made and returns
            // false with the manager's error text.
            if (!lockACT3DFile && ApplicationSettings.Default.LockACT3DFilesEnabled)
            {
                lockedFile = ModelFileManager.CreateLockedFileStreamForACT3DFiles(saveFilePath, out errorMessage);
                if (lockedFile == null)
                {
                    savingTime = default(TimeSpan);
                    return false;
                }

                // Marks the lock as owned by this call: after a successful save it is handed on in
                // LockedFiles, otherwise it is released in finally.
                tempLockACT3DFile = true;
            }

            // Recomputed so it covers a lock taken just above as well as one passed in. With
            // locking disabled and no lock passed, it is false.
            lockACT3DFile = lockedFile != null;

            // Both temp folders are deleted in finally, including after an early cancellation
            // return.
            string exportTempDirPath = null;
            string droppedTempDir = null;

            try
            {
                // A fresh temp folder named after the format holds the package contents until they
                // are zipped.
                exportTempDirPath = DirectoryUtilities.CreateTempDirectory(PellenixName, true);
                ZlpIOHelper.CreateDirectory(exportTempDirPath);
                // Thumb.png goes in the package root, beside Documents.xml.
                WriteThumbnailToPng(thumbnailSource, exportTempDirPath);

                // Root of Documents.xml. Each saved document adds one Document element here, and
                // the application version is stamped on it.
                XElement act3dDocuments = new XElement("Documents");
                act3dDocuments.Add(new XAttribute("Version", ApplicationProperties.StringVersion));

                SaveDebugPublishProgressMessage(events, 0.02);
                // The preview is exported before any document, into the package root as
                // Preview3D.hsf.
                SaveDocumentPreview3D(activeModel, events, act3dDocuments, ZlpPathHelper.Combine(exportTempDirPath, "Preview3D.hsf"));

                SaveDebugPublishProgressMessage(events, 0.03);

                // Cancellation returns false with a zero saving time. The return still runs the
                // finally block, which releases a lock taken here and deletes the temp folder.
                if (cancellationToken.IsCancellationRequested)
                {
                    savingTime = default(TimeSpan);
                    return false;
                }

                // The XDocument wraps the same element that the document saves keep adding to, so
                // it is saved only after the loop.
                XDocument act3D_XDoc = new XDocument(act3dDocuments);

                int iModel = 0;
                // Each document gets an equal slice of the 0.97 left after 0.03. Example: two
                // documents give prog = 0.485, so the second starts at 0.515. With an empty
                // dictionary this float division by zero gives infinity, but the loop body does
                // not run.
                float prog = (1f - 0.03f) / (graphicsModelsByName.Count);

                foreach (var graphicsModelNameKeyValuePair in graphicsModelsByName)
                {
                    float curProg = iModel * prog + 0.03f;
                    // Slices are split into 6 steps, or 7 for 3D documents. A 2D document advances
                    // 3 steps in its branch and 3 shared ones, which fills its slice. A 3D
                    // document also advances 3 plus 3, ending at six sevenths of its slice: for a
                    // single 3D document the step is 0.97/7 ≈ 0.139 and the last report is ≈
                    // 0.861.
                    int parts = 6; // the number of parts to split progress into
                    if (graphicsModelNameKeyValuePair.Value.Type == DocumentType.Document3D)
                        parts++;

                    // Incremented before the work, so curProg above is computed from the
                    // pre-increment index.
                    iModel++;

                    string documentName = graphicsModelNameKeyValuePair.Value.DocumentName;

                    SaveDebugPublishProgressMessage(events, curProg);
                    SaveDebugPublishMessage(events, string.Format($"{Application.Current?.TryFindResource("SavingDocumentModel")}...", documentName));

                    // Each document's files go into their own GUID-named subfolder, and the same
                    // GUID is written as the Document element's GUID attribute.
                    string guidString = Guid.NewGuid().ToString();
                    string documentTempDirPath = ZlpPathHelper.Combine(exportTempDirPath, guidString);
                    ZlpIOHelper.CreateDirectory(documentTempDirPath);

                    // Only the last extension is stripped: 'Housing.rev2.stp' becomes
                    // 'Housing.rev2', and a name without a dot is kept whole.
                    int lastDotIndex = documentName.LastIndexOf(".", StringComparison.Ordinal);
                    string documentNameWithoutExtension = lastDotIndex != -1
                        ? documentName.Substring(0, lastDotIndex)
                        : documentName;

                    // Requires both the Type flag and the runtime class. A model that is neither
                    // 2D nor 3D gets no Document element but still has notes and measurements
                    // saved below.
                    if (graphicsModelNameKeyValuePair.Value.Type == DocumentType.Document2D &&
                        graphicsModelNameKeyValuePair.Value is Graphics2DModel graphics2DModel)
                    {
                        SaveDocument2D(documentTempDirPath, graphics2DModel, act3dDocuments, documentNameWithoutExtension,
                            guidString);
                        curProg += prog / parts;
                        SaveDebugPublishProgressMessage(events, curProg);
                        SaveStamps(graphicsModelNameKeyValuePair.Value.MarkupsModel, documentTempDirPath);
                        curProg += prog / parts;
                        SaveDebugPublishProgressMessage(events, curProg);
                        SaveShapes(graphicsModelNameKeyValuePair.Value.MarkupsModel, documentTempDirPath);
                        curProg += prog / parts;
                        SaveDebugPublishProgressMessage(events, curProg);
                        // Cancellation is checked after the 2D-only stamps and shapes, before the
                        // shared notes and measurements.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            savingTime = default(TimeSpan);
                            return false;
                        }
                    }
                    else
                    {
                        if (graphicsModelNameKeyValuePair.Value.Type == DocumentType.Document3D &&
                            graphicsModelNameKeyValuePair.Value is Graphics3DModel graphics3DModel)
                        {
                            // The shattered flag comes from this instance and the partial-loading
                            // flag from the model; both end up as Document attributes.
                            SaveDocument3D(graphicsModelNameKeyValuePair.Value, act3dDocuments, documentTempDirPath,
                                documentNameWithoutExtension, guidString, graphics3DModel.IsLoadedPartially, m_SaveShatteredAssembly, cancellationToken);

                            if (cancellationToken.IsCancellationRequested)
                            {
                                savingTime = default(TimeSpan);
                                return false;
                            }

                            curProg += prog / parts;
                            SaveDebugPublishProgressMessage(events, curProg);

                            // Loaded subassemblies are saved either as separate part packages
                            // (shattered) or as PRC files inside this document folder, each way
                            // with a Subassemblies.xml index.
                            if (graphics3DModel.SubassemblyItemModels != null && graphics3DModel.SubassemblyItemModels.Count > 0)
                            {
                                if (m_SaveShatteredAssembly)
                                    SaveShatteredAssemblyModels(saveFilePath, graphics3DModel, documentTempDirPath, subassemblyAct3DLockedFiles, cancellationToken);
                                else
                                    SaveSimpleAssemblyModels(graphics3DModel, documentTempDirPath, cancellationToken);

                                // With the caller's target lock, the part locks taken or released above
                                // are handed back in its LockedFiles, after the target entry.
                                if (m_SaveShatteredAssembly && lockACT3DFile && !tempLockACT3DFile)
                                    exportConfigurationsModel.LockedFiles = exportConfigurationsModel.LockedFiles.Where(a => a.Key == saveFilePath).Concat(subassemblyAct3DLockedFiles).ToDictionary(a => a.Key, a => a.Value);
                            }
                            else if (createSubassembliesDataForUnloadedSubassemblies)
                            {
                                // No subassemblies are loaded but an index is requested. Every
                                // scene item containing subassemblies is listed in
                                // Subassemblies.xml under a non-shattered '.ACT3D' file name, so
                                // the index exists even though no subassembly geometry is written.
                                var assemblyItemModels = new List<AssemblyItemModel>();
                                foreach (var genericAssemblyItemModel in graphics3DModel.Scene.GetDescendantItemsContainingSubassemblies())
                                {
                                    assemblyItemModels.Add(genericAssemblyItemModel);
                                }
                                WriteSubassembliesXml(assemblyItemModels, graphics3DModel, documentTempDirPath, saveShatteredAssembly: false);
                            }

                            if (cancellationToken.IsCancellationRequested)
                            {
                                savingTime = default(TimeSpan);
                                return false;
                            }

                            // Writes the model-compare geometry and ModelCompares.xml.
                            // ExternalMetadata.xml was already written inside SaveDocument3D.
                            SaveExternalMetadataModels(graphics3DModel, documentTempDirPath, cancellationToken);

                            if (cancellationToken.IsCancellationRequested)
                            {
                                savingTime = default(TimeSpan);
                                return false;
                            }

                            // Each of these writes its XML only when it has entries; the analyses
                            // also write one HSF per result.
                            SaveAnalysisContoursModels(graphics3DModel, documentTempDirPath);
                            SaveAnalysisWallThicknessModels(graphics3DModel, documentTempDirPath);
                            SaveCurvatureAnalysisModels(graphics3DModel, documentTempDirPath);
                            SaveUserViewsData(graphics3DModel.Views3DModel.UserViewGroupModel.GetViewItemModels(), documentTempDirPath, graphics3DModel);
                            SaveLayouts(documentTempDirPath, graphics3DModel);
                            SaveGraphics3DViewsData(documentTempDirPath, graphics3DModel);
                            SaveModelItemMaterialsData(documentTempDirPath, graphics3DModel);

                            curProg += prog / parts;
                            SaveDebugPublishProgressMessage(events, curProg);
                            SaveCoordinateSystems(graphics3DModel.MarkupsModel, documentTempDirPath);

                            curProg += prog / parts;
                            SaveDebugPublishProgressMessage(events, curProg);
                        }
                    }

                    // Shared tail for every document type: notes and measurements are saved for 2D
                    // and 3D alike.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        savingTime = default(TimeSpan);
                        return false;
                    }

                    curProg += prog / parts;
                    SaveDebugPublishProgressMessage(events, curProg);
                    SaveNotes(graphicsModelNameKeyValuePair.Value.MarkupsModel, documentTempDirPath);

                    curProg += prog / parts;
                    SaveDebugPublishProgressMessage(events, curProg);
                    SaveDimensions(graphicsModelNameKeyValuePair.Value.MarkupsModel, documentTempDirPath);

                    curProg += prog / parts;
                    SaveDebugPublishProgressMessage(events, curProg);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        savingTime = default(TimeSpan);
                        return false;
                    }
                }

                // Saved only after every document has added its Document element, and before
                // zipping so that it is included in the package.
                act3D_XDoc.Save(ZlpPathHelper.Combine(exportTempDirPath, "Documents.xml"));

                // The extension passed is 'ACT3D', the literal with its leading dot removed.
                // Shattered saves keep the target path exactly as given.
                if (!m_SaveShatteredAssembly)
                    saveFilePath = ZlpPathHelper.ChangeExtension(saveFilePath, ".ACT3D".Remove(0, 1));

                // delete the file if it already exists
                if (ZlpIOHelper.FileExists(saveFilePath) && !lockACT3DFile)
                    ZlpIOHelper.DeleteFile(saveFilePath);

                // The non-short-circuit '|' evaluates IsPathLong even when a lock exists. Long
                // paths and locked targets are zipped into a second temp folder and then put in
                // place by copying or by writing through the lock. An existing target is not
                // deleted while locked, because its stream is rewritten in place.
                if (ZlpIOHelper.IsPathLong(saveFilePath) | lockACT3DFile)
                {
                    droppedTempDir = DirectoryUtilities.CreateTempDirectory(PellenixName, true);
                    if (!ZlpIOHelper.DirectoryExists(droppedTempDir))
                    {
                        ZlpIOHelper.CreateDirectory(droppedTempDir);
                    }
                    // The zip keeps the target's file name inside the dropped folder.
                    var filePathInDroppedDir = ZlpPathHelper.Combine(droppedTempDir, ZlpPathHelper.GetFileNameFromFilePath(saveFilePath));

                    // includeBaseDirectory is false, so package entries sit at the zip root:
                    // Documents.xml, Thumb.png, and one folder per document GUID.
                    ZipFile.CreateFromDirectory(exportTempDirPath, filePathInDroppedDir, CompressionLevel.Optimal, false,
                        Utf8EncodingWithoutBom);

                    if (lockACT3DFile)
                    {
                        // Write directly to the locked file stream.
                        byte[] filebytes = ZlpIOHelper.ReadAllBytes(filePathInDroppedDir);

                        // SetLength truncates first, so a shorter package leaves no trailing bytes
                        // of the old file. For example, a 5 MB file rewritten with a 3 MB package
                        // ends at 3 MB. The stream then writes from offset 0.
                        lockedFile.SetLength(filebytes.Length);
                        lockedFile.Seek(0, SeekOrigin.Begin);
                        lockedFile.Write(filebytes, 0, filebytes.Length);

                        // If the lock acti3dFile is false, then it means that the setting has been off during this
                        // export. If that is the case, then we can just dispose of this lockedFile right away, since
                        // capturing file write times after establishing a lockedFile should not even happen.
                        if (exportConfigurationsModel.KeepSourceFilesLock || !ApplicationSettings.Default.LockACT3DFilesEnabled)
                        {
                            // The lock is released when no one will take it over
                            // (KeepSourceFilesLock) or when locking was turned off. The manager's
                            // record and any LockedFiles entry for the target are cleared before
                            // the stream closes.
                            ModelFileManager.SetLockedFile(saveFilePath, null);
                            exportConfigurationsModel.LockedFiles?.Remove(saveFilePath);
                            lockedFile.Close();
                        }
                    }
                    else
                    {
                        // Overwrite is false; an existing target was deleted above because no lock
                        // was held.
                        ZlpIOHelper.CopyFile(filePathInDroppedDir, saveFilePath, false);
                    }
                }
                else
                {
                    // Short path and no lock: the zip is created directly at the target, which was
                    // deleted above if it existed.
                    ZipFile.CreateFromDirectory(exportTempDirPath, saveFilePath, CompressionLevel.Optimal, false,
                        Utf8EncodingWithoutBom);
                }

                // Dispose and close all the temporary streams no matter what is the result of the acti3dFile.
                if (tempLockACT3DFile && !exportConfigurationsModel.KeepSourceFilesLock)
                {
                    // Hand-off of a lock taken by this call. Every lock previously recorded in
                    // TempLockedFiles and LockedFiles is released and disposed, then LockedFiles
                    // is rebuilt to hold the target lock followed by any part locks.
                    if (exportConfigurationsModel.TempLockedFiles != null)
                    {
                        foreach (var keyValuePair in exportConfigurationsModel.TempLockedFiles)
                        {
                            if (keyValuePair.Value != null)
                            {
                                ModelFileManager.SetLockedFile(keyValuePair.Key, null);
                                keyValuePair.Value.Dispose();
                            }
                        }
                        exportConfigurationsModel.TempLockedFiles.Clear();
                    }

                    if (exportConfigurationsModel.LockedFiles != null)
                    {
                        foreach (var keyValuePair in exportConfigurationsModel.LockedFiles)
                        {
                            if (keyValuePair.Value != null)
                            {
                                ModelFileManager.SetLockedFile(keyValuePair.Key, null);
                                keyValuePair.Value.Dispose();
                            }
                        }
                        exportConfigurationsModel.LockedFiles.Clear();
                    }
                    else
                    {
                        // LockedFiles is created when the caller had none, so the hand-off below
                        // has a dictionary to fill.
                        exportConfigurationsModel.LockedFiles = new Dictionary<string, FileStream>();
                    }

                    // The target entry goes first, matching what the caller-lock check at the
                    // start of ExportFile reads back.
                    exportConfigurationsModel.LockedFiles.Add(saveFilePath, lockedFile);

                    // If there are any subassemblies locked, add those as well.
                    exportConfigurationsModel.LockedFiles = exportConfigurationsModel.LockedFiles
                        .Concat(subassemblyAct3DLockedFiles)
                        .ToDictionary(a => a.Key, a => a.Value);
                }
                // Return the saving time.
                savingTime = DateTime.Now.Subtract(startingTime);

                return true;
            }
            catch (Exception ex)
            {
                // Any exception during the save becomes the returned error text. Execution
                // continues after finally and returns false with a zero time.
                errorMessage = ex.Message;
            }
            finally
            {
                // A lock this call took and did not hand on in LockedFiles (a cancelled or failed
                // save) is released, as the success path releases one nobody takes over. The part
                // locks it took for a shattered save go with it.
                if (tempLockACT3DFile && exportConfigurationsModel.LockedFiles?.ContainsValue(lockedFile) != true)
                {
                    // The manager's record is cleared before the stream is disposed, the same
                    // order used wherever a lock is released in this file.
                    ModelFileManager.SetLockedFile(saveFilePath, null);
                    lockedFile.Dispose();
                    foreach (var partLock in subassemblyAct3DLockedFiles.Where(a => a.Value != null))
                    {
                        ModelFileManager.SetLockedFile(partLock.Key, null);
                        partLock.Value.Dispose();
                    }
                }

                // Runs on success, failure and cancellation alike; either path may still be null
                // here.
                DirectoryUtilities.Delete(exportTempDirPath);
                DirectoryUtilities.Delete(droppedTempDir);
            }

            // Reached only after the catch; successful and cancelled paths return earlier.
            savingTime = default(TimeSpan);
            return false;
        }

        /// <summary>
        ///  Updates the options when an option model changes.
        /// </summary>
        /// <param name="changedOptionModel"></param>      
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base class applies the changed option first, then this instance's Options object
            // is passed to UpdateOptions.
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(Options);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PellenixExportModel"/> class
        /// that is responsible for exporting to <see cref="PellenixExportModel"/> files.
        /// </summary>
        /// <param name="filePath">Optional filepath.</param>
        /// <param name="pellenixOptions">PellenixOptions </param>
        /// <param name="saveShatteredAssembly">Toggles saving this model to a shattered assembly (.act3dfrg) or simple assembly (.act3d).</param>
        public PellenixExportModel(string filePath, PellenixOptions pellenixOptions, bool saveShatteredAssembly = false)
            : base("ACT3D",
                  new ImportExportOptionsModel("ACT3D",
                      ImportExportModel.GetSettings(pellenixOptions ?? new PellenixOptions())))
        {
            // Settings for the base options model come from pellenixOptions, or from a new
            // PellenixOptions when it is null. Options itself is set to the argument exactly as
            // passed.
            m_SavedFilePath = filePath;
            Options = pellenixOptions;
            DisplayName = PellenixName;
            Prefix = "Export";
            ExportModelType = ExportModelType.ACT3D;
            // Assigned here because the field is readonly; it fixes the save mode for every
            // ExportFile call on this instance.
            m_SaveShatteredAssembly = saveShatteredAssembly;
        }
        #endregion

        #region Other Utilities
        /// <summary>
        /// Writes Subassemblies.xml, mapping each assembly item's tree path to the package file
        /// name it is stored under. The name is the item's file name with the part extension
        /// (shattered) or '.ACT3D' appended unless already present: 'Gear.prt' becomes
        /// 'Gear.prt.ACT3D', while 'Gear.ACT3D' is kept. The extension comparison is
        /// case-sensitive.
        /// </summary>
        private static void WriteSubassembliesXml(List<AssemblyItemModel> assemblyItemModels, Graphics3DModel graphics3DModel, string exportTempDirPath, bool saveShatteredAssembly)
        {
            // Subassemblies.xml

            var numberOfAssemblyItems = assemblyItemModels.Count;
            SubassembliesData subassembliesData = new SubassembliesData
            {
                Items = new SubassemblyData[numberOfAssemblyItems]
            };
            for (int iItem = 0; iItem < numberOfAssemblyItems; iItem++)
            {
                AssemblyItemModel assemblyItemModel = assemblyItemModels[iItem];
                string assemblyItemFileName = ZlpPathHelper.GetFileNameFromFilePath(assemblyItemModel.GetFileName());
                string act3DFileName;
                if (saveShatteredAssembly)
                    act3DFileName = ZlpPathHelper.GetExtension(assemblyItemFileName).Equals(PellenixImportExportUtilities.PellenixShatteredAssemblyPartFileExtension) ? assemblyItemFileName : assemblyItemFileName + PellenixImportExportUtilities.PellenixShatteredAssemblyPartFileExtension;
                else
                    act3DFileName = ZlpPathHelper.GetExtension(assemblyItemFileName).Equals(".ACT3D") ? assemblyItemFileName : assemblyItemFileName + ".ACT3D";
                subassembliesData.Items[iItem] = new SubassemblyData
                {
                    AssemblyTreePath = graphics3DModel.GetAssemblyPath(assemblyItemModel),
                    FileName = act3DFileName
                };
            }
            SerializeToFile(subassembliesData, typeof(SubassembliesData), ZlpPathHelper.Combine(exportTempDirPath, "Subassemblies.xml"));
        }

        /// <summary>
        /// Saves a subassembly to its own file, writing through the locked file stream when file locking is enabled.
        /// </summary>
        private void SaveSubassemblyItemModel(string saveFilePath, SubassemblyItemModel subassemblyItemModel, ref FileStream lockedFile, CancellationToken cancellationToken)
        {
            // Saves one subassembly as a standalone single-document package at saveFilePath.
            // lockedFile is both input and output: an existing lock is reused, a new one may be
            // taken here, and either is left open for the caller to track.
            string exportTempDirPath = null;
            string droppedTempDir = null;

            try
            {
                // Read from settings on each call, so a null lockedFile with locking enabled means
                // a new lock is attempted.
                bool lockACT3DFile = ApplicationSettings.Default.LockACT3DFilesEnabled;

                if (lockACT3DFile && lockedFile == null)
                {
                    // On failure the error is shown in a UI-thread message box and nothing is
                    // written; lockedFile stays null for the caller.
                    lockedFile = ModelFileManager.CreateLockedFileStreamForACT3DFiles(saveFilePath, out string lockErrorMessage);
                    if (lockedFile == null)
                    {
                        Execute.OnUIThread(() =>
                        {
                            SpinFire.Controls.MessageBox.MessageBox.Show(lockErrorMessage, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK,
                                MessageBoxImage.Error, null);
                        });
                        return;
                    }
                }

                exportTempDirPath = DirectoryUtilities.CreateTempDirectory(PellenixName, true);
                ZlpIOHelper.CreateDirectory(exportTempDirPath);

                XElement act3dDocuments = new XElement("Documents");
                act3dDocuments.Add(new XAttribute("Version", ApplicationProperties.StringVersion));

                XDocument act3D_XDoc = new XDocument(act3dDocuments);

                string guidString = Guid.NewGuid().ToString();
                string documentTempDirPath = ZlpPathHelper.Combine(exportTempDirPath, guidString);
                ZlpIOHelper.CreateDirectory(documentTempDirPath);

                // A subassembly without its own Graphics3DModel produces a package whose
                // Documents.xml holds no Document element and no thumbnail.
                Graphics3DModel graphics3DModel = subassemblyItemModel.Graphics3DModel;
                if (graphics3DModel != null)
                {
                    // The thumbnail is the owning Graphics3DModel's screenshot, taken with this
                    // subassembly passed in.
                    WriteThumbnailToPng(graphics3DModel.GetScreenshotWithoutLayout(subassemblyItemModel), exportTempDirPath);
                    // The document is named after the part file without its extension and is saved
                    // as fully loaded and not shattered. Passing the subassembly limits the PRC
                    // and metadata to it.
                    SaveDocument3D(graphics3DModel, act3dDocuments, documentTempDirPath,
                        ZlpPathHelper.GetFileNameWithoutExtension(saveFilePath), guidString, false, false, cancellationToken, subassemblyItemModel);
                }

                // On cancellation this returns before Documents.xml is written, so no package is
                // produced; finally still removes the temp folders.
                if (cancellationToken.IsCancellationRequested)
                    return;

                act3D_XDoc.Save(ZlpPathHelper.Combine(exportTempDirPath, "Documents.xml"));

                // delete the file if it already exists
                if (ZlpIOHelper.FileExists(saveFilePath) && !lockACT3DFile)
                    ZlpIOHelper.DeleteFile(saveFilePath);

                // Same long-path and locked-target handling as ExportFile, except the lock is
                // never released here; it stays with the caller through the ref parameter.
                if (ZlpIOHelper.IsPathLong(saveFilePath) | lockACT3DFile)
                {
                    droppedTempDir = DirectoryUtilities.CreateTempDirectory(PellenixName, true);
                    if (!ZlpIOHelper.DirectoryExists(droppedTempDir))
                    {
                        ZlpIOHelper.CreateDirectory(droppedTempDir);
                    }
                    var filePathInDroppedDir = ZlpPathHelper.Combine(droppedTempDir, ZlpPathHelper.GetFileNameFromFilePath(saveFilePath));

                    ZipFile.CreateFromDirectory(exportTempDirPath, filePathInDroppedDir, CompressionLevel.Optimal, false,
                        Utf8EncodingWithoutBom);

                    if (lockACT3DFile)
                    {
                        // Write directly to the locked file stream.
                        byte[] filebytes = ZlpIOHelper.ReadAllBytes(filePathInDroppedDir);

                        lockedFile.SetLength(filebytes.Length);
                        lockedFile.Seek(0, SeekOrigin.Begin);
                        lockedFile.Write(filebytes, 0, filebytes.Length);
                        // Returning here skips the direct zip below; the dropped folder is deleted
                        // in finally.
                        return;
                    }

                    // Unlocked long path: the zip is copied without overwrite to the target, which
                    // was deleted above if present.
                    ZlpIOHelper.CopyFile(filePathInDroppedDir, saveFilePath, false);
                    return;
                }

                ZipFile.CreateFromDirectory(exportTempDirPath, saveFilePath, CompressionLevel.Optimal, false,
                    Utf8EncodingWithoutBom);
            }
            finally
            {
                // There is no catch here, so exceptions reach ExportFile's handler after the temp
                // folders are removed.
                DirectoryUtilities.Delete(exportTempDirPath);
                DirectoryUtilities.Delete(droppedTempDir);
            }
        }

        /// <summary>
        /// Saves each distinct loaded subassembly as its own part package next to the target file,
        /// reusing and updating the part locks in lockedFiles. It then releases locks for parts not
        /// saved this time and writes Subassemblies.xml into the document folder.
        /// </summary>
        private void SaveShatteredAssemblyModels(string saveFilePath, Graphics3DModel graphics3DModel, string exportTempDirPath, Dictionary<string, System.IO.FileStream> lockedFiles, CancellationToken cancellationToken)
        {
            // Starts as every path currently locked (null when none are). Each saved part removes
            // its own path, so whatever remains afterwards belongs to parts not written by this
            // save.
            HashSet<string> unloadPartFilePaths = lockedFiles != null && lockedFiles.Count > 0
                ? lockedFiles.Keys.ToHashSet()
                : null;

            string targetFolderPath = ZlpPathHelper.GetDirectoryPathNameFromFilePath(saveFilePath);

            // Subassemblies loaded from the same file share one group, and only the first of each
            // group is written, so each part file is saved once.
            foreach (SubassemblyItemModel subassemblyItemModel in graphics3DModel.LoadedSubassembliesByFilePath.Values.Select(_ => _.First()))
            {
                var fragSubassemblyFileName = ZlpPathHelper.GetFileNameFromFilePath(subassemblyItemModel.Parent.GetFileName());
                var fragPellenixSubassemblyFileName = ZlpPathHelper.GetExtension(fragSubassemblyFileName).Equals(PellenixImportExportUtilities.PellenixShatteredAssemblyPartFileExtension) ? fragSubassemblyFileName : fragSubassemblyFileName + PellenixImportExportUtilities.PellenixShatteredAssemblyPartFileExtension;
                // The part path is the target folder plus the parent item's file name, with the
                // part extension added if missing. Example: a target in folder 'out' and parent
                // file 'Arm.prt' give 'out/Arm.prt' followed by the part extension.
                var unloadedFilePath = ZlpPathHelper.Combine(targetFolderPath, fragPellenixSubassemblyFileName);

                // A lock already held for this part path is reused; otherwise the save may take a
                // new one.
                FileStream hostLockedFile = lockedFiles != null && lockedFiles.ContainsKey(unloadedFilePath) ?
                    lockedFiles[unloadedFilePath] : null;

                // The lock passed in may be replaced by a newly created one; it is written back
                // below.
                SaveSubassemblyItemModel(unloadedFilePath, subassemblyItemModel, ref hostLockedFile, cancellationToken);

                // Recorded only when locking is on; a failed lock attempt stores null under the
                // path.
                if (lockedFiles != null && ApplicationSettings.Default.LockACT3DFilesEnabled)
                {
                    lockedFiles[unloadedFilePath] = hostLockedFile;
                }
                unloadPartFilePaths?.Remove(unloadedFilePath);
            }


            // Leftover locks point at part files this save did not write. Their manager records
            // are cleared and their streams disposed so those files are no longer held.
            if (unloadPartFilePaths != null && lockedFiles != null && ApplicationSettings.Default.LockACT3DFilesEnabled)
            {
                foreach (var file in unloadPartFilePaths)
                {
                    if (lockedFiles.ContainsKey(file))
                    {
                        ModelFileManager.SetLockedFile(file, null);
                        lockedFiles[file].Dispose();
                        lockedFiles.Remove(file);
                    }
                }
                unloadPartFilePaths.Clear();
            }

            // Cancellation skips the index; the part packages already written stay on disk.
            if (cancellationToken.IsCancellationRequested)
                return;

            // Every SubassemblyItemModel contributes its parent, so the index has one row per
            // instance even though parts are saved once per file path.
            List<AssemblyItemModel> assemblyItemModels = new List<AssemblyItemModel>();
            foreach (var model in graphics3DModel.SubassemblyItemModels)
            {
                assemblyItemModels.Add(model.Parent);
            }
            // The index goes into the main document's folder with shattered naming, so each entry
            // names a part package file.
            WriteSubassembliesXml(assemblyItemModels, graphics3DModel, exportTempDirPath, saveShatteredAssembly: true);
        }

        /// <summary>
        /// Embedded mode writes one PRC per distinct loaded file, named by the first instance's Id,
        /// inside the document folder. It then writes Subassemblies.xml, mapping every
        /// SubassemblyItemModel's tree path to its Id.
        /// </summary>
        private void SaveSimpleAssemblyModels(Graphics3DModel graphics3DModel, string exportTempDirPath, CancellationToken cancellationToken)
        {
            foreach (var subassemblyItemModel in graphics3DModel.LoadedSubassembliesByFilePath.Values.Select(x => x.First()))
            {
                ExportToPRC(ZlpPathHelper.Combine(exportTempDirPath, $"{subassemblyItemModel.Id}" + ".prc"),
                cadModel: new CADModel(subassemblyItemModel.CADModel),
                cancellationToken,
                useTessellationCompression: subassemblyItemModel.CompressTessellation);

                // Returning on cancellation also skips Subassemblies.xml.
                if (cancellationToken.IsCancellationRequested)
                    return;
            }

            var numberOfAssemblyItems = graphics3DModel.SubassemblyItemModels.Count;
            SubassembliesData subassembliesData = new SubassembliesData
            {
                Items = new SubassemblyData[numberOfAssemblyItems]
            };

            for (int iItem = 0; iItem < numberOfAssemblyItems; iItem++)
            {
                var subassemblyXmlData = new SubassemblyData
                {
                    AssemblyTreePath = graphics3DModel.GetAssemblyPath(graphics3DModel.SubassemblyItemModels[iItem].Parent),
                    Guid = graphics3DModel.SubassemblyItemModels[iItem].Id,
                };
                subassembliesData.Items[iItem] = subassemblyXmlData;
            }
            SerializeToFile(subassembliesData, typeof(SubassembliesData), ZlpPathHelper.Combine(exportTempDirPath, "Subassemblies.xml"));
        }

        /// <summary>
        /// Exports each model-compare result: B-rep compares as PRC using the Options tessellation
        /// setting, others as an HSF of their compare segment, all named by ID. The data of all
        /// compares then goes into ModelCompares.xml. Nothing is written when there are no
        /// compares.
        /// </summary>
        private void SaveExternalMetadataModels(Graphics3DModel graphics3DModel, string exportTempDirPath, CancellationToken cancellationToken)
        {
            if (graphics3DModel.ModelCompareModelsByGuid.Count != 0)
            {
                foreach (var modelCompareModel in graphics3DModel.ModelCompareModelsByGuid.Values)
                {
                    if (modelCompareModel.Type == ModelCompareType.BRep)
                        ExportToPRC(filepath: ZlpPathHelper.Combine(exportTempDirPath, $"{modelCompareModel.ID}" + ".prc"),
                        cadModel: new CADModel(modelCompareModel.CADModel),
                        cancellationToken);
                    else
                        ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath, modelCompareModel.ID + ".hsf"), modelCompareModel.ModelCompareSegment);

                    // Cancellation returns before ModelCompares.xml is written, leaving any
                    // geometry files already written in the temp folder.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                }

                // Built after all geometry files, in the same dictionary order.
                ModelComparesData modelCompareData = new ModelComparesData() { ModelCompares = graphics3DModel.ModelCompareModelsByGuid.Select(x => x.Value.ModelCompareData).ToArray() };

                SerializeToFile(modelCompareData, typeof(ModelComparesData), ZlpPathHelper.Combine(exportTempDirPath, "ModelCompares.xml"));
            }
        }

        /// <summary>
        /// Draft-angle results: one HSF per analysis segment named by ID, and
        /// DraftAngleAnalysis.xml listing those IDs in dictionary order so each entry matches its
        /// file.
        /// </summary>
        private void SaveAnalysisContoursModels(Graphics3DModel graphics3DModel, string exportTempDirPath)
        {
            if (graphics3DModel.DraftAngleAnalysisGraphicsModelsByID.Count != 0)
            {
                foreach (var draftAngleAnalysisModel in graphics3DModel.DraftAngleAnalysisGraphicsModelsByID.Values)
                {
                    ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath, draftAngleAnalysisModel.ID + ".hsf"), draftAngleAnalysisModel.Model.GetSegmentKey());
                }


                DraftAngleAnalysisGraphicsModelsData draftAngleContoursData = new DraftAngleAnalysisGraphicsModelsData()
                {
                    DraftAngleAnalysisGraphicsModels = graphics3DModel.DraftAngleAnalysisGraphicsModelsByID
                        .Select(kvp => kvp.Value.ID).ToArray()
                };
                SerializeToFile(draftAngleContoursData, typeof(DraftAngleAnalysisGraphicsModelsData),
                    ZlpPathHelper.Combine(exportTempDirPath, "DraftAngleAnalysis.xml"));
            }
        }

        /// <summary>
        /// Wall-thickness results follow the same pattern: an HSF per ID plus
        /// WallThicknessAnalysis.xml with the ID list. An empty collection writes nothing.
        /// </summary>
        private void SaveAnalysisWallThicknessModels(Graphics3DModel graphics3DModel, string exportTempDirPath)
        {
            if (graphics3DModel.WallThicknessAnalysisGraphicsModelsByID.Count != 0)
            {
                foreach (var wallThicknessAnalysisGraphicsModelKvp in graphics3DModel
                    .WallThicknessAnalysisGraphicsModelsByID.Values)
                {
                    ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath,
                            $"{wallThicknessAnalysisGraphicsModelKvp.ID}" + ".hsf"),
                        wallThicknessAnalysisGraphicsModelKvp.Model.GetSegmentKey());
                }


                WallThicknessAnalysisGraphicsModelsData wallThicknessAnalysisGraphicsModelsData =
                    new WallThicknessAnalysisGraphicsModelsData()
                    {
                        WallThicknessAnalysisGraphicsModels = graphics3DModel
                            .WallThicknessAnalysisGraphicsModelsByID.Select(kvp => kvp.Value.ID).ToArray()
                    };
                SerializeToFile(wallThicknessAnalysisGraphicsModelsData,
                    typeof(WallThicknessAnalysisGraphicsModelsData),
                    ZlpPathHelper.Combine(exportTempDirPath, "WallThicknessAnalysis.xml"));
            }
        }

        /// <summary>
        /// Curvature results differ only in exporting the analysis model's ModelSegmentKey instead
        /// of a segment from Model.GetSegmentKey().
        /// </summary>
        private void SaveCurvatureAnalysisModels(Graphics3DModel graphics3DModel, string exportTempDirPath)
        {
            if (graphics3DModel.CurvatureAnalysisGraphicsModelsByID.Count != 0)
            {
                foreach (var curvatureAnalysisGraphicsModelKvp in graphics3DModel.CurvatureAnalysisGraphicsModelsByID
                    .Values)
                {
                    ExportModelSegmentToHSF(ZlpPathHelper.Combine(exportTempDirPath,
                            $"{curvatureAnalysisGraphicsModelKvp.ID}" + ".hsf"),
                        curvatureAnalysisGraphicsModelKvp.ModelSegmentKey);
                }


                CurvatureAnalysisGraphicsModelsData curvatureAnalysisGraphicsModelsData =
                    new CurvatureAnalysisGraphicsModelsData()
                    {
                        CurvatureAnalysisGraphicsModels = graphics3DModel.CurvatureAnalysisGraphicsModelsByID
                            .Select(kvp => kvp.Value.ID).ToArray()
                    };
                SerializeToFile(curvatureAnalysisGraphicsModelsData, typeof(CurvatureAnalysisGraphicsModelsData),
                    ZlpPathHelper.Combine(exportTempDirPath, "CurvatureAnalysis.xml"));
            }
        }

        /// <summary>
        /// Saves the User View 3D data from the UserViewGroupModel held within the provided Graphics3DModel.
        /// </summary>
        /// <param name="userViewsList">The view item models of the User Views to be serialized.</param>
        /// <param name="exportTempDirPath">The directory where the User Views data needs to be exported.</param>
        /// <param name="graphics3DModel">The Graphics3DModel the User Views belong to.</param>
        private static void SaveUserViewsData(List<ViewItemModel> userViewsList, string exportTempDirPath, Graphics3DModel graphics3DModel)
        {
            // The startup view is the first one whose data has IsStartup set. Each visited view's
            // data must be a UserViewData, and the found view must be a UserViewItemModel, or the
            // casts throw InvalidCastException.
            var startUpView = (UserViewItemModel)userViewsList.Find(view => ((UserViewData)view.ViewData).IsStartup);

            var numberOfViews = userViewsList.Count;
            // StartUpViewId is null when no view is flagged as startup.
            var userViewsData = new UserViews
            {
                StartUpViewId = startUpView != null ? startUpView.ViewData.ViewId.ToString() : null,
                UserViewsList = new UserViewData[numberOfViews]
            };

            // Write User Views data to xml file.
            for (int ii = 0; ii < numberOfViews; ii++)
            {
                // User Views
                var userViewItemData = (UserViewData)userViewsList[ii].ViewData;
                // The array stores each view's data object; for analysis views, the colour bar is
                // refreshed on that object just below, before serialization.
                userViewsData.UserViewsList[ii] = userViewItemData;

                AnalysisUserViewData analysisUserViewData = userViewItemData as AnalysisUserViewData;
                if (analysisUserViewData != null)
                {
                    AnalysisGeometryData AnalysisGeometry = userViewItemData.Geometry as AnalysisGeometryData;
                    if (AnalysisGeometry != null)
                    {
                        // The null-conditionals store a null colour bar, instead of throwing, when
                        // the analysis graphics model or its view data is null.
                        var tags = AnalysisGeometry.IAnalysisGraphicsModel?.AnalysisUserViewData?.ColorBar;
                        analysisUserViewData.ColorBar = tags;
                    }
                }

                // Save Geometries for Views
                SaveGeometryData(userViewItemData.ViewId.ToString(), userViewItemData.Geometry, exportTempDirPath, graphics3DModel);
            }

            // Since the startup id can only come from the list, the file is written exactly when
            // there is at least one user view.
            if (userViewsData.UserViewsList.Length != 0 || !string.IsNullOrWhiteSpace(userViewsData.StartUpViewId))
            {
                SerializeToFile(userViewsData, typeof(UserViews), ZlpPathHelper.Combine(exportTempDirPath, "UserViews.xml"));
            }
        }

        /// <summary>
        /// Saves the 3D Views and their data from <see cref="Graphics3DModel">Graphics Model.</see>
        /// </summary>
        private void SaveGraphics3DViewsData(string exportTempDirPath, Graphics3DModel graphics3DModel)
        {
            // Walks every graphics view slot up to MaxNumberOfGraphicsViews, skipping empty slots
            // and views that return no data.
            List<Graphics3DViewData> graphics3DViewData = new List<Graphics3DViewData>();

            // Write Graphics3DViews data to xml file.
            for (int ii = 0; ii < graphics3DModel.MaxNumberOfGraphicsViews; ii++)
            {
                if (graphics3DModel.Graphics3DViews[ii] != null)
                {
                    var itemData = graphics3DModel.Graphics3DViews[ii].GetGraphics3DViewData();
                    if (itemData != null)
                    {
                        // The slot index is stored so each view can be matched to its slot. With
                        // slots 0 and 2 filled, indices 0 and 2 are saved, not 0 and 1.
                        itemData.Graphics3DViewIndex = ii;
                        // Geometry state goes to '<Graphics3DViewDataId>.geostate', the same
                        // naming scheme as user views in the same folder, so these ids and view
                        // ids must not coincide.
                        SaveGeometryData(itemData.Graphics3DViewDataId, itemData.Geometry, exportTempDirPath, graphics3DModel);
                        graphics3DViewData.Add(itemData);
                    }
                }
            }

            // Save all instances of Graphics3DViewData contained in the List and write to data to a xml file.
            if (graphics3DViewData.Count != 0)
            {
                // The view data is written in slot order because the list was filled in that
                // order.
                Graphics3DViewsData graphics3DViewsData = new Graphics3DViewsData() { Graphics3DViews = graphics3DViewData.ToArray() };
                SerializeToFile(graphics3DViewsData, typeof(Graphics3DViewsData), ZlpPathHelper.Combine(exportTempDirPath, "Graphics3DViews.xml"));
            }
        }

        /// <summary>
        /// Records each material assignment as material key, item id and assembly path; no file is
        /// written when no item has a material.
        /// </summary>
        private void SaveModelItemMaterialsData(string exportTempDirPath, Graphics3DModel graphics3DModel)
        {
            List<ModelItemMaterialData> modelItemMaterialsData = new List<ModelItemMaterialData>();

            foreach (var keyValuePair in graphics3DModel.MaterialViewModelsByAssemblyItemModel)
            {
                modelItemMaterialsData.Add(new ModelItemMaterialData()
                {
                    MaterialKey = keyValuePair.Value.Key,
                    AssemblyItemId = keyValuePair.Key.Id,
                    AssemblyItemPath = graphics3DModel.GetAssemblyPath(keyValuePair.Key)
                });
            }

            if (modelItemMaterialsData.Count != 0)
            {
                ModelItemMaterialsData modelItemMaterials = new ModelItemMaterialsData() { ModelItemMaterials = modelItemMaterialsData.ToArray() };
                SerializeToFile(modelItemMaterials, typeof(ModelItemMaterialsData), ZlpPathHelper.Combine(exportTempDirPath, "ModelItemMaterials.xml"));
            }
        }

        /// <summary>
        /// Prepares the external metadata from <see cref="Graphics3DModel">3D Model.</see> for serialization
        /// </summary>
        private static void SaveExternalMetadataData(string exportTempDirPath, Graphics3DModel graphics3DModel, bool saveShatteredAssembly, SubassemblyItemModel subasseblyItemModel = null)
        {
            // Chooses which external metadata records go into ExternalMetadata.xml, for either a
            // main document or a single part, and writes the file only when any are selected.
            ExternalMetadataAssemblyData[] externalMetadataAssemblyData;

            // Main-document case: before selecting, every assembly item with a file name
            // (excluding scene, CAD model, product occurrence and subassembly items) gets a
            // private 'FileName' metadata value, unless one is already set.
            if (subasseblyItemModel == null)
            {
                // Store the file name of every assembly item that has one.
                foreach (var assemblyItemModel in graphics3DModel.Scene.GetAllAssemblyItems(item => item.Type != AssemblyItemModel.AssemblyItemType.Scene &&
                                                                                              item.Type != AssemblyItemModel.AssemblyItemType.CADModel &&
                                                                                              item.Type != AssemblyItemModel.AssemblyItemType.ProductOccurrence &&
                                                                                              item.Type != AssemblyItemModel.AssemblyItemType.SubassemblyItem)
                                                    .Where(item => item.Type != AssemblyItemModel.AssemblyItemType.Scene && !string.IsNullOrEmpty(item.GetFileName())))
                {
                    if (string.IsNullOrEmpty(assemblyItemModel.GetPrivateExternalMetadataValue("FileName")))
                    {
                        assemblyItemModel.SetPrivateExternalMetadataValue("FileName", assemblyItemModel.GetFileName());
                    }
                }

                IEnumerable<KeyValuePair<string, ExternalMetadataAssemblyData>> serializableExternalMetadataAssemblyData;
                // Shattered saves leave subassembly records out here because each part package
                // writes its own; embedded saves keep all records.
                if (!saveShatteredAssembly)
                    serializableExternalMetadataAssemblyData = graphics3DModel.ExternalMetadataAssemblyDataByID;
                else
                    serializableExternalMetadataAssemblyData = graphics3DModel.ExternalMetadataAssemblyDataByID.Where(ID => !ID.Value.IsSubassembly);

                externalMetadataAssemblyData = serializableExternalMetadataAssemblyData.Select(x => x.Value).ToArray();
            }
            else
            {
                // Part case: only subassembly records whose CADModelID equals this subassembly's
                // Id are written into the part's package.
                externalMetadataAssemblyData = graphics3DModel.ExternalMetadataAssemblyDataByID
                    .Where(ID => ID.Value.IsSubassembly && ID.Value.CADModelID == subasseblyItemModel.Id)
                    .Select(x => x.Value).ToArray();
            }

            // An empty selection writes no file, so a package may lack ExternalMetadata.xml.
            if (externalMetadataAssemblyData.Length != 0)
            {
                SerializeToFile(new ExternalMetadataData { ExternalMetadataAssembliesData = externalMetadataAssemblyData }, typeof(ExternalMetadataData), ZlpPathHelper.Combine(exportTempDirPath, "ExternalMetadata.xml"));
            }
        }
        #endregion
    }
}
