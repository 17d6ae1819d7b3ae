using System.Windows;

namespace SpinFire.Controls.ImmComposition
{
  /// <summary>
  /// Defines the interface for a control that supports IME composition.
  /// </summary>
  /// <remarks>
  /// This interface provides access to the caret rectangle, which represents the 
  /// current IME caret position. It is used by composition controls in Avalon Edit
  /// to manage and track the caret position during Input Method Editor (IME) composition
  /// in languages that require text editing, such as Chinese, Japanese, and Korean.
  /// </remarks>
  public interface ICompositionControl
  {
    /// <summary>
    /// Gets the caret rectangle, which represents the current IME caret position.
    /// </summary>
    /// <remarks>
    /// This rectangle indicates the region where the caret is located during text editing
    /// or IME composition. It is used to track the position when the text input system
    /// (IME) is active, particularly for languages that involve complex text input methods
    /// like Chinese, Japanese, or Korean.
    /// </remarks>
    Rect CaretRect { get; }
  }
}
