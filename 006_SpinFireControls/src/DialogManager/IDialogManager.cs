namespace SpinFire.Controls.DialogManager
{
  /// <summary>
  /// Provides Dialog disable/enable mechanism if parent process (WorkFlow) is in progress
  /// </summary>
  public interface IDialogManager
  {
    /// <summary>
    /// Gets dialog owner
    /// </summary>
    Dialog DialogOwner { get; }

    /// <summary>
    /// Enables main window
    /// </summary>
    void EnableMainWindow();

    /// <summary>
    /// Disables main window
    /// </summary>
    void DisableMainWindow();

    /// <summary>
    /// Raised when dialog is closed from UI. Needed to prevent closing of the parent dialog
    /// </summary>
    void OnDialogClosed();
  }
}
