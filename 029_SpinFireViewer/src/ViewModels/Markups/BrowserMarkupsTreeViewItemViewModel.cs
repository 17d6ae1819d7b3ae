using System;
using System.Collections;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.TreeListView;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// A row of the markups tree: a markup group or a markup. Rows sort by their Name, User and
    /// LastModified columns, can be renamed in place, and their hide/show menu entry follows
    /// IsChecked.
    /// </summary>
    public abstract class BrowserMarkupsTreeViewItemViewModel : PropertyChangedBase, ISelectable, IParent, IEditable, ITreeSort,
        IHandle<UpdateLanguageMessage>, IDisposable
    {
        protected readonly IEventAggregator _events;

        protected readonly IWindowManager _windowManager;

        private bool _isSelected;

        private bool _isEditing;

        /// <summary>
        /// First argument of the "HideShowItemString" menu text, looked up on each use so a
        /// language change shows at once.
        /// </summary>
        public static string ShowPrefix => Application.Current.TryFindResource("Show").ToString();

        public static string HidePrefix => Application.Current.TryFindResource("Hide").ToString();

        public virtual string Name { get; set; }

        public virtual string User => null;

        public virtual DateTime? LastModified => null;

        public abstract bool? IsChecked { get; set; }

        public virtual string HideShowMenuItemHeader =>
            string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked is false ? ShowPrefix : HidePrefix, Name);

        /// <summary>
        /// A selection change only flags the graphics views; the tree redraws them once.
        /// </summary>
        public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    BrowserCommonViewModel.ViewsNeedUpdate = true;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        public bool CanBeSelected => true;

        public virtual ISelectable Parent => null;

        public virtual bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    NotifyOfPropertyChange(() => IsEditing);
                }
            }
        }

        /// <summary>
        /// A markup has no rows below it; a group gives its markups.
        /// </summary>
        protected virtual IList Children => Array.Empty<object>();

        IList IParent.Children => Children;

        public object GetSortingValue(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(User):
                    return User;
                case nameof(LastModified):
                    return LastModified;
                default:
                    return Name;
            }
        }

        protected void NotifyOfIsCheckedChange()
        {
            NotifyOfPropertyChange(() => IsChecked);
            NotifyOfPropertyChange(() => HideShowMenuItemHeader);
        }

        public virtual void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => HideShowMenuItemHeader);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _events.Unsubscribe(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected BrowserMarkupsTreeViewItemViewModel(IEventAggregator events, IWindowManager windowManager)
        {
            _events = events;
            _windowManager = windowManager;
            _events.Subscribe(this);
        }
    }
}
