/*
 * Kinds of change to a tree item's children, numbered 0 to 2.
 */
namespace SpinFire.Controls.TreeListView
{
  public enum ChildActionType
  {
    Added = 0,
    Removed = 1,
    VisibilityChanged = 2
  }
}
