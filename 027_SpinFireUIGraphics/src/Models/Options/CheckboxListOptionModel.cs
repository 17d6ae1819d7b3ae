using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Checkbox list whose value is a semicolon-separated string of enum member names of
    /// TOptionValueType. The base is always built with isStored false, so IsStored only changes if
    /// the base allows it.
    /// </summary>
    public class CheckboxListOptionModel<TOptionValueType> : BaseEnumOptionModel, IEnumCheckboxListOptionModel
    {
        /// <summary>
        /// A pattern for creating resource keys for item's description.<br/>
        /// First parameter: value of enum item.
        /// </summary>
        protected virtual string EnumItemDescriptionResourceKeyPattern => "{0}Description";

        public override object Value
        {
            get
            {
                // When not stored, the value is kept in memory by the base. A non-string there
                // reads back as null.
                if (!IsStored)
                {
                    return base.Value as string;
                }

                return ImportExportModel.Settings[OptionName] as string;
            }

            set
            {
                if (IsStored)
                {
                    // The settings write must come before UpdateOptionModel so the model is
                    // refreshed from the new value.
                    ImportExportModel.Settings[OptionName] = value;
                    ImportExportModel.UpdateOptionModel(this);
                    return;
                }

                base.Value = value;
            }
        }

        public HashSet<TOptionValueType> GetCurrentValues()
        {
            HashSet<TOptionValueType> result = new HashSet<TOptionValueType>();
            // Throws if Value is null. An empty string yields one empty item that matches no enum
            // name, so the result is empty.
            string[] items = ((string)this.Value).Split(new[] { ';' });

            // Names in the string that match no enum member are dropped, and duplicates collapse
            // in the set. For example, "A;B;X" gives {A, B} when X is not a member.
            foreach (TOptionValueType curValue in Enum.GetValues(this.OptionType))
            {
                if (items.Contains(curValue.ToString()))
                {
                    result.Add(curValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Synonym for <see cref="Value"/>.
        /// </summary>
        public override object ConvertedValue
        {
            get
            {
                return Value;
            }

            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Searches for resource by key of enum item's description and returns it.
        /// </summary>
        /// <remarks>
        /// Actually there is a main enum item and items of dependent enum that can be checked.<br/>
        /// All text seen of UI is coming from resources.
        /// </remarks>
        public string GetItemDescription(string key)
        {
            // Falls back to the item title when no "{key}Description" resource exists. For
            // example, key "Edges" looks up "EdgesDescription".
            return Application.Current.TryFindResource(string.Format(EnumItemDescriptionResourceKeyPattern, key))?.ToString()
                ?? GetItemTitle(key);
        }

        /// <summary>
        /// Gets the category for a specific item
        /// </summary>
        /// <param name="itemKey"></param>
        /// <returns></returns>
        public string GetItemCategory(string itemKey)
        {
            // Compares by name, so itemKey must match the enum member name exactly, including
            // case.
            var enumItem = EnumItemByObject.FirstOrDefault(a => a.Key.ToString() == itemKey);

            // If the enum itemKey doesn't exist, we just return an empty string
            if (enumItem.Key == null)
            {
                return string.Empty;
            }

            var members = this.OptionType.GetMember(enumItem.Key.ToString());

            if (members.Length == 0)
            {
                return string.Empty;
            }

            // Returns null rather than empty when the member has no Category attribute, so callers
            // must handle both.
            var category = members[0].GetCustomAttribute<System.ComponentModel.CategoryAttribute>(false);

            return category?.Category;
        }

        public CheckboxListOptionModel(IImportExportModel importExportModel, string optionName) :
            base(importExportModel,
                optionName,
                typeof(TOptionValueType),
                isStored: false,
                defaultNotStoredOptionValue: string.Empty)
        {
        }
    }
}
