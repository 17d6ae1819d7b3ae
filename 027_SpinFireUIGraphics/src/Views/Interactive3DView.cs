/*
 * Builds the interactive 3D view over a Graphics3DView and links the two both ways. It creates the
 * OperatorManager that every operator call in this class goes through. The constructor begins a
 * fixed set of highlight, window-select, mouse-wheel and markup operators, with hover, move-markup
 * and zoom-fit at High priority. It then begins the resource-related ones. Dispose stops any spin,
 * then disposes the manager and the graphics view.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Managers;
using HOP = HPS.Operator;

namespace SpinFire.UI.Graphics.Views
{
    public partial class Interactive3DView : InteractiveView, IInteractive3DView
    {
        private readonly OperatorManager _operatorManager;
        private bool _isDisposed;
        /// <summary>
        /// Base mode that zoom, pan, move-section and magnifier exits return to; PanOrbitZoomMode
        /// and SetOperator set it to Rotate or Pan.
        /// </summary>
        private DynamicMode _panModeArrowKey;
        /// <summary>
        /// Current mode, read by IsMagnifyingGlassActive and the Is*Mode queries.
        /// </summary>
        private DynamicMode _previousDynamicMode;
        private readonly Graphics3DView _graphics3DView;

        internal OperatorManager OperatorManager => _operatorManager;

        public Graphics3DView Graphics3DView => _graphics3DView;

        /// <summary>
        /// The as cast yields null unless GetOperator returns a MagnifyingGlassOperator.
        /// </summary>
        public override SpinFire.UI.Graphics.Operators.Camera.MagnifyingGlassOperator MagnifyingGlassOperator
            => _operatorManager.GetOperator(typeof(SpinFire.UI.Graphics.Operators.Camera.MagnifyingGlassOperator)) as SpinFire.UI.Graphics.Operators.Camera.MagnifyingGlassOperator;

        public bool IsMoveSectionModeEnabled => _operatorManager._stateManager.MoveSectionModeEnabled;

        public enum DynamicMode
        {
            Rotate,
            Pan,
            Zoom,
            MoveSection,
            MagnifyingGlass
        }

        #region Constructor, Dispose

        public Interactive3DView(IEventAggregator events, Canvases.Interactive3DCanvas interactive3DCanvas, Graphics3DView graphics3DView) : base(graphics3DView)
        {
            _graphics3DView = graphics3DView;
            Graphics3DView.Interactive3DView = this;
            _operatorManager = new OperatorManager(events, interactive3DCanvas, this);
            _operatorManager.BeginOperator(typeof(Operators.Selection.ExtendedHighlightOperator));
            _operatorManager.BeginOperator(typeof(Operators.Selection.WindowSelect3DOperator));
            _operatorManager.BeginOperator(typeof(Operators.Camera.ExtendedMouseWheelOperator));
            _operatorManager.BeginOperator(typeof(Operators.Markups.ClickMarkupOperator));
            _operatorManager.BeginOperator(typeof(Operators.Markups.HoverMarkupOperator), HOP.Priority.High);
            _operatorManager.BeginOperator(typeof(Operators.Markups.MoveMarkupOperator), HOP.Priority.High);
            _operatorManager.BeginOperator(typeof(Operators.Camera.ZoomFitOperator), HOP.Priority.High);
            _operatorManager.BeginResourceRelatedOperators();
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the manager and graphics view are disposed
            // only once.
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Spin is cancelled while the manager still exists, since CancelSpin goes through
                // its event manager.
                CancelSpin();
                _operatorManager.Dispose();

                // The view also disposes the Graphics3DView it was given in the constructor.
                _graphics3DView?.Dispose();
            }
            //else the object is leaked by .Net and it is unfortunate,
            //but we cannot do much about it.

            _isDisposed = true;

            base.Dispose(disposing);
        }
        #endregion
    }
}
