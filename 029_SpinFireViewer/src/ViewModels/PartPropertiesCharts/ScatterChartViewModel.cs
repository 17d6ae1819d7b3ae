using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using SpinFire.Viewer.Interfaces;
using Brushes = System.Drawing.Brushes;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts;

/// <summary>
/// A view model for displaying a scatter chart in a
/// <see cref="SpinFire.Page"/>'s user interface.
/// </summary>
public class ScatterChartViewModel : CartesianChartViewModel
{
    #region Constants
    
	/// <summary>
	/// Defines the maximum displayed name of a series in the legend.
	/// </summary>
	public const int MaximumSeriesNameLength = 30;
	
	#endregion

	#region Properties

	/// <summary>
	/// Whether to display weights for each point
	/// in the scatter series.
	/// </summary>
	protected bool ShowPointWeights { get; set; }

    #endregion

    #region ( ) Methods

    /// <summary>
    /// Checks whether the series from the current state of the selected primary and secondary value
    /// providers can be displayed.
    /// </summary>
    /// <returns>
    /// Whether the chart series can be displayed.
    /// </returns>
    protected override bool CheckSeriesCanBeDisplayed()
	{
        // Check whether the chart will be filled with members
        IsChartAvailable = !(GetCompleteTotalSeriesValues() < MinimumDisplayedValue);

		// The chart is available unless the total of the complete series is below
		// MinimumDisplayedValue; a total exactly equal to the minimum still counts as available.
		return IsChartAvailable;
	}

	/// <summary>
	/// Sets up the series and
	/// various chart, series, and axis properties.
	/// </summary>
	protected sealed override void SetupSeries()
	{
		// Start setting up the series
		var series = StartSettingUpSeries();

		// Define variables for values of interest
		double minimumPrimaryValue = double.MaxValue;
		// The minima start at double.MaxValue and the maxima at double.MinValue so the first point
		// replaces both; with no categories they reach UpdateDisplayMinimaAndMaxima unchanged.
		double minimumSecondaryValue = double.MaxValue;

		double maximumPrimaryValue = double.MinValue;
		double maximumSecondaryValue = double.MinValue;

		// Calculate any needed settings for the legend,
        // changing legend position if necessary
        bool isLegendLong = UpdatedLegendPosition(
            Provider.SelectedCompleteValueSeries.Categories.Count, false);
		// Look at each category of values index...
		for (int i = 0; i < Provider.SelectedCompleteValueSeries.Categories.Count; i++)
		{
			// The primary, secondary and tertiary value lists are indexed by the category index
			// and must each be at least as long as Categories.
			var primaryValue = Provider.SelectedCompleteValueSeries.PrimaryValues[i];
			var secondaryValue = Provider.SelectedCompleteValueSeries.SecondaryValues[i];
			var value = Provider.SelectedCompleteValueSeries.TertiaryValues[i];

			// Update values of interest
            // NaN or infinite values are kept out of these bounds, as such points are
            // skipped below.
            if (!double.IsNaN(primaryValue) && !double.IsInfinity(primaryValue) &&
                !double.IsNaN(secondaryValue) && !double.IsInfinity(secondaryValue))
            {
                minimumPrimaryValue = Math.Min(minimumPrimaryValue, primaryValue);
                minimumSecondaryValue = Math.Min(minimumSecondaryValue, secondaryValue);

                maximumPrimaryValue = Math.Max(maximumPrimaryValue, primaryValue);
                maximumSecondaryValue = Math.Max(maximumSecondaryValue, secondaryValue);
            }
			
			// Look at this category
			var category = Provider.SelectedCompleteValueSeries.Categories[i];

			// As in the pie chart, the selection is checked against the primary selected elements
			// by category name.
			var isSelected = Provider.PrimaryCategorySelectedElements.Contains(category);

			// Colours are matched by position; categories past the end of the colour list keep the
			// default fill.
			var seriesColor = Provider.PrimaryValueSeriesColors != null && i < Provider.PrimaryValueSeriesColors.Count
				? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i])
				: null;

			// Create a new scatter series
			var scatterSeries = new ScatterSeries<WeightedPoint>
			{
				Name = !isLegendLong && category.Length > MaximumSeriesNameLength
					? category.Substring(0, MaximumSeriesNameLength) + "..."
					: category,
				
				// Display the data labels
				DataLabelsFormatter = PointLabel,
				
				// Align the data labels
				DataLabelsPosition = DataLabelsPosition.Right,
			};

			if (seriesColor != null) scatterSeries.Fill = new SolidColorPaint(new(seriesColor.Color.R, seriesColor.Color.G, seriesColor.Color.B, seriesColor.Color.A));

