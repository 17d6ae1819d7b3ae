/*
 * Has no members, so only its type tells handlers what happened.
 */
namespace SpinFire.Viewer.Messages
{
  public class TransformDialogMessage
  {
  }
}
