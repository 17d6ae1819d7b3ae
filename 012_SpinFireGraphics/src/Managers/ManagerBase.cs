using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using static HPS.Exchange;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;
using ZetaLongPaths;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// The import pipeline of the Exchange formats: reads a file's configurations, loads the file
    /// through the renderer's Exchange reader into a CAD model and builds the 3D or 2D graphics
    /// model around it. A file the reader cannot read comes back as false with the reader's
    /// message in errorMessage.
    /// </summary>
    public static class ManagerBase
    {
        /// <summary>How long to wait between two looks at a running read (as the product's other readers do).</summary>
        private const int CancellationPollMilliseconds = 100;

        /// <summary>
        /// Lists the configurations of the file: one import configuration per configuration the
        /// reader finds, or a single one for the whole file when it has none.
        /// </summary>
        public static bool GetImportConfigurations(ExchangeImportModel exchangeImportModel, string filePath,
            out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            importConfigurationsModel = null;
            errorMessage = null;

            Configuration[] configurations;
            try
            {
                configurations = File.GetConfigurations(filePath);
            }
            catch (HPS.IOException ioException)
            {
                errorMessage = ioException.Message;
                return false;
            }

            importConfigurationsModel = new ImportConfigurationsModel();
            if (configurations == null || configurations.Length == 0)
            {
                importConfigurationsModel.Configurations.Add(new ImportConfigurationModel(importConfigurationsModel,
                    DocumentType.Document3D, null, null, 0));
                return true;
            }

            for (int index = 0; index < configurations.Length; index++)
            {
                string name = configurations[index].GetName();
                importConfigurationsModel.Configurations.Add(new ImportConfigurationModel(importConfigurationsModel,
                    DocumentType.Document3D, new[] { name }, name, index));
            }
            return true;
        }

        /// <summary>
        /// Loads the file (in the given configuration) through the Exchange reader with the import
        /// model's options. False with the reader's message when it cannot read the file, and false
        /// without a message when the load is cancelled.
        /// </summary>
        public static bool Import(IEventAggregator events, string filePath, bool partialLoad, string[] configurations,
            ExchangeImportModel exchangeImportModel, ProgressNotifierModel progressNotifierModel, out CADModel cadModel,
            out string errorMessage, bool loadOnlyAssemblyTree = false, AssemblyBranchItemModel subassemblyTargetModel = null,
            CancellationToken cancellationToken = default)
        {
            cadModel = null;
            errorMessage = null;

            ImportOptionsKit importOptionsKit = exchangeImportModel.GetImportOptionsKit();
            if (configurations != null && configurations.Length > 0)
            {
                importOptionsKit.SetConfiguration(configurations);
            }
            return Read(filePath, importOptionsKit, progressNotifierModel, out cadModel, out errorMessage, cancellationToken);
        }

        /// <summary>
        /// Loads the file through the Exchange reader with the options. False with the reader's
        /// message when it cannot read the file, and false without a message when cancelled.
        /// </summary>
        public static bool Read(string filePath, ImportOptionsKit importOptionsKit, ProgressNotifierModel progressNotifierModel,
            out CADModel cadModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            cadModel = null;
            errorMessage = null;
            try
            {
                ImportNotifier notifier = File.Import(filePath, importOptionsKit);
                HPS.IOResult status;
                while ((status = notifier.Status(out float _)) == HPS.IOResult.InProgress)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        notifier.Cancel();
                        return false;
                    }
                    Thread.Sleep(CancellationPollMilliseconds);
                }
                notifier.Wait();

                if (status != HPS.IOResult.Success)
                {
                    errorMessage = $"{ZlpPathHelper.GetFileNameFromFilePath(filePath)}: {status}";
                    return false;
                }
                cadModel = notifier.GetCADModel();
            }
            catch (HPS.IOException ioException)
            {
                errorMessage = ioException.Message;
                return false;
            }

            progressNotifierModel?.StepCompleted();
            return cadModel != null && !cancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// Reads a drawing (a sheet or page file) and builds the 2D graphics model showing it in a
        /// view of its own, named after the document. False with the reader's message when it
        /// cannot read the file.
        /// </summary>
        public static bool Read2DGraphics(string filePath, string documentName, ImportOptionsKit importOptionsKit, ImportModel importModel,
            Visualization2DOptions visualization2DOptions, out Graphics2DModel graphics, out string errorMessage, CancellationToken cancellationToken = default)
        {
            graphics = null;
            if (!Read(filePath, importOptionsKit, null, out CADModel cadModel, out errorMessage, cancellationToken))
            {
                return false;
            }

            documentName = documentName ?? ZlpPathHelper.GetFileNameWithoutExtension(filePath);
            HPS.View view = HPS.Factory.CreateView(documentName);
            view.AttachModel(cadModel.GetModel());
            graphics = new Graphics2DModel(cadModel.GetModel(), view, importModel?.Settings?.CreateViewRepresentation ?? true, filePath, documentName, visualization2DOptions);
            return true;
        }

        /// <summary>
        /// Loads the file and builds a 3D graphics model around the loaded CAD model, named after
        /// the configuration or else the file.
        /// </summary>
        public static bool Import3DGraphics(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, string[] configurations,
            ExchangeImportModel exchangeImportModel, Visualization3DOptions visualization3DOptions, ProgressNotifierModel progressNotifierModel,
            out GraphicsModel graphics, out string errorMessage, string configurationDisplayName = null, bool isIncrementalLoad = false,
            CancellationToken cancellationToken = default)
        {
            graphics = null;
            if (!Import(events, filePath, isIncrementalLoad, configurations, exchangeImportModel, progressNotifierModel,
                    out CADModel cadModel, out errorMessage, loadOnlyAssemblyTree, null, cancellationToken))
            {
                return false;
            }

            string fileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
            string folder = ZlpPathHelper.GetDirectoryPathNameFromFilePath(filePath);
            SetImportDisplayName(cadModel, configurationDisplayName ?? fileName);
            graphics = new Graphics3DModel(events, cadModel, configurationDisplayName ?? fileName, fileName, folder,
                exchangeImportModel, visualization3DOptions, loadOnlyAssemblyTree);
            return true;
        }

        /// <summary>
        /// Loads a drawing file (the sheets the settings name, else the whole file) and builds a 2D
        /// graphics model showing it, named after the configuration or else the file. False with the
        /// reader's message when it cannot read the file, and false without one when cancelled.
        /// </summary>
        public static bool Import2DGraphics(IEventAggregator events, string filePath, string configurationDisplayName,
            Import2DSettings import2DSettings, ExchangeImportModel exchangeImportModel, Visualization2DOptions visualization2DOptions,
            out GraphicsModel graphics, out string errorMessage, CancellationToken cancellationToken = default)
        {
            graphics = null;
            if (!Import(events, filePath, false, import2DSettings?.Configurations, exchangeImportModel, null,
                    out CADModel cadModel, out errorMessage, cancellationToken: cancellationToken))
            {
                return false;
            }

            string documentName = configurationDisplayName ?? ZlpPathHelper.GetFileNameFromFilePath(filePath);
            HPS.View view = HPS.Factory.CreateView(documentName);
            view.AttachModel(cadModel.GetModel());
            graphics = new Graphics2DModel(cadModel.GetModel(), view, true, filePath, documentName, visualization2DOptions);
            return true;
        }

        /// <summary>Gives the loaded model the name it is shown under.</summary>
        public static void SetImportDisplayName(CADModel cadModel, string importDisplayName)
        {
            cadModel?.GetModel().GetSegmentKey().SetName(importDisplayName);
        }

        /// <summary>
        /// Colours each part of the model in its own colour, drawn at random, so that neighbouring
        /// parts can be told apart.
        /// </summary>
        public static void ReassignRandomColors(CADModel cadModel)
        {
            if (cadModel == null)
                return;

            var random = new Random();
            foreach (HPS.Component part in cadModel.GetSubcomponents().SelectMany(GetParts))
            {
                var color = new HPS.RGBAColor((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
                foreach (HPS.Key key in part.GetKeys())
                {
                    if (key.Type() == HPS.Type.SegmentKey)
                        new HPS.SegmentKey(key).GetMaterialMappingControl().SetFaceColor(color);
                }
            }
        }

        private static IEnumerable<HPS.Component> GetParts(HPS.Component component)
        {
            if (component.GetComponentType() == HPS.Component.ComponentType.ExchangePartDefinition)
            {
                yield return component;
                yield break;
            }
            foreach (HPS.Component part in component.GetSubcomponents().SelectMany(GetParts))
                yield return part;
        }

        /// <summary>The key a new graphics model is listed under: the name, made unique among the keys already taken.</summary>
        public static string GenerateKeyFromExisting(this Dictionary<string, GraphicsModel> graphicsModelsByName, string name) =>
            GetGraphicsNameFromFilePathOrConfigurationName(graphicsModelsByName, name);

        /// <summary>
        /// The name a new 2D graphics model is listed under: its configuration's name, made unique
        /// among the names already taken by adding " (2)", " (3)", ...
        /// </summary>
        public static string GetGraphicsNameFromFilePathOrConfigurationName(Dictionary<string, GraphicsModel> graphicsModelsByName, string name)
        {
            name = name ?? string.Empty;
            if (!graphicsModelsByName.ContainsKey(name))
                return name;
            for (int index = 2; ; index++)
            {
                string candidate = $"{name} ({index})";
                if (!graphicsModelsByName.ContainsKey(candidate))
                    return candidate;
            }
        }
    }
}
