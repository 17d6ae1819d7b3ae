/*
 * Edits one coloring rule on a clone of the item passed in, so the changes are made on the copy
 * rather than on the caller's object. Each property reads or writes a field of that clone and
 * raises change notifications, including NoValidationErrors, which sums up whether the rule is
 * complete. Once the screen is initialized, the selections cascade in the order property type,
 * property name, compare argument, compare function, then the other-property fields. Changing an
 * earlier step clears every step after it. Before initialization, the setters only store values,
 * which lets the constructor restore saved names without wiping the rest of the rule. The lists of
 * choices are rebuilt from the current selections on each read, and closing the screen disposes
 * the clone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring
{
	public class RuleBasedColoringRuleEditorViewModel : ValidatingScreen<RuleBasedColoringRuleEditorViewModel>, IDisposable
	{
		/// <summary>
		/// Collects the saving properties, so far only RuleValue, which the constructor registers
		/// here. Its IsAnyPropertyInvalid flag makes NoValidationErrors false.
		/// </summary>
		private readonly SavingPropertiesViewModel savingProperties;

		/// <summary>
		/// A clone of the constructor's rule argument. Every rule setter writes here,
		/// RuleBasedColoringItemViewModel exposes it, and Dispose releases it.
		/// </summary>
		private readonly RuleBasedColoringItemViewModel rule;

		/// <summary>
		/// Maps a CAD attribute name to its list of distinct values. It is looked up with the
		/// rule's stored string names by CADPropertyValues and OtherCADPropertyValues.
		/// </summary>
		private readonly Dictionary<string, List<string>> uniqueCADValuesByPropertyName;

		private bool disposed;

		/// <summary>
		/// The resolved selection, while the rule stores only its string name. It holds the
		/// matching AttributesModel from CADAttributes for a CAD property (null if no name
		/// matches), otherwise a PhysicalProperty value.
		/// </summary>
		private object propertyName;

		/// <summary>
		/// Resolved counterpart of rule.OtherPropertyName, using the same CAD/physical scheme as
		/// propertyName but keyed on OtherPropertyType.
		/// </summary>
		private object otherPropertyName;

		public static CultureInfo CultureInfo
		{
			get
			{
				return CultureInfo.CurrentCulture;
			}
		}

		/// <summary>
		/// Starts with a "CurrentCulture" entry, followed by
		/// ApplicationProperties.SupportedLanguages, as filled in by the constructor.
		/// </summary>
		public List<string> SupportedCultures { get; }

		public bool NoValidationErrors
		{
			get
			{
				// Validation errors on the screen or a saving property always make the rule
				// incomplete. A comparison against another property is complete without a typed
				// value. In every other state the rule counts as complete only once RuleValue is
				// non-empty.
				if (base.HasErrorsByGroup() || savingProperties.IsAnyPropertyInvalid)
				{
					return false;
				}
				// Example: comparing against another property, with OtherPropertyName and
				// CompareFunction both set, returns true even though RuleValue is empty. Comparing
				// against a typed value needs a non-empty RuleValue.
				if (CompareArgument != SpinFire.IO.Data.Analysis.RuleBasedColoring.CompareArgument.OtherProperty || OtherPropertyName == null || !CompareFunction.HasValue)
				{
					return !string.IsNullOrEmpty(rule.RuleValue);
				}
				return true;
			}
		}

		public List<AttributesModel> CADAttributes { get; }

		public bool IsPercentage
		{
			get
			{
				return rule.IsPercentage;
			}
			set
			{
				rule.IsPercentage = value;
				if (value)
				{
					// Goes through the RuleValuePercent setter, which stores "0". That value is
					// non-empty, so turning percentage on can by itself satisfy the RuleValue
					// check in NoValidationErrors.
					RuleValuePercent = 0.0;
				}
				NotifyOfPropertyChange(() => IsPercentage);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public bool IsNumericRule
		{
			get
			{
				// Only a physical property that is not shown as a percentage can be numeric. A CAD
				// property, or no property at all, is never numeric here.
				if (PropertyName != null && !IsPercentage && PropertyType == RulePropertyType.Physical)
				{
					// Enum.Parse throws if the name is not a PhysicalProperty member. The CenterOfMass
					// property is not treated as numeric.
					return !((PhysicalProperty)Enum.Parse(typeof(PhysicalProperty), PropertyName.ToString())).Equals(PhysicalProperty.CenterOfMass);
				}
				return false;
			}
		}

		public List<RulePropertyType> OtherPropertyTypes
		{
			get
			{
				RulePropertyType? rulePropertyType = PropertyType;
				RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
				// A CAD property may be compared with a CAD or a physical property. A physical or
				// unset property may be compared only with a CAD property.
				if (!(rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue))
				{
					return new List<RulePropertyType>
					{
						RulePropertyType.CAD
					};
				}
				return new List<RulePropertyType>
				{
					RulePropertyType.CAD,
					RulePropertyType.Physical
				};
			}
		}

		public RulePropertyType? PropertyType
		{
			get
			{
				return rule.PropertyType;
			}
			set
			{
				rule.PropertyType = value;
				if (!IsInitialized)
				{
					return;
				}
				// Assigning through the property rather than the field runs PropertyName's own
				// cascade, which also clears the compare settings and the value.
				PropertyName = null;
				OtherPropertyName = null;
				OtherPropertyType = null;
				NotifyOfPropertyChange(() => IsNumericRule);
				NotifyOfPropertyChange(() => PropertyType);
				NotifyOfPropertyChange(() => NoValidationErrors);
				NotifyOfPropertyChange(() => OtherPropertyTypes);
			}
		}

		public object PropertyName
		{
			get
			{
				return propertyName;
			}
			set
			{
				// Both sides are typed object, so == compares references. A null-to-null
				// assignment counts as no change.
				bool flag = !(propertyName == value);
				if (value == null)
				{
					rule.PropertyName = null;
				}
				else
				{
					RuleBasedColoringItemViewModel ruleBasedColoringItemViewModel = rule;
					RulePropertyType? rulePropertyType = PropertyType;
					RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
					// After initialization a CAD selection arrives as an AttributesModel from
					// CADAttributes. During construction the value is the saved string name, so
					// ToString is used.
					ruleBasedColoringItemViewModel.PropertyName = ((rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue && IsInitialized) ? ((AttributesModel)value).Name : value.ToString());
				}
				if (rule.PropertyName == null)
				{
					propertyName = null;
				}
				else
				{
					RulePropertyType? rulePropertyType = PropertyType;
					RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
					if (rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue)
					{
						propertyName = CADAttributes.Find((AttributesModel a) => a.Name.Equals(rule.PropertyName));
					}
					else
					{
						// If the name is not a PhysicalProperty member, TryParse leaves result at
						// the enum's default, and that value is stored.
						Enum.TryParse<PhysicalProperty>(rule.PropertyName, out var result);
						propertyName = result;
					}
				}
				if (!IsInitialized)
				{
					return;
				}
				// Everything that depends on the chosen property is reset, including the typed
				// value. The user then rebuilds the comparison from the compare argument onward.
				CompareArgument = null;
				CADValueMetadataType = null;
				CADValueCultureName = null;
				CompareFunction = null;
				OtherPropertyType = null;
				OtherPropertyName = null;
				OtherValueMetadataType = null;
				OtherValueCultureName = null;
				rule.RuleValue = null;
				NotifyOfPropertyChange(() => PropertyName);
				NotifyOfPropertyChange(() => IsNumericRule);
				NotifyOfPropertyChange(() => NoValidationErrors);
				// The CAD value list is raised only when the selection reference changed, because
				// it is looked up again from the dictionary on each read.
				if (flag)
				{
					NotifyOfPropertyChange(() => IsCADPropertySelected);
					NotifyOfPropertyChange(() => CADPropertyValues);
				}
			}
		}

        public Relationship Relationship
        {
            get
            {
                return rule.Relationship;
            }
            set
            {
                rule.Relationship = value;
                NotifyOfPropertyChange(() => Relationship);
                NotifyOfPropertyChange(() => NoValidationErrors);
            }
        }

		public MetadataType? CADValueMetadataType
		{
			get
			{
				return rule.CADValueMetadataType;
			}
			set
			{
				rule.CADValueMetadataType = value;
				NotifyOfPropertyChange(() => CADValueMetadataType);
				NotifyOfPropertyChange(() => CompareFunctionTypes);
				NotifyOfPropertyChange(() => OtherValueMetadataType);
				NotifyOfPropertyChange(() => OtherValueMetadataTypes);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public List<MetadataType> OtherValueMetadataTypes
		{
			get
			{
				MetadataType? cADValueMetadataType = CADValueMetadataType;
				if (cADValueMetadataType.HasValue)
				{
					// The other side must have the same numeric type as the CAD value. Any other
					// metadata type, or none, allows all three numeric types.
					switch (cADValueMetadataType.GetValueOrDefault())
					{
					case MetadataType.Integer:
						return new List<MetadataType>
						{
							MetadataType.Integer
						};
					case MetadataType.UnsignedInteger:
						return new List<MetadataType>
						{
							MetadataType.UnsignedInteger
						};
					case MetadataType.Double:
						return new List<MetadataType>
						{
							MetadataType.Double
						};
					}
				}
				return new List<MetadataType>
				{
					MetadataType.Integer,
					MetadataType.UnsignedInteger,
					MetadataType.Double
				};
			}
		}

		public List<CompareFunctionType> CompareFunctionTypes
		{
			get
			{
				MetadataType? cADValueMetadataType = CADValueMetadataType;
				if (cADValueMetadataType.HasValue)
				{
					// Integer values get equality and ordering operators, and Double gets equality
					// only. Any other metadata type, UnsignedInteger included, falls through to
					// the string operators list.
					switch (cADValueMetadataType.GetValueOrDefault())
					{
					case MetadataType.Integer:
						return new List<CompareFunctionType>
						{
							CompareFunctionType.Equal,
							CompareFunctionType.NotEqual,
							CompareFunctionType.LessThan,
							CompareFunctionType.LessOrEqual,
							CompareFunctionType.GreaterThan,
							CompareFunctionType.GreaterOrEqual
						};
					case MetadataType.Double:
						return new List<CompareFunctionType>
						{
							CompareFunctionType.Equal,
							CompareFunctionType.NotEqual
						};
					}
				}
				return new List<CompareFunctionType>
				{
					CompareFunctionType.Equal,
					CompareFunctionType.NotEqual,
					CompareFunctionType.Contains,
					CompareFunctionType.NotContains,
					CompareFunctionType.StartsWith,
					CompareFunctionType.EndsWith
				};
			}
		}

		public string CADValueCultureName
		{
			get
			{
				return rule.CADValueCultureName;
			}
			set
			{
				rule.CADValueCultureName = value;
				NotifyOfPropertyChange(() => CADValueCultureName);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public MetadataType? OtherValueMetadataType
		{
			get
			{
				return rule.OtherValueMetadataType;
			}
			set
			{
				rule.OtherValueMetadataType = value;
				NotifyOfPropertyChange(() => OtherValueMetadataType);
				NotifyOfPropertyChange(() => CompareFunctionTypes);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public string OtherValueCultureName
		{
			get
			{
				return rule.OtherValueCultureName;
			}
			set
			{
				rule.OtherValueCultureName = value;
				NotifyOfPropertyChange(() => OtherValueCultureName);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public CompareArgument? CompareArgument
		{
			get
			{
				return rule.CompareArgument;
			}
			set
			{
				rule.CompareArgument = value;
				if (!IsInitialized)
				{
					return;
				}
				// A new compare argument invalidates the operator and every other-property field.
				// The CompareFunction setter it calls also clears the rule value and percentage
				// flag.
				CompareFunction = null;
				OtherPropertyType = null;
				OtherPropertyName = null;
				OtherValueMetadataType = null;
				OtherValueCultureName = null;
				NotifyOfPropertyChange(() => CompareArgument);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public CompareFunctionType? CompareFunction
		{
			get
			{
				return rule.CompareFunction;
			}
			set
			{
				rule.CompareFunction = value;
				if (!IsInitialized)
				{
					return;
				}
				// Changing the operator discards the old value and percentage mode. The
				// notifications let all three value views (double, percent, string) refresh from
				// the now-null value.
				rule.RuleValue = null;
				IsPercentage = false;
				NotifyOfPropertyChange(() => CompareFunction);
				NotifyOfPropertyChange(() => RuleValueDouble);
				NotifyOfPropertyChange(() => RuleValuePercent);
				NotifyOfPropertyChange(() => RuleValueString);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		/// <summary>
		/// Created in the constructor with string.Empty as its initial value, then given the
		/// incoming rule's RuleValue. It is registered with savingProperties, so it takes part in
		/// the invalid-property check.
		/// </summary>
		public SavingPropertyViewModel<string> RuleValue { get; set; }

		public double? RuleValueDouble
		{
			get
			{
				if (string.IsNullOrEmpty(rule.RuleValue))
				{
					return null;
				}
				// Empty text gives null, and text that does not parse in the current culture gives
				// 0.0. For example, "abc" reads as 0.0 while "" reads as null.
				if (!double.TryParse(rule.RuleValue, NumberStyles.Number, CultureInfo.CurrentCulture, out var result))
				{
					return 0.0;
				}
				return result;
			}
			set
			{
				rule.RuleValue = (value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : null);
				NotifyOfPropertyChange(() => RuleValueDouble);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public double? RuleValuePercent
		{
			get
			{
				if (string.IsNullOrEmpty(rule.RuleValue))
				{
					return null;
				}
				if (!double.TryParse(rule.RuleValue, NumberStyles.Number, CultureInfo.CurrentCulture, out var result))
				{
					return 0.0;
				}
				// The stored text is the percentage number. Setting 0.25 stores "25", and reading
				// "25" returns 0.25.
				return result / 100.0;
			}
			set
			{
				rule.RuleValue = ((value * 100.0)?.ToString(CultureInfo.CurrentCulture));
				NotifyOfPropertyChange(() => RuleValuePercent);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public string RuleValueString
		{
			get
			{
				return rule.RuleValue;
			}
			set
			{
				rule.RuleValue = value;
				NotifyOfPropertyChange(() => RuleValueString);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public RulePropertyType? OtherPropertyType
		{
			get
			{
				return rule.OtherPropertyType;
			}
			set
			{
				rule.OtherPropertyType = value;
				if (!IsInitialized)
				{
					return;
				}
				// A new other-property type clears the value and resets OtherPropertyName, which
				// in turn clears the other metadata type and the operator.
				rule.RuleValue = null;
				OtherPropertyName = null;
				NotifyOfPropertyChange(() => OtherPropertyType);
				NotifyOfPropertyChange(() => RuleValueDouble);
				NotifyOfPropertyChange(() => RuleValuePercent);
				NotifyOfPropertyChange(() => RuleValueString);
				NotifyOfPropertyChange(() => NoValidationErrors);
			}
		}

		public object OtherPropertyName
		{
			get
			{
				return otherPropertyName;
			}
			set
			{
				bool flag = !(otherPropertyName == value);
				if (value == null)
				{
					rule.OtherPropertyName = null;
				}
				else
				{
					RuleBasedColoringItemViewModel ruleBasedColoringItemViewModel = rule;
					RulePropertyType? rulePropertyType = OtherPropertyType;
					RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
					// Resolution mirrors PropertyName but is keyed on OtherPropertyType. A CAD
					// selection after initialization is an AttributesModel, and anything else is
					// stored with ToString.
					ruleBasedColoringItemViewModel.OtherPropertyName = ((rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue && IsInitialized) ? ((AttributesModel)value).Name : value.ToString());
				}
				if (rule.OtherPropertyName == null)
				{
					otherPropertyName = null;
				}
				else
				{
					RulePropertyType? rulePropertyType = OtherPropertyType;
					RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
					if (rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue)
					{
						otherPropertyName = CADAttributes.Find((AttributesModel a) => a.Name.Equals(rule.OtherPropertyName));
					}
					else
					{
						Enum.TryParse<PhysicalProperty>(rule.OtherPropertyName, out var result);
						otherPropertyName = result;
					}
				}
				if (!IsInitialized)
				{
					return;
				}
				// Assigning CompareFunction also clears the rule value again and sets IsPercentage
				// to false.
				rule.RuleValue = null;
				OtherValueMetadataType = null;
				CompareFunction = null;
				NotifyOfPropertyChange(() => OtherPropertyName);
				NotifyOfPropertyChange(() => NoValidationErrors);
				if (flag)
				{
					NotifyOfPropertyChange(() => IsOtherCADPropertySelected);
					NotifyOfPropertyChange(() => OtherCADPropertyValues);
				}
			}
		}

		public RuleBasedColoringItemViewModel RuleBasedColoringItemViewModel
		{
			get
			{
				return rule;
			}
		}

		public bool IsCADPropertySelected
		{
			get
			{
				RulePropertyType? rulePropertyType = PropertyType;
				RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
				if (rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue)
				{
					// False when the stored CAD name matched no entry in CADAttributes, because
					// propertyName is then null.
					return propertyName is AttributesModel;
				}
				return false;
			}
		}

		public List<string> CADPropertyValues
		{
			get
			{
				// Returns a new empty list when nothing is selected or the name has no entry, so
				// the view always gets a non-null list. Otherwise it returns the dictionary's own
				// list.
				if (!IsCADPropertySelected || !uniqueCADValuesByPropertyName.ContainsKey(rule.PropertyName))
				{
					return new List<string>();
				}
				return uniqueCADValuesByPropertyName[rule.PropertyName];
			}
		}

		public bool IsOtherCADPropertySelected
		{
			get
			{
				RulePropertyType? rulePropertyType = OtherPropertyType;
				RulePropertyType rulePropertyType2 = RulePropertyType.CAD;
				if (rulePropertyType.GetValueOrDefault() == rulePropertyType2 && rulePropertyType.HasValue)
				{
					return otherPropertyName is AttributesModel;
				}
				return false;
			}
		}

		public List<string> OtherCADPropertyValues
		{
			get
			{
				// Same lookup as CADPropertyValues, keyed on the other property's stored name.
				if (!IsOtherCADPropertySelected || !uniqueCADValuesByPropertyName.ContainsKey(rule.OtherPropertyName))
				{
					return new List<string>();
				}
				return uniqueCADValuesByPropertyName[rule.OtherPropertyName];
			}
		}

		/// <summary>
		/// The clone is disposed only on an explicit Dispose, not from the finalizer. The disposed
		/// flag makes any later call do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing && rule != null)
				{
					rule.Dispose();
				}
				disposed = true;
			}
		}

		protected override void OnDeactivate(bool close)
		{
			// Closing the screen, for example through Ok, disposes the cloned rule before the base
			// deactivation runs.
			if (close)
			{
				Dispose();
			}
			base.OnDeactivate(close);
		}

		public void Ok()
		{
			// Closes the screen with a true result, which reaches OnDeactivate with close set and
			// so disposes the clone.
			TryClose(true);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public RuleBasedColoringRuleEditorViewModel(List<AttributesModel> uniqueCADAttributes, Dictionary<string, List<string>> uniqueCADValuesByPropertyName, RuleBasedColoringItemViewModel rule)
		{
			this.uniqueCADValuesByPropertyName = uniqueCADValuesByPropertyName;
			CADAttributes = uniqueCADAttributes;
			// Cloning comes first because every later setter writes to this.rule.
			this.rule = rule.Clone();
			savingProperties = new SavingPropertiesViewModel();
			RuleValue = new SavingPropertyViewModel<string>(savingProperties, string.Empty)
			{
				Value = rule.RuleValue
			};
			// The saved string names are assigned through the setters, presumably before
			// initialization, so they are only resolved into propertyName and otherPropertyName.
			// The cascade that would clear the rest of the rule is skipped.
			PropertyName = rule.PropertyName;
			OtherPropertyName = rule.OtherPropertyName;
			SupportedCultures = new List<string> { "CurrentCulture" };
			SupportedCultures.AddRange(ApplicationProperties.SupportedLanguages);
		}

		~RuleBasedColoringRuleEditorViewModel()
		{
			// Called from the finalizer, so only the disposed flag is set and the managed clone is
			// left alone.
			Dispose(disposing: false);
		}
	}
}
