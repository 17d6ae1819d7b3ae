using System.Linq.Expressions;

using Caliburn.Micro;

using SpinFire.Common;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    /// <summary>
    /// Class that defines a view model for the
    /// <see cref="IntegerOptionModel" />.
    /// </summary>
    public class IntegerOptionViewModel : OptionViewModel
    {
        /// <summary>
        /// Gets a <see cref="OptionType"/> representing the view model type.
        /// </summary>
        public override OptionType OptionViewModelType
        {
            get { return OptionType.Int; }
        }

        #region IBindable Interface

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public int Minimum
        {
            // Each limit is read straight from the option model, so the model stays the single
            // store and the view model keeps no copy.
            get { return _integerOptionModel.Minimum; }
            set
            {
                // The new minimum is not checked against the maximum or the current value; the
                // model receives it as given.
                _integerOptionModel.Minimum = value;
                NotifyOfPropertyChange(() => Minimum);
            }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public int Maximum
        {
            get { return _integerOptionModel.Maximum; }
            set
            {
                _integerOptionModel.Maximum = value;
                NotifyOfPropertyChange(() => Maximum);
            }
        }

        /// <summary>
        /// Gets the increment value.
        /// </summary>
        public int Increment
        {
            get { return _integerOptionModel.Increment; }
            set
            {
                _integerOptionModel.Increment = value;
                NotifyOfPropertyChange(() => Increment);
            }
        }

        /// <summary>
        /// Gets the string format value.
        /// </summary>
        public string FormatString
        {
            get { return _integerOptionModel.FormatString; }
            set
            {
                _integerOptionModel.FormatString = value;
                NotifyOfPropertyChange(() => FormatString);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value is visible as a label/
        /// </summary>
        public bool ShowLabel
        {
            // Read-only here; a change in the model only reaches the view when another
            // notification causes a rebind.
            get { return _integerOptionModel.ShowLabel; }
        }
        #endregion

        private readonly IntegerOptionModel _integerOptionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerOptionViewModel" /> class.
        /// </summary>
        /// <param name="integerOptionModel">The <see cref="IntegerOptionModel" /> option model.</param>
        /// <param name="events">The <see cref="IEventAggregator" />.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        public IntegerOptionViewModel(IntegerOptionModel integerOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
            : base(integerOptionModel, events, optionPanelViewModel)
        {
            _integerOptionModel = integerOptionModel;
        }

        /// <summary>
        /// Applies the value stored in the option model
        /// to the view model.
        /// </summary>
        public override void ApplyValue()
        {
            // The model may have changed every limit while applying a value, so all of them are
            // re-raised for bound controls after the base update.
            base.ApplyValue();

            NotifyOfPropertyChange(() => Minimum);
            NotifyOfPropertyChange(() => Maximum);
            NotifyOfPropertyChange(() => Increment);
            NotifyOfPropertyChange(() => FormatString);
        }
    }
}
