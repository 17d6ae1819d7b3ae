using System;

namespace SpinFire.Controls.Interfaces
{
  /// <summary>
  /// Defines a window whose size can be either big or be reduced to a small ribbon.
  /// </summary>
  public interface IMinimizableWindow
  {
    /// <summary>
    /// Occurs when window has been minimized via function Minimize().
    /// </summary>
    event EventHandler<EventArgs> MinimizeCalled;

    /// <summary>
    /// Occurs when window has been restored via function Restore()
    /// </summary>
    event EventHandler<EventArgs> RestoreCalled;

    /// <summary>
    /// Occurs when X and/or Y property changes.
    /// </summary>
    event EventHandler LocationChanged;

    /// <summary>
    /// Returns whether window is minimized or not.
    /// </summary>
    bool IsMinimized { get; set; }
  
    /// <summary>
    /// X location of the window.
    /// </summary>
    double X { get; set; }

    /// <summary>
    /// Y location of the window.
    /// </summary>
    double Y { get; set; }

    /// <summary>
    /// Height of the window.
    /// </summary>
    double Height { get; }

    /// <summary>
    /// Makes the window very small.
    /// </summary>
    void Minimize();

    /// <summary>
    /// Restores Height and Width of the window to their original values
    /// (while they were bigger, i.e. the window was not minimized).
    /// </summary>
    void Restore();
  }
}
