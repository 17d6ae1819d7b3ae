/*
 * Carries one WPF Color for the background; Color is a struct, so the value is copied into the
 * read-only property at construction.
 */
using System.Windows.Media;

namespace SpinFire.Viewer.Messages
{
    public class BackgroundColorMessage
    {
        #region Construction

        public BackgroundColorMessage(Color backgroundColor)
        {
            #region Contracts

            #endregion

            #region Initialization

            BackgroundColor = backgroundColor;

            #endregion
        }

        #endregion

        #region Properties

        public Color BackgroundColor { get; }

        #endregion
    }
}
