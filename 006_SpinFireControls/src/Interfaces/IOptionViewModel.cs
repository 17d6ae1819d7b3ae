using System.ComponentModel;

namespace SpinFire.Controls.Interfaces
{
  /// <summary>
  /// Value is an untyped object, so conversion to the real option type is left to each implementer.
  /// Changes are reported through PropertyChanged.
  /// </summary>
  public interface IOptionViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Gets/sets value. Note: there is no way to detect the setter is called from internal code of setter, so it is responsibility of developer prevent the circular logic
    /// </summary>
    object Value { get; set; }

    /// <summary>
    /// Sends notification that value has been changed. Needed for those cases when value property have been changed
    /// from the different place of view model
    /// </summary>
    void RefreshValue();
  }
}
