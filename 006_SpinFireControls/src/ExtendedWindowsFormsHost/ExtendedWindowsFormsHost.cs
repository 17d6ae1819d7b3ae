using SpinFire.Controls.ExtendedAvalonDock;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace SpinFire.Controls.ExtendedWindowsFormsHost
{
    /// <summary>
    /// Extended windows host that carries the new value to the view model
    /// if the <see cref="System.Windows.UIElement"/> is removed from the visual tree 
    /// or a new one is added to this the <see cref="WindowsFormsHost"/>.
    /// </summary>
    /// <remarks>
    /// This situation is err in case when the tab with the <see cref="WindowsFormsHost"/> 
    /// is undocked and then moved back on top of the DocumentPane then the constructor of
    /// the view model is not call, there shows up a blank space.
    /// In that case we ned this overridden methods to keep track of those event  
    /// that then set the layout anchorable item to the newly created one.
    /// </remarks>
    public class ExtendedWindowsFormsHost : System.Windows.Forms.Integration.WindowsFormsHost
    {
        /// <summary>
        /// Gets or sets property <see cref="UpdatedLayoutAnchorableManager"/> if a child <see cref="System.Windows.UIElement"/> is added or removed.
        /// </summary>
        public LayoutAnchorableManager UpdatedLayoutAnchorableManager
        {
            get { return _updatedLayoutAnchorableManager; }
            set { _updatedLayoutAnchorableManager = value; }
        }

        /// <summary>
        /// Handling of the rendering event, we don't remove this to
        /// keep it safe for other cases
        /// </summary>
        /// <param name="drawingContext">the drawing context of this form</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The manager is cleared on every render, so any value assigned to it lasts only until
            // the next render pass.
            UpdatedLayoutAnchorableManager = null;
            return;
        }

        private LayoutAnchorableManager _updatedLayoutAnchorableManager;
    }
}
