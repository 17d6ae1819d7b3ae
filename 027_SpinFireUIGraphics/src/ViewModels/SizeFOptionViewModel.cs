/*
 * Exposes a SizeF-valued option to bindings. Minimum, Maximum, Increment and FormatString pass
 * straight through to the SizeFOptionModel. Width and Height have no storage of their own: they
 * read and rewrite the SizeF held in the base Value. Each write to Value, Width or Height raises
 * change notifications for the properties it affects, so the whole size and its two parts stay in
 * step in the UI.
 */
using System.Drawing;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class SizeFOptionViewModel : OptionViewModel
    {
        /// <summary>
        /// Typed reference to the same model given to the base constructor, kept so the range and
        /// format properties can be reached without casting.
        /// </summary>
        private readonly SizeFOptionModel _sizeFOptionModel;

        public float Minimum
        {
            get => _sizeFOptionModel.Minimum;
            set
            {
                _sizeFOptionModel.Minimum = value;
                NotifyOfPropertyChange(() => Minimum);
            }
        }

        public float Maximum
        {
            get => _sizeFOptionModel.Maximum;
            set
            {
                _sizeFOptionModel.Maximum = value;
                NotifyOfPropertyChange(() => Maximum);
            }
        }

        public float Increment
        {
            get => _sizeFOptionModel.Increment;
            set
            {
                _sizeFOptionModel.Increment = value;
                NotifyOfPropertyChange(() => Increment);
            }
        }

        public string FormatString
        {
            get => _sizeFOptionModel.FormatString;
            set
            {
                _sizeFOptionModel.FormatString = value;
                NotifyOfPropertyChange(() => FormatString);
            }
        }

        public override OptionType OptionViewModelType => OptionType.SizeF;

        /// <summary>
        /// The getter casts, so it throws if the base value is not a boxed SizeF. The setter also
        /// announces Width and Height because both are read from this value.
        /// </summary>
        public override object Value
        {
            get => (SizeF) base.Value;

            set
            {
                base.Value = value;

                NotifyOfPropertyChange(() => Value);
                NotifyOfPropertyChange(() => Height);
                NotifyOfPropertyChange(() => Width);
            }
        }

        public float Width
        {
            get => ((SizeF) base.Value).Width;

            set
            {
                // SizeF is a value type, so the cast yields a copy and changing it does nothing
                // until it is written back to base.Value. For example, a 10x20 value with Width
                // set to 15 becomes 15x20.
                var sizeF = (SizeF) base.Value;
                sizeF.Width = value;
                base.Value = sizeF;

                NotifyOfPropertyChange(() => Width);
                NotifyOfPropertyChange(() => Value);
            }
        }

        public float Height
        {
            get => ((SizeF) base.Value).Height;

            set
            {
                var sizeF = (SizeF) base.Value;
                sizeF.Height = value;
                base.Value = sizeF;

                NotifyOfPropertyChange(() => Height);
                NotifyOfPropertyChange(() => Value);
            }
        }

        /// <summary>
        /// Width and Height are not stored separately, so they are re-announced whenever the base
        /// value changes.
        /// </summary>
        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();

            NotifyOfPropertyChange(() => Height);
            NotifyOfPropertyChange(() => Width);
        }

        /// <summary>
        /// After the base apply, the range and format properties are re-announced so bindings read
        /// them again from the model.
        /// </summary>
        public override void ApplyValue()
        {
            base.ApplyValue();

            NotifyOfPropertyChange(() => Minimum);
            NotifyOfPropertyChange(() => Maximum);
            NotifyOfPropertyChange(() => Increment);
            NotifyOfPropertyChange(() => FormatString);
        }

        public SizeFOptionViewModel(SizeFOptionModel sizeFOptionModel, IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel)
            : base(sizeFOptionModel, events, optionPanelViewModel) =>
            _sizeFOptionModel = sizeFOptionModel;
    }
}
