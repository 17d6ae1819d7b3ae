using System.Windows.Input;

namespace SpinFire.UI.Graphics.Operators.Markups.Options
{
    /// <summary>
    /// Markup operator options. i.e Arc, Surface Marker, Text, Shape 3D
    /// </summary>
    public class MarkupOperatorOptions
    {
        /// <summary>
        /// Called when the mouse moves; does nothing by default
        /// </summary>
        /// <param name="e">The mouse event data</param>
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            //No need onMouseMove by default
        }
    }
}
