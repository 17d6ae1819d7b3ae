/*
 * Represents one node of a rule tree for rule-based coloring. The tree is built recursively from a
 * RuleModel, and GetRuleModel converts it back, so the two make a round trip. Each node holds a
 * property, a comparison and a value, plus a Relationship that joins it to its siblings. Name and
 * GetRuleDescription turn these into localized text by looking up WPF application resources.
 * Parents subscribe to their children's OnRelationshipChanged and raise it again, so a change
 * anywhere in a subtree reaches the top.
 */
using Caliburn.Micro;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Analysis.RuleBasedColoring;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Models.Analysis.RuleBasedColoring;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using IOAnalysisRuleBased = SpinFire.IO.Data.Analysis.RuleBasedColoring;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;
public class RuleBasedColoringItemViewModel : PropertyChangedBase, IParent, IDisposable, IDragDroppable, ISelectable, ITreeSort
{
    #region Private fields

    /// <summary>
    /// Set only by the model-based constructor and read only by FormatValue for unit abbreviations.
    /// It stays null on nodes made with the parameterless constructor.
    /// </summary>
    private readonly Graphics3DModel graphics3DModel;
    private bool disposed;
    private IOAnalysisRuleBased.Relationship relationship;
    private IOAnalysisRuleBased.MetadataType? otherValueMetadataType;
    private IOAnalysisRuleBased.MetadataType? cADValueMetadataType;
    private bool isExpanded;
    private bool isSelected;
    private BindableCollection<RuleBasedColoringItemViewModel> children;
    private RuleBasedColoringItemViewModel parent;
    private IOAnalysisRuleBased.RulePropertyType? propertyType;
    private string propertyName;
    private IOAnalysisRuleBased.CompareFunctionType? compareFunction;
    private IOAnalysisRuleBased.RulePropertyType? otherPropertyType;
    private string otherPropertyName;
    private string ruleValue;
    private IOAnalysisRuleBased.CompareArgument? compareArgument;
    private bool isPercentage;
    private bool isOnTop;
    private string cADValueCultureName;
    private string otherValueCultureName;

    #endregion

    /// <summary>
    /// Raised with this node as sender, both for its own Relationship changes and for changes
    /// bubbled up from any child, so the sender is not always the node that changed.
    /// </summary>
    public event EventHandler OnRelationshipChanged;

    #region Public properties

    public static CultureInfo CultureInfo => CultureInfo.CurrentCulture;
	
    public bool CanBeDragged => true;
    public bool CanBeDropped => true;

    #region IParent properties

    IList IParent.Children => children;
    public bool IsExpanded
    {
		get => isExpanded;
		set
		{
			if (value == isExpanded)
				return;

			isExpanded = value;
			NotifyOfPropertyChange(() => IsExpanded);
		}
	}

    #endregion

    #region ISelectable properties

    ISelectable ISelectable.Parent => Parent;
    
    public RuleBasedColoringItemViewModel Parent
    {
		get => parent;
		set
		{
			if (Equals(value, parent))
				return;

			parent = value;
			NotifyOfPropertyChange(() => Parent);
		}
	}
    
    public bool IsSelected
    {
		get => isSelected;
		set
		{
			if (value == isSelected)
				return;

			isSelected = value;
			NotifyOfPropertyChange(() => IsSelected);
		}
	}

    public bool CanBeSelected => true;

    #endregion

    public BindableCollection<RuleBasedColoringItemViewModel> Children
    {
		get => children;
		set
		{
			if (Equals(value, children))
				return;

			children = value;
			NotifyOfPropertyChange(() => Children);
		}
	}

    /// <summary>
    /// Display text for the rule. A CAD property shows its name as typed, while a physical property
    /// name is used as a resource key. For a comparison, CompareFunction value X looks up key
    /// "XCompare"; a null CompareFunction becomes the empty string, giving key "Compare". Missing
    /// resources interpolate as empty text.
    /// </summary>
    public string Name
    {
	    get
	    {
		    string propertyType = PropertyType == IOAnalysisRuleBased.RulePropertyType.CAD ?
			    $"{Application.Current.TryFindResource("CADProperty")} '{PropertyName}'" :
			    $"{Application.Current.TryFindResource("PhysicalProperty")} '{Application.Current.TryFindResource(PropertyName)}'";

		    // Percentage rules skip the compare word here because FormatOtherProperty puts it
		    // inside the percentage format.
		    if (IsPercentage)
			    return propertyType + " " + FormatOtherProperty();

		    return
			    $"{propertyType} {Application.Current.TryFindResource($"{CompareFunction.ToString()}Compare")} {FormatOtherProperty()}";
	    }
    }

    public bool IsPercentage
    {
		get => isPercentage;
		set
		{
			if (value == isPercentage)
				return;

			isPercentage = value;
			NotifyOfPropertyChange(() => IsPercentage);
		}
	}

