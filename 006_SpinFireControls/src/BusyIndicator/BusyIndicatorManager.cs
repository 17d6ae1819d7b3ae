using SpinFire.Controls.PInvoke;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using static SpinFire.Controls.Utilities.VisualUtilities;


namespace SpinFire.Controls.BusyIndicator
{
    /// <summary>
    /// Keeps a separate borderless busy window placed over the main view, or over a single covered
    /// element, and reports changes of its busy state.
    /// </summary>
    public class BusyIndicatorManager
    {
        public const string DataTemplateKey = "BusyIndicatorContentWithCancelButtonDataTemplate";
        #region < Public methods >

        #region < Public events >
        /// <summary>
        /// Raised when the busy state of the busy indicator window changes.
        /// </summary>

        public event EventHandler<IsBusyChangedEventArgs> IsBusyChangedEvent;


        #endregion
        #region < Public properties >

        public BusyIndicator InvisibleWindow
        { get; private set; }

        public IntPtr WindowHandle
        {
            get { return _windowHandle; }
            private set
            {
                _windowHandle = value;
            }
        }
        #endregion


        #region < Public methods for creating the instance.. >
        /// <summary>
        /// Creates an instance of the busy indicator window, makes the main view its owner when active and
        /// sets the given content control as the busy content of the busy indicator.
        /// The busy indicator window follows the size and location of the main view.
        /// </summary>
        /// <param name="mainView"></param>
        /// <param name="dataContext"></param>
        /// <param name="busyContentControl"></param>
        /// <returns></returns>
        public static BusyIndicatorManager CreateBusyIndicator(Window mainView, object dataContext, ContentControl busyContentControl)
        {
            // The main view is made owner only if it is active; otherwise Owner stays null and
            // storeCoveredFrameworkElementData later translates against a null window.
            BusyIndicator invisibleWindow = new BusyIndicator { Owner = mainView.IsActive ? mainView : null, DataContext = dataContext };
            BusyIndicatorManager busyIndicatorManager = new BusyIndicatorManager { InvisibleWindow = invisibleWindow, busyContent = busyContentControl };
            // Forces the native handle to exist now, because ShowWindow and SetWindowPos need it
            // before the window has ever been shown.
            busyIndicatorManager.WindowHandle = new WindowInteropHelper(invisibleWindow).EnsureHandle();


            HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(mainView).EnsureHandle());
            // The hook returns zero and never sets handled, so every message passes through
            // unchanged.
            hwndSource?.AddHook(busyIndicatorManager.WndProc);


            DependencyPropertyDescriptor visibilityDesc = DependencyPropertyDescriptor.FromProperty(Xceed.Wpf.Toolkit.BusyIndicator.IsBusyProperty, typeof(Xceed.Wpf.Toolkit.BusyIndicator));
            // Watches IsBusy on the toolkit indicator so that each change is forwarded as
            // IsBusyChangedEvent.
            visibilityDesc?.AddValueChanged(invisibleWindow.XamlBusyIndicator, busyIndicatorManager.OnIsBusyChanged);


            invisibleWindow.Loaded += busyIndicatorManager.Invisiblewindow_Loaded;
            invisibleWindow.IsVisibleChanged += busyIndicatorManager.InvisibleWindow_IsVisibleChanged;
            // Shown first so that the loaded handler applies the busy content, then sized to cover
            // the main view.
            invisibleWindow.Show();
            busyIndicatorManager.resizeOnMainviewSizeChanged();

            mainView.SizeChanged += busyIndicatorManager.mainView_SizeChanged;
            mainView.LocationChanged += busyIndicatorManager.ChildView_FocusableChanged;
            mainView.Closed += busyIndicatorManager.OnMainViewClosed;

            // Gives focus back to the main view after the busy window has been shown.
            mainView.Focus();
            return busyIndicatorManager;
        }

        private void setBusyContent(BusyIndicator invisibleWindow)
        {
            Xceed.Wpf.Toolkit.BusyIndicator busyIndicator = (Xceed.Wpf.Toolkit.BusyIndicator)invisibleWindow.FindName(nameof(invisibleWindow.XamlBusyIndicator));
            if (busyIndicator != null)
            {
                // Template.FindName returns null until the template has been applied, which is why
                // this is first called from the Loaded handler.
                ContentPresenter busyTemplate = (ContentPresenter)busyIndicator.Template.FindName("busycontent", busyIndicator);
                busyTemplate.Content = busyContent;
            }
        }

        /// <summary>
        /// Applies busy content to the content presenter of the busy indicator
        /// once the busy indicator window is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Invisiblewindow_Loaded(object sender, RoutedEventArgs e)
        {
            setBusyContent((BusyIndicator)sender);
        }


        #region < CoveredFrameworkElement management >
        public void AddCoveredFrameworkElement(FrameworkElement coveredFrameWorkElement)
        {
            // Elements whose data context does not provide a busy view model are ignored.
            if (!(coveredFrameWorkElement.DataContext is IGetBusyIndicatorViewModel))
            {
                return;
            }

            coveredFrameWorkElement.IsVisibleChanged += FrameworkElement_IsVisibleChanged;
            coveredFrameWorkElement.SizeChanged += CoveredFrameworkElement_SizeChanged;
            // From now on the window is placed over this element instead of the whole client area.
            coveredElementDataset = true;
            storeCoveredFrameworkElementData(coveredFrameWorkElement);
            // SW_SHOWNA shows the window without activating it, so focus stays in the main view.
            HwndWinapi.ShowWindow(WindowHandle, (int)ShowWindowCommands.SW_SHOWNA);
            InvisibleWindow.DataContext = ((IGetBusyIndicatorViewModel)coveredFrameWorkElement.DataContext).IBusyIndicatorViewModel;
            setBusyContent(InvisibleWindow);
            resizeOnMainviewSizeChanged();
        }

