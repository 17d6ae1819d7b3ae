/*
 * Starts the WPF viewer through Caliburn.Micro, using a MEF CompositionContainer as its service
 * locator. The constructor starts a JIT startup profile, then calls Initialize, which makes
 * Caliburn.Micro collect the assemblies from SelectAssemblies and then call Configure. Configure
 * fills the container, and GetInstance, GetAllInstances and BuildUp resolve from it. OnStartup
 * sets up application properties, theme and dictionaries before showing the MainViewModel root
 * view, and Dispose releases the container and the display-settings subscription.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Viewer.Utilities;
using SpinFire.Viewer.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire.Viewer
{
    public class AppBootstrapper : BootstrapperBase, IDisposable
    {
        /// <summary>
        /// Set in Configure, so it is null until Initialize has run.
        /// </summary>
        private CompositionContainer _container;
        // Indicates whether the object has been disposed.
        private bool _disposed;

        /// <summary>
        /// Resets values held by VisualUtilities and TemplatesEditorUtilities so they are worked
        /// out again after the display settings change.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            VisualUtilities.ClearFactors();
            TemplatesEditorUtilities.ClearDpi();
        }

        protected override void Configure()
        {
            // One AssemblyCatalog for each assembly in AssemblySource.Instance, which by now holds
            // what SelectAssemblies returned.
            this._container = new CompositionContainer(new AggregateCatalog(Caliburn.Micro.AssemblySource.Instance.Select(a => new AssemblyCatalog(a))));

            var compositionBatch = new CompositionBatch();

            // The same manager is exported under both contracts, so importing either interface
            // yields one object.
            var mainWindowManager = new CustomMainWindowManager();
            compositionBatch.AddExportedValue<IWindowManager>(mainWindowManager);
            compositionBatch.AddExportedValue<ICustomMainWindowManager>(mainWindowManager);
            compositionBatch.AddExportedValue<IEventAggregator>(new EventAggregator());
            // The container exports itself so parts can import it.
            compositionBatch.AddExportedValue(this._container);

            this._container.Compose(compositionBatch);
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            // A null or empty key falls back to the type's contract name; for IWindowManager this
            // matches the AddExportedValue<IWindowManager> registration.
            string contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
            var exports = this._container.GetExportedValues<object>(contract);

            // With several exports the first wins, and with none an exception is thrown.
            if (exports.Any())
            {
                return exports.First();
            }

            throw new Exception("Could not locate any instances of contract " + contract + ".");
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            // Yields an empty sequence rather than throwing when nothing is exported.
            return this._container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
        }

        protected override void BuildUp(object instance)
        {
            this._container.SatisfyImportsOnce(instance);
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            var list = new List<Assembly>
            {
                Assembly.GetExecutingAssembly()
            };

            // Assembly.Load throws if one of these cannot be found.
            list.Add(Assembly.Load("SpinFire.Common"));
            list.Add(Assembly.Load("SpinFire.Scripting"));
            list.Add(Assembly.Load("SpinFire.UI.Options"));
            list.Add(Assembly.Load("SpinFire.Workspace"));

            return list;
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ExceptionHandlerUtilities.HandleUnhandledException(e.Exception);
            // Marking it handled keeps WPF from ending the process once ExceptionHandlerUtilities
            // has dealt with it.
            e.Handled = true;
            base.OnUnhandledException(sender, e);
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            // In explicit mode, a window opened and closed during the setup below cannot end the
            // application before the main window exists; the normal mode is restored afterwards.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            ExceptionHandlerUtilities.SubscribeToUnhandledExceptions();
            ApplicationProperties.Initialize();
            // The licence file is read once, as the viewer starts.
            SpinFire.Workspace.Managers.WorkspaceManager.IsReaderLicenseValid(false, false, out _);
            ApplicationProperties.ApplyLanguageFont();
            ApplicationProperties.UpdateLanguage();
            ApplicationProperties.UpdateTheme();

            Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;

            // The fresh copy goes to the end, and removing the first match drops any earlier copy;
            // with no earlier copy, the new one is itself removed.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SpinFire.Common;component/Resources/Themes/Common/DynamicGeneric.xaml", UriKind.RelativeOrAbsolute) });
            Application.Current.Resources.MergedDictionaries.Remove(Application.Current.Resources.MergedDictionaries.First(a => a.Source != null && a.Source.OriginalString.Contains("DynamicGeneric")));
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SpinFire.Common;component/Resources/Themes/Common/ContextMenus.xaml", UriKind.RelativeOrAbsolute) });
            Application.Current.Resources.MergedDictionaries.Remove(Application.Current.Resources.MergedDictionaries.First(a => a.Source != null && a.Source.OriginalString.Contains("ContextMenus")));

            // The parse ignores case, and on failure theme keeps the enum's default value.
            Enum.TryParse(Common.Properties.Settings.Default.Theme, true, out ApplicationProperties.Theme theme);
            ApplicationProperties.OverrideHighlightBrushes(theme);

            // The root view is shown only once resources and theme are in place.
            TelemetryManager.TrackException(() => DisplayRootViewFor<MainViewModel>());

            base.OnStartup(sender, e);
        }

        /// <summary>
        /// The finalizer passes false, so the container and event are left alone; the flag makes
        /// repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                if (!(this._container is null))
                {
                    this._container.Dispose();
                }

                // SystemEvents is static, so the subscription would otherwise keep this
                // bootstrapper reachable.
                Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= this.SystemEvents_DisplaySettingsChanged;
            }

            // Note disposing has been done.
            this._disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public AppBootstrapper():
            base(true)
        {
            // Multicore JIT records the methods compiled at startup into this profile and compiles
            // them in the background on later runs.
            ProfileOptimization.SetProfileRoot(ApplicationProperties.ProfilesLocalApplicationDataPath);
            ProfileOptimization.StartProfile("SpinFire.Viewer.Startup.Profile");

            this.Initialize();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += this.SystemEvents_DisplaySettingsChanged;
        }

        ~AppBootstrapper()
        {
            this.Dispose(false);
        }
    }
}
