using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.ViewModels.Drawing;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The side panel of a 2D document: it switches between the drawings and markups sub-panels,
    /// and owns and disposes both.
    /// </summary>
    public class Document2DBrowserViewModel : DocumentBrowserViewModel
    {
        private Browser2DDrawingsViewModel _browser2DDrawingsViewModel;
        private Browser2DMarkupsViewModel _browser2DMarkupsViewModel;

        public Browser2DDrawingsViewModel Browser2DDrawingsViewModel
        {
            get { return _browser2DDrawingsViewModel; }
            set
            {
                _browser2DDrawingsViewModel = value;
                NotifyOfPropertyChange(() => Browser2DDrawingsViewModel);
            }
        }

        public Browser2DMarkupsViewModel Browser2DMarkupsViewModel
        {
            get { return _browser2DMarkupsViewModel; }
            set
            {
                _browser2DMarkupsViewModel = value;
                NotifyOfPropertyChange(() => Browser2DMarkupsViewModel);
            }
        }

        /// <summary>
        /// Only the markups panel decides this itself; the drawings panel falls back to the base
        /// rule.
        /// </summary>
        public override bool SelectedItemsCanBeDeleted
        {
            get
            {
                return SelectedBrowser == BrowserType.Markups ? Browser2DMarkupsViewModel.SelectedItemsCanBeDeleted : base.SelectedItemsCanBeDeleted;
            }
        }

        public void DrawingsTree()
        {
            ActivateItem(Browser2DDrawingsViewModel);
            SelectedBrowserText = Application.Current.TryFindResource("Drawing").ToString();
            SelectedBrowser = BrowserType.Drawing;
        }

        public void MarkupsTree()
        {
            ActivateItem(Browser2DMarkupsViewModel);
            SelectedBrowserText = Application.Current.TryFindResource("Markups").ToString();
            SelectedBrowser = BrowserType.Markups;
        }

        public override void Dispose()
        {
            base.Dispose();
            Browser2DDrawingsViewModel.Dispose();
            Browser2DMarkupsViewModel.Dispose();
        }

        public Document2DBrowserViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Interactive2DCanvas interactive2DCanvas,
            Document2DViewModel document2DViewModel) : base(events, document2DViewModel)
        {
            Browser2DDrawingsViewModel = new Browser2DDrawingsViewModel(events, windowManager, this, interactive2DCanvas);
            Browser2DMarkupsViewModel = new Browser2DMarkupsViewModel(events, windowManager, this, interactive2DCanvas.Graphics2DModel);

            // The canvas reaches the drawings panel through this link (selection from scripts).
            interactive2DCanvas.Browser2DDrawingsViewModel = Browser2DDrawingsViewModel;
        }
    }
}
