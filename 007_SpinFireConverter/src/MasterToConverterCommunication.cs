/*
 * Serves the master process's conversion requests inside the converter process: each request
 * imports an input file into graphics models, exports them to an output file, and reports errors,
 * progress and completion back through a ConverterNotificationToMaster. ConvertToACT3D writes the
 * default format through PellenixExportModel, while ConvertToGivenType switches on ExportModelType
 * to pick a format-specific export model; Convert and ConvertToACT3D run that work on the UI
 * thread. Both paths share ImportFile, which checks the trial license, initializes graphics once
 * and caches the last import by path. They also share ApplySettings, which turns string option
 * tables into typed settings. Their error and success paths end in FinishConversion, which clears
 * Converter.IsAnyConversion and may close the graphics.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Options.Visualization;
using SpinFire.License;
using SpinFire.License.Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using ZetaLongPaths;
using GraphicsHelper = SpinFire.Graphics.Managers.GraphicsInitializer;
using ImportHelper = SpinFire.Library.ViewModels.ConversionsViewModel;

namespace SpinFire.Converter
{
    /// <summary>
    /// InstanceContextMode.Single makes one object answer every call on the service host, so the
    /// fields below, including the import cache, persist between requests; ConcurrencyMode.Single
    /// lets WCF dispatch only one call at a time into it.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class MasterToConverterCommunication : IMasterToConverterCommunication
    {
        /// <summary>
        /// Static and not cleared by any code here: once graphics initialization has succeeded,
        /// later imports skip GraphicsHelper.Initialize.
        /// </summary>
        private static bool _runFlag;
        private readonly IEventAggregator _events;
        /// <summary>
        /// Channel back to the master; a call with a non-empty conversionID opens a new connection
        /// on it before any progress or error is sent.
        /// </summary>
        private ConverterNotificationToMaster _converterToMasterCommunication;
        /// <summary>
        /// Path and models of the most recent successful import; the default value has a null Key,
        /// so the first call never matches it.
        /// </summary>
        private KeyValuePair<string, Dictionary<string, GraphicsModel>> _lastImport;
        private bool _closeAfterConversion;

        #region Properties

        /// <summary>
        /// When true, FinishConversion also closes the graphics at the end of every conversion,
        /// whether it succeeded or failed.
        /// </summary>
        public bool CloseAfterConversion
        {
            get { return _closeAfterConversion; }
            set { _closeAfterConversion = value; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Used by StartConvertFile after ApplySettings has replaced the export model's settings,
        /// so each model receives the caller's options rather than the defaults.
        /// </summary>
        private static void ApplySettingsToGraphics(IEnumerable<GraphicsModel> graphicsModels, PellenixExportModel pellenixExportModel)
        {
            foreach (GraphicsModel graphicsModel in graphicsModels)
            {
                graphicsModel.ApplyExportSettings(pellenixExportModel);
            }
        }

        /// <summary>
        /// Builds typed settings from the caller's string options: each key is looked up in the
        /// model's current settings, and that setting's runtime type picks the TypeConverter that
        /// parses the string. For example, key "Scale" with value "2.5" against an existing double
        /// setting becomes the double 2.5. Keys with no current value, or a null one, are dropped,
        /// and a string the converter cannot parse throws out of this method. Settings is then
        /// replaced by a new ConverterSettingsWrapper filled with only the converted entries.
        /// </summary>
        private static void ApplySettings(ImportExportModel exportModel, Hashtable hashOptions)
        {
            Hashtable applyOptions = new Hashtable();
            foreach (DictionaryEntry de in hashOptions)
            {
                // Settings are indexed by string, so the Hashtable's object key is converted with
                // ToString first.
                object exportOption = exportModel.Settings[de.Key.ToString()];
                if (exportOption != null)
                {
                    TypeConverter c = TypeDescriptor.GetConverter(exportOption.GetType());
                    var newValue = c.ConvertFromString(de.Value.ToString());

                    // Keys come from a Hashtable, so they are unique and Add cannot meet a
                    // duplicate.
                    applyOptions.Add(de.Key, newValue);
                }
            }

            ConverterSettingsWrapper converterSettingsWrapper = new ConverterSettingsWrapper();
            converterSettingsWrapper.SetSettings(applyOptions);
            exportModel.Settings = converterSettingsWrapper;
        }

        /// <summary>
        /// Exports the first 3D model in dictionary enumeration order and skips 2D models. When no
        /// entry holds a Graphics3DModel, FirstOrDefault yields a default pair whose Value is null,
        /// and the method fails without applying settings. On success the model's aggregate
        /// exchange CAD data is deleted.
        /// </summary>
        private static bool Convert3DExchange(Dictionary<string, GraphicsModel> import, ExchangeExportModel export, Hashtable exportOptions, out string error)
        {
            Graphics3DModel graphics3DModel = import.FirstOrDefault(x => x.Value is Graphics3DModel).Value as Graphics3DModel;
            if (graphics3DModel != null)
            {
                ApplySettings(export, exportOptions);

                if (!export.ExportFile(graphics3DModel, out error))
                {
                    return false;
                }

                // Runs only after a successful export; a failed export returns before this
                // cleanup.
                graphics3DModel.DeleteAggregateExchangeCADModel();
            }
            else
            {
                // The error carries the resource key name produced by nameof, not a translated
                // message.
                error = nameof(SharedStrings.FileDoesNotContain3DModel);
                return false;
            }

            return true;
        }

        /// <summary>
        /// AutoCAD export takes the whole import dictionary, so every imported model, 2D or 3D,
        /// goes to ExportAll.
        /// </summary>
        private static bool ConvertAutoCAD(Dictionary<string, GraphicsModel> import, AutoCADExportModel export, Hashtable exportOptions, out string error)
        {
            ApplySettings(export, exportOptions);
            return export.ExportAll(import, out error);
        }

        /// <summary>
        /// Only the first entry in enumeration order is exported; any other models in the import
        /// are ignored.
        /// </summary>
        private static bool ConvertHSF(Dictionary<string, GraphicsModel> import, HSFExportModel export, Hashtable exportOptions, out string error)
        {
            ApplySettings(export, exportOptions);
            return export.ExportFile(import.FirstOrDefault().Value, out error);
        }

        /// <summary>
        /// Same shape as ConvertHSF, passing only the first imported model to an HTMLExportModel.
        /// </summary>
        private static bool ConvertHtml(Dictionary<string, GraphicsModel> import, HTMLExportModel export, Hashtable exportOptions, out string error)
        {
            ApplySettings(export, exportOptions);
            return export.ExportFile(import.FirstOrDefault().Value, out error);
        }

        /// <summary>
        /// Like ConvertHSF, hands only the first imported model, 2D or 3D, to the export model.
        /// </summary>
        private static bool ConvertPDF3D(Dictionary<string, GraphicsModel> import, PDF3DExportModel export, Hashtable exportOptions, out string error)
        {
            ApplySettings(export, exportOptions);
            return export.ExportFile(import.FirstOrDefault().Value, out error);
        }

        /// <summary>
        /// Converts to the default format through PellenixExportModel and reports progress, errors
        /// and completion to the controller. An empty conversionID means a one-shot run, and the
        /// graphics are closed after success.
        /// </summary>
        private void StartConvertFile(string inputFilePath, string outputFilePath, Hashtable importOptions, Hashtable exportOptions,
                                      Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, string conversionID)
        {
            // Raised before any other step; each return below goes through FinishConversion, which
            // lowers it again.
            Converter.IsAnyConversion = true;

            if (!String.IsNullOrEmpty(conversionID))
            {
                _converterToMasterCommunication.CreateNewConverterToMasterConnection(conversionID);
            }

            // Marks the import phase on the notifier while ImportFile runs; it is cleared only
            // after the import has succeeded.
            _converterToMasterCommunication.IsImportNow = true;

            Dictionary<string, GraphicsModel> import = ImportFile(inputFilePath, importOptions, visualization2DOptions, visualization3DOptions, out string error);
            if (import == null)
            {
                _converterToMasterCommunication.NotifyOfErrorOccurred(error);
                FinishConversion();
                return;
            }

            _converterToMasterCommunication.IsImportNow = false;

            // ApplySettings then replaces this model's Settings, typing each caller option against
            // the defaults the constructor produced.
            PellenixExportModel export = new PellenixExportModel(outputFilePath, new PellenixOptions(), false);
            ApplySettings(export, exportOptions);
            ApplySettingsToGraphics(import.Values, export);

            // The first model in enumeration order supplies the screenshot, the model argument
            // passed to the exporter and the telemetry id; an empty import would make First throw
            // here.
            GraphicsModel graphicsModel = import.First().Value;

            TimeSpan duration;
            try
            {
                // The exporter reports its own elapsed time through the duration out parameter,
                // which feeds the Timing value sent to telemetry.
                if (!export.ExportFile(outputFilePath,
                                       import,
                                       graphicsModel.GetScreenshotWithoutLayout(),
                                       graphicsModel,
                                       _events,
                                       out duration,
                                       out error,
                                       // The converter keeps no lock on what it writes.
                                       exportConfigurationsModel: new ExportConfigurationModel { KeepSourceFilesLock = true }))
                {
                    _converterToMasterCommunication.NotifyOfErrorOccurred(error);
                    FinishConversion();
                    return;
                }
            }
            catch (Exception exception)
            {
                // The exception is turned into its full text, so the master receives it like any
                // other error string.
                error = exception.ToString();
                _converterToMasterCommunication.NotifyOfErrorOccurred(error);
                FinishConversion();
                return;
            }
            // Reached only on success, so error holds whatever ExportFile left in it; the file
            // size is read from the written output path.
            TelemetryManager.TrackEvent(TelemetryManager.ConvertFile,
                                                     graphicsModel.TelemetryId,
                                                     new Dictionary<string, string>()
                                                     {
                                                         { TelemetryManager.Format, export.DisplayName },
                                                         { TelemetryManager.ErrorMessage, error }
                                                     },
                                                     new Dictionary<string, double>()
                                                     {
                                                         { TelemetryManager.Timing, duration.TotalMilliseconds },
                                                         { TelemetryManager.FileSize, ZlpIOHelper.GetFileLength(outputFilePath) }
                                                     });

            // With a conversionID the master is told the job is done and the graphics stay loaded;
            // a run without one closes the graphics instead.
            if (!String.IsNullOrEmpty(conversionID))
            {
                _converterToMasterCommunication.ConversionCompleted();
            }
            else
            {
                Close();
            }

            FinishConversion();
        }

        /// <summary>
        /// Returns the models for a path, or null with error set. A path equal to the cached one
        /// returns the cached models at once, skipping the license check and the import options.
        /// Otherwise the trial license is checked, graphics are initialized on the first successful
        /// run, an ImportModel chosen for the file receives the typed import options, and the
        /// import runs. Any exception becomes a null result with the exception text as the error.
        /// </summary>
        private Dictionary<string, GraphicsModel> ImportFile(string inputFilePath, Hashtable importOptions, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out string error)
        {
            error = string.Empty;

            try
            {
                // String.Equals here is ordinal and case-sensitive on the raw path, so the same
                // file spelled differently is imported again.
                if (inputFilePath.Equals(_lastImport.Key))
                {
                    // Reports progress value 1, just as a fresh import does when it ends.
                    _converterToMasterCommunication.Handle(new ProcessingValueMessage(1));
                    return _lastImport.Value;
                }

                // ActivateTrialWorker returns the status and the days left; any status other than
                // Valid stops the import.
                LicenseStatus licenseStatus = LicenseActivator.ActivateTrialWorker(App.LicenseInfo, false, out int daysLeft);
                if (licenseStatus != LicenseStatus.Valid)
                {
                    // Subscribers learn of the license change through the event aggregator, and
                    // the error text includes the days left.
                    _events.PublishOnUIThread(new LicenseStatusChangedMessage());
                    error = LicenseUtilities.GetStatusDescription(licenseStatus, daysLeft.ToString());

                    return null;
                }

                if (!_runFlag)
                {
                    // A failed initialization leaves _runFlag false, so the next import tries
                    // again.
                    if (!GraphicsHelper.Initialize(out error))
                    {
                        return null;
                    }
                }
                _runFlag = true;

                // The helper picks the import model for the file; on failure its error is left in
                // the out parameter.
                if (!ImportHelper.CreateImportModel(inputFilePath, out ImportModel importModel, out error))
                {
                    return null;
                }
                ApplySettings(importModel, importOptions);
                // InitializeOptions runs after ApplySettings, so it starts from the caller's typed
                // options.
                importModel.InitializeOptions();

                // Progress is scaled from 0 to 1, matching the value 1 sent once the import ends.
                ProgressNotifierModel progressNotifier = new ProgressNotifierModel(_events, 0, 1);
                Dictionary<string, GraphicsModel> models;
                // The TelemetryLock scope covers only the import call and is disposed even on the
                // early return.
                using (new TelemetryManager.TelemetryLock())
                {
                    if (!importModel.ImportGraphicsModels(_events, inputFilePath, false, progressNotifier, visualization2DOptions, visualization3DOptions, out models, out error))
                    {
                        return null;
                    }
                }
                // Only a successful import replaces the cache, so a failed import leaves the
                // previous entry in place.
                _lastImport = new KeyValuePair<string, Dictionary<string, GraphicsModel>>(inputFilePath, models);
                _converterToMasterCommunication.Handle(new ProcessingValueMessage(1));
                return models;
            }
            catch (Exception exception)
            {
                error = exception.ToString();
                return null;
            }
        }

        /// <summary>
        /// Common end of the conversion paths, also passed to ExecuteOnUIThreadSafeAsync beside the
        /// work delegate. Clears the busy flag first, then closes the graphics if
        /// CloseAfterConversion is set.
        /// </summary>
        private void FinishConversion()
        {
            Converter.IsAnyConversion = false;
            if (CloseAfterConversion)
            {
                Close();
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Runs StartConvertFile on the UI thread and returns the task from
        /// TaskUtilities.ExecuteOnUIThreadSafeAsync, with FinishConversion as its second argument.
        /// </summary>
        public Task ConvertToACT3D(string inputFilePath, string outputFilePath, Hashtable importOptions, Hashtable exportOptions,
                                   Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, string conversionID)
        {
            return TaskUtilities.ExecuteOnUIThreadSafeAsync(() => StartConvertFile(inputFilePath,
                                                                                   outputFilePath,
                                                                                   importOptions,
                                                                                   exportOptions,
                                                                                   visualization2DOptions,
                                                                                   visualization3DOptions,
                                                                                   conversionID),
                                                            FinishConversion);
        }

        /// <summary>
        /// Counterpart of StartConvertFile for a chosen format, with the same connection, import
        /// and finish steps. The export is picked by exportModelType, and each format gets a new
        /// export model with default options and SaveFilePath set to outputFilePath. A Stopwatch
        /// started on entry times the whole call, import included, for telemetry.
        /// </summary>
        public void ConvertToGivenType(string inputFilePath, string outputFilePath, Hashtable importOptions, Hashtable exportOptions,
                                       Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, string conversionID, ExportModelType exportModelType)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            Converter.IsAnyConversion = true;

            if (!String.IsNullOrEmpty(conversionID))
            {
                _converterToMasterCommunication.CreateNewConverterToMasterConnection(conversionID);
            }

            _converterToMasterCommunication.IsImportNow = true;
            Dictionary<string, GraphicsModel> import = ImportFile(inputFilePath, importOptions, visualization2DOptions, visualization3DOptions, out string error);
            if (import == null)
            {
                _converterToMasterCommunication.NotifyOfErrorOccurred(error);
                FinishConversion();
                return;
            }

            _converterToMasterCommunication.IsImportNow = false;

            // Stays false if an export throws, so the exception falls through to the shared error
            // path below.
            bool result = false;
            try
            {
                switch (exportModelType)
                {
                    // PDF3D and HSF export the first imported model, 2D or 3D; the exchange
                    // formats below need a 3D model.
                    case ExportModelType.PDF3D:
                        result = ConvertPDF3D(import, new PDF3DExportModel(null, new PDF3DOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.ThreeMF:
                        result = Convert3DExchange(import, new ThreeMFExportModel(null, new ThreeMFOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.ACIS:
                        result = Convert3DExchange(import, new ACISExportModel(null, new ACISOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    // AutoCAD is the only format here that exports every imported model.
                    case ExportModelType.AutoCAD:
                        result = ConvertAutoCAD(import, new AutoCADExportModel(null, new AutoCADOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.FBX:
                        result = Convert3DExchange(import, new FBXExportModel(null, new FBXOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.GlTF:
                        result = Convert3DExchange(import, new GlTFExportModel(null, new GlTFOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.HSF:
                        result = ConvertHSF(import, new HSFExportModel(null, new HSFOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.HTML:
                        // HTML goes through Convert3DExchange like the exchange formats, so it
                        // needs a 3D model in the import.
                        result = Convert3DExchange(import, new HTMLExportModel(null, new HTMLOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.IGES:
                        result = Convert3DExchange(import, new IGESExportModel(null, new IGESOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.JT:
                        result = Convert3DExchange(import, new JTExportModel(null, new JTOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.OBJ:
                        result = Convert3DExchange(import, new OBJExportModel(null, new OBJOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.PRC:
                        result = Convert3DExchange(import, new PRCExportModel(null, new PRCOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.Parasolid:
                        result = Convert3DExchange(import, new ParasolidExportModel(null, new ParasolidOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.STEP:
                        result = Convert3DExchange(import, new STEPExportModel(null, new STEPOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.STL:
                        result = Convert3DExchange(import, new STLExportModel(null, new STLOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.U3D:
                        result = Convert3DExchange(import, new U3DExportModel(null, new U3DOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    case ExportModelType.VRML:
                        result = Convert3DExchange(import, new VRMLExportModel(null, new VRMLOptions()) { SaveFilePath = outputFilePath }, exportOptions, out error);
                        break;

                    // Any other ExportModelType is reported with the resource key name of
                    // FileFormatIsNotSupported and ends without telemetry.
                    default:
                        _converterToMasterCommunication.NotifyOfErrorOccurred(nameof(SharedStrings.FileFormatIsNotSupported));
                        FinishConversion();
                        return;
                }
            }
            catch (Exception exception)
            {
                // The exception is sent to telemetry, and its text reaches the master through the
                // shared error path below.
                error = exception.ToString();
                TelemetryManager.TrackException(exception);
            }

            if (!result)
            {
                _converterToMasterCommunication.NotifyOfErrorOccurred(error);
                FinishConversion();
                return;
            }

            // Format is the enum member's name, and Timing comes from the stopwatch rather than
            // from the exporter.
            TelemetryManager.TrackEvent(TelemetryManager.ConvertFile,
                                                     import.First().Value.TelemetryId,
                                                     new Dictionary<string, string>()
                                                     {
                                                         { TelemetryManager.Format, String.Format("{0}",exportModelType) },
                                                         { TelemetryManager.ErrorMessage, error }
                                                     },
                                                     new Dictionary<string, double>()
                                                     {
                                                         { TelemetryManager.Timing, stopwatch.ElapsedMilliseconds },
                                                         { TelemetryManager.FileSize, ZlpIOHelper.GetFileLength(outputFilePath) }
                                                     });

            if (!String.IsNullOrEmpty(conversionID))
            {
                _converterToMasterCommunication.ConversionCompleted();
            }
            else
            {
                Close();
            }

            Converter.IsAnyConversion = false;
            FinishConversion();
        }

        /// <summary>
        /// Runs ConvertToGivenType on the UI thread, in the same way that ConvertToACT3D runs
        /// StartConvertFile.
        /// </summary>
        public Task Convert(string inputFilePath, string outputFilePath, Hashtable importOptions, Hashtable exportOptions,
                            Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, string conversionID, ExportModelType exportModelType)
        {
            return TaskUtilities.ExecuteOnUIThreadSafeAsync(() => ConvertToGivenType(inputFilePath,
                                                                                     outputFilePath,
                                                                                     importOptions,
                                                                                     exportOptions,
                                                                                     visualization2DOptions,
                                                                                     visualization3DOptions,
                                                                                     conversionID,
                                                                                     exportModelType),
                                                            FinishConversion);
        }

        /// <summary>
        /// Disposes the callback channel through the shared client helper and nulls the field, so a
        /// second call does nothing.
        /// </summary>
        public void DisposeConverterToMasterPipeChannel()
        {
            if (_converterToMasterCommunication.PipeChannel != null)
            {
                ServiceClientWrapperBase<IConverterToMasterCommunication>.DisposePipeChannel(_converterToMasterCommunication.PipeChannel);
                _converterToMasterCommunication.PipeChannel = null;
            }
        }

        /// <summary>
        /// Runs graphics teardown and then Converter.RestartTimer on the UI thread through
        /// Caliburn's Execute.OnUIThreadAsync.
        /// </summary>
        public Task Close()
        {
            return Execute.OnUIThreadAsync(
                () =>
                {
                    GraphicsHelper.UninitializeAndClean();
                    Converter.RestartTimer();
                });
        }

        #endregion Public Methods

        /// <summary>
        /// The same aggregator is given to the notifier and later passed to the import and export
        /// calls.
        /// </summary>
        public MasterToConverterCommunication(IEventAggregator events)
        {
            _events = events;
            _converterToMasterCommunication = new ConverterNotificationToMaster(events);
        }
    }
}
