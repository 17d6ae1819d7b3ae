/*
 * Reports a selected markup, with flags for showing a context menu, keeping the current selection
 * and redrawing the canvas.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Messages
{
    public class MarkupSelectedMessage : IItemSelectedMessage
    {
        private readonly MarkupModel _markupModel;
        private readonly bool _showContextMenu;
        private bool _keepCurrentSelection;
        /// <summary>
        /// Has no field initializer. The constructor sets it through the property from an argument
        /// that defaults to true, so an omitted argument gives the same redraw default as the other
        /// selection messages.
        /// </summary>
        private bool _updateCanvas;
        public MarkupModel MarkupModel => _markupModel;
        public bool ShowContextMenu => _showContextMenu;

        public bool KeepCurrentSelection
        {
            get => _keepCurrentSelection;
            set => _keepCurrentSelection = value;
        }

        public bool UpdateCanvas
        {
            get => _updateCanvas;
            set => _updateCanvas = value;
        }

        public MarkupSelectedMessage(MarkupModel markupModel, bool showContextMenu = false, bool updateCanvas = true)
        {
            this._markupModel = markupModel;
            this._showContextMenu = showContextMenu;
            UpdateCanvas = updateCanvas;
        }
    }
}
