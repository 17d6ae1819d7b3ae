/*
 * Carries one user view item model, fixed at construction; only the message type separates it from
 * the camera and section updates.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Messages;

public class UpdateUserViewItemGeometryMessage
{
  public UserViewItemModel UserViewItemModel { get; }

  public UpdateUserViewItemGeometryMessage(UserViewItemModel userViewItemModel)
  {
    UserViewItemModel = userViewItemModel;
  }
}
