/*
 * Reports a selected drawing item with context-menu, canvas-redraw and keep-selection flags, like
 * the other item-selected messages but without declaring the IItemSelectedMessage interface.
 */
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Graphics.Messages
{
    public class DrawingItemSelectedMessage
    {
        private readonly DrawingItemModel _drawingItemModel;
        private readonly bool _showContextMenu;
        /// <summary>
        /// Unlike the annotation and assembly variants, this redraw flag is set through the
        /// constructor (default true) and is read-only afterward.
        /// </summary>
        private readonly bool _updateCanvas;
        private bool _keepCurrentSelection;
        public DrawingItemModel DrawingItemModel => _drawingItemModel;
        public bool ShowContextMenu => _showContextMenu;

        public bool UpdateCanvas => _updateCanvas;

        /// <summary>
        /// The only flag still writable after construction; it is false until set.
        /// </summary>
        public bool KeepCurrentSelection
        {
            get => _keepCurrentSelection;
            set => _keepCurrentSelection = value;
        }

        public DrawingItemSelectedMessage(DrawingItemModel drawingItemModel,
                                          bool showContextMenu = false,
                                          bool updateCanvas = true)
        {
            this._drawingItemModel = drawingItemModel;
            this._showContextMenu = showContextMenu;
            this._updateCanvas = updateCanvas;
        }
    }
}
