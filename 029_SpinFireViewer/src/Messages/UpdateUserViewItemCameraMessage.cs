/*
 * Carries one user view item model, fixed at construction; only the message type separates it from
 * the geometry and section updates.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Messages;

public class UpdateUserViewItemCameraMessage
{
  public UserViewItemModel UserViewItemModel { get; }

  public UpdateUserViewItemCameraMessage(UserViewItemModel userViewItemModel)
  {
    UserViewItemModel = userViewItemModel;
  }
}
