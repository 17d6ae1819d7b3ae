/*
 * Carries one view item model, fixed at construction, to every handler of this message type.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Messages;

public class ViewItemModelMessage
{
  public ViewItemModel ViewItemModel { get; }

  public ViewItemModelMessage(ViewItemModel viewItemModel)
  {
    ViewItemModel = viewItemModel;
  }
}
