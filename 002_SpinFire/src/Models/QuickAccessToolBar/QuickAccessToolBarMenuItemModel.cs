/*
 * Settable description of one toolbar entry, pairing display text and icon with an action kind and
 * document requirements.
 */
namespace SpinFire.Models.QuickAccessToolBar
{
    public class QuickAccessToolBarMenuItemModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// Entries start enabled unless a caller sets this to false.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public string InputGestureText { get; set; }

        public bool IsDefaultAction { get; set; }

        public string ToolTip { get; set; }

        public Messages.QuickAccessToolBarPanelMessage.MessageType MessageType { get; set; }

        /// <summary>
        /// Both Requires flags are independent; nothing here forbids setting both.
        /// </summary>
        public bool Requires3DDocument { get; set; }

        public bool Requires2DDocument { get; set; }

        public QuickAccessToolBarActionType UserControlTemplate { get; set; }
    }
}
