/*
 * Carries an optional page from the OptionsPage enum, set once at construction and read through
 * Page.
 */
namespace SpinFire.Common.Messages
{
    public class OptionsPageMessage
    {
        public enum OptionsPage
        {
            ApplicationSettings,
            Viewer3DSettings,
            Viewer2DSettings,
            Importers,
            Activation
        }

        readonly OptionsPage? page;
        public OptionsPage? Page => page;

        /// <summary>
        /// Calling without an argument leaves Page null.
        /// </summary>
        public OptionsPageMessage(OptionsPage? page = null)
        {
            this.page = page;
        }
    }
}
