using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SpinFire.UI.Graphics.Canvases
{
    /// <summary>
    /// Encapsulates and operate an interactive canvas.
    /// </summary>
    public abstract partial class InteractiveCanvas : IDisposable
    {

        #region Private Members

        /// <summary>
        /// One cached operator per operator type, created on first request and disposed with the
        /// canvas.
        /// </summary>
        private readonly Dictionary<Type, IDisposable> markupOperators = new();

        #endregion

        #region Private Fields

        /// <summary>
        /// The disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The events
        /// </summary>
        private readonly IEventAggregator events;
        /// <summary>
        /// The graphics model
        /// </summary>
        private readonly GraphicsModel graphicsModel;
        /// <summary>
        /// MainViewModel
        /// </summary>
        private IMainViewModel? mainViewModel;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the information whether interactive canvas is disposed.
        /// </summary>
        public bool Disposed
        {
            get { return disposed; }
            protected set { disposed = value; }
        }

        /// <summary>
        /// Gets the event aggregator for the underlying window.
        /// </summary>
        public IEventAggregator Events
        {
            get { return events; }
        }

        /// <summary>
        /// Gets the interactive canvas model graphics.
        /// </summary>
        public GraphicsModel GraphicsModel
        {
            get
            {
                return graphicsModel;
            }
        }

        /// <summary>
        /// Gets/sets the main view model
        /// </summary>
        public IMainViewModel? MainViewModel
        {
            get
            {
                return mainViewModel;
            }
            set
            {
                mainViewModel = value;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Dispose all interactive canvas dependencies. 
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent; a second call from user code or the finalizer does
            // nothing.
            if (Disposed)
                return;

            // On the finalizer path (disposing false) managed objects are not touched; only the
            // flag is set.
            if (disposing)
            {
                // The canvas owns its graphics model and disposes it together with the operators.
                GraphicsModel?.Dispose();
                foreach (KeyValuePair<Type, IDisposable> kvp in markupOperators)
                    kvp.Value.Dispose();

                // Cleared so the disposed operators are no longer referenced.
                markupOperators.Clear();
            }

            //Indicate that the instance has been disposed.
            Disposed = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the cached operator for the type, creating it by reflection on first use. The
        /// type must implement IDisposable and have a public constructor taking (IEventAggregator,
        /// canvas); otherwise Activator or the cast throws. The events argument is used only on
        /// that first creation; later calls ignore it.
        /// </summary>
        public IDisposable GetMarkupOperator(Type markupOperatorType, IEventAggregator events)
        {
            IDisposable markupOperator;

            bool exists = markupOperators.TryGetValue(markupOperatorType, out markupOperator);
            if (!exists)
            {
                markupOperator = (IDisposable)Activator.CreateInstance(
                    markupOperatorType,
                    new object[] { events, this })!;
                markupOperators[markupOperatorType] = markupOperator;
            }
            return markupOperator;
        }

        public void ToggleShortcutToolBar(bool applyVisibilityOnStart = false)
        {
            // A null visibility is sent, so only the start flag is specified.
            Events.PublishOnUIThread(new UpdateShortcutToolBarMessage(applyVisibilityOnStart, default(Visibility?)));
        }

        public void ToggleOnlyGraphicsToolBar(bool isVisible)
        {
            Events.PublishOnUIThread(new ToggleOnlyGraphicsToolBarMessage(isVisible));
        }

        #endregion

        #region Interface IDisposable

        /// <summary>
        /// Dispose all interactive canvas dependencies. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is not needed after an explicit dispose.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public Abstract Methods

        /// <summary>
        /// Cancels the measurements.
        /// </summary>
        public abstract void CancelMeasurements();

        /// <summary>
        /// Cancels the focus and measurements.
        /// </summary>
        public abstract void CancelFocusAndMeasurements();

        /// <summary>
        /// Cancels the zoom window.
        /// </summary>
        public abstract void CancelZoomWindow();

        /// <summary>
        /// Cancels the zoom print region.
        /// </summary>
        public abstract void CancelZoomPrintRegion();

        /// <summary>
        /// Zooms the print region.
        /// </summary>
        public abstract void ZoomPrintRegion();

        #endregion

        #region Constructors And Destructors

        /// <summary>
        /// Finalize method
        /// </summary>
        ~InteractiveCanvas()
        {
            // Runs only if Dispose was never called; the false argument skips managed cleanup.
            Dispose(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractiveCanvas" /> class.
        /// </summary>
        /// <param name="graphicsModel">The graphics model.</param>
        protected InteractiveCanvas(GraphicsModel graphicsModel)
        {
            // The canvas publishes on the graphics model's own aggregator, so both share one event
            // channel.
            events = graphicsModel.Events;
            this.graphicsModel = graphicsModel;
        }

        #endregion
    }
}
