/*
 * Bundles the mouse position in window coordinates with the modifier keys held, and is handed by
 * value to the selection models' Select, Highlight and SetItem calls.
 */
using HPS;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
   public struct MouseStateData
    {
        #region Fields

        public Point WindowPoint;
        public ModifierKeys ModifierKeys;

        #endregion

        #region Constructors

        public MouseStateData(Point windowPoint, ModifierKeys modifierKeys)
        {
            WindowPoint = windowPoint;
            ModifierKeys = modifierKeys;
        }
        #endregion
    }
}
