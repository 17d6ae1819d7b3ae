/*
 * Replaces a window's normal minimize with a collapse into a thin title strip, which a shared
 * MinimizableWindowsHandler stacks at the bottom left of the screen. The wrapper hooks the
 * window's state, size and closing events, the IMinimizableWindow minimize and restore events, and
 * title-bar buttons it finds by template part name. Minimize saves the position and builds a strip
 * width from the title-bar parts, then shrinks the window to 39 units tall; Restore undoes this
 * from the saved values. Any resize not caused by these two ends collapsed mode. A theme update
 * looks up the title-bar parts again, and Dispose detaches everything.
 */
using Caliburn.Micro;
using MahApps.Metro.Controls;
using SpinFire.Common.Messages;
using SpinFire.Controls.Interfaces;
using SpinFire.Controls.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinFire.Common.MinimizableWindow
{
    public class MinimizableWindowWrapper : IDisposable, IHandle<UpdateThemeMessage>
    {
        #region Private

        private readonly Window window;
        private readonly IMinimizableWindow minimizableWindow;
        private readonly MinimizableWindowsHandler windowsHandler;
        private readonly IEventAggregator events;

        /// <summary>
        /// Fixed height of the collapsed strip, set to 39 in the constructor.
        /// </summary>
        private readonly double minimizedHeight;
        /// <summary>
        /// MinHeight and MinWidth as they were at construction; Minimize lowers them so the strip
        /// can be smaller, and Restore and OnSizeChanged put them back.
        /// </summary>
        private readonly double originalMinHeight;
        private readonly double originalMinWidth;

        private Button minimizeButton;
        private Button maximizeButton;
        private Button restoreButton;
        private FrameworkElement leftPanel;
        private ContentControl titlePanel;
        private MetroThumb titleBar;
        private FrameworkElement rightPanel;

        /// <summary>
        /// Last non-collapsed WindowState, Normal or Maximized, that Restore returns to.
        /// </summary>
        private WindowState originalState;

        /// <summary>
        /// Last size seen in Normal state; OnSizeChanged updates it and Restore applies it.
        /// </summary>
        private double originalHeight;
        private double originalWidth;

        /// <summary>
        /// Screen position saved by Minimize before the handler moves the strip, so Restore can put
        /// the window back.
        /// </summary>
        private double originalLeft;
        private double originalTop;
        /// <summary>
        /// Width of the collapsed strip: the summed desired widths of the icon, title and button
        /// parts, plus 16.
        /// </summary>
        private double restoredWidth;

        /// <summary>
        /// Set during Minimize and Restore so that OnSizeChanged does not treat the size changes
        /// they cause as a user resize.
        /// </summary>
        private bool isActionInProgress;
        private bool disposed;

        #endregion

        /// <summary>
        /// Forwards to the window's own IsMinimized flag, so the window and the wrapper share one
        /// state.
        /// </summary>
        public bool IsMinimized
        {
            get => minimizableWindow.IsMinimized;
            set => minimizableWindow.IsMinimized = value;
        }

        #region Event handlers

        /// <summary>
        /// Turns a system minimize into Normal so it never takes effect, then records the state as
        /// the one to restore to.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs args)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            // While collapsed the window is Normal, and that must not overwrite the state saved
            // before collapsing.
            if (!IsMinimized)
            {
                originalState = window.WindowState;
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // Prevent state corruption
            if (isActionInProgress) return;

            // A size change while collapsed, outside Minimize and Restore, counts as the user
            // resizing the strip. The window leaves the stack and collapsed mode, gets its minimum
            // size back and counts as Normal; its saved position and size are not applied here.
            if (IsMinimized)
            {
                windowsHandler.Remove(minimizableWindow);
                IsMinimized = false;

                window.MinHeight = originalMinHeight;
                window.MinWidth = originalMinWidth;

                originalState = WindowState.Normal;                
            }
            else if (window.WindowState == WindowState.Normal)
            {
                originalHeight = window.ActualHeight;
                originalWidth = window.ActualWidth;
            }
        }

        /// <summary>
        /// Takes the window out of the stack so that the strips above it close the gap.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs args)
        {
            windowsHandler.Remove(minimizableWindow);
        }

        /// <summary>
        /// MinimizeCalled from the window collapses it, unless it is already collapsed.
        /// </summary>
        private void OnMinimizingCalled(object sender, EventArgs args)
        {
            if (!IsMinimized)
            {
                Minimize();
            }
        }

        /// <summary>
        /// RestoreCalled un-collapses a collapsed window; otherwise it only sets the window to
        /// Normal, for example from Maximized.
        /// </summary>
        private void OnRestoringCalled(object sender, EventArgs args)
        {
            if (!IsMinimized)
            {
                window.WindowState = WindowState.Normal;
            }
            else
            {
                Restore();
            }
        }

        /// <summary>
        /// Bound to the PART_Close button; closing raises Closing, and OnWindowClosing then removes
        /// the window from the stack.
        /// </summary>
        private void OnPartCloseClick(object sender, MouseButtonEventArgs args)
        {
            window.Close();
        }

        /// <summary>
        /// Handles PreviewMouseDown on PART_Min and marks it handled, so the event goes no further
        /// to the button.
        /// </summary>
        private void OnPartMinClick(object sender, MouseButtonEventArgs args)
        {
            if (!IsMinimized)
            {
                Minimize();
            }

            args.Handled = true;
        }

        /// <summary>
        /// When expanded, toggles between Normal and Maximized; when collapsed, the maximize button
        /// restores the window instead.
        /// </summary>
        private void OnPartMaxClick(object sender, MouseButtonEventArgs args)
        {
            if (!IsMinimized)
            {
                switch (window.WindowState)
                {
                    case WindowState.Normal:
                        window.WindowState = WindowState.Maximized;
                        break;
                    case WindowState.Maximized:
                        window.WindowState = WindowState.Normal;
                        break;
                }

                args.Handled = true;
            }
            else
            {
                Restore();
                args.Handled = true;
            }
        }
        
        /// <summary>
        /// A double-click on the title thumb restores a collapsed window and is consumed; otherwise
        /// the event passes on to the default title-bar handling.
        /// </summary>
        private void OnWindowTitlePreviewMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            if (!IsMinimized)
            {
                return;
            }

            args.Handled = true;
            Restore();
        }

        #endregion

        /// <summary>
        /// Collapses the window into a strip and registers it with the handler; isActionInProgress
        /// covers the SizeChanged events this raises.
        /// </summary>
        private void Minimize()
        {
            isActionInProgress = true;

            originalLeft = window.Left;
            originalTop = window.Top;

            // For example, parts 24, 200 and 90 wide give a strip 330 wide. DesiredSize reflects
            // the parts' last measure pass.
            restoredWidth = leftPanel.DesiredSize.Width + titlePanel.DesiredSize.Width
                + rightPanel.DesiredSize.Width + 16.0;

            IsMinimized = true;
            
            // Minimums are lowered before the size is set, because WPF coerces Width and Height to
            // at least MinWidth and MinHeight.
            window.MinWidth = restoredWidth;
            window.MinHeight = minimizedHeight;

            window.Width = restoredWidth;
            window.Height = minimizedHeight;

            // Add reads Height through IMinimizableWindow for its stack offset, so the strip
            // height is set first.
            windowsHandler.Add(minimizableWindow);
            // Forces Normal so the new size and position take effect even if the window was
            // maximized.
            window.WindowState = WindowState.Normal;
            
            isActionInProgress = false;
        }

        /// <summary>
        /// The window leaves the stack first, so the strips above it move down; then state,
        /// position, minimum size and size come back from the values saved earlier.
        /// </summary>
        private void Restore()
        {
            isActionInProgress = true;

            windowsHandler.Remove(minimizableWindow);
            window.WindowState = originalState;

            window.Left = originalLeft;
            window.Top = originalTop;

            window.MinHeight = originalMinHeight;
            window.MinWidth = originalMinWidth;

            window.Height = originalHeight;
            window.Width = originalWidth;

            // Cleared only after every property is set; isActionInProgress keeps OnSizeChanged out
            // of the changes made along the way.
            minimizableWindow.IsMinimized = false;

            isActionInProgress = false;
        }

        /// <summary>
        /// Finds the title-bar parts by their template names in the visual tree and hooks their
        /// preview mouse events. The template must already be applied for these lookups to find
        /// anything.
        /// </summary>
        private void SetControls()
        {
            minimizeButton = window.FindVisualChildren<Button>().FirstOrDefault(a => a.Name == "PART_Min");
            maximizeButton = window.FindVisualChildren<Button>().FirstOrDefault(a => a.Name == "PART_Max");

            leftPanel = window.FindVisualChildren<FrameworkElement>().FirstOrDefault(a => a.Name == "PART_Icon");
            titlePanel = window.FindVisualChildren<ContentControl>().FirstOrDefault(a => a.Name == "PART_TitleBar");
            titleBar = window.FindVisualChildren<MetroThumb>().FirstOrDefault(a => a.Name == "PART_WindowTitleThumb");
            rightPanel = window.FindVisualChildren<FrameworkElement>().FirstOrDefault(a => a.Name == "PART_WindowButtonCommands");

            // restoreButton holds the PART_Close button and is wired to OnPartCloseClick.
            restoreButton = window.FindVisualChildren<Button>().FirstOrDefault(a => a.Name == "PART_Close");

            restoreButton.PreviewMouseDown += OnPartCloseClick;
            minimizeButton.PreviewMouseDown += OnPartMinClick;
            maximizeButton.PreviewMouseDown += OnPartMaxClick;

            titleBar.PreviewMouseDoubleClick += OnWindowTitlePreviewMouseDoubleClick;
        }

        /// <summary>
        /// Detaches the handlers from the parts found by the last SetControls; it must run before
        /// the parts are looked up again.
        /// </summary>
        private void UnsetControls()
        {
            minimizeButton.PreviewMouseDown -= OnPartMinClick;
            maximizeButton.PreviewMouseDown -= OnPartMaxClick;

            restoreButton.PreviewMouseDown -= OnPartCloseClick;

            titleBar.PreviewMouseDoubleClick -= OnWindowTitlePreviewMouseDoubleClick;
        }

        /// <summary>
        /// Detaches every subscription only when called from Dispose; the finalizer path just marks
        /// the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                window.StateChanged -= OnStateChanged;
                window.SizeChanged -= OnSizeChanged;
                window.Closing -= OnWindowClosing;

                minimizableWindow.MinimizeCalled -= OnMinimizingCalled;
                minimizableWindow.RestoreCalled -= OnRestoringCalled;

                UnsetControls();
                // Removal also shifts the strips above down, so disposing while collapsed leaves
                // no gap in the stack.
                windowsHandler.Remove(minimizableWindow);

                events.Unsubscribe(this);
            }

            disposed = true;
        }

        #region IHandle<UpdateThemeMessage>

        /// <summary>
        /// A theme change may rebuild the title bar, so the old parts are unhooked and the new ones
        /// found and hooked.
        /// </summary>
        public void Handle(UpdateThemeMessage message)
        {
            UnsetControls();
            SetControls();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion

        /// <summary>
        /// The window must implement IMinimizableWindow, or the cast throws InvalidCastException.
        /// The constructor records the starting state and sizes, subscribes to window and interface
        /// events, hooks the title-bar parts and subscribes to the event aggregator for theme
        /// updates.
        /// </summary>
        public MinimizableWindowWrapper(Window window, MinimizableWindowsHandler windowsHandler, IEventAggregator events)
        {
            this.window = window;
            originalState = this.window.WindowState;
            minimizableWindow = (IMinimizableWindow)this.window;
            
            this.windowsHandler = windowsHandler;

            // A window already minimized at construction counts as collapsed, though it is not
            // added to the handler here.
            IsMinimized = originalState == WindowState.Minimized;
            minimizedHeight = 39.0;

            originalHeight = this.window.ActualHeight;
            originalWidth = this.window.ActualWidth;

            originalMinHeight = this.window.MinHeight;
            originalMinWidth = this.window.MinWidth;

            this.window.StateChanged += OnStateChanged;
            this.window.SizeChanged += OnSizeChanged;
            this.window.Closing += OnWindowClosing;

            minimizableWindow.MinimizeCalled += OnMinimizingCalled;
            minimizableWindow.RestoreCalled += OnRestoringCalled;

            SetControls();

            this.events = events;
            this.events.Subscribe(this);
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which releases nothing.
        /// </summary>
        ~MinimizableWindowWrapper()
        {
            Dispose(false);
        }
    }
}
