using System;
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// A browser tree over one graphics model: its selection model, the tree control of its view,
    /// and the search the view's search box runs (the results are selected; Return in the tree
    /// steps through them).
    /// </summary>
    public abstract class BrowserSearchViewModel<T> : BrowserCommonViewModel, ISearchable, ISelectionModel, IDisposable
        where T : class, ISelectable
    {
        protected string _searchText = string.Empty;

        protected List<T> _searchResults = new List<T>();

        protected IEnumerator<ISelectable> _searchResultEnumerator;

        public IEventAggregator Events { get; }

        public GraphicsModel GraphicsModel { get; }

        public TreeListViewSelectionModel<T> SelectionModel { get; } = new TreeListViewSelectionModel<T>();

        /// <summary>
        /// The tree control takes its selection model from its data context, this view model.
        /// </summary>
        ITreeListViewSelectionModel ISelectionModel.SelectionModel => SelectionModel;

        /// <summary>
        /// The tree control of the attached view; null until a view is attached.
        /// </summary>
        public TreeListView TreeView { get; private set; }

        /// <summary>
        /// Raised once the tree control of the attached view has loaded.
        /// </summary>
        public event EventHandler TreeViewLoaded;

        public bool IsTreeViewLoaded => TreeView?.IsLoaded == true;

        /// <summary>
        /// Each new text runs the search again and selects what it found.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText == value)
                {
                    return;
                }

                _searchText = value ?? string.Empty;
                NotifyOfPropertyChange(() => SearchText);

                SelectionModel.ClearSelection();
                _searchResultEnumerator = PerformSearch(ref _searchText);
                HighlightSearchResults();
                UpdateCanvas();
            }
        }

        public abstract IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false);

        protected virtual void HighlightSearchResults()
        {
            if (_searchResults.Count > 0 && !string.IsNullOrWhiteSpace(_searchText))
            {
                SelectionModel.SelectItems(_searchResults);
            }
        }

        public void ScrollItemToView(ISelectable item)
        {
            if (item != null)
            {
                TreeView?.ScrollItemToView(item);
            }
        }

        protected void UpdateCanvas()
        {
            GraphicsModel.UpdateCanvas();
        }

        public void ClearSelectionAndUpdateCanvas()
        {
            SelectionModel.ClearSelection();
            UpdateCanvas();
        }

        protected override void UpdateViews()
        {
            UpdateCanvas();
        }

        /// <summary>
        /// The views name their tree control "TreeView".
        /// </summary>
        protected virtual TreeListView FindTreeListView(FrameworkElement frameworkElement)
        {
            return frameworkElement?.FindName("TreeView") as TreeListView;
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);

            TreeView = FindTreeListView(view as FrameworkElement);
            if (TreeView != null)
            {
                TreeView.Loaded += (sender, e) => TreeViewLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Events.Unsubscribe(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected BrowserSearchViewModel(IEventAggregator events, GraphicsModel graphicsModel)
        {
            Events = events;
            GraphicsModel = graphicsModel;
            Events.Subscribe(this);
        }
    }
}
