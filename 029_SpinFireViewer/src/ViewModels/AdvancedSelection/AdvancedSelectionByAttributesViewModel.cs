/*
 * Builds an attribute-based selection tab from an assembly tree. PopulateAttributes walks the tree
 * breadth-first and groups every item's tags by attribute name. Setting ActiveAttribute regroups
 * that attribute's entries by value into selectable list items. When the user selects values,
 * OnSelectionChanged gathers the assembly items behind them and publishes one multi-select
 * message. The constructor needs this order: attributes are gathered first, then the first one is
 * made active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.ViewModels.Assembly;

namespace SpinFire.Viewer.ViewModels.AdvancedSelection
{
	public class AdvancedSelectionByAttributesViewModel : AdvancedSelectionTabViewModel
	{
		public struct Attribute
		{
			private string m_Name;
			private List<KeyValuePair<AssemblyItemModel, string>> _connectedAssemblyItemModelsAndValues;

			public string Name
			{
				readonly get => m_Name;
				set => m_Name = value;
			}

			/// <summary>
			/// Counts (item, value) pairs, not distinct values, so one item carrying the same
			/// attribute twice counts twice.
			/// </summary>
			public int Count => ConnectedAssemblyItemModelsAndValues.Count;

			public List<KeyValuePair<AssemblyItemModel, string>> ConnectedAssemblyItemModelsAndValues
			{
				readonly get => _connectedAssemblyItemModelsAndValues;
				set => _connectedAssemblyItemModelsAndValues = value;
			}

			public Attribute(string name)
			{
				Name = name;
				ConnectedAssemblyItemModelsAndValues = new List<KeyValuePair<AssemblyItemModel, string>>();
			}
		}

		public Attribute _activeAttribute;

		public List<Attribute> Attributes
		{
			get => m_Attributes;
			set => m_Attributes = value;
		}

		public Attribute ActiveAttribute
		{
			get => _activeAttribute;
			set
			{
				_activeAttribute = value;

				PopulateAttributeValues();

				// PopulateAttributeValues assigns through a setter that raises no change
				// notification, so the view learns of the new value list here.
				NotifyOfPropertyChange(() => ActiveAttributes);
			}
		}

		public List<AdvancedSelectionAttributeListItemModel> ActiveAttributes
		{
			get => m_ActiveAttributes;
			set => m_ActiveAttributes = value;
		}

		public List<AdvancedSelectionAttributeListItemModel> SelectedItems
		{
			// Rebuilt on every access, so each caller gets a fresh list reflecting the current
			// IsSelected flags.
			get { return ActiveAttributes.Where(a => a.IsSelected).ToList(); }
		}

		private List<Attribute> m_Attributes;
		private List<AdvancedSelectionAttributeListItemModel> m_ActiveAttributes;

		public override bool IsAnythingSelected
		{
			get { return ActiveAttributes.Any(a => a.IsSelected); }
		}

		public override void ClearSelected()
		{
			// While this flag is set, OnSelectionChanged returns early if deselecting items raises
			// it, so clearing publishes no new selection.
			_areItemsBeingCleared = true;

			SelectedItems.Apply(a => a.IsSelected = false);

			_areItemsBeingCleared = false;
		}

		public override void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_areItemsBeingCleared) return;

			// The selection-model handler is detached while this method changes the 3D selection
			// and reattached at the end, so those changes are not fed back into the advanced
			// selection.
			_browser3DAssemblyViewModel.SelectionModel.SelectionChanged -= _advancedSelectionViewModel.SelectedItemsOnCollectionChanged;

			_advancedSelectionViewModel.ClearColorSelection();

			_browser3DAssemblyViewModel.Children[0].AssemblyItemModel.Graphics3DModel.ClearCurrentSelection();

			var listOfItems = new List<AssemblyItemModel>();

			foreach (var item in SelectedItems)
			{
				listOfItems.AddRange(item.ConnectedAssemblyItemModels);
			}

			// Only a non-empty selection resets the cleared flag; an empty one still publishes a
			// message, with an empty list.
			if (listOfItems.Count != 0) _advancedSelectionViewModel.HaveItemsBeenCleared = false;

			_events.PublishOnUIThread(new AssemblyItemMultiSelectMessage(listOfItems, false));

			_browser3DAssemblyViewModel.Children[0].AssemblyItemModel.Graphics3DModel.RefreshUpdateCanvas();
			_browser3DAssemblyViewModel.SelectionModel.SelectionChanged += _advancedSelectionViewModel.SelectedItemsOnCollectionChanged;
		}

		/// <summary>
		/// Groups the active attribute's entries by value: for example, (A,"steel"), (B,"steel")
		/// and (C,"alu") give two list items, "steel" linked to A and B, and "alu" linked to C.
		/// </summary>
		public void PopulateAttributeValues()
		{
			var attributeValues = new Dictionary<string, AdvancedSelectionAttributeListItemModel>();
			foreach (var attribute in ActiveAttribute.ConnectedAssemblyItemModelsAndValues)
			{
				if (attributeValues.ContainsKey(attribute.Value))
				{
					attributeValues[attribute.Value].ConnectedAssemblyItemModels.Add(attribute.Key);
				}
				else
				{
					attributeValues[attribute.Value] = new AdvancedSelectionAttributeListItemModel(attribute.Value, _events);
					attributeValues[attribute.Value].ConnectedAssemblyItemModels.Add(attribute.Key);
				}
			}
			this.ActiveAttributes = attributeValues.Values.ToList();
		}

		public void PopulateAttributes()
		{
			// base model has no valid attributes
			var assemblyItemModels = new List<AssemblyItemModel> { _browser3DAssemblyViewModel.Children[0].AssemblyItemModel };
			var attributes = new Dictionary<string, Attribute>();

			// The list works as a FIFO queue: items are taken from the front and children
			// appended, giving a breadth-first walk.
			while (assemblyItemModels.Count > 0)
			{
				var assemblyItemModel = assemblyItemModels[0];
				assemblyItemModels.RemoveAt(0);

				// Tags of CADModel items are not collected, but their children can still be queued
				// below.
				if (assemblyItemModel.Type != AssemblyItemModel.AssemblyItemType.CADModel)
					foreach (var tag in assemblyItemModel.GetAttributes())
					{
						if (tag.Name == "GeneratedName")
							continue;

						// Attribute is a struct, so the dictionary returns a copy; the Add still
						// takes effect because the copy shares the same list reference.
						if (attributes.ContainsKey(tag.Name))
							attributes[tag.Name].ConnectedAssemblyItemModelsAndValues.Add(new KeyValuePair<AssemblyItemModel, string>(assemblyItemModel, tag.Value));
						else
						{
							attributes[tag.Name] = new Attribute(tag.Name);
							attributes[tag.Name].ConnectedAssemblyItemModelsAndValues.Add(new KeyValuePair<AssemblyItemModel, string>(assemblyItemModel, tag.Value));
						}
					}

				// Descends only into branches that have children and whose type has neither the
				// ReferenceModel nor the Attributes flag; children of type ReferenceModel or Tubes
				// are never queued.
				if (assemblyItemModel.AssemblyBranchItemModel != null && assemblyItemModel.AssemblyBranchItemModel.Children.Count > 0 &&
					(assemblyItemModel.Type &
					 (AssemblyItemModel.AssemblyItemType.ReferenceModel | AssemblyItemModel.AssemblyItemType.Attributes)) == 0)
					assemblyItemModels.AddRange(assemblyItemModel.AssemblyBranchItemModel.Children.Where(a => a.Type != AssemblyItemModel.AssemblyItemType.ReferenceModel && a.Type != AssemblyItemModel.AssemblyItemType.Tubes));
			}

			Attributes = attributes.Values.ToList();
		}

		public AdvancedSelectionByAttributesViewModel(IEventAggregator events, Browser3DAssemblyViewModel browser3DAssemblyViewModel, AdvancedSelectionViewModel advancedSelectionViewModel) : base(events, browser3DAssemblyViewModel, advancedSelectionViewModel)
		{
			// If no attributes are found, no attribute is made active and ActiveAttributes is set
			// to an empty list, so SelectedItems and IsAnythingSelected have a list to read.
			PopulateAttributes();
			// When the tree yields no attributes, the value list starts empty.
			if (Attributes.Count > 0)
				ActiveAttribute = Attributes[0];
			else
				ActiveAttributes = new List<AdvancedSelectionAttributeListItemModel>();
		}
	}
}
