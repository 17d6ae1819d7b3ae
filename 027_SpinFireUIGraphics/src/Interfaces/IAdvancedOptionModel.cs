using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// This interface contains all information related to customized advanced option
    /// Implement this interface if developer needs to use customized advanced option
    /// </summary>
    public interface IAdvancedOptionModel
    {
        /// <summary>
        /// Nullable; callers must handle a null list as well as an empty one.
        /// </summary>
        List<OptionModel>? AdvancedOptionModels { get; }
    }
}
