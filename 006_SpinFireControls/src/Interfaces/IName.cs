namespace SpinFire.Controls.Interfaces
{
  /// <summary>
  /// Provides the interface for Name property
  /// </summary>
  public interface IName
  {
    /// <summary>
    /// Read-only here; setting the name is left to each implementer.
    /// </summary>
    string Name { get; }
  }
}
