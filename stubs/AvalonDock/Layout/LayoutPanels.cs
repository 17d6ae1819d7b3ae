// Stand-in for the AvalonDock.Layout panels, panes and groups, written from the callers in this
// repository (XAML layouts, the layout conversion with its reflected "_id" and
// "_autoFixSelectedContent" fields, the docking utilities).
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace AvalonDock.Layout
{
    public class LayoutPanel : LayoutPositionableGroup<ILayoutPanelElement>, ILayoutPanelElement, ILayoutOrientableGroup
    {
        public LayoutPanel()
        {
        }

        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePaneGroup : LayoutPositionableGroup<ILayoutAnchorablePane>, ILayoutAnchorablePane, ILayoutOrientableGroup
    {
        public LayoutAnchorablePaneGroup()
        {
        }

        public Orientation Orientation { get; set; }
    }

    public class LayoutDocumentPaneGroup : LayoutPositionableGroup<ILayoutDocumentPane>, ILayoutDocumentPane, ILayoutOrientableGroup
    {
        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePane : LayoutPositionableGroup<LayoutAnchorable>, ILayoutAnchorablePane, ILayoutPane, ILayoutPaneSerializable
    {
        private string _id;
        private bool _autoFixSelectedContent = true;
        private int _selectedIndex = -1;

        public LayoutAnchorablePane()
        {
        }

        public LayoutAnchorablePane(LayoutAnchorable anchorable)
        {
            Children.Add(anchorable);
        }

        public string Name { get; set; }

        string ILayoutPaneSerializable.Id
        {
            get => _id;
            set => _id = value;
        }

        public int SelectedContentIndex
        {
            get => _selectedIndex;
            set
            {
                if (value < -1 || value >= Children.Count)
                    value = -1;
                _selectedIndex = value;
                for (int i = 0; i < Children.Count; i++)
                    Children[i].IsSelected = i == value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(SelectedContent));
            }
        }

        public LayoutContent SelectedContent => _selectedIndex >= 0 && _selectedIndex < Children.Count ? Children[_selectedIndex] : null;

        protected override void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnChildrenCollectionChanged(sender, e);
            if (_autoFixSelectedContent)
                AutoFixSelectedContent();
        }

        /// <summary>Selects the child marked selected, else keeps a valid index, else the first child.</summary>
        private void AutoFixSelectedContent()
        {
            var marked = Children.FirstOrDefault(c => c.IsSelected);
            if (marked != null)
                SelectedContentIndex = Children.IndexOf(marked);
            else if (_selectedIndex < 0 || _selectedIndex >= Children.Count)
                SelectedContentIndex = Children.Count > 0 ? 0 : -1;
        }
    }

    public class LayoutDocumentPane : LayoutPositionableGroup<LayoutContent>, ILayoutDocumentPane, ILayoutPane, ILayoutPaneSerializable
    {
        private string _id;

        public LayoutDocumentPane()
        {
        }

        public bool ShowHeader { get; set; } = true;

        string ILayoutPaneSerializable.Id
        {
            get => _id;
            set => _id = value;
        }

        public LayoutContent SelectedContent => Children.FirstOrDefault(c => c.IsSelected) ?? Children.FirstOrDefault();
    }

    /// <summary>A group of auto-hidden anchorables on one side of the root.</summary>
    public class LayoutAnchorGroup : LayoutGroup<LayoutAnchorable>, ILayoutPreviousContainer, ILayoutPaneSerializable
    {
        private string _id;

        string ILayoutPaneSerializable.Id
        {
            get => _id;
            set => _id = value;
        }

        ILayoutContainer ILayoutPreviousContainer.PreviousContainer
        {
            get => PreviousContainer;
            set => PreviousContainer = value;
        }

        string ILayoutPreviousContainer.PreviousContainerId { get; set; }

        internal ILayoutContainer PreviousContainer { get; set; }
    }

    public class LayoutAnchorSide : LayoutGroup<LayoutAnchorGroup>
    {
    }
}