    public IOAnalysisRuleBased.RulePropertyType? PropertyType
    {
		get => propertyType;
		set
		{
			if (Equals(value, propertyType))
				return;

			propertyType = value;
			NotifyOfPropertyChange(() => PropertyType);
		}
	}

    public string PropertyName
    {
		get => propertyName;
		set
		{
			if (value == propertyName)
				return;

			propertyName = value;
			NotifyOfPropertyChange(() => PropertyName);
		}
	}

    public IOAnalysisRuleBased.Relationship Relationship
    {
		get => relationship;
		set
		{
			if (Equals(value, relationship))
				return;

			relationship = value;
			NotifyOfPropertyChange(() => Relationship);

            // Raised after the property-change notice. During construction no handler is attached
            // yet, because the parent subscribes only after the child's constructor returns.
            OnRelationshipChanged?.Invoke(this, new EventArgs());
		}
	}

    /// <summary>
    /// Builds the resource key from the enum name, e.g. a Relationship value R looks up
    /// "RRelationship".
    /// </summary>
    public string LogicOperator => Application.Current.TryFindResource($"{Relationship}Relationship").ToString();

    /// <summary>
    /// Recursive: each child's text starts with its own logic operator, so sibling order in
    /// Children is the order of the rule text.
    /// </summary>
    public string ChildrenDescription => string.Join(" ", Children.Select(a => a.GetRuleDescription()));

    public IOAnalysisRuleBased.MetadataType? CADValueMetadataType
    {
        get => cADValueMetadataType;
        set
        {
            if (Equals(value, cADValueMetadataType))
                return;

            cADValueMetadataType = value;
            NotifyOfPropertyChange(() => CADValueMetadataType);
        }
    }

    public IOAnalysisRuleBased.MetadataType? OtherValueMetadataType
    {
        get => otherValueMetadataType;
	    set
        {
            if (Equals(value, otherValueMetadataType))
                return;

			otherValueMetadataType = value;
            NotifyOfPropertyChange(() => OtherValueMetadataType);
        }
	}

    public IOAnalysisRuleBased.CompareArgument? CompareArgument
    {
		get => compareArgument;
		set
		{
			if (Equals(value, compareArgument))
				return;

			compareArgument = value;
			NotifyOfPropertyChange(() => CompareArgument);
		}
	}

    public IOAnalysisRuleBased.CompareFunctionType? CompareFunction
    {
		get => compareFunction;
		set
		{
			if (Equals(value, compareFunction))
				return;

			compareFunction = value;
			NotifyOfPropertyChange(() => CompareFunction);
		}
	}

    public IOAnalysisRuleBased.RulePropertyType? OtherPropertyType
    {
		get => otherPropertyType;
		set
		{
			if (Equals(value, otherPropertyType))
				return;

			otherPropertyType = value;
			NotifyOfPropertyChange(() => OtherPropertyType);
		}
	}

    public string OtherPropertyName
    {
		get => otherPropertyName;
		set
		{
			if (Equals(value, otherPropertyName))
				return;

			otherPropertyName = value;
			NotifyOfPropertyChange(() => OtherPropertyName);
		}
	}

    public string RuleValue
    {
		get => ruleValue;
		set
		{
			if (Equals(value, ruleValue))
				return;

			ruleValue = value;
			NotifyOfPropertyChange(() => RuleValue);
		}
	}

    public bool IsOnTop
    {
		get => isOnTop;
		set
		{
			if (value == isOnTop)
				return;

			isOnTop = value;
			NotifyOfPropertyChange(() => IsOnTop);
		}
	}

    public string CADValueCultureName
    {
	    get => cADValueCultureName;
	    set
		{
		    if (Equals(value, cADValueCultureName))
			    return;

		    cADValueCultureName = value;
		    NotifyOfPropertyChange(() => CADValueCultureName);
	    }
    }
	
    public string OtherValueCultureName
    {
	    get => otherValueCultureName;
	    set
	    {
		    if (Equals(value, otherValueCultureName))
			    return;

		    otherValueCultureName = value;
		    NotifyOfPropertyChange(() => OtherValueCultureName);
	    }
    }
    #endregion

    #region ctor

