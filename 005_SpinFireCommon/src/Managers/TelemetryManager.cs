/*
 * Sends usage events and exceptions to Application Insights through one static TelemetryClient
 * created when the class is first used. Events pass shared gates: telemetry enabled in settings,
 * no license registry key found, no TelemetryLock active, a daily event cap, and for exceptions no
 * repeat within a second. Events that pass get common properties added (developer mode, model id,
 * a per-process instance id, license level and mode, and machine figures), and the session id is
 * renewed after a day or a 30-minute gap. The public string fields serve callers as event names
 * and property keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.WindowsServer.TelemetryChannel;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using System.Management;
using SpinFire.License;
using NumberStyles = System.Globalization.NumberStyles;
using CultureInfo = System.Globalization.CultureInfo;
using System.Runtime.InteropServices;

//NuGet Microsoft.ApplicationInsights.WindowsServer core/channel/clienttelemetrychannel/dependencycollector

namespace SpinFire.Common.Managers
{
    public static class TelemetryManager
    {
        /// <summary>
        /// Cap checked in IsRepeatedEvent; reaching it sends one MaxEventsReached event and then
        /// drops the rest of the day's events.
        /// </summary>
        const int maxEventsPerDay = 4400;
        /// <summary>
        /// Read and written only through LockTelemetry under mutex; while true, Enabled is false.
        /// </summary>
        private static bool _lock = false;
        /// <summary>
        /// Time of the last exception actually sent, used by the one-second repeat filter.
        /// </summary>
        private static DateTime lastExceptionTime;
        /// <summary>
        /// Text of the last exception sent plus its properties; an identical next exception is not
        /// sent again.
        /// </summary>
        private static string lastException;
        private static DateTime eventCountResetTime;
        private static int todaysEventCount;
        /// <summary>
        /// Model id attached to exceptions; events take theirs as a parameter instead.
        /// </summary>
        public static String CurrentModelId;
        /// <summary>
        /// InitializeTelemetryClient also assigns anonymousUserID during this initializer; that
        /// field has no initializer of its own, so the value is kept.
        /// </summary>
        private static readonly TelemetryClient Telemetry = InitializeTelemetryClient();
        public static string SpinFireUpdate = "SpinFireUpdate";
        public static string UpdateFromVersion = "UpdateFromVersion";
        public static string UpdateToVersion = "UpdateToVersion";
        public static string LowMemoryWarning = "LowMemoryWarning";
        public static string OpenFile = "OpenFile";
        public static string CreateMarkup = "CreateMarkup";
        public static string PrintPreview = "PrintPreview";
        public static string ExportFile = "ExportFile";
        public static string ConvertFile = "ConvertFile";
        public static string ExportPartsList = "ExportPartsList";
        public static string ExportPartProperties = "ExportPartProperties";
        public static string ExportProperties = "ExportProperties";
        public static string ExportSectionProfiles = "ExportSectionProfiles";
        public static string ExportRuleBasedColoringResults = "ExportRuleBasedColoringResults";
        public static string ExportTree = "ExportTree";
        public static string CalculatePhysicalProperties = "CalculatePhysicalProperties";
        public static string AnalysisTool = "AnalysisTool";
        public static string Warning = "Warning";
        public static string CreateUserView = "CreateUserView";
        public static string ModifiedSettings = "ModifiedSettings";
        public static string ResetToDefaultSettings = "ResetToDefaultSettings";
        public static string CentroLogin = "CentroLogin";
        public static string TelemetryDenied = "TelemetryDenied";
        public static string SectionCut = "SectionCut";
        public static string SpinFireStart = "SpinFireStart";
        public static string PartPropertiesChart = "PartPropertiesChart";

        public static string Type = "Type";
        public static string Timing = "Timing";
        public static string ModelCompare = "ModelCompare";

        public static string Format = "Format";
        public static string FileCount = "FileCount";
        public static string FileSize = "FileSize";
        public static string ExportSection = "ExportSection";
        public static string LoadingMode = "LoadingMode";
        public static string CompareType = "CompareType";
        public static string Vectorized = "Vectorized";
        public static string Resolution = "Resolution";
        public static string Scripting = "Scripting";
        public static string ErrorMessage = "ErrorMessage";


        public static string DeveloperModeProperty = "DeveloperMode";
        public static string TelemetryActivated = "TelemetryActivated";
        public static string ModelId = "ModelId";
        public static string LicenseLevelType = "LicenseLevel";
        public static string LicenseModeType = "LicenseMode";
        public static string LocalTime = "LocalTime";
        public static string CPUCount = "CPUCount";
        public static string TotalMemory = "TotalMemory";
        public static string FreeMemory = "FreeMemory";
        public static string BaseCPUSpeed = "BaseCPUSpeed";
        public static string Message = "Message";

        public static string PresetMode = "PresetMode";
        public static string TessellationLevel = "TessellationLevel";
        public static string Solids = "Solids";
        public static string Surfaces = "Surfaces";
        public static string Wireframes = "Wireframes";
        public static string PMI = "PMI";
        public static string Attributes = "Attributes";
        public static string HiddenObjects = "HiddenObjects";
        public static string ConstructionAndReferences = "ConstructionAndReferences";
        public static string ParallelImport = "ParallelImport";
        public static string DraftAnalysis = "DraftAnalysis";
        public static string RuleBasedColoring = "RuleBasedColoring";
        public static string WallThickness = "WallThickness";
        public static string Curvature = "Curvature";
        public static string DrawingCompare = "DrawingCompare";
        public static string ExplodedAssembly = "ExplodedAssembly";
        public static string Custom = "Custom";
        public static string MinimumBoundingBox = "MinimumBoundingBox";
        public static string AxisAlignedBoundingBox = "AxisAlignedBoundingBox";

        public static string Mixed = "Mixed";
        public static string ThreeDOnly = "ThreeDOnly";
        public static string TwoDOnly = "TwoDOnly";
        public static string AssemblyTreeOnly = "AssemblyTreeOnly";
        public static string SubassemblyImport = "SubassemblyImport";

        public static string Import = "Import";
        public static string Open = "Open";
        public static string Image = "Image";
        public static string BRep = "BRep";
        public static string Tessellation = "Tessellation";
        public static string Visual = "Visual";

        public static string SinglePlane = "SinglePlane";
        public static string TwoPlanes = "TwoPlanes";
        public static string ThreePlanes = "ThreePlanes";

        public static string OffsetPlane = "OffsetPlane";

        public static string LegacySpinFirePro = "LegacySpinFirePro";
        public static string MaxEventsReached = "MaxEventsReached";
        public static string InstanceLifetimeID = "InstanceLifetimeID";
        const string instrumentationKey = "InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=https://eastus-8.in.applicationinsights.azure.com/;LiveEndpoint=https://eastus.livediagnostics.monitor.azure.com/";
        private static bool? licenseExists;
        private static string anonymousUserID;
        private static DateTime firstEvent;
        private static DateTime lastEvent;
        private static string nCPUSpeed;
        private static string nInstalledMemory;
        private static string nCPUCount;
        /// <summary>
        /// Looks up the registry key once and caches the result; only whether the key exists
        /// matters, so it is closed right away.
        /// </summary>
        private static bool? LicenseExists
        {
            get
            {
                if (licenseExists != null) { return licenseExists; }

                var k = Registry.LocalMachine.OpenSubKey(ApplicationProperties.RegKeySoftware);
                k?.Close();
                licenseExists = k != null;

                return licenseExists;
            }
        }

        public static bool Enabled
        {
            get
            {
                if (!ApplicationSettings.Default.TelemetryEnabled)
                {
                    return false;
                }

                // LicenseExists is nullable, hence the comparison with false; its getter never
                // returns null, so this means the key was not found.
                return LicenseExists == false && !LockTelemetry;
            }
        }

        /// <summary>
        /// Tells that form license we used, trial, reader or a licensed copy was used
        /// </summary>
        public static string LicenseLevel
        {
            get
            {
                if (LicenseVersionTracker.IsEvaluation) return "Trial";
                // Evaluation is checked first and reports Trial whatever the level; otherwise only
                // Reader is told apart, and every other level reports Licensed.
                return LicenseVersionTracker.GetLicenseLevel() == LicenseVersionInformation.ProgramModeConstants.Reader ?
                                            "Reader" : "Licensed";
            }
        }

        /// <summary>
        /// Tells which program mode the license runs in
        /// </summary>
        public static string LicenseMode
        {
            get
            {
                return LicenseVersionTracker.GetProgramMode().ToString();
            }
        }

        private static object mutex = new object();

        public static bool LockTelemetry
        {
            get
            {
                lock (mutex)
                {
                    return _lock;
                }
            }
            set
            {
                lock (mutex)
                {
                    _lock = value;
                }
            }
        }

        /// <summary>
        /// Scope for code that must not send telemetry: construction sets LockTelemetry and Dispose
        /// clears it, so it belongs in a using block.
        /// </summary>
        public class TelemetryLock : IDisposable
        {
            public TelemetryLock()
            {
                LockTelemetry = true;
            }

            protected virtual void Dispose(bool disposing)
            {
                LockTelemetry = false;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        public static bool DeveloperMode
        {
            // True while a debugger is attached; it sets the channel's developer mode at startup
            // and is reported on every event.
            get { return global::System.Diagnostics.Debugger.IsAttached; }
        }

        static TelemetryClient InitializeTelemetryClient()
        {
            TelemetryConfiguration configuration = new TelemetryConfiguration();
            configuration.ConnectionString = instrumentationKey;
            // ServerTelemetryChannel buffers items and sends them in batches, which is why some
            // paths call Flush right after tracking.
            configuration.TelemetryChannel = new ServerTelemetryChannel();
            configuration.TelemetryChannel.DeveloperMode = DeveloperMode;

            var client = new TelemetryClient(configuration);

            if (Assembly.GetEntryAssembly() != null)
            {
                var versionName = Assembly.GetEntryAssembly().GetName().Name;
                var version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                if (!versionName.StartsWith("SpinFire"))
                {
                    client.Context.Component.Version = versionName + " " + version;
                }
                else
                {
                    client.Context.Component.Version = version;
                }
            }
            // Session id and the instance id are new each time the process starts.
            client.Context.Session.Id = Guid.NewGuid().ToString();
            anonymousUserID = Guid.NewGuid().ToString();

            using (var sha = SHA256.Create())
            {
                // User id is the SHA-256 of user name plus machine name as dash-separated hex
                // bytes, so it stays the same across runs for one account on one machine without
                // sending either name.
                byte[] hashBytes = sha.ComputeHash(Encoding.ASCII.GetBytes(Environment.UserName + Environment.MachineName));
                client.Context.User.Id = BitConverter.ToString(hashBytes);
            }

            client.Context.Cloud.RoleInstance = "blank";
            client.Context.Device.OperatingSystem = Environment.OSVersion.ToString();


            return client;
        }

        private static void AddLicenseProperties(Dictionary<string, string> event_properties)
        {
            event_properties[LicenseLevelType] = LicenseLevel;
            event_properties[LicenseModeType] = LicenseMode;
        }

        /// <summary>
        /// Don't accept more than 4400 events per day
        /// </summary>
        private static bool IsRepeatedEvent(bool isException)
        {
            // Returns true to drop the event; each call that gets past the exception filter adds
            // one to today's count, even if the caller then drops the item for another reason.
            DateTime currentTime = DateTime.Now;
            if (isException)
            {
                //ignore multiple equal exceptions in 1s, only for exceptions. 
                var ticks = currentTime.Ticks - lastExceptionTime.Ticks;
                TimeSpan eventTimeSpan = new TimeSpan(ticks);
                // Applies only to exceptions and measures from the last exception sent, so any
                // exception within one second of it is dropped whatever its text.
                if (eventTimeSpan.TotalSeconds < 1)
                    return true;
            }

            // A change in day of year starts a new count from zero.
            if (currentTime.DayOfYear != eventCountResetTime.DayOfYear)
            {
                //every new day reset the daily event count
                eventCountResetTime = currentTime;
                todaysEventCount = 0;
            }

            todaysEventCount++;

            // Example: the 4399th call returns false and the event is sent; the 4400th sends
            // MaxEventsReached straight through the client and returns true; from the 4401st on,
            // events are dropped with no further notice until the day changes.
            if (todaysEventCount >= maxEventsPerDay)
            {
                //Send a single event for this clients to stop telemetry data before we start to be seen as SPAM and blocked :)
                if (todaysEventCount == maxEventsPerDay)
                {
                    Telemetry.TrackEvent(MaxEventsReached);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Regenerate a new session id after 1 day, or every 30 minutes browsing without telemetry (new session start)
        /// </summary>
        private static void RegenerateSessionIdIfNeeded()
        {
            // The first event only starts the timers; the id set at startup is kept.
            if (firstEvent == default(DateTime))
            {
                firstEvent = DateTime.Now;
            }
            else
            {
                DateTime currentTime = DateTime.Now;

                TimeSpan sessionAliveTimeSpan = new TimeSpan(currentTime.Ticks - firstEvent.Ticks);
                TimeSpan timeSinceLastEvent = new TimeSpan(currentTime.Ticks - lastEvent.Ticks);
                // Example: events at 10:00 and 10:20 share a session; an event at 10:55 comes 35
                // minutes after the last, so a new id is set and the session timer restarts.
                if (sessionAliveTimeSpan.TotalDays > 1 || timeSinceLastEvent.TotalMinutes > 30)
                {
                    Telemetry.Context.Session.Id = Guid.NewGuid().ToString();
                    firstEvent = DateTime.Now;
                }
            }
            // Set on every call so the 30-minute gap is measured from the most recent event.
            lastEvent = DateTime.Now;
        }

        /// <summary>
        /// Add OS infos to the properties of a telemetry event
        /// </summary>
        private static void AddOSInfo(Dictionary<string, string> properties)
        {
            // Machine figures are gathered on the first call and cached in the fields; later calls
            // refresh only local time and free memory.
            if (string.IsNullOrEmpty(nCPUSpeed))
            {
                nCPUSpeed = Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture);

                // The query stops after the first processor entry; any failure leaves that field
                // null and the event is still sent.
                try
                {
                    var searcher = new ManagementObjectSearcher("select MaxClockSpeed from Win32_Processor");
                    foreach (var entry in searcher.Get())
                    {
                        nInstalledMemory = (double.Parse(entry["MaxClockSpeed"].ToString(), CultureInfo.InvariantCulture.NumberFormat) / 1000).ToString(CultureInfo.CurrentCulture);
                        break;
                    }
                }
                catch (Exception)
                {
                    //do not really do antyhing :D
                }

                // Memory figures are divided by 1,000,000, so 16000000000 becomes 16000.
                if (MemoryOptimizer.GetTotalMemory(out ulong totalMemorySize))
                {
                    nCPUCount = (totalMemorySize / 1000000).ToString(CultureInfo.CurrentCulture);
                }
            }
            // Local time uses the invariant culture so it reads the same on every machine.
            properties[LocalTime] = (DateTime.Now).ToString(CultureInfo.InvariantCulture);
            properties[CPUCount] = nCPUSpeed;
            properties[BaseCPUSpeed] = nInstalledMemory;
            properties[TotalMemory] = nCPUCount;
            if (MemoryOptimizer.GetFreeMemory(out ulong availablePhysicalMemory))
            {
                properties[FreeMemory] = (availablePhysicalMemory / 1000000).ToString(CultureInfo.CurrentCulture);
            }

        }

        public static void TrackEvent(string key, string modelId, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null, bool forceTelemetrySending = false)
        {
            // forceTelemetrySending skips the enabled check and daily count only when no license
            // key exists; with the key present the gates still apply and Enabled is false, so
            // nothing is sent.
            if (!forceTelemetrySending || LicenseExists == true)
            {
                if (!Enabled || IsRepeatedEvent(false))
                    return;
            }

            RegenerateSessionIdIfNeeded();

            // A supplied dictionary is filled in place, so callers see the added keys in their own
            // dictionary afterwards.
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            properties[DeveloperModeProperty] = DeveloperMode ? "true" : "false";
            properties[ModelId] = modelId;
            // Carries the random per-process id, not the hashed user id.
            properties[InstanceLifetimeID] = anonymousUserID;

            AddLicenseProperties(properties);

            AddOSInfo(properties);

            Telemetry.TrackEvent(key, properties, metrics);
        }



        /// <summary>
        /// Logs the difference between the default settings and the user defined current settings.
        /// If there are no changes detected from the factory defaults, we log differently.
        /// </summary>

        public static void LogModifiedSettingsTelemetry()
        {
            // Gates are checked before the costly settings comparison; TrackEvent runs its own
            // checks again when called below.
            if (LicenseExists == true || !Enabled || IsRepeatedEvent(false))
                return;

            Dictionary<string, string> modifications;

            try
            {
                var allChangedSettings = new List<SettingsExtensions.CompareSettingsPropertyInfo>();

                // SharedSettings sections are left out, and only settings that differ from their
                // defaults are collected.
                foreach (var settingSection in SettingsExtensions.AllSettingsSections.Where(a => !(a is SharedSettings)).ToList())
                {
                    allChangedSettings.AddRange(settingSection.GetSettingsCompareWithDefaultsList().Where(setting => !setting.Equal));
                }

                // Settings with the same name in several sections collapse to the first one, and a
                // null OldValue is sent as the text "null".
                modifications =
                allChangedSettings.GroupBy(s => s.Name).Select(grp => new Tuple<string, string>(grp.First().Name,
                            grp.First().OldValue == null ? "null" : grp.First().OldValue.ToString())).ToDictionary(a => a.Item1, a => a.Item2);
            }
            catch (Exception)
            {
                // Any failure while comparing settings drops the event without reporting.
                return;
            }
            // An empty result means every setting matches its default, which is reported as
            // ResetToDefaultSettings.
            if (modifications.Count == 0)
            {
                TrackEvent(ResetToDefaultSettings, string.Empty, modifications);
            }
            else
            {
                TrackEvent(ModifiedSettings, string.Empty, modifications);
            }
            Flush();
        }

        public static void TrackWarning(string warning)
        {
            // The warning is written to the error log file whatever happens to the telemetry
            // event.
            TrackEvent(Warning, string.Empty, new Dictionary<string, string> { { Message, warning } });
            LogUtilities.AppendErrorLogToFile(warning);
        }

        public static void TrackException(Exception ex)
        {
            if (ex == null)
                return;

            // Built separately from TrackEvent, so the developer-mode flag is not added, and the
            // model id comes from CurrentModelId.
            var diag = new Dictionary<string, string>();

            diag[ModelId] = CurrentModelId;
            diag[InstanceLifetimeID] = anonymousUserID;
            AddOSInfo(diag);
            AddLicenseProperties(diag);

            // The per-type failures live in LoaderExceptions, so each one's message, plus the
            // fusion log for a missing file, is joined ahead of the outer message and stack trace.
            if (ex is ReflectionTypeLoadException rtle)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Exception sub in rtle.LoaderExceptions)
                {
                    sb.AppendLine(sub.Message);
                    if (sub is FileNotFoundException exFileNotFound)
                    {
                        if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                        {
                            sb.AppendLine("Fusion Log:");
                            sb.AppendLine(exFileNotFound.FusionLog);
                        }
                    }
                    sb.AppendLine();
                }
                sb.Append(rtle.Message);
                sb.Append(rtle.StackTrace);
                string errorMessage = sb.ToString();
                LogUtilities.AppendErrorLogToFile(errorMessage);
                diag[Message] = errorMessage;
            }
            else
            {
                // Every non-null exception reaches the log file before any telemetry gate, so the
                // file also holds exceptions that telemetry drops.
                LogUtilities.AppendErrorLogToFile(ex);
            }
            string currentException = ex.ToString() + diag.ToString();
            // Dropped when telemetry is off, within one second of the last sent exception, over
            // the daily cap, or identical to the last sent text.
            if (!Enabled || IsRepeatedEvent(true) || lastException == currentException)
                return;

            // Set only once the exception will be sent, so both the time window and the
            // identical-text check refer to the last exception sent.
            lastExceptionTime = DateTime.Now;
            lastException = currentException;
            RegenerateSessionIdIfNeeded();
            Telemetry.TrackException(ex, diag, null);
            Flush();
        }

        /// <summary>
        /// Only ReflectionTypeLoadException is caught and tracked; any other exception from the
        /// action reaches the caller.
        /// </summary>
        public static void TrackException(Action actionToEncapsulate)
        {
            try
            {
                actionToEncapsulate.Invoke();
            }
            catch (ReflectionTypeLoadException ex)
            {
                TrackException(ex);
            }
        }

        /// <summary>
        /// Pushes the channel's buffered items out now instead of waiting for its next batch.
        /// </summary>
        public static void Flush()
        {
            Telemetry.Flush();
        }
    }

}
