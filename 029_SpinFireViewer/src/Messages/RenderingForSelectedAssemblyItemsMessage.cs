/*
 * Carries one RenderMode for the selected assembly items; the selection isn't part of the message,
 * so the receiver has to find which items it covers.
 */
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Viewer.Messages
{
    public class RenderingForSelectedAssemblyItemsMessage
    {
        #region Construction

        public RenderingForSelectedAssemblyItemsMessage(RenderMode renderMode)
        {
            #region Contracts

            #endregion

            #region Initialization

            RenderMode = renderMode;

            #endregion
        }

        #endregion

        #region Properties

        public RenderMode RenderMode { get; }

        #endregion
    }
}
