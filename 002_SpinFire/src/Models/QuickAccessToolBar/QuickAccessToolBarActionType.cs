/*
 * Names quick access toolbar action kinds; None comes first, so it is the default value.
 */
namespace SpinFire.Models.QuickAccessToolBar
{
    public enum QuickAccessToolBarActionType
    {
        None,
        Button,
        SplitButton,
        DropDownButton,
        RedoButton,
        UndoButton
    }
}
