// Stand-in for AvalonDock.Layout.LayoutRoot and the floating windows, written from the callers in
// this repository (RootPanel, the four sides, Hidden, FloatingWindows, IsSinglePane/SinglePane).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private LayoutPanel _rootPanel;
        private LayoutAnchorSide _topSide, _rightSide, _leftSide, _bottomSide;

        public LayoutRoot()
        {
            RootPanel = new LayoutPanel();
            TopSide = new LayoutAnchorSide();
            RightSide = new LayoutAnchorSide();
            LeftSide = new LayoutAnchorSide();
            BottomSide = new LayoutAnchorSide();
            FloatingWindows.CollectionChanged += OnOwnedCollectionChanged;
            Hidden.CollectionChanged += OnOwnedCollectionChanged;
        }

        /// <summary>Raised when an element is added to or removed from the tree.</summary>
        public event EventHandler Updated;

        internal void RaiseUpdated() => Updated?.Invoke(this, EventArgs.Empty);

        public LayoutPanel RootPanel
        {
            get => _rootPanel;
            set => _rootPanel = Adopt(_rootPanel, value ?? new LayoutPanel());
        }

        public LayoutAnchorSide TopSide { get => _topSide; set => _topSide = Adopt(_topSide, value); }

        public LayoutAnchorSide RightSide { get => _rightSide; set => _rightSide = Adopt(_rightSide, value); }

        public LayoutAnchorSide LeftSide { get => _leftSide; set => _leftSide = Adopt(_leftSide, value); }

        public LayoutAnchorSide BottomSide { get => _bottomSide; set => _bottomSide = Adopt(_bottomSide, value); }

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; } = new ObservableCollection<LayoutFloatingWindow>();

        /// <summary>Anchorables that are hidden; they keep their previous container.</summary>
        public ObservableCollection<LayoutAnchorable> Hidden { get; } = new ObservableCollection<LayoutAnchorable>();

        public IEnumerable<ILayoutElement> Children
        {
            get
            {
                if (RootPanel != null) yield return RootPanel;
                if (TopSide != null) yield return TopSide;
                if (RightSide != null) yield return RightSide;
                if (LeftSide != null) yield return LeftSide;
                if (BottomSide != null) yield return BottomSide;
                foreach (var window in FloatingWindows) yield return window;
                foreach (var hidden in Hidden) yield return hidden;
            }
        }

        public int ChildrenCount => Children.Count();

        public void RemoveChild(ILayoutElement element)
        {
            if (element == RootPanel) RootPanel = null;
            else if (element is LayoutFloatingWindow window) FloatingWindows.Remove(window);
            else if (element is LayoutAnchorable anchorable) Hidden.Remove(anchorable);
        }

        private T Adopt<T>(T old, T value) where T : LayoutElement
        {
            if (old != null && old.Parent == this)
                old.Parent = null;
            if (value != null)
            {
                value.Parent?.RemoveChild(value);
                value.Parent = this;
            }
            RaiseUpdated();
            return value;
        }

        private void OnOwnedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var old in e.OldItems.OfType<LayoutElement>())
                    if (old.Parent == this)
                        old.Parent = null;
            if (e.NewItems != null)
                foreach (var added in e.NewItems.OfType<LayoutElement>())
                {
                    if (added.Parent != this)
                        added.Parent?.RemoveChild(added);
                    added.Parent = this;
                }
            RaiseUpdated();
        }
    }

    public abstract class LayoutFloatingWindow : LayoutElement, ILayoutContainer
    {
        public abstract IEnumerable<ILayoutElement> Children { get; }

        public int ChildrenCount => Children.Count();

        public abstract void RemoveChild(ILayoutElement element);

        protected T Adopt<T>(T old, T value) where T : LayoutElement
        {
            if (old != null && old.Parent == this)
                old.Parent = null;
            if (value != null)
                value.Parent = this;
            return value;
        }
    }

    [ContentProperty(nameof(RootPanel))]
    public class LayoutAnchorableFloatingWindow : LayoutFloatingWindow
    {
        private LayoutAnchorablePaneGroup _rootPanel;

        public LayoutAnchorablePaneGroup RootPanel
        {
            get => _rootPanel;
            set => _rootPanel = Adopt(_rootPanel, value);
        }

        public override IEnumerable<ILayoutElement> Children
        {
            get { if (RootPanel != null) yield return RootPanel; }
        }

        public override void RemoveChild(ILayoutElement element)
        {
            if (element == RootPanel)
                RootPanel = null;
        }

        /// <summary>The only pane holding anchorables, when there is exactly one.</summary>
        public LayoutAnchorablePane SinglePane
        {
            get
            {
                var panes = this.Descendents().OfType<LayoutAnchorablePane>().Where(p => p.ChildrenCount > 0).ToList();
                return panes.Count == 1 ? panes[0] : null;
            }
        }

        public bool IsSinglePane => SinglePane != null;
    }

    [ContentProperty(nameof(RootPanel))]
    public class LayoutDocumentFloatingWindow : LayoutFloatingWindow
    {
        private LayoutDocumentPaneGroup _rootPanel;

        public LayoutDocumentPaneGroup RootPanel
        {
            get => _rootPanel;
            set => _rootPanel = Adopt(_rootPanel, value);
        }

        public override IEnumerable<ILayoutElement> Children
        {
            get { if (RootPanel != null) yield return RootPanel; }
        }

        public override void RemoveChild(ILayoutElement element)
        {
            if (element == RootPanel)
                RootPanel = null;
        }
    }
}
