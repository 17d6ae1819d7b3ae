using HPS;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Class that contains all info related to the custom user cursor.
    /// </summary>
    public interface ICursorModel
    {
        /// <summary>
        /// Resets model back to initial state.
        /// </summary>
        void Reset();

        /// <summary>
        /// Update last point visual representation.
        /// </summary>
        WindowPoint UpdatePoint(InteractiveView interactiveView, MouseState mouseState);

        /// <summary>
        /// Add point to the visual cursor.
        /// </summary>
        /// <param name="interactiveView">Interactive View to which cursor will be applied</param>
        /// <param name="windowPoint">The 2D point in the interactive view window space on which to add the cursor</param>
        void AddPoint(InteractiveView interactiveView, WindowPoint windowPoint);
    }
}
