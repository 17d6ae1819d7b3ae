// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: starts the framework for a WPF Application (assemblies, container hooks, startup,
// exit and unhandled-exception events) and shows the root view model.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public abstract class BootstrapperBase
    {
        private readonly bool useApplication;
        private bool isInitialized;

        protected BootstrapperBase(bool useApplication = true)
        {
            this.useApplication = useApplication;
        }

        /// <summary>Runs once: collects the assemblies, configures the container, hooks the Application.</summary>
        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;

            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            StartRuntime();

            if (useApplication)
            {
                PrepareApplication();
            }
        }

        protected virtual void StartRuntime()
        {
            Execute.InitializeWithDispatcher();
            AssemblySource.Instance.Clear();
            AssemblySource.Instance.AddRange(SelectAssemblies());

            Configure();

            IoC.GetInstance = GetInstance;
        }

        protected virtual void PrepareApplication()
        {
            Application application = Application.Current;
            application.Startup += OnStartup;
            application.DispatcherUnhandledException += OnUnhandledException;
            application.Exit += OnExit;
        }

        protected virtual void Configure()
        {
        }

        protected virtual IEnumerable<Assembly> SelectAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>Gets the view model from the container and shows it in a window through the window manager.</summary>
        protected void DisplayRootViewFor(Type viewModelType, IDictionary<string, object> settings = null)
        {
            IoC.Get<IWindowManager>().ShowWindow(IoC.GetInstance(viewModelType, null), null, settings);
        }

        protected void DisplayRootViewFor<TViewModel>(IDictionary<string, object> settings = null)
        {
            DisplayRootViewFor(typeof(TViewModel), settings);
        }
    }
}
