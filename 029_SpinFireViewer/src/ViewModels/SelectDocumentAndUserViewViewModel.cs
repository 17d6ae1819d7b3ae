/*
 * Models the dialog that picks a target document and view named in a hyperlink.
 * SelectDocumentAndUserViewViewModel builds one SelectedDocumentViewModel for the current document
 * and one for each other DocumentViewModel under the same CADFileViewModel. Each 3D document wraps
 * its user and CAD views in SelectedViewViewModel leaves under two SelectedViewGroupViewModel
 * nodes. The constructor parses the hyperlink, expands and selects the matching nodes, and records
 * that initial choice; SelectedItemChanged then tracks the tree selection so HasPendingChanges can
 * compare against it. PopupViewModel is a separate base for popups placed near the cursor,
 * subscribed to the aggregator until disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Utilities;
using SpinFire.Viewer.ViewModels.UserViews;
using SpinFire.Viewer.Views;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Group node under a document. It keeps the collection it is given instead of copying it, so
    /// HasViews and the tree children follow later changes to the document's user or CAD view list.
    /// </summary>
    public class SelectedViewGroupViewModel : TreeListViewItemViewModel, ITreeSort, IParent
    {
        #region Fields

        private readonly string _name;
        private readonly BindableCollection<SelectedViewViewModel> _viewItemViewModels;
        
        #endregion

        #region Public Properties

        public BindableCollection<SelectedViewViewModel> ViewItemViewModels => _viewItemViewModels;

        public string Name => _name;

        public bool HasViews => ViewItemViewModels.Count > 0;

        #endregion

        #region Overridden Properties

        protected IList Children => ViewItemViewModels;

        /// <summary>
        /// Static member hiding the base member of the same name; it reports false for group nodes.
        /// </summary>
        public new static bool CanBeInMultiselect => false;

        #endregion

        #region Explicit Interface Members

        IList IParent.Children => Children;

        object ITreeSort.GetSortingValue(string a)
        {
            return GetSortingValue(a);
        }

        #endregion

        public SelectedViewGroupViewModel(BindableCollection<SelectedViewViewModel> selectedViewViewModels, string name)
        {
            _viewItemViewModels = selectedViewViewModels;
            _name = name;
        }

        /// <summary>
        /// Reflection lookup of a public property on the runtime type by column name; an unknown
        /// name sorts as null.
        /// </summary>
        protected object GetSortingValue(string propertyName)
        {
            var property = GetType().GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(this, null);
            }
            return null;
        }
    }

    /// <summary>
    /// Leaf node wrapping one view of a document. It holds a reference to its owning document node,
    /// so a selected view can report both the view and its document.
    /// </summary>
    public class SelectedViewViewModel : TreeListViewItemViewModel, ITreeSort, IParent
    {
        #region Fields

        private readonly SelectedDocumentViewModel _selectedDocumentViewModel;
        private readonly ViewItemViewModel _viewItemViewModel;
        private readonly ViewType _viewType;

        private bool _isStartup;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Static null children mark this node as a leaf.
        /// </summary>
        protected static IList Children => null;

        #endregion

        #region Public Properties

        public SelectedDocumentViewModel SelectedDocumentViewModel => _selectedDocumentViewModel;

        public ViewItemViewModel ViewItemViewModel => _viewItemViewModel;

        public ViewType ViewType => _viewType;

        public bool IsStartup
        {
            get => _isStartup;
            // Plain setter with no change notification, so a change after construction is not
            // pushed to bound views.
            set => _isStartup = value;
        }

        /// <summary>
        /// Name, Created and UserName read through to the wrapped view item each time, so the
        /// columns show that item's current values.
        /// </summary>
        public string Name => ViewItemViewModel.Name;

        public DateTime? Created => ViewItemViewModel.Created;

        public string UserName => ViewItemViewModel.UserName;

        #endregion

        #region Explicit Interface Members

        IList IParent.Children => Children;

        #endregion

        public SelectedViewViewModel(SelectedDocumentViewModel selectedDocumentViewModel, ViewItemViewModel viewItemViewModel, ViewType viewType)
        {
            _selectedDocumentViewModel = selectedDocumentViewModel;
            _viewItemViewModel = viewItemViewModel;
            _viewType = viewType;
            // Only user views can carry the startup flag; CAD views always start with false here.
            _isStartup = viewItemViewModel is UserViewItemViewModel && ((UserViewItemViewModel)viewItemViewModel).IsStartup;
        }

        protected object GetSortingValue(string propertyName)
        {
            var property = GetType().GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(this, null);
            }
            return null;
        }

        object ITreeSort.GetSortingValue(string a)
        {
            return GetSortingValue(a);
        }
    }

    /// <summary>
    /// Document node. For a 3D document it mirrors the browser's user and CAD view groups as two
    /// child group nodes. Any other document gets empty view lists and no group collection.
    /// </summary>
    public class SelectedDocumentViewModel : TreeListViewItemViewModel, ITreeSort, IParent
    {
        #region Fields

        private readonly DocumentViewModel _selectedDocumentViewModel;

        private readonly BindableCollection<SelectedViewViewModel> _selectedUserViewViewModels;
        private readonly BindableCollection<SelectedViewViewModel> _selectedCADViewViewModels;
        private readonly BindableCollection<SelectedViewGroupViewModel> _selectedGroupViewViewModels;

        #endregion

        #region Public Properties

        /// <summary>
        /// Static members hiding the base ones, so a document row shows no user name or creation
        /// date.
        /// </summary>
        public new static string UserName => null;
        public new static DateTime? Created => null;

        public DocumentViewModel DocumentViewModel => _selectedDocumentViewModel;

        public BindableCollection<SelectedViewViewModel> SelectedUserViewViewModels => _selectedUserViewViewModels;
        public BindableCollection<SelectedViewViewModel> SelectedCADViewViewModels => _selectedCADViewViewModels;
        public BindableCollection<SelectedViewGroupViewModel> SelectedGroupViewViewModels => _selectedGroupViewViewModels;
        
        public string Name => DocumentViewModel.DisplayName;

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Null when the document is not a Document3DViewModel, because the group collection is
        /// only created inside that branch.
        /// </summary>
        protected IList Children => SelectedGroupViewViewModels;

        #endregion

        #region Explicit Interface Members

        IList IParent.Children => Children;

        #endregion

        public SelectedDocumentViewModel(DocumentViewModel documentViewModel)
        {
            _selectedDocumentViewModel = documentViewModel;
            
            _selectedUserViewViewModels = new BindableCollection<SelectedViewViewModel>();
            _selectedCADViewViewModels = new BindableCollection<SelectedViewViewModel>();

            if (DocumentViewModel is Document3DViewModel document3D)
            {
                // The ConvertAll cast requires every item in the user view group to be a
                // UserViewItemViewModel; any other item raises InvalidCastException. ToList copies
                // the references at this moment, so later changes in the browser are not mirrored
                // here.
                var userViewItemViewModels = document3D.Document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.ViewItemViewModels.ToList().ConvertAll(a => (UserViewItemViewModel)a);
                var cadViewItemViewModels = document3D.Document3DBrowserViewModel.Browser3DViewsViewModel.CADViewGroupViewModel.ViewItemViewModels.ToList();

                foreach (var userViewItemViewModel in userViewItemViewModels)
                {
                    _selectedUserViewViewModels.Add(new SelectedViewViewModel(this, userViewItemViewModel, ViewType.User));
                }

                foreach (var cadViewItemViewModel in cadViewItemViewModels)
                {
                    _selectedCADViewViewModels.Add(new SelectedViewViewModel(this, cadViewItemViewModel, ViewType.CAD));
                }

                // Group captions are read from application resources by key. Both keys must exist,
                // because TryFindResource returns null for a missing key.
                var selectedUserViewGroupViewModel = new SelectedViewGroupViewModel(SelectedUserViewViewModels, Application.Current.TryFindResource("UserViews").ToString());
                var selectedCADViewGroupViewModel = new SelectedViewGroupViewModel(SelectedCADViewViewModels, Application.Current.TryFindResource("CADViews").ToString());

                // User views are listed first and CAD views second, which sets the order of the
                // two group rows.
                _selectedGroupViewViewModels = new BindableCollection<SelectedViewGroupViewModel>()
                { 
                    selectedUserViewGroupViewModel,
                    selectedCADViewGroupViewModel
                };
            }
        }

        protected object GetSortingValue(string propertyName)
        {
            var property = GetType().GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(this, null);
            }
            return null;
        }

        object ITreeSort.GetSortingValue(string a)
        {
            return GetSortingValue(a);
        }
    }

    /// <summary>
    /// Base for popups that follow the mouse. Update opens or closes the popup, sets its text and
    /// places it 15 units right of and 10 below the cursor. The colors come from the 3D viewer
    /// label settings.
    /// </summary>
    public abstract class PopupViewModel : PropertyChangedBase, IDisposable
    {
        private bool _disposed = false;

        #region Fields

        protected readonly IEventAggregator _events;

        private string _contentString;
        private double _horizontalOffset;
        private double _verticalOffset;
        private bool _isOpen;

        /// <summary>
        /// Reciprocals of the VisualUtilities X and Y factors, computed once in the constructor and
        /// used to scale the cursor position.
        /// </summary>
        protected double _xDpiScaleFactor;
        protected double _yDpiScaleFactor;

        private System.Windows.Media.Brush _background;
        private System.Windows.Media.Brush _foreground;

        #endregion

        #region Public Properties

        /// <summary>
        /// Background and Foreground raise no change notification, so assigning them after binding
        /// does not update the view.
        /// </summary>
        public System.Windows.Media.Brush Background
        {
            get => _background;
            set => _background = value;
        }

        public string ContentString
        {
            get => _contentString;
            set
            {
                if (_contentString != value)
                {
                    _contentString = value;
                    NotifyOfPropertyChange(() => ContentString);
                }
            }
        }

        public System.Windows.Media.Brush Foreground
        {
            get => _foreground;
            set => _foreground = value;
        }

        /// <summary>
        /// Unlike IsOpen and ContentString, the offsets notify on every set, even when the value is
        /// unchanged.
        /// </summary>
        public double HorizontalOffset
        {
            get => _horizontalOffset;
            set
            {
                _horizontalOffset = value;
                NotifyOfPropertyChange(() => HorizontalOffset);
            }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    NotifyOfPropertyChange(() => IsOpen);
                }
            }
        }

        public double VerticalOffset
        {
            get => _verticalOffset;
            set
            {
                _verticalOffset = value;
                NotifyOfPropertyChange(() => VerticalOffset);
            }
        }

        #endregion

        protected PopupViewModel(IEventAggregator events)
        {
            _events = events;
            _events.Subscribe(this);
            
            // Brushes are built once from the settings values, so a later settings change does not
            // reach a popup that already exists.
            Foreground = new System.Windows.Media.SolidColorBrush(Viewer3DSettings.Default.LabelsTextColor);
            Background = new System.Windows.Media.SolidColorBrush(Viewer3DSettings.Default.LabelsBackgroundColor);

            _xDpiScaleFactor = 1.0 / Controls.Utilities.VisualUtilities.XFactor;
            _yDpiScaleFactor = 1.0 / Controls.Utilities.VisualUtilities.YFactor;
        }

        public void Update(bool showPopup, string contentString)
        {
            // Text and position are refreshed even when showPopup is false.
            IsOpen = showPopup;
            ContentString = contentString;

            Controls.PInvoke.NativeMethods.POINT mousePosition = new Controls.PInvoke.NativeMethods.POINT();
            // GetCursorPos fills the struct with the cursor's position in screen coordinates.
            Controls.PInvoke.NativeMethods.GetCursorPos(ref mousePosition);

            // Example: cursor at (200, 100) with both factors 1.25 gives offsets (215 / 1.25, 110
            // / 1.25) = (172, 88).
            HorizontalOffset = (mousePosition.x + 15) * _xDpiScaleFactor;
            VerticalOffset = (mousePosition.y + 10) * _yDpiScaleFactor;
        }

        #region IDisposable Support

        /// <summary>
        /// Only an explicit Dispose unsubscribes from the aggregator; the finalizer path passes
        /// false and touches no other object. The flag turns repeat calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    this._events.Unsubscribe(this);
                }
                _disposed = true;
            }
        }

        ~PopupViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After a full dispose, finalization is suppressed, so Dispose(false) does not run
            // later.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Dialog screen that mirrors the tree selection into SelectedDocumentViewModel and
    /// SelectedViewViewModel. The readonly fields keep the preselection made from the hyperlink,
    /// for comparison.
    /// </summary>
    public class SelectDocumentAndUserViewViewModel : Caliburn.Micro.Screen, IColumnContainer
    {
        #region Fields

        /// <summary>
        /// The current document's node is always first in the list. The two _selected fields hold
        /// the document and user view matched from the hyperlink. _selectedStartupView holds a CAD
        /// view, matched only when no user view had that name.
        /// </summary>
        private readonly SelectedDocumentViewModel _currentSelectedDocumentViewModel;
        private readonly SelectedDocumentViewModel _selectedDocumentViewModel;

        private readonly SelectedViewViewModel _selectedStartupView;
        private readonly SelectedViewViewModel _selectedViewViewModel;

        private readonly ColumnsModel _columnsModel;

        private readonly BindableCollection<SelectedDocumentViewModel> _selectedDocumentViewModels;

        /// <summary>
        /// Backing fields for the public selection properties. These change as the user clicks and
        /// raise no notification themselves.
        /// </summary>
        private SelectedDocumentViewModel _selectedDocumentViewModel_;
        private SelectedViewViewModel _selectedViewViewModel_;

        #endregion

        #region Public Properties

        public BindableCollection<SelectedDocumentViewModel> SelectedDocumentViewModels => _selectedDocumentViewModels;

        public SelectedDocumentViewModel SelectedDocumentViewModel
        {
            get => _selectedDocumentViewModel_;
            private set => _selectedDocumentViewModel_ = value;
        }

        public SelectedViewViewModel SelectedViewViewModel
        {
            get => _selectedViewViewModel_;
            private set => _selectedViewViewModel_ = value;
        }
        
        public bool HasPendingChanges
        {
            get
            {
                // Nothing selected, as after a group row is clicked, counts as no change.
                if (this.SelectedViewViewModel == null && this.SelectedDocumentViewModel == null) return false;

                // Selecting only the row of the current document is also no change; the comparison
                // uses the wrapped DocumentViewModel.
                if (this.SelectedViewViewModel == null && this.SelectedDocumentViewModel?.DocumentViewModel == this._currentSelectedDocumentViewModel?.DocumentViewModel) return false;

                // Otherwise any difference from the preselection counts. Example: the hyperlink
                // matched user view V and the user reselects V, so both references match and the
                // result is false. If the hyperlink matched only a CAD view,
                // _selectedViewViewModel is null, so selecting that CAD view gives true.
                return this.SelectedDocumentViewModel != this._selectedDocumentViewModel || this.SelectedViewViewModel != this._selectedViewViewModel;
            }
        }

        #endregion

        #region IColumnContainer Members

        public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName => _columnsModel.ColumnsDataByName;

        public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
        {
            this._columnsModel.UpdateColumnData(columnTagName, columnOrder, columnWidth);
        }

        #endregion

        public void SaveColumnsData()
        {
            var serializedColumnsData = this._columnsModel.SerializeColumnsDataByName();

            // Settings are written and saved only when the serialized text differs under ordinal
            // comparison.
            if (!Settings.Default.SelectDocumentAndUserViewColumnsData.Equals(serializedColumnsData, StringComparison.Ordinal))
            {
                Settings.Default.SelectDocumentAndUserViewColumnsData = serializedColumnsData;
                Settings.Default.Save();
            }
        }

        public void MouseDoubleClick()
        {
            // A double-click closes the dialog only on a view row. The dialog result is
            // HasPendingChanges, so double-clicking the preselected view closes with false.
            if (this.SelectedViewViewModel != null)
            {
                TryClose(HasPendingChanges);
            }
        }

        public void OK()
        {
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }

        public void SelectedItemChanged(object selectedItem)
        {
            // A document row clears the view. A view row also takes its owning document. Anything
            // else, such as a group row, clears both. Only HasPendingChanges is notified.
            if (selectedItem is SelectedDocumentViewModel selectedDocumentViewModel)
            {
                this.SelectedDocumentViewModel = selectedDocumentViewModel;
                this.SelectedViewViewModel = null;
            }
            else if (selectedItem is SelectedViewViewModel selectedUserViewViewModel)
            {
                this.SelectedDocumentViewModel = selectedUserViewViewModel.SelectedDocumentViewModel;
                this.SelectedViewViewModel = selectedUserViewViewModel;
            }
            else
            {
                this.SelectedDocumentViewModel = null;
                this.SelectedViewViewModel = null;
            }

            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public SelectDocumentAndUserViewViewModel(DocumentViewModel currentSelectedDocumentViewModel, string hyperlink)
        {
            // The constructor builds the document list, then reads the hyperlink to preselect.
            // Example: documents A (current) and B share a CAD file, and the hyperlink names B and
            // view V. B is found by display name, V is searched in B's user views and then B's CAD
            // views, B is expanded, and the matching row is selected.
            _columnsModel = new ColumnsModel(Settings.Default.SelectDocumentAndUserViewColumnsData);

            _currentSelectedDocumentViewModel = new SelectedDocumentViewModel(currentSelectedDocumentViewModel);
            _selectedDocumentViewModels = new BindableCollection<SelectedDocumentViewModel>();

            // Adding the current document first puts it at the head of the list.
            _selectedDocumentViewModels.Add(_currentSelectedDocumentViewModel);

            if (currentSelectedDocumentViewModel.Parent is CADFileViewModel cadFileViewModel)
            {
                foreach (var item in cadFileViewModel.Items)
                {
                    if (item is DocumentViewModel documentViewModel)
                    {
                        // A reference check keeps the current document from being listed twice;
                        // items that are not a DocumentViewModel are skipped.
                        if (documentViewModel != currentSelectedDocumentViewModel)
                        {
                            _selectedDocumentViewModels.Add(new SelectedDocumentViewModel(documentViewModel));
                        }
                    }
                }
            }

            string documentName;
            string viewName;

            MarkupUtilities.ExtractDocumentAndViewFromHyperlink(hyperlink, out documentName, out viewName);

            if (!string.IsNullOrEmpty(documentName))
            {
                // Takes the first document whose display name equals the name; with no match the
                // field stays null.
                _selectedDocumentViewModel = _selectedDocumentViewModels.FirstOrDefault(a => a.Name == documentName);
            }

            if (!string.IsNullOrEmpty(viewName))
            {
                // A view name without a matching document is searched in the current document.
                if (_selectedDocumentViewModel == null)
                {
                    _selectedDocumentViewModel = _currentSelectedDocumentViewModel;
                }

                _selectedViewViewModel = _selectedDocumentViewModel.SelectedUserViewViewModels.FirstOrDefault(a => a.Name == viewName);

                if (_selectedViewViewModel == null)
                {
                    // CAD views are searched only when no user view has the name. A CAD match is
                    // selected in the tree but is not stored as _selectedViewViewModel.
                    _selectedStartupView = _selectedDocumentViewModel.SelectedCADViewViewModels.FirstOrDefault(a => a.Name == viewName);
                }
            }

            // Expands the target document, or the current one when the hyperlink matched no
            // document.
            if (_selectedDocumentViewModel != null)
            {
                _selectedDocumentViewModel.IsExpanded = true;
            }
            else
            {
                _currentSelectedDocumentViewModel.IsExpanded = true;
            }

            // Selection priority is user view, then CAD view, then document; if none matched,
            // nothing is selected.
            if (_selectedViewViewModel != null)
            {
                _selectedViewViewModel.IsSelected = true;
            }
            else if (_selectedStartupView != null)
            {
                _selectedStartupView.IsSelected = true;
            }
            else if (_selectedDocumentViewModel != null)
            {
                _selectedDocumentViewModel.IsSelected = true;
            }

            // The public state starts equal to the preselection, so HasPendingChanges starts
            // false. For a CAD match the view property is still null.
            this.SelectedDocumentViewModel = _selectedDocumentViewModel;
            this.SelectedViewViewModel = _selectedViewViewModel;
        }
    }
}
