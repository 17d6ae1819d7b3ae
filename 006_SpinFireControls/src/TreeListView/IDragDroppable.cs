/*
 * Tree item drag and drop flags, plus a confirmation check against a target.
 */
namespace SpinFire.Controls.TreeListView
{
  public interface IDragDroppable
  {
    bool CanBeDropped { get; }
    bool CanBeDragged { get; }

    bool GetConfirmation(object target);
  }
}
