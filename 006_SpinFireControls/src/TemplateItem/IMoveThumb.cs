namespace SpinFire.Controls.TemplateItem
{
  /// <summary>
  /// Provides the interface for MoveThumb element
  /// </summary>
  public interface IMoveThumb
  {
    /// <summary>
    /// Defines thumb X position
    /// </summary>
    void SetLeft(double value);

    /// <summary>
    /// Defines thumb Y position
    /// </summary>
    void SetTop(double value);
  }
}