        private void CoveredFrameworkElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            storeCoveredFrameworkElementData((FrameworkElement)sender);

            resizeOnMainviewSizeChanged();
        }

        private void FrameworkElement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var coveredFrameworkElement = (FrameworkElement)sender;
            var getBusyIndicatorViewModel = (IGetBusyIndicatorViewModel)coveredFrameworkElement.DataContext;
            if ((bool)e.NewValue)
            {
                // A view was changed to visible while it was busy, e.g. documentview,..
                if (getBusyIndicatorViewModel.IsActiveItem) //This avoids deadlock on simultaneous viewmodels
                {
                    InvisibleWindow.DataContext = getBusyIndicatorViewModel.IBusyIndicatorViewModel;
                    setBusyContent(InvisibleWindow);
                }

                // It can happen that another task has finished during this item was not the active and model was busy. In this case, IsBusyProperty has not been called, so we call it explicitly
                if (getBusyIndicatorViewModel.IBusyIndicatorViewModel.IsBusy)
                {
                    resizeOnMainviewSizeChanged();
                }
                HwndWinapi.ShowWindow(WindowHandle, (int)ShowWindowCommands.SW_SHOWNA);
            }
            else
            {
                // A view was changed to hidden while it was busy, e.g. documentview,..
                if (getBusyIndicatorViewModel.IsActiveItem) //This avoids deadlock on simultaneous viewmodels
                {
                    // The window is hidden only for the active item, so that hiding an inactive
                    // view does not remove the overlay of another view.
                    HwndWinapi.ShowWindow(WindowHandle, (int)ShowWindowCommands.SW_HIDE);
                }

            }
        }
        #endregion less

        #region < Internal management events >
        /// <summary>
        /// Closes the busy indicator window when the main view got closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMainViewClosed(object sender, EventArgs e)
        {
            InvisibleWindow.Close();
        }

        private void InvisibleWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) //if invibisible window will become visible!
            {
                resizeOnMainviewSizeChanged();
            }
        }

        private void ChildView_FocusableChanged(object sender, EventArgs e)
        {
            resizeOnMainviewSizeChanged();
        }

        private void mainView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            resizeOnMainviewSizeChanged();
        }

        private void storeCoveredFrameworkElementData(FrameworkElement coveredFrameworkElement)
        {
            // Width and height are scaled by XFactor and YFactor to turn device-independent units
            // into pixels for SetWindowPos. For example, 400 units at a factor of 1.5 give 600
            // pixels.
            gwidth = (int)(coveredFrameworkElement.ActualWidth * XFactor);
            gheight = (int)(coveredFrameworkElement.ActualHeight * YFactor);

            globTop = coveredFrameworkElement.TranslatePoint(new System.Windows.Point(0, 0), InvisibleWindow.Owner);

            globTop.X *= XFactor;
            globTop.Y *= YFactor;
        }

        private void resizeOnMainviewSizeChanged()
        {
            // Calls from a thread other than the UI thread are skipped, because the WPF window
            // handles may only be used on that thread.
            if (!Application.Current.CheckAccess())
                return;

            NativeMethods.RECT mainholder, holder;
            HwndWinapi.GetClientRect(new WindowInteropHelper(Application.Current.MainWindow).Handle, out mainholder);
            HwndWinapi.GetWindowRect(new WindowInteropHelper(Application.Current.MainWindow).Handle, out holder);

            // Half of the difference between the window size and the client size. For example, a
            // 1016 pixel wide window with a 1000 pixel client area gives an 8 pixel offset. The
            // vertical offset halves the title bar height together with the borders, so it is only
            // an approximation.
            int offsetX = (holder.Right - holder.Left - mainholder.Right) / 2;
            int offsetY = (holder.Bottom - holder.Top - mainholder.Bottom) / 2;


            if (coveredElementDataset)
            {
                // SWP_NOZORDER ignores the insert-after handle and keeps the current stacking;
                // SWP_NOACTIVATE leaves focus where it is.
                HwndWinapi.SetWindowPos(WindowHandle, new WindowInteropHelper(Application.Current.MainWindow).Handle,
                                        (holder.Left + (int)globTop.X + offsetX), (holder.Top + (int)globTop.Y + offsetY),
                                        gwidth, gheight, SWPFlags.SWP_NOZORDER | SWPFlags.SWP_NOACTIVATE);
            }
            else
            {
                HwndWinapi.SetWindowPos(WindowHandle, new WindowInteropHelper(Application.Current.MainWindow).Handle,
                                        (holder.Left + offsetX), (holder.Top + offsetY),
                                        mainholder.Right, mainholder.Bottom,
                                        SWPFlags.SWP_NOZORDER | SWPFlags.SWP_NOACTIVATE);
            }
        }


        #endregion

        #region < Event propagation >

        /// <summary>
        /// Sends the IsBusy property if it has been changed on the Busyindicator window. -> Sends Event to
        /// other busy inidcator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsBusyChanged(object sender, EventArgs e)
        {
            // The sender is passed through unchanged; the arguments carry the indicator's current
            // IsBusy value.
            IsBusyChangedEvent?.Invoke(sender, new IsBusyChangedEventArgs(InvisibleWindow.XamlBusyIndicator.IsBusy));
        }
        #endregion

        #region < Sent in win api >
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        #endregion
        #endregion

        #region < Private members >

        private System.Windows.Point globTop;
        private int gwidth;
        private int gheight;
        private bool coveredElementDataset;
        private ContentControl busyContent;
        private IntPtr _windowHandle;

        #endregion
    }
    #endregion

}
