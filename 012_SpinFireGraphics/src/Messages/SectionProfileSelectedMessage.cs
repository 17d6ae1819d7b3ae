/*
 * Reports a selected section profile, with flags for showing a context menu, keeping the current
 * selection and redrawing the canvas.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Sectioning;

namespace SpinFire.Graphics.Messages
{
    public class SectionProfileSelectedMessage : IItemSelectedMessage
    {
        private readonly SectionProfileModel _sectionProfileModel;
        private readonly bool _showContextMenu;
        /// <summary>
        /// False until set after construction.
        /// </summary>
        private bool _keepCurrentSelection;
        /// <summary>
        /// Starts true, and the constructor has no canvas parameter, so only the setter can disable
        /// redrawing.
        /// </summary>
        private bool _updateCanvas = true;
        public SectionProfileModel SectionProfileModel => _sectionProfileModel; 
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

        public SectionProfileSelectedMessage(SectionProfileModel sectionProfileModel, bool showContextMenu = false)
        {
            this._sectionProfileModel = sectionProfileModel;
            this._showContextMenu = showContextMenu;
        }
    }
}
