using System;
using HPS;

namespace SpinFire.Visualize.ExtendedHPS
{
    /// <summary>
    /// Wraps an HPS View and owns it: disposing the model disposes the view, even one passed into
    /// the constructor.
    /// </summary>
    public class HpsViewModel : IDisposable
    {
        protected View _view;
        /// <summary>
        /// Null after Dispose, so every forwarding member then throws NullReferenceException.
        /// </summary>
        public View View => _view;

        #region Disposable implementation

        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; } // If we've already been this far, then we can simply return.
            // The view is released only on an explicit Dispose, not from the finalizer, where it
            // may already have been finalized.
            if (disposing && _view != null)
            {
                _view.Dispose();
                _view = null;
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

        /// <summary>
        /// Same as calling Update(Window.UpdateType.Normal)
        /// </summary>
        public virtual void Update()
        {
            View.Update();
        }

        public virtual void Update(Window.UpdateType type)
        {
            View.Update(type);
        }

        /// <summary>
        /// Same as calling UpdateWithNotifier(Window.UpdateType.Normal)
        /// </summary>
        public UpdateNotifier UpdateWithNotifier()
        {
            return View.UpdateWithNotifier();
        }

        public UpdateNotifier UpdateWithNotifier(Window.UpdateType type)
        {
            return View.UpdateWithNotifier(type);
        }

        public void AttachModel(Model model)
        {
            View.AttachModel(model);
        }

        public void DetachModel()
        {
            View.DetachModel();
        }

        public void Delete()
        {
            View.Delete();
        }

        public Model GetAttachedModel()
        {
            return View.GetAttachedModel();
        }

        public IncludeKey GetAttachedModelIncludeLink()
        {
            return View.GetAttachedModelIncludeLink();
        }

        public SegmentKey GetSegmentKey()
        {
            return View.GetSegmentKey();
        }

        public AxisTriadControl GetAxisTriadControl()
        {
            return View.GetAxisTriadControl();
        }

        public NavigationCubeControl GetNavigationCubeControl()
        {
            return View.GetNavigationCubeControl();
        }

        public OperatorControl GetOperatorControl()
        {
            return View.GetOperatorControl();
        }

        /// <summary>
        /// Returns this so calls can be chained.
        /// </summary>
        public HpsViewModel FitWorld()
        {
            View.FitWorld();
            return this;
        }

        public HpsViewModel FitWorld(SegmentKey segment)
        {
            View.FitWorld(segment);
            return this;
        }

        public HpsViewModel()
        {
            _view = HPS.Factory.CreateView();
        }

        /// <summary>
        /// Takes ownership of the given view: disposing this model disposes it too.
        /// </summary>
        public HpsViewModel(View view)
        {
            _view = view;
        }

        public HpsViewModel(String name)
        {
           _view = HPS.Factory.CreateView(name);
        }

        ~HpsViewModel()
        {
            // Passes false, so the finalizer only sets the flag and never touches the view.
            Dispose(false);
        }
    }
}
