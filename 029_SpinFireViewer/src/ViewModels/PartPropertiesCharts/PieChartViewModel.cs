using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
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
/// A view model for displaying pie charts in a
/// <see cref="SpinFire.Page"/>'s user interface.
/// </summary>
public class PieChartViewModel : BaseChartViewModel
{
	#region Constants

	/// <summary>
	/// Defines the amount of pushout which is applied to
	/// the selected pie series.
	/// </summary>
	public const int SelectedSeriesPushOut = 15;

	#endregion

	#region Methods

	/// <summary>
	/// Sets up the series and
	/// various chart, series, and axis properties.
	/// </summary>
	protected sealed override void SetupSeries()
	{
        // Start setting up the series
		var series = StartSettingUpSeries();

        // Check whether the chart is a doughnut chart
        double innerRadius = this is DoughnutChartViewModel
            ? 40.0
            : 0.0;

		// Look at each primary category index...
		for (int i = 0; i < Provider.SelectedPrimaryValueSeries.Categories.Count; i++)
		{
			// Look at this category
			var category = Provider.SelectedPrimaryValueSeries.Categories[i];
			// Values is indexed by the same i as Categories, so it must hold at least as many
			// entries as there are categories or this line throws.
			var value = Provider.SelectedPrimaryValueSeries.Values[i];

			// Selection is matched by category name, so two categories with the same name are
			// selected or cleared together.
			var isSelected = Provider.PrimaryCategorySelectedElements.Contains(category);

			// Colours are matched by position; when the colour list is null or shorter than the
			// category list, later slices keep the chart's default fill.
			var seriesColor = Provider.PrimaryValueSeriesColors != null && i < Provider.PrimaryValueSeriesColors.Count
				? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i])
				: null;

			// Create a new pie series
			var pieSeries = new PieSeries<ObservableValue>
			{
				// Just show the category name
				Name = category,
				// Create a new covariant values collection for pie values
				Values = [
                    new(value)
				],

				// Display the data labels
				DataLabelsFormatter = PointLabel,
                // Place the labels at the chart center
                DataLabelsPosition = PolarLabelsPosition.ChartCenter,

                // Pushout the pie series
                HoverPushout = isSelected ? SelectedSeriesPushOut : 0,
                Pushout = isSelected ? SelectedSeriesPushOut : 0,

                // Inner radius for donut charts
                InnerRadius = innerRadius,

                // Highlight the selected series
                Stroke = isSelected
				? new SolidColorPaint(SKColor.Parse(SelectedStrokeColorBrush.Color.ToString()))
				{
					// The outline width comes from the display settings each time the series is
					// rebuilt, so a changed setting shows after the next selection update.
					StrokeThickness = (float)SelectedStrokeThickness
				}
				: null
            };

			// The WPF colour is copied channel by channel into an SKColor, keeping its alpha,
			// because the Skia paint cannot take a WPF brush.
			if (seriesColor != null) pieSeries.Fill = new SolidColorPaint(new(seriesColor.Color.R, seriesColor.Color.G, seriesColor.Color.B, seriesColor.Color.A));

			// Mark whether this series is selected
			UpdateSeriesSelectionProperties(pieSeries, isSelected);

			// Add this series
			series.Add(pieSeries);
		}

		// Update the legend position
		UpdatedLegendPosition(Series.Count, true);

		// These are raised before the series is finished, so listeners can see the new value and
		// category data while the chart still shows the old series.
		NotifyOfPropertyChange(() => ValueSeries);
		NotifyOfPropertyChange(() => CategorySeriesByKey);
		// Finish setting up the series
		FinishSettingUpSeries(series);
	}

	/// <summary>
	/// Updates the data labels, label size, and stroke for
	/// the given pie chart series.
	/// </summary>
	protected void UpdateSeriesSelectionProperties(
		PieSeries<ObservableValue> series, bool isSelected)
	{
		// Update the data label color and size
		series.DataLabelsPaint = DefaultTextColorPaint;
		// A selected slice's label is drawn larger and outlined, and an unselected one goes back
		// to the default size with no outline, so a rebuild clears an earlier highlight.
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
	/// Called whenever the selections property is updated.
	/// </summary>
	/// <param name="sender">
	/// The <see cref="PartPropertiesViewModel"/> object sending the event.
	/// </param>
	/// <param name="eventData">Event data.</param>
	protected override void SelectionsUpdated(object sender, EventArgs eventData)
	{
		// Update the series and selection outlines
		SetupSeries();
		// Update bindings
		NotifyOfPropertyChange(() => Background);
		// The chart is rebuilt rather than patched, so every slice's pushout and outline are
		// worked out again from the current selection.
		NotifyOfPropertyChange(() => DefaultTextColorPaint);
		// Update the chart selection
		ChartSelection = GetSelectionsList([.. Provider.PrimaryCategorySelectedElements]);
		// Hide the busy indicator
		HideBusyIndicator();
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
	public PieChartViewModel(IChartDataProvider provider,
		IChartDisplaySettingsProvider displaySettings)
		: base(provider, displaySettings)
	{
		// PointLabel reads the format string each time a label is drawn, so a later change to
		// ValueFormatString applies without recreating the view model.
		PointLabel = point => point.Coordinate.PrimaryValue.ToString(DisplaySettings.ValueFormatString) ?? "";

		// Set up the series
		SetupSeries();
		// Hide the busy indicator
		HideBusyIndicator();
	}

	#endregion
}
