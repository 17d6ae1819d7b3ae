/*
 * Models an option picked from a fixed set of items. EnumItemByObject maps each allowed value,
 * converted to the option type, to its display label. The constructor chosen builds that map from
 * an enum's members, a list of unsigned numbers, or an integer sequence. Stored enum values are
 * kept as strings and parsed back on each read, and a stored value the enum does not define is
 * replaced by the settings default. NewValue holds a KeyValuePair from the map: ObjectNewValue,
 * UpdateValue and GetOptionData unwrap it to its key, and ConvertValues rebuilds it from stored
 * strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

using SpinFire.Common.Attributes;
using SpinFire.Common.Models;
using SpinFire.Controls.Interfaces;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class BaseEnumOptionModel : OptionModel
	{
		#region Fields

		/// <summary>
		/// Type that every item key and every parsed stored string is converted to; OptionType
		/// returns it.
		/// </summary>
		private readonly Type _optionType;
		private bool _sortDictByValue;
		/// <summary>
		/// Maps each selectable value to its label. Keys must already have the option type, because
		/// GetKeyValuePair matches them with Equals.
		/// </summary>
		private Dictionary<object, string> _enumItemByObject;
		private IEnumOptionViewModel _enumOptionViewModel;

		#endregion

		#region Properties

		/// <summary> Type of option </summary>
		public override Type OptionType => _optionType;

		/// <summary> Calculated value of option </summary>
		public override object Value
		{
			get
			{
				// Options that are not stored return the base value untouched.
				if (!IsStored)
					return base.Value;
				// Non-enum types convert the stored object; for example, a stored string "4" with
				// an int option type becomes 4.
				if (!OptionType.IsEnum)
					return Convert.ChangeType(base.Value, OptionType);
				// A stored value that the enum defines is parsed back to an enum member.
				if (Enum.IsDefined(OptionType, base.Value))
					return Enum.Parse(OptionType, base.Value.ToString(), true);
				// Otherwise the setter replaces the stored value with the settings default.
				// Settings are saved at once unless this is an aggregate setting, and the final
				// read goes back through this getter.
				Value = ImportExportModel.Settings.GetDefaultOptionValue(OptionName);
				if (!IsAggregateSetting)
					ImportExportModel.Settings.Save();
				return Value;
			}
			// Stored enum options keep the member's text, which the getter parses back; every
			// other option keeps the object as given.
			set => base.Value = OptionType.IsEnum switch
			{
				true when IsStored => value.ToString(),
				_ => value
			};
		}

		/// <summary>
		/// Null when the map is built from an enum that has no members.
		/// </summary>
		public virtual Dictionary<object, string> EnumItemByObject
		{
			get => _enumItemByObject;
			protected set => _enumItemByObject = value;
		}

		public IEnumOptionViewModel EnumOptionViewModel
		{
			get => _enumOptionViewModel;
			set => _enumOptionViewModel = value;
		}

		/// <summary> Converted value of option </summary>
		public override object ConvertedValue
		{
			// Returns the map entry whose key equals Value, or null when no entry matches; the
			// setter expects such a pair and stores only its key.
			get => GetKeyValuePair(Value);
			set => Value = ((KeyValuePair<object, string>)value).Key;
		}

		/// <summary> Current value of option </summary>
		public override object ObjectNewValue => NewValue is not KeyValuePair<object, string> x ? null : x.Key;

		/// <summary> Name of resource key, that contains name of item if layout language is english </summary>
		protected virtual string EnumItemNameResourceKeyPattern => "{0}";
		#endregion

		#region Methods

		/// <summary>
		/// The first constructor calls this, so the virtual members it reaches
		/// (EnumItemNameResourceKeyPattern, SortDictionary, this property's setter) use derived
		/// overrides before the derived constructor body has run.
		/// </summary>
		private static void InitializeCurrentValue(BaseEnumOptionModel self) => self.EnumItemByObject = self.InitEnumItemByObject();

		/// <summary>
		/// After the base sets InitialValue, it is brought to the option type the same way Value
		/// is: converted for non-enum types, parsed when the enum defines it, and otherwise left as
		/// it is.
		/// </summary>
		protected override void SetInitialValue()
		{
			base.SetInitialValue();
			if (InitialValue is null)
				return;
			if (!OptionType.IsEnum)
				InitialValue = Convert.ChangeType(InitialValue, OptionType);
			else if (Enum.IsDefined(OptionType, InitialValue))
				InitialValue = Enum.Parse(OptionType, InitialValue.ToString(), true);
		}

		/// <summary>
		/// Reads FieldDisplayNameAttribute from the enum member named by key.ToString(), without
		/// inherited attributes; the result is null when the member has none.
		/// </summary>
		private string GetDisplayName(object key) => OptionType
			.GetMember(key.ToString())[0]
			.GetCustomAttribute<FieldDisplayNameAttribute>(false)
			?.DisplayName;

		/// <summary>
		/// With sorting on, entries are ordered by label with the default string comparer and
		/// copied into a new dictionary in that order; otherwise the same instance is returned.
		/// </summary>
		protected virtual Dictionary<object, string> SortDictionary(Dictionary<object, string> enumItemByObject) => _sortDictByValue switch
		{
			true => enumItemByObject.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value),
			_ => enumItemByObject
		};

		/// <summary>
		/// Needs an enum OptionType, because Enum.GetValues throws ArgumentException for other
		/// types. For BloomShape.Radial with the default pattern "{0}", the resource key "Radial"
		/// is tried first, then its FieldDisplayName, then the text "Radial" itself.
		/// </summary>
		private Dictionary<object, string> InitEnumItemByObject()
		{
			var dictionary = new Dictionary<object, string>();
			// A value with several names is listed once.
			foreach (object value in Enum.GetValues(OptionType).Cast<object>().Distinct())
			{
				var itemName = (Application.Current.TryFindResource(string.Format(EnumItemNameResourceKeyPattern, value)) ?? GetDisplayName(value) ?? value)
					.ToString();
				dictionary.Add(value, itemName);
			}
			// An enum with no members yields null rather than an empty map.
			return dictionary.Count <= 0 ? null : SortDictionary(dictionary);
		}

		/// <summary>
		/// Builds an arithmetic sequence: start 1, count 3 and increment 2 give keys 1, 3 and 5,
		/// converted to the option type and labelled "1", "3" and "5" in invariant culture. A zero
		/// increment with a count above one repeats a key, and Add then throws ArgumentException.
		/// </summary>
		private Dictionary<object, string> GetItemByObject_Int(int startValue, int valuesCount, int increment)
		{
			var item = new Dictionary<object, string>();
			for(int i = 0; i < valuesCount; i++)
			{
				item.Add(Convert.ChangeType(startValue, _optionType), startValue.ToString(CultureInfo.InvariantCulture));
				startValue += increment;
			}
			return item;
		}

		/// <summary>
		/// Works like the arithmetic overload, but the step is multiplied by inflation after each
		/// item. Start 1, count 4, increment 1 and inflation 2 give 1, 2, 4, 8.
		/// </summary>
		private Dictionary<object, string> GetItemByObject_Int(int startValue, int valuesCount, int increment, int inflation)
		{
			var itemByObject = new Dictionary<object, string>();
			for(int i = 0; i < valuesCount; i++)
			{
				itemByObject.Add(Convert.ChangeType(startValue, _optionType), startValue.ToString(CultureInfo.InvariantCulture));
				startValue += increment;
				increment *= inflation;
			}
			return itemByObject;

		}

		/// <summary>
		/// Keys are the values converted to the option type, and labels are their invariant text. A
		/// repeated value makes ToDictionary throw ArgumentException.
		/// </summary>
		private Dictionary<object, string> GetItemByObject(List<uint> values) => values.ToDictionary(ParseValueToOptionItemObject, item => item.ToString(CultureInfo.InvariantCulture));

		/// <summary>
		/// Returns Key-Value pair, containg collection of enum values (Key) and their display values (Value) and value that equals passed value (Key)
		/// </summary>
		protected KeyValuePair<object, string>? GetKeyValuePair(object key)
		{
			// Linear scan that needs EnumItemByObject to be set. Equals on boxed values needs
			// matching types, so a boxed int 1 does not match BloomShape.Radial.
			foreach(var item in EnumItemByObject)
			{
				if(item.Key.Equals(key))
				{
					return item;
				}
			}
			return null;
		}

		protected override void ConvertValues(OptionModelData optionModel, ref object value, ref object newValue, ref object initialValue)
		{
			// Stored strings are parsed as enum names, or converted for other option types; an empty or blank string becomes null.
			value = !string.IsNullOrWhiteSpace(optionModel.Value) ? ParseStoredValue(optionModel.Value) : null;
			// NewValue is stored as the matching map entry, not the bare value, because
			// ObjectNewValue and GetOptionData unwrap entries; it is null when no entry matches.
			newValue = !string.IsNullOrWhiteSpace(optionModel.NewValue) ? GetKeyValuePair(ParseStoredValue(optionModel.NewValue)) : null;
			initialValue = !string.IsNullOrWhiteSpace(optionModel.InitialValue) ? ParseStoredValue(optionModel.InitialValue) : null;
		}

		/// <summary> Gets display name of current item </summary>
		public virtual string GetItemTitle(object key) => 
			Application.Current.TryFindResource(string.Format(EnumItemNameResourceKeyPattern, key))?.ToString() ??
			Application.Current.TryFindResource(key)?.ToString() ??
			GetDisplayName(key) ??
			key.ToString();

		/// <summary>
		/// Rebuilds each label through GetItemTitle from the resources available now, which also
		/// tries the raw key as a resource key, and then re-sorts. Non-enum options keep their
		/// numeric labels.
		/// </summary>
		public void UpdateDisplayValues()
		{
			if(!OptionType.IsEnum)
				return;
			EnumItemByObject = SortDictionary(EnumItemByObject.ToDictionary(arg => arg.Key, KeyValuePairToString));
		}

		public override void UpdateValue()
		{
			switch(OptionType.IsEnum)
			{
				case false:
					// Non-enum options convert the selected key, or the raw NewValue, to the option type.
					_notStoredOptionValue = Convert.ChangeType(NewValue is KeyValuePair<object, string> pair ? pair.Key : NewValue, OptionType);
					break;
				// A selected key that the enum defines is parsed to an enum member and becomes the
				// not-stored value.
				case true when ObjectNewValue is not null && Enum.IsDefined(OptionType, ObjectNewValue):
					_notStoredOptionValue = Enum.Parse(OptionType, ObjectNewValue.ToString(), true);
					break;
				// No selection, or a key the enum does not define, falls back to the base
				// behaviour.
				default:
					base.UpdateValue();
					break;
			}
		}

		/// <summary>
		/// NewValue must hold a KeyValuePair here, because the unboxing cast rejects null and other
		/// types. Values are written as text, which ParseStoredValue reads back.
		/// </summary>
		public override OptionModelData GetOptionData() => new OptionModelData(
				Value?.ToString(),
				((KeyValuePair<object, string>)NewValue).Key?.ToString(),
				InitialValue?.ToString(),
				OptionName);

		#endregion
		#region .ctor

		/// <summary>
		/// Enum-backed constructor: optionType must be an enum, and sortDictionaryByValue orders
		/// the items by label.
		/// </summary>
		protected BaseEnumOptionModel(IImportExportModel importExportModel,
									  string optionName,
									  Type optionType,
									  bool sortDictionaryByValue = false,
									  bool isStored = true,
									  object defaultNotStoredOptionValue = null,
									  int groupNumber = default,
									  int orderNumberInsideGroup = default,
									  string groupName = null,
									  string presetGroupName = null)
									  : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, optionType, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
		{
			_optionType = optionType;
			// Set before InitializeCurrentValue, because SortDictionary reads it while the map is
			// built.
			_sortDictByValue = sortDictionaryByValue;
			InitializeCurrentValue(this);
		}

		/// <summary>
		/// The items are the given unsigned values, kept in list order without sorting.
		/// </summary>
		protected BaseEnumOptionModel(IImportExportModel importExportModel,
									  string optionName,
									  List<uint> values,
									  Type optionType,
									  bool isStored = true,
									  object defaultNotStoredOptionValue = null,
									  int groupNumber = default,
									  int orderNumberInsideGroup = default,
									  string groupName = null)
									  : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, optionType, groupNumber, orderNumberInsideGroup, groupName)
		{
			_optionType = optionType;
			_sortDictByValue = false;
			EnumItemByObject = GetItemByObject(values);
		}

		/// <summary>
		/// The items are the arithmetic sequence built by the three-argument GetItemByObject_Int,
		/// never sorted.
		/// </summary>
		protected BaseEnumOptionModel(IImportExportModel importExportModel,
									  string optionName,
									  int startValue,
									  int valuesCount,
									  int increment,
									  Type optionType,
									  bool isStored = true,
									  object defaultNotStoredOptionValue = null,
									  int groupNumber = default,
									  int orderNumberInsideGroup = default,
									  string groupName = null)
									  : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, optionType, groupNumber, orderNumberInsideGroup, groupName)
		{
			_optionType = optionType;
			_sortDictByValue = false;
			EnumItemByObject = GetItemByObject_Int(startValue, valuesCount, increment);
		}

		/// <summary>
		/// The items grow by a multiplied step, as the four-argument GetItemByObject_Int builds
		/// them.
		/// </summary>
		protected BaseEnumOptionModel(IImportExportModel importExportModel,
									  string optionName,
									  int startValue,
									  int valuesCount,
									  int increment,
									  int inflation,
									  Type optionType,
									  bool isStored = true,
									  object defaultNotStoredOptionValue = null,
									  int groupNumber = default,
									  int orderNumberInsideGroup = default,
									  string groupName = null)
									  : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, optionType, groupNumber, orderNumberInsideGroup, groupName)
		{
			_optionType = optionType;
			_sortDictByValue = false;
			EnumItemByObject = GetItemByObject_Int(startValue, valuesCount, increment, inflation);
		}

		#endregion
		#region Converters

		private object ParseValueToOptionItemObject(uint i) => Convert.ChangeType(i, _optionType);

		/// <summary>
		/// Enum text is parsed case-sensitively here, unlike the Value getter. Other types use
		/// invariant culture, so "1.5" reads the same under any UI culture.
		/// </summary>
		private object ParseStoredValue(string stored) => _optionType.IsEnum
			? Enum.Parse(_optionType, stored)
			: Convert.ChangeType(stored, _optionType, CultureInfo.InvariantCulture);

		/// <summary>
		/// The pair's old label is ignored; only the key decides the new label.
		/// </summary>
		private string KeyValuePairToString(KeyValuePair<object, string> pair) => GetItemTitle(pair.Key);

		#endregion
	}
}
