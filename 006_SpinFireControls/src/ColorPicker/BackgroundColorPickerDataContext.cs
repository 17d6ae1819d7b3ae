/*
 * Extends the color picker data context with a gradient flag that is compared against its starting
 * value, so pending-change and cancel state cover the flag as well as the color.
 */
using System.Windows.Media;

namespace SpinFire.Controls.ColorPicker
{
    public class BackgroundColorPickerDataContext : ColorPickerDataContext
    {
        private bool gradientValue;

        public bool GradientValue
        {
            get
            {
                return this.gradientValue;
            }
            set
            {
                if (this.gradientValue.Equals(value))
                {
                    return;
                }

                this.gradientValue = value;
                // HasPendingChanges and IsCancel both depend on the flag, so bindings on them are
                // refreshed too; setting an equal value returns early and raises nothing.
                this.OnPropertyChanged(nameof(this.GradientValue));
                this.OnPropertyChanged(nameof(this.HasPendingChanges));
                this.OnPropertyChanged(nameof(this.IsCancel));
            }
        }

        public bool OriginalGradientValue { get; set; }

        public override bool HasPendingChanges
        {
            get
            {
                return base.HasPendingChanges || !this.OriginalGradientValue.Equals(this.gradientValue);
            }
        }

        public BackgroundColorPickerDataContext(Color selectedColor, bool gradientValue, bool initializeDefaultGroups = true)
            : base(selectedColor, initializeDefaultGroups)
        {
            // Both values start out equal, so a new instance reports no pending gradient change.
            this.gradientValue = gradientValue;
            this.OriginalGradientValue = gradientValue;
            this.UsingAlphaChannel = false;
        }
    }
}
