using System;
using Caliburn.Micro;
using SpinFire.Graphics;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The debug-only segments panel of a 3D document (see Document3DBrowserViewModel.SegmentsTree),
    /// over the document's graphics model.
    /// </summary>
    public class BrowserSegmentsViewModel : Screen, IDisposable
    {
        public Graphics3DModel Graphics3DModel { get; private set; }

        public void Dispose()
        {
            Graphics3DModel = null;
        }

        public BrowserSegmentsViewModel(Graphics3DModel graphics3DModel)
        {
            Graphics3DModel = graphics3DModel;
        }
    }
}
