using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Selection
{
	/// <summary>
	/// Operator to handle window selection (include/ exclude) regions
	/// </summary>
	public abstract class WindowSelectOperator : RectangleOperator
	{
		/// <summary>
		/// Event aggregator
		/// </summary>
		protected readonly IEventAggregator _events;

		/// <summary>
		/// Any override of this window select will have to provide a method to clear the active selection
		/// </summary>
		protected abstract void ClearSelection();

		/// <summary>
		/// Any override of this window select will have to provide a method to process the selection results
		/// </summary>
		protected abstract void HighlightSelection(SelectionResults selectionResults, bool reverseSelection);

		#region Overrides of RectangleOperator
		public override bool OnMouseDown(MouseState in_state)
		{
			// show only while shift and right mouse press
			if (!in_state.GetModifierKeys().Shift() || !in_state.GetButtons().Right())
				return false;

			// clear selection
			if (!in_state.GetModifierKeys().Control())
				ClearSelection();

			base.OnMouseDown(in_state);
			return true;
		}

		public override bool OnMouseUp(MouseState in_state)
		{
			if (!_dragging)
				return false;

			base.OnMouseUp(in_state);

			WindowPoint vecB = in_state.GetLocation();
			// The corners are ordered so dragging in any direction gives a valid rectangle. For
			// example, a press at (0.4, 0.2) and a release at (-0.1, 0.5) give x from -0.1 to 0.4
			// and y from 0.2 to 0.5.
			float xLo = Math.Min(_p1.x, vecB.x);
			float xHi = Math.Max(_p1.x, vecB.x);
			float yLo = Math.Min(_p1.y, vecB.y);
			float yHi = Math.Max(_p1.y, vecB.y);

			// select with bounding box
			HPS.Rectangle selectionRect = new HPS.Rectangle(xLo, xHi, yLo, yHi);

			ulong select;
			SelectionResults selectionResults;
			// Selectability is a shared push/pop stack on the view. The lock keeps another
			// selection from running between the push and the pop, which would leave the stack
			// unbalanced. If SelectByArea throws, the pop is skipped.
			lock (_interactiveView.GraphicsView.SelectabilityLockObject)
			{
				// Only faces, markers, vertices, text and lines can be picked during the area
				// select; all other geometry stays unselectable.
				_interactiveView.GraphicsView.PushSelectability(GraphicsView.DisabledSelectability
					.SetFaces(Selectability.Value.On)
					.SetMarkers(Selectability.Value.On)
					.SetVertices(Selectability.Value.On)
					.SetText(Selectability.Value.On)
					.SetLines(Selectability.Value.On));

				select = _interactiveView.GraphicsView.WindowKey.GetSelectionControl().SelectByArea(
					selectionRect,
					_interactiveCanvas.GraphicsModel.StyleManager.GeneralSelectionOptionsVisibleOnly,
					out selectionResults);

				_interactiveView.GraphicsView.PopSelectability();
			}

			// A count of zero means nothing was inside the rectangle, so the existing selection is
			// left untouched.
			if (select > 0)
			{
				HighlightSelection(selectionResults, in_state.GetModifierKeys().Control());
			}
			return false;
		}

		protected WindowSelectOperator(IEventAggregator events, InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
		:base(interactiveCanvas, interactiveView)
		{
			//Set hotkeys
			SetMouseTrigger(interactiveView.SelectionTriggerMouseButtons);
			SetModifierTrigger(ModifierKeys.KeyShift());
			_events = events;
		}
		#endregion Overrides of RectangleOperator
	} // WindowSelectOperator

	/// <summary>
	/// Window select on 3D canvas.
	/// </summary>
	public class WindowSelect3DOperator : WindowSelectOperator
	{
		private readonly Interactive3DCanvas _interactive3DCanvas;

		/// <summary>
		/// Highlights selection. Called when mouse up is processed.
		/// </summary>
		/// <param name="selectionResults"></param>
		/// <param name="reverseSelection"></param>
		protected override void HighlightSelection(SelectionResults selectionResults, bool reverseSelection)
		{
			var selectedAssemblyItems = new HashSet<AssemblyItemModel>();
			var selectedAnnotations = new HashSet<AnnotationItemModel>();
			var selectedMarkups = new HashSet<MarkupModel>();
			var selectedSectionProfiles = new HashSet<SectionProfileModel>();
			var selectedKeys = new HashSet<KeyPath>(); // for removing duplicates from selection with faces mode enabled

			using (var selectItemIterator = selectionResults.GetIterator())
			{
				while (selectItemIterator.IsValid())
				{
					var selectedItem = selectItemIterator.GetItem();
					// The iterator is advanced first so every continue below moves on to the next
					// hit.
					selectItemIterator.Next();

					selectedItem.ShowPath(out var keyPath);
					Component component = null;

					// ReSharper disable once InlineOutVariableDeclaration - but we want to assign for clarity
					Key hsKey;
					if (selectedItem.ShowSelectedItem(out hsKey))
					{
						component = _interactive3DCanvas.Graphics3DModel.GetComponentFromKey(hsKey);
					}
					
					// get the selection mode
					var selectionMode = _interactive3DCanvas.Graphics3DModel.TransformModel.IsTransformDialogActive ? SelectionModeOptionModel.SelectionMode.Surface : _interactive3DCanvas.Graphics3DModel.CurrentSelectionMode;
					// if in face selection mode we need to remove key path duplicates by default from augmentedKey
					if (selectionMode == SelectionModeOptionModel.SelectionMode.Surface)
					{
						// In face mode one face can be returned several times under the same key
						// path. Only the first is kept.
						if (selectedKeys.Contains(keyPath))
						{
							continue;
						}
						selectedKeys.Add(keyPath);
					}

					// if item is in PMI // get the annotation here 
					var assemblyItem = OperatorUtilities.GetAssemblyItem(hsKey, component, keyPath, _interactive3DCanvas.Graphics3DModel, selectionMode, !_interactive3DCanvas.Graphics3DModel.TransformModel.IsTransformDialogActive);
					if (assemblyItem != null)
					{
						if (assemblyItem.Type == AssemblyItemModel.AssemblyItemType.PMI)
						{
							
							selectedAnnotations.Add(((SpinFire.Graphics.Models.Assembly.PMIItemModel)assemblyItem).AnnotationPMIItemModel);
							continue;
						}

						if (assemblyItem.Type == AssemblyItemModel.AssemblyItemType.View)
						{
							selectedAnnotations.Add(((SpinFire.Graphics.Models.Assembly.ViewItemModel)assemblyItem).AnnotationPMIItemModel);
							continue;
						}

						// check monolithic hierarchy, face model has no branch
						if (selectionMode == SelectionModeOptionModel.SelectionMode.Part)
						{
							// In body mode, an item whose branch has children stands for a body.
							// Only solids add their faces, and any other branch item is dropped.
							if (assemblyItem.AssemblyBranchItemModel?.Children != null &&
							    assemblyItem.AssemblyBranchItemModel.Children.Count > 0)
							{
								// result is a body, so we should only select faces if the item has a body as parent; otherwise we should not have result
								if (assemblyItem.IsSolid())
								{
									OperatorUtilities.GetAssociatedFaces(assemblyItem.AssemblyBranchItemModel, hsKey,
										ref selectedAssemblyItems);
								}

								continue;
							}
						}
						// only faces in monolithic TC show no children in assembly item - don't need a special case
						selectedAssemblyItems.Add(assemblyItem);
						continue;
					}

					// if item is geometry markup
					var markup = OperatorUtilities.GetMarkup(hsKey, _interactive3DCanvas.Graphics3DModel);
					if (markup != null)
					{
						selectedMarkups.Add(markup);
					}

					// section profile
					var profile = OperatorUtilities.GetSectionProfile(hsKey, _interactive3DCanvas.Graphics3DModel);
					if (profile != null)
					{
						selectedSectionProfiles.Add(profile);
					}
				}

				//publish multi selects

				if (selectedAssemblyItems.Count > 0)
				{
					_events.PublishOnUIThread(new AssemblyItemMultiSelectMessage(selectedAssemblyItems.ToList(), reverseSelection));
				}

				if (selectedAnnotations.Count > 0)
				{
					_events.PublishOnUIThread(new AnnotationItemMultiSelectMessage(selectedAnnotations.ToList(), reverseSelection, false, true));
				}

				if (selectedMarkups.Count > 0)
				{
					_events.PublishOnUIThread(new MarkupMultiSelectMessage(selectedMarkups.ToList(), reverseSelection));
				}

				if (selectedSectionProfiles.Count > 0)
				{
					foreach (var sectionProfile in selectedSectionProfiles)
					{
						// With Control held each profile toggles; otherwise every profile is
						// selected. For example, an already selected profile under Control becomes
						// unselected.
						bool select = !reverseSelection || !sectionProfile.IsSelected;
						sectionProfile.IsSelected = select;
					}
					_events.PublishOnUIThread(new SectionProfileMultiSelectMessage());
				}

				// The canvas is refreshed once, after all messages are published, and only if
				// something was hit.
				if (selectedAssemblyItems.Count > 0 || selectedAnnotations.Count > 0 || selectedMarkups.Count > 0 || selectedSectionProfiles.Count > 0)
				{
					_interactive3DCanvas.Graphics3DModel.RefreshUpdateCanvas();
				}
			}
		}

		/// <summary>
		/// Clears selection in the 3d view.
		/// </summary>
		protected override void ClearSelection()
		{
			_events.PublishOnUIThread(new AssemblyItemSelectedMessage(null, false));
			_events.PublishOnUIThread(new AnnotationItemSelectedMessage(null));
			_events.PublishOnUIThread(new MarkupSelectedMessage(null, false));
			_events.PublishOnUIThread(new SectionProfileSelectedMessage(null));
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="events"></param>
		/// <param name="interactive3DCanvas"></param>
		/// <param name="interactive3DView"></param>
		public WindowSelect3DOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
			:base(events, interactive3DCanvas, interactive3DView)
		{
			_interactive3DCanvas = interactive3DCanvas;
		}
	}

	/// <summary>
	/// Window select on 2D canvas.
	/// </summary>
	public class WindowSelect2DOperator : WindowSelectOperator
	{
		private readonly Interactive2DCanvas _interactive2DCanvas;

		/// <summary>
		/// Highlights selection. Called when mouse up is processed.
		/// </summary>
		/// <param name="selectionResults"></param>
		/// <param name="addToCurrentSelection"></param>
		protected override void HighlightSelection(SelectionResults selectionResults, bool addToCurrentSelection)
		{
			var selectedDrawingItems = new HashSet<DrawingItemModel>();
			var selectedMarkups = new HashSet<MarkupModel>();
			var selectedKeys = new HashSet<KeyPath>(); // for removing duplicates from selection with faces mode enabled

			using (var selectItemIterator = selectionResults.GetIterator())
			{
				while (selectItemIterator.IsValid())
				{
					var selectedItem = selectItemIterator.GetItem();

					selectedItem.ShowPath(out var keyPath);
					
					// ReSharper disable once InlineOutVariableDeclaration - but we want to assign for clarity
					Key hsKey;
					if (selectedItem.ShowSelectedItem(out hsKey))
					{
						// remove duplicates - apply for all 2d geometries
						if (selectedKeys.Contains(keyPath))
						{
							selectItemIterator.Next();
							continue;
						}
						selectedKeys.Add(keyPath);

						// check if the item belongs to a drawing item
						var drawingItem = OperatorUtilities.SelectDrawingItem(hsKey, keyPath, _interactive2DCanvas.Graphics2DModel);
						if (drawingItem != null)
						{
							selectedDrawingItems.Add(drawingItem);
						}
					}

					// markup
					var markup = OperatorUtilities.GetMarkup(hsKey, _interactive2DCanvas.Graphics2DModel);
					if (markup != null)
					{
						selectedMarkups.Add(markup);
					}
					selectItemIterator.Next();
				}

				if (selectedDrawingItems.Count > 0)
				{
					_events.PublishOnUIThread(new DrawingItemMultiSelectMessage(selectedDrawingItems.ToList(), addToCurrentSelection));
				}

				if (selectedMarkups.Count > 0)
				{
					// Markups are always added to the current selection, whatever the Control
					// state passed to the drawing items.
					_events.PublishOnUIThread(new MarkupMultiSelectMessage(selectedMarkups.ToList(), true));
				}

				if (selectedDrawingItems.Count > 0 || selectedMarkups.Count > 0)
				{
					_interactive2DCanvas.Graphics2DModel.UpdateCanvas();
				}
			}
		}

		/// <summary>
		/// Clears 2D selection.
		/// </summary>
		protected override void ClearSelection()
		{
			_events.PublishOnUIThread(new DrawingItemSelectedMessage(null));
			_events.PublishOnUIThread(new MarkupSelectedMessage(null, false));
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="events"></param>
		/// <param name="interactive2DCanvas"></param>
		/// <param name="interactive2DView"></param>
		public WindowSelect2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas, Interactive2DView interactive2DView)
: base(events, interactive2DCanvas, interactive2DView)
		{
			_interactive2DCanvas = interactive2DCanvas;
		}
	}
}
