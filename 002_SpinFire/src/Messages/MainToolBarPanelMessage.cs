/*
 * Carries one toolbar command to subscribers as a message; its kind comes from a fixed enumeration
 * and is set once in the constructor, then only read through Type.
 */
using System;

namespace SpinFire.Messages
{
  public class MainToolBarPanelMessage
  {
    /// <summary>
    /// One value per toolbar action, so a handler can switch on Type to decide which command the
    /// user chose.
    /// </summary>
    public enum MessageType
    {
      New2DDocument,
      New3DDocument,
      OpenFile,
      OpenFileWithLowPreset,
      OpenFileWithBalancedPreset,
      OpenFileWithHighPreset,
      OpenFileWithHighestPreset,
      LoadOnlyAssemblyTree,
      ImportDialog,
      SaveFile,
      EmailDocument,
      PrintDocument,
      PrintRegion,
      NewSnapshot,
      TakeSnapshot,
      InsertSnapshot,
      Help
    }

    private MessageType type;

    public MessageType Type
    {
      get { return type; }
      private set { type = value; }
    }

    public MainToolBarPanelMessage(MessageType type)
    {
      Type = type;
    }
  }
}
