/*
 * Option view model for a path value that copies the model's multiselect and single-value flags
 * into read-only properties at construction. The indexer reports a validation error only for the
 * "Value" property, through GetValidationError; every other property name yields null, meaning no
 * error.
 */
using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class PathOptionViewModel : OptionViewModel
    {
        #region Fields

        private readonly bool _multiselect;
        private readonly bool _isSingleValue;

        #endregion

        #region Properties

        public override OptionType OptionViewModelType
        {
            get { return OptionType.Path; }
        }

        public bool Multiselect
        {
            get => _multiselect;
        }

        public bool IsSingleValue
        {
            get => _isSingleValue;
        }

        public override string this[string propertyName]
        {
            get
            {
                if (propertyName == "Value")
                {
                    return GetValidationError(Value);
                }

                return null;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor is protected, so only derived view models create instances.
        /// </summary>
        protected PathOptionViewModel(PathOptionModel optionModel, IEventAggregator events,
                                      IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        {
            _multiselect = optionModel.Multiselect;
            _isSingleValue = optionModel.IsSingleValue;
        }

        #endregion
    }
}
