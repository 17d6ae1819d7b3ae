namespace SpinFire.Controls.Sliders;

using System.Reflection;
using System.Windows.Controls;

/// <summary>
/// 	Represents a slider that uses a quadratic (squared) scale instead of a linear scale.
/// </summary>
public class SquareNumberSlider : Slider
{
	#region Private fields

	/// <summary>
	/// 	The created default tool tip.
	/// </summary>
	private ToolTip? _autoToolTip;

	#endregion Private fields

	/// <inheritdoc/>
	protected override void OnThumbDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs e)
    {
        // The base call runs first so the auto tooltip it shows already exists and holds the
        // linear value, which is then replaced.
        base.OnThumbDragStarted(e);
        Update();
    }

    /// <inheritdoc/>
    protected override void OnThumbDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
    {
        base.OnThumbDragDelta(e);
        Update();
    }

	/// <summary>
	/// 	Updates the <see cref="Slider.AutoToolTip"/> display with the updated value.
	/// </summary>
	private void Update()
    {
        // The tooltip shows Value squared; a Value of 3 displays 9, and -3 also displays 9.
        if (Toolip is ToolTip toolTip)
            toolTip.Content = (Value * Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

	/// <summary>
	/// 	Gets a reference to the private <see cref="Slider.AutoToolTip"/> field.
	/// </summary>
	private ToolTip? Toolip
	{
		get
		{
			if (_autoToolTip is null)
			{
				// Reads the base class's private tooltip by reflection; the null-forgiving
				// operator assumes that field name stays present in Slider.
				FieldInfo @field = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance)!;
				// Stays null until the base slider creates its tooltip, so the lookup repeats on
				// later drags until it does.
				_autoToolTip = @field.GetValue(this) as ToolTip;
			}
			return _autoToolTip;
		}
	}
}
