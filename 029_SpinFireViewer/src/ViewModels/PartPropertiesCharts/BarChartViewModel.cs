/*
 * Builds a horizontal bar chart from the provider's primary value series, with one row series per
 * category, each holding a single value. A category gets a fill from the provider's color list
 * when a color exists at its index, and selected styling when it is among the provider's selected
 * elements. Series are built between the base class's StartSettingUpSeries and
 * FinishSettingUpSeries calls. The constructor sets the label formatters before building the
 * series, then hides the busy indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Viewer.Interfaces;
using LiveChartsCore;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using System.Linq.Expressions;
using System.Windows.Media;
using SkiaSharp;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.Kernel;
using LiveChartsCore.Defaults;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class BarChartViewModel : CartesianChartViewModel
    {
        protected override sealed void SetupSeries()
        {
            var chartSeries = StartSettingUpSeries();

            // Values and Categories are read at the same index, so Categories needs at least as
            // many entries as Values.
            for (int i = 0; i < Provider.SelectedPrimaryValueSeries.Values.Count; i++)
            {
                var itemValue = Provider.SelectedPrimaryValueSeries.Values[i];
                var itemTitle = Provider.SelectedPrimaryValueSeries.Categories[i];
                var isSelected = Provider.PrimaryCategorySelectedElements.Contains(itemTitle);

                // Colors are optional. With 5 values and 3 colors, items 0 to 2 get a brush and
                // items 3 and 4 keep the default fill.
                var seriesBrush = Provider.PrimaryValueSeriesColors != null && i < Provider.PrimaryValueSeriesColors.Count ? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i]) : null;

                // Each bar is its own series, so it carries its own name, fill and selection
                // styling.
                var row = new RowSeries<ObservableValue>
                {
                    Name = itemTitle,
                    Values = new List<ObservableValue>
                    {
                        new ObservableValue(itemValue)
                    },
                    DataLabelsFormatter = PointLabel,
                    DataLabelsPosition = DataLabelsPosition.End,
                };
                if (seriesBrush != null)
                {
                    // Copies the WPF color into SkiaSharp channel by channel, keeping alpha.
                    row.Fill = new SolidColorPaint(new SKColor(seriesBrush.Color.R, seriesBrush.Color.G, seriesBrush.Color.B, seriesBrush.Color.A));
                }

                UpdateSeriesSelectionProperties(row, isSelected);
                chartSeries.Add(row);
            }
            UpdatedLegendPosition(Series.Count, isCircular: false);
            FinishSettingUpSeries(chartSeries);
        }

        /// <summary>
        /// Selected bars get the larger label font, a stroked label and an outline, while
        /// unselected bars get a null stroke, which clears any earlier outline.
        /// </summary>
        protected void UpdateSeriesSelectionProperties(RowSeries<ObservableValue> series, bool isSelected)
        {
            series.DataLabelsPaint = DefaultTextColorPaint;
            series.DataLabelsSize = isSelected ? SelectedFontSize : DefaultFontSize;
            // Sets the thickness on the paint object assigned just above.
            series.DataLabelsPaint.StrokeThickness = isSelected ? (float)SelectedStrokeThickness : 0;
            series.Stroke = isSelected ? new SolidColorPaint(SKColor.Parse(SelectedStrokeColorBrush.Color.ToString()))
            {
                StrokeThickness = (float)SelectedStrokeThickness,
            } : null;
        }
        protected override void SetUpAxes()
        {
            // Values run along the X axis and categories along the Y axis, which gives horizontal
            // bars.
            XAxes = new Axis[]
            {
                new Axis()
                {
                    Name = PrimaryValueSeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                                LabelsPaint = DefaultTextColorPaint,
                }
            };
            YAxes = new Axis[]
            {
                new Axis()
                {
                    Name = PrimaryCategorySeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Labels = new List<string>()
                }
            };
            NotifyOfPropertyChange(() => XAxes);
            NotifyOfPropertyChange(() => YAxes);
        }
        public BarChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings) : base(provider, displaySettings)
        {
            PointLabel = a => a.Coordinate.PrimaryValue.ToString(DisplaySettings.ValueFormatString) ?? "";
            Formatter = a => a.ToString(DisplaySettings.ValueFormatString);
            // Runs after the formatters are assigned, because each row stores PointLabel when it
            // is created.
            SetupSeries();
            HideBusyIndicator();
        }
    }
}
