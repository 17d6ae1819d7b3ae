/*
 * Signals that the graphics view itself was selected, carrying just a context-menu flag.
 */
namespace SpinFire.Graphics.Messages
{
    public class GraphicsViewSelectedMessage
    {
        private readonly bool _showContextMenu;
        public bool ShowContextMenu => _showContextMenu;
        public GraphicsViewSelectedMessage(bool showContextMenu)
        {
            this._showContextMenu = showContextMenu;
        }
    }
}
