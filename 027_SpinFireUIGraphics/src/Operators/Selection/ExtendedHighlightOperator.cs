using System;
using Caliburn.Micro;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Selection
{
	/// <summary>
	/// Operator which handles selection (highlighting) of items in the 3D model.
	/// </summary>
	public class ExtendedHighlightOperator : Operator
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly Interactive3DCanvas _interactive3DCanvas;
		private readonly Interactive3DView _interactive3DView;

		private MouseButtons _currentSelectionTriggerMouseButtons; //cached value from the View.
		private SelectedItem _lastSelectedItem;
		private bool _useMouseUp;
		private bool _showMenuOnMouseUp;

		/// <summary>
		/// Message all views that the selection should be cleared.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="updateCanvas"></param>
		private void ClearSelectedItems(MouseState state, bool updateCanvas = true)
		{
			// With Control held the selection is kept, so Control-clicks add to or toggle the
			// current selection rather than replace it.
			if (state.GetModifierKeys().Control())
				return;

			_eventAggregator.PublishOnUIThread(new AssemblyItemSelectedMessage(null, false) { UpdateCanvas = updateCanvas });
			_eventAggregator.PublishOnUIThread(new AnnotationItemSelectedMessage(null) { UpdateCanvas = updateCanvas });
			_eventAggregator.PublishOnUIThread(new MarkupSelectedMessage(null, false, updateCanvas));
			_eventAggregator.PublishOnUIThread(new SectionProfileSelectedMessage(null));
		}

		/// <summary>
		/// Called when operator mouse state is reset.
		/// </summary>
		private void ResetState()
		{
			_useMouseUp = false;
			_lastSelectedItem = null;
			_showMenuOnMouseUp = false;
		}

		private bool ShowContextMenu(SelectedItem item)
		{
			// An assembly item already selected in the browser takes priority over whatever lies
			// under the cursor. It is re-sent with KeepCurrentSelection so the menu acts on the
			// existing selection without replacing it.
			var assemblyItem = _interactive3DCanvas.Browser3DAssemblyViewModel.GetSelectedAssemblyItemModels().Length != 0 ? _interactive3DCanvas.Browser3DAssemblyViewModel.GetSelectedAssemblyItemModels()[0] : null;
			if (assemblyItem != null)
			{
				_eventAggregator.PublishOnUIThread(new AssemblyItemSelectedMessage(assemblyItem, true) { KeepCurrentSelection = true });
				return true;
			}
			if (item?.ItemType == SelectedItem.SelectedItemType.Annotation ||
			    item?.ItemType == SelectedItem.SelectedItemType.AssemblyItem)
			{
				// An item that is already selected is re-published while keeping the current
				// selection. An unselected annotation or part under the cursor only targets the
				// view, and the current selection stays as it is.
				if (item.IsSelected)
				{
					item.ItemSelectedMessage.KeepCurrentSelection = true;
					_eventAggregator.PublishOnUIThread(item.ItemSelectedMessage);
				}
				else
					_eventAggregator.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
				return true;
			}
			// Markups, section planes and section profiles return false, so the caller goes on to
			// handle them as a normal click.
			if (item != null)
				return false;
			_eventAggregator.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
			return true;
		}

		/// <summary>
		/// Handle mouse up.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		private bool HandleMouseUpSelection(MouseState state, SelectedItem item)
		{
			// Only a release over the same type and object as the press-time hit counts as a click
			// on that item. SelectedItem.Equals compares the object by reference, so a fresh
			// wrapper of the same model still matches.
			if (_lastSelectedItem != null && _lastSelectedItem.Equals(item))
			{
				// deselect all views first - no item is deselected
				ClearSelectedItems(state, false);

				if (_lastSelectedItem?.ItemSelectedMessage != null)
				{
					_eventAggregator.PublishOnUIThread(_lastSelectedItem.ItemSelectedMessage);
				}
				else if (_lastSelectedItem?.ItemType == SelectedItem.SelectedItemType.SectionPlane)
				{
					// select the section plane through the section cut model so other views sync to it
					var plane = _lastSelectedItem.Item as SectionPlaneGraphicsModel;
					if (plane != null)
						_interactive3DCanvas.Graphics3DModel.SectionCutModel.SelectPlane(plane, _showMenuOnMouseUp);
				}

				ResetState();
				return true;

			}

			// ResetState clears _showMenuOnMouseUp, so the flag has to be read first or the
			// context-menu branch below could never run.
			var showMenuOnMouseUp = _showMenuOnMouseUp; // cache prior to calling reset state
			ResetState();
			if (!showMenuOnMouseUp)
			{
				ClearSelectedItems(state);
			}
			else
			{
				// A right click on empty space or on a different item selects the graphics view
				// itself instead of clearing the selection, so the menu opens for the view.
				_eventAggregator.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
				return true; // do not update the UI if a context menu will be shown.
			}
			return false; // returning false will mean we update the UI.
		}

		/// <summary>
		/// Determines if a RaldaVo single item selection exists at the current mouse position.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="updateUi"></param>
		/// <returns><see cref="SelectedItem"/> or null if no item is selected</returns>
		// ReSharper disable once CyclomaticComplexity
		private SelectedItem GetSelectedItem(MouseState state, bool updateUi)
		{
			#region Markup selection

			// check markup
			var markup = OperatorUtilities.SelectMarkup(_interactive3DCanvas.Graphics3DModel, _interactive3DView.Graphics3DView, state.GetLocation());
			if (markup != null)
			{
				MarkupSelectedMessage message;
				// An axis-length markup is selected through its parent markup, so the whole markup
				// is highlighted rather than the single axis.
				if (markup.Type == MarkupModel.MarkupType.AxisLength)
				{
					message = new MarkupSelectedMessage(((AxisLengthModel)markup).Parent, updateUi);
				}
				else
				{
					message = new MarkupSelectedMessage(markup, updateUi);
				}
				return new SelectedItem(markup, SelectedItem.SelectedItemType.Markup, message);
			}

			#endregion

			#region Geometry selection
			// An open transform dialog forces face picking, whatever selection mode the model is
			// currently set to.
			var selectionMode = _interactive3DCanvas.Graphics3DModel.TransformModel.IsTransformDialogActive ? SelectionModeOptionModel.SelectionMode.Surface : _interactive3DCanvas.Graphics3DModel.CurrentSelectionMode;
			_interactive3DView.Graphics3DView.GetSelectionResultsAtLocation(state.GetLocation(), out var selectionResults);
			var iterator = selectionResults.GetIterator();
			while (iterator.IsValid())
			{
				var item = iterator.GetItem();

				if (item.ShowPath(out var keyPath) && item.ShowSelectedItem(out var key))
				{
					var component = _interactive3DCanvas.Graphics3DModel.GetComponentFromKey(key);
					
					var assemblyItem = OperatorUtilities.GetAssemblyItem(key, component, keyPath, _interactive3DCanvas.Graphics3DModel, selectionMode, !_interactive3DCanvas.Graphics3DModel.TransformModel.IsTransformDialogActive);
					if (assemblyItem != null)
					{
						if (assemblyItem.Type == AssemblyItemModel.AssemblyItemType.PMI)
						{
							var annotationItem = ((PMIItemModel)assemblyItem).AnnotationPMIItemModel;
							var message = new AnnotationItemSelectedMessage(annotationItem, updateUi);

							return new SelectedItem(
								annotationItem,
								SelectedItem.SelectedItemType.Annotation,
								message) { IsSelected = annotationItem.IsSelected };
						}
						if(assemblyItem.Type == AssemblyItemModel.AssemblyItemType.View)
						{
							var annotationItem = ((ViewItemModel)assemblyItem).AnnotationPMIItemModel;
							var message = new AnnotationItemSelectedMessage(annotationItem, updateUi);
							return new SelectedItem(
								annotationItem,
								SelectedItem.SelectedItemType.Annotation,
								message) { IsSelected = annotationItem.IsSelected };
						}
						// Features, feature groups and sketches are never selected on their own.
						// The walk climbs to the owning Part and selects that part's parent. It
						// relies on every such item having a Part ancestor; otherwise Parent
						// becomes null and the loop throws.
						if ((assemblyItem.Type & (AssemblyItemModel.AssemblyItemType.Feature | AssemblyItemModel.AssemblyItemType.FeatureBranch)) != 0 ||
						    assemblyItem.Type == AssemblyItemModel.AssemblyItemType.FeatureTree)
						{
							//Keep going up the tree until we find the owning part, then select its parent
							while (assemblyItem.Type != AssemblyItemModel.AssemblyItemType.Part)
							{
								assemblyItem = assemblyItem.Parent;
							}
							var parent = assemblyItem.Parent;
							var message1 = new AssemblyItemSelectedMessage(parent, updateUi);
							return new SelectedItem(parent, SelectedItem.SelectedItemType.AssemblyItem, message1) { IsSelected = parent?.AssemblyItemViewModel?.IsSelected ?? false };
						}

						// In face mode a solid hit is narrowed to the face under the cursor via
						// its branch. With no branch the item itself is kept.
						if (selectionMode == SelectionModeOptionModel.SelectionMode.Surface && assemblyItem.IsSolid())
						{
							var assemblyItemBranch = assemblyItem.AssemblyBranchItemModel;
							assemblyItem = assemblyItemBranch != null ? OperatorUtilities.GetAssociatedFace(assemblyItemBranch, key) : assemblyItem;
						}

						return new SelectedItem(assemblyItem, SelectedItem.SelectedItemType.AssemblyItem, new AssemblyItemSelectedMessage(assemblyItem, updateUi))
						{
							IsSelected = assemblyItem.AssemblyItemViewModel?.IsSelected ?? false 
						};
					}
				}
				// Only hits that give both a path and a key are examined. The first hit that
				// resolves to an assembly item wins; later hits are ignored.
				iterator.Next();
			}
			#endregion

			#region Section plane selection
			// Section plane selection has a select event that must be triggered in order to process lock/unlock operations, and ProcessCutting
			// ProcessCutting also needs to be re-triggered if a section cut is turned off or on
			// section translations on non moveable section planes do not depend on the selection events at the moment
			var thisSectionPlane = OperatorUtilities.SelectSectionPlane(_interactive3DCanvas.Graphics3DModel, _interactive3DView.Graphics3DView, state.GetLocation(), out _);
			if (thisSectionPlane != null)
			{
				return new SelectedItem(thisSectionPlane, SelectedItem.SelectedItemType.SectionPlane, null);
			}
			#endregion

			#region Section profile selection

			// return section profile model
			var profile = OperatorUtilities.SelectSectionProfile(selectionResults, _interactive3DCanvas.Graphics3DModel);
			if (profile != null)
			{
				// section profile view must check if it's selected to de-select all other items
				profile.IsSelected = true;
				return new SelectedItem(profile, SelectedItem.SelectedItemType.SectionProfile, new SectionProfileSelectedMessage(profile, updateUi));
			}
			#endregion

			return null;
		}

		#region Selection Item

		/// <summary>
		/// Bag containing item
		/// </summary>
		public class SelectedItem
		{
			private readonly object _item;
			private readonly SelectedItemType _selectedItemType;
			private readonly IItemSelectedMessage _itemSelectedMessage;
			private bool _isSelected;

			/// <summary>
			/// Selected item's type
			/// </summary>
			public SelectedItemType ItemType => _selectedItemType;

			/// <summary>
			/// Returns the <see cref="IItemSelectedMessage"/>.
			/// </summary>
			public IItemSelectedMessage ItemSelectedMessage => _itemSelectedMessage;

			/// <summary>
			/// Returns the selection item
			/// </summary>
			public object Item => _item;

			/// <summary>
			/// Used for items that need a unique message to select.
			/// These items will not be re-selected even if they are currently! selected.
			/// </summary>
			public bool IsSelected
			{
				get { return _isSelected; }
				set { _isSelected = value; }
			}

			/// <summary>
			/// See inherits...
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public override bool Equals(object obj)
			{
				var hit = obj as SelectedItem;
				return (hit != null && hit._selectedItemType == _selectedItemType && hit._item == _item);
			}

			/// <summary>
			/// See inherits...
			/// </summary>
			/// <returns></returns>
			public override int GetHashCode()
			{
				int hashCode = 31;
				// The type is boxed so Combine hashes it as an object, matching Equals, which
				// compares both the type and the item.
				hashCode = HashCodeUtilities.CombineObject(hashCode, _selectedItemType);
				return HashCodeUtilities.CombineObject(hashCode, _item);
			}

			/// <summary>
			/// Selection Item
			/// </summary>
			/// <param name="item"></param>
			/// <param name="selectedItemType"></param>
			/// <param name="itemSelectedMessage"></param>
			protected internal SelectedItem(object item, SelectedItemType selectedItemType, IItemSelectedMessage itemSelectedMessage)
			{
				_item = item;
				_selectedItemType = selectedItemType;
				_itemSelectedMessage = itemSelectedMessage;
			}

			/// <summary>
			/// Item type
			/// </summary>
			public enum SelectedItemType
			{
				/// <summary>
				/// Section profile model item
				/// </summary>
				SectionProfile,
				/// <summary>
				/// Section plane model
				/// </summary>
				SectionPlane,
				/// <summary>
				/// Geometry item
				/// </summary>
				AssemblyItem,
				/// <summary>
				/// Annotations
				/// </summary>
				Annotation,
				/// <summary>
				/// Markup
				/// </summary>
				Markup
			}
		}

	#endregion

		#region Overrides of Operator

		/// <summary>
		/// When enabled this operator will capture all deselection mode mouse events and route them here instead.
		/// </summary>
		/// <param name="in_state"></param>
		/// <returns></returns>
		public override bool IsMouseTriggered(MouseState in_state)
		{
			// When selection is not bound to the right button, any right press still triggers this
			// operator so it can prepare a context menu.
			if (_currentSelectionTriggerMouseButtons != MouseButtons.ButtonRight())
				if (in_state.GetButtons().Right())
					return true;
			
			return base.IsMouseTriggered(in_state);
		}

		/// <summary>
		/// Sets a mouse down event has being processed.
		/// </summary>
		/// <param name="in_state"></param>
		/// <returns></returns>
		public override bool OnMouseMove(MouseState in_state)
		{
			// Any movement between press and release marks the gesture as a drag, which cancels
			// selection on mouse up.
			_useMouseUp = false;
			return false;
		}

		/// <summary>
		/// Select Item
		/// </summary>
		/// <param name="in_state"></param>
		/// <returns></returns>
		public override bool OnMouseUp(MouseState in_state)
		{
			if (!_useMouseUp)
				return false;

			// The right-click flag is passed as updateUi, so the selected-item messages built here
			// only ask for a UI update when a context menu is requested.
			_lastSelectedItem = GetSelectedItem(in_state, _showMenuOnMouseUp);

			// Only when selection is on the left button does a right click mean a context menu. If
			// the menu is not handled, the click falls through to ordinary selection.
			if (_currentSelectionTriggerMouseButtons.Left() && _showMenuOnMouseUp)
			{
				if (ShowContextMenu(_lastSelectedItem))
				{
					ResetState();
					return true;
				}
			}
			return HandleMouseUpSelection(in_state, _lastSelectedItem);
		}

		/// <summary>
		/// Clear model item selection.
		/// </summary>
		/// <param name="in_state"></param>
		/// <returns></returns>
		public override bool OnMouseDown(MouseState in_state)
		{
			ResetState();
			// A Shift press is left to the window-select operator, which uses Shift plus right
			// drag.
			if (in_state.GetModifierKeys().Shift() || !IsMouseTriggered(in_state))
				return false;

			// used to detect a popup menu (Right Click Menu) request
			_showMenuOnMouseUp = !in_state.GetModifierKeys().Control() && (in_state.GetButtons().Right() && !in_state.GetButtons().Left());
			
			_useMouseUp = true;
			return false;
		}
		#endregion Overrides of Operator

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="events"></param>
		/// <param name="interactive3DCanvas"></param>
		/// <param name="interactive3DView"></param>
		public ExtendedHighlightOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
			: base(interactive3DView.SelectionTriggerMouseButtons)
		{
			// cache value from the view
			_currentSelectionTriggerMouseButtons = interactive3DView.SelectionTriggerMouseButtons;

			_eventAggregator = events;
			_interactive3DCanvas = interactive3DCanvas;
			_interactive3DView = interactive3DView;
		}
	}
}
