/*
 * Carries which panel to show or hide, chosen from the nested PanelType enum, and whether it
 * should be visible.
 */
namespace SpinFire.Common.Messages
{
    public class UpdatePanelVisibilityMessage
    {
        #region Private

        private readonly PanelType panelType;
        private readonly bool isVisible;

        #endregion

        public PanelType Type => panelType;
        public bool IsVisible => isVisible;

        public UpdatePanelVisibilityMessage(PanelType panelType, bool isVisible)
        {
            this.panelType = panelType;
            this.isVisible = isVisible;
        }

        /// <summary>
        /// The parameterless constructor leaves Type as ErrorsAndWarnings (value 0) and IsVisible
        /// false.
        /// </summary>
        public UpdatePanelVisibilityMessage()
        {
        }

        #region Nested types
        public enum PanelType
        {
            ErrorsAndWarnings,
            Output,
            Console
        }

        #endregion
    }
}
