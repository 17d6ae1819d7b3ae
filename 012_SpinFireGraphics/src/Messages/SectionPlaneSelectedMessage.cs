/*
 * Identifies a selected section plane by integer index and says whether to show its context menu.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionPlaneSelectedMessage
    {
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private readonly int _index;
        private readonly bool _showContextMenu;
        public int Index => _index;
        public bool ShowContextMenu => _showContextMenu;

        public SectionPlaneSelectedMessage(int index, bool showContextMenu)
        {
            this._index = index;
            this._showContextMenu = showContextMenu;
        }
    }
}