    /// <summary>
    /// Chains to the parameterless constructor first so Children exists before child nodes are
    /// added. If ruleModel or its RuleData is null, only the 3D model is stored and the parent
    /// stays unset.
    /// </summary>
    public RuleBasedColoringItemViewModel(Graphics3DModel graphics3DModel, RuleModel ruleModel, RuleBasedColoringItemViewModel parent = null)
		: this()
    {
        this.graphics3DModel = graphics3DModel;
	    
		if (ruleModel?.RuleData == null)
			return;

        PropertyType = ruleModel.RuleData.PropertyType;
		PropertyName = ruleModel.RuleData.Name;
		CADValueMetadataType = ruleModel.RuleData.CADValueMetadataType;
		CADValueCultureName = ruleModel.RuleData.CADValueCultureName;
		CompareFunction = ruleModel.RuleData.CompareFunction;
		CompareArgument = ruleModel.RuleData.CompareArgument;
		IsPercentage = ruleModel.RuleData.IsPercentage;
		OtherPropertyType = ruleModel.RuleData.OtherPropertyType;
		OtherPropertyName = ruleModel.RuleData.OtherName;
		OtherValueMetadataType = ruleModel.RuleData.OtherValueMetadataType;
		OtherValueCultureName = ruleModel.RuleData.OtherValueCultureName;
		RuleValue = ruleModel.RuleData.RuleValue;
        Relationship = ruleModel.RuleData.Relationship;
        // Assigned to the field directly, so no change notice is raised for Parent during
        // construction.
        this.parent = parent;
        IsExpanded = true;

		// Each child is built from its own RuleModel with this node as parent, then subscribed so
		// its relationship changes bubble up through RelationshipChanged.
		foreach (var childRuleData in ruleModel.RuleData.Children)
        {
            var ruleBasedColoringItemViewModel = new RuleBasedColoringItemViewModel(graphics3DModel, new RuleModel(childRuleData), this);
            ruleBasedColoringItemViewModel.OnRelationshipChanged += RelationshipChanged;
	        Children.Add(ruleBasedColoringItemViewModel);
        }
    }

    /// <summary>
    /// Right-hand side of the rule text. Percentage with another property fills the
    /// "PercentageValueFormat" resource with {0} value, {1} compare word, {2} property kind and {3}
    /// other property name. A plain percentage gives e.g. "10%". A comparison with another property
    /// names it, and any other comparison formats the literal value.
    /// </summary>
    private string FormatOtherProperty()
    {
	    string propertyType = OtherPropertyType == IOAnalysisRuleBased.RulePropertyType.CAD ?
		    Application.Current.TryFindResource("CADProperty").ToString() :
		    Application.Current.TryFindResource("PhysicalProperty").ToString();
	    
	    if (IsPercentage)
	    {
		    if (CompareArgument == IOAnalysisRuleBased.CompareArgument.OtherProperty)
			    return string.Format(" " + Application.Current.TryFindResource("PercentageValueFormat")?.ToString(), RuleValue, Application.Current.TryFindResource($"{CompareFunction.ToString()}Compare"), propertyType, OtherPropertyName);

		    return $"{RuleValue}%";
	    }
	    else
	    {
		    if (CompareArgument == IOAnalysisRuleBased.CompareArgument.OtherProperty)
		    {
			    if (OtherPropertyType == IOAnalysisRuleBased.RulePropertyType.CAD)
				    return $"{propertyType} '{OtherPropertyName}'";
			    else
				    return $"{propertyType} '{Application.Current.TryFindResource(OtherPropertyName)}'";
		    }
		    else
		    {
				// The literal is compared against this rule's own property, so its unit comes from
				// PropertyType and PropertyName, not the Other* fields.
				return FormatValue(PropertyType, PropertyName, RuleValue);
		    }
	    }
    }

	/// <summary>
	/// For a physical property the name must parse as a PhysicalProperty member, or Enum.Parse
	/// throws. Volume gets the cubed length unit, surface area the squared one, and weight the
	/// weight unit. Every other case, including CAD, quotes the value, e.g. abc becomes 'abc'.
	/// </summary>
	private string FormatValue(IOAnalysisRuleBased.RulePropertyType? rulePropertyType, object name, string value)
    {
	    if (rulePropertyType == IOAnalysisRuleBased.RulePropertyType.Physical)
	    {
			var propertyType = (PhysicalProperty) Enum.Parse(typeof(PhysicalProperty), name.ToString());
			switch (propertyType)
			{
				case PhysicalProperty.Volume:
					return $"{value} {graphics3DModel.LengthUnitAbbreviation}³";
				case PhysicalProperty.Weight:
					return $"{value} {graphics3DModel.WeightUnitAbbreviation}";
				case PhysicalProperty.SurfaceArea:
					return $"{value} {graphics3DModel.LengthUnitAbbreviation}²";
				case PhysicalProperty.CenterOfMass:
					// Point3D.Parse expects three comma-separated numbers; if the text does not
					// parse, the origin (0,0,0) is shown instead.
					var pointValue = new Point3D();
					try
					{
						pointValue = Point3D.Parse(value);
					}
					catch (Exception)
					{
						// ignored
					}

					return MarkupUtilities.FormatPointCoordinates(graphics3DModel, (float)pointValue.X, (float)pointValue.Y, (float)pointValue.Z);
			}
		}

		return $"'{value}'";
	}

