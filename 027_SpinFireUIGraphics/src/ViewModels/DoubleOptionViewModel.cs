/*
 * Exposes a numeric option whose range, step and display format are read from and written straight
 * to the wrapped DoubleOptionModel, and each setter raises its own change notification. The value
 * is stored as a double but handed to bindings as a decimal, and changing it raises the range,
 * step, format and value notifications together.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using System;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class DoubleOptionViewModel : OptionViewModel
    {
        /// <summary>
        /// The same object passed to the base class, kept with its own type so that range,
        /// increment and format can be reached.
        /// </summary>
        private readonly DoubleOptionModel _doubleOptionModel;

        public double Minimum
        {
            get => _doubleOptionModel.Minimum;
            set
            {
                _doubleOptionModel.Minimum = value;
                NotifyOfPropertyChange(() => Minimum);
            }
        }

        public double Maximum
        {
            get => _doubleOptionModel.Maximum;
            set
            {
                _doubleOptionModel.Maximum = value;
                NotifyOfPropertyChange(() => Maximum);
            }
        }

        public double Increment
        {
            get => _doubleOptionModel.Increment;
            set
            {
                _doubleOptionModel.Increment = value;
                NotifyOfPropertyChange(() => Increment);
            }
        }

        public string? FormatString
        {
            get => _doubleOptionModel.FormatString;
            set
            {
                _doubleOptionModel.FormatString = value;
                NotifyOfPropertyChange(() => FormatString);
            }
        }

        public override OptionType OptionViewModelType => OptionType.Double;

        public override object Value
        {
            // Converted to decimal for the bound control, so 0.25 becomes 0.25m; Convert.ToDecimal
            // throws OverflowException for NaN, infinities or magnitudes beyond decimal's range.
            get => Convert.ToDecimal(base.Value);
            set
            {
                // Incoming decimals or other convertible values go back to double before storage;
                // a null value converts to 0.
                base.Value = Convert.ToDouble(value);
                NotifyOfValueChanged();
            }
        }

        /// <summary>
        /// Does not call the base method; it raises the value together with range, step and format,
        /// so a bound control re-reads its limits along with the number.
        /// </summary>
        public override void NotifyOfValueChanged()
        {
            NotifyOfPropertyChange(() => FormatString);
            NotifyOfPropertyChange(() => Increment);
            NotifyOfPropertyChange(() => Minimum);
            NotifyOfPropertyChange(() => Maximum);
            NotifyOfPropertyChange(() => Value);
        }

        public override void ApplyValue()
        {
            // After the base applies the value, range, step and format are raised again so the
            // view re-reads them from the model.
            base.ApplyValue();
            NotifyOfPropertyChange(() => Minimum);
            NotifyOfPropertyChange(() => Maximum);
            NotifyOfPropertyChange(() => Increment);
            NotifyOfPropertyChange(() => FormatString);
        }

        public DoubleOptionViewModel(DoubleOptionModel doubleOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) : base(doubleOptionModel, events, optionPanelViewModel)
        {
            _doubleOptionModel = doubleOptionModel;
        }
    }
}
