/*
 * Holds options for a physical-properties markup: a nullable SkipOpenShells whose null state turns
 * RecalculateEnabled off, and a CalculationAllowed flag that notifies through PropertyChanged.
 * RecalculatePhysicalData forwards to the operator given in the constructor.
 */
using System.ComponentModel;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear.Options
{
    public class PhysicalOperatorOptions : MarkupOperatorOptions, INotifyPropertyChanged
    {
        private readonly PhysicalPropertiesOperator _physicalPropertiesOperator;

        private bool _calculationAllowed;

        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => _propertyChanged += value;

            remove => _propertyChanged -= value;
        }

        public bool? SkipOpenShells { get; set; }

        public bool RecalculateEnabled => SkipOpenShells != null;

        /// <summary>
        /// Only this property raises PropertyChanged; SkipOpenShells and RecalculateEnabled raise
        /// nothing.
        /// </summary>
        public bool CalculationAllowed
        {
            get => _calculationAllowed;
            // Notifies on every set, even when the value is unchanged.
            set
            {
                _calculationAllowed = value;
                OnPropertyChanged(nameof(CalculationAllowed));
            }
        }

        private void OnPropertyChanged(string propertyName) => _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void RecalculatePhysicalData() => _physicalPropertiesOperator.RecalculatePhysicalData();

        public PhysicalOperatorOptions(PhysicalPropertiesOperator physicalPropertiesOperator)
        {
            _physicalPropertiesOperator = physicalPropertiesOperator;
            CalculationAllowed = true;
        }
    }
}
