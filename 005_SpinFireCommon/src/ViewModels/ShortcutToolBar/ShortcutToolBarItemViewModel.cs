using System;
using SpinFire.IO.Utilities;
using Caliburn.Micro;

namespace SpinFire.Common.ViewModels.ShortcutToolBar
{
	public class ShortcutToolBarItemViewModel : PropertyChangedBase
	{
		private bool _isSelected;

		/// <summary>
		/// True if the item is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Notifies on every set, even when the value is unchanged.
				_isSelected = value;
				NotifyOfPropertyChange(() => IsSelected);
			}
		}

		private bool _isEnabled;

		/// <summary>
		/// True if the item is enabled. Any item can be "disabled" which means the button is visible but cannot be clicked with the mouse.
		/// Enabled and disabled is *NOT* the same as visible and non-visible. A enabled item also does *NOT* mean the item is visible.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				NotifyOfPropertyChange(() => IsEnabled);
			}
		}

		private string _name;

		/// <summary>
		///		Name of this item.
		/// </summary>
		public string Name
		{
			get { return _name; }
			private set { _name = value; }
		}

		private string _group;

		/// <summary>
		/// The property item can be assigned to a group. Such as "Axis" where "Principal Axis", "Major Axis", etc. are all in the "Axis" group.
		/// </summary>
		public string Group
		{
			get { return _group; }
			private set { _group = value; }
		}

		private bool _isPhysicalPropertyCalculation;

		/// <summary>
		/// True when this item is a physical property calculation. Determine it is calculation, or the name of the geometry item is one in the `PhysicalProperty` enumeration in `ShortcutToolBarUtilities`.
		/// </summary>
		public bool IsPhysicalPropertyCalculation
		{
			get { return _isPhysicalPropertyCalculation; }
			private set { _isPhysicalPropertyCalculation = value; }
		}

		/// <summary>
		/// Use for geometry items. The name is the name you can see in navigation tree.
		/// </summary>
		/// <param name="name"></param>
		public ShortcutToolBarItemViewModel(string name)
		{
			IsEnabled = true;
			Name = name;

			// Names matching a PhysicalProperty member, by name or number, count as calculations;
			// Group stays null for these items.
			if (Enum.TryParse(name, out ShortcutToolBarUtilities.PhysicalProperty physicalProperty))
			{
				IsPhysicalPropertyCalculation = true;
			}
		}

		/// <summary>
		/// Build an item by using an enum member.
		/// </summary>
		/// <param name="enumValue">The value returned when you access an enum member E.g. `MyEnum.FirstMember`. For physical calculations, see <see cref="ShortcutToolBarUtilities.PhysicalProperty"/>, for the rest, see their corresponding files.</param> 
		/// <param name="enumType">Type of enum when you type: `typeof(MyEnum)`. This is necessary to determine the group this enum item should be placed into.</param>
		public ShortcutToolBarItemViewModel(object enumValue, Type enumType)
		{
			// With a null value the item stays disabled and has no name.
			if (enumValue == null) { return; }

			IsEnabled = true;
			Name = enumValue.ToString();

			// Without an enum type there is no group and no calculation flag.
			if (enumType == null) { return; }

			if (enumType == typeof(ShortcutToolBarUtilities.PhysicalProperty))
			{
				IsPhysicalPropertyCalculation = true;
				Group = "PhysicalProperties"; // no translation at this time
			}
			else
			{
				// The group is the plural of the enum type name, so items from the same enum share
				// a group.
				Group = enumType.Name + "s";
			}
		}
	}
}
