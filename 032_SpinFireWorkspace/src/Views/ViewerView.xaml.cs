using System;
using System.ComponentModel;
using SpinFire.Workspace.ViewModels;

namespace SpinFire.Workspace.Views
{
    /// <summary>
    /// A document's area: it shows the viewer process's main window once the viewer has reported
    /// its handle (ViewerViewModel.MainWindowHandle).
    /// </summary>
    public partial class ViewerView
    {
        public ViewerView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is ViewerViewModel viewer)
                {
                    viewer.PropertyChanged += OnViewerPropertyChanged;
                    ShowViewerWindow(viewer);
                }
            };
        }

        private void OnViewerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewerViewModel.MainWindowHandle))
            {
                ShowViewerWindow((ViewerViewModel)sender);
            }
        }

        private void ShowViewerWindow(ViewerViewModel viewer)
        {
            if (Content == null && viewer.MainWindowHandle != IntPtr.Zero)
            {
                Content = new ViewerWindowHost(viewer.MainWindowHandle);
            }
        }
    }
}
