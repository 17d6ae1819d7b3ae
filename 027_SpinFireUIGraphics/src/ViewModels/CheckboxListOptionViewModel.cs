/*
 * A checkbox-list option view model that turns the enum members of its model into a tree of
 * CheckboxItemOptionViewModel items. The constructor creates one flat item per member and links
 * items to parents and children by ParentKey. It then checks the items named in the model's value,
 * which updates check states up the tree. ItemsSource keeps only the root items.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.MultiComboBox;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class CheckboxListOptionViewModel : OptionViewModel
	{
		public override OptionType OptionViewModelType
		{
			get { return OptionType.CheckboxList; }
		}

		private readonly List<IMultiComboBoxItem> _itemsSource;
		public List<IMultiComboBoxItem> ItemsSource => _itemsSource;

		private List<IMultiComboBoxItem> CreateOptionItems(List<IMultiComboBoxItem> items, IMultiComboBoxItem root = null)
		{
			var rootChildren = new List<IMultiComboBoxItem>();

			// With no root it selects items whose parent key is empty; otherwise items whose
			// ParentKey equals the root's Key. For example, keys A and B, with B's parent A, give
			// A as the only root and B as its child.
			var thisItems = items.Where(m => (root == null && string.IsNullOrEmpty(m.ParentKey)) || (root != null && m.ParentKey == root.Key));
			// Items of other types are skipped, and an item whose parent key matches no item is
			// never placed in the tree.
			foreach (var subItem in thisItems.OfType<CheckboxItemOptionViewModel>())
			{
				if (root != null)
				{
					subItem.Parent = root;
				}

				subItem.Children.AddRange(CreateOptionItems(items, subItem));

				rootChildren.Add(subItem);
			}

			return rootChildren;
		}

		/// <summary>
		/// One item per enum member of the option, nested under its category item; the members named in the option's
		/// semicolon-separated value start checked.
		/// </summary>
		public CheckboxListOptionViewModel(IEnumCheckboxListOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
			: base((OptionModel)optionModel, events, optionPanelViewModel)
		{
			var checkedKeys = (((OptionModel)optionModel).Value as string ?? string.Empty).Split(';');
			var items = ((BaseEnumOptionModel)optionModel).EnumItemByObject.Keys
				.Select(key => (IMultiComboBoxItem)new CheckboxItemOptionViewModel(key.ToString(), optionModel)).ToList();
			_itemsSource = CreateOptionItems(items);
			// Checking runs after linking, so each checked item updates its parents. Keys in the
			// value that match no item are ignored.
			items.Where(item => checkedKeys.Contains(item.Key)).Apply(item => item.IsChecked = true);
		}

		public override void Handle(UpdateLanguageMessage message)
		{
			base.Handle(message);

			ItemsSource.Apply(item => { item.UpdateTitles(); });
		}
	}
}
