/*
 * Wraps an HPS Canvas and forwards layout, view, frame-rate, update and query calls to it one to
 * one, so callers work with a disposable model that can be subclassed instead of the raw canvas.
 * The canvas comes from one of four constructors: created by HPS.Factory, taken as given, or
 * created for a window key or a native window handle. Dispose disposes that canvas and clears the
 * field. After that, Canvas is null and every forwarding method throws NullReferenceException.
 */
using System;
using HPS;

namespace SpinFire.Visualize.ExtendedHPS
{
    public partial class HpsCanvasModel : IDisposable
    {
        /// <summary>
        /// Protected so a derived class can replace the wrapped canvas. Canvas exposes it read-only
        /// and returns null after Dispose.
        /// </summary>
        protected Canvas _canvas;
        public Canvas Canvas => _canvas;


        #region Disposable implementation

        private bool _disposed;

        /// <summary>
        /// When disposing is false, as it is from the finalizer, only the flag is set. The canvas
        /// is left alone because it is another managed object that may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; } // If we've already been this far, then we can simply return.
            if (disposing && _canvas != null)
            {
                _canvas.Dispose();
                _canvas = null;
            }

            _disposed = true; // Again, just letting it be known that we've been here.
        }

        public void Dispose()
        {
            // This object can do its disposal manually, so do it now and tell the GC that no
            // cleanup will be necessary when it is called on this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public void AttachLayout(Layout layout)
        {
            Canvas.AttachLayout(layout);
        }

        public void AttachViewAsLayout(HpsViewModel view)
        {
            // Reads view.View, which is null once that HpsViewModel has been disposed.
            Canvas.AttachViewAsLayout(view.View);
        }

        public void AttachViewAsLayout(View view)
        {
            Canvas.AttachViewAsLayout(view);
        }

        public void SetFrameRate(Single frameRate)
        {
            Canvas.SetFrameRate(frameRate);
        }

        /// <summary>
        /// Same as calling Update(Window.UpdateType.Normal)
        /// </summary>
        public virtual void Update()
        {
            Canvas.Update();
        }

        public virtual void Update(Window.UpdateType type)
        {
            Canvas.Update(type);
        }

        /// <summary>
        /// Same as calling UpdateWithNotifier(Window.UpdateType.Normal)
        /// </summary>
        public UpdateNotifier UpdateWithNotifier()
        {
            return Canvas.UpdateWithNotifier();
        }

        public UpdateNotifier UpdateWithNotifier(Window.UpdateType type)
        {
            return Canvas.UpdateWithNotifier(type);
        }

        public Layout GetAttachedLayout()
        {
            return Canvas.GetAttachedLayout();
        }

        public IncludeKey GetAttachedLayoutIncludeLink()
        {
            return Canvas.GetAttachedLayoutIncludeLink();
        }

        public HPS.Type Type()
        {
            return Canvas.Type();
        }

        public WindowKey GetWindowKey()
        {
            return Canvas.GetWindowKey();
        }

        public View GetFrontView()
        {
            return Canvas.GetFrontView();
        }

        public void DetachLayout()
        {
            Canvas.DetachLayout();
        }

        /// <summary>
        /// Delete reaches the canvas but does not clear _canvas or set _disposed, so a later
        /// Dispose still calls Dispose on the same canvas.
        /// </summary>
        public void Delete()
        {
            Canvas.Delete();
        }

        public HpsCanvasModel()
        {
            _canvas = HPS.Factory.CreateCanvas();
        }

        /// <summary>
        /// Only the reference is stored, and Dispose will dispose this canvas. The caller should
        /// not dispose it separately or keep using it after this model is disposed.
        /// </summary>
        public HpsCanvasModel(Canvas canvas)
        {
            _canvas = canvas;
        }

        public HpsCanvasModel(WindowKey windowKey)
        {
          _canvas = HPS.Factory.CreateCanvas(windowKey);
        }

        public HpsCanvasModel(IntPtr windowHandle, String name, ApplicationWindowOptionsKit options)
        {
            _canvas = HPS.Factory.CreateCanvas(windowHandle, name, options);
        }

        ~HpsCanvasModel()
        {
            Dispose(false);
        }
    }
}
