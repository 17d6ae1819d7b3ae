using Caliburn.Micro;
using SpinFire.Graphics.Messages;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>Asks the window to open the context menu of the selected view.</summary>
        public void ShowGraphicsViewContextMenu()
        {
            Events?.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
        }
    }
}
