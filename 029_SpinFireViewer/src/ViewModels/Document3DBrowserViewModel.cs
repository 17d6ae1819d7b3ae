/*
 * Builds and coordinates the side browser of a 3D document, which holds five child panels
 * (assembly, markups, annotations, views and segments), all created in the constructor around one
 * interactive canvas and its graphics model. The tree-switching methods activate one child, set
 * the header text and record the selected browser type, and the delete-capability property reads
 * that type to forward the question to the matching child. Each child setter raises a
 * property-change notification so bound views pick up the new panel. Disposal releases the base
 * first and then every child.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Models;
using SpinFire.Viewer.ViewModels.Markups;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;

namespace SpinFire.Viewer.ViewModels
{
    public class Document3DBrowserViewModel : DocumentBrowserViewModel, SpinFire.Graphics.Interfaces.IDocument3DBrowserViewModel
    {
        /// <summary>
        /// Backing fields for the child panels; the constructor assigns each one through its
        /// property, so none is null once construction finishes.
        /// </summary>
        private Browser3DAssemblyViewModel _browser3DAssemblyViewModel;
        private Browser3DMarkupsViewModel _browser3DMarkupsViewModel;
        private Browser3DAnnotationsViewModel _browser3DAnnotationsViewModel;
        private Browser3DViewsViewModel _browser3DViewsViewModel;
        private BrowserSegmentsViewModel _browserSegmentsViewModel;
        /// <summary>
        /// Kept here as well as being passed to the base constructor, and exposed read-only below.
        /// </summary>
        private readonly Document3DViewModel _document3DViewModel;

        public Document3DViewModel Document3DViewModel => _document3DViewModel;

        public Browser3DAssemblyViewModel Browser3DAssemblyViewModel
        {
            get { return _browser3DAssemblyViewModel; }
            set 
            {
                _browser3DAssemblyViewModel = value;
                NotifyOfPropertyChange(() => Browser3DAssemblyViewModel);
            }
        }

        public Browser3DMarkupsViewModel Browser3DMarkupsViewModel
        {
            get { return _browser3DMarkupsViewModel; }
            set 
            {                
                _browser3DMarkupsViewModel = value;
                NotifyOfPropertyChange(() => Browser3DMarkupsViewModel);
            }
        }

        public Browser3DAnnotationsViewModel Browser3DAnnotationsViewModel
        {
            get { return _browser3DAnnotationsViewModel; }
            set 
            {
                _browser3DAnnotationsViewModel = value;
                NotifyOfPropertyChange(() => Browser3DAnnotationsViewModel);
            }
        }

        public Browser3DViewsViewModel Browser3DViewsViewModel
        {
            get { return _browser3DViewsViewModel; }
            set 
            {
                _browser3DViewsViewModel = value;
                NotifyOfPropertyChange(() => Browser3DViewsViewModel);
            }
        }

        public BrowserSegmentsViewModel BrowserSegmentsViewModel
        {
            get { return _browserSegmentsViewModel; }
            set
            {
                _browserSegmentsViewModel = value;
                NotifyOfPropertyChange(() => BrowserSegmentsViewModel);
            }
        }

        public override bool SelectedItemsCanBeDeleted
        {
            get 
            {
                // Only the assembly and markups panels decide deletability themselves; for
                // annotations, views or segments the base answer applies. For example, with
                // SelectedBrowser set to Markups the result is whatever the markups panel reports.
                switch (SelectedBrowser)
                {
                    case BrowserType.Assembly:
                        return Browser3DAssemblyViewModel.SelectedItemsCanBeDeleted;
                    case BrowserType.Markups:
                        return Browser3DMarkupsViewModel.SelectedItemsCanBeDeleted;
                    default:
                       return base.SelectedItemsCanBeDeleted;
                }               
            }            
        }

        public void AssemblyTree()
        {
            ActivateItem(Browser3DAssemblyViewModel);
            // The header text comes from an application resource looked up by key, and ToString is
            // called on it directly, so the key has to resolve. SelectedBrowser is set last, after
            // the panel and text are in place.
            SelectedBrowserText = Application.Current.TryFindResource("Assembly").ToString();
            SelectedBrowser = BrowserType.Assembly;
        }

        public void MarkupsTree()
        {
            ActivateItem(Browser3DMarkupsViewModel);
            SelectedBrowserText = (Application.Current.TryFindResource("Markups")).ToString();
            SelectedBrowser = BrowserType.Markups;
        }

        public void DeleteDimensionModel(DimensionModel dimensionModel)
        {
            // Deletion is not done here; a message goes through the event aggregator on the UI
            // thread, asking for no confirmation prompt and a canvas redraw, and a subscriber
            // carries it out.
            _events.PublishOnUIThread(new DeleteMarkupMessage<DimensionModel>(dimensionModel, showConfirmation: false, updateCanvas: true));
        }

        public void AnnotationsTree()
        {
            ActivateItem(Browser3DAnnotationsViewModel);
            SelectedBrowserText = (Application.Current.TryFindResource("Annotations")).ToString();
            SelectedBrowser = BrowserType.Annotations;
        }

        public void ViewsTree()
        {
            ActivateItem(Browser3DViewsViewModel);
            SelectedBrowserText = (Application.Current.TryFindResource("Views")).ToString();
            SelectedBrowser = BrowserType.Views;
        }

        /// <summary>
        /// Calls to this method are dropped unless the DEBUG symbol is defined, and unlike the
        /// other switches its header is a fixed string, not a resource.
        /// </summary>
        [Conditional("DEBUG")]
        public void SegmentsTree()
        {
            ActivateItem(BrowserSegmentsViewModel);
            SelectedBrowserText = "Segments";
            SelectedBrowser = BrowserType.Segments;
        }

        public override void Dispose()
        {
            // The base is disposed before the children; every child is disposed unconditionally
            // because the constructor always creates all five.
            base.Dispose();
            Browser3DAssemblyViewModel.Dispose();
            Browser3DMarkupsViewModel.Dispose();
            Browser3DAnnotationsViewModel.Dispose();
            Browser3DViewsViewModel.Dispose();
            BrowserSegmentsViewModel.Dispose();
        }

        /// <summary>
        /// Constructed through composition; expandTree is only forwarded to the assembly panel, and
        /// the panels given this get a back-reference to the browser.
        /// </summary>
        [ImportingConstructor]
        public Document3DBrowserViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, bool expandTree,           
            Interactive3DCanvas interactive3DCanvas, Document3DViewModel document3DViewModel) : base(events, document3DViewModel)
        {
            _document3DViewModel = document3DViewModel;
            // Browser3DAssemblyViewModel
            Browser3DAssemblyViewModel = new Browser3DAssemblyViewModel(windowManager, events, expandTree, this, interactive3DCanvas, null);

            // Browser3DMarkupsViewModel
            Browser3DMarkupsViewModel = new Browser3DMarkupsViewModel(events, windowManager, this, interactive3DCanvas);

            // Browser3DAnnotationsViewModel
            Browser3DAnnotationsViewModel = new Browser3DAnnotationsViewModel(events, interactive3DCanvas.Graphics3DModel);

            // Browser3DViewsViewModel
            Browser3DViewsViewModel = new Browser3DViewsViewModel(windowManager, events, this, interactive3DCanvas.Graphics3DModel);

            // BrowserSegmentsViewModel
            BrowserSegmentsViewModel = new BrowserSegmentsViewModel(interactive3DCanvas.Graphics3DModel);

            // Set the view models
            interactive3DCanvas.Browser3DAssemblyViewModel = Browser3DAssemblyViewModel;
            // The canvas gets references back to the assembly panel and to this browser only after
            // every child exists.
            interactive3DCanvas.Document3DBrowserViewModel = this;

            // Relationships across the trees are built on a shared singleton from the canvas
            // model, after all panels are wired, and are rebuilt each time a browser is
            // constructed.
            CrossTreeLinkManager.Instance.BuildRelationships(interactive3DCanvas.Graphics3DModel);
        }
    }
}
