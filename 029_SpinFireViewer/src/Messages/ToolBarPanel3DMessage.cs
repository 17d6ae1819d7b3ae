/*
 * Carries one 3D panel toolbar command from a fixed set: four viewport layouts or adding a
 * coordinate system.
 */
namespace SpinFire.Viewer.Messages;

public class ToolBarPanel3DMessage
{
  public enum MessageType
  {
    FourViewports,
    VerticalViewports,
    HorizontalViewports,
    MixedViewports,
    AddNewCoordinateSystem
  }

  public MessageType Type { get; }

  public ToolBarPanel3DMessage(MessageType type)
  {
    Type = type;
  }
}
