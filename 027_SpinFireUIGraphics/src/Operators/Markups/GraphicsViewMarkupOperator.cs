using System;
using HPS;
using Type = System.Type;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Defines the object used by the <see cref="GraphicsViewHandlerOperator{T,TV}"/> to coordinate
    /// the activities of an <see cref="HPS.Operator"/> with an operator derived from <see cref="MarkupOperator{T,TV}"/>.
    /// </summary>
    /// <typeparam name="TInteractiveCanvas">
    /// The interactive canvas the <see cref="MarkupOperator{T,TV}"/> is operating on.
    /// </typeparam>
    /// <typeparam name="TInteractiveView">
    /// The interactive view the MarkupOperator is operating on.
    /// </typeparam>
    /// <seealso cref="MarkupOperator{T,TV}"/>
    /// <seealso cref="GraphicsViewHandlerOperator{T,TV}"/>
    public class GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView>
        : Operator
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        #region Overrides of Operator
        /// <summary>
        /// Each input event runs the HPS base handler first, then passes to the coordinated markup
        /// operator along with this wrapper. The markup operator's return value decides whether the
        /// event is consumed.
        /// </summary>
        public override bool OnMouseDown(MouseState in_state)
        {
            base.OnMouseDown(in_state);

            return MarkupOperator.OnMouseDown(this, in_state);
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            base.OnMouseMove(in_state);

            return MarkupOperator.OnMouseMove(this, in_state);
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            base.OnMouseUp(in_state);

            return MarkupOperator.OnMouseUp(this, in_state);
        }

        public override bool OnKeyDown(KeyboardState in_state)
        {
            base.OnKeyDown(in_state);

            return MarkupOperator.OnKeyDown(this, in_state);
        }

        /// <summary>
        /// This is not an HPS override, so it must be called directly to pass IME composition text
        /// through to the markup operator.
        /// </summary>
        public bool OnIMEComposition(string compositionResult, string composition)
        {
            return MarkupOperator.OnIMEComposition(compositionResult, composition);
        }

        #endregion Overrides of Operator

        #region Overrides of EventListener

        public override void OnViewAttached(View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);
            MarkupOperator.OnViewAttached(this);
            // The flag is set after the markup operator has been told, so the detach handling
            // below can pair each detach with a real attach.
            _is_attached = true;
        }

        public override void OnViewDetached(View in_detached_view)
        {
            base.OnViewDetached(in_detached_view);
            
            // We are seeing a spurious "detach" triggered even when no one has ever attached.
            // Don't tell the hooked operator about it until after it's been attached for the first time.
            if (_is_attached)
            {
                _is_attached = false;
                MarkupOperator.OnViewDetached(this);
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the markup operator being coordinated.
        /// </summary>
        public MarkupOperator<TInteractiveCanvas, TInteractiveView> MarkupOperator { get; }

        /// <summary>
        /// Gets the viewer being operated on.
        /// </summary>
        public TInteractiveView InteractiveView { get; }

        #endregion Public Properties
        
        /// <summary>
        /// The canvas supplies the markup operator by type. The cast throws if that operator is not
        /// a MarkupOperator for these canvas and view types.
        /// </summary>
        public GraphicsViewMarkupOperator(Type markupOperatorType, Caliburn.Micro.IEventAggregator events, 
            TInteractiveCanvas interactiveCanvas, TInteractiveView interactiveView)
        {            
            MarkupOperator = (MarkupOperator<TInteractiveCanvas, TInteractiveView>)interactiveCanvas.GetMarkupOperator(markupOperatorType, events);
            InteractiveView = interactiveView;
        }

        private bool _is_attached;
    }

    /// <summary>
    /// This is a closed generic for the 2D canvas and view.
    /// </summary>
    public class GraphicsViewMarkup2DOperator : GraphicsViewMarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        public GraphicsViewMarkup2DOperator(Type markupOperatorType, Caliburn.Micro.IEventAggregator events, Interactive2DCanvas interactive2DCanvas, Interactive2DView interactive2DView)
            : base(markupOperatorType, events, interactive2DCanvas, interactive2DView)
        {
        }
    }

    /// <summary>
    /// Using the same name as the generic type gives a short form for 3D use.
    /// </summary>
    public class GraphicsViewMarkupOperator : GraphicsViewMarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        public GraphicsViewMarkupOperator(Type markupOperatorType, Caliburn.Micro.IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(markupOperatorType, events, interactive3DCanvas, interactive3DView)
        {
        }
    }
}
