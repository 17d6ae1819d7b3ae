// Stand-in for AvalonDock.Layout.LayoutElement, written from the callers in this repository: the
// base of the layout model, a dependency object that knows its parent and root.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace AvalonDock.Layout
{
    public abstract class LayoutElement : DependencyObject, ILayoutElement, INotifyPropertyChanged
    {
        private ILayoutContainer _parent;

        public event PropertyChangedEventHandler PropertyChanged;

        public ILayoutContainer Parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;
                _parent = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Root));
            }
        }

        /// <summary>The root of the tree the element is in, or null while it is detached.</summary>
        public LayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element.Parent != null)
                    element = element.Parent;
                return element as LayoutRoot;
            }
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
