/*
 * Reports a selected assembly item, with flags for showing a context menu, keeping the current
 * selection and redrawing the canvas.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Messages
{
    public class AssemblyItemSelectedMessage : IItemSelectedMessage
    {
        private readonly AssemblyItemModel _assemblyItem;
        private readonly bool _showContextMenu;
        /// <summary>
        /// False by default, and changeable only through its setter.
        /// </summary>
        private bool _keepCurrentSelection;
        /// <summary>
        /// Starts true, and the constructor has no canvas argument, so only the setter can turn
        /// redrawing off.
        /// </summary>
        private bool _updateCanvas = true;
        public AssemblyItemModel AssemblyItem => _assemblyItem; 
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

        public AssemblyItemSelectedMessage(AssemblyItemModel assemblyItem, bool showContextMenu = false)
        {
            this._assemblyItem = assemblyItem;
            this._showContextMenu = showContextMenu;
        }
    }
}
