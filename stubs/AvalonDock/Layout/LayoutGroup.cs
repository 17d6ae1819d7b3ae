// Stand-in for AvalonDock.Layout.LayoutGroup<T> and LayoutPositionableGroup<T>, written from the
// callers in this repository: a layout element holding typed children (each child's Parent
// follows the collection) and, for positionable groups, its dock and floating sizes.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    [ContentProperty(nameof(Children))]
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutGroup where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children = new ObservableCollection<T>();
            Children.CollectionChanged += OnChildrenCollectionChanged;
        }

        public ObservableCollection<T> Children { get; }

        IEnumerable<ILayoutElement> ILayoutContainer.Children => Children.Cast<ILayoutElement>();

        public int ChildrenCount => Children.Count;

        public void RemoveChild(ILayoutElement element)
        {
            if (element is T child)
                Children.Remove(child);
        }

        protected virtual void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var old in e.OldItems.OfType<LayoutElement>())
                    if (old.Parent == this)
                        old.Parent = null;
            if (e.NewItems != null)
                foreach (var added in e.NewItems.OfType<LayoutElement>())
                {
                    added.Parent?.RemoveChild(added);
                    added.Parent = this;
                }
            RaisePropertyChanged(nameof(ChildrenCount));
            Root?.RaiseUpdated();
        }
    }

    public abstract class LayoutPositionableGroup<T> : LayoutGroup<T>, ILayoutPositionableElementWithActualSize
        where T : class, ILayoutElement
    {
        public GridLength DockWidth { get; set; } = new GridLength(1.0, GridUnitType.Star);

        public GridLength DockHeight { get; set; } = new GridLength(1.0, GridUnitType.Star);

        public double DockMinWidth { get; set; } = 25.0;

        public double DockMinHeight { get; set; } = 25.0;

        public bool IsMaximized { get; set; }

        public double FloatingWidth { get; set; }

        public double FloatingHeight { get; set; }

        public double FloatingLeft { get; set; }

        public double FloatingTop { get; set; }

        double ILayoutPositionableElementWithActualSize.ActualWidth { get; set; }

        double ILayoutPositionableElementWithActualSize.ActualHeight { get; set; }
    }
}
