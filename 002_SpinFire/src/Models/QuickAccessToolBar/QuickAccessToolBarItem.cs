using System.Collections.Generic;

namespace SpinFire.Models.QuickAccessToolBar
{
    /// <summary>
    /// One action of the quick access toolbar as defined in code: what it shows, the message it
    /// publishes, and for a split or drop-down button its menu entries. Which actions are shown is
    /// stored separately (QuickAccessToolBarSettings).
    /// </summary>
    public class QuickAccessToolBarItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Group { get; set; }

        public string Icon { get; set; }

        public string ToolTip { get; set; }

        public string InputGestureText { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool Requires3DDocument { get; set; }

        public bool Requires2DDocument { get; set; }

        public Messages.QuickAccessToolBarPanelMessage.MessageType MessageType { get; set; }

        public QuickAccessToolBarActionType UserControlTemplate { get; set; }

        public QuickAccessToolBarMenuItemModel DefaultMenuItemModel { get; set; }

        public List<QuickAccessToolBarMenuItemModel> DropdownMenuItems { get; set; }
    }
}
