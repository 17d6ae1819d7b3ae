using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Drawing
{
    /// <summary>
    /// Represents a view model for a drawing item in the browser 2D drawings.
    /// </summary>
    public class DrawingItemViewModel : PropertyChangedBase, IDragDroppable, IDrawingItemViewModel, IEditable, IExpandable, IParent, IGroupType, ISelectable, ITreeSort
    {
        /// <summary>
        /// Every property-name cache below is static and shared by all items; the first access
        /// fills it and later accesses reuse it.
        /// </summary>
        private const int COLOR = -1;

        /// <summary>
        /// Cached name of the IsChecked property.
        /// </summary>
        private static string _isCheckedStr;

        /// <summary>
        /// Cached name of the IsMultiSelected property.
        /// </summary>
        private static string _isMultiSelectedStr;

        /// <summary>
        /// Cached name of the IsEnabled property.
        /// </summary>
        private static string _isEnabledStr;

        /// <summary>
        /// Cached name of the ShowOnlyText property.
        /// </summary>
        private static string _showOnlyText;

        /// <summary>
        /// Cached name of the ShowOrHideSelectedItemsText property.
        /// </summary>
        private static string _showOrHideSelectedItemsText;

        /// <summary>
        /// Cached name of the ShowOrHideText property.
        /// </summary>
        private static string _showOrHideText;

        /// <summary>
        /// Cached name of the TitleText property.
        /// </summary>
        private static string _titleText;

        /// <summary>
        /// Cached name of the IsSelected property.
        /// </summary>
        private static string _isSelectedStr;

        /// <summary>
        /// Cached translation of the title item text.
        /// </summary>
        private static string _titleItemTextTranslation;

        /// <summary>
        /// The `_children` variable is a private field of type `BindableCollection<DrawingItemViewModel>`.
        /// </summary>
        private readonly BindableCollection<DrawingItemViewModel> _children;

        /// <summary>
        /// Represents a boolean variable indicating whether a drawing item is expanded or not.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Represents a boolean value indicating whether the drawing item is currently being edited.
        /// </summary>
        private bool _isEditing;

        /// <summary>
        /// Represents a private boolean field called `_isSelected` that is used to store the selection state of a drawing item view model.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Represents the state of whether the drawing item is multi-selected.
        /// </summary>
        private bool _isMultiSelected;

        /// <summary>
        /// Represents the name of a DrawingItemViewModel.
        /// </summary>
        private string _name;

        /// <summary>
        /// Represents a boolean flag indicating whether the drawing item is enabled or disabled.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// The browser 2D drawings view model that owns this item.
        /// </summary>
        protected readonly Browser2DDrawingsViewModel Browser2DDrawingsViewModel;


        private DrawingItemModel _drawingItemModel;
        /// <summary>
        /// Gets or sets the drawing item model.
        /// </summary>
        public DrawingItemModel DrawingItemModel
        {
            get => _drawingItemModel;
            set => _drawingItemModel = value;
        }

        /// <summary>
        /// Represents whether the drawing can be dropped.
        /// </summary>
        public bool CanBeDropped => false;

        /// <summary>
        /// Represents a boolean value indicating whether an item can be dragged.
        /// </summary>
        public bool CanBeDragged => true;

        /// <summary>
        /// Represents whether the drawing is allowed to be transformed.
        /// </summary>
        public virtual bool CanBeTransformed => false;

        /// <summary>
        /// Checks if there is any unloaded subassembly.
        /// </summary>
        public static bool HasUnloadedSubassembly => false;

        /// <summary>
        /// Gets the confirmation for the target; always confirmed.
        /// </summary>
        /// <param name="target">the target</param>
        /// <returns>always true</returns>
        public bool GetConfirmation(object target)
        {
            return true;
        }
        
        /// <summary>
        /// Represents the attribute name of the "IsChecked" property.
        /// </summary>
        private string IsCheckedAttribute => _isCheckedStr ?? (_isCheckedStr = ExpressionUtilities.GetPropertyName(() => IsChecked));

        /// <summary>
        /// Gets the name of the "ShowOnly" attribute.
        /// </summary>
        private string ShowOnlyTextAttribute => _showOnlyText ?? (_showOnlyText = ExpressionUtilities.GetPropertyName(() => ShowOnlyText));

        /// <summary>
        /// Gets the property name of the ShowOrHideSelectedItemsText property.
        /// </summary>
        private string ShowOrHideSelectedItemsTextAttribute => _showOrHideSelectedItemsText ?? (_showOrHideSelectedItemsText = ExpressionUtilities.GetPropertyName(() => ShowOrHideSelectedItemsText));

        /// <summary>
        /// Gets the property name of the ShowOrHideText property.
        /// </summary>
        private string ShowOrHideTextAttribute => _showOrHideText ?? (_showOrHideText = ExpressionUtilities.GetPropertyName(() => ShowOrHideText));

        /// <summary>
        /// Gets the attribute name of the "TitleText" property.
        /// </summary>
        private string TitleTextAttribute => _titleText ?? (_titleText = ExpressionUtilities.GetPropertyName(() => TitleText));

        /// <summary>
        /// Represents the name of the IsSelected property.
        /// </summary>
        /// <returns>The name of the IsSelected property.</returns>
        private string IsSelectedAttribute => _isSelectedStr ?? (_isSelectedStr = ExpressionUtilities.GetPropertyName(() => IsSelected));

        /// <summary>
        /// Gets the attribute name of the "IsMultiSelected" property.
        /// </summary>
        private string IsMultiSelectedAttribute => _isMultiSelectedStr ?? (_isMultiSelectedStr = ExpressionUtilities.GetPropertyName(() => IsMultiSelected));

        /// <summary>
        /// Gets the name of the attribute "IsEnabled" in the DrawingItemViewModel class.
        /// </summary>
        private string IsEnabledAttribute => _isEnabledStr ?? (_isEnabledStr = ExpressionUtilities.GetPropertyName(() => IsEnabled));

        /// <summary>
        /// Gets or sets a value indicating whether the drawing item is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    NotifyOfPropertyChange(IsEnabledAttribute);
                }
            }
        }

        /// <summary>
        /// Gets the display name of the DrawingItemViewModel.
        /// </summary>
        /// <value>The display name.</value>
        public virtual string DisplayName
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyOfPropertyChange(() => DisplayName);
                }
            }
        }

        /// <summary>
        /// Represents the IsMultiSelected property.
        /// </summary>
        public bool IsMultiSelected
        {
            get { return _isMultiSelected; }
            set
            {
                if (value != _isMultiSelected)
                {
                    _isMultiSelected = value;
                    NotifyOfPropertyChange(IsMultiSelectedAttribute);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drawing item is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    // Marks the shared views as stale before any highlight or message, so
                    // listeners see the flag already set.
                    BrowserCommonViewModel.ViewsNeedUpdate = true;

                    SetHighlightStyle(value);
                    // Items picked for measurement do not publish a selection message, so
                    // selecting them does not start a second selection round trip.
                    if (value && !DrawingItemModel.IsSelectedForMeasurement)
                    {
                        Browser2DDrawingsViewModel.Events.PublishOnUIThread(new DrawingItemSelectedMessage(DrawingItemModel, false, true));
                    }
                    NotifyOfPropertyChange(IsSelectedAttribute);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drawing item can be selected.
        /// </summary>
        public virtual bool CanBeSelected => true;

        /// <summary>
        /// Gets or sets a value indicating whether the drawing item is expanded in the browser 2D drawings.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    NotifyOfPropertyChange(() => IsExpanded);
                }

                // Expanding an item always expands its ancestors, even if this item was already
                // expanded, so it stays reachable in the tree.
                if (_isExpanded && Parent != null && !Parent.IsExpanded)
                {
                    Parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drawing item is currently being edited.
        /// </summary>
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (value != _isEditing)
                {
                    _isEditing = value;
                    NotifyOfPropertyChange(() => IsEditing);

                    // Leaving edit mode re-applies the current name through Name; since the value
                    // is unchanged, Name raises no notification.
                    if (!_isEditing)
                    {
                        Name = _name;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the drawing item.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Throws if the name was never set, because Equals is called on _name; the
                // constructor copies it from the model.
                if (_name.Equals(value) == false)
                {
                    _name = value;
                    NotifyOfPropertyChange(() => Name);
                }
            }
        }

        /// <summary>
        /// Renames through the interface update the model's DisplayName as well, unlike the public
        /// Name setter which changes only the view model.
        /// </summary>
        string IDrawingItemViewModel.Name
        {
            get => Name;
            set
            {
                Name = value;
                DrawingItemModel.DisplayName = value;
                NotifyOfPropertyChange(() => Name);
                NotifyOfPropertyChange(() => DisplayName);
            }
        }

        /// <summary>
        /// Gets or sets the IsChecked property indicating whether the drawing item is visible or not.
        /// </summary>
        public bool? IsChecked
        {
            // A null model visibility is shown as an indeterminate check box state.
            get { return DrawingItemModel.IsVisible; }
            set { SetIsChecked(value); }
        }

        /// <summary>
        /// Gets the list of children for a DrawingItemViewModel object.
        /// </summary>
        /// <remarks>
        /// The Children property is part of the IParent interface and represents the list of child objects for the DrawingItemViewModel object.
        /// </remarks>
        IList IParent.Children => Children;

        /// <summary>
        /// Gets or sets the parent view model of the drawing item.
        /// </summary>
        public DrawingItemViewModel Parent { get; set; }

        /// <summary>
        /// Represents the parent object of the current DrawingItemViewModel.
        /// </summary>
        ISelectable ISelectable.Parent => Parent;

        /// <summary>
        /// Represents the parent object of the current DrawingItemViewModel.
        /// </summary>
        IDrawingItemViewModel IDrawingItemViewModel.Parent => Parent;

        /// <summary>
        /// Gets the collection of child drawing item view models.
        /// </summary>
        /// <value>
        /// The collection of child drawing item view models.
        /// </value>
        public BindableCollection<DrawingItemViewModel> Children => _children ?? new BindableCollection<DrawingItemViewModel>();

        /// <summary>
        /// Gets the text representation of the ShowOrHideSelectedItems command.
        /// </summary>
        public string ShowOrHideSelectedItemsText => IsChecked == false ? Application.Current.TryFindResource("ShowSelectedItems").ToString() : Application.Current.TryFindResource("HideSelectedItems").ToString();

        /// <summary>
        /// Gets the type text of the DrawingItemViewModel.
        /// </summary>
        protected virtual string TypeText => Application.Current.TryFindResource("Drawing").ToString();

        /// <summary>
        /// Static property representing the translation for the title item text.
        /// </summary>
        public static string TitleItemTextTranslation => _titleItemTextTranslation ?? (_titleItemTextTranslation = Application.Current.TryFindResource("TitleItemText").ToString());

        /// <summary>
        /// Gets the display text for the title of the DrawingItemViewModel.
        /// </summary>
        /// <value>
        /// The translated display text for the title of the DrawingItemViewModel.
        /// </value>
        public virtual string TitleText => string.Format(TitleItemTextTranslation, TypeText, Application.Current.TryFindResource("Name"), DisplayName.Replace("_", "__"));

        /// <summary>
        /// Gets the text for showing or hiding the drawing item.
        /// </summary>
        public string ShowOrHideText => IsChecked == false ? Application.Current.TryFindResource("Show").ToString() : Application.Current.TryFindResource("Hide").ToString();

        /// <summary>
        /// Gets the text for the "Show Only" option.
        /// </summary>
        public virtual string ShowOnlyText => string.Format(Application.Current.TryFindResource("ShowOnlyText").ToString(), Application.Current.TryFindResource("Show").ToString(), Application.Current.TryFindResource("Only").ToString());

        /// <summary>
        /// Gets the ID of the type.
        /// </summary>
        /// <value>
        /// The ID of the type.
        /// </value>
        public int TypeId => 1;

        /// <summary>
        /// Sets the highlight style of the drawing item.
        /// If the isSelected parameter is true, the drawing item will be highlighted.
        /// If the isSelected parameter is false, the drawing item will not be highlighted.
        /// </summary>
        /// <param name="isSelected">Specifies whether the drawing item should be highlighted or not.</param>
        private void SetHighlightStyle(bool isSelected)
        {
            DrawingItemModel.SetHighlightStyle(isSelected);
        }

        /// <summary>
        /// Adds a visibility transaction for a `DrawingItemViewModel` instance to an aggregate transaction.
        /// </summary>
        /// <param name="drawingItemViewModel">The `DrawingItemViewModel` instance to add the visibility transaction for.</param>
        /// <param name="aggregateTransaction">The `AggregateTransaction` instance to push the visibility transaction to.</param>
        /// <param name="isChecked">An optional parameter indicating the visibility of the drawing item. If not provided, it is true only for the current instance.</param>
        private void PushVisibilityTransactioToAggregateTransaction(DrawingItemViewModel drawingItemViewModel, AggregateTransaction aggregateTransaction, bool? isChecked = null)
        {
            // When no state is given, only this item is set visible and every other item in the
            // aggregate is set hidden.
            if (!isChecked.HasValue)
            {
                isChecked = drawingItemViewModel == this;
            }
            DrawingItemVisibilityTransaction drawingItemVisibilityTransaction = new DrawingItemVisibilityTransaction(drawingItemViewModel.DrawingItemModel, isChecked, drawingItemViewModel.IsChecked);
            aggregateTransaction.Push(drawingItemVisibilityTransaction);
        }

        /// <summary>
        /// Sets the checked state of the drawing item.
        /// </summary>
        /// <param name="isChecked">True if the item is checked; otherwise, false.</param>
        /// <param name="updateCanvas">True if the canvas should be updated; otherwise, false. The default value is true.</param>
        public void SetIsChecked(bool? isChecked, bool updateCanvas = true)
        {
            /// cast to nullable bool is needed, because transaction compares nullable bools and actual value wouldn't compare to actual null value
            DrawingItemModel.Graphics2DModel.Push(new DrawingItemVisibilityTransaction(DrawingItemModel, isChecked == false ? false : true, DrawingItemModel.IsVisible == false ? false : true));
            DrawingItemModel.IsVisible = isChecked;
            // Passing false lets batch callers redraw once after every item has changed.
            if (updateCanvas)
            {
                Browser2DDrawingsViewModel.Graphics2DModel.UpdateCanvas();
            }
        }

        /// <summary>
        /// Moves the items to the specified destination item.
        /// </summary>
        /// <param name="destItem">The destination item to move the items to.</param>
        public void MoveItems(DrawingItemViewModel destItem)
        {
            Parent = destItem;
        }

        /// <summary>
        /// Focus on the drawing item.
        /// </summary>
        public void Focus()
        {
            DrawingItemModel.Focus();
        }

        /// <summary>
        /// Performs a transformation on the drawing item view model.
        /// </summary>
        public void Transform()
        {
            Browser2DDrawingsViewModel.Events.PublishOnUIThread(new TransformDialogMessage());
        }

        /// <summary>
        /// Toggles the visibility of the selected drawing items.
        /// </summary>
        public void HideShow()
        {
            // Target state: an item that is hidden becomes visible; an item that is visible or
            // indeterminate becomes hidden. All selected items get this same state.
            bool isChecked = IsChecked == false;
            DrawingItemViewModel[] drawingItemViewModels = Browser2DDrawingsViewModel.GetSelectedDrawingItemViewModels();
            // With a single selection, the IsChecked setter records its own undo entry. An empty
            // selection goes down the batch path and pushes nothing.
            if (drawingItemViewModels.Length == 1)
            {
                // only on drawing item selected => no need for AggregateTransaction
                IsChecked = isChecked;
                return;
            }

            // While blocking is on, the per-item pushes made by SetIsChecked are meant to be held
            // back so that only the aggregate becomes one undo step; blocking must end before the
            // aggregate is pushed.
            DrawingItemModel.Graphics2DModel.TransactionManager.BeginBlockingTransactions(TransactionType.ChangeDrawingItemVisibility);
            AggregateTransaction aggregateTransaction = new AggregateTransaction(TransactionType.ChangeDrawingItemVisibility);
            foreach (DrawingItemViewModel drawingItemViewModel in drawingItemViewModels)
            {
                // save the transaction for each drawing to the aggregate transaction
                PushVisibilityTransactioToAggregateTransaction(drawingItemViewModel, aggregateTransaction, isChecked);
                drawingItemViewModel.SetIsChecked(isChecked, false);
            }

            // so that tree with drawing items gets visually updated
            Browser2DDrawingsViewModel.Graphics2DModel.UpdateCanvas();
            DrawingItemModel.Graphics2DModel.TransactionManager.EndBlockingTransactions();

            // Close returns false when nothing was gathered, so an empty aggregate never enters
            // the undo history.
            if (aggregateTransaction.Close())
            {
                // save the aggregate transaction with all changes if it contains any
                DrawingItemModel.Graphics2DModel.Push(aggregateTransaction);
            }
        }

        /// <summary>
        /// Inverts the visibility of the drawing item view model.
        /// </summary>
        public void InvertVisibility()
        {
            Browser2DDrawingsViewModel.Events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.InvertVisibility));
        }

        /// <summary>
        /// Marks the drawing item as selected and updates the selection model accordingly.
        /// </summary>
        /// <param name="drawingItemPath">The path of drawing item models representing the drawing item and its parents.</param>
        /// <param name="index">The index of the drawing item in the drawing item path.</param>
        /// <param name="update">Specifies whether the canvas should be updated after the selection.</param>
        public void ItemSelected(DrawingItemModel[] drawingItemPath, int index, bool update = true)
        {
            // drawingItemPath runs from the outermost item to the selected item; index is this
            // item's position in it. Only the last entry is selected itself.
            if (index == drawingItemPath.Length - 1)
            {
                if (Parent != null)
                {
                    Parent.IsExpanded = true;
                }

                Browser2DDrawingsViewModel.SelectionModel.SetIsSelected(this, true);
            }
            else if (drawingItemPath.Length <= index)
            {
                return;
            }

            // if expanded, see if one of child is marked as selected drawing item
            if (SelectChildren(drawingItemPath, index) && update)
            {
                Browser2DDrawingsViewModel.Graphics2DModel.UpdateCanvas();
            }
        }

        /// <summary>
        /// Selects the children drawing item view models based on a specific path.
        /// </summary>
        /// <param name="drawingItemPath">The array of drawing item models representing the path.</param>
        /// <param name="index">The index of the current drawing item model in the path.</param>
        /// <returns><c>true</c> if a child drawing item view model is successfully selected; otherwise, <c>false</c>.</returns>
        private bool SelectChildren(DrawingItemModel[] drawingItemPath, int index)
        {
            bool isChildMarked = false;
            foreach (DrawingItemViewModel child in Children)
            {
                // A child can match any later entry in the path, not only index + 1, so levels
                // missing from the tree are skipped.
                for (int i = index; i < drawingItemPath.Length; i++)
                {
                    if (child.DrawingItemModel == drawingItemPath[i])
                    {
                        child.ItemSelected(drawingItemPath, i, update: false);
                        isChildMarked = true;
                        break;
                    }
                }

                if (isChildMarked)
                {
                    break;
                }
            }
            return isChildMarked;
        }

        /// <summary>
        /// Performs an operation to show only the current drawing item.
        /// </summary>
        public void ShowOnly()
        {
            // send message to item tree to handle ShowOnly action
            Browser2DDrawingsViewModel.Events.PublishOnUIThread(new ShowOnlyMessage<DrawingItemViewModel>(this));
        }

        /// <summary>
        /// Renames the drawing.
        /// </summary>
        public void Rename()
        {
            IsEditing = true;
        }

        /// <summary>
        /// Gets the sorting value for the specified property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The sorting value of the specified property.</returns>
        protected object GetSortingValue(string propertyName)
        {
            // The lookup is always on DrawingItemViewModel, so properties that exist only on
            // subclasses return null and sort as missing.
            PropertyInfo propertyInfo = typeof(DrawingItemViewModel).GetProperty(propertyName);
            return propertyInfo == null ? null : propertyInfo.GetValue(this, null);
        }

        /// <summary>
        /// Returns a collection of IDrawingItemViewModel objects that represent the children of the current drawing item.
        /// </summary>
        /// <returns>A collection of IDrawingItemViewModel objects representing the children of the current drawing item.</returns>
        protected IEnumerable<IDrawingItemViewModel> GetChildren()
        {
            return Children;
        }

        object ITreeSort.GetSortingValue(string memberPath)
        {
            return GetSortingValue(memberPath);
        }

        IEnumerable<IDrawingItemViewModel> IDrawingItemViewModel.GetChildren()
        {
            return GetChildren();
        }

        /// <summary>
        /// Notifies property change when the IsChecked value has changed.
        /// </summary>
        public void NotifyOfIsCheckedChanged()
        {
            NotifyOfPropertyChange(IsCheckedAttribute);
            NotifyOfPropertyChange(ShowOnlyTextAttribute);
            NotifyOfPropertyChange(ShowOrHideSelectedItemsTextAttribute);
            NotifyOfPropertyChange(ShowOrHideTextAttribute);
            NotifyOfPropertyChange(TitleTextAttribute);
        }

        /// <summary>
        /// Adds a sheet item view model as a child of the current drawing item view model.
        /// </summary>
        /// <param name="sheetItemViewModel">The sheet item view model to add as a child.</param>
        public void AddChild(SheetItemViewModel sheetItemViewModel)
        {
            // Writes to _children directly, so it throws if the item was created without a
            // children collection.
            _children.Add(sheetItemViewModel);
        }

        /// <summary>
        /// Removes a child drawing item from the collection and returns its index.
        /// </summary>
        /// <param name="drawingToDelete">The child drawing item to be removed.</param>
        /// <returns>The index of the removed child drawing item. Returns -1 if the child drawing item was not found.</returns>
        public int RemoveChild(DrawingItemViewModel drawingToDelete)
        {
            int index = Children.IndexOf(drawingToDelete);
            if (index == -1)
            {
                return -1;
            }

            // The index is read before removal so callers can reinsert the child at the same
            // place, for example when undoing.
            _ = Children.Remove(drawingToDelete);

            return index;
        }

        /// <summary>
        /// Represents a View Model for a drawing item in a 2D drawing browser.
        /// </summary>
        public DrawingItemViewModel(DrawingItemModel drawingItemModel, BindableCollection<DrawingItemViewModel> children, Browser2DDrawingsViewModel browser2DDrawingsViewModel)
        {
            Browser2DDrawingsViewModel = browser2DDrawingsViewModel;
            _children = children;
            DrawingItemModel = drawingItemModel;
            _name = DrawingItemModel.DisplayName;
            _isEnabled = true;
            // Links back from the model so that model-side code can reach this view model; a later
            // view model for the same model replaces the link.
            DrawingItemModel.DrawingItemViewModel = this;
        }
    }
}