			// Check whether the values are valid and create the series if so
			if (!double.IsNaN(primaryValue) && !double.IsInfinity(primaryValue) &&
				!double.IsNaN(secondaryValue) && !double.IsInfinity(secondaryValue))
			{
                // Without weights every point has weight 1, so all markers are the same size; the
                // tertiary value is used only when weights are shown.
                if (!ShowPointWeights)
                {
                    // Create a new covariant values collection for scatter values
                    scatterSeries.Values = 
                    [
                        new WeightedPoint(primaryValue, secondaryValue, 1)
                    ];
                }
                else
                {
                    // A point whose weight is NaN or infinite is dropped whole, so the category
                    // gets no series and does not appear in the legend.
                    if (double.IsNaN(value) || double.IsInfinity(value)) continue;

                    // Create a new covariant values collection for scatter values
                    scatterSeries.Values =
                    [
                        new(primaryValue, secondaryValue, value)
                    ];

					// Sets the smallest marker size so points with low weights stay visible.
					scatterSeries.MinGeometrySize = 15;
                }

				// Mark whether this series is selected
				UpdateSeriesSelectionProperties(scatterSeries, isSelected);
				
				// The larger fixed marker marks a selection only when weights are off; with
				// weights on, marker size stands for the weight, so a selection shows only through
				// its outline and label.
				if (isSelected && !ShowPointWeights)
				{
					scatterSeries.GeometrySize = 30;
				}

                // Add this series
                series.Add(scatterSeries);
			}
		}

		// Update the min and max displayed values
		UpdateDisplayMinimaAndMaxima(
			minimumPrimaryValue, minimumSecondaryValue,
			maximumPrimaryValue, maximumSecondaryValue,
			Provider.SelectedCompleteValueSeries.Categories.Count,
			DefaultMarginRatio);

		// Set up the axes
		SetUpAxes();

		// Finish setting up the series
		FinishSettingUpSeries(series);
	}

	/// <summary>
	/// Updates the data labels, label size, and stroke for
	/// the given scatter chart series.
	/// </summary>
	protected void UpdateSeriesSelectionProperties(
		ScatterSeries<WeightedPoint> series, bool isSelected)
	{
		// Update the data label color and size
		series.DataLabelsPaint = new SolidColorPaint(SKColors.Black);
		// Scatter labels are always black, unlike pie labels, which take the themed
		// DefaultTextColorPaint.
		series.DataLabelsSize = isSelected
			? SelectedFontSize
			: DefaultFontSize;

		// Update the data label stroke thickness
		series.DataLabelsPaint.StrokeThickness = isSelected
			? (float)SelectedStrokeThickness
			: 0.0f;

		// Highlight the selected series
		series.Stroke = isSelected
			? new SolidColorPaint(SKColor.Parse(SelectedStrokeColorBrush.Color.ToString()))
			{
				StrokeThickness = (float)SelectedStrokeThickness
			}
			: null;
	}

	/// <summary>
	/// Set up the axes of a scatter chart view model.
	/// </summary>
	protected override void SetUpAxes()
	{
		// New axis objects are created every time, so the titles and paints always match the
		// current settings and the change events below must be raised for the view to rebind.
		XAxes =
		[
			// Show the first primary series as the first axis
			new()
			{
				// X carries the primary values and Y the secondary values, matching how each
				// WeightedPoint is built.
				Name = PrimaryValueSeriesTitle,
				NameTextSize = DefaultFontSize,
				NamePaint = DefaultTextColorPaint,
				
				TextSize = DefaultFontSize,
				LabelsPaint = DefaultTextColorPaint,
				
				Labeler = Formatter
			}
		];

		YAxes =
		[
			// Show the second primary series as the second axis
			new()
			{
				Name = SecondaryValueSeriesTitle,
				NameTextSize = DefaultFontSize,
				NamePaint = DefaultTextColorPaint,
				
				TextSize = DefaultFontSize,
				LabelsPaint = DefaultTextColorPaint,
				
				Labeler = Formatter
			}
		];

		NotifyOfPropertyChange(() => XAxes);
		NotifyOfPropertyChange(() => YAxes);
	}

	#endregion

	#region ( ) Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="provider">
	/// An object which provides chart values.
	/// </param>
	/// <param name="displaySettings">
	/// An object which provides chart display settings.
	/// </param>
	public ScatterChartViewModel(IChartDataProvider provider,
		IChartDisplaySettingsProvider displaySettings)
		: base(provider, displaySettings)
	{
		// Labels show the point's primary (X) value and not its weight.
		PointLabel = point => point.Coordinate.PrimaryValue.ToString(DisplaySettings.ValueFormatString) ?? "";
		Formatter = num => num.ToString(DisplaySettings.ValueFormatString);

		// This is set before SetupSeries, so the first build uses uniform, unweighted markers.
		ShowPointWeights = false;

		// Set up the series
		SetupSeries();
		// Hide the busy indicator
		HideBusyIndicator();
	}

	#endregion
}
