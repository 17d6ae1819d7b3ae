using System;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Graphics;
using UnitsNet;

namespace SpinFire.Viewer.ViewModels.Packing
{
    /// <summary>
    /// One length input of the packing dialog (a padding or spacing along an axis), with the
    /// largest value it allows and the background colour of its input box.
    /// </summary>
    public class DimensionControlViewModel : PropertyChangedBase, IDisposable
    {
        protected readonly IEventAggregator _events;
        protected readonly Graphics3DModel _graphics3DModel;
        protected readonly Packing3DViewModel _packing3DViewModel;
        private Length _value;
        private double _maximumValue = double.MaxValue;
        private SolidColorBrush _inputBackgroundColor;

        public string Title { get; set; }

        public Length Value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;

                _value = value;
                NotifyOfPropertyChange(nameof(Value));
            }
        }

        public double MaximumValue
        {
            get => _maximumValue;
            set
            {
                _maximumValue = value;
                NotifyOfPropertyChange(nameof(MaximumValue));
            }
        }

        public SolidColorBrush InputBackgroundColor
        {
            get => _inputBackgroundColor;
            set
            {
                _inputBackgroundColor = value;
                NotifyOfPropertyChange(nameof(InputBackgroundColor));
            }
        }

        /// <summary>
        /// Puts the value back to zero.
        /// </summary>
        public void Clear()
        {
            Value = Length.Zero;
        }

        public void Dispose()
        {
            _events.Unsubscribe(this);
        }

        public DimensionControlViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, Packing3DViewModel packing3DViewModel,
            SolidColorBrush backgroundColor = default(SolidColorBrush))
        {
            _events = events;
            _graphics3DModel = graphics3DModel;
            _packing3DViewModel = packing3DViewModel;
            _inputBackgroundColor = backgroundColor;
            // Subclasses handle messages (theme changes) through this subscription.
            _events.Subscribe(this);
        }
    }
}
