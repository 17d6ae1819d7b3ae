using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Drawings;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Visualization;
using ZetaLongPaths;
using Names = SpinFire.Graphics.Utilities.PellenixImportExportUtilities;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// Reads the product's own .ACT3D archive as PellenixExportModel writes it: a zip holding
    /// Documents.xml (a Document element per document; a 3D one holds its GraphicsLayouts) and a
    /// folder per document named by its GUID. A 3D document's folder holds Model.prc, or Models.xml
    /// naming a .prc per model with its placement, Graphics3DViews.xml with a .geostate per view and
    /// ExternalMetadata.xml; a 2D document's holds Model.hsf, or Drawings.xml naming a .hsf per
    /// drawing. What else the writer stores (markups, user views, analyses, materials, coordinate
    /// systems, section profiles, subassemblies, model compares) has no reader and is not read.
    /// </summary>
    public static class PellenixManager
    {
        /// <summary>One configuration per document of the archive: its name, kind and shattered flag.</summary>
        public static bool GetConfigurations(PellenixImportModel pellenixImportModel, string filePath, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            string folderPath = DirectoryUtilities.CreateTempDirectory(PellenixImportModel.ACT3DFolderName, true);
            try
            {
                return Open(filePath, folderPath, out importConfigurationsModel, out errorMessage);
            }
            finally
            {
                DirectoryUtilities.Delete(folderPath);
            }
        }

        /// <summary>
        /// Builds the graphics model of every configuration (read here unless given), named after
        /// the document; the first that fails ends the load with its message. Cancellation
        /// returns false with an empty message.
        /// </summary>
        public static bool ImportGraphicsModels(PellenixImportModel pellenixImportModel, IEventAggregator events, string filePath,
            Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, ProgressNotifierModel progressNotifierModel,
            out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, CancellationToken cancellationToken,
            ImportConfigurationsModel importConfigurationsModel = null)
        {
            graphicsModelsByName = new Dictionary<string, GraphicsModel>();
            string folderPath = DirectoryUtilities.CreateTempDirectory(PellenixImportModel.ACT3DFolderName, true);
            try
            {
                if (!Open(filePath, folderPath, out var readConfigurationsModel, out errorMessage))
                {
                    return false;
                }

                foreach (ImportConfigurationModel configurationModel in (importConfigurationsModel ?? readConfigurationsModel).Configurations)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        errorMessage = string.Empty;
                        return false;
                    }

                    // The configuration is the document's GUID, which names its folder.
                    string documentFolderPath = ZlpPathHelper.Combine(folderPath, configurationModel.Configurations[0]);
                    GraphicsModel graphics;
                    bool read = configurationModel.DocumentType == DocumentType.Document2D
                        ? Read2DDocument(configurationModel, filePath, documentFolderPath, visualization2DOptions, out graphics, out errorMessage)
                        : Read3DDocument(pellenixImportModel, events, configurationModel, filePath, documentFolderPath, visualization3DOptions, progressNotifierModel, out graphics, out errorMessage, cancellationToken);
                    if (!read)
                    {
                        return false;
                    }
                    graphicsModelsByName.Add(graphicsModelsByName.GenerateKeyFromExisting(configurationModel.ConfigurationDisplayName), graphics);
                }
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidOperationException)
            {
                // A data file that is no XML of its kind (the serializer's InvalidOperationException) or can't be read.
                errorMessage = exception.Message;
                return false;
            }
            finally
            {
                DirectoryUtilities.Delete(folderPath);
            }
        }

        /// <summary>
        /// Unpacks the archive into the folder and reads its Documents.xml; false with the reason when
        /// the file is no such archive or can't be read.
        /// </summary>
        public static bool OpenArchive(string filePath, string folderPath, out XDocument rootDocument, out string errorMessage)
        {
            rootDocument = null;
            errorMessage = string.Empty;
            try
            {
                using (var archive = new ZipArchive(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    archive.ExtractToDirectory(folderPath);
                }
                rootDocument = XDocument.Load(ZlpPathHelper.Combine(folderPath, Names.File3DDocumentsXMLName));
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException || exception is XmlException || exception is UnauthorizedAccessException)
            {
                errorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>The layouts a 3D document's element holds (its GraphicsLayouts, as the writer nests them).</summary>
        public static LayoutsData ReadGraphicsLayouts(XElement documentElement) =>
            (LayoutsData)new XmlSerializer(typeof(LayoutsData)).Deserialize(documentElement.Element(LayoutsData.GraphicsLayoutsXmlElementName).CreateReader());

        /// <summary>The external metadata of a 3D document's folder by assembly id (none when the writer stored none).</summary>
        public static Dictionary<string, ExternalMetadataAssemblyData> ReadExternalMetadata(string documentFolderPath) =>
            (Read<ExternalMetadataData>(documentFolderPath, Names.FileExternalMetadataXMLName)?.ExternalMetadataAssembliesData
                ?? new ExternalMetadataAssemblyData[0]).ToDictionary(data => data.AssemblyID);

        /// <summary>Unpacks the archive into the folder and gives one configuration per document of its Documents.xml.</summary>
        private static bool Open(string filePath, string folderPath, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            importConfigurationsModel = null;
            if (!OpenArchive(filePath, folderPath, out XDocument rootDocument, out errorMessage))
            {
                return false;
            }

            importConfigurationsModel = new ImportConfigurationsModel(rootDocument, false);
            foreach (XElement documentElement in rootDocument.Root.Elements(Names.DocumentString))
            {
                importConfigurationsModel.Configurations.Add(new ImportConfigurationModel(importConfigurationsModel,
                    documentElement.Attribute(Names.ModelTypeString).Value == Names.Document2D ? DocumentType.Document2D : DocumentType.Document3D,
                    new[] { documentElement.Attribute("GUID").Value }, documentElement.Attribute(Names.NameString).Value,
                    importConfigurationsModel.Configurations.Count, documentElement));
            }
            return true;
        }

        /// <summary>
        /// A 3D document: its models read through the Exchange reader and placed as saved, then its
        /// layouts, its views (each with its item states) and its external metadata.
        /// </summary>
        private static bool Read3DDocument(PellenixImportModel pellenixImportModel, IEventAggregator events, ImportConfigurationModel configurationModel, string filePath,
            string documentFolderPath, Visualization3DOptions visualization3DOptions, ProgressNotifierModel progressNotifierModel,
            out GraphicsModel graphics, out string errorMessage, CancellationToken cancellationToken)
        {
            string name = configurationModel.ConfigurationDisplayName;
            configurationModel.ExternalMetadataAssemblyDataByID = ReadExternalMetadata(documentFolderPath);
            var graphics3DModel = new Graphics3DModel(events, name, pellenixImportModel, visualization3DOptions, configurationModel.ExternalMetadataAssemblyDataByID,
                pellenixImportModel.Settings.CreateViewRepresentation, false) { FilePath = filePath };
            graphics = graphics3DModel;
            errorMessage = string.Empty;

            // A single model is saved as Model.prc; any other number as Models.xml (no model in an empty document).
            ModelData[] modelsData = Read<ModelsData>(documentFolderPath, Names.File3DModelsXMLName) is ModelsData models
                ? models.Items ?? new ModelData[0]
                : new[] { new ModelData { Guid = ZlpPathHelper.GetFileNameWithoutExtension(Names.File3DPRCDocumentName) } };
            foreach (ModelData modelData in modelsData)
            {
                if (!ManagerBase.Import(events, ZlpPathHelper.Combine(documentFolderPath, modelData.Guid + Names.PRCExtension), false, null, pellenixImportModel,
                        progressNotifierModel, out HPS.Exchange.CADModel cadModel, out errorMessage, cancellationToken: cancellationToken))
                {
                    return false;
                }
                ManagerBase.SetImportDisplayName(cadModel, name);
                graphics3DModel.AttachCADModelToScene(cadModel, name, modelData.ModellingMatrix == null ? null : Array.ConvertAll(modelData.ModellingMatrix, element => (float)element));
            }

            graphics3DModel.InitialGraphicsLayoutsData = ReadGraphicsLayouts(configurationModel.DocumentElement);
            graphics3DModel.InitialGraphics3DViewsData = Read<Graphics3DViewsData>(documentFolderPath, Names.FileGraphics3DViewsXMLName);
            foreach (Graphics3DViewData graphics3DViewData in graphics3DModel.InitialGraphics3DViewsData?.Graphics3DViews ?? new Graphics3DViewData[0])
            {
                // Analysis, compare and packing views keep item states of their own kind, which are not read.
                string geostatePath = ZlpPathHelper.Combine(documentFolderPath, graphics3DViewData.Graphics3DViewDataId + Names.File3DUserViewGeostateExtension);
                if (graphics3DViewData.GeometryDataType == GeometryData.GeometryDataType.Default && ZlpIOHelper.FileExists(geostatePath))
                {
                    using (var reader = new BinaryReader(new FileStream(geostatePath, FileMode.Open, FileAccess.Read)))
                    {
                        graphics3DViewData.Geometry = new GeometryData();
                        graphics3DViewData.Geometry.Read(graphics3DModel.CADModelItemModels.FirstOrDefault(), reader, new List<AssemblyItemModel> { null });
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A 2D document: each drawing read from its .hsf into a sheet of one model, placed as saved.
        /// False with the reader's status when it cannot read a drawing.
        /// </summary>
        private static bool Read2DDocument(ImportConfigurationModel configurationModel, string filePath, string documentFolderPath,
            Visualization2DOptions visualization2DOptions, out GraphicsModel graphics, out string errorMessage)
        {
            graphics = null;
            errorMessage = string.Empty;
            string name = configurationModel.ConfigurationDisplayName;
            HPS.Model model = HPS.Factory.CreateModel();

            // A single drawing placed as it is is saved as Model.hsf; any other as Drawings.xml.
            DrawingData[] drawingsData = Read<DrawingsData>(documentFolderPath, Names.File2DDrawingsXMLName) is DrawingsData drawings
                ? drawings.Drawings ?? new DrawingData[0]
                : new[] { new DrawingData { Guid = ZlpPathHelper.GetFileNameWithoutExtension(Names.File2DHSFDocumentName) } };
            foreach (DrawingData drawingData in drawingsData)
            {
                HPS.SegmentKey drawingKey = model.GetSegmentKey().Subsegment();
                HPS.IONotifier notifier = HPS.Stream.File.Import(ZlpPathHelper.Combine(documentFolderPath, drawingData.Guid + Names.HSFExtension),
                    new HPS.Stream.ImportOptionsKit().SetSegment(drawingKey));
                notifier.Wait();
                if (notifier.Status() != HPS.IOResult.Success)
                {
                    errorMessage = $"{drawingData.Guid}{Names.HSFExtension}: {notifier.Status()}";
                    model.Delete();
                    return false;
                }
                if (drawingData.ModellingMatrix != null)
                {
                    drawingKey.SetModellingMatrix(new HPS.MatrixKit(drawingData.ModellingMatrix));
                }
            }

            HPS.View view = HPS.Factory.CreateView(name);
            view.AttachModel(model);
            graphics = new Graphics2DModel(model, view, true, filePath, name, visualization2DOptions);
            return true;
        }

        /// <summary>The document's data file, or null when the writer left it out (as it does when there is nothing to store).</summary>
        private static T Read<T>(string documentFolderPath, string fileName) where T : class
        {
            string path = ZlpPathHelper.Combine(documentFolderPath, fileName);
            return ZlpIOHelper.FileExists(path) ? SerializationUtilities.Deserialize<T>(path) : null;
        }
    }
}
