/*
 * Reports a selected annotation item, along with flags that tell the receiver whether to show a
 * context menu, keep the current selection and redraw the canvas.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;

namespace SpinFire.Graphics.Messages
{
    public class AnnotationItemSelectedMessage : IItemSelectedMessage
    {
        private readonly AnnotationItemModel _annotationItem;
        private readonly bool _showContextMenu;
        /// <summary>
        /// False unless a receiver or sender sets it after construction.
        /// </summary>
        private bool _keepCurrentSelection;
        /// <summary>
        /// Starts true, and the constructor takes no canvas argument, so only the setter can turn
        /// redrawing off.
        /// </summary>
        private bool _updateCanvas = true;
        public AnnotationItemModel AnnotationItem => _annotationItem; 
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

        public AnnotationItemSelectedMessage(AnnotationItemModel annotationItem, bool showContextMenu = false)
        {
            this._annotationItem = annotationItem;
            this._showContextMenu = showContextMenu;
        }
    }
}
