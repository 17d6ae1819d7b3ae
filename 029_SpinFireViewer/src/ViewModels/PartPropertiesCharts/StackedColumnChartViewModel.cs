using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using SpinFire.Viewer.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SkiaSharp;
using System;
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    /// <summary>
    /// ViewModel for displaying a stacked bar graph
    /// </summary>
    public class StackedColumnChartViewModel : CartesianChartViewModel
    {
        /// <summary>
        /// Whether the chart can be displayed based on chart data meeting minimum listed value
        /// </summary>
        /// <returns></returns>
        protected override bool CheckSeriesCanBeDisplayed()
        {
            // The availability flag is set here as well as returned, so callers that only read
            // IsChartAvailable see the same result.
            IsChartAvailable = GetBreakdownTotalSeriesValues() >= MinimumDisplayedValue;
            return IsChartAvailable;
        }

        /// <summary>
        /// Initializes and loads values and properties of chart
        /// </summary>
        protected sealed override void SetupSeries()
        {
            ObservableCollection<ISeries> series = StartSettingUpSeries();

            // The start values let the first column's sum replace both bounds. With no primary
            // values they reach UpdateDisplayMinAndMaxY unchanged, as MaxValue and MinValue.
            double minValue = double.MaxValue;
            double maxValue = double.MinValue;

            // Iterate through each unique primary category value and create a stacked column
            for (int i = 0; i < Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.Count; i++)
            {
                var primaryValue = Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues[i];
                // Selection is matched by the primary value's text, which is also used as the
                // series name.
                var isSelected = Provider.PrimaryCategorySelectedElements.Contains(primaryValue);

                // Colours are matched to primary values by position. A primary value with no
                // colour at its index keeps the series' default fill rather than failing.
                SolidColorBrush chartColor = Provider.PrimaryValueSeriesColors != null && i < Provider.PrimaryValueSeriesColors.Count
                        ? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i])
                        : null;

                List<ObservableValue> values = new List<ObservableValue>();
                double value = 0;
                // Add a value for each secondary category value
                for (int j = 0; j < Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.Count; j++)
                {
                    // Values is read as [primary index][secondary index]. Each row needs at least
                    // as many entries as there are secondary category values, or this index
                    // throws.
                    values.Add(new ObservableValue(Provider.SelectedCategoriesValuesBreakdownSeries.Values[i][j]));
                    value += Provider.SelectedCategoriesValuesBreakdownSeries.Values[i][j];
                }
                var stackedColumnSeries = new StackedColumnSeries<ObservableValue>
                {
                    Name = primaryValue,
                    Values = values,

                    DataLabelsFormatter = PointLabel,
                    DataLabelsPosition = DataLabelsPosition.Middle,
                    Padding = 5
                };

                if (chartColor != null)
                {
                    // The WPF colour is carried over to a Skia colour channel by channel, keeping
                    // its alpha.
                    stackedColumnSeries.Fill = new SolidColorPaint(new SKColor(chartColor.Color.R, chartColor.Color.G, chartColor.Color.B, chartColor.Color.A));
                }

                // There is one series per primary value, so a highlight applies to a whole column
                // at once.
                UpdateSeriesSelectionProperties(stackedColumnSeries, isSelected);
                // Find the min value
                minValue = Math.Min(minValue, value);

                // Find the max value
                maxValue = Math.Max(maxValue, value);

                series.Add(stackedColumnSeries);
            }

            // Axis labels and the legend depend on the series just built, so they are refreshed
            // before the axes are rebuilt.
            NotifyOfPropertyChange(() => PrimaryCategoryBreakdownLabels);
            UpdatedLegendPosition(Series.Count, false);

            // Each column's height is the sum of its secondary values, so the range comes from
            // those sums, not from single segments. For example, a column of 3, 4 and 5 counts as
            // 12 toward the min and max.
            UpdateDisplayMinAndMaxY(minValue, maxValue, Provider.SelectedPrimaryValueSeries.Values.Count, DefaultMarginRatio);
            SetUpAxes();
            FinishSettingUpSeries(series);
        }

        /// <summary>
        /// Check series can still be shown after update and calls SetupSeries if so
        /// </summary>
        public void RefreshStackedColumnChart()
        {
            // When the total falls below the minimum, the existing series are left as they are and
            // only the availability flag changes.
            if (CheckSeriesCanBeDisplayed())
                SetupSeries();
        }

        /// <summary>
        /// Update the visual properties of the series based on whether it is selected
        /// </summary>
        /// <param name="series"></param>
        /// <param name="isSelected"></param>
        protected void UpdateSeriesSelectionProperties(StackedColumnSeries<ObservableValue> series, bool isSelected)
        {
            // This does not properly dynamically update the outline color of the StackedColumnChart depending on whether it is selected
            // LiveCharts2 does not have a way to set individual stroke or fill colors within a Column series
            // In order to get the desired behavior, changing the outline color of a stackedchart with multiple primary values, a series that maps a single column is required (one per primary value)
            series.DataLabelsPaint = new SolidColorPaint(SKColors.Black);
            series.DataLabelsSize = isSelected ? SelectedFontSize : DefaultFontSize;
            // The label stroke is set after the paint is created above, because each call replaces
            // the paint with a new one.
            series.DataLabelsPaint.StrokeThickness = isSelected ? (float)SelectedStrokeThickness : 0;
            // A null stroke removes the outline, so deselecting a series clears a highlight it had
            // before.
            series.Stroke = isSelected ? new SolidColorPaint(SKColor.Parse(SelectedStrokeColorBrush.Color.ToString())) { StrokeThickness = (float)SelectedStrokeThickness } : null;
        }

        /// <summary>
        /// Sets up the Primary and Secondary axes of the chart
        /// </summary>
        protected override void SetUpAxes()
        {
            // X labels
            XAxes = new Axis[]
            {
                new Axis
                {
                    Name = SecondaryCategorySeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Labels = SecondaryCategoryLabels,
                    LabelsRotation = -15,

                    // Reduce padding to make clicking on axis labels more intuitive
                    Padding = new Padding(0)
                }
            };

            // Y labels
            YAxes = new Axis[]
             {
                 new Axis
                 {
                     Name = PrimaryValueSeriesTitle,
                     NameTextSize = DefaultFontSize,
                     NamePaint = DefaultTextColorPaint,
                     TextSize = DefaultFontSize,
                     LabelsPaint = DefaultTextColorPaint,
                     Labeler = Formatter
                 }
             };
            // New axis arrays are assigned rather than changed in place, so the view has to be
            // told about both of them.
            NotifyOfPropertyChange(() => XAxes);
            NotifyOfPropertyChange(() => YAxes);
        }

        /// <summary>
        /// Sets up the point label and value formatter and calls SetupSeries
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="displaySettings"></param>
        public StackedColumnChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings) : base(provider, displaySettings)
        {

            // The formatters are set before SetupSeries, because the series and the Y axis take
            // them while they are being built.
            PointLabel = ColumnPointLabelFunction;
            Formatter = (value) => value.ToString(DisplaySettings.ValueFormatString); 

            SetupSeries();
            HideBusyIndicator();
        }
    }
}
