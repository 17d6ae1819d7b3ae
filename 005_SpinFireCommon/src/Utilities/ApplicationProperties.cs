/*
 * Holds process-wide static state for the desktop client: product constants, per-user data
 * folders, language and font choice, theme resources and a few registry-driven switches. Most
 * getters recompute on every read from application settings, the executing assembly or the file
 * system, while a few cache their first result in static fields. Initialize makes sure a WPF
 * Application exists and merges the base language dictionaries, so it has to run before
 * UpdateLanguage and UpdateTheme, which read Application.Current without a null check. Those two
 * methods swap merged dictionaries in Application.Current.Resources and store what they added in
 * _currentCultureInfo, currentUserDictionary and currentThemeResourceDictionary, so that the next
 * call can take it out again. The registry helpers read and create keys under HKEY_LOCAL_MACHINE,
 * relative to appDataFolder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Controls.PInvoke;
using SpinFire.IO.Data.Utilities;
using SpinFire.License;
using ZetaLongPaths;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Provides static application properties like version and release type.
    /// </summary>
    public static partial class ApplicationProperties
    {
        #region Enumerations

        /// <summary>
        /// The operation on file drop.
        /// </summary>
        public enum OperationOnFileDrop
        {
            /// <summary>
            /// These names must match the stored ApplicationSettings OperationOnFileDrop text
            /// exactly, because IsAskEveryTimeOnFileDrop turns that text back into this enum with a
            /// case-sensitive Enum.Parse.
            /// </summary>
            Open,
            Import,
            AskEveryTime
        }

        /// <summary>
        /// Describes the type of release to distinguish different distributions in
        /// terms of their intended audience.
        /// </summary>
        public enum ReleaseType
        {
            /// <summary>
            /// Pre-alpha, internal testing only.
            /// </summary>
            PreviewRelease,
            /// <summary>
            /// Beta release, private closed release.
            /// </summary>
            BetaRelease,
            /// <summary>
            /// Release candidate, public with no guarantees.
            /// </summary>
            ReleaseCandidate,
            /// <summary>
            /// General release, for the public.
            /// </summary>
            GeneralRelease
        }

        /// <summary>
        /// The screen modes.
        /// </summary>
        public enum ScreenMode
        {
            /// <summary>
            /// Normal is also the starting value of CurrentScreenMode.
            /// </summary>
            Normal,
            FullScreen,
            OnlyGraphics
        }

        /// <summary>
        /// Represents the possible displayed theme.
        /// </summary>
        public enum Theme
        {
            /// <summary>
            /// The member name is placed into ThemeSourcePattern and is parsed from Settings.Theme
            /// without regard to case. ModernLight is the default value (0), which UpdateTheme
            /// depends on when parsing fails.
            /// </summary>
            ModernLight,
            ModernDark
        }

        #endregion

        #region Nested Types
        /// <summary>
        /// Font names for one supported language: the general UI font, the font used for stamps and
        /// the font used in views. UnicodeFontMap holds one of these per language.
        /// </summary>
        struct LanguageItem
        {
            public string Font { get; private set; }

            public string StampFont { get; private set; }

            public string ViewFont { get; private set; }

            /// <summary>
            /// The chained this() zero-initialises the struct first, so the auto-property setters
            /// can be called inside the constructor under older C# definite-assignment rules.
            /// </summary>
            public LanguageItem(string font, string stampFont, string viewFont)
                : this()
            {
                this.Font = font;
                StampFont = stampFont;
                ViewFont = viewFont;
            }
        }
        #endregion

        #region Class Data

        /// <summary>
        /// A compile-time constant, so code that compares against it is fixed when the program is
        /// built.
        /// </summary>
        public const ApplicationProperties.ReleaseType ProductReleaseType = ApplicationProperties.ReleaseType.GeneralRelease;

        public const string VersionAttributeName = "Version";
        public const string LanguageAttributeName = "Language";

        // Command line parameters
        public const string HideWindowCommandLineParameter = "HideWindow";
        public const string SpinFireEndpointNameCommandLineParameter = "--spinfire-endpoint";
        public const string CentroFileShareLinkCommandLineParameter = "--centro-file-link";

        public const string TranslationDictionaryString = "TranslationDictionary";
        public const string InitialSettingsFileName = "InitialSettings.xml";

        // Product Constants
        internal const string SpinFireNewsPageRelativeUrl = "what-s-new-in-spinfire-11";
        internal const string SpinFireReaderNewsPageRelativeUrl = "what-s-new-in-spinfire-11";
        internal static readonly string SpinFireWebsite = "https://www.vendor.example/enterprise";
        internal static readonly Uri SpinFire10 = new Uri(SpinFireWebsite);
        internal static readonly string SpinFireCheckPricingPageRelativeUrl = SpinFireWebsite + "/spinfire-insight/pricing/";
        internal static readonly string SupportPage = "https://support.vendor.example/servicedesk/customer/portal/32";
        public static readonly Uri HelpDeskUrl = new Uri(SupportPage);
        internal static readonly string HelpWebsite = "https://docs.vendor.example/spinfire/insight/";
        public static readonly Uri SpinFireHelpUri = new Uri(HelpWebsite + "index.html");
        internal static readonly Uri HelpSetupLicensePageUri = new Uri(HelpWebsite + "setting_up_spinfire/license_activation/index.html");
        internal static readonly Uri HelpUpdatesPageUri = new Uri(HelpWebsite + "support_and_updates/index.html");
        internal static readonly string HelpGettingStartedSectionHomeRelativeUrl = HelpWebsite + "getting_started/";
        internal static readonly Uri HelpRecommendedStepsToGetStartedPageUri = new Uri(HelpGettingStartedSectionHomeRelativeUrl + "recommended_steps_to_get_started.html");

        internal static readonly Uri HelpEndUserLicenseAgreementPageUri = new Uri(HelpGettingStartedSectionHomeRelativeUrl + "end_user_license_agreement_spinfire.html");
        public static readonly Uri LearningCenterPageUri = new Uri("https://learning.vendor.example/");
        public static readonly Uri ProductDocumentationPageUri = new Uri("https://docs.vendor.example/spinfire/insight/index.html");

        public const string ProductName = "SpinFire Insight";
        public const string ReaderName = "Reader Mode";
        public const string LimitedReaderName = "Limited Reader Mode";
        public const string TrialModeName = "Trial Mode ({0} days left)";
        public const string ProductExecutableName = "SpinFire.exe";

        /// <summary>
        /// A registry path relative to HKEY_LOCAL_MACHINE. TransferRegistryValuesIfRequired uses it
        /// only as the source of subkey names when the newer appDataFolder key does not exist yet.
        /// </summary>
        private static readonly string oldAppDataFolder = "Software\\Pellenix\\SpinFire Ultimate\\";
        /// <summary>
        /// The base registry path under HKEY_LOCAL_MACHINE. RegKeySoftware exposes it, and the
        /// feature-switch key paths below are built by appending to it.
        /// </summary>
        private static readonly string appDataFolder = "Software\\SpinFire\\Insight\\";
        internal static string RegKeySoftware => appDataFolder;
        internal static readonly string mainDocumentChangedCount = appDataFolder+ "TelemetryIsForcedOff";
        /// <summary>
        /// InitAssemblyTreeDragAndDropAndTransformWithCopyEnabled checks only whether this key
        /// exists; its values are never read.
        /// </summary>
        private static readonly string assemblyTreeDragAndDropAndTransformWithCopyEnabledCount = appDataFolder + "AssemblyTreeDragAndDropAndTransformWithCopyEnabled";
        private static readonly string packingEnabledCount = appDataFolder + "PackingEnabled";

        /// <summary>
        /// SetInitialSettings sets this to true when no Settings.config was found in the local data
        /// folder, that is, on a first run for this user. It stays false until that method has run.
        /// </summary>
        public static bool NewUserSettingsConfigurationCreated { get; private set; }

        /// <summary>
        /// Gets the page describing what is new in the product.
        /// </summary>
        public static Uri ReleaseNotesUri
        {
            get
            {
                // Both branches give a relative page name that is resolved against the help index
                // URI.
                var relativeUri = new Uri(LicenseState.IsFullVersion() ? SpinFireNewsPageRelativeUrl : SpinFireReaderNewsPageRelativeUrl, UriKind.Relative);
                // Relative resolution replaces the last segment of the base, so a base ending in
                // index.html plus the page name gives the page in the same help folder. The base's
                // file name is not kept.
                return new Uri(SpinFireHelpUri, relativeUri);
            }
        }

        // Language
        public const string LanguageSourcePattern = "pack://application:,,,/SpinFire.Common;component/Resources/Languages/{0}.xaml";
        /// <summary>
        /// {0} takes a Theme member name, for example ModernDark, and names a Theme.xaml file
        /// inside the Themes resource folder.
        /// </summary>
        private const string ThemeSourcePattern = "pack://application:,,,/SpinFire.Common;component/Resources/Themes/{0}/Theme.xaml";
        /// <summary>
        /// A sentinel stored in Settings.LanguageKey. It means "follow the thread's current
        /// culture" and is not itself a culture name. Each language getter checks for it before
        /// building a CultureInfo.
        /// </summary>
        public const string CurrentCulture = "CurrentCulture";
        public const string EnglishLanguageKey = "en-US";
        public const string DefaultLanguageKey = EnglishLanguageKey;

        /// <summary>
        /// The supported languages with their default, stamp and view fonts.
        /// </summary>
        private static Dictionary<string, LanguageItem> UnicodeFontMap = new Dictionary<string, LanguageItem>
        {
            { "en-US", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "de-DE", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "cs-CZ", new LanguageItem("Myriad CAD", "Impact", "Arial") },
            { "fr-FR", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "it-IT", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "es-ES", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "pt-PT", new LanguageItem("Myriad CAD", "Stencil", "Arial") },
            { "ja-JP", new LanguageItem("Meiryo", "Meiryo", "Meiryo") },
            { "ko-KR", new LanguageItem("Batang", "Batang", "Batang") },
            { "zh-CHS", new LanguageItem("Microsoft YaHei", "Microsoft YaHei", "Microsoft YaHei") },
            { "zh-CHT", new LanguageItem("Microsoft JhengHei", "Microsoft JhengHei", "Microsoft JhengHei") }
        };

        /// <summary>
        /// Gets the supported language keys.
        /// </summary>
        public static List<string> SupportedLanguages => UnicodeFontMap.Keys.ToList();

        // Application Paths
        private static string LocalAppDataPath = ZlpPathHelper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationFolders.ProductFolder);
        /// <summary>
        /// Like LocalAppDataPath, this is computed once when the type initialises. The getter below
        /// only creates the folder when it is missing.
        /// </summary>
        private static string appDataPath = ZlpPathHelper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationFolders.ProductFolder);
        /// <summary>
        /// This goes through the LocalApplicationDataPath getter, so initialising the type already
        /// creates the local data folder. If creating it fails, this path is built from an empty
        /// string. Because it is fixed at type initialisation, a later
        /// OverrideLocalApplicationDataPath call does not change it.
        /// </summary>
        private static string imagesLocalAppDataPath = ZlpPathHelper.Combine(LocalApplicationDataPath, "Images");
        /// <summary>
        /// Built the same way as the images path, so it also stays on the local folder that existed
        /// when the type initialised.
        /// </summary>
        private static string profilesLocalAppDataPath = ZlpPathHelper.Combine(LocalApplicationDataPath, "Profiles");
        /// <summary>
        /// Gets the local application data path on the current machine,
        /// creates it if it doesn't exist.
        /// </summary>
        /// <value>
        /// The local application data path.
        /// </value>
        public static string LocalApplicationDataPath
        {
            // Creates the folder on first use. If the existence check or the creation throws, the
            // getter returns an empty string instead of the path, so callers have to handle an
            // empty result when combining paths.
            get
            {
                // Check if the local application path exists
                if (!ZlpIOHelper.DirectoryExists(LocalAppDataPath))
                {
                    try
                    {
                        ZlpIOHelper.CreateDirectory(LocalAppDataPath);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }

                // Return the local application path
                return LocalAppDataPath;
            }
        } // end of public static string LocalApplicationDataPath

        /// <summary>
        /// Same lazy create-or-empty pattern as LocalApplicationDataPath, for the Images subfolder.
        /// </summary>
        public static string ImagesLocalApplicationDataPath
        {
            get
            {
                // Check if the local application images path exists
                if (!ZlpIOHelper.DirectoryExists(imagesLocalAppDataPath))
                {
                    try
                    {
                        ZlpIOHelper.CreateDirectory(imagesLocalAppDataPath);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }

                // Return the local application path
                return imagesLocalAppDataPath;
            }
        } // end of public static string ImagesLocalApplicationDataPath

        /// <summary>
        /// Same lazy create-or-empty pattern, for the Profiles subfolder.
        /// </summary>
        public static string ProfilesLocalApplicationDataPath
        {
            get
            {
                // Check if the local application profiles images path exists
                if (!ZlpIOHelper.DirectoryExists(profilesLocalAppDataPath))
                {
                    try
                    {
                        ZlpIOHelper.CreateDirectory(profilesLocalAppDataPath);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }

                // Return the local application path
                return profilesLocalAppDataPath;
            }
        } // end of public static string ProfilesLocalApplicationDataPath

        /// <summary>
        /// Gets the roaming application data path on the current machine,
        /// creates it if it doesn't exist.
        /// </summary>
        /// <value>
        /// The roaming application data path.
        /// </value>
        public static string RoamingApplicationDataPath
        {
            // Same lazy create-or-empty pattern, but for the roaming (not local) application data
            // folder.
            get
            {
                // Check if the local application path exists
                if (!ZlpIOHelper.DirectoryExists(appDataPath))
                {
                    try
                    {
                        ZlpIOHelper.CreateDirectory(appDataPath);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }

                // Return the local application path
                return appDataPath;
            }
        } // end of public static string RoamingApplicationDataPath

        /// <summary>
        /// The current user, as domain and user name.
        /// </summary>
        static string _currentUser = ZlpPathHelper.Combine(Environment.UserDomainName, Environment.UserName);

        /// <summary>
        /// The current user
        /// </summary>
        public static string CurrentUser
        {
            // The value is combined with a path separator, so a user in domain CORP named jdoe
            // reads as CORP\jdoe.
            get { return _currentUser; }
            private set { _currentUser = value; }
        }

        /// <summary>
        /// Gets the current language key.
        /// </summary>
        /// <value>
        /// The current language string.
        /// </value>
        public static string CurrentLanguage
        {
            // Returns the raw saved key, or the thread culture's name when the sentinel is stored.
            // It does not check the result against SupportedLanguages, so it can return an
            // unsupported name such as fr-CA.
            get
            {
                // Get the current language
                var language = Common.Properties.Settings.Default.LanguageKey;

                // If current culture is selected, use the current thread culture
                if (language == CurrentCulture)
                {
                    language = CultureInfo.CurrentCulture.Name;
                }

                return language;
            }
        } // end of public static string CurrentLanguage

        /// <summary>
        /// The current culture info.
        /// </summary>
        static CultureInfo _currentCultureInfo;

        /// <summary>
        /// Gets the current culture info.
        /// </summary>
        public static CultureInfo CurrentCultureInfo
        {
            // After UpdateLanguage has run, the culture it stored is returned from the cache.
            // Before that, the culture is rebuilt from settings on every read, and new CultureInfo
            // throws CultureNotFoundException for a key it does not know.
            get
            {
                if (_currentCultureInfo is not null)
                {
                    return _currentCultureInfo;
                }

                return Settings.Default.LanguageKey == CurrentCulture
                    ? CultureInfo.CurrentCulture
                    : new CultureInfo(Settings.Default.LanguageKey);
            }
        }

        /// <summary>
        /// Enum.Parse throws if the stored setting is null or does not exactly match an
        /// OperationOnFileDrop name. Only AskEveryTime gives true.
        /// </summary>
        public static bool IsAskEveryTimeOnFileDrop
        {
            get
            {
                ApplicationProperties.OperationOnFileDrop operationOnFileDrop = (ApplicationProperties.OperationOnFileDrop)Enum.Parse(typeof(ApplicationProperties.OperationOnFileDrop), ApplicationSettings.Default.OperationOnFileDrop);
                return operationOnFileDrop == ApplicationProperties.OperationOnFileDrop.AskEveryTime;
            }
        }

        /// <summary>
        /// A fixed Collapsed value, so any element bound to it stays hidden.
        /// </summary>
        public static System.Windows.Visibility DebugVisibility => System.Windows.Visibility.Collapsed;

        /// <summary>
        /// Gets the string name for the default application font.
        /// </summary>
        public static string DefaultFont
        {
            // Arial Unicode MS wins whenever it is installed, whatever the language. Otherwise the
            // culture's entry in UnicodeFontMap is used.
            get
            {
                if (FontModel.IsFontAvailable("Arial Unicode MS"))
                {
                    return "Arial Unicode MS";
                }

                // Cultures missing from the map fall back to the en-US entry. For example, ja-JP
                // gives Meiryo, while de-AT is not a key and gives Myriad CAD.
                string defaultFont = UnicodeFontMap.TryGetValue(CurrentCultureInfo.Name, out LanguageItem tmpProps)
                    ? tmpProps.Font
                    : UnicodeFontMap[DefaultLanguageKey].Font;

                return defaultFont;
            }
        }

        /// <summary>
        /// Gets the string name for the default view font.
        /// </summary>
        public static string DefaultViewFont
        {
            // Follows the same order as DefaultFont but returns the per-language view font. For
            // example, it gives Arial for de-DE when Arial Unicode MS is missing.
            get
            {
                if (FontModel.IsFontAvailable("Arial Unicode MS"))
                {
                    return "Arial Unicode MS";
                }

                string defaultViewFont = UnicodeFontMap.TryGetValue(CurrentCultureInfo.Name, out LanguageItem tmpProps)
                    ? tmpProps.ViewFont
                    : UnicodeFontMap[DefaultLanguageKey].ViewFont;

                return defaultViewFont;
            }
        }

        /// <summary>
        /// Unlike the two getters above, this one never prefers Arial Unicode MS. For example,
        /// cs-CZ gives Impact and an unmapped culture gives the en-US entry, Stencil.
        /// </summary>
        public static FontModel DefaultStampFont
        {
            get
            {
                // Builds a new FontModel on every read, so callers do not share one instance.
                return UnicodeFontMap.TryGetValue(CurrentCultureInfo.Name, out LanguageItem tmpProps)
                    ? new FontModel(FontUtilities.CreateFontData(tmpProps.StampFont))
                    : new FontModel(FontUtilities.CreateFontData(UnicodeFontMap[DefaultLanguageKey].StampFont));
            }
        }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>
        /// The product version.
        /// </value>
        public static System.Version Version => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// Gets the git revision.
        /// </summary>
        /// <value>
        /// The revision.
        /// </value>
        public static string Revision
        {
            // Reads the informational version of the assembly this code is in, and gives an empty
            // string when the attribute is missing. Only the first attribute found is used.
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyInformationalVersionAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyInformationalVersionAttribute) attributes[0]).InformationalVersion;
            }
        }

        /// <summary>
        /// Gets the current operating system on the running instance.
        /// </summary>
        public static string CurrentOS
        {
            // Maps the major and minor OS version to a display name, and takes the server or
            // client variant from the SM_SERVERR2 metric. For example, 6.1 without that metric
            // gives Windows 7, and any other major version, or 10 with a minor other than 0, gives
            // Unknown.
            get
            {
                var osVersion = Environment.OSVersion.Version;
                bool isServer = PInvokeAPIs.GetSystemMetrics(SystemMetric.SM_SERVERR2);

                switch (osVersion.Major)
                {
                    case 6:
                        switch (osVersion.Minor)
                        {
                            case 0: return isServer ? "Windows Server 2008" : "Windows Vista";
                            case 1: return isServer ? "Windows Server 2008 R2" : "Windows 7";
                            case 2: return isServer ? "Windows Server 2012" : "Windows 8";
                            case 3: return isServer ? "Windows Server 2012 R2" : "Windows 8.1";
                        }
                        break;
                    case 10:
                        if (osVersion.Minor == 0)
                        {
                            return isServer ? "Windows Server 2016" : "Windows 10";
                        }
                        break;
                }

                return "Unknown";
            }
        } 

        /// <summary>
        /// Gets the english language resource dictionary. Useful for updating the property
        /// names from other languages, for example in the property panel.
        /// </summary>
        public static ResourceDictionary EnglishLanguageResourceDictionary
        {
            // The lookup is cached in englishLanguageResourceDictionary. It finds the English
            // dictionary that Initialize merged, by matching its Source text against the pattern.
            // If none is found, null is not cached, so the next read searches again.
            get
            {
                return
                    englishLanguageResourceDictionary ??
                    (englishLanguageResourceDictionary =
                        Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString == string.Format(LanguageSourcePattern, EnglishLanguageKey)));
            }
        }

        /// <summary>
        /// Gets the SpinFire assembly absolute path.
        /// </summary>
        public static string SpinFireAssemblyLocation => ZlpPathHelper.Combine(new ZlpFileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, ProductExecutableName);

        /// <summary>
        /// The language user pattern.
        /// </summary>
        public static string LanguageUserSourcePattern
        {
            // LocalApplicationDataPath creates the data folder as a side effect. The {0} is kept
            // as a literal placeholder, which UpdateLanguage later fills with a culture, giving
            // UserDictionaries\de-DE.xml under that folder.
            get { return ZlpPathHelper.Combine(LocalApplicationDataPath, "UserDictionaries", "{0}" + ".xml"); }
        }

        /// <summary>
        /// Cache for StringVersion. The assembly version cannot change while the process runs, so
        /// it is never reset.
        /// </summary>
        static string stringVersion = null;

        public static string StringVersion
        {
            // Each part is padded to at least two digits. Version 11.2.5 gives 110205, and a build
            // of 123 gives 1102123 because D2 only sets a minimum width.
            get { return stringVersion ?? (stringVersion = string.Format("{0:D2}{1:D2}{2:D2}", Version.Major, Version.Minor, Version.Build)); }
        }

        /// <summary>
        /// Gets a value indicating whether shared settings are available and enabled.
        /// </summary>
        public static bool IsSharedSettingsAvailable
        {
            // Both conditions must hold: the internal availability flag, set through
            // IsSharedSettingsAvailable_PrivateSet, and the user's SharedSettingsEnabled setting.
            get { return _isSharedSettingsAvailable && SpinFire.Common.Properties.SharedSettings.Default.SharedSettingsEnabled; }
        }

        /// <summary>
        /// The is visualize.
        /// </summary>
        static bool isVisualize = false;

        /// <summary>
        /// Gets or sets a value indicating whether is visualize.
        /// </summary>
        public static bool IsVisualize
        {
            // A plain process-wide flag with no side effects, set by whichever code starts that
            // mode.
            get { return isVisualize; }
            set { isVisualize = value; }
        }

        /// <summary>
        /// The is Act3D test.
        /// </summary>
        static bool isAct3DTest = false;

        /// <summary>
        /// Gets or sets a value indicating whether is running Act3D test on demand.
        /// </summary>
        public static bool IsAct3DTest
        {
            // A plain process-wide flag with no side effects.
            get { return isAct3DTest; }
            set { isAct3DTest = value; }
        }

        /// <summary>
        /// Gets or sets the screen mode.
        /// </summary>
        public static ApplicationProperties.ScreenMode CurrentScreenMode { get; set; } = ScreenMode.Normal;

        /// <summary>
        /// Gets the a value indicating whether the assembly tree drag and drop and transform with copy enabled through the registry key.
        /// </summary>
        public static bool IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether packing is enabled.
        /// </summary>
        public static bool IsPackingEnabled { get; set; }

        /// <summary>
        /// The is theme updating.
        /// </summary>
        static bool isThemeUpdating = false;

        /// <summary>
        /// Gets a value indicating whether the theme is currently updating.
        /// </summary>
        public static bool IsThemeUpdating
        {
            // True only while UpdateTheme is between its start and end of the reapply block, so
            // resource-change handlers can tell a theme switch from other changes.
            get { return isThemeUpdating; }
            private set { isThemeUpdating = value; }
        }

        /// <summary>
        /// Starts true. Internal code can clear it through IsSharedSettingsAvailable_PrivateSet to
        /// turn off shared settings regardless of the user's setting.
        /// </summary>
        static bool _isSharedSettingsAvailable = true;

        /// <summary>
        /// Gets or sets whether shared settings are available.
        /// The actual check on whether shared settings are enabled is done by reading the
        /// shared settings.
        /// </summary>
        internal static bool IsSharedSettingsAvailable_PrivateSet
        {
            // Changes only availability. IsSharedSettingsAvailable still also needs the shared
            // SharedSettingsEnabled setting.
            get { return _isSharedSettingsAvailable; }
            set { _isSharedSettingsAvailable = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Lazily filled by EnglishLanguageResourceDictionary. Initialize uses a local variable
        /// with the same name, so it does not fill this field.
        /// </summary>
        static ResourceDictionary englishLanguageResourceDictionary;

        /// <summary>
        /// Merges the child dictionaries of the new theme dictionary directly into the application
        /// resources, and only then removes the children of the previous theme. Because of this
        /// order, keys from the old theme stay resolvable until their replacements are merged.
        /// UpdateTheme calls this before it stores the new dictionary in
        /// currentThemeResourceDictionary.
        /// </summary>
        private static void MergeAppResource(ResourceDictionary resourceDictionary)
        {
            foreach (var dictionary in resourceDictionary.MergedDictionaries)
            {
                Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }

            if (currentThemeResourceDictionary != null)
            {
                foreach (var dictionary in currentThemeResourceDictionary.MergedDictionaries)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(dictionary);
                }
            }
        }

        /// <summary>
        /// A null resource is ignored, so the existing entry under that key is kept. Otherwise any
        /// entry on the top-level dictionary is removed first, because ResourceDictionary.Add
        /// throws when the key is already present.
        /// </summary>
        private static void UpdateResource(string key, object resource)
        {
            if (resource is null)
            {
                return;
            }

            if (Application.Current.Resources.Contains(key))
            {
                Application.Current.Resources.Remove(key);
            }

            Application.Current.Resources.Add(key, resource);
        }

        /// <summary>
        /// Calls with a string argument bind to this overload, not the object one. It treats the
        /// string as the key of another resource and stores whatever TryFindResource returns, which
        /// is null if that key is not found.
        /// </summary>
        private static void UpdateResource(string key, string resource)
        {
            if (resource is null)
            {
                return;
            }

            if (Application.Current.Resources.Contains(key))
            {
                Application.Current.Resources.Remove(key);
            }
            Application.Current.Resources.Add(key,  Application.Current.TryFindResource(resource));
        }

        /// <summary>
        /// Applys the language font. Sets the default PMI font depending on the current culture.
        /// </summary>
        public static void ApplyLanguageFont()
        {
            // Builds a description such as "Arial Unicode MS, 12pt" from DefaultFont, so the
            // result depends on the culture in effect when this runs. The resulting font data is
            // stored in its string form.
            string fontValue = FontUtilities.CreateFontData(string.Format("{0}, {1}pt", DefaultFont, 12)).ToString();

            // The same value becomes the default PMIFont in each of the twelve import settings
            // classes below. SetDefaultValue changes defaults, not values the user has already
            // saved.
            SettingsExtensions.SetDefaultValue(ImportCATIAV4Settings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportCATIAV5Settings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportCATIAV6Settings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportIdeasSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportJTSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportNXSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportPDFSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportPRCSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportProEngineerCreoSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportSolidWorksSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportSTEPSettings.Default, "PMIFont", fontValue);
            SettingsExtensions.SetDefaultValue(ImportSTEPXMLSettings.Default, "PMIFont", fontValue);
        }

        /// <summary>
        /// Checks the application settings.
        /// </summary>
        public static void CheckApplicationSettings(out string errorText, out string errorMessage)
        {
            // Both outputs stay empty unless the settings provider registered under the name
            // CommonSettingsProvider exists and really is of that type.
            errorText = string.Empty;
            errorMessage = string.Empty;
            // The null-conditional covers a missing Providers collection, and the as cast turns a
            // provider of another type into null.
            CommonSettingsProvider provider = Common.Properties.ApplicationSettings.Default.Providers?["CommonSettingsProvider"] as CommonSettingsProvider;
            if (provider != null)
            {
                provider.CheckConfigurationSettings(out errorText, out errorMessage);
            }
        } // end of public static void CheckApplicationSettings()

        /// <summary>
        /// A first run is detected by Settings.config being absent from LocalAppDataPath. The field
        /// is used here rather than the getter, so the folder is not created by this check.
        /// </summary>
        public static void SetInitialSettings()
        {
            if (!ZlpIOHelper.FileExists(ZlpPathHelper.Combine(LocalAppDataPath, "Settings.config")))
            {
                NewUserSettingsConfigurationCreated = true;
                // The seed file is looked for next to the running application, not in the user's
                // data folder.
                string initialSettingsFilePath = ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationProperties.InitialSettingsFileName);
                if (ZlpIOHelper.FileExists(initialSettingsFilePath))
                {
                    // Use the current culture if present in initial settings
                    XDocument doc = XDocument.Load(new System.IO.StringReader(ZlpIOHelper.ReadAllText(initialSettingsFilePath)));
                    if (doc.Root != null)
                    {
                        // Only the LanguageKey child element of the root is read. Its value is
                        // accepted only when it is a key in UnicodeFontMap. For example, de-DE is
                        // saved, while de-AT or an empty element leaves the setting unchanged.
                        XElement languageElement = doc.Root.Element("LanguageKey");
                        if (languageElement != null && UnicodeFontMap.ContainsKey(languageElement.Value))
                        {
                            Settings.Default.LanguageKey = languageElement.Value;
                            Settings.Default.Save();
                        }
                    }
                }
            }
            else
            {
                NewUserSettingsConfigurationCreated = false;
            }

            // This runs on every call, first run or not, so an empty or missing key always ends up
            // as the CurrentCulture sentinel rather than a concrete language.
            if (string.IsNullOrEmpty(SpinFire.Common.Properties.Settings.Default.LanguageKey))
            {
                SpinFire.Common.Properties.Settings.Default.LanguageKey = ApplicationProperties.CurrentCulture;
                SpinFire.Common.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Gets the product title.
        /// </summary>
        /// <param name="isLicensed">if set to <c>true</c> shows the license status.</param>
        /// <param name="includeVersion">if set to <c>true</c> includes version.</param>
        /// <returns></returns>
        public static string GetProductTitle(bool isLicensed, bool includeVersion = true)
        {
            // The trial text shows the whole days left, since TimeSpan.Days drops the fraction, so
            // 2.9 days shows as 2. Outside evaluation, the text depends on
            // LicenseManager.IsLicensedOrReaderModeWarningsDisabled.
            string src = LicenseState.IsInEvaluation ? string.Format(TrialModeName, (LicenseState.EvaluationEndDate.Value - DateTime.Now).Days) : LicenseManager.IsLicensedOrReaderModeWarningsDisabled ? ReaderName : LimitedReaderName;
            // The status text is added only in evaluation or when isLicensed is false. For a
            // licensed 11.2.5 build this gives ProductName, a space, 11.2.5, and a trailing space.
            return includeVersion
                ? $"{ProductName} {Assembly.GetExecutingAssembly().GetName().Version.Major}.{Assembly.GetExecutingAssembly().GetName().Version.Minor}.{Assembly.GetExecutingAssembly().GetName().Version.Build} {(LicenseState.IsInEvaluation || !isLicensed ? src : string.Empty)}"
                : $"{ProductName} {(LicenseState.IsInEvaluation || !isLicensed ? src : string.Empty)}";
        }

        /// <summary>
        /// Initializes the application properties (theme, language, etc).
        /// </summary>
        public static void Initialize()
        {
            // When the code is hosted without a WPF application, a new Application becomes
            // Application.Current, so every later Application.Current.Resources access in this
            // class has a target.
            if (Application.Current == null)
                new Application();
            // Add supported language list
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/SpinFire.Common;component/Resources/Languages/SupportedLanguages.xaml") });
            // Add English dictionary
            var englishLanguageResourceDictionary = new ResourceDictionary { Source = new Uri(string.Format(LanguageSourcePattern, EnglishLanguageKey)) };
            // English is always merged and is never removed by UpdateLanguage. Dictionaries merged
            // later take precedence in WPF lookup, so it supplies every key a translation lacks.
            Application.Current.Resources.MergedDictionaries.Add(englishLanguageResourceDictionary);

            // Add current language dictionary
            var currentLanguage = SpinFire.Common.Properties.Settings.Default.LanguageKey == CurrentCulture ? CultureInfo.CurrentCulture.Name : SpinFire.Common.Properties.Settings.Default.LanguageKey;
            // Unsupported languages fall back to English. For example, the sentinel with a fr-CA
            // thread culture gives the en-US source.
            var languageSource = string.Format(LanguageSourcePattern, SupportedLanguages.Contains(currentLanguage) ? currentLanguage : EnglishLanguageKey);

            // Matching on Source text stops English from being merged a second time when it is
            // also the selected language.
            var appResource = Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString.Equals(languageSource));
            if (appResource == null)
            {
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(languageSource) });
            }
        }

        /// <summary>
        /// Overrides the original application data path.
        /// </summary>
        /// <param name="madeUpName">The folder name replacing the product folder.</param>
        public static void OverrideLocalApplicationDataPath(string madeUpName)
        {
            // Override original app data path
            LocalAppDataPath = ZlpPathHelper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tech Soft 3D", madeUpName);
        }

        /// <summary>
        /// Updates the language.
        /// </summary>
        public static void UpdateLanguage()
        {
            // Get the current language
            var language = SpinFire.Common.Properties.Settings.Default.LanguageKey == CurrentCulture
                ? CultureInfo.CurrentCulture
                : new CultureInfo(SpinFire.Common.Properties.Settings.Default.LanguageKey);

            // string.Format uses CultureInfo.ToString, which returns the culture's name, so de-DE
            // gives the de-DE.xaml language source.
            var languagePathToLoad = string.Format(LanguageSourcePattern, language);

            // Remove past language
            if (_currentCultureInfo is not null
                && _currentCultureInfo.Name != EnglishLanguageKey)
            {
                // Only a non-English previous language is removed, because the English base
                // dictionary from Initialize has to stay. The previous language is found again by
                // its Source text.
                var dictionaryToRemove = Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString == string.Format(LanguageSourcePattern, _currentCultureInfo));
                Application.Current.Resources.MergedDictionaries.Remove(dictionaryToRemove);
            }

            // Remove user dictionary
            if (currentUserDictionary is not null)
            {
                // Drops the user override dictionary loaded by the previous call before a new one
                // may be loaded.
                Application.Current.Resources.MergedDictionaries.Remove(currentUserDictionary);
            }

            // Add new language
            ResourceDictionary resourceDictionary = null;
            // Both stay null when their condition fails, and the null checks below then skip
            // merging.
            ResourceDictionary userResourceDictionary = null;

            // First add the new language dictionary only if the selected locale is not the default or if it is supported.
            if (language.Name != EnglishLanguageKey
                && SupportedLanguages.Contains(language.Name))
            {
                // English is never added here, since it is already the merged base. Unsupported
                // cultures also add nothing, so their keys resolve from English.
                resourceDictionary = new ResourceDictionary { Source = new Uri(languagePathToLoad) };
            }

            if (resourceDictionary != null)
            {
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }

            // Now add the user dictionary so we can override any key from the default language
            string userDictPath = string.Format(LanguageUserSourcePattern, language);
            // An optional per-user translation file for the culture, loaded through
            // ResourceDictionaryUtilities with the TranslationDictionary name. If the file is
            // missing, nothing is loaded.
            userResourceDictionary = ZlpIOHelper.FileExists(userDictPath)
                ? ResourceDictionaryUtilities.LoadResourceDictionary(userDictPath, TranslationDictionaryString)
                : null;

            // Stored even when null, so the next call removes only what this call actually merged.
            currentUserDictionary = userResourceDictionary;

            if (userResourceDictionary != null)
            {
                // Add the user dictionary last, so that user resources take precedence over the built in language resources.
                Application.Current.Resources.MergedDictionaries.Add(userResourceDictionary);
            }

            // Update the culture
            _currentCultureInfo = language;

            // Runs after the culture and dictionaries are in place, so reloaded stamp and material
            // defaults pick up the new language's resources.
            StampUtilities.ReloadDefaults();
            MaterialUtilities.ReloadDefaults();
        }

        /// <summary>
        /// The theme dictionary last applied by UpdateTheme. Its Source is compared to decide
        /// whether to reapply, and its children are removed by MergeAppResource.
        /// </summary>
        static ResourceDictionary currentThemeResourceDictionary;
        /// <summary>
        /// The user translation dictionary merged by the last UpdateLanguage call, or null.
        /// </summary>
        static ResourceDictionary currentUserDictionary;

        /// <summary>
        /// Updates the theme.
        /// </summary>
        public static void UpdateTheme()
        {
            // If parsing fails, the stored text is reset to ModernLight. The out variable then
            // already holds default(Theme), which is ModernLight, so the rest of the method agrees
            // with the corrected setting.
            if (!Enum.TryParse(SpinFire.Common.Properties.Settings.Default.Theme, true, out Theme theme))
            {
                SpinFire.Common.Properties.Settings.Default.Theme = Theme.ModernLight.ToString();
            }

            var themeSource = string.Format(ThemeSourcePattern, theme);
            var accent = ApplicationSettings.Default.Accent;
            // The Blue accent is mapped to the Cyan color scheme name before any lookup.
            if (accent == "Blue")
            {
                accent = "Cyan";
            }

            // Reuses a merged dictionary with the same Source if there is one, otherwise loads a
            // fresh one from the pack URI.
            var resourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString == themeSource)
                                     ?? new ResourceDictionary{Source = new Uri(themeSource, UriKind.RelativeOrAbsolute)};

            var detectedColorScheme = ControlzEx.Theming.ThemeManager.Current.DetectTheme(Application.Current);

            // Reapplies the theme only on the first call, when the theme file changes, when the
            // library cannot detect a current theme, or when the detected color scheme differs
            // from the accent. For example, the same theme and accent on a second call does
            // nothing.
            if (currentThemeResourceDictionary == null
                || resourceDictionary.Source.OriginalString != currentThemeResourceDictionary.Source.OriginalString
                || detectedColorScheme == null
                || detectedColorScheme.ColorScheme != accent)
            {
                IsThemeUpdating = true;

                // Takes the scheme name from the library's list, so the theme name looks like
                // Light.Cyan or Dark.Cyan.
                var colorScheme = ControlzEx.Theming.ThemeManager.Current.ColorSchemes.FirstOrDefault(va => va == accent);
                ControlzEx.Theming.Theme newTheme = theme switch
                {
                    Theme.ModernLight => ControlzEx.Theming.ThemeManager.Current.GetTheme("Light." + colorScheme, false),
                    Theme.ModernDark => ControlzEx.Theming.ThemeManager.Current.GetTheme("Dark." + colorScheme, false),
                    _ => ControlzEx.Theming.ThemeManager.Current.Themes.FirstOrDefault()
                };
                ControlzEx.Theming.ThemeManager.Current.ChangeTheme(Application.Current, newTheme);

                // BeginInit and EndInit group the resource replacements below, so dependent
                // lookups are refreshed once rather than for each key.
                Application.Current.Resources.BeginInit();

                // Update icon color
                if (Application.Current.TryFindResource("MahApps.Brushes.Accent") is SolidColorBrush accentBrush)
                {
                    // The first three entries of the premade monochromatic set feed the icon
                    // brushes. In the dark theme the second and third are lightened by 0.25.
                    var monochromaticColors = ColorUtilities.GetPremadeMonochromaticColors(colorScheme);

                    UpdateResource("BrushIconColor", ColorUtilities.GetFrozenSolidColorBrush(monochromaticColors[0]));
                    UpdateResource("BrushIconColor3", theme == Theme.ModernDark? ColorUtilities.LightenUp(new ColorUtilities(monochromaticColors[1]), 0.25) : ColorUtilities.GetFrozenSolidColorBrush(monochromaticColors[1]));
                    UpdateResource("BrushIconColor4", theme == Theme.ModernDark ? ColorUtilities.LightenUp(new ColorUtilities(monochromaticColors[2]), 0.25) : ColorUtilities.GetFrozenSolidColorBrush(monochromaticColors[2]));
                    
                    
                    // Icon colors 1 and 2 share the accent's complementary color, chosen with the
                    // dark-theme variant when ModernDark is active.
                    var complementColor = ColorUtilities.GetHarmonizedColor(new ColorUtilities(accentBrush.Color), ColorUtilities.HarmonyType.Complement, theme == Theme.ModernDark);
                    UpdateResource("BrushIconColor1", complementColor);
                    UpdateResource("BrushIconColor2", complementColor);
                }

                // Merges before OverrideHighlightBrushes, so its TryFindResource calls see the new
                // theme's brushes.
                MergeAppResource(resourceDictionary);

                OverrideHighlightBrushes(theme);

                // Recorded before EndInit, so the next call compares against and removes this
                // dictionary's children.
                currentThemeResourceDictionary = resourceDictionary;
                   
                Application.Current.Resources.EndInit();

                // CheckAccess is true only on the application's dispatcher thread. From any other
                // thread the layout refresh is skipped.
                if (Application.Current.CheckAccess() && Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.UpdateLayout();
                }

                // Cleared only at the end of the reapply block, so the flag is true for the whole
                // change.
                IsThemeUpdating = false;
            }
        }

        /// <summary>
        /// Updates the centro resources.
        /// </summary>
        public static void UpdateCentroResources()
        {
            // Only forces a layout pass on the main window, and only when called on the UI thread
            // and a main window exists.
            if (Application.Current.CheckAccess() && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.UpdateLayout();
            }
        }

        /// <summary>
        /// Copies existing theme brushes over MahApps and toolbar highlight keys. A lookup that
        /// finds nothing gives null, which UpdateResource ignores, so those keys keep their current
        /// brushes.
        /// </summary>
        public static void OverrideHighlightBrushes(Theme theme)
        {
            switch (theme)
            {
                case Theme.ModernDark:
                    {
                        // In the dark theme, the hover background brush is used for ten selection,
                        // pressed and highlight keys.
                        var hoverBrush = Application.Current.TryFindResource("HoverBackground") as SolidColorBrush;
                        UpdateResource("MahApps.Brushes.MahApps.Colors.Gray7", hoverBrush);
                        UpdateResource("MahApps.Brushes.MenuItem.SelectionStroke", hoverBrush);
                        UpdateResource("MahApps.Brushes.MenuItem.SelectionFill", hoverBrush);
                        UpdateResource("MenuItemBorderHighlighted", hoverBrush);
                        UpdateResource("MenuItemBackgroundHighlighted", hoverBrush);
                        UpdateResource("MahApps.Brushes.TopMenuItem.PressedStroke", hoverBrush);
                        UpdateResource("MahApps.Brushes.TopMenuItem.PressedFill", hoverBrush);
                        UpdateResource("MahApps.Brushes.TopMenuItem.SelectionStroke", hoverBrush);
                        UpdateResource("ToolBarDropDownBorderHighlightBrush", hoverBrush);
                        UpdateResource("ToolBarDropDownOverBackground", hoverBrush);
                        // In both themes, the mouse-over brush fills the three checked toolbar
                        // drop-down keys.
                        var mouseOverBrush = Application.Current.TryFindResource("MouseOverBrush") as SolidColorBrush;
                        UpdateResource("ToolBarDropDownBorderHighlightCheckedBrush", mouseOverBrush);
                        UpdateResource("ToolBarDropDownHighlightCheckedBackground", mouseOverBrush);
                        UpdateResource("ToolBarDropDownCheckedBackground", mouseOverBrush);
                        break;
                    }
                case Theme.ModernLight:
                    {
                        var mouseOverBrush = Application.Current.TryFindResource("MouseOverBrush") as SolidColorBrush;
                        UpdateResource("ToolBarDropDownBorderHighlightCheckedBrush", mouseOverBrush);
                        UpdateResource("ToolBarDropDownHighlightCheckedBackground", mouseOverBrush);
                        UpdateResource("ToolBarDropDownCheckedBackground", mouseOverBrush);
                        break;
                    }
            }
        }

        public static void InitAssemblyTreeDragAndDropAndTransformWithCopyEnabled()
        {
            // The key is opened read-only under HKEY_LOCAL_MACHINE and closed at once. Only
            // whether it exists matters.
            RegistryKey resultKey = Registry.LocalMachine.OpenSubKey(assemblyTreeDragAndDropAndTransformWithCopyEnabledCount);
            
            resultKey?.Close();

            // True exactly when the key exists, whatever values it holds.
            IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled = resultKey != null;
        } // end of public static void InitAssemblyTreeDragAndDropAndTransformWithCopyEnabled()

        public static void InitPackingEnabled()
        {
            RegistryKey resultKey = Registry.LocalMachine.OpenSubKey(packingEnabledCount);

            resultKey?.Close();

            IsPackingEnabled = false;
        } // end of public static void InitPackingEnabled()

        /// <summary>
        /// Runs only when the newer appDataFolder key does not exist and the older path does.
        /// </summary>
        public static void TransferRegistryValuesIfRequired()
        {
            // If the newer key already exists, the method returns without touching anything, so
            // repeated calls have no further effect.
            using (RegistryKey appDataRegKey = Registry.LocalMachine.OpenSubKey(appDataFolder))
            {
                if (appDataRegKey != null)
                {
                    return;
                }
            }

            using (RegistryKey appDataRegKey = Registry.LocalMachine.OpenSubKey(oldAppDataFolder))
            {
                if (appDataRegKey is null)
                {
                    return;
                }
                // Only the names of the old key's immediate subkeys are used. For each one, a
                // same-named subkey is created under the new path.
                foreach (string actDataEntryName in appDataRegKey.GetSubKeyNames())
                {
                    // A using block accepts a null result. Each created key is disposed as soon as
                    // it is returned.
                    using (RegistryKey newActDataSubKey = RegistryUtilities.TryCreateSubKey(Registry.LocalMachine, appDataFolder + actDataEntryName, RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                    }
                }
            }
        }
        #endregion
    }
}
