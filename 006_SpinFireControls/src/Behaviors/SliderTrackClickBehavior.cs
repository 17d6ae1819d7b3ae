/*
 * Moves a Slider's Value straight to the pressed point when any mouse button goes down on it
 * outside the Thumb. The target value comes from the press position, is snapped to TickFrequency
 * when snapping is on, and is then clamped to the optional MinimumSelectableValue and
 * MaximumSelectableValue. Presses on the Thumb pass through unhandled, so dragging still works.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.Behaviors
{
    public class SliderTrackClickBehavior : Behavior<Slider>
    {
        /// <summary>
        /// Optional bounds that apply only to values chosen by a press; null means no bound. They
        /// do not limit dragging or a Value set elsewhere.
        /// </summary>
        public static readonly DependencyProperty MaximumSelectableValueProperty =
            DependencyProperty.Register(nameof(MaximumSelectableValue), typeof(double?), typeof(SliderTrackClickBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty MinimumSelectableValueProperty =
            DependencyProperty.Register(nameof(MinimumSelectableValue), typeof(double?), typeof(SliderTrackClickBehavior), new PropertyMetadata(null));

        public double? MaximumSelectableValue
        {
            get { return (double?)GetValue(MaximumSelectableValueProperty); }
            set { SetValue(MaximumSelectableValueProperty, value); }
        }

        public double? MinimumSelectableValue
        {
            get { return (double?)GetValue(MinimumSelectableValueProperty); }
            set { SetValue(MinimumSelectableValueProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewMouseDown += this.OnMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewMouseDown -= this.OnMouseDown;
        }

        private static double CalculateTargetValue(Slider slider, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(slider);

            // Calculate percentage based on orientation
            double percentage = slider.Orientation == Orientation.Horizontal
                ? position.X / slider.ActualWidth
                : 1.0 - (position.Y / slider.ActualHeight);

            // Clamp percentage to valid range
            percentage = Math.Max(0.0, Math.Min(1.0, percentage));

            // Calculate value based on percentage and slider range
            double range = slider.Maximum - slider.Minimum;
            // Example: with width 300, X 75, Minimum 10 and Maximum 50, the fraction 0.25 gives 10
            // + 0.25 × 40 = 20.
            double targetValue = slider.Minimum + (percentage * range);

            // Apply snapping if TickFrequency is enabled
            if (slider.IsSnapToTickEnabled && slider.TickFrequency > 0)
            {
                targetValue = SnapToTickFrequency(slider, targetValue);
            }

            return targetValue;
        }

        /// <summary>
        /// Tests the pointer against the first Thumb's bounds, using coordinates relative to that
        /// Thumb.
        /// </summary>
        private static bool IsClickOnThumb(Slider slider, MouseButtonEventArgs e)
        {
            Thumb thumb = slider.FindVisualChildren<Thumb>().FirstOrDefault();
            if (thumb == null)
            {
                return false;
            }

            Point thumbPosition = e.GetPosition(thumb);
            return thumbPosition.X >= 0 && thumbPosition.X <= thumb.ActualWidth &&
                   thumbPosition.Y >= 0 && thumbPosition.Y <= thumb.ActualHeight;
        }

        /// <summary>
        /// Ticks are counted from Minimum, and an exact tie goes to the upper tick. With Minimum 1,
        /// TickFrequency 5 and target 8.5, the lower tick is 6 and the next is 11; since 2.5 &lt;
        /// 2.5 is false, 11 is returned. Nothing is clamped here, so the result can pass Maximum,
        /// and RangeBase then coerces Value into Minimum..Maximum when it is set.
        /// </summary>
        private static double SnapToTickFrequency(Slider slider, double targetValue)
        {
            // Calculate the tick value at or below the target
            double tickValue = slider.Minimum +
                (Math.Floor((targetValue - slider.Minimum) / slider.TickFrequency) * slider.TickFrequency);

            // Determine which tick is closer - current or next
            double nextTickValue = tickValue + slider.TickFrequency;
            return targetValue - tickValue < nextTickValue - targetValue
                ? tickValue
                : nextTickValue;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Slider slider = this.AssociatedObject;

            if (IsClickOnThumb(slider, e))
            {
                return;
            }

            double targetValue = CalculateTargetValue(slider, e);

            // The selectable bounds apply after snapping, so a clamped value need not lie on a
            // tick.
            if (this.MinimumSelectableValue.HasValue)
            {
                if (targetValue < this.MinimumSelectableValue.Value)
                {
                    targetValue = this.MinimumSelectableValue.Value;
                }
            }

            if (this.MaximumSelectableValue.HasValue)
            {
                if (targetValue > this.MaximumSelectableValue.Value)
                {
                    targetValue = this.MaximumSelectableValue.Value;
                }
            }

            slider.Value = targetValue;

            // Marking the preview event handled keeps the press from reaching the Slider's normal
            // mouse-down handling.
            e.Handled = true;
        }
    }
}
