using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Stores the background color for an AR component
    /// </summary>
    public class BackgroundColorOptionModel : ColorOptionModel
    {
        /// <summary>
        /// The gradient flag is held only so the view can pair it with the colour. This class does
        /// not read it.
        /// </summary>
        private readonly BoolOptionModel _gradientOptionModel;

        /// <summary>
        /// Gets the gradient option model.
        /// </summary>
        public BoolOptionModel GradientOptionModel
        {
            get
            {
                return _gradientOptionModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundColorOptionModel"/> class.
        /// </summary>
        /// <param name="importExportModel">The import export model.</param>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="gradientOptionModel">The gradient check box option.</param>
        /// <param name="isStored">if set to <c>true</c> [is stored].</param>
        /// <param name="defaultNotStoredOptionValue">The default not stored option value.</param>
        /// <param name="groupName">Name of the group.</param>
        public BackgroundColorOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            BoolOptionModel gradientOptionModel,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            string groupName = null) : 
                base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, groupName)
        {
            // May be null. No check is made, so consumers of GradientOptionModel must allow for
            // that.
            _gradientOptionModel = gradientOptionModel;
        }
    }
}
