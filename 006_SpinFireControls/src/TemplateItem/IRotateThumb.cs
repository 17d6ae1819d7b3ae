namespace SpinFire.Controls.TemplateItem
{
  /// <summary>
  /// Provides the interface for RotateThumb element
  /// </summary>
  public interface IRotateThumb
  {
    /// <summary>
    /// Defines thumb Angle
    /// </summary>
    void SetAngle(double value);
  }
}
