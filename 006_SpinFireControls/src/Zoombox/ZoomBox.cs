using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SpinFire.Controls.Zoombox
{
    /// <summary>
    /// Shows its content scaled by <see cref="Scale"/>; Increase and Decrease (and Ctrl+wheel) step
    /// the scale by 10 % between 10 % and 1000 %.
    /// </summary>
    public class ZoomBox : ContentControl
    {
        public const double MinimumScale = 0.1;
        public const double MaximumScale = 10.0;
        public const double ScaleStep = 1.1;

        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(nameof(Scale), typeof(double), typeof(ZoomBox),
                new FrameworkPropertyMetadata(1.0, (d, e) => ((ZoomBox)d).ApplyScale(), (d, value) => Math.Max(MinimumScale, Math.Min(MaximumScale, (double)value))));

        readonly ScaleTransform scaleTransform = new ScaleTransform();

        public ZoomBox()
        {
            LayoutTransform = scaleTransform;
        }

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public void Increase() => Scale *= ScaleStep;

        public void Decrease() => Scale /= ScaleStep;

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (e.Delta > 0) Increase(); else Decrease();
                e.Handled = true;
            }

            base.OnPreviewMouseWheel(e);
        }

        void ApplyScale()
        {
            scaleTransform.ScaleX = Scale;
            scaleTransform.ScaleY = Scale;
        }
    }
}
