/*
 * Scrolls the templated content vertically by animating the Canvas.Top of the PART_Content element
 * in a forever-repeating storyboard, so the template must place that element inside a Canvas. The
 * animation is rebuilt and restarted on Loaded, whenever the control becomes visible, and whenever
 * the control or the content changes size. Each cycle lasts InitialPause + Duration + FinalPause
 * seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SpinFire.Controls.Marquee;

[TemplatePart(Name = "PART_Content", Type = typeof (FrameworkElement))]
public class Marquee : ContentControl {
    public static readonly DependencyProperty FinalPauseProperty = 
        DependencyProperty.Register("FinalPause", typeof (double), typeof (Marquee),
        new PropertyMetadata(0d));

    public static readonly DependencyProperty DurationProperty = 
        DependencyProperty.Register("Duration", typeof (double), typeof (Marquee),
        new PropertyMetadata(0d));

    public static readonly DependencyProperty InitialPauseProperty = 
        DependencyProperty.Register("InitialPause", typeof (double), typeof (Marquee),
        new PropertyMetadata(0d));

    public static readonly DependencyProperty FromProperty = 
        DependencyProperty.Register("From", typeof (double), typeof (Marquee),
        new PropertyMetadata(0d));

    public static readonly DependencyProperty ToProperty = 
        DependencyProperty.Register("To", typeof (double), typeof (Marquee),
        new PropertyMetadata(0d));

    private readonly Storyboard _storyboard = new Storyboard();
    private readonly DoubleAnimation _contentAnimation = new DoubleAnimation();
    /// <summary>
    /// Set once the first Loaded event fires and never cleared, so later visibility and size
    /// changes can restart the animation.
    /// </summary>
    private bool _isLoaded;
    private FrameworkElement? _content;

    public Marquee() {
        DefaultStyleKey = typeof (Marquee);
        Loaded += Marquee_Loaded;
        IsVisibleChanged += Marquee_IsVisibleChanged;
    }

    public double Duration {
        get => (double)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public double FinalPause {
        get => (double)GetValue(FinalPauseProperty);
        set => SetValue(FinalPauseProperty, value);
    }

    public double InitialPause {
        get => (double)GetValue(InitialPauseProperty);
        set => SetValue(InitialPauseProperty, value);
    }

    public double From {
        get => (double)GetValue(FromProperty);
        set => SetValue(FromProperty, value);
    }

    public double To {
        get => (double)GetValue(ToProperty);
        set => SetValue(ToProperty, value);
    }

    private void Marquee_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        // Only the change to visible restarts the scroll; hiding leaves the storyboard as it is.
        if (_isLoaded && (bool)e.NewValue) {
            Animate();
        }
    }

    private void Marquee_Loaded(object sender, RoutedEventArgs e) {
        _isLoaded = true;
        Animate();
    }

    private void Marquee_SizeChanged(object sender, SizeChangedEventArgs e) {
        Animate();
    }

    private void Animate() {
        // A control with zero height shows nothing, so the scroll is stopped rather than animated.
        if (ActualHeight == 0) {
            _storyboard?.Stop();
            return;
        }

        if (_content != null && _isLoaded) {
            _storyboard.Stop();
            // The initial pause delays the start of each pass: with InitialPause 2 and Duration 8
            // the content waits 2 seconds at its own position, then moves over 8 seconds.
            double duration = InitialPause + Duration;
            _contentAnimation.BeginTime = TimeSpan.FromSeconds(InitialPause);
            // Zero means unset, so the scroll starts at the control's bottom edge; with height
            // 100, Top starts at 100. An explicit From of 0 therefore cannot be requested.
            _contentAnimation.From = From != 0 ? From : ActualHeight;
            // Zero means unset, so the scroll ends once the content has fully left the top;
            // content 40 high ends at Top -40.
            _contentAnimation.To = To != 0 ? To : -_content.ActualHeight;
            _contentAnimation.Duration = new Duration(TimeSpan.FromSeconds(Duration));
            // With InitialPause 2, Duration 8 and FinalPause 3, the cycle lasts 13 seconds, and
            // the content rests at To for the last 3 seconds before the cycle repeats.
            _storyboard.Duration = new Duration(TimeSpan.FromSeconds(duration + FinalPause));
            // The animation and its target are wired only on the first call; later calls change
            // only the timing and positions above.
            if (_storyboard.Children.Count == 0) {
                _storyboard.Children.Add(_contentAnimation);
                Storyboard.SetTargetProperty(_contentAnimation, new PropertyPath("(Canvas.Top)"));
                Storyboard.SetTarget(_contentAnimation, _content);
                _storyboard.RepeatBehavior = RepeatBehavior.Forever;
            }

            _storyboard.Begin();
        }
    }

    public override void OnApplyTemplate() {
        base.OnApplyTemplate();
        _content = GetTemplateChild("PART_Content") as FrameworkElement;
        SizeChanged += Marquee_SizeChanged;
        if (_content != null) {
            _content.SizeChanged += Marquee_SizeChanged;
        }
    }
}
