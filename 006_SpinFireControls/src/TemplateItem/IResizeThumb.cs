namespace SpinFire.Controls.TemplateItem
{
  /// <summary>
  /// Provides the interface for ResizeThumb element
  /// </summary>
  public interface IResizeThumb
  {
    /// <summary>
    /// Defines thumb Height
    /// </summary>
    void SetHeight(double value);

    /// <summary>
    /// Defines thumb Width
    /// </summary>
    void SetWidth(double value);
  }
}
