/*
 * Color picker data context whose gradient setting lives in an external option view model. It
 * listens to that model and re-raises the pending-change and cancel notifications whenever the
 * model changes.
 */
using System.ComponentModel;
using System.Windows.Media;
using SpinFire.Controls.Interfaces;

namespace SpinFire.Controls.ColorPicker
{
    public class BackgroundOptionColorPickerDataContext : ColorPickerDataContext
    {
        private readonly IOptionViewModel gradientOptionViewModel;

        public IOptionViewModel GradientOptionViewModel
        {
            get
            {
                return this.gradientOptionViewModel;
            }
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns the baseline.
        /// </summary>
        public object OriginalGradientValue { get; set; }

        private void GradientOptionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.HasPendingChanges));
            this.OnPropertyChanged(nameof(this.IsCancel));
        }

        public override bool HasPendingChanges
        {
            get
            {
                // A null option value gives null, which is not true, so it counts as a pending
                // change even when the baseline is also null.
                return base.HasPendingChanges || this.GradientOptionViewModel.Value?.Equals(this.OriginalGradientValue) != true;
            }
        }

        public BackgroundOptionColorPickerDataContext(Color selectedColor, IOptionViewModel gradientOptionViewModel, bool initializeDefaultGroups = true)
            : base(selectedColor, initializeDefaultGroups)
        {
            this.gradientOptionViewModel = gradientOptionViewModel;
            this.GradientOptionViewModel.PropertyChanged += this.GradientOptionViewModelOnPropertyChanged;
            this.UsingAlphaChannel = false;
        }
    }
}
