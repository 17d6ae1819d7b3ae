/*
 * Carries one toolbar panel command, Explorer or OnlyGraphics, fixed at construction.
 */
namespace SpinFire.Viewer.Messages;

public class ToolBarPanelMessage
{
  public enum MessageType
  {
    Explorer,
    OnlyGraphics
  }

  public MessageType Type { get; }

  public ToolBarPanelMessage(MessageType type)
  {
    Type = type;
  }
}
