/*
 * Shows a value tooltip on a Slider in two modes that share one ToolTip and TextBlock. In hover
 * mode, a DispatcherTimer delays the tooltip while the pointer rests; the tooltip then shows the
 * value under the pointer, computed from its position and snapped to ticks, and follows the
 * pointer. In drag mode, while the Thumb is dragged, the tooltip sits above the Thumb and shows
 * the slider's actual Value on every change. The _isDragging and _isHovering flags decide which
 * mode a handler may act in. The Thumb's drag events set _isDragging, and mouse enter and leave
 * set _isHovering.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.Behaviors
{
    public class SliderToolTipValueBehavior : Behavior<Slider>
    {
        private ToolTip _autoToolTip;
        private TextBlock _toolTipText;
        private Thumb _thumb;
        private bool _isDragging;
        private bool _isHovering;
        /// <summary>
        /// Delays the hover tooltip. Its Interval is set from ToolTipDelay only on Loaded; until
        /// then it keeps the DispatcherTimer default of zero.
        /// </summary>
        private DispatcherTimer _tooltipTimer;
        /// <summary>
        /// Pointer position relative to the slider, stored by the mouse handlers so that the timer
        /// tick shows the value where the pointer last stopped.
        /// </summary>
        private Point _lastMousePosition;

        /// <summary>
        /// In milliseconds. It is read once, on Loaded, so a later change does not reach the timer.
        /// </summary>
        public int ToolTipDelay
        {
            get { return (int)GetValue(ToolTipDelayProperty); }
            set { SetValue(ToolTipDelayProperty, value); }
        }

        public IValueConverter ToolTipConverter
        {
            get { return (IValueConverter)GetValue(ToolTipConverterProperty); }
            set { SetValue(ToolTipConverterProperty, value); }
        }

        public static readonly DependencyProperty ToolTipDelayProperty =
            DependencyProperty.Register(nameof(ToolTipDelay), typeof(int), typeof(SliderToolTipValueBehavior), new PropertyMetadata(500));

        public static readonly DependencyProperty ToolTipConverterProperty =
            DependencyProperty.Register(nameof(ToolTipConverter), typeof(IValueConverter), typeof(SliderToolTipValueBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            base.OnAttached();

            _tooltipTimer = new DispatcherTimer();
            _tooltipTimer.Tick += OnTooltipTimerTick;

            this.AssociatedObject.Loaded += OnSliderLoaded;
            this.AssociatedObject.ValueChanged += OnSliderValueChanged;
            this.AssociatedObject.MouseMove += OnMouseMove;
            this.AssociatedObject.MouseEnter += OnMouseEnter;
            this.AssociatedObject.MouseLeave += OnMouseLeave;
            this.AssociatedObject.PreviewMouseLeftButtonDown += OnMouseDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (_tooltipTimer != null)
            {
                _tooltipTimer.Stop();
                _tooltipTimer.Tick -= OnTooltipTimerTick;
                _tooltipTimer = null;
            }

            this.AssociatedObject.Loaded -= OnSliderLoaded;
            this.AssociatedObject.ValueChanged -= OnSliderValueChanged;
            this.AssociatedObject.MouseMove -= OnMouseMove;
            this.AssociatedObject.MouseEnter -= OnMouseEnter;
            this.AssociatedObject.MouseLeave -= OnMouseLeave;
            this.AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseUp;

            if (_thumb != null)
            {
                _thumb.DragStarted -= OnDragStarted;
                _thumb.DragCompleted -= OnDragCompleted;
            }

            if (_autoToolTip != null)
            {
                _autoToolTip.IsOpen = false;
                _autoToolTip = null;
            }
        }

        /// <summary>
        /// Tick values take priority over TickFrequency, and Ticks are used even when
        /// IsSnapToTickEnabled is false. With Ticks {0, 2.5, 10} and value 4, the result is 2.5.
        /// With no Ticks, snapping on, TickFrequency 5 and value 7.6, the result is 10. The
        /// fallback uses Math.Round's default to-even rounding, so 2.5 becomes 2.
        /// </summary>
        private static double SnapToTick(Slider slider, double value)
        {
            // Priority 1: Check if Ticks collection is populated
            if (slider.Ticks != null && slider.Ticks.Count > 0)
            {
                return FindNearestTickValue(slider.Ticks, value);
            }

            // Priority 2: Use TickFrequency if SnapToTick is enabled
            if (slider.IsSnapToTickEnabled && slider.TickFrequency > 0)
            {
                return SnapToTickFrequency(slider, value);
            }

            // Fallback: always snap to integer
            return Math.Round(value);
        }

        /// <summary>
        /// A linear scan. The strict comparison keeps the first of two equally near ticks, so for
        /// ticks {2, 4} and value 3 the result is 2.
        /// </summary>
        private static double FindNearestTickValue(DoubleCollection ticks, double value)
        {
            double nearest = ticks[0];
            double minDistance = Math.Abs(nearest - value);

            foreach (double tick in ticks)
            {
                double distance = Math.Abs(tick - value);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearest = tick;
                }
            }

            return nearest;
        }

        /// <summary>
        /// Rounds to a multiple of TickFrequency counted from zero, not from Minimum, and then
        /// clamps into range. With Minimum 1, Maximum 20, TickFrequency 5 and value 3.4,
        /// round(0.68) is 1, which gives 5.
        /// </summary>
        private static double SnapToTickFrequency(Slider slider, double value)
        {
            double tickValue = Math.Round(value / slider.TickFrequency) * slider.TickFrequency;
            return Math.Max(slider.Minimum, Math.Min(slider.Maximum, tickValue));
        }

        /// <summary>
        /// Takes the first Thumb in the slider's visual tree, so the template must already be
        /// applied; it is called from Loaded.
        /// </summary>
        private void InitializeThumbComponents()
        {
            _thumb = AssociatedObject.FindVisualChildren<Thumb>().FirstOrDefault();

            if (_thumb != null)
            {
                _thumb.DragStarted += OnDragStarted;
                _thumb.DragCompleted += OnDragCompleted;
            }
        }

        /// <summary>
        /// The converter receives the double, a string target type, no parameter and the current
        /// culture. A null or non-string result falls back to the invariant-culture number.
        /// </summary>
        private string FormatValueForDisplay(double value)
        {
            if (ToolTipConverter != null)
            {
                return ToolTipConverter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture) as string
                    ?? value.ToString(CultureInfo.InvariantCulture);
            }

            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps the pointer to a value by its fraction along the slider: horizontal sliders use X
        /// over width, and vertical sliders measure Y from the bottom. With width 200, X 50,
        /// Minimum 0 and Maximum 100, the fraction is 0.25 and the value is 25 before snapping. The
        /// clamp holds a pointer outside the control at Minimum or Maximum.
        /// </summary>
        private double CalculateSliderValueFromPosition(Point position)
        {
            Slider slider = AssociatedObject;
            double percentage = slider.Orientation == Orientation.Horizontal
                ? position.X / slider.ActualWidth
                : 1.0 - (position.Y / slider.ActualHeight);

            // Clamp percentage to valid range
            percentage = Math.Max(0.0, Math.Min(1.0, percentage));

            double range = slider.Maximum - slider.Minimum;
            double value = slider.Minimum + (percentage * range);

            // Apply snapping to ticks
            value = SnapToTick(slider, value);

            return value;
        }

        private void OnSliderLoaded(object sender, RoutedEventArgs e)
        {
            this.EnsureToolTipInitialized();
            InitializeThumbComponents();

            if (_tooltipTimer != null)
            {
                _tooltipTimer.Interval = TimeSpan.FromMilliseconds(this.ToolTipDelay);
            }
        }

        /// <summary>
        /// Stopping the timer keeps a pending hover tooltip from opening. The tooltip then moves to
        /// the Thumb and shows the current Value.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            _isDragging = true;
            _tooltipTimer?.Stop();
            this.UpdateDragTooltip();
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            _isDragging = false;

            if (_autoToolTip != null)
            {
                _autoToolTip.IsOpen = false;
            }
        }

        /// <summary>
        /// During a drag, only the hover flag is recorded; the timer starts with the first mouse
        /// move after the drag ends.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            _isHovering = true;

            if (_isDragging)
            {
                return;
            }

            _lastMousePosition = e.GetPosition(AssociatedObject);
            _tooltipTimer?.Start();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            _isHovering = false;
            _tooltipTimer?.Stop();

            if (_autoToolTip != null)
            {
                _autoToolTip.IsOpen = false;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDragging || !_isHovering)
            {
                return;
            }

            this._lastMousePosition = e.GetPosition(AssociatedObject);

            // An open tooltip follows the pointer at once. Otherwise the timer restarts, so the
            // tooltip opens only after the pointer has stayed still for the whole interval.
            if (_autoToolTip?.IsOpen == true)
            {
                this.UpdateAndPositionHoverTooltip(this._lastMousePosition);
            }
            else
            {
                _tooltipTimer?.Stop();
                _tooltipTimer?.Start();
            }
        }

        /// <summary>
        /// As a preview handler this runs before the Thumb starts a drag, so any press closes the
        /// hover tooltip. A thumb drag then reopens it through OnDragStarted.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _tooltipTimer?.Stop();

            if (_autoToolTip != null)
            {
                _autoToolTip.IsOpen = false;
            }
        }

        /// <summary>
        /// After a track click, the timer restarts, so the hover tooltip returns after the delay.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging || !_isHovering)
            {
                return;
            }

            this._lastMousePosition = e.GetPosition(AssociatedObject);

            _tooltipTimer?.Stop();
            _tooltipTimer?.Start();
        }

        private void OnTooltipTimerTick(object sender, EventArgs e)
        {
            // Stopped on each tick, so the timer fires once per start.
            _tooltipTimer?.Stop();

            if (_isHovering && !_isDragging && _autoToolTip != null)
            {
                this.UpdateAndPositionHoverTooltip(this._lastMousePosition);
            }
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Value changes from code, clicks or keys are ignored; only a drag keeps the tooltip
            // text in step with Value.
            if (_autoToolTip == null || !_isDragging)
            {
                return;
            }

            this.UpdateDragTooltip();
        }

        private void EnsureToolTipInitialized()
        {
            if (_autoToolTip != null)
            {
                return;
            }

            // Created once and also set as the slider's ToolTip through ToolTipService. The
            // offsets set here are replaced each time the tooltip is shown.
            _autoToolTip = new ToolTip
            {
                Placement = PlacementMode.RelativePoint,
                PlacementTarget = this.AssociatedObject,
                HorizontalOffset = 0,
                VerticalOffset = -20,
                IsOpen = false
            };

            _toolTipText = new TextBlock
            {
                MaxWidth = 400,
                TextWrapping = TextWrapping.Wrap,
            };

            _autoToolTip.Content = _toolTipText;

            ToolTipService.SetToolTip(AssociatedObject, _autoToolTip);
        }

        private void UpdateAndPositionHoverTooltip(Point mousePosition)
        {
            if (_autoToolTip == null || _toolTipText == null)
            {
                return;
            }

            double calculatedValue = CalculateSliderValueFromPosition(mousePosition);
            var displayValue = FormatValueForDisplay(calculatedValue);
            _toolTipText.Text = displayValue;

            // Placement and target are set again on every call because UpdateDragTooltip moves
            // them to the Thumb. With RelativePoint, the tooltip sits at the pointer's X and 30
            // units above the slider's top edge.
            _autoToolTip.Placement = PlacementMode.RelativePoint;
            _autoToolTip.PlacementTarget = this.AssociatedObject;
            _autoToolTip.HorizontalOffset = mousePosition.X;
            _autoToolTip.VerticalOffset = -30;

            _autoToolTip.IsOpen = true;
        }

        private void UpdateDragTooltip()
        {
            if (_autoToolTip == null || _toolTipText == null)
            {
                return;
            }

            // Shows the slider's own Value rather than a position-derived one, so the text matches
            // what the drag actually set.
            var displayValue = FormatValueForDisplay(AssociatedObject.Value);
            _toolTipText.Text = displayValue;

            if (_thumb != null && _isDragging)
            {
                _autoToolTip.Placement = PlacementMode.Top;
                _autoToolTip.PlacementTarget = _thumb;
                _autoToolTip.HorizontalOffset = 0;
                _autoToolTip.VerticalOffset = 0;
            }

            _autoToolTip.IsOpen = true;
        }
    }
}
