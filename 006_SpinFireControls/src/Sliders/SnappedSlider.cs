namespace SpinFire.Controls.Sliders;

using System.Windows.Controls;
using System.Windows;

/// <summary>
/// 	Represents a slider that uses the attached <see cref="SnapToValue"/> property to magnetically snap to particular values.
/// </summary>
public class SnappedSlider : Slider
{
    /// <summary>
    ///     Gets or sets the value to magnetically snap to.
    /// </summary>
    public double SnapToValue
    {
        get => (double)GetValue(SnapToValueProperty);
        set => SetValue(SnapToValueProperty, value);
    }

	/// <summary>
	/// 	Identifies the attached <see cref="SnapToValue"/> dependency property.
	/// </summary>
	public static readonly DependencyProperty SnapToValueProperty = DependencyProperty.RegisterAttached(nameof(SnapToValue), typeof(double), typeof(SnappedSlider), new PropertyMetadata(0.0));

	/// <inheritdoc/>
	/// <remarks>
	/// 	Activates the magnetic <see cref="Slider.IsSnapToTickEnabled"/> state if the new value falls within half of <see cref="Slider.TickFrequency"/> of <see cref="SnapToValue"/>.
	/// </remarks>
	protected override void OnValueChanged(double oldValue, double newValue)
    {
        base.OnValueChanged(oldValue, newValue);

        // With TickFrequency 10 and SnapToValue 50, snapping turns on for values strictly between
        // 45 and 55.
        double range = TickFrequency / 2;

        // Bounds are exclusive, and a TickFrequency of zero gives an empty window, so snapping
        // never turns on.
        if (newValue > SnapToValue - range && newValue < SnapToValue + range)
            IsSnapToTickEnabled = true;
        else
            IsSnapToTickEnabled = false;
    }
}
