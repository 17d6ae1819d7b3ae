using System;
using System.Windows.Input;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Selection;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Base for interactive views. It holds the GraphicsView and implements the dispose pattern
    /// with a finalizer.
    /// </summary>
    public abstract class InteractiveView : IDisposable
    {
        #region Constructors

        protected InteractiveView(GraphicsView graphicsView)
        {
            _graphicsView = graphicsView;
        }

        /// <summary>
        /// Calls Dispose(false), so overrides must touch managed members only when disposing is
        /// true.
        /// </summary>
        ~InteractiveView()
        {
            Dispose(false);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed after a full dispose so it does not run again.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Protected Fields

        protected const float OrbitIncrement = 5.0f;
        /// <summary>
        /// Pan step per arrow key press. The sign in OnArrowKey sets the direction.
        /// </summary>
        protected const float PanIncrement = 0.05F;

        #endregion Protected Fields
        private bool _isDisposed;

        private readonly GraphicsView _graphicsView;
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether [is magnifying glass active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is magnifying glass active]; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsMagnifyingGlassActive { get; }

        public abstract bool IsSelectedSequenceOperatorActive { get; }

        /// <summary>
        /// Gets the magnifying glass operator.
        /// </summary>
        /// <value>
        /// The magnifying glass operator.
        /// </value>
        public abstract MagnifyingGlassOperator MagnifyingGlassOperator { get; }

        #endregion Public Properties

        #region Public Methods

        public abstract void CancelFocus();

        public abstract void ToggleMagnifyingGlass();

        public abstract void CancelMeasurements();

        public abstract void CancelZoomPrintRegion();

        public GraphicsView GraphicsView => _graphicsView;

        public HPS.MouseButtons SelectionTriggerMouseButtons => GraphicsView.GraphicsModel.SelectionTriggerMouseButtons;

        #endregion Public Methods

        #region IDisposable Interface

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }

        #endregion Protected Methods

        #endregion IDisposable Interface

        /// <summary>
        /// Only the four arrow keys pan. Right and Up use positive values, and other keys do
        /// nothing.
        /// </summary>
        public virtual void OnArrowKey(Key arrowKey)
        {
            switch (arrowKey)
            {
                case Key.Right:
                    GraphicsView.PanBy( PanIncrement, 0.0f, true );
                    break;

                case Key.Left:
                    GraphicsView.PanBy( -PanIncrement, 0.0f, true );
                    break;

                case Key.Up:
                    GraphicsView.PanBy( 0.0f, PanIncrement, true );
                    break;

                case Key.Down:
                    GraphicsView.PanBy( 0.0f, -PanIncrement, true );
                    break;
            }
        }        
    }
}
