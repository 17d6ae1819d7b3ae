/*
 * Hosts the Python.NET scripting console container as a Caliburn.Micro screen in its own window.
 * The constructor subscribes to the event aggregator, takes its display name from an application
 * resource and stores the container. Once the view loads, the window is wrapped in a
 * MinimizableWindowWrapper with the window manager's handler and the aggregator. Dispose undoes
 * the subscription and the wrapper once, and ToggleVisibility hides or shows that same window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using SpinFire.Common.Interfaces;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Scripting.ViewModels;
using SpinFire.Views.Scripting;
using Caliburn.Micro;

namespace SpinFire.ViewModels.Scripting
{
    public class HomeScriptConsoleViewModel : Conductor<IScreen>.Collection.OneActive, IDisposable
    {
        // 依存性
        private readonly ICustomMainWindowManager _windowManager;
        private readonly IEventAggregator _events;
        
        // 表示要素
        public PythonNETConsoleContainerViewModel ScriptingConsole { get; }

        // Dispose操作用
        private bool disposed;

        // ウィンドウ制御用
        private MinimizableWindowWrapper _wrapper;

        /// <summary>
        /// Whether the console is meant to be shown; the console opens shown, and the main window
        /// flips this with the scripting button.
        /// </summary>
        public bool IsConsoleOpen { get; set; } = true;

        /// <summary>
        /// Hides the console window when it is shown and shows it when it is hidden.
        /// </summary>
        public void ToggleVisibility()
        {
            // Call only after the view has loaded, since the view is cast straight to a Window and
            // used.
            var window = (Window)GetView();
            // Hidden and Collapsed both fall to the else branch and make the window visible.
            if (window.Visibility == Visibility.Visible)
            {
                window.Hide();
            }
            else
            {
                window.Show();
            }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The wrapper needs the real view instance, so it is built here; until then _wrapper
            // is null.
            _wrapper = new MinimizableWindowWrapper((HomeScriptConsoleView)view, _windowManager.MinimizableWindowsHandler, _events);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (disposed) 
                return;
            
            // From the finalizer disposing is false, so managed objects are left alone.
            if (disposing)
            {
                _events?.Unsubscribe(this);
                _wrapper?.Dispose();
            }

            disposed = true;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion

        public HomeScriptConsoleViewModel(
            PythonNETConsoleContainerViewModel consoleContainerViewModel,
            ICustomMainWindowManager windowManager,
            IEventAggregator events
        )
        {
            _windowManager = windowManager;
            _events = events;
            _events.Subscribe(this);
            
            // The "ScriptConsole" resource must exist, as ToString is called on the lookup result.
            DisplayName = Application.Current.TryFindResource("ScriptConsole").ToString();
            ScriptingConsole = consoleContainerViewModel;
        }

        ~HomeScriptConsoleViewModel()
        {
            Dispose(false);
        }
    }
}
