/*
 * Both values are optional and default to null, so a sender can update visibility, location or
 * both, and receivers must check each for null.
 */
using System.Windows;

namespace SpinFire.Viewer.Messages;

public class UpdateShortcutToolBarAnchorableMessage
{
  public Visibility? Visibility { get; }

  public Point? LocationPoint { get; }

  public UpdateShortcutToolBarAnchorableMessage(
    Visibility? visibility = null,
    Point? locationPoint = null)
  {
    Visibility = visibility;
    LocationPoint = locationPoint;
  }
}
