using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// This interfaces provides methods for responding to changes in <see cref="T:SpinFire.UI.Graphics.ViewModels.OptionViewModel" />.
    /// </summary>
    public interface IOptionPanelViewModel
    {
        void CheckForPendingChanges();

        /// <summary>
        /// Both values are passed as object, so implementations must cast them and can compare or
        /// restore the previous value.
        /// </summary>
        void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue);
    }
}
