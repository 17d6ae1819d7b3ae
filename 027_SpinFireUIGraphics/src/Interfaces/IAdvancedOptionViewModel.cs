using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// This interface contains all information related to advanced option
    /// Implement this interface only if developer wants to use the existing
    /// <see cref="T:SpinFire.Graphics.Models.Options.Category" />s declared in <see cref="T:SpinFire.Graphics.Models.Options.Category" />'s children
    /// </summary>
    public interface IAdvancedOptionViewModel : IOptionPanelViewModel
    {
        /// <summary>
        /// Both members are nullable and settable, so consumers must check for null before use.
        /// </summary>
        List<OptionViewModel>? AdvancedOptions { get; set; }

        IOptionPanelViewModel? AdvancedOptionPanelViewModel { get; set; }
    }
}
