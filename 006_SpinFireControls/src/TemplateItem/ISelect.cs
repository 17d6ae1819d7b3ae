namespace SpinFire.Controls.TemplateItem
{
  /// <summary>
  /// Provides the interface for Select mechanism
  /// </summary>
  public interface ISelect
  {
    /// <summary>
    /// Setter only; this interface gives no way to read the selection back.
    /// </summary>
    void SetIsSelected(bool isSelected);
  }
}
