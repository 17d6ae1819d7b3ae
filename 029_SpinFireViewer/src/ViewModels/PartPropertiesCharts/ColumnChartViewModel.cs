/*
 * Builds a column chart with one bar per value in the provider's selected primary series, each bar
 * being its own single-point series so that it carries its own name, colour and selection styling.
 * SetupSeries walks the values in order, looks up the matching category label, optional colour and
 * selection state, and tracks the lowest and highest values. Those bounds set the Y display range
 * before SetUpAxes reads MinY and MaxY. The constructor assigns PointLabel and Formatter before
 * the first SetupSeries call because the series and the Y axis take those delegates when they are
 * built.
 */
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using SpinFire;
using SpinFire.Viewer.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class ColumnChartViewModel : CartesianChartViewModel
    {
        #region --> Constants and Member Fields <--

        // The amount of extra space to include between bars and the upper and lower edges of the chart,
        // as a fraction of the total height between the lowest and highest primary series values in the chartable range.
        public const double MarginRatio = 0.05;

        #endregion

        #region --> Initialization <--

        protected sealed override void SetupSeries()
        {
            ObservableCollection<ISeries> series = StartSettingUpSeries();

            // Seeded with opposite extremes so the first value replaces both; if the series is
            // empty they reach UpdateDisplayMinAndMaxY unchanged, with a count of 0.
            double rangeMin = double.MaxValue;
            double rangeMax = double.MinValue;

            // Add series for each element.
            for (int i = 0; i < Provider.SelectedPrimaryValueSeries.Values.Count; ++i)
            {
                double value = Provider.SelectedPrimaryValueSeries.Values[i];
                string label = Provider.SelectedPrimaryValueSeries.Categories[i];

                bool isSelected = Provider.PrimaryCategorySelectedElements.Contains(label);

                // Colours are matched to values by index, so a colour list that is null or shorter
                // than the values leaves the later bars with the library's default fill.
                SolidColorBrush solidColorBrush = (Provider.PrimaryValueSeriesColors != null && i < Provider.PrimaryValueSeriesColors.Count) ? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i]) : null;

                // Each bar is a separate series holding one ObservableValue, which gives every
                // category its own Name and Fill. Selected bars put their data label at Top and
                // the others at End.
                var columnSeries = new ColumnSeries<ObservableValue>
                {
                    Name = label,
                    Values = new List<ObservableValue> { new ObservableValue(value) },
                    DataLabelsFormatter = PointLabel,
                    DataLabelsPosition = isSelected ? DataLabelsPosition.Top : DataLabelsPosition.End,
                    Padding = 20f,
                    MaxBarWidth = double.MaxValue
                };

                if (solidColorBrush != null)
                {
                    // The WPF colour's channels are copied one by one into a SkiaSharp colour,
                    // because the chart paints with Skia types.
                    columnSeries.Fill = new SolidColorPaint(new SKColor(
                        solidColorBrush.Color.R,
                        solidColorBrush.Color.G,
                        solidColorBrush.Color.B,
                        solidColorBrush.Color.A));
                }

                rangeMin = Math.Min(rangeMin, value);
                rangeMax = Math.Max(rangeMax, value);

                // Update series and add to data series.
                UpdateSeriesSelectionProperties(columnSeries, isSelected);
                series.Add(columnSeries);
            }

            UpdatedLegendPosition(Series.Count, false);

            // Make sure primary axis min extends below lowest bar.
            UpdateDisplayMinAndMaxY(rangeMin, rangeMax, Provider.SelectedPrimaryValueSeries.Values.Count, MarginRatio);

            // Configure chart axes.
            SetUpAxes();

            FinishSettingUpSeries(series);
        }

        /// <summary>
        /// Reapplies the label and outline styling for one bar. Unselected bars get a null Stroke,
        /// so an outline from an earlier selection does not stay on a bar that is no longer
        /// selected.
        /// </summary>
        protected void UpdateSeriesSelectionProperties(ColumnSeries<ObservableValue> series, bool isSelected)
        {
            series.DataLabelsPaint = new SolidColorPaint(SKColors.Black);
            series.DataLabelsSize = isSelected ? SelectedFontSize : DefaultFontSize;
            series.DataLabelsPaint.StrokeThickness = isSelected ? (float)SelectedStrokeThickness : 0;
            series.Stroke = isSelected
                ? new SolidColorPaint(
                    SKColor.Parse(SelectedStrokeColorBrush.Color.ToString()))
                    { StrokeThickness = (float)SelectedStrokeThickness } : null;
        }

        protected override void SetUpAxes()
        {
            // The X axis gets an empty label list, so no category text is drawn under the bars;
            // each bar's category shows only through its series Name.
            XAxes = new Axis[]
            {
                new Axis
                {

                    Name = PrimaryCategorySeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Padding = new Padding(0),
                    Labels = new List<string>(),
                }
            };
            YAxes = new Axis[]
            {
                new Axis
                {
                    Name = PrimaryValueSeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Labeler = Formatter,
                    MinLimit = MinY,
                    MaxLimit = MaxY,
                }
            };

            // Both axis arrays are replaced rather than changed in place, so the bound view is
            // told about each new array.
            NotifyOfPropertyChange(() => XAxes);
            NotifyOfPropertyChange(() => YAxes);
        }

        #endregion

        #region --> Construction <--

        public ColumnChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings)
            : base(provider, displaySettings)
        {
            PointLabel = ColumnPointLabelFunction;
            Formatter = a => a.ToString(DisplaySettings.ValueFormatString);

            // SetupSeries runs only after both delegates are set, because the series and axes
            // capture them as they are created.
            SetupSeries();

            HideBusyIndicator();
        }

        #endregion
    }
}
