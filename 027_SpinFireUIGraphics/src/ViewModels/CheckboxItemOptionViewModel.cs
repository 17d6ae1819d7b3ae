/*
 * A node in a tree of checkbox items whose tri-state check mark stays consistent with its children
 * and parent. Setting IsChecked pushes the value down through SetIsChecked to each descendant,
 * then asks the parent to recompute. UpdateIsChecked derives a node's state from its children and
 * repeats up to the root. Titles and descriptions are looked up by Key in the shared option model,
 * and the constructor takes the parent key from the item's category.
 */
using System.Collections;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Controls.MultiComboBox;
using SpinFire.Controls.TreeListView;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
	/// <summary>
	/// the checkbox option model can have a hierarchy for checkbox item hierarchies, so all items specifically need to implement parent and children methods
	/// </summary>
	public class CheckboxItemOptionViewModel : PropertyChangedBase, IMultiComboBoxItem, IExpandable
	{
		private readonly IEnumCheckboxListOptionModel _optionModel;

		//from IExpandable
		private bool _isExpanded;

		IList IParent.Children => Children;

		ISelectable ISelectable.Parent => Parent;

		public bool IsSelected { get; set; }

		private bool? _isChecked;

		public bool? IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked != value)
				{
					// Assigning null becomes false, so only UpdateIsChecked can produce the
					// indeterminate state.
					SetIsChecked(value.GetValueOrDefault());	// Set the value on me and my children.
					Parent?.UpdateIsChecked(); // Update my parent's value up the tree.
				}
			}
		}

		public bool IsTopAncestorChecked
		{
			get
			{
				if (!IsChecked.GetValueOrDefault())
				{
					return false;
				}
				// True for the highest checked node in its chain: a checked root, or a checked
				// item whose parent is unchecked or indeterminate.
				return Parent != null ? !Parent.IsChecked.GetValueOrDefault() : true;
			}
		}

		public string Key { get; set; }

		public string DisplayName => _optionModel.GetItemTitle(Key);

		public string Description => _optionModel.GetItemDescription(Key);

		private readonly string _parentKey;
		public string ParentKey => _parentKey;

		public BindableCollection<IMultiComboBoxItem> Children { get; set; }

		public IMultiComboBoxItem Parent { get; set; }

		public bool CanBeSelected => true;

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (value == _isExpanded)
				{
					return;
				}
				_isExpanded = value;
				NotifyOfPropertyChange(() => IsExpanded);
			}
		}

		public void UpdateIsChecked()
		{
			bool? foundChecked;

			// For children {true, true} the result is true, for {false, false} false, and for
			// {true, false} or {null, false} null. With no children both flags are true, so the
			// node becomes checked.
			bool allChild = Children.All(x => x.IsChecked.GetValueOrDefault());
			bool allUnchild = Children.All(x => x.IsChecked == false);

			if (allChild == false && allUnchild == false)
			{
				foundChecked = null;
			}
			else
			{
				foundChecked = allChild;
			}

			// Writes the field instead of IsChecked, so the children are not pushed to the new
			// state again.
			_isChecked = foundChecked;
			NotifyOfPropertyChange(() => IsChecked);
			Parent?.UpdateIsChecked(); // Recursion
		}

		public void SetIsChecked(bool? value)
		{
			// Stopping on an unchanged value also stops the walk downward, so descendants of a
			// node already at that value are not visited.
			if (_isChecked == value)
			{
				return;
			}

			_isChecked = value;
			Children.Apply(c => c.SetIsChecked(value));
			NotifyOfPropertyChange(() => IsChecked);
		}

		public void UpdateTitles()
		{
			NotifyOfPropertyChange(() => DisplayName);
			NotifyOfPropertyChange(() => Description);

			Children?.Apply(child => child.UpdateTitles());
		}

		public CheckboxItemOptionViewModel(string key, IEnumCheckboxListOptionModel optionModel)
		{
			Key = key;
			_optionModel = optionModel;
			Children = new BindableCollection<IMultiComboBoxItem>();
			_parentKey = _optionModel.GetItemCategory(Key);

			_isChecked = false;
			IsExpanded = true;
		}
	}
}
