/*
 * Carries one user view item model, fixed at construction; only the message type separates it from
 * the camera and geometry updates.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Messages;

public class UpdateUserViewItemSectionMessage
{
  public UserViewItemModel UserViewItemModel { get; }

  public UpdateUserViewItemSectionMessage(UserViewItemModel userViewItemModel)
  {
    UserViewItemModel = userViewItemModel;
  }
}
