using HPS;
using Type = System.Type;
using SpinFire.Graphics.EventHandlers;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.ExtendedHPS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.UI.Graphics.Managers
{
	/// <summary>
	/// Manages all of the operators that are in use by the program.
	/// </summary>
	/// <typeparam name="TCanvas">
	/// Canvas the operators work on.
	/// </typeparam>
	/// <typeparam name="TView">
	/// The type of HUI view associated with this canvas.
	/// </typeparam>
	internal class OperatorManager<TCanvas, TView> : IDisposable, IIMECompositionEventHandler
		where TCanvas : InteractiveCanvas
		where TView : InteractiveView
	{
		#region Default Operators

		// The default and class specific markup operators used to manipulate the markups on this canvas.
		protected readonly MoveMarkupOperator _moveMarkupOperator;
		protected readonly HoverMarkupOperator _hoverMarkupOperator;

		// The default canvas mouse wheel and zoom operators.
		protected readonly ExtendedMouseWheelOperator _extendedMouseWheelOperator;
		protected readonly ZoomFitOperator _zoomFitOperator;

		#endregion

		#region Private Data Members

		/// <summary>
		/// A flag to track when this object is disposed.
		/// </summary>
		private bool _disposed;

		// Handler to be notified of IME composition events
		private readonly IMECompositionEventHandler _imeCompositionEventHandler;

		#endregion

		#region Protected Data Members

		/// <summary>
		/// The HPS view associated with the canvas.
		/// </summary>
		protected HpsViewModel _hpsView;

		/// <summary>
		/// Collection of all the attached operators.
		/// </summary>
		protected HashSet<global::HPS.Operator> _operators;

		/// <summary>
		/// Collection of the order in which the operators were added.
		/// </summary>
		protected List<global::HPS.Operator> _operatorList;

		/// <summary>
		/// Collection of the operators that are always used and should still be running even if something like the VR overlay should be using the input.
		/// </summary>
		protected HashSet<global::HPS.Operator> _windowOperators;

		/// <summary>
		/// Collection of the operators that cannot be interrupted.
		/// </summary>
		protected HashSet<global::HPS.Operator> _noInterruptOperators;

		/// <summary>
		/// Collection of the operators that should only run when the Hoops View is exclusively attached to the overlay.
		/// </summary>
		protected HashSet<global::HPS.Operator> _externalViewOperators;

		#endregion

		#region Properties

		/// <summary>
		/// Type of markup operator used to interact with the markups.
		/// </summary>
		public Type MarkupOperatorType { get; protected set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets a copy of all the markup operators in the order they were placed on in the stack.
		/// </summary>
		/// <returns>
		/// All of the current markup operators in the order they were placed on the stack.
		/// </returns>
		private IEnumerable<GraphicsViewMarkupOperator<TCanvas, TView>> GetMarkupOperators()
		{
			// Only markup operators attached at Default priority are seen here, because only those
			// go into _windowOperators. The query is evaluated each time it is enumerated.
			return _windowOperators.OfType<GraphicsViewMarkupOperator<TCanvas, TView>>();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Checks to see if the operator is in the collection.
		/// </summary>
		/// <param name="operatorType">
		/// Type of operator to look for in the collection.
		/// </param>
		/// <returns>
		/// True if the Operator is attached.
		/// </returns>
		public bool IsAttached(Type operatorType)
		{
			return FindOperatorOfType(operatorType, _operatorList) != null;
		}

		/// <summary>
		/// Finds the HOOPS Operator of the given <paramref name="type"/> in the provided <paramref name="enumerable"/>.
		/// </summary>
		/// <param name="type">
		/// The <c>Type</c> of HOOPS Operator to seek out.
		/// </param>
		/// <param name="enumerable">
		/// The <c>IEnumerable</c> of HOOPS Operators to search in.
		/// </param>
		/// <returns>
		/// The HOOPS Operator of the given <paramref name="type"/> in the provided <paramref name="enumerable"/>.
		/// </returns>
		private static global::HPS.Operator FindOperatorOfType(Type type, IEnumerable<global::HPS.Operator> enumerable)
		{
			// Markup types are matched against the wrapped MarkupOperator, since the collections
			// hold GraphicsViewMarkupOperator wrappers. Other types must match the runtime type
			// exactly, so subclasses are not found. The first match in enumeration order is
			// returned, and null if there is none.
			if (type.IsSubclassOf(typeof(MarkupOperator<TCanvas, TView>)))
			{
				foreach (var graphicsViewMarkupOperator in enumerable.OfType<GraphicsViewMarkupOperator<TCanvas, TView>>())
					if (graphicsViewMarkupOperator.MarkupOperator.GetType() == type)
						return graphicsViewMarkupOperator;
			}
			else
			{
				foreach (var graphicsViewOperator in enumerable)
					if (graphicsViewOperator.GetType() == type)
						return graphicsViewOperator;
			}

			return null;
		}

		/// <summary>
		/// Gets the operator of the given <paramref name="type"/>.
		/// </summary>
		/// <param name="type">
		/// Type of operator to find.
		/// </param>
		public global::HPS.Operator FindOperator(Type type)
		{
			return FindOperatorOfType(type, _operatorList);
		}

		/// <summary>
		/// Updates the zoom limit of the mouse wheel operator.
		/// </summary>
		public void RenewZoomFitOperatorZoomLimit()
		{
			_extendedMouseWheelOperator.UpdateZoomLimit();
		}

		/// <summary>
		/// Detaches the operator of the given <paramref name="type"/>.
		/// </summary>
		/// <param name="type">
		/// Type of operator to detach.
		/// </param>
		public void DetachOperator(Type type)
		{
			var operatorToRemove = FindOperatorOfType(type, _operators);

			// MarkupOperatorType is cleared only when a matching markup operator was found.
			if (operatorToRemove != null)
			{
				if (type.IsSubclassOf(typeof(MarkupOperator<TCanvas, TView>)))
					MarkupOperatorType = null;

				DetachOperatorInternal(operatorToRemove);
			}
		}

		/// <summary>
		/// Detaches all markup operators from the canvas.
		/// </summary>
		public void DetachMarkupOperators()
		{
			foreach (var operatorInCollection in _operators.OfType<GraphicsViewMarkupOperator<TCanvas, TView>>().ToList())
			{
				// MarkupOperatorType is left unchanged when no markup operator is attached.
				MarkupOperatorType = null;
				DetachOperatorInternal(operatorInCollection);
			}
		}

		/// <summary>
		/// Gets the Markup operator of the given <paramref name="type"/>.
		/// </summary>
		/// <param name="type">
		/// Type of operator to find.
		/// </param>
		public MarkupOperator<TCanvas, TView> GetMarkupOperator(Type type)
		{
			// First throws InvalidOperationException when no markup operator of this exact type is
			// attached, unlike FindOperator, which returns null.
			return _operators.OfType<GraphicsViewMarkupOperator<TCanvas, TView>>().Select(o => o.MarkupOperator).First(o => o.GetType() == type);
		}

		/// <summary>
		/// Disposes of the operator manager.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Managed cleanup is already done, so the finalizer does not need to run.
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Virtual Methods

		/// <summary>
		/// Disposes resources.
		/// </summary>
		/// <param name="disposing">
		/// False if the call is from a destructor.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing after the first.
			if (_disposed)
				return;

			// On the finalizer path no managed objects are touched, only the flag is set.
			if (disposing)
			{
				// Stop receiving IME composition events before the operators are released.
				_imeCompositionEventHandler.Dispose();

				// Every operator is detached from the view before any are disposed.
				foreach (var @operator in _operatorList)
					@operator.DetachView();

				_operatorList = null;
				_externalViewOperators = null;
				_noInterruptOperators = null;
				_windowOperators = null;
				MarkupOperatorType = null;

				// _operators is still needed here, so it is not nulled with the other collections.
				// The operators are disposed in reverse order of this copy.
				var operators = _operators.ToList();

				for (int operatorIndex = operators.Count - 1; operatorIndex >= 0; operatorIndex--)
				{
					var @operator = operators[operatorIndex];
					@operator.Dispose();
				}
			}

			_disposed = true;
		}

		/// <summary>
		/// Called when an IME composition event occurs and passes the information onto each attached operator
		/// </summary>
		/// <param name="previousCompositionText">
		/// The text from the previous composition event.
		/// </param>
		/// <param name="currentCompositionText">
		/// The text from the current composition event.
		/// </param>
		/// <returns>
		/// True if an operator was interested in the information and consumed the IME composition,
		/// false if no operators were interested.
		/// </returns>
		protected bool OnIMEComposition(string previousCompositionText, string currentCompositionText)
		{	
			// Stops at the first operator that consumes the composition, so later operators never
			// see it.
			foreach (var currentOperator in GetMarkupOperators())
			{
				if (currentOperator.OnIMEComposition(previousCompositionText, currentCompositionText))
					return true;
			}

			return false;
		}

		#endregion

		#region IIMEComposition Implementation

		/// <summary>
		/// Called when an IME composition event occurs and passes the information onto each attached operator
		/// </summary>
		/// <param name="previousCompositionText">
		/// The text from the previous composition event.
		/// </param>
		/// <param name="currentCompositionText">
		/// The text from the current composition event.
		/// </param>
		/// <returns>
		/// True if an operator was interested in the information and consumed the IME composition,
		/// false if no operators were interested.
		/// </returns>
		bool IIMECompositionEventHandler.OnIMEComposition(string previousCompositionText, string currentCompositionText)
		{
			return OnIMEComposition(previousCompositionText, currentCompositionText);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Finalizes the manager.
		/// </summary>
		~OperatorManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Adds the given <paramref name="operator"/> to the canvas in the order requested by the given <paramref name="operatorPriority"/>.
		/// </summary>
		/// <param name="operator">
		/// Operator to be added to the collection.
		/// </param>
		/// <param name="operatorPriority">
		/// The priority of the operator used to determine when the operator should be called.
		/// </param>
		protected void AttachNoAddOperatorInternal(global::HPS.Operator @operator, global::HPS.Operator.Priority operatorPriority = global::HPS.Operator.Priority.Default)
		{
			// Push the operator onto the view's operator stack.
			_hpsView?.GetOperatorControl()?.Push(@operator, operatorPriority);
			// Both values are set from the counts taken before this operator is added to its set.
			bool removeOperator;
			int insertIndex;

			switch (operatorPriority)
			{
				case global::HPS.Operator.Priority.High:
					// The newest High operator always goes to the front of the list.
					insertIndex = 0;
					removeOperator = !_externalViewOperators.Add(@operator);
					break;
				case global::HPS.Operator.Priority.Low:
					// _operatorList is kept in three bands: High, then Default, then Low. With 2
					// High and 3 Default operators, a Low one goes in at index 5, after both
					// bands.
					insertIndex = _externalViewOperators.Count + _windowOperators.Count;
					removeOperator = !_noInterruptOperators.Add(@operator);
					break;
				default:
					// A Default operator goes in right after the High band, ahead of earlier
					// Default operators. With 2 High operators it lands at index 2.
					insertIndex = _externalViewOperators.Count;
					removeOperator = !_windowOperators.Add(@operator);
					break;
			}

			// HashSet.Add returns false when this set already holds the operator. The old list
			// entry is removed before it is reinserted, so that set keeps one entry per operator.
			if (removeOperator)
				_operatorList.Remove(@operator);

			_operatorList.Insert(insertIndex, @operator);
		}

		/// <summary>
		/// Removes an operator from the collections of operators
		/// </summary>
		/// <param name="operatorToRemove">
		/// <see cref="Operator"/> to be removed from the collection.
		/// </param>
		protected void DetachOperatorInternal(global::HPS.Operator operatorToRemove)
		{
			// DetachView is called even when the operator is in none of the sets. The list entry
			// is removed only if one of the sets held it. The || stops at the first set that held
			// it.
			operatorToRemove.DetachView();

			// get the operator and remove it from the collection
			if (_externalViewOperators.Remove(operatorToRemove) ||
				_windowOperators.Remove(operatorToRemove) ||
				_noInterruptOperators.Remove(operatorToRemove))
				_operatorList.Remove(operatorToRemove);
		}

		#endregion

		#region Activation

		/// <summary>
		/// The type of the markup tool now attached, or null.
		/// </summary>
		public Type ActiveOperatorType => MarkupOperatorType;

		/// <summary>
		/// Attaches the owned operator of the given <paramref name="type"/> at the given priority.
		/// A markup tool replaces the markup tool attached before it; any other operator is stacked
		/// over what runs. A type this manager does not own changes nothing.
		/// </summary>
		public void ActivateOperator(Type type, global::HPS.Operator.Priority priority = global::HPS.Operator.Priority.Default)
		{
			var @operator = FindOperatorOfType(type, _operators);
			if (@operator == null)
				return;

			if (type.IsSubclassOf(typeof(MarkupOperator<TCanvas, TView>)))
			{
				DetachMarkupOperators();
				MarkupOperatorType = type;
			}

			AttachNoAddOperatorInternal(@operator, priority);
		}

		/// <summary>
		/// Detaches the operator of the given <paramref name="type"/> if it is attached.
		/// </summary>
		public void DeactivateAll(Type type)
		{
			DetachOperator(type);
		}

		public bool IsOperatorActive(Type type) => IsAttached(type);

		/// <summary>
		/// The attached operator of the given <paramref name="type"/>, or null when it is not running.
		/// </summary>
		public global::HPS.Operator GetOperator(Type type) => FindOperator(type);

		/// <summary>
		/// The first attached operator that is a <paramref name="type"/> (or derives from it).
		/// </summary>
		public global::HPS.Operator GetOperatorOfType(Type type) => _operatorList.FirstOrDefault(type.IsInstanceOfType);

		public void CancelMarkupOperators()
		{
			DetachMarkupOperators();
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="OperatorManager{TCanvas, TView}"/>.
		/// </summary>
		public OperatorManager(TCanvas canvas, TView view)
		{
			// The view is read once here. If it or its operator control is null, attaching skips
			// the push but still records the operator locally.
			_hpsView = view.GraphicsView.HPSView;

			// initialize the movement and hover operators because they will be available for use on the spot
			_extendedMouseWheelOperator = new ExtendedMouseWheelOperator(view);
			_zoomFitOperator = new ZoomFitOperator(view);
			_moveMarkupOperator = new MoveMarkupOperator(canvas, view);
			_hoverMarkupOperator = new HoverMarkupOperator(canvas, view);

			// register_callback to receive IME composition event
			var eventDispatcher = canvas.GraphicsModel.ViewControl.WindowKey.GetEventDispatcher();

			// Composition events come back through the explicit IIMECompositionEventHandler
			// implementation to OnIMEComposition.
			_imeCompositionEventHandler = new IMECompositionEventHandler(this);
			_imeCompositionEventHandler.Subscribe(eventDispatcher);

			// set the backend variables
			_operatorList = new List<global::HPS.Operator>();
			_noInterruptOperators = new HashSet<global::HPS.Operator>();
			_windowOperators = new HashSet<global::HPS.Operator>();
			_externalViewOperators = new HashSet<global::HPS.Operator>();
		}

		#endregion
	}
}