    private void RelationshipChanged(object sender, EventArgs e)
    {
        OnRelationshipChanged?.Invoke(this, new EventArgs());
    }
    #endregion
    #region Dispose Pattern

    /// <summary>
    /// The disposed flag makes repeated calls do nothing. Unsubscribing happens only when called
    /// from Dispose, not from the finalizer.
    /// </summary>
    protected virtual void Dispose(bool disposing)
	{
		if (disposed)
			return;
		if (disposing)
		{
			foreach (var model in Children)
                model.OnRelationshipChanged -= RelationshipChanged;
		}
		disposed = true;
	}

	#endregion
	#region IDroppable

	public bool GetConfirmation(object target) => true;

	#endregion

	#region ITreeSort

	/// <summary>
	/// Looks up a public property of this type by name through reflection; an unknown name returns
	/// null instead of throwing.
	/// </summary>
	public object GetSortingValue(string propertyName) => typeof(RuleBasedColoringItemViewModel).GetProperty(propertyName)?.GetValue(this);

	#endregion

	#region IDisposable

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	#endregion IDisposable

	#region Public methods

	/// <summary>
	/// A leaf gives "Op Name". A node with children wraps itself and its children in parentheses,
	/// e.g. "Op (Name Op1 A Op2 B)". skipLogicOperator drops only this node's leading operator, not
	/// the children's.
	/// </summary>
	public string GetRuleDescription(bool skipLogicOperator = false)
	{
        if(Children.Count == 0)
        {
            return skipLogicOperator ? 
                $"{Name}" : 
                $"{LogicOperator} {Name}";
        }
        else
        {
            return skipLogicOperator ?
                $"({Name} {ChildrenDescription})" : 
                $"{LogicOperator} ({Name} {ChildrenDescription})";
        }
	}

	/// <summary>
	/// Deep copy made by a round trip through GetRuleModel: the whole subtree gets new view models
	/// and subscriptions. The copy points at the same Parent but is not added to its Children, and
	/// it starts expanded and unselected.
	/// </summary>
	public RuleBasedColoringItemViewModel Clone()
	{
		return new RuleBasedColoringItemViewModel(graphics3DModel, GetRuleModel(), Parent);
    }
	public RuleModel GetRuleModel()
	{
		// Nullable fields are copied only when set, so unset ones keep RuleData's own defaults.
		// Name and CAD metadata travel only with a PropertyType, and the Other* fields only with
		// an OtherPropertyType.
		RuleModel ruleModel = new RuleModel { RuleData = { IsPercentage = IsPercentage, RuleValue = RuleValue, Relationship = Relationship } };

		if (PropertyType != null)
		{
			ruleModel.RuleData.PropertyType = (IOAnalysisRuleBased.RulePropertyType)PropertyType;
			ruleModel.RuleData.Name = PropertyName;
			ruleModel.RuleData.CADValueMetadataType = CADValueMetadataType;
			ruleModel.RuleData.CADValueCultureName = CADValueCultureName;
		}

		if (CompareArgument != null)
			ruleModel.RuleData.CompareArgument = (IOAnalysisRuleBased.CompareArgument)CompareArgument;

		if (CompareFunction != null)
			ruleModel.RuleData.CompareFunction = (IOAnalysisRuleBased.CompareFunctionType)CompareFunction;

		if (OtherPropertyType != null)
		{
			ruleModel.RuleData.OtherPropertyType = (IOAnalysisRuleBased.RulePropertyType)OtherPropertyType;
			ruleModel.RuleData.OtherName = OtherPropertyName;
			ruleModel.RuleData.OtherValueMetadataType = OtherValueMetadataType;
			ruleModel.RuleData.OtherValueCultureName = OtherValueCultureName;
		}

		foreach (RuleBasedColoringItemViewModel model in children)
			ruleModel.RuleData.Children.Add(model.GetRuleModel().RuleData);
		return ruleModel;
	}

	/// <summary>
	/// Parent must be non-null. The node is removed from the old parent before Parent is
	/// reassigned, then inserted at index 0 so it becomes the first child of destItem.
	/// </summary>
	public void MoveItems(RuleBasedColoringItemViewModel destItem)
	{
		IsOnTop = false;
        destItem.IsExpanded = true;
        Parent.Children.Remove(this);
		Parent = destItem;
        destItem.Children.Insert(0, this);
	}
    #endregion
    #region ctor

    /// <summary>
    /// Used directly by RootItemViewModel and chained by the model-based constructor; it only
    /// creates the empty child collection.
    /// </summary>
    public RuleBasedColoringItemViewModel() : base()
    {
        children = new BindableCollection<RuleBasedColoringItemViewModel>();
    }

    ~RuleBasedColoringItemViewModel()
	{
		Dispose(false);
    }

    #endregion
}
