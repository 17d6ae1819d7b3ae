/*
 * Item with a settable flag telling whether it is currently being edited.
 */
namespace SpinFire.Controls.TreeListView
{
  public interface IEditable
  {
    bool IsEditing { get; set; }
  }
}
