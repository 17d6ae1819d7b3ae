/*
 * Draws a grouped column chart from the provider's breakdown table. There is one column series per
 * primary category, and each series has one value per secondary category. The chart is available
 * only when the breakdown total reaches the minimum displayed value. A series rebuild collects
 * colours, selection styling and the value range, then sets the legend, Y range and axes before
 * handing the list to FinishSettingUpSeries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class ColumnBreakdownChartViewModel : CartesianChartViewModel
    {
        protected override bool CheckSeriesCanBeDisplayed()
        {
            // The comparison is negated, so a total equal to the minimum counts as available, and
            // so does a NaN total.
            IsChartAvailable = !(GetBreakdownTotalSeriesValues() < MinimumDisplayedValue);
            return IsChartAvailable;
        }
        
        protected sealed override void SetupSeries()
        {
            var seriesList = StartSettingUpSeries();

            double minValue = double.MaxValue;
            double maxValue = double.MinValue;
            
            // Values[i][j] is indexed by primary category, then by secondary category. For
            // example, the table [[3,7],[5,1]] gives two series of two columns each, with a
            // minimum of 1 and a maximum of 7.
            for (int i = 0; i < Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.Count; i++)
            {
                var categoryName = Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues[i];
                var isSelected = Provider.PrimaryCategorySelectedElements.Contains(categoryName);
                // A colour is used only when the list exists and has an entry at this index.
                // Otherwise the series keeps its default fill.
                var seriesBrush = Provider.PrimaryValueSeriesColors is not null && i < Provider.PrimaryValueSeriesColors.Count ? new SolidColorBrush(Provider.PrimaryValueSeriesColors[i]) : null;
                var brands = new List<ObservableValue>();
                
                for (int j = 0; j < Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.Count; j++)
                {
                    var value = Provider.SelectedCategoriesValuesBreakdownSeries.Values[i][j];
                    brands.Add(new ObservableValue(value));

                    // The range covers every cell of the table. If the table is empty, min stays
                    // double.MaxValue and max stays double.MinValue when they are passed on.
                    minValue = Math.Min(minValue, value);
                    maxValue = Math.Max(maxValue, value);
                }
                
                var series = new ColumnSeries<ObservableValue>()
                {
                    Name = categoryName,
                    Values = brands,
                    DataLabelsFormatter = this.PointLabel,
                    DataLabelsPosition = isSelected ? DataLabelsPosition.Right : DataLabelsPosition.Left,
                    Padding = 5
                };

                if (seriesBrush is not null)
                {
                    // The WPF colour is copied channel by channel into a SkiaSharp colour.
                    series.Fill = new SolidColorPaint(new SKColor(seriesBrush.Color.R, seriesBrush.Color.G, seriesBrush.Color.B, seriesBrush.Color.A));
                }

                this.UpdateSeriesSelectionProperties(series, isSelected);
                seriesList.Add(series);
            }
            
            this.NotifyOfPropertyChange(() => this.PrimaryCategoryBreakdownLabels);
            
            this.UpdatedLegendPosition(Series.Count, false);
            // The range comes from the breakdown cells, but the count comes from the primary value
            // series.
            this.UpdateDisplayMinAndMaxY(minValue, maxValue, Provider.SelectedPrimaryValueSeries.Values.Count, DefaultMarginRatio);
            this.SetUpAxes();
            this.FinishSettingUpSeries(seriesList);
        }

        /// <summary>
        /// Labels are always black. Selected series get the larger font, a label stroke and a
        /// column outline. Other series get no outline.
        /// </summary>
        protected void UpdateSeriesSelectionProperties(ColumnSeries<ObservableValue> series, bool isSelected)
        {
            series.DataLabelsPaint = new SolidColorPaint(SKColors.Black);
            series.DataLabelsSize = isSelected ? SelectedFontSize : DefaultFontSize;
            series.DataLabelsPaint.StrokeThickness = isSelected ? (float)SelectedStrokeThickness : 0;
            // WPF Color.ToString gives "#AARRGGBB" text, which SKColor.Parse reads back.
            series.Stroke = isSelected ? new SolidColorPaint(SKColor.Parse(SelectedStrokeColorBrush.Color.ToString()))
                                         { StrokeThickness = (float)SelectedStrokeThickness } : null;
        }

        protected override void SetUpAxes()
        {
            // Each call creates new axis arrays. The X axis shows the secondary categories with
            // labels tilted 15 degrees. The Y axis shows the primary value title, with Formatter
            // as its labeler.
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
                    Padding = new Padding(0)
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
                    Labeler = Formatter
                }
            };

            // These notifications are needed because the XAxes and YAxes setters don't raise them.
            NotifyOfPropertyChange(() => XAxes);
            NotifyOfPropertyChange(() => YAxes);
        }

        public ColumnBreakdownChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings) 
            : base(provider, displaySettings)
        {
            
            // PointLabel and Formatter must be assigned before SetupSeries, because the series
            // read PointLabel and SetUpAxes reads Formatter.
            PointLabel = ColumnPointLabelFunction;
            Formatter = (a) => a.ToString(DisplaySettings.ValueFormatString);
            
            this.SetupSeries();
            this.HideBusyIndicator();
        }
    }
}
