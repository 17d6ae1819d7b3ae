/*
 * View model for one node of the 3D annotation browser tree. It wraps an AnnotationItemModel and
 * builds a child view model for each of the model's branch children, which recursively builds the
 * whole subtree. Check state is read from and written to the model, and most writes redraw the
 * graphics canvas. Nodes with no assembly item get a three-state check derived from their
 * children. Commands publish messages through the event aggregator, and localized menu text is
 * cached in static fields that every instance shares.
 */
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Messages;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels
{
  public class AnnotationItemViewModel : PropertyChangedBase, IAnnotationItemViewModel, IExpandable, IParent, ISelectable, ISetIsExpanded, ITreeSort
  {
    /// <summary>
    /// Lazily filled caches of localized menu text, shared by all instances; null means the
    /// resource has not been read yet.
    /// </summary>
    private static string collapseText;
    private static string expandText;
    private static string hideAnnotationText;
    private static string hideAnnotationPlaneText;
    private static string showAnnotationText;
    private static string showAnnotationPlaneText;

    Browser3DAnnotationsViewModel _browserAnnotationsViewModel;
    private bool _isExpanded = false;
    private readonly IEventAggregator _events;
    private readonly Graphics3DModel _graphicsModel;

    private readonly AnnotationItemViewModel _parent;

    readonly AnnotationItemModel _annotationItemModel;
    /// <summary>
    /// The first read looks up the application resource and stores its string. Later reads reuse
    /// the cache until ResetTranslations clears it.
    /// </summary>
    private static string CollapseText
    {
      get
      {
        return collapseText ?? (collapseText = Application.Current.TryFindResource("Collapse").ToString());
      }
    }
    private static string ExpandText
    {
      get
      {
        return expandText ?? (expandText = Application.Current.TryFindResource("Expand").ToString());
      }
    }
    private static string HideAnnotationText
    {
      get
      {
        return hideAnnotationText ?? (hideAnnotationText = Application.Current.TryFindResource("HideAnnotation").ToString());
      }
    }
    private static string HideAnnotationPlaneText
    {
      get
      {
        return hideAnnotationPlaneText ?? (hideAnnotationPlaneText = Application.Current.TryFindResource("HideAnnotationPlane").ToString());
      }
    }

    private static string ShowAnnotationText
    {
      get
      {
        return showAnnotationText ?? (showAnnotationText = Application.Current.TryFindResource("ShowAnnotation").ToString());
      }
    }

    private static string ShowAnnotationPlaneText
    {
      get
      {
        return showAnnotationPlaneText ?? (showAnnotationPlaneText = Application.Current.TryFindResource("ShowAnnotationPlane").ToString());
      }
    }
    private bool _isSecondarilyHighlighted = false;

    private readonly BindableCollection<AnnotationItemViewModel> _children;

    /// <summary>
    /// Clears every cached string, so the next read of each text property looks up the application
    /// resources again.
    /// </summary>
    public static void ResetTranslations()
    {
      collapseText = null;
      expandText = null;
      hideAnnotationText = null;
      hideAnnotationPlaneText = null;
      showAnnotationText = null;
      showAnnotationPlaneText = null;
    }

    /// <summary>
    /// Model for backing this instance.
    /// </summary>
    public AnnotationItemModel AnnotationItemModel
    {
      get { return _annotationItemModel; }
    }

    public string CollapseExpandText
    {
      get { return IsExpanded ? CollapseText : ExpandText; }
    }

    /// <summary>
    /// A null (partial) check state is not equal to false, so it gets the hide text. For example, a
    /// fully checked or partial plane gets HideAnnotationPlaneText, and an unchecked plane gets
    /// ShowAnnotationPlaneText.
    /// </summary>
    public string ToggleAnnotationCheckText
    {
      get
      {
        if (IsChecked == false)
        {
          if (AnnotationItemModel is PlaneItemModel)
            return ShowAnnotationPlaneText;
          return ShowAnnotationText;
        }

        if (AnnotationItemModel is PlaneItemModel)
          return HideAnnotationPlaneText;
        return HideAnnotationText;
      }
    }
    public BindableCollection<AnnotationItemViewModel> Children
    {
      get { return _children; }
    }
    /// <summary>
    /// A display name for this instance.
    /// </summary>
    public string Name
    {
      get { return AnnotationItemModel.Name; }
    }

    /// <summary>
    /// Fetch an associated image from the model.
    /// </summary>
    public ImageSource Image
    {
      get { return AnnotationItemModel.Image; }
    }

    /// <summary>
    /// If this item has a known associated image property, this returns true.
    /// </summary>
    public bool HasImage
    {
      get { return Image != null; }
    }

    public bool IsSelected
    {
      get { return AnnotationItemModel.IsSelected; }
      set
      {
        if (AnnotationItemModel.IsSelected != value)
        {
          AnnotationItemModel.IsSelected = value;
          // Sets a static flag on the common browser view model instead of redrawing directly. It
          // is set only when the selection actually changes.
          BrowserCommonViewModel.ViewsNeedUpdate = true;
          NotifyOfPropertyChange(() => IsSelected);
        }
      }
    }

    public bool CanBeSelected
    {
      get { return true; }
    }

    public bool IsHighlighted
    {
      // A highlight is reported only while the item is checked; a null check state counts as
      // unchecked.
      get { return AnnotationItemModel.IsHighlighted && AnnotationItemModel.IsChecked.GetValueOrDefault(); }
    }

    public bool IsSecondarilyHighlighted
    {
      get { return _isSecondarilyHighlighted; }
      set
      {
        if (_isSecondarilyHighlighted != value)
        {
          _isSecondarilyHighlighted = value;
          NotifyOfPropertyChange(() => IsSecondarilyHighlighted);
        }
      }
    }

    public void ClearSecondaryHighlight()
    {
      IsSecondarilyHighlighted = false;
    }

    /// <summary>
    /// Depends on the browser's current selection, not on this node. It is true when any selected
    /// item that is not a plane has children.
    /// </summary>
    public bool IsCollapseExpandVisible
    {
      get
      {
        foreach (AnnotationItemViewModel item in _browserAnnotationsViewModel.SelectionModel.SelectedItems)
        {
          if (item.AnnotationItemModel is PlaneItemModel)
            continue;

          if (item.HasChildren)
            return true;
        }

        return false;
      }
    }

    /// <summary>
    /// The setter writes to the model and redraws the canvas but raises no change notification.
    /// NotifyOfIsCheckedChanged raises it.
    /// </summary>
    public bool? IsChecked
    {
      get { return AnnotationItemModel.IsChecked; }
      set
      {
        if (AnnotationItemModel.IsChecked != value)
        {
          AnnotationItemModel.IsChecked = value;
          _graphicsModel.UpdateCanvas();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this item is expanded.
    /// </summary>
    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        if (_isExpanded == value)
          return;

        _isExpanded = value;
        // CollapseExpandText is derived from IsExpanded, so both are notified.
        NotifyOfPropertyChange(() => CollapseExpandText);
        NotifyOfPropertyChange(() => IsExpanded);
      }
    }

    /// <summary>
    /// Gets the owner of this instance.
    /// </summary>
    public AnnotationItemViewModel Parent
    {
      get { return _parent; }
    }
    /// <summary>
    /// Explicit interface members hand the tree control the same parent and child collection as the
    /// public properties.
    /// </summary>
    ISelectable ISelectable.Parent
    {
      get { return _parent; }
    }
    IList IParent.Children
    {
      get { return Children; }
    }

    public IList SelectingChildren
    {
      get { return Children; }
    }

    public bool HasChildren
    {
      get { return Children != null && Children.Count > 0; }
    }

    /// <summary>
    /// Gets a value indicating whether this item should be expanded.
    /// </summary>
    public bool ShouldExpand
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a value indicating whether this item should collpase.
    /// </summary>
    public bool ShouldCollapse
    {
      get { return true; }
    }

    /// <summary>
    /// ToggleAnnotationCheckText depends on IsChecked, so both bindings refresh together.
    /// </summary>
    protected void NotifyOfIsCheckedChanged()
    {
      NotifyOfPropertyChange(() => IsChecked);
      NotifyOfPropertyChange(() => ToggleAnnotationCheckText);
    }

    protected void NotifyOfIsHighlightedChanged()
    {
      NotifyOfPropertyChange(() => IsHighlighted);
    }

    /// <summary>
    /// Interface entry points that forward to the protected notifiers, so holders of
    /// IAnnotationItemViewModel can trigger them.
    /// </summary>
    void IAnnotationItemViewModel.NotifyOfIsCheckedChanged()
    {
      NotifyOfIsCheckedChanged();
    }

    void IAnnotationItemViewModel.NotifyOfIsHighlightedChanged()
    {
      NotifyOfIsHighlightedChanged();
    }

    /// <summary>
    /// Requests an export of the annotation tree items.
    /// </summary>
    public void Export()
    {
      _events.PublishOnUIThread(new ExportTreeItemsMessage(ExportTreeItemsMessage.GroupType.Annotations));
    }

    /// <summary>
    /// Requests collapsing or expanding the annotation tree.
    /// </summary>
    public void CollapseExpand()
    {
      // The message asks for the opposite of this node's state: an expanded node requests
      // Collapse. Unlike the other commands, it is published asynchronously.
      _events.PublishOnUIThreadAsync(new AnnotationTreeMessage(IsExpanded ? AnnotationTreeMessage.MessageType.Collapse : AnnotationTreeMessage.MessageType.Expand));
    }

    /// <summary>
    /// Toggle annotation at this node in the browser
    /// </summary>
    public void MultiToggleAnnotationChecked()
    {
      // Does not change this node itself. Whoever handles the HideShow message applies the toggle,
      // and then the canvas is redrawn.
      _events.PublishOnUIThread(new AnnotationTreeMessage(AnnotationTreeMessage.MessageType.HideShow));
      _graphicsModel.UpdateCanvas();
    }

    /// <summary>
    /// Toggle annotation at this node in the browser
    /// </summary>
    public void ToggleAnnotationChecked()
    {
      // Flips true to false and false to true. A partial (null) node stays null, so toggling it
      // changes nothing. No property change is raised here.
      AnnotationItemModel.IsChecked = AnnotationItemModel.IsChecked.HasValue ? !AnnotationItemModel.IsChecked : null;
      _graphicsModel.UpdateCanvas();
    }

    /// <summary>
    /// View items publish a message carrying the item cast to ViewItemModel. PMI items focus the
    /// current graphics view. Other types, or a missing assembly item, do nothing.
    /// </summary>
    public void Focus()
    {
      if (AnnotationItemModel.AssemblyItemModel != null)
      {
        // This triggers viewModel message to launch a new CAD view
        if (AnnotationItemModel.AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.View)
        {
          _events.PublishOnUIThread(new CADViewMessage(AnnotationItemModel.AssemblyItemModel as ViewItemModel));
        }
        else if (AnnotationItemModel.AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.PMI)
        {
          // Modifies the current view
          _graphicsModel.Focus(AnnotationItemModel);
        }
      }
    }

    protected object GetSortingValue(string propertyName)
    {
      // Uses reflection on the runtime type, so propertyName must name a public instance property,
      // for example "Name".
      return GetType().GetProperty(propertyName).GetValue(this, null);
    }

    object ITreeSort.GetSortingValue(string propName) => GetSortingValue(propName);

    public void AddChildItem(AnnotationItemModel annotationItemModel)
    {
      // The child shares this node's aggregator, graphics model and browser, and takes this node
      // as its parent. Its constructor builds its own children in turn.
      _children.Add(new AnnotationItemViewModel(_events, _graphicsModel, annotationItemModel, _browserAnnotationsViewModel, this));
    }

    public void RemoveChildItem(AnnotationItemModel annotationItemModel)
    {
      // Finds the view model through the back-reference that the constructor stores on the model.
      _children.Remove((AnnotationItemViewModel)annotationItemModel.AnnotationItemViewModel);
    }

    /// <summary>
    /// Refreshes the displayed name of this item and its children.
    /// The annotation item model manages its relevant part of the name.
    /// </summary>
    public void UpdateName()
    {
      // PMI items do not raise a Name change for themselves, but their children are still
      // refreshed recursively.
      if (!(AnnotationItemModel is SpinFire.Graphics.Models.Annotations.PMIItemModel))
      {
        NotifyOfPropertyChange(() => Name);
      }

      Children?.Apply(a => a.UpdateName());
    }

    /// <summary>
    /// Derives a three-state check from the children. If any child is null, the result is null.
    /// With three children, three checked gives true, none gives false, and one gives null. With no
    /// children, 0 equals Count, so the result is true.
    /// </summary>
    public void UpdateIsChecked()
    {
      bool? isChecked;
      if (Children.Any(a => a.IsChecked == null))
      {
        isChecked = null;
      }
      else
      {
        int checked_count = Children.Count(a => a.IsChecked.GetValueOrDefault());

        if (checked_count == Children.Count)
          isChecked = true;
        else if (checked_count == 0)
          isChecked = false;
        else
          isChecked = null;
      }

      // Writes and notifies only on a real change. The canvas is not redrawn and the parent is not
      // recomputed here.
      if (AnnotationItemModel.IsChecked != isChecked)
      {
        AnnotationItemModel.IsChecked = isChecked;
        NotifyOfPropertyChange(() => IsChecked);
      }
    }

    /// <summary>
    /// The order matters. The check state is seeded from assembly visibility, then children are
    /// built so UpdateIsChecked can see them. The back-reference on the model is set last.
    /// </summary>
    public AnnotationItemViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, AnnotationItemModel annotationItemModel, Browser3DAnnotationsViewModel browser3DAnnotationsViewModel, AnnotationItemViewModel parent = null)
    {
      _events = events;
      _graphicsModel = graphics3DModel;
      _browserAnnotationsViewModel = browser3DAnnotationsViewModel;
      _annotationItemModel = annotationItemModel;

      // Nodes tied to an assembly item take its Visible flag as their check state.
      if (annotationItemModel.AssemblyItemModel != null)
      {
        AnnotationItemModel.IsChecked = annotationItemModel.AssemblyItemModel.Visible;
      }

      _children = new BindableCollection<AnnotationItemViewModel>();

      if (AnnotationItemModel.AnnotationBranchItemModel != null)
      {
        foreach (AnnotationItemModel child_item in AnnotationItemModel.AnnotationBranchItemModel.Children)
        {
          AddChildItem(child_item);
        }
      }

      // Nodes without an assembly item derive their check state from the children just built.
      if (annotationItemModel.AssemblyItemModel == null)
        UpdateIsChecked();

      _parent = parent;

      // Planes start collapsed and all other nodes start expanded. Setting the field directly
      // raises no notification during construction.
      _isExpanded = AnnotationItemModel is not PlaneItemModel;

      AnnotationItemModel.AnnotationItemViewModel = this;
    }
  }
}
