/*
 * Carries no data, so sending an instance is the whole signal to its handlers.
 */
namespace SpinFire.Viewer.Messages;

public class UpdateUserViewsMessage
{
  public UpdateUserViewsMessage()
  {
  }
}
