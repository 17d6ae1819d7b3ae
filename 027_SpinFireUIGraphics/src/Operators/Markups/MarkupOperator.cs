/*
 * Runs the generic core of interactive markup tools (measurements and annotations), driven by
 * mouse and keyboard events that per-view GraphicsViewMarkupOperator instances forward to it. A
 * subclass supplies an ordered array of selected-item models through GetSelectedItems, and clicks
 * walk through them by index. When no item is left, DrawMarkup asks the subclass's CreateMarkup
 * for a MarkupModel, which may then follow the mouse until the next mouse-up. Finish and
 * StopMeasurement then either commit the markup, publishing a MarkupCreatedMessage, or cancel the
 * measurement. The first attached view activates the operator and the last detached view
 * deactivates it, while a shared highlighting root segment is included into every attached view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Managers;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Markups.Notes.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using OperatorUtilities = SpinFire.UI.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.UI.Graphics.Operators.Markups
{
	/// <summary>
	/// A base of markup operator. It is used for measurements and annotations. 
	/// </summary>
	/// <typeparam name="TInteractiveCanvas">The type of an interactive canvas to which this  markup operator is used</typeparam>
	/// <typeparam name="TInteractiveView">The type of an interactive view on which this  markup operator is used.</typeparam>
	public class MarkupOperator<TInteractiveCanvas, TInteractiveView> : IMarkupOperatorManager, IDisposable
		where TInteractiveCanvas : InteractiveCanvas
		where TInteractiveView : InteractiveView
	{
		/// <summary>
		/// Largest distance between the current and the previous click point, as window points cast
		/// to Point, for two clicks to count as the same spot in the double-click and right-button
		/// checks.
		/// </summary>
		private const float MaximumSelectedItemDistance = 0.02f;

		/// <summary>
		/// Per-view operators registered by OnViewAttached and removed by OnViewDetached;
		/// AttachedInteractiveViews is built from this list in attach order.
		/// </summary>
		private readonly List<GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView>> _attachedGraphicsViewMarkupOperators;
		/// <summary>
		/// Maps each attached interactive view to the IncludeKey returned when the highlighting
		/// segment was included into it, so OnViewDetached can delete that include.
		/// </summary>
		private readonly IDictionary _highlightingIncludeSegments;
		/// <summary>
		/// Time of the previous selection mouse-up; null means there is no earlier click to pair
		/// into a double click. Cleared after a double click and in Deactivate.
		/// </summary>
		private double? _lastTime;
		private bool _disposed;
		private MarkupOperatorOptions _options;
		/// <summary>
		/// Counts attached views: going from 0 to 1 calls Activate, and going back to 0 calls
		/// Deactivate.
		/// </summary>
		private int _attachedCount;
		/// <summary>
		/// Point of the previous selection mouse-up, compared with the next one for double-click
		/// and right-button validation.
		/// </summary>
		private Point _selectedItemPoint;
		/// <summary>
		/// Window point captured on mouse down; mouse-up compares against it to tell a click with
		/// no movement.
		/// </summary>
		private WindowPoint _selectedItemWindowPoint;
		/// <summary>
		/// True only when the last mouse down used the right button and OnRightMouseDown accepted
		/// it; the right-button validation on mouse-up requires it.
		/// </summary>
		private bool _lastIsRightHandedButton;
		/// <summary>
		/// Index into SelectedItems of the item being picked. It is -1 from construction and after
		/// Deactivate, so SelectedItem is null; Reset sets it to 0 and ActivateNextSelectedItem
		/// increments it.
		/// </summary>
		private int _selectedItemIndex;
		/// <summary>
		/// Filled lazily from GetSelectedItems; a null result is requested again on every access to
		/// SelectedItems.
		/// </summary>
		private SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] _selectedItems;
		/// <summary>
		/// Per-item message keys, rebuilt when still null or when UpdateInformationMessages is
		/// true.
		/// </summary>
		private Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> _informationMessageKeysBySelectedItemModels;

		#region Fields

		/// <summary>
		/// Coordinate space into which mouse positions are converted for placing and dragging the
		/// markup; World unless the constructor is given another.
		/// </summary>
		protected readonly Coordinate.Space _markupSpace;
		protected readonly IEventAggregator _events;
		protected IMeasurementInformationPanel _informationPanel;
		/// <summary>
		/// View in which the measurement was completed. It decides which views get the markup and
		/// is cleared when the last view detaches.
		/// </summary>
		protected TInteractiveView _interactiveViewActivatedMeasurement;
		/// <summary>
		/// Enables finishing a sequence item by double click; set to true by the constructor.
		/// </summary>
		protected bool _finishOnDoubleClick;
		/// <summary>
		/// Markup position in markup space. Each drag step translates the markup by the difference
		/// between the new point and this one, then stores the new point.
		/// </summary>
		protected Point _lastPoint;
		/// <summary>
		/// Root segment created by the constructor and tagged with the highlight-geometry signature
		/// as user data.
		/// </summary>
		private readonly SegmentKey _highlightingSegmentKey;
		protected SegmentKey HighlightingSegmentKey => _highlightingSegmentKey;
		/// <summary>
		/// Explicit panel setting; while null, ShowMeasurementInformationPanel falls back to the
		/// graphics model's value.
		/// </summary>
		protected bool? _showMeasurementInformationPanel;
		private MouseButtons _lastMouseUpButtons;
		private ICursorModel _cursorModel;
		/// <summary>
		/// Target position used by MoveMarkUpToPoint.
		/// </summary>
		private Point _point;

		protected List<TInteractiveView> AttachedInteractiveViews =>
			_attachedGraphicsViewMarkupOperators.Select(x => x.InteractiveView).ToList();

		protected SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] SelectedItems => _selectedItems ??=
			GetSelectedItems();

		/// <summary>
		/// Returns null whenever the index is out of range. With 3 items, index 3 after the last
		/// advance gives null, which ActivateNextSelectedItem uses to detect the end of the
		/// sequence.
		/// </summary>
		protected SelectedItemModel<TInteractiveCanvas, TInteractiveView> SelectedItem
		{
			get
			{
				if (SelectedItems == null || _selectedItemIndex < 0 || _selectedItemIndex >= SelectedItems.Length)
				{
					return null;
				}

				return SelectedItems[_selectedItemIndex];
			}
		}

		/// <summary>
		/// Subclasses return true to rebuild the per-item message keys on every request.
		/// </summary>
		protected virtual bool UpdateInformationMessages => false;

		protected MouseButtons LastMouseUpButtons
		{
			get => _lastMouseUpButtons;
			private set => _lastMouseUpButtons = value;
		}

		/// <summary>
		/// When true, a new markup is overlaid, highlighted and dragged with the mouse until the
		/// next mouse-up. When false, DrawMarkup calls Finish at once.
		/// </summary>
		protected virtual bool IsMarkupDraggingAfterCreating => true;

		protected virtual ICursorModel CursorModel { get => _cursorModel; set => _cursorModel = value; }

		protected Point CoordinatePoint { get => _point; set => _point = value; }

		/// <summary>
		/// When set, OnMouseMove returns right after the panel check, so there is no dragging or
		/// hover highlighting.
		/// </summary>
		protected bool IsNonAnchorCoordinateDefinedMarkup { get; set; }

		#endregion Fields


		#region Public Properties

		public virtual bool IsUsedForMeasurement => true;

		public virtual bool ShowMeasurementInformationPanel
		{
			get => _showMeasurementInformationPanel ?? InteractiveCanvas.GraphicsModel.ShowMeasurementInformationPanel;
			protected set => _showMeasurementInformationPanel = value;
		}

		public TInteractiveCanvas InteractiveCanvas { get; }
		public bool Dragging { get; private set; }
		public bool MarkupCreated { get; private set; }
		public MarkupModel MarkupModel { get; private set; }

		/// <summary>
		/// Uses the panel's lock state when a panel is set and the graphics model's setting
		/// otherwise; false whenever the lock tool is hidden. StopMeasurement uses it to choose
		/// between keeping the markup and starting over, or cancelling.
		/// </summary>
		public virtual bool IsLockToolChecked => IsLockToolVisible &&
		                                         (_informationPanel != null && _informationPanel.IsLockToolChecked ||
		                                          _informationPanel == null &&
		                                          InteractiveCanvas.GraphicsModel.IsLockToolEnabled);

		/// <summary>
		/// Hidden for non-measurement operators and for PhysicalPropertiesOperator.
		/// </summary>
		public bool IsLockToolVisible => IsUsedForMeasurement && !(this is PhysicalPropertiesOperator);

		public string MeasurementDisplayNameResourceKey { get; set; }

		public MarkupOperatorOptions Options
		{
			// Created on first access through InitializeOptionsInstance; a null result is asked
			// for again on later accesses.
			get => _options ??= InitializeOptionsInstance();
			protected set => _options = value;
		}

		public string Message { get; set; }

		/// <summary>
		/// Options are shown when the panel is locked. Otherwise they show only before dragging or
		/// creation starts, and only when the options are none of the listed note-operator option
		/// types.
		/// </summary>
		public bool ShowOptions =>
			Options != null &&
			(LockInformationPanel ||
			 !Dragging &&
			 !MarkupCreated &&
			 Options.GetType() != typeof(Surface3DNoteOperatorOptions) &&
			 Options.GetType() != typeof(NoteOperator3DOptions) &&
			 Options.GetType() != typeof(NoteOperator2DOptions) &&
			 Options.GetType() != typeof(NoteOperator2DFor3DModelOptions) &&
			 Options.GetType() != typeof(NoteOperator2DFor2DModelOptions));

		public bool? IsLockToolEnabled { get; set; }

		public virtual bool HyperlinkIsVisible => IsUsedForMeasurement;

		public virtual string DisplayNamePostfixResourceKey => IsUsedForMeasurement ? "Measurement" : null;

		public bool IsConnectedTo3DModel => InteractiveCanvas.GraphicsModel.Type == DocumentType.Document3D;

		public virtual bool LockInformationPanel => false;

		public bool IsMarkupDrawingActive { get; set; }

		private void ActivateSelectedItem()
		{
			SelectedItem.Activate();
		}

		private void DeactivateSelectedItem()
		{
			SelectedItem.Deactivate();
		}

		#endregion Public Properties

		#region Private Methods

		/// <summary>
		/// An active magnifying glass takes precedence and maps the mouse to its target camera
		/// point. Otherwise the cursor model may adjust the point, and without one the raw mouse
		/// location is used.
		/// </summary>
		private WindowPoint GetActualPointByMouseState(TInteractiveView interactiveView, MouseState mouseState)
		{
			var mousePoint = mouseState.GetLocation();

			var magnifyingGlassOperator = interactiveView.MagnifyingGlassOperator;

			if (magnifyingGlassOperator != null)
			{
				return magnifyingGlassOperator.TargetCameraPoint(mousePoint);
			}

			return CursorModel?.UpdatePoint(interactiveView, mouseState) ?? mousePoint;
		}

		private void CompleteMarkupCreation()
		{
			Execute.OnUIThread(CompleteMarkupCreationInner);
		}

		/// <summary>
		/// Shows the current item's message in the panel when a panel is set and the message is not
		/// empty.
		/// </summary>
		private void ActivateSelectedItemInner()
		{
			if (_informationPanel != null)
			{
				var information = GetInformationForSelectedItem();

				if (!string.IsNullOrEmpty(information))
				{
					_informationPanel.ShowInformationMessage(information);
				}
			}
		}

		private void CloseInformationPanel()
		{
			Execute.OnUIThread(DeactivateSelectedItemInner);
		}

		private void DeactivateSelectedItemInner()
		{
			_informationPanel?.CloseInformationPanel();
		}

		/// <summary>
		/// With no current item, returns the placement hint while dragging and null otherwise. An
		/// explicit Message overrides everything; otherwise the subclass's per-item key is used,
		/// falling back to the item's own resource key.
		/// </summary>
		private string GetInformationForSelectedItem()
		{
			if (SelectedItem == null)
			{
				if (Dragging)
				{
					return "ClickOnSceneToPlaceMeasurement";
				}

				return null;
			}

			if (!string.IsNullOrEmpty(Message))
			{
				return Message;
			}

			if (_informationMessageKeysBySelectedItemModels == null || UpdateInformationMessages)
			{
				_informationMessageKeysBySelectedItemModels = GetInformationMessageKeysBySelectedItemModel();
			}

			return _informationMessageKeysBySelectedItemModels == null ||
			       !_informationMessageKeysBySelectedItemModels.ContainsKey(SelectedItem)
				? SelectedItem.InformationMessageResourceKey
				: _informationMessageKeysBySelectedItemModels[SelectedItem];
		}

		/// <summary>
		/// Commits or discards the markup in progress. A kept markup first loses its drag highlight
		/// and overlay. In 3D, if the activated view accepts it through AddMarkup, it is drawn in
		/// user-view instances and announced with that view; otherwise it is drawn in all attached
		/// 3D views and announced with no view. MarkupModel is cleared in both cases, and the flags
		/// are reset even when nothing was created.
		/// </summary>
		private void CompleteMarkupCreationInner()
		{
			if (MarkupCreated)
			{
				if (CheckWhetherMarkupCanBeCreated())
				{
					if (IsMarkupDraggingAfterCreating)
					{
						MarkupModel.UnhighlightForDragging();
						MarkupModel.SetOverlay(false);
					}

					if (InteractiveCanvas.GraphicsModel is Graphics3DModel graphics3DModel &&
					    _interactiveViewActivatedMeasurement.GraphicsView is Graphics3DView graphics3DView)
					{
						if (_interactiveViewActivatedMeasurement != null && graphics3DView.AddMarkup(MarkupModel))
						{
							graphics3DModel.DrawInUserViewInstances(MarkupModel, graphics3DView);
							_events.PublishOnUIThread(new MarkupCreatedMessage(MarkupModel, graphics3DView,
								ShowMeasurementInformationPanel, true));
						}
						else
						{
							graphics3DModel.DrawInAllViews(MarkupModel,
								AttachedInteractiveViews.ConvertAll(interactiveView =>
									interactiveView.GraphicsView as Graphics3DView));
							_events.PublishOnUIThread(new MarkupCreatedMessage(MarkupModel, null,
								ShowMeasurementInformationPanel, true));
						}
					}
					else
					{
						_events.PublishOnUIThread(new MarkupCreatedMessage(MarkupModel, null,
							ShowMeasurementInformationPanel, true));
					}
				}
				else
				{
					MarkupModel.DeleteGraphicsModels();
				}

				MarkupModel = null;
			}

			Dragging = false;
			MarkupCreated = false;
		}

		/// <summary>
		/// Republishes the panel request while the panel is closed and an item index is active, so
		/// moving the mouse reopens the panel.
		/// </summary>
		private void CheckWhetherTheMeasurementPanelIsNotOpenedAndShowIt()
		{
			if (_informationPanel == null && ShowMeasurementInformationPanel && _selectedItemIndex != -1)
			{
				_events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(this,
					GetInformationForSelectedItem()));
			}
		}

		#endregion Private Methods
		
		#region Virtual Methods

		protected virtual bool CheckWhetherMarkupCanBeCreated() => true;

		protected void UpdateGraphicsViews()
		{
			InteractiveCanvas.GraphicsModel.RefreshUpdateCanvas();
		}

		protected virtual SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
		{
			return null;
		}

		protected virtual void BeforeActivateNextSelectedItem()
		{
		}

		/// <summary>
		/// Deactivates the current item, so the current item must be non-null, then advances the
		/// index. On success it activates the new item and posts its message; it returns false when
		/// the sequence is exhausted.
		/// </summary>
		protected bool ActivateNextSelectedItem()
		{
			BeforeActivateNextSelectedItem();

			DeactivateSelectedItem();

			_selectedItemIndex++;

			if (SelectedItem != null)
			{
				ActivateSelectedItem();
				Execute.OnUIThread(ActivateSelectedItemInner);
				return true;
			}

			return false;
		}

		protected virtual Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
			GetInformationMessageKeysBySelectedItemModel()
		{
			return null;
		}

		protected virtual void CancelMeasurement()
		{
			InteractiveCanvas.CancelMeasurements();
			UpdateGraphicsViews();
		}

		/// <summary>
		/// Ends any drag; OnFinish lets a subclass decline to stop the measurement.
		/// </summary>
		protected void Finish()
		{
			Dragging = false;
			if (OnFinish())
			{
				StopMeasurement();
			}
		}

		/// <summary>
		/// With the lock tool on, the markup is committed, the sequence restarts at the first item,
		/// and every item's graphics are reset so the user can measure again right away. With it
		/// off, the measurement is cancelled.
		/// </summary>
		protected void StopMeasurement()
		{
			if (IsLockToolChecked)
			{
				CompleteMarkupCreation();
				Reset();

				foreach (var selectedItem in SelectedItems)
				{
					selectedItem?.ResetGraphicItems();
				}
			}
			else
			{
				CancelMeasurement();
			}

			IsMarkupDrawingActive = false;
		}

		protected virtual bool OnFinish() => true;

		/// <summary>
		/// Creates the markup at the given point or at _lastPoint. If the activated view is a 3D
		/// view without a user-view item, the markup is inserted into every attached view,
		/// otherwise only into the activated view. When CreateMarkup returns null, Finish runs
		/// straight away.
		/// </summary>
		protected virtual void DrawMarkup(Point? initialPoint = null)
		{
			MarkupModel = CreateMarkup(initialPoint.GetValueOrDefault(_lastPoint).ToPoint3D());

			if (MarkupModel != null)
			{
				if (_informationPanel != null)
				{
					MarkupModel.Hyperlink = _informationPanel.Hyperlink;
				}

				if (_interactiveViewActivatedMeasurement == null)
				{
					// Falls back to the first attached view, which needs at least one attached
					// view.
					_interactiveViewActivatedMeasurement = AttachedInteractiveViews[0];
				}

				if (_interactiveViewActivatedMeasurement.GraphicsView is Graphics3DView { UserViewItemModel: null })
				{
					foreach (var interactiveView in AttachedInteractiveViews)
					{
						MarkupModel.AddMarkupToViewAtInsertPoint(interactiveView.GraphicsView);
					}
				}
				else
				{
					MarkupModel.AddMarkupToViewAtInsertPoint(_interactiveViewActivatedMeasurement.GraphicsView);
				}

				if (IsMarkupDraggingAfterCreating)
				{
					MarkupModel.SetOverlay(true);
					MarkupModel.HighlightForDragging();
				}

				MarkupCreated = true;

				// Storing the start point makes the first drag step measure its translation from
				// where the markup was placed.
				if (initialPoint != null)
				{
					_lastPoint = initialPoint.Value;
				}

				if (IsMarkupDraggingAfterCreating)
				{
					Dragging = true;

					Execute.OnUIThread(ActivateSelectedItemInner);
				}
				else
				{
					Finish();
				}
			}
			else
			{
				Finish();
			}
		}

		protected virtual MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			return null;
		}

		/// <summary>
		/// Deactivates the current item, resets the cursor model, restarts at index 0, then resets
		/// and activates the first item and posts its message.
		/// </summary>
		protected void Reset()
		{
			if (SelectedItem != null)
			{
				DeactivateSelectedItem();
			}

			CursorModel?.Reset();

			_selectedItemIndex = 0;

			if (SelectedItem != null)
			{
				SelectedItem.Reset();

				ActivateSelectedItem();
				Execute.OnUIThread(ActivateSelectedItemInner);
			}
		}

		/// <summary>
		/// Selected items are disposed only on the explicit Dispose path; the finalizer path only
		/// marks the instance as disposed, and repeated calls return early.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				foreach (var selectedItem in SelectedItems)
				{
					selectedItem?.Dispose();
				}
			}

			_disposed = true;
		}

		/// <summary>
		/// Tries to select the current item at the mouse-down window point; true arms the
		/// right-button validation on mouse-up.
		/// </summary>
		protected virtual bool OnRightMouseDown(
			GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			MouseState mouseState)
		{
			if (SelectedItem != null && SelectedItem.Select(graphicsViewMarkupOperator.InteractiveView,
				new MouseStateData((Point) _selectedItemWindowPoint, mouseState.GetModifierKeys())))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Runs when the first view attaches: restarts the item sequence and asks for the
		/// information panel if it should be shown.
		/// </summary>
		protected virtual void Activate()
		{
			Reset();

			if (ShowMeasurementInformationPanel)
			{
				_events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(this,
					GetInformationForSelectedItem()));
			}
		}

		/// <summary>
		/// Index -1 leaves no item active, so later mouse events do no selection until Activate
		/// runs again. Any pending markup is completed and the panel is closed.
		/// </summary>
		protected virtual void Deactivate()
		{
			CursorModel?.Reset();

			if (SelectedItem != null)
			{
				DeactivateSelectedItem();
				_selectedItemIndex = -1;
			}

			CompleteMarkupCreation();
			CloseInformationPanel();

			_lastTime = null;
			IsMarkupDrawingActive = false;
		}

		/// <summary>
		/// Syncs the new panel's lock state from the graphics model's setting.
		/// </summary>
		protected virtual void SetInformationPanel(IMeasurementInformationPanel informationPanel)
		{
			_informationPanel = informationPanel;
			if (_informationPanel != null)
			{
				_informationPanel.IsLockToolChecked = InteractiveCanvas.GraphicsModel.IsLockToolEnabled;
			}
		}

		protected virtual void Stop()
		{
			CancelMeasurement();
		}

		protected virtual MarkupOperatorOptions InitializeOptionsInstance()
		{
			return null;
		}

		#endregion Virtual Methods

		#region Public Methods

		/// <summary>
		/// Records the press position for the mouse-up comparison. Only the right button consults
		/// OnRightMouseDown, and the result reports whether the event was handled.
		/// </summary>
		public virtual bool OnMouseDown(
			GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			MouseState mouseState)
		{
			InteractiveCanvas.GraphicsModel.HideMeasurementPopup();

			_selectedItemWindowPoint = GetActualPointByMouseState(graphicsViewMarkupOperator.InteractiveView, mouseState);

			_lastIsRightHandedButton = mouseState.GetActiveEvent().CurrentButton.Right() &&
			                           OnRightMouseDown(graphicsViewMarkupOperator, mouseState);

			return _lastIsRightHandedButton;
		}

		/// <summary>
		/// Posts the panel check on every move. While dragging, it moves the markup and returns
		/// true. Otherwise, if no button is pressed, it hover-highlights the current item.
		/// </summary>
		public virtual bool OnMouseMove(
			GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			MouseState mouseState)
		{
			Execute.OnUIThread(CheckWhetherTheMeasurementPanelIsNotOpenedAndShowIt);

			if (IsNonAnchorCoordinateDefinedMarkup)
			{
				return false;
			}

			var mousePoint = GetActualPointByMouseState(graphicsViewMarkupOperator.InteractiveView, mouseState);

			if (Dragging)
			{
				if (graphicsViewMarkupOperator.InteractiveView.IsMagnifyingGlassActive)
				{
					graphicsViewMarkupOperator.InteractiveView.ToggleMagnifyingGlass();
				}

				//translate MarkupModel
				var point = graphicsViewMarkupOperator.InteractiveView.GraphicsView
					.ConvertWindowPointToCoordinateSpace(mousePoint, _markupSpace);

				// Example: last point (1, 2, 0) and new point (1.5, 2, 0) translate the markup by
				// 0.5 along x.
				var vector = point - _lastPoint;
				MarkupModel.Translate(vector.x, vector.y, vector.z);

				_lastPoint = point;
				InteractiveCanvas.GraphicsModel.HideMeasurementPopup();

				UpdateGraphicsViews();

				return true;
			}

			if (graphicsViewMarkupOperator.IsMouseTriggered(mouseState))
			{
				/* If mouse button is pressed - all already made calculations should not be overridden. */
				return false;
			}


			//hover selected item
			if (SelectedItem != null)
			{
				SelectedItem.Highlight(graphicsViewMarkupOperator.InteractiveView,
					new MouseStateData((Point) mousePoint, mouseState.GetModifierKeys()));
				UpdateGraphicsViews();
			}

			return false;
		}

		/// <summary>
		/// Performs the same step as a drag move, but toward CoordinatePoint; MarkupModel must
		/// already exist.
		/// </summary>
		public void MoveMarkUpToPoint()
		{
			var vector = CoordinatePoint - _lastPoint;
			MarkupModel.Translate(vector.x, vector.y, vector.z);

			_lastPoint = CoordinatePoint;
			InteractiveCanvas.GraphicsModel.HideMeasurementPopup();

			UpdateGraphicsViews();
		}

		/// <summary>
		/// A mouse-up during a drag drops the markup through Finish. Before a markup exists, a
		/// click may accept the current item, advance to the next one, or, after the last item,
		/// draw the markup.
		/// </summary>
		public virtual bool OnMouseUp(
			GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			MouseState mouseState)
		{
			var currentTimeStamp = mouseState.GetActualTimeStamp();

			LastMouseUpButtons = mouseState.GetActiveEvent().CurrentButton;

			if (Dragging)
			{
				Finish();
				return true;
			}

			if (!MarkupCreated)
			{
				if (SelectedItem != null)
				{
					var activateNextItem = false;
					var needDrawMarkup = false;

					IsMarkupDrawingActive = true;

					var selectedSequenceOfItemModel =
						SelectedItem as SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>;
					var selectedItemWindowPoint =
						GetActualPointByMouseState(graphicsViewMarkupOperator.InteractiveView, mouseState);
					var selectedItemPoint = (Point) selectedItemWindowPoint;

					// Counts as a double click for a sequence item when a previous click exists,
					// it is within DoubleClickTime, double-click finishing is on, and the two
					// points are closer than MaximumSelectedItemDistance.
					if (selectedSequenceOfItemModel != null && _lastTime != null &&
					    currentTimeStamp - _lastTime <= OperatorUtilities.DoubleClickTime && _finishOnDoubleClick &&
					    (selectedItemPoint - _selectedItemPoint).Length() < MaximumSelectedItemDistance)
					{
						//double click happened
						if (ActivateNextSelectedItem())
						{
							SelectedItem.SetItem(graphicsViewMarkupOperator.InteractiveView, new MouseStateData(selectedItemPoint, mouseState.GetModifierKeys()));
						}
						else
						{
							activateNextItem = true;
						}
						_lastTime = null;
					}
					// right button to validate
					else if (LastMouseUpButtons.Right() && ((selectedItemPoint - _selectedItemPoint).Length() <
					                                        MaximumSelectedItemDistance &&
					                                        _lastIsRightHandedButton) ||
					         selectedItemPoint == (Point) _selectedItemWindowPoint &&
					         SelectedItem.Select(graphicsViewMarkupOperator.InteractiveView,
						         new MouseStateData(selectedItemPoint, mouseState.GetModifierKeys())))
					{
						if (selectedSequenceOfItemModel == null)
						{
							if (ActivateNextSelectedItem())
							{
								SelectedItem.SetItem(graphicsViewMarkupOperator.InteractiveView, new MouseStateData(selectedItemPoint, mouseState.GetModifierKeys()));
							}
							else
							{
								activateNextItem = true;
							}
						}
						else
						{
							// A sequence item stays current and receives the point; the next item
							// is due only when SelectNextItem returns false.
							activateNextItem =
								SelectedItem is SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>
									currentSequenceOfItemModel &&
								!currentSequenceOfItemModel.SelectNextItem();
							SelectedItem.SetItem(graphicsViewMarkupOperator.InteractiveView,
								new MouseStateData(selectedItemPoint, mouseState.GetModifierKeys()));
						}

						needDrawMarkup = true;
					}

					// Stored on every selection click, accepted or not, so the next click can be
					// checked for a double click.
					_selectedItemPoint = selectedItemPoint;
					_lastTime = currentTimeStamp;

					if ((activateNextItem || needDrawMarkup) && _interactiveViewActivatedMeasurement == null)
					{
						_interactiveViewActivatedMeasurement = graphicsViewMarkupOperator.InteractiveView;
					}

					if (activateNextItem)
					{
						//last item to select
						if (SelectedItems.Any(selectedItem => selectedItem is SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>) ||
						    SelectedItems.OfType<SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>>()
							    .All(sequenceOfItemModel => sequenceOfItemModel.SelectedSingleItemModels.Any()))
						{
							DrawMarkup(graphicsViewMarkupOperator.InteractiveView.GraphicsView
								.ConvertWindowPointToCoordinateSpace(selectedItemWindowPoint, _markupSpace));

							// Telemetry is skipped for the picking operators listed here.
							if (this is not PickOperator3DBase and not PickOperator2DBase and
							    not PickEdgeWithResultOperator<TInteractiveCanvas, TInteractiveView> and
							    not PickSurfaceWithResultOperator and
							    not PickVertexWithResultOperator<
								    TInteractiveCanvas, TInteractiveView>)
							{
								TelemetryManager.TrackEvent(TelemetryManager.CreateMarkup,
									graphicsViewMarkupOperator.InteractiveView.GraphicsView.GraphicsModel.TelemetryId,
									new Dictionary<string, string>
									{
										{
											TelemetryManager.Type, MeasurementDisplayNameResourceKey
										}
									});
							}
						}
						else
						{
							//click on all not selected items
							StopMeasurement();
						}
					}

					if (needDrawMarkup)
					{
						// Passes the accepted point to the cursor model; returning true marks the
						// event as handled.
						CursorModel?.AddPoint(graphicsViewMarkupOperator.InteractiveView, selectedItemWindowPoint);
						return true;
					}
				}
			}

			return false;
		}

		public virtual bool OnKeyDown(
			GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator,
			KeyboardState keyboardState)
		{
			// Escape cancels the measurement, but the method still returns false, so the key is
			// not consumed.
			if (keyboardState.GetKeyState(KeyboardCode.Escape))
			{
				CancelMeasurement();
			}

			return false;
		}

		public virtual bool OnIMEComposition(string compositionResult, string composition)
		{
			return false;
		}

		/// <summary>
		/// Registers the view, tells each item about it, includes the highlighting segment into it,
		/// and activates the operator when it is the first view.
		/// </summary>
		public void OnViewAttached(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> markupOperator)
		{
			_attachedGraphicsViewMarkupOperators.Add(markupOperator);

			foreach (var selectedItem in SelectedItems)
			{
				selectedItem?.OnViewAttached(markupOperator.InteractiveView);
			}

			//connect highlight segment to view
			_highlightingIncludeSegments[markupOperator.InteractiveView] =
				markupOperator.InteractiveView.GraphicsView.IncludeHighlightingSegmentToMarkup(HighlightingSegmentKey);

			if (_attachedCount == 0)
			{
				Activate();
			}

			_attachedCount++;
		}

		/// <summary>
		/// Reverses OnViewAttached. When this is the last view, Deactivate runs before the include
		/// is deleted and the items are told. The cast needs an entry for this view.
		/// </summary>
		public void OnViewDetached(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> markupOperator)
		{
			_attachedCount--;
			if (_attachedCount == 0)
			{
				Deactivate();
				_interactiveViewActivatedMeasurement = null;
			}
			
			((IncludeKey) _highlightingIncludeSegments[markupOperator.InteractiveView]).Delete();
			_highlightingIncludeSegments.Remove(markupOperator.InteractiveView);

			foreach (var selectedItem in SelectedItems)
			{
				selectedItem?.OnViewDetached(markupOperator.InteractiveView);
			}

			_attachedGraphicsViewMarkupOperators.Remove(markupOperator);
		}

		public void NotifyOfHyperlinkChanged()
		{
			// When a markup exists, _informationPanel must be set, since its hyperlink is copied
			// onto the markup.
			if (MarkupModel != null)
			{
				MarkupModel.Hyperlink = _informationPanel.Hyperlink;
			}
		}

		#region IMarkupOperatorManager Members

		void IMarkupOperatorManager.SetInformationPanel(IMeasurementInformationPanel informationPanel)
		{
			SetInformationPanel(informationPanel);
		}

		void IMarkupOperatorManager.Stop()
		{
			Stop();
		}

		#endregion IMarkupOperatorManager Members

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Members

		#endregion Public Methods

		/// <summary>
		/// The index starts at -1 so no item is active until the first attached view triggers
		/// Activate. The highlighting root segment is created here, once per operator.
		/// </summary>
		protected MarkupOperator(
			IEventAggregator events,
			TInteractiveCanvas interactiveCanvas,
			Coordinate.Space markupSpace = Coordinate.Space.World)
		{
			InteractiveCanvas = interactiveCanvas;
			_events = events;

			_markupSpace = markupSpace;

			_selectedItemIndex = -1;
			_attachedCount = 0;

			_attachedGraphicsViewMarkupOperators = new List<GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView>>();

			_highlightingSegmentKey = Database.CreateRootSegment();
			HighlightingSegmentKey.SetUserData(IntPtr.Zero, MarkupUtilities.HighlightGeometrySignature);

			_highlightingIncludeSegments = new Hashtable();

			_finishOnDoubleClick = true;
		}

		/// <summary>
		/// Finalizer path: calls Dispose(false), which disposes no selected items.
		/// </summary>
		~MarkupOperator()
		{
			Dispose(false);
		}
	}
}
