using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SpinFire.Graphics.EventArguments;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.ViewModels;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace SpinFire.UI.Options.Descriptors
{
    /// <summary>
    /// Describes the ImporterOption property
    /// </summary>
    public class ImporterOptionPropertyDescriptor : PropertyDescriptor
    {
        #region Variable

        /// <summary>
        /// Whether the localized preset group name is returned next
        /// </summary>
        private bool _isPresetGroupNameOutputted = false;

        /// <summary>
        /// The option view model
        /// </summary>
        private OptionViewModel _optionViewModel;

        /// <summary>
        /// The number
        /// </summary>
        private readonly int _number;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the option view model.
        /// </summary>
        /// <value>
        /// The option view model.
        /// </value>
        public OptionViewModel OptionViewModel
        {
            get
            {
                return _optionViewModel;
            }

            set
            {
                _optionViewModel = value;
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <returns></returns>
        public override AttributeCollection Attributes
        {
            get
            {
                // Hidden headers collapse into one unnamed category while keeping their order.
                if (OptionViewModel.HideGroupHeader)
                {
                    return new AttributeCollection(new Attribute[]
                    {
                        new CategoryAttribute(string.Empty),
                        new PropertyOrderAttribute(Number)
                    });

                }

                var groupName = OptionViewModel.OptionModel.GroupName;
                // ToString throws if either resource key is missing, since TryFindResource then
                // returns null.
                var specificResourceString = Application.Current.TryFindResource("Specific").ToString();
                var miscResourceString = Application.Current.TryFindResource("Misc").ToString();

                // Groups whose name contains the localized "Specific" text keep their own
                // category.
                if (!groupName.Contains(specificResourceString))
                {
                    // Other options keep their group only when both the group and the option name
                    // are in the common lists; otherwise they go under Misc.
                    if (ImporterOptionsViewModel.ImporterResourceNames.IndexOf(groupName) < 0 || ImporterOptionsViewModel.OptionNameOrderForDisplay.IndexOf(Name) < 0)
                    {
                        groupName = miscResourceString;
                    }
                }

                return new AttributeCollection(new Attribute[]
                {
                    new CategoryAttribute(groupName),
                    new PropertyOrderAttribute(Number)
                });
            }
        }

        /// <summary>
        /// Gets the number.
        /// </summary>
        public int Number
        {
            get { return _number; }
        }

        /// <summary>
        /// Returns whether resetting an object changes its value.
        /// </summary>
        /// <param name="component">The component to test for reset capability.</param>
        /// <returns>
        /// true if resetting the component changes its value; otherwise, false.
        /// </returns>
        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        /// <returns>A <see cref="T:System.Type" /> that represents the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)" /> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)" /> methods are invoked, the object specified might be an instance of this type.</returns>
        public override Type ComponentType
        {
            // The view model itself is the value and the component type, so the grid edits it
            // through its own template.
            get { return OptionViewModel.GetType(); }
        }

        /// <summary>
        /// Gets the name that can be displayed in a window, such as a Properties window.
        /// </summary>
        /// <returns>The name to display for the member.</returns>
        public override string DisplayName
        {
            get { return OptionViewModel.DisplayName; }
        }

        /// <summary>
        /// Gets the description of the member, as specified in the <see cref="T:System.ComponentModel.DescriptionAttribute" />.
        /// </summary>
        /// <returns>The description of the member. If there is no <see cref="T:System.ComponentModel.DescriptionAttribute" />, the property value is set to the default, which is an empty string ("").</returns>
        public override string Description
        {
            get { return OptionViewModel.Description; }
        }

        /// <summary>
        /// Gets the current value of the property on a component.
        /// </summary>
        /// <param name="component">The component for which to retrieve the value.</param>
        /// <returns>
        /// The value of a property for a given component.
        /// </returns>
        public override object GetValue(object component)
        {
            // Always the view model, whatever component is passed; SetValue and ResetValue do
            // nothing because edits go to the view model directly.
            return OptionViewModel;
        }

        /// <summary>
        /// Gets whether this <see cref="T:System.ComponentModel.PropertyDescriptor" /> is read-only.
        /// </summary>
        /// <returns>true if the property is read-only; otherwise, false.</returns>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        /// <returns>The name of the member.</returns>
        public override string Name
        {
            get { return OptionViewModel.OptionModel.OptionName; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <returns>A <see cref="T:System.Type" /> that represents the type of the property.</returns>
        public override Type PropertyType
        {
            get { return OptionViewModel.GetType(); }
        }

        /// <summary>
        /// Gets the name of the category to which the member belongs, as specified in the <see cref="T:System.ComponentModel.CategoryAttribute" />.
        /// </summary>
        /// <returns>The name of the category to which the member belongs. If there is no <see cref="T:System.ComponentModel.CategoryAttribute" />, the category name is set to the default category, Misc.</returns>
        public override string Category
        {
            get
            {
                // The flag flips on every read, before any early return, so reads alternate
                // between the localized and invariant preset name. Adding or removing a read of
                // Category changes which form callers get.
                _isPresetGroupNameOutputted = !_isPresetGroupNameOutputted;

                // With no option model there is nothing to name the group from, so the default
                // category is used.
                if (OptionViewModel?.OptionModel == null)
                {
                    return base.Category;
                }
                // Without a preset group name, a non-blank ImportExportModel display name is still
                // needed before a preset name is returned.
                if (!OptionViewModel.OptionModel.HasPresetGroupName)
                    if (OptionViewModel.OptionModel.ImportExportModel == null ||
                        string.IsNullOrWhiteSpace(OptionViewModel.OptionModel.ImportExportModel.DisplayName))
                    {
                        return base.Category;
                    }
                if (_isPresetGroupNameOutputted)
                {
                    return OptionViewModel.OptionModel.PresetGroupName;
                }
                else
                {
                    return OptionViewModel.OptionModel.PresetGroupNameInvariant;
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be reset to the default value.</param>
        public override void ResetValue(object component)
        {

        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <param name="component">The component with the property to be examined for persistence.</param>
        /// <returns>
        /// true if the property should be persisted; otherwise, false.
        /// </returns>
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {

        }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImporterOptionPropertyDescriptor" /> class.
        /// </summary>
        /// <param name="optionViewModel">The option view model.</param>
        /// <param name="number">The property order.</param>
        public ImporterOptionPropertyDescriptor(OptionViewModel optionViewModel, int number) : base(optionViewModel.OptionModel.OptionName, null)
        {
            // Name comes from OptionModel.OptionName, so optionViewModel and its OptionModel must
            // be non-null here or the base call throws.
            OptionViewModel = optionViewModel;
            _number = number;
        }
        #endregion
    }
}
