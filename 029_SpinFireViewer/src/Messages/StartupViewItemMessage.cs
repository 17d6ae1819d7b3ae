/*
 * Carries one user view item view model, fixed at construction, to handlers of this message.
 */
using SpinFire.Viewer.ViewModels.UserViews;

namespace SpinFire.Viewer.Messages;

public class StartupViewItemMessage
{
  public UserViewItemViewModel UserViewItemViewModel { get; }

  public StartupViewItemMessage(UserViewItemViewModel userViewItemViewModel)
  {
    UserViewItemViewModel = userViewItemViewModel;
  }
}
