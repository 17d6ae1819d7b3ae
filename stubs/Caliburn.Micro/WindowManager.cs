// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: shows a view model in a window (its located view, or a window around it), applies
// the given window settings and ties the window's closing to the model's guard and life cycle.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);

        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    public class WindowManager : IWindowManager
    {
        private static readonly ConditionalWeakTable<Window, object> Dialogs = new ConditionalWeakTable<Window, object>();
        private static readonly ConditionalWeakTable<Window, object> Generated = new ConditionalWeakTable<Window, object>();

        internal static bool IsDialog(Window window)
        {
            return Dialogs.TryGetValue(window, out _);
        }

        /// <summary>Whether the window was made here around a view that is not a window.</summary>
        internal static bool IsGenerated(Window window)
        {
            return Generated.TryGetValue(window, out _);
        }

        /// <summary>Shows the model modally; returns the window's dialog result.</summary>
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            Window window = CreateWindow(rootModel, true, context, settings);
            Dialogs.Add(window, null);
            return window.ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false, context, settings).Show();
        }

        /// <summary>The window for the model, bound to it, with the settings applied and its life cycle conducted.</summary>
        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            Window view = EnsureWindow(rootModel, ViewLocator.LocateForModel(rootModel, null, context), isDialog);
            ViewModelBinder.Bind(rootModel, view, context);

            if (rootModel is IHaveDisplayName && string.IsNullOrEmpty(view.Title) && BindingOperations.GetBindingBase(view, Window.TitleProperty) == null)
            {
                view.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.OneWay });
            }

            ApplySettings(view, settings);

            new WindowConductor(rootModel, view);

            return view;
        }

        /// <summary>The view itself when it is a window (owned by the active window for a dialog), else a window around it.</summary>
        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
        {
            if (view is Window window)
            {
                Window owner = InferOwnerOf(window);
                if (owner != null && isDialog)
                {
                    window.Owner = owner;
                }

                return window;
            }

            window = new Window
            {
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            Generated.Add(window, null);

            Window inferred = InferOwnerOf(window);
            if (inferred != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Owner = inferred;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            return window;
        }

        /// <summary>The active window of the application, else its main window; never the window itself.</summary>
        protected virtual Window InferOwnerOf(Window window)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return null;
            }

            Window active = application.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            active = active ?? (PresentationSource.FromVisual(application.MainWindow) == null ? null : application.MainWindow);
            return active == window ? null : active;
        }

        /// <summary>Sets each named public property of the window to its value.</summary>
        private static void ApplySettings(object target, IDictionary<string, object> settings)
        {
            if (settings == null)
            {
                return;
            }

            System.Type type = target.GetType();
            foreach (KeyValuePair<string, object> pair in settings)
            {
                PropertyInfo property = type.GetProperty(pair.Key);
                property?.SetValue(target, pair.Value, null);
            }
        }

        /// <summary>Activates the model with the window, asks its guard on closing and closes one when the other closes.</summary>
        private class WindowConductor
        {
            private readonly object model;
            private readonly Window view;
            private bool deactivatingFromView;
            private bool deactivateFromViewModel;
            private bool actuallyClosing;

            public WindowConductor(object model, Window view)
            {
                this.model = model;
                this.view = view;

                (model as IActivate)?.Activate();

                if (model is IDeactivate deactivatable)
                {
                    view.Closed += Closed;
                    deactivatable.Deactivated += Deactivated;
                }

                if (model is IGuardClose)
                {
                    view.Closing += Closing;
                }
            }

            private void Closed(object sender, System.EventArgs e)
            {
                view.Closed -= Closed;
                view.Closing -= Closing;

                if (deactivateFromViewModel)
                {
                    return;
                }

                deactivatingFromView = true;
                ((IDeactivate)model).Deactivate(true);
                deactivatingFromView = false;
            }

            private void Deactivated(object sender, DeactivationEventArgs e)
            {
                if (!e.WasClosed)
                {
                    return;
                }

                ((IDeactivate)model).Deactivated -= Deactivated;

                if (deactivatingFromView)
                {
                    return;
                }

                deactivateFromViewModel = true;
                actuallyClosing = true;
                view.Close();
                actuallyClosing = false;
                deactivateFromViewModel = false;
            }

            /// <summary>An answer that comes later than the event closes the window then.</summary>
            private void Closing(object sender, CancelEventArgs e)
            {
                if (e.Cancel)
                {
                    return;
                }

                if (actuallyClosing)
                {
                    actuallyClosing = false;
                    return;
                }

                bool runningAsync = false;
                bool shouldEnd = false;

                ((IGuardClose)model).CanClose(canClose =>
                {
                    Execute.OnUIThread(() =>
                    {
                        if (runningAsync && canClose)
                        {
                            actuallyClosing = true;
                            view.Close();
                        }
                        else
                        {
                            e.Cancel = !canClose;
                        }

                        shouldEnd = true;
                    });
                });

                if (shouldEnd)
                {
                    return;
                }

                runningAsync = e.Cancel = true;
            }
        }
    }
}
