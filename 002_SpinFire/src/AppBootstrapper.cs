using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Viewer.Utilities;
using SpinFire.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire
{
    /// <summary>
    /// The main program's start, made from the App.xaml resources as the viewer's is: a MEF
    /// container with one CustomMainWindowManager and one EventAggregator, then the main window.
    /// </summary>
    public class AppBootstrapper : BootstrapperBase, IDisposable
    {
        private CompositionContainer _container;

        protected override void Configure()
        {
            this._container = new CompositionContainer(new AggregateCatalog(AssemblySource.Instance.Select(a => new AssemblyCatalog(a))));

            var compositionBatch = new CompositionBatch();

            var mainWindowManager = new CustomMainWindowManager();
            compositionBatch.AddExportedValue<IWindowManager>(mainWindowManager);
            compositionBatch.AddExportedValue<ICustomMainWindowManager>(mainWindowManager);
            compositionBatch.AddExportedValue<IEventAggregator>(new EventAggregator());
            compositionBatch.AddExportedValue(this._container);

            this._container.Compose(compositionBatch);
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            string contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
            var exports = this._container.GetExportedValues<object>(contract);

            if (exports.Any())
            {
                return exports.First();
            }

            throw new Exception("Could not locate any instances of contract " + contract + ".");
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return this._container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
        }

        protected override void BuildUp(object instance)
        {
            this._container.SatisfyImportsOnce(instance);
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            return new List<Assembly>
            {
                Assembly.GetExecutingAssembly(),
                Assembly.Load("SpinFire.Common"),
                Assembly.Load("SpinFire.Scripting"),
                Assembly.Load("SpinFire.UI.Options"),
                Assembly.Load("SpinFire.Workspace"),
                Assembly.Load("SpinFire.Home"),
                Assembly.Load("SpinFire.Library"),
            };
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ExceptionHandlerUtilities.HandleUnhandledException(e.Exception);
            e.Handled = true;
            base.OnUnhandledException(sender, e);
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            // The splash window is up while the main window is built; closing it must not end the
            // application.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            ExceptionHandlerUtilities.SubscribeToUnhandledExceptions();
            // The supported languages and the English strings (the base UpdateLanguage builds on)
            // are merged first, as the converter's start does.
            ApplicationProperties.Initialize();
            ApplicationProperties.ApplyLanguageFont();
            ApplicationProperties.UpdateLanguage();
            ApplicationProperties.UpdateTheme();

            // As in the viewer's start: the common styles move after the theme, whose entries they
            // override, and the highlight brushes follow the theme.
            foreach (var name in new[] { "DynamicGeneric", "ContextMenus" })
            {
                var dictionaries = Application.Current.Resources.MergedDictionaries;
                dictionaries.Add(new ResourceDictionary { Source = new Uri($"pack://application:,,,/SpinFire.Common;component/Resources/Themes/Common/{name}.xaml", UriKind.RelativeOrAbsolute) });
                dictionaries.Remove(dictionaries.First(a => a.Source != null && a.Source.OriginalString.Contains(name)));
            }

            Enum.TryParse(SpinFire.Common.Properties.Settings.Default.Theme, true, out ApplicationProperties.Theme theme);
            ApplicationProperties.OverrideHighlightBrushes(theme);

            var splashScreen = new SplashScreenViewModel();
            IoC.Get<IWindowManager>().ShowWindow(splashScreen);

            TelemetryManager.TrackException(() => DisplayRootViewFor<MainViewModel>());

            splashScreen.TryClose();
            Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;

            base.OnStartup(sender, e);
        }

        public void Dispose()
        {
            this._container?.Dispose();
        }

        public AppBootstrapper() :
            base(true)
        {
            this.Initialize();
        }
    }
}
