/*
 * Models one node of an annotation tree and keeps its check, selection and highlight state in step
 * with an optional assembly item and an optional view model. The constructor seeds the node's
 * tri-state check flag from the assembly item's visibility or from the parent. Checking runs
 * through a tree helper whose per-item callback writes the flag, shows or hides PMI and View
 * items, and notifies the view model. Selection drives highlighting through SetIsHighlighted.
 * GetAnnotationContent finds the item's PMI by id and renders its Exchange entity as label-value
 * text lines, with the labels taken from application resources.
 */
using HPS;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Physics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Annotations
{
  /// <summary>
  /// An annotation node that is both a tree leaf and the base of AnnotationBranchItemModel. The
  /// constructor's as-cast and the passing of a branch where an AnnotationItemModel parameter is
  /// expected both rely on that inheritance. Parent links always point to a branch. A node becomes
  /// a branch only by being built as the derived type, never by gaining children at run time.
  /// </summary>
  public class AnnotationItemModel : IComponentItem, ITreeItem<AnnotationBranchItemModel>, ITreeItem<ITreeBranchItem<AnnotationItemModel>>, IDisposable
  {
    #region Fields

    /// <summary>
    /// The node's tri-state checked flag. The constructor creates it with a selector that returns
    /// each node's own flag. BusinessLogic reads its Value and its true and false child counters.
    /// Dispose releases it and sets the field to null, so any member that reads it must be called
    /// before disposal.
    /// </summary>
    private NullableTreeFlag<AnnotationItemModel> _isChecked;

    /// <summary>
    /// The selection state. While it is true, SetIsHighlighted refuses to clear the highlight, so a
    /// selected node stays highlighted until it is deselected.
    /// </summary>
    private bool _isSelected;

    /// <summary>
    /// The highlight state. It is changed only through SetIsHighlighted. A child reads its parent's
    /// value directly when deciding whether its own selection may drive its highlight.
    /// </summary>
    private bool _isHighlighted;

    /// <summary>
    /// Checks if object has been disposed.
    /// </summary>
    protected bool _disposed = false;

    /// <summary>
    /// Holds this same instance when the object is an AnnotationBranchItemModel, and null for a
    /// plain leaf. Callers can therefore test for a branch without casting.
    /// </summary>
    private readonly AnnotationBranchItemModel _annotationBranchItemModel;

    /// <summary>
    /// The backing store for Image. The base class never reads or sets it; it only stores what
    /// callers assign.
    /// </summary>
    private ImageSource _image;

    /// <summary>
    /// The assembly item this annotation stands for, or null for a pure grouping node. It decides
    /// the node's Name, its Component, whether checking changes visibility, and whether
    /// GetAnnotationContent returns anything.
    /// </summary>
    private readonly AssemblyItemModel _associatedAssemblyItemModel;

    /// <summary>
    /// The branch that contains this node, or null at the root. It is fixed at construction and
    /// used to inherit the initial checked value and to gate highlighting on selection.
    /// </summary>
    private readonly AnnotationBranchItemModel _parent;

    /// <summary>
    /// The view model to notify after highlight or check changes. While it is null, those changes
    /// happen without any notification.
    /// </summary>
    private IAnnotationItemViewModel _annotationItemViewModel;

    #endregion

    #region Properties

    #region ITreeItem

    /// <inheritdoc />
    ITreeBranchItem<AnnotationItemModel> ITreeItem<ITreeBranchItem<AnnotationItemModel>>.Parent => Parent;

    /// <summary>
    /// Annotation branch associated with this annotation.<br/>
    /// If this property returns a non-<see langword="null"/> value, it means that 
    /// this annotation has children.
    /// </summary>
    public AnnotationBranchItemModel AnnotationBranchItemModel => _annotationBranchItemModel;

    /// <summary>
    /// The name of the annotation.
    /// </summary>
    public virtual string Name => AssemblyItemModel?.Name;

    /// <summary>
    /// The icon to show alongside <see cref="Name"/>.
    /// </summary>
    public virtual ImageSource Image
    {
      get { return _image; }
      set { _image = value; }
    }

    /// <summary>
    /// Component associated with this item.
    /// </summary>
    public Component Component => AssemblyItemModel?.Component;

    /// <summary>
    /// Associated assembly item, if any.
    /// </summary>
    public AssemblyItemModel AssemblyItemModel => _associatedAssemblyItemModel;

    #region ISelectable

    /// <summary>
    /// Represents if this annotation is selected or not.
    /// </summary>
    /// <remarks>
    /// Changing this value also updates <see cref="IsHighlighted"/> only if:
    /// <list type="bullet">
    /// <item><description>This annotation doesn't have a <see cref="Parent"/>, or</description></item>
    /// <item><description><see cref="Parent"/> is not <see cref="IsHighlighted"/>.</description></item>
    /// </list>
    /// </remarks>
    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      set
      {
        // Assigning the current value again does nothing, so repeated bindings cause no highlight
        // churn and no notifications.
        if (_isSelected != value)
        {
          // The field is written before SetIsHighlighted runs. SetIsHighlighted refuses to clear
          // the highlight while _isSelected is true, so on deselection the false value must
          // already be stored, or the highlight would stay on.
          _isSelected = value;
          // When the parent is highlighted, the child's highlight is left as it is. This lets a
          // highlighted branch keep control of its children's highlight while their selection
          // flips.
          if (Parent == null || !Parent._isHighlighted)
          {
            SetIsHighlighted(value);
          }
        }
      }
    }

    /// <summary>
    /// Read-only on purpose. Writes go through SetIsHighlighted, which also restyles the node and
    /// notifies the view model.
    /// </summary>
    public bool IsHighlighted => _isHighlighted;

    #endregion // ISelectable

    #region ISelectable Multiple

    /// <summary>
    /// The getter exposes the tri-state flag, which can read as indeterminate when children differ.
    /// Writes accept only a definite state.
    /// </summary>
    public bool? IsChecked
    {
      get
      {
        return _isChecked.Value;
      }
      set
      {
        // A null assignment counts as false. For example, setting null on a checked node unchecks
        // it, just as false would, and never stores an indeterminate value directly.
        BusinessLogic(value ?? false);
      }
    }

    #endregion // ISelectable

    #endregion // ITreeItem

    /// <summary>
    /// Explicit reference to the parent of this item.
    /// </summary>
    /// <remarks>
    /// Copied from <see cref="ITreeItem{T}.Parent"/>.
    /// </remarks>
    public AnnotationBranchItemModel Parent => _parent;

    /// <summary>
    /// The view model is attached after construction, and BusinessLogic and SetIsHighlighted reach
    /// it through this property. Their notifications are skipped while it is null.
    /// </summary>
    public IAnnotationItemViewModel AnnotationItemViewModel
    {
      get { return _annotationItemViewModel; }
      set { _annotationItemViewModel = value; }
    }

    #endregion // Properties

    /// <inheritdoc />
    public bool ExcludeFromTreeUtilitiesProcessing => false;

    /// <inheritdoc />
    public virtual int ProcessingItemsCounter => 0;

    #region Constructors 

    /// <summary>
    /// The parent is null for a root node. The assembly item defaults to null for nodes that only
    /// group other annotations.
    /// </summary>
    public AnnotationItemModel(AnnotationBranchItemModel parent, AssemblyItemModel assemblyItemModel = null)
    {
      // The as-cast yields this same object for a branch and null for a leaf, and it is stored
      // once so the AnnotationBranchItemModel property needs no cast.
      _annotationBranchItemModel = this as AnnotationBranchItemModel; // This can be null
      _parent = parent;

      // The assembly item must be stored before SetNullableTreeFlag runs, because that method
      // reads AssemblyItemModel to pick the initial checked value.
      _associatedAssemblyItemModel = assemblyItemModel;

      // Runs last, after the parent and the assembly item are both set. The flag's starting value
      // depends on both of them.
      SetNullableTreeFlag(_parent);
    }

    #endregion // Constructors 

    #region Destructor

    /// <summary>
    /// The finalizer passes false, so Dispose only marks the object disposed and does not touch the
    /// flag object, which may already have been finalized.
    /// </summary>
    ~AnnotationItemModel()
    {
      Dispose(false);
    }

    #endregion // Destructor

    #region Methods

    /// <summary>
    /// Searches for an <see cref="AnnotationBranchItemModel"/> with children, moving up the annotation tree.
    /// </summary>
    public static AnnotationBranchItemModel FindAnnotationParentWithChildren(AnnotationBranchItemModel parent)
    {
      // Walks up one parent per pass and stops at the first branch whose child count is not zero.
      // For example, if a leaf's parent is empty and its grandparent holds two children, passing
      // the parent returns the grandparent. If no ancestor up to the root has children, it returns
      // null. The argument itself must not be null.
      while (true)
      {
        if (parent.Children.Count != 0)
        {
          return parent;
        }

        // At the root with no children anywhere on the way up, the search ends with null instead
        // of looping.
        if (parent.Parent == null)
        {
          return null;
        }

        parent = parent.Parent;
      }
    }

    #region ISeletable

    /// <summary>
    /// Applies a definite checked value from this node through the shared tree helper. The setter
    /// lambda below is what runs on every node the helper updates.
    /// </summary>
    private void BusinessLogic(bool value)
    {
      // If the flag already holds the requested value, nothing is passed to the helper, so no
      // callbacks or notifications fire.
      if (_isChecked.Value == value)
      {
        return;
      }

      // The arguments are, in order, a getter for a node's flag, the setter callback, two unused
      // slots, getters for the counts of checked and unchecked children, the starting node, and
      // the new value.
      TreeListViewUtilities<AnnotationItemModel>.ChangeNullableBoolean(
        a => a._isChecked.Value,
        (a, b) =>
        {
          // The setter compares again for each node. Nodes that already hold the value are
          // skipped, so their visibility and notifications stay untouched.
          if (a._isChecked.Value != b)
          {
            a._isChecked.Value = b;
            // Only nodes backed by an assembly item can change anything in the 3D scene. Pure
            // grouping nodes update just their flag and view model.
            if (a.AssemblyItemModel != null)
            {
              // Visibility follows the check state only for PMI and View assembly items. Assembly
              // items of other types keep their visibility when their annotation is checked or
              // unchecked.
              if (a.AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.PMI ||
                  a.AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.View)
              {
                // Visibility is taken from the flag after it is written, so the scene matches the
                // new check state.
                a.AssemblyItemModel.IsVisible = a._isChecked.Value;
                // Restyling comes after the visibility change, so an override can style the item
                // in its new visible or hidden state.
                a.UpdateHighlightStyle();
              }
            }

            // Notifications go out only after the flag and visibility are final, so handlers read
            // the updated state.
            if (a.AnnotationItemViewModel != null)
            {
              // A highlighted node also raises a highlight notification, because its visibility
              // just changed and the view may need to redraw the highlight.
              if (a._isHighlighted)
              {
                a.AnnotationItemViewModel.NotifyOfIsHighlightedChanged();
              }
              // The check notification is raised on every changed node that has a view model,
              // whether or not it is highlighted.
              a.AnnotationItemViewModel.NotifyOfIsCheckedChanged();
            }
          }
        },
        null,
        null,
        a => a._isChecked.TrueChildrenCounter,
        a => a._isChecked.FalseChildrenCounter,
        this,
        value);
    }

    #endregion // ISelectable

    #region Dispose Members

    /// <summary> 
    /// Releases resources back to the system. 
    /// </summary> 
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary> 
    /// Releases resources back to the system. 
    /// </summary> 
    protected virtual void Dispose(bool disposing)
    {
      // A second Dispose call, or the finalizer after an explicit Dispose, returns here and does
      // nothing.
      if (_disposed)
      {
        return;
      }

      // The flag is released only on the explicit path. The null check keeps this step from
      // running on a flag that is already gone.
      if (disposing && _isChecked != null)
      {
        _isChecked.Dispose();
        _isChecked = null;
      }
      // Marked disposed on both paths, so the finalizer after an explicit Dispose and any repeated
      // call fall through the early return.
      _disposed = true;
    }

    #endregion // Dispose Members

    /// <summary>
    /// Sets the value for <see cref="IsHighlighted"/> without changing the value of <see cref="IsSelected"/>.
    /// </summary>
    /// <remarks>
    /// This method will not update <see cref="IsHighlighted"/> if:<br/>
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// The new value is the same as the existing one, or
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// The new value is <see langword="false"/> and <see cref="IsSelected"/> is
    /// <see langword="true"/>
    /// </description>
    /// </item>
    /// </list>
    /// </remarks>
    protected internal virtual void SetIsHighlighted(bool value)
    {
      // Refuses two cases: a value equal to the current one, and clearing the highlight while the
      // node is selected. For example, SetIsHighlighted(false) on a selected node changes nothing.
      if (_isHighlighted == value || (!value && _isSelected))
      {
        return;
      }

      // The field is set before UpdateHighlightStyle runs, because overrides read IsHighlighted to
      // choose the style.
      _isHighlighted = value;
      UpdateHighlightStyle();

      // The notification is sent after restyling, so views that respond see the final style.
      AnnotationItemViewModel?.NotifyOfIsHighlightedChanged();
    }

    #region Helpers

    /// <summary>
    /// Builds the check flag and picks its starting value. It takes the parent as an
    /// AnnotationItemModel, which works because every branch derives from this class.
    /// </summary>
    private void SetNullableTreeFlag(AnnotationItemModel parent)
    {
      // The selector passed here returns each node's own _isChecked, which lets the flag object
      // reach the flags of related nodes by that selector.
      _isChecked = new NullableTreeFlag<AnnotationItemModel>(
        this,
        a => a._isChecked);

      // Three cases. With an assembly item, the flag copies its visibility. Without one, a root
      // starts checked, and any other node starts with the parent's current value. For example, a
      // grouping node under an unchecked parent starts unchecked.
      _isChecked.Value =
       AssemblyItemModel == null ?
        (parent == null ? true : parent._isChecked.Value) :
        AssemblyItemModel.IsVisible;
    }

    #endregion // Helpers

    /// <summary>
    /// Updates the highlight style of this annotation.
    /// </summary>
    public virtual void UpdateHighlightStyle()
    {
    }

    /// <summary>
    /// Attempts to find the annotation item associated with the given component.
    /// </summary>
    /// <param name="component">The component to look for.</param>
    /// <returns>The equivalent annotation item, if any, otherwise, <c>null</c>.</returns>
    public virtual AnnotationItemModel FindAnnotationByComponent(Component component)
    {
      // The base version finds nothing and returns null. Overrides provide the actual search.
      return null;
    }

    /// <summary>
    /// Retrieves the PMI content to be used in the annotation.
    /// </summary>
    /// <returns>The PMI content, if applicable.</returns>
    public string GetAnnotationContent()
    {
      // Grouping nodes have no PMI, so the method returns null rather than an empty string.
      if (AssemblyItemModel == null)
      {
        return null;
      }

      Assembly.PMIItemModel pmiItemModel;

      // The PMI is looked up by the assembly item's Id in the CAD model's dictionary. An unknown
      // Id returns null before any Exchange access is made.
      if (!AssemblyItemModel.CADModelItemModel.OriginalPMIItemModelsById.TryGetValue(AssemblyItemModel.Id, out pmiItemModel))
      {
        return null;
      }

      // The PMI's component is wrapped as an Exchange component, so both its component type and
      // its Exchange entity can be read.
      HPS.Exchange.Component exchangeComponent = new HPS.Exchange.Component(pmiItemModel.Component);
      StringBuilder annotation = new StringBuilder();

      // Each extractor below writes a failure message into errorMessage, and that message is then
      // ignored. On failure a case appends nothing and the method returns an empty string.
      string errorMessage = null;
      // The component type selects one extractor and one layout. The default case appends nothing,
      // which also produces an empty string.
      var componentType = exchangeComponent.GetComponentType();
      switch (componentType)
      {
        case HPS.Component.ComponentType.ExchangePMI:
          AnnotationEntity.AnnotationEntitySimple annotationEntitySimple = default;
          // Extracts the group, subgroup, text and attributes of a general annotation. The output
          // is a Type line, then a Subtype line, then optional text and attribute blocks.
          if (AnnotationEntity.GetAnnotationEntitySimple(exchangeComponent.GetExchangeEntity(), ref annotationEntitySimple, ref errorMessage))
          {
            // These two labels are converted with ToString, so the Type and Subtype resource keys
            // must exist. The per-case labels are used only as format arguments, and a missing one
            // formats as an empty value.
            var annotationEntityDisplayName = Application.Current.TryFindResource("Type")
              .ToString();
            var annotationEntitySimpleDisplayName = Application.Current.TryFindResource("Subtype")
              .ToString();
            // Each group adds a Type line. Groups with subgroups then add a Subtype line, but only
            // when the subgroup matches one listed under that group. Unlisted subgroups add no
            // Subtype line.
            switch (annotationEntitySimple.Group)
            {
              case AnnotationEntity.Group.Arrow:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Arrow")));
                break;
              case AnnotationEntity.Group.CircleCenter:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("CircleCenter")));
                break;
              case AnnotationEntity.Group.Datum:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Datum")));
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.DatumIdent:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Ident")));
                    break;
                  case AnnotationEntity.SubGroup.DatumTarget:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Target")));
                    break;
                  case AnnotationEntity.SubGroup.DatumMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                }
                break;
              case AnnotationEntity.Group.Dimension:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Dimension")));
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.DimensionAngle:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Angle")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionChamfer:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Chamfer")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDiameter:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Diameter")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDiameterCone:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DiameterCone")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDiameterCylinder:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DiameterCylinder")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDiameterEdge:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DiameterEdge")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDiameterTangent:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DiameterTangent")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDistance:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Distance")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDistanceCumulate:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DistanceCumulate")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionDistanceOffset:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("DistanceOffset")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionLength:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Length")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionLengthCircular:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("LengthCircular")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionLengthCurvilinear:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("LengthCurvilinear")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionOrdinate:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Ordinate")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionRadius:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Radius")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionRadiusCylinder:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("RadiusCylinder")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionRadiusEdge:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("RadiusEdge")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionRadiusTangent:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("RadiusTangent")));
                    break;
                  case AnnotationEntity.SubGroup.DimensionSlope:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Slope")));
                    break;
                }
                break;
              case AnnotationEntity.Group.FCF:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("GDT")));
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.FeatureControlFrame:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("FeatureControlFrame")));
                    break;
                  case AnnotationEntity.SubGroup.FeatureControlFrameMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                }
                break;
              case AnnotationEntity.Group.GDT:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("OtherGeometricTolerances")));
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.OtherMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                  case AnnotationEntity.SubGroup.OtherGeometricReference:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("OtherGeometricReference")));
                    break;
                  case AnnotationEntity.SubGroup.OtherSymbolCustom:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("CustomSymbol")));
                    break;
                  case AnnotationEntity.SubGroup.OtherSymbolUser:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("UserSymbol")));
                    break;
                  case AnnotationEntity.SubGroup.OtherSymbolUtility:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("UtilitySymbol")));
                    break;
                }
                break;
              case AnnotationEntity.Group.Roughness:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Roughness")));
                break;
              case AnnotationEntity.Group.Table:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Table")));
                break;
              case AnnotationEntity.Group.Text:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Text")));
                break;
              case AnnotationEntity.Group.Unknown:
                annotation.AppendLine(string.Format("{0}: {1}", annotationEntityDisplayName, Application.Current.TryFindResource("Unknown")));
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.Unknown:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Unknown")));
                    break;
                  case AnnotationEntity.SubGroup.UnknownMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                }
                break;
              case AnnotationEntity.Group.Weld:
                // For the Weld group, no Type line is written. The output starts directly with the
                // Subtype line for a listed weld subgroup.
                switch (annotationEntitySimple.SubGroup)
                {
                  case AnnotationEntity.SubGroup.WeldMaxValue:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("MaxValue")));
                    break;
                  case AnnotationEntity.SubGroup.WeldLine:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Line")));
                    break;
                  case AnnotationEntity.SubGroup.WeldSpot:
                    annotation.AppendLine(string.Format("{0}: {1}", annotationEntitySimpleDisplayName, Application.Current.TryFindResource("Spot")));
                    break;
                }
                break;
            }

            // The header is written only when there is at least one text line. Each text value
            // then goes on its own line, in list order.
            if (annotationEntitySimple.Text.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("Text")));
              foreach (var textValue in annotationEntitySimple.Text)
              {
                annotation.AppendLine(textValue);
              }
            }

            // Attributes are written one per line as key, colon, value, in the order the
            // collection enumerates them.
            if (annotationEntitySimple.Attributes.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("ImportAttributesDisplayName")));
              foreach (var attribute in annotationEntitySimple.Attributes)
              {
                annotation.AppendLine(attribute.Key + ": " + attribute.Value);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIText:
          AnnotationEntityColumn.Data annotationEntityColumn = default;
          // For PMI text components, note lines and file links are written as two optional blocks.
          // Each block has a header and one line per entry, and an empty list writes nothing.
          if (AnnotationEntityColumn.GetAnnotationEntityColumn(exchangeComponent.GetExchangeEntity(), ref annotationEntityColumn, ref errorMessage))
          {
            if (annotationEntityColumn.NoteLines.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("NoteLines")));
              foreach (var noteLine in annotationEntityColumn.NoteLines)
              {
                annotation.AppendLine(noteLine);
              }
            }

            if (annotationEntityColumn.FileLinks.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("FileLinks")));
              foreach (var link in annotationEntityColumn.FileLinks)
              {
                annotation.AppendLine(link);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIRichText:
          AnnotationEntityLeader.Data annotationEntityLeader = default;
          // For rich-text PMI, the output is a Text header followed by the whole annotation text
          // as a single appended string.
          if (AnnotationEntityLeader.GetAnnotationEntityLeader(exchangeComponent.GetExchangeEntity(), ref annotationEntityLeader, ref errorMessage))
          {
            annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("Text")));
            annotation.AppendLine(annotationEntityLeader.AnnotationText);
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIBalloon:
          AnnotationEntityJunction.Data annotationEntityJunction = default;
          // For balloons, the up and down texts are written only when they are not blank, followed
          // by the optional file link block.
          if (AnnotationEntityJunction.GetAnnotationEntityJunction(exchangeComponent.GetExchangeEntity(), ref annotationEntityJunction, ref errorMessage))
          {
            if (!string.IsNullOrWhiteSpace(annotationEntityJunction.UpText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("UpText"), annotationEntityJunction.UpText));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntityJunction.DownText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("DownText"), annotationEntityJunction.DownText));
            }

            if (annotationEntityJunction.FileLinks.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("FileLinks")));
              foreach (var link in annotationEntityJunction.FileLinks)
              {
                annotation.AppendLine(link);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIDimension:
          AnnotationEntitySimpleDimension.Data annotationEntitySimpleDimension = default;
          // For dimension PMI, the output is the dimension type, the main value data, optional
          // dual value data, the value itself, two symbols, an optional prefix and suffix, and the
          // chamfer's second value for chamfers only.
          if (AnnotationEntitySimpleDimension.GetAnnotationEntitySimpleDimension(exchangeComponent.GetExchangeEntity(), ref annotationEntitySimpleDimension, ref errorMessage))
          {
            var dimensionType = Application.Current.TryFindResource("DimensionType")
              .ToString();
            switch (annotationEntitySimpleDimension.DimensionType)
            {
              case AnnotationEntitySimpleDimension.Type.Distance:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Distance")));
                break;
              case AnnotationEntitySimpleDimension.Type.DistanceOffset:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("DistanceOffset")));
                break;
              case AnnotationEntitySimpleDimension.Type.Length:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Length")));
                break;
              case AnnotationEntitySimpleDimension.Type.LengthCurvilinear:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("LengthCurvilinear")));
                break;
              case AnnotationEntitySimpleDimension.Type.Angle:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Angle")));
                break;
              case AnnotationEntitySimpleDimension.Type.Radius:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Radius")));
                break;
              case AnnotationEntitySimpleDimension.Type.RadiusTangent:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("RadiusTangent")));
                break;
              case AnnotationEntitySimpleDimension.Type.RadiusCylinder:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("RadiusCylinder")));
                break;
              case AnnotationEntitySimpleDimension.Type.RadiusEdge:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("RadiusEdge")));
                break;
              case AnnotationEntitySimpleDimension.Type.Diameter:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Diameter")));
                break;
              case AnnotationEntitySimpleDimension.Type.DiameterTangent:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("DiameterTangent")));
                break;
              case AnnotationEntitySimpleDimension.Type.DiameterCylinder:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("DiameterCylinder")));
                break;
              case AnnotationEntitySimpleDimension.Type.DiameterEdge:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("DiameterEdge")));
                break;
              case AnnotationEntitySimpleDimension.Type.DiameterCone:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("DiameterCone")));
                break;
              case AnnotationEntitySimpleDimension.Type.Chamfer:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Chamfer")));
                break;
              case AnnotationEntitySimpleDimension.Type.Slope:
                annotation.AppendLine(string.Format("{0}: {1}", dimensionType, Application.Current.TryFindResource("Slope")));
                break;
            }

            // The main value data is always written, and this resource label is converted with
            // ToString, so the MainDimensionValueData key must exist.
            annotation.AppendLine(Application.Current.TryFindResource("MainDimensionValueData").ToString());
            AppendDimensionValueData(annotationEntitySimpleDimension.MainDimensionValue, ref annotation);

            // The dual block, with its header, display type and value data, is written only when a
            // secondary value exists. Otherwise the output moves straight on to the Value line.
            if (annotationEntitySimpleDimension.SecondaryDimensionValue.HasValue)
            {
              annotation.AppendLine(Application.Current.TryFindResource("DualDimensionValueData").ToString());
              var dualDisplayType = Application.Current.TryFindResource("DualDisplayType").ToString();
              switch (annotationEntitySimpleDimension.DualDimensionType)
              {
                case AnnotationEntitySimpleDimension.DualType.None:
                  annotation.AppendLine(string.Format("{0}: {1}", dualDisplayType, Application.Current.TryFindResource("None")));
                  break;
                case AnnotationEntitySimpleDimension.DualType.Below:
                  annotation.AppendLine(string.Format("{0}: {1}", dualDisplayType, Application.Current.TryFindResource("Below")));
                  break;
                case AnnotationEntitySimpleDimension.DualType.Fractional:
                  annotation.AppendLine(string.Format("{0}: {1}", dualDisplayType, Application.Current.TryFindResource("Fractional")));
                  break;
                case AnnotationEntitySimpleDimension.DualType.SideBySide:
                  annotation.AppendLine(string.Format("{0}: {1}", dualDisplayType, Application.Current.TryFindResource("SideBySide")));
                  break;
              }
              AppendDimensionValueData(annotationEntitySimpleDimension.SecondaryDimensionValue.Value, ref annotation);
            }

            // The main value is formatted with its own ToString after the Value label.
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Value"), annotationEntitySimpleDimension.MainValue));
            string symbolDisplay = Application.Current.TryFindResource("Symbol").ToString();
            // Both symbols are always written. A symbol kind missing from AppendSymbol's list
            // leaves only the line out, not the following ones.
            AppendSymbol(annotationEntitySimpleDimension.MainSymbol, symbolDisplay, ref annotation);
            string additionalSymbolDisplay = Application.Current.TryFindResource("AdditionalSymbol").ToString();
            AppendSymbol(annotationEntitySimpleDimension.AdditionalSymbol, additionalSymbolDisplay, ref annotation);
            if (!string.IsNullOrWhiteSpace(annotationEntitySimpleDimension.Prefix))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Prefix"), annotationEntitySimpleDimension.Prefix));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntitySimpleDimension.Suffix))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Suffix"), annotationEntitySimpleDimension.Suffix));
            }
            // ChamferSecondValue is written only for chamfer dimensions. For every other type it
            // is not read at all.
            if (annotationEntitySimpleDimension.DimensionType == AnnotationEntitySimpleDimension.Type.Chamfer)
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ChamferSecondValue"), annotationEntitySimpleDimension.ChamferSecondValue));
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIFastener:
          AnnotationEntity.AnnotationEntityHole annotationEntityHole = default;
          // For fastener PMI, four numbered diameter and depth pairs are always written, then the
          // NumberOfDiameters line under the Type label, then optional note blocks.
          if (AnnotationEntity.GetAnnotationEntityHole(exchangeComponent.GetExchangeEntity(), ref annotationEntityHole, ref errorMessage))
          {
            // The digits 1 to 4 are literal text after each resource label, so a pair reads like a
            // label, a space, the digit, a colon and the value.
            annotation.AppendLine(string.Format("{0} 1: {1}", Application.Current.TryFindResource("Diameter"), annotationEntityHole.FirstDiameter))
              .AppendLine(string.Format("{0} 1: {1}", Application.Current.TryFindResource("Depth"), annotationEntityHole.FirstDepth))
              .AppendLine(string.Format("{0} 2: {1}", Application.Current.TryFindResource("Diameter"), annotationEntityHole.SecondDiameter))
              .AppendLine(string.Format("{0} 2: {1}", Application.Current.TryFindResource("Depth"), annotationEntityHole.SecondDepth))
              .AppendLine(string.Format("{0} 3: {1}", Application.Current.TryFindResource("Diameter"), annotationEntityHole.ThirdDiameter))
              .AppendLine(string.Format("{0} 3: {1}", Application.Current.TryFindResource("Depth"), annotationEntityHole.ThirdDepth))
              .AppendLine(string.Format("{0} 4: {1}", Application.Current.TryFindResource("Diameter"), annotationEntityHole.FourthDiameter))
              .AppendLine(string.Format("{0} 4: {1}", Application.Current.TryFindResource("Depth"), annotationEntityHole.FourthDepth))
              .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Type"), annotationEntityHole.NumberOfDiameters));

            // The note texts and the coordinate entity notes form two independent blocks. Each is
            // written only when its list is not empty.
            if (annotationEntityHole.NoteTexts.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("NoteTexts")));
              foreach (var noteLine in annotationEntityHole.NoteTexts)
              {
                annotation.AppendLine(noteLine);
              }
            }

            if (annotationEntityHole.CoordinateEntitiesNotes.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("CoordinateEntitiesNotes")));
              foreach (var noteLine in annotationEntityHole.CoordinateEntitiesNotes)
              {
                annotation.AppendLine(noteLine);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIGDT:
          AnnotationEntity.AnnotationEntityEnhancedText annotationEntityEnhancedText = default;
          // For GDT PMI, four optional texts are written first, then each frame's feature control
          // frames, then its other geometric tolerances.
          if (AnnotationEntity.GetAnnotationEntityEnhancedText(exchangeComponent.GetExchangeEntity(), ref annotationEntityEnhancedText, ref errorMessage))
          {
            // These checks use IsNullOrEmpty, not the IsNullOrWhiteSpace checks used elsewhere, so
            // text made only of spaces is still written in this case.
            if (!string.IsNullOrEmpty(annotationEntityEnhancedText.BeforeText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BeforeText"), annotationEntityEnhancedText.BeforeText));
            }
            if (!string.IsNullOrEmpty(annotationEntityEnhancedText.AfterText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AfterText"), annotationEntityEnhancedText.AfterText));
            }
            if (!string.IsNullOrEmpty(annotationEntityEnhancedText.AboveText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AboveText"), annotationEntityEnhancedText.AboveText));
            }
            if (!string.IsNullOrEmpty(annotationEntityEnhancedText.BelowText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BelowText"), annotationEntityEnhancedText.BelowText));
            }

            // Frames are walked in order. Within a frame, every feature control frame is written
            // before any other geometric tolerance.
            foreach (var frame in annotationEntityEnhancedText.Frames)
            {
              foreach (var FCF in frame.Tolerances.FeatureControlFrames)
              {
                AppendControlObjectType(FCF.Type, ref annotation);
                annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Value"), FCF.Value));
                AppendTolerances(FCF.PrimaryDatums, "PrimaryReference", ref annotation);
                AppendTolerances(FCF.SecondaryDatums, "SecondaryReference", ref annotation);
                AppendTolerances(FCF.TertiaryDatums, "TertiaryReference", ref annotation);
                // The two modifier groups are written only when the frame enables them. Otherwise
                // a feature control frame ends after its datum references.
                if (FCF.ModifierGroupEnable)
                {
                  AppendToleranceModifierGroup(FCF.MainToleranceModifierGroup, ref annotation);
                  AppendToleranceModifierGroup(FCF.AdditionalToleranceModifierGroup, ref annotation);
                }
              }
              // Other geometric tolerances write a Type line and, only when text exists, a Text
              // header followed by the text lines.
              foreach (var OGTT in frame.Tolerances.OtherGeometricTolerances)
              {
                AppendControlObjectType(OGTT.Type, ref annotation);
                if (OGTT.Text.Count > 0)
                {
                  annotation.AppendLine(string.Format("{0}:", Application.Current.TryFindResource("Text")));
                  foreach (var textLine in OGTT.Text)
                  {
                    annotation.AppendLine(textLine);
                  }
                }
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIRoughness:
          AnnotationEntityNote.Data annotationEntityNote = default;
          // For roughness PMI, optional fields and mode text come first, then the Type, Mode and
          // ContactArea lines in their own brace scopes.
          if (AnnotationEntityNote.GetAnnotationEntityNote(exchangeComponent.GetExchangeEntity(), ref annotationEntityNote, ref errorMessage))
          {
            if (annotationEntityNote.Fields.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}:", Application.Current.TryFindResource("Fields")));
              foreach (var field in annotationEntityNote.Fields)
              {
                annotation.AppendLine(field);
              }
            }

            // The mode text is written only when it has visible characters. It is separate from
            // the Mode value written below.
            if (!string.IsNullOrWhiteSpace(annotationEntityNote.ModeText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ModeText"), annotationEntityNote.ModeText));
            }

            {
              // Type is converted with ToString and must exist as a resource. Values outside the
              // three listed types add no Type line.
              var type = Application.Current.TryFindResource("Type")
                .ToString();
              switch (annotationEntityNote.Type)
              {
                case AnnotationEntityNote.AnnotationType.Basic:
                  annotation.AppendLine(string.Format("{0}: {1}", type, Application.Current.TryFindResource("Basic")));
                  break;
                case AnnotationEntityNote.AnnotationType.MachiningRequired:
                  annotation.AppendLine(string.Format("{0}: {1}", type, Application.Current.TryFindResource("MachiningRequired")));
                  break;
                case AnnotationEntityNote.AnnotationType.MachiningProhibited:
                  annotation.AppendLine(string.Format("{0}: {1}", type, Application.Current.TryFindResource("MachiningProhibited")));
                  break;
              }

              {
                // A mode outside the eight listed ones adds no Mode line, but the contact area
                // line below is still written.
                var mode  = Application.Current.TryFindResource("Mode").ToString();
                switch (annotationEntityNote.Mode)
                {
                  case AnnotationEntityNote.ToleranceMode.None:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("None")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.MultiDirectional:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("MultiDirectional")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.ApproximatelyCircular:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("ApproximatelyCircular")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.ApproximatelyRadial:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("ApproximatelyRadial")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.Particulate:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("Particulate")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.AngularInBothDirections:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("AngularInBothDirections")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.ApproximatelyParallel:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("ApproximatelyParallel")));
                    break;
                  case AnnotationEntityNote.ToleranceMode.ApproximatelyPerpendicular:
                    annotation.AppendLine(string.Format("{0}: {1}", mode, Application.Current.TryFindResource("ApproximatelyPerpendicular")));
                    break;
                }
              }

              {
                // Only the four listed contact areas produce a line, and this ContactArea label
                // must exist as a resource.
                var contact = Application.Current.TryFindResource("ContactArea")
                  .ToString();
                switch (annotationEntityNote.ContactArea)
                {
                  case AnnotationEntityNote.ToleranceContactArea.BasedOnSurfaceTexture:
                    annotation.AppendLine(string.Format("{0}: {1}", contact, Application.Current.TryFindResource("SurfaceTexture")));
                    break;
                  case AnnotationEntityNote.ToleranceContactArea.BasedOnSurfaceTextureAndAllSurfacesAround:
                    annotation.AppendLine(string.Format("{0}: {1}", contact, Application.Current.TryFindResource("SurfaceTextureAndAllSurfacesAround")));
                    break;
                  case AnnotationEntityNote.ToleranceContactArea.BasedOnBasicContact:
                    annotation.AppendLine(string.Format("{0}: {1}", contact, Application.Current.TryFindResource("BasicContact")));
                    break;
                  case AnnotationEntityNote.ToleranceContactArea.BasedOnAllSurfacesAround:
                    annotation.AppendLine(string.Format("{0}: {1}", contact, Application.Current.TryFindResource("AllSurfacesAround")));
                    break;
                }
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMILineWelding:
          AnnotationEntity.AnnotationEntityDimensionArrow annotationEntityDimensionArrow = default;
          // For line-welding PMI, all six arrow-side and other-side values are always written,
          // whatever they hold, followed by the optional coordinate notes block.
          if (AnnotationEntity.GetAnnotationEntityDimensionArrow(exchangeComponent.GetExchangeEntity(), ref annotationEntityDimensionArrow, ref errorMessage))
          {
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ArrowSideValue"), annotationEntityDimensionArrow.ArrowSideValue));
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ArrowSideLongitudinalValue"), annotationEntityDimensionArrow.ArrowSideLongitudinalValue));
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ArrowSideStaggeredValue"), annotationEntityDimensionArrow.ArrowSideStaggeredValue));
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("OtherSideValue"), annotationEntityDimensionArrow.OtherSideValue));
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("OtherSideLongitudinalValue"), annotationEntityDimensionArrow.OtherSideLongitudinalValue));
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("OtherSideStaggeredValue"), annotationEntityDimensionArrow.OtherSideStaggeredValue));
            if (annotationEntityDimensionArrow.CoordinateEntitiesNotes.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("CoordinateEntitiesNotes")));
              foreach (var noteLine in annotationEntityDimensionArrow.CoordinateEntitiesNotes)
              {
                annotation.AppendLine(noteLine);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMISpotWelding:
          AnnotationEntity.AnnotationEntityDimensionCircle annotationEntityDimensionCircle = default;
          // For spot-welding PMI, the diameter is always written, followed by the optional
          // coordinate notes block.
          if (AnnotationEntity.GetAnnotationEntityDimensionCircle(exchangeComponent.GetExchangeEntity(), ref annotationEntityDimensionCircle, ref errorMessage))
          {
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Diameter"), annotationEntityDimensionCircle.Diameter));
            if (annotationEntityDimensionCircle.CoordinateEntitiesNotes.Count > 0)
            {
              annotation.AppendLine(string.Format("{0}: ", Application.Current.TryFindResource("CoordinateEntitiesNotes")));
              foreach (var noteLine in annotationEntityDimensionCircle.CoordinateEntitiesNotes)
              {
                annotation.AppendLine(noteLine);
              }
            }
          }
          break;
        case HPS.Component.ComponentType.ExchangePMIDatum:
          AnnotationEntitySurfaceProfile.Data annotationEntitySurfaceProfile = default;
          // For datum PMI, the upper text is written unconditionally, even when blank. The lower,
          // above, below, before and after texts are written only when they are not blank.
          if (AnnotationEntitySurfaceProfile.GetAnnotationEntitySurfaceProfile(exchangeComponent.GetExchangeEntity(), ref annotationEntitySurfaceProfile, ref errorMessage))
          {
            annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("UpText"), annotationEntitySurfaceProfile.UpperText));
            if (!string.IsNullOrWhiteSpace(annotationEntitySurfaceProfile.LowerText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("DownText"), annotationEntitySurfaceProfile.LowerText));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntitySurfaceProfile.AboveText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AboveText"), annotationEntitySurfaceProfile.AboveText));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntitySurfaceProfile.BelowText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BelowText"), annotationEntitySurfaceProfile.BelowText));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntitySurfaceProfile.BeforeText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BeforeText"), annotationEntitySurfaceProfile.BeforeText));
            }
            if (!string.IsNullOrWhiteSpace(annotationEntitySurfaceProfile.AfterText))
            {
              annotation.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AfterText"), annotationEntitySurfaceProfile.AfterText));
            }
          }
          break;

        default:
          break;
      }

      // Every line was added with AppendLine, so the text ends with a line break. Trimming CR and
      // LF removes it. For example, a single line Type: Text becomes that line with no newline.
      // When nothing was appended, the result is an empty string.
      return annotation.ToString().TrimEnd(new char[]
        {
          '\r',
          '\n'
        });

      // A local function that writes one dimension value block to the shared builder. It is
      // declared after the return statement, which C# allows for local functions.
      void AppendDimensionValueData(
      AnnotationEntitySimpleDimension.ValueData data,
      ref StringBuilder standardDimensionData)
      {
        string dimValueDataText = Application.Current.TryFindResource("Type").ToString();
        // ValueKind is an integer mapped to a resource key: 0 to TrueValue, 1 to FakeNumericValue,
        // 2 to FakeAlphanumericValue, and anything else to Unexpected. Every block therefore
        // starts with exactly one type line.
        switch (data.ValueKind)
        {
          case 0:
            standardDimensionData.AppendLine(string.Format("{0}: {1}", dimValueDataText, Application.Current.TryFindResource("TrueValue")));
            break;
          case 1:
            standardDimensionData.AppendLine(string.Format("{0}: {1}", dimValueDataText, Application.Current.TryFindResource("FakeNumericValue")));
            break;
          case 2:
            standardDimensionData.AppendLine(string.Format("{0}: {1}", dimValueDataText, Application.Current.TryFindResource("FakeAlphanumericValue")));
            break;
          default:
            standardDimensionData.AppendLine(string.Format("{0}: {1}", dimValueDataText, Application.Current.TryFindResource("Unexpected")));
            break;
        }
        // Format, accuracy, tolerance accuracy, fake value and both numerical tolerances are
        // always written. The format line shows Decimal when IsDecimal is true and Fractional
        // otherwise.
        standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Format"), data.IsDecimal ? Application.Current.TryFindResource("Decimal") : Application.Current.TryFindResource("Fractional")))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Accuracy"), data.Accuracy))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ToleranceAccuracy"), data.ToleranceAccuracy))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("FakeValue"), data.FakeValue))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("SuperiorNumericalTolerance"), data.SuperiorNumericalTolerance))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("InferiorNumericalTolerance"), data.InferiorNumericalTolerance));
        // The two alphanumerical tolerances and the four positional texts are each written only
        // when they are not blank. A value with none of them has only the fixed lines.
        if (!string.IsNullOrWhiteSpace(data.SuperiorAlphanumericalTolerance))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("SuperiorAlphanumericalTolerance"), data.SuperiorAlphanumericalTolerance));
        }
        if (!string.IsNullOrWhiteSpace(data.InferiorAlphanumericalTolerance))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("InferiorAlphanumericalTolerance"), data.InferiorAlphanumericalTolerance));
        }
        if (!string.IsNullOrWhiteSpace(data.BeforeText))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BeforeText"), data.BeforeText));
        }
        if (!string.IsNullOrWhiteSpace(data.AfterText))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AfterText"), data.AfterText));
        }
        if (!string.IsNullOrWhiteSpace(data.AboveText))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("AboveText"), data.AboveText));
        }
        if (!string.IsNullOrWhiteSpace(data.BelowText))
        {
          standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("BelowText"), data.BelowText));
        }
        // Option and Delta are always written last, so every block ends with these two lines.
        standardDimensionData.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Option"), data.Option))
          .AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Delta"), data.Delta));
      }

      // Writes a Type line for a tolerance characteristic. Kinds that are not listed fall to the
      // default case and add nothing.
      void AppendControlObjectType(AnnotationEntity.ObjectType objectType, ref StringBuilder builder)
      {
        string wrappedObjectType = Application.Current.TryFindResource("Type")
          .ToString();
        switch (objectType)
        {
          case AnnotationEntity.ObjectType.None:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("None")));
            break;
          case AnnotationEntity.ObjectType.Straightness:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Straightness")));
            break;
          case AnnotationEntity.ObjectType.Flatness:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Flatness")));
            break;
          case AnnotationEntity.ObjectType.Circularity:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Circularity")));
            break;
          case AnnotationEntity.ObjectType.Cylindricity:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Cylindricity")));
            break;
          case AnnotationEntity.ObjectType.LineProfile:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("LineProfile")));
            break;
          case AnnotationEntity.ObjectType.SurfaceProfile:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("SurfaceProfile")));
            break;
          case AnnotationEntity.ObjectType.Angularity:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Angularity")));
            break;
          case AnnotationEntity.ObjectType.Perpendicularity:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Perpendicularity")));
            break;
          case AnnotationEntity.ObjectType.Parallelism:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Parallelism")));
            break;
          case AnnotationEntity.ObjectType.Position:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Position")));
            break;
          case AnnotationEntity.ObjectType.Concentricity:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Concentricity")));
            break;
          case AnnotationEntity.ObjectType.Symmetry:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("Symmetry")));
            break;
          case AnnotationEntity.ObjectType.CircularRunout:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("CircularRunout")));
            break;
          case AnnotationEntity.ObjectType.TotalRunout:
            builder.AppendLine(string.Format("{0}: {1}", wrappedObjectType, Application.Current.TryFindResource("TotalRunout")));
            break;
          // An unlisted object type adds no line, so the Value line that follows in the caller
          // comes directly after the previous content.
          default:
            break;
        }
      }

      // Writes one ModifierType line. It is used for both datum references and modifier groups,
      // and unlisted modifier kinds add nothing.
      void AppendModifierType(AnnotationEntity.ModifierType modifierType, ref StringBuilder builder)
      {
        string wrappedModifierType = Application.Current.TryFindResource("ModifierType")
          .ToString();
        switch (modifierType)
        {
          case AnnotationEntity.ModifierType.None:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("None")));
            break;
          case AnnotationEntity.ModifierType.MaximumMaterial:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("MaximumMaterial")));
            break;
          case AnnotationEntity.ModifierType.LeastMaterial:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("LeastMaterial")));
            break;
          case AnnotationEntity.ModifierType.ProjectedTolerance:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("ProjectedTolerance")));
            break;
          case AnnotationEntity.ModifierType.Free:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("Free")));
            break;
          case AnnotationEntity.ModifierType.RegardlessOfFeatureSize:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("RegardlessOfFeatureSize")));
            break;
          case AnnotationEntity.ModifierType.TangentPlane:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("Tangent")));
            break;
          case AnnotationEntity.ModifierType.StatisticalTolerance:
            builder.AppendLine(string.Format("{0}: {1}", wrappedModifierType, Application.Current.TryFindResource("Statistical")));
            break;
          default:
            break;
        }
      }

      // The label is a resource key, not display text. It is looked up here, so each call site
      // passes a key such as PrimaryReference.
      void AppendTolerances(
            List<AnnotationEntity.Tolerance> tolerances,
            string toleranceLabel,
            ref StringBuilder toleranceDisplay)
      {
        // An empty datum list adds no header, so a feature control frame without secondary datums
        // shows no secondary section.
        if (tolerances.Count > 0)
        {
          toleranceDisplay.AppendLine(string.Format("{0}:", Application.Current.TryFindResource(toleranceLabel)));
          foreach (AnnotationEntity.Tolerance tolerance in tolerances)
          {
            toleranceDisplay.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("Datum"), tolerance.Datum));
            // Each datum line is followed by its material condition modifier line, so the two
            // appear in pairs under the header.
            AppendModifierType(tolerance.MaterialConditionModifierValue, ref toleranceDisplay);
          }
        }
      }

      // Writes one modifier group. Each value with a display form prefers that form and falls back
      // to the numeric value when the display form is null.
      void AppendToleranceModifierGroup(
            AnnotationEntity.ToleranceModifierGroup toleranceModifierGrp,
            ref StringBuilder toleranceModifierGrpBuilder)
      {
        string wrappedModifierGroupValueText = Application.Current.TryFindResource("ValueType")
          .ToString();
        // Only the four listed calculation kinds produce a ValueType line. Any other kind skips
        // straight to the modifier line.
        switch (toleranceModifierGrp.TolerancesAreaOrLengthCalculationValue)
        {
          case AnnotationEntity.AreaOrLengthType.None:
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", wrappedModifierGroupValueText, Application.Current.TryFindResource("None")));
            break;
          case AnnotationEntity.AreaOrLengthType.ToleranceAreaDiameter:
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", wrappedModifierGroupValueText, Application.Current.TryFindResource("Diameter")));
            break;
          case AnnotationEntity.AreaOrLengthType.ToleranceAreaRadius:
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", wrappedModifierGroupValueText, Application.Current.TryFindResource("Radius")));
            break;
          case AnnotationEntity.AreaOrLengthType.ToleranceAreaSpherical:
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", wrappedModifierGroupValueText, Application.Current.TryFindResource("Spherical")));
            break;
        }
        // The modifier line comes second and is written for every group, unless its modifier kind
        // is not listed.
        AppendModifierType(toleranceModifierGrp.MaterialConditionModifierValue, ref toleranceModifierGrpBuilder);
        // A display string that is not null wins. When it is empty nothing is written, and the
        // numeric value is not used as a fallback. For example, an empty display string suppresses
        // the MainTolerance line entirely, while a null one prints MainToleranceValue.
        if (toleranceModifierGrp.MainToleranceDisplay != null)
        {
          if (toleranceModifierGrp.MainToleranceDisplay.Length > 0)
          {
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("MainTolerance"), toleranceModifierGrp.MainToleranceDisplay));
          }
        }
        else
        {
          // This fallback runs only when the display string is null, so the numeric value is shown
          // when no formatted text was supplied.
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("MainTolerance"), toleranceModifierGrp.MainToleranceValue));
        }
        toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("LengthOrAreaFirstValue"), toleranceModifierGrp.TolerancesAreaOrLengthCalculationFirstValue));
        // The second length is optional and written only when present, while the first length
        // value is always written.
        if (toleranceModifierGrp.TolerancesAreaOrLengthCalculationSecondValue.HasValue)
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("SecondLength"), toleranceModifierGrp.TolerancesAreaOrLengthCalculationSecondValue.Value));
        }
        if (toleranceModifierGrp.LengthDisplay != null)
        {
          if (toleranceModifierGrp.LengthDisplay.Length > 0)
          {
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("TolerancePerUnit"), toleranceModifierGrp.LengthDisplay));
          }
        }
        else
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("TolerancePerUnit"), toleranceModifierGrp.LengthValue));
        }
        // The projected-zone and profile-tolerance values follow the same rule: a non-null display
        // string decides the line, and a null one falls back to the numeric value.
        if (toleranceModifierGrp.ModifierValuesZoneDisplay != null)
        {
          if (toleranceModifierGrp.ModifierValuesZoneDisplay.Length > 0)
          {
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ProjectedZone"), toleranceModifierGrp.ModifierValuesZoneDisplay));
          }
        }
        else
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ProjectedZone"), toleranceModifierGrp.ModifierValuesZoneValue));
        }
        // The zone position is written only when it has a value, and is placed right after the
        // projected-zone line.
        if (toleranceModifierGrp.ModifierValuesZoneMaterialConditionLocation.HasValue)
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ProjectedZonePosition"), toleranceModifierGrp.ModifierValuesZoneMaterialConditionLocation.Value));
        }
        if (toleranceModifierGrp.ModifierValuesSecondaryDisplay != null)
        {
          if (toleranceModifierGrp.ModifierValuesSecondaryDisplay.Length > 0)
          {
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ProfileTolerance"), toleranceModifierGrp.ModifierValuesSecondaryDisplay));
          }
        }
        else
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("ProfileTolerance"), toleranceModifierGrp.ModifierValuesSecondaryValue));
        }
        // The maximum bonus uses the same display-first rule, and this line is always the last one
        // written for a modifier group.
        if (toleranceModifierGrp.ModifierValuesMaterialCondition != null)
        {
          if (toleranceModifierGrp.ModifierValuesMaterialCondition.Length > 0)
          {
            toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("MaximumBonus"), toleranceModifierGrp.ModifierValuesMaterialCondition));
          }
        }
        else
        {
          toleranceModifierGrpBuilder.AppendLine(string.Format("{0}: {1}", Application.Current.TryFindResource("MaximumBonus"), toleranceModifierGrp.ModifierValuesMaterialConditionValue));
        }
      }

      // Writes one symbol line under the caller's label. The caller passes a display name here,
      // not a resource key. Unlisted symbol kinds add no line.
      void AppendSymbol(
            AnnotationEntitySimpleDimension.ValueType symbol,
            string groupDisplayName,
            ref StringBuilder stringBuilder)
      {
        // The prefix is built once and concatenated with each resource value. When a resource
        // lookup returns null, the concatenation leaves only the label and the colon.
        string appendedString = groupDisplayName + ": ";
        switch (symbol)
        {
          case AnnotationEntitySimpleDimension.ValueType.Unknown:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Unknown"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.None:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("None"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.ProjectionToleranceZone:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("ProjectionToleranceZone"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.MaxMaterial:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("MaxMaterial"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.LeastMaterial:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("LeastMaterial"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.FreeState:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Freestate"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Ohm:
            // Ohm is written as literal text, not looked up in the resources.
            stringBuilder.AppendLine(appendedString + "Ohm");
            break;
          case AnnotationEntitySimpleDimension.ValueType.Centerline:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Centerline"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Depth:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Depth"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Counterbore:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Counterbore"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Countersunk:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Countersunk"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.CircularRunout:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("CircularRunout"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.SurfaceProfile:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("SurfaceProfile"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.LineProfile:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("LineProfile"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Flatness:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Flatness"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Straight:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Straight"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.TotalRunout:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("TotalRunout"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Symmetry:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Symmetry"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Perpendicular:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Perpendicular"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Parallel:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Parallel"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Cylindric:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Cylindric"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Concentric:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Concentric"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Circular:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Circular"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Angular:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Angular"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Micro:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Micro"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Degree:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Degree"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.PlusMinus:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("PlusMinus"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Position:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Position"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Diameter:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Diameter"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Envelope:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Envelope"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Arrow:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Arrow"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.NoActualSize:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("NoActualSize"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.TangentPlane:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("TangentPlane"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.LowerOrEqual:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("LowerOrEqual"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.GreaterOrEqual:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("GreaterOrEqual"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.ThreadPrefix:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("ThreadPrefix"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Slope:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Slope"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.ConicalTaper:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("ConicalTaper"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.UpTriangle:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("UpTriangle"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Square:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Square"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.ST:
            // ST is also written as literal text, so it reads the same in every resource setup.
            stringBuilder.AppendLine(appendedString + "ST");
            break;
          case AnnotationEntitySimpleDimension.ValueType.SDiameter:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("SDiameter"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Radius:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Radius"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.SRadius:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("SRadius"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.CRadius:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("CRadius"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.Unequally:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("Unequally"));
            break;
          case AnnotationEntitySimpleDimension.ValueType.SetAfter:
            stringBuilder.AppendLine(appendedString + Application.Current.TryFindResource("SetAfter"));
            break;
        }
      }
    }

    #endregion // Methods
  }
}
