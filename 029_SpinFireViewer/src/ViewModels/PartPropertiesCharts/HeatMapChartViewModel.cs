/*
 * Displays a two-category breakdown as a heat map: every primary and secondary category pair
 * becomes one weighted cell, and the cell's weight picks its colour from a six-step gradient.
 * SetupSeries rebuilds the cells, the Min and Max strings and the axes, then raises change
 * notifications so bound views refresh. Clicking a cell maps its coordinates back to category
 * names and passes that pair to the provider as the selected breakdown. When the provider reports
 * new selections, the series is rebuilt and a "[primary, secondary]" label is produced for each
 * selected pair.
 */
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using SpinFire;
using SpinFire.Graphics;
using SpinFire.LinearAlgebra;
using SpinFire.Viewer.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    /// <summary>
    /// View Model for a heat map chart.
    /// </summary>
    public class HeatMapChartViewModel : CartesianChartViewModel
    {
        #region --> Constants and Member Fields <--

        /// <summary>
        /// Replaced with a new list on each SetupSeries call instead of being cleared, so
        /// HeatPointValues returns a new reference after every rebuild.
        /// </summary>
        private List<WeightedPoint> heatPointValues;

        #endregion

        #region --> Properties <--

        /// <summary>
        /// The matrix of weighted points used by the map.
        /// </summary>
        public List<WeightedPoint> HeatPointValues => heatPointValues;

        /// <summary>
        /// Used to get and set the minimum color map value.
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// Used to get and set the maximum color map value.
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// Gets the color gradient in order for an external control 
        /// to pass to the status bar or something similar.
        /// </summary>
        public GradientStopCollection ColorGradient => DisplaySettings.ColorGradient;

        #endregion

        #region --> Methods <--

        protected override void OnChartPointPointerDown(ChartPoint chartPoint)
        {
            // A pointer-down event that does not hit a cell does nothing.
            if (chartPoint == null)
            {
                return;
            }
            
            // The cell's secondary coordinate comes from the outer loop index i in SetupSeries, so
            // it indexes PrimaryCategoryValues; the primary coordinate comes from j and indexes
            // SecondaryCategoryValues.
            string secondaryCategory = Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues[(int)chartPoint.Coordinate.SecondaryValue];
            string primaryCategory = Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues[(int)chartPoint.Coordinate.PrimaryValue];

            ChartSelection = secondaryCategory + ", " + primaryCategory;
            // The label is the series name, which SetupSeries sets to PrimaryValueSeriesTitle.
            // ChartSelection becomes empty when that name is among the selected primary elements.
            var label = chartPoint.Context.Series.Name;
            ChartSelection =
                Provider.PrimaryCategorySelectedElements.Contains(label) ? string.Empty : label;

            // The provider's selection change runs through the busy-indicator wrapper, so the
            // indicator stays up while the breakdown is updated.
            UpdateChartWithBusyIndication(
                () => Provider.SetSelectedBreakdown(secondaryCategory, primaryCategory));
        }

        protected override void SelectionsUpdated(object sender, EventArgs eventData)
        {
            // The series is rebuilt first so that the cell labels reflect the new selections
            // before ChartSelection is recomputed.
            SetupSeries();
            NotifyOfPropertyChange(() => Background);

            // Construct list of currently selected element names (both primary and secondary categories)
            var selectedElementNames = new List<string>();
            foreach (var primaryCategory in Provider.PrimaryCategorySelectedElements)
            {
                // This forms the cross product of the two selections. For example, primary {A}
                // with secondary {x, y} gives "[A, x]" and "[A, y]"; if either set is empty, the
                // list is empty.
                selectedElementNames.AddRange(Provider.SecondaryCategorySelectedElements.Select(x => $"[{primaryCategory}, {x}]"));
            }

            // Compress the list down to only the unique element names.
            ChartSelection = GetSelectionsList(selectedElementNames);

            HideBusyIndicator();
        }

        /// <summary>
        /// All heat map data must be present to be displayed so look at all data points.
        /// </summary>
        protected override bool CheckSeriesCanBeDisplayed()
        {
            // The comparison is negated instead of using >=, so a total that compares false with
            // anything, such as NaN, still counts as available.
            IsChartAvailable =
                !(GetBreakdownTotalSeriesValues() < MinimumDisplayedValue);

            return IsChartAvailable;
        }

        protected sealed override void SetupSeries()
        {
            ShowBusyIndicator();
            var series = StartSettingUpSeries();
            heatPointValues = new List<WeightedPoint>();

            double min = double.MaxValue;
            double max = double.MinValue;

            // Values is read as Values[i][j], so it must hold at least as many rows as there are
            // primary categories, each with at least as many entries as there are secondary
            // categories.
            for (int i = 0; i < Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.Count; i++)
            {
                for (int j = 0; j < Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.Count; j++)
                {
                    double value = Provider.SelectedCategoriesValuesBreakdownSeries.Values[i][j];

                    min = Math.Min(min, value);
                    max = Math.Max(max, value);

                    // The cell is placed at X = i (primary category) and Y = j (secondary
                    // category), with the value as its weight.
                    heatPointValues.Add(new WeightedPoint(i, j, value));
                }
            }

            // If either category list is empty, no cell is visited, and these strings show
            // double.MaxValue and double.MinValue in the value format.
            Min = min.ToString(DisplaySettings.ValueFormatString);
            Max = max.ToString(DisplaySettings.ValueFormatString);


            series.Add(new HeatSeries<WeightedPoint>
            {
                Name = PrimaryValueSeriesTitle,
                Values = heatPointValues,
                DataLabelsFormatter = PointLabel,
                PointPadding = new Padding(0),
                HeatMap = new[]
                {
                    new SKColor(85, 85, 85, 85).AsLvcColor(), // #555555
                    new SKColor(0, 0, 255, 119).AsLvcColor(),  // #0000FF
                    new SKColor(0, 153, 153, 153).AsLvcColor(),   // #009999
                    new SKColor(0, 255, 0, 187).AsLvcColor(),   // #00FF00
                    new SKColor(153, 153, 0, 221).AsLvcColor(), // #999900
                    new SKColor(255, 0, 0, 255).AsLvcColor() // #FF0000
                },
            });

            SetUpAxes();

            FinishSettingUpSeries(series);

            // Min, Max, the label lists, the cell list and the gradient are not raised by the axis
            // setup, so each is announced here for the bound view.
            NotifyOfPropertyChange(() => SeriesCollection);
            NotifyOfPropertyChange(() => Min);
            NotifyOfPropertyChange(() => Max);
            NotifyOfPropertyChange(() => PrimaryCategoryBreakdownLabels);
            NotifyOfPropertyChange(() => SecondaryCategoryBreakdownLabels);
            NotifyOfPropertyChange(() => HeatPointValues);
            NotifyOfPropertyChange(() => ColorGradient);
            LegendPosition =
                DisplaySettings.CartesianLegendPosition;
        }

        protected override void SetUpAxes()
        {
            // Both axes use category names as labels, indexed by cell position; the X labels are
            // tilted by -15 degrees.
            XAxes = new Axis[]
            {
                new Axis
                {
                    Name = PrimaryCategorySeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Labels = PrimaryCategoryBreakdownLabels,
                    LabelsRotation = -15,
                }
            };
            YAxes = new Axis[]
            {
                new Axis
                {
                    Name = SecondaryCategorySeriesTitle,
                    NameTextSize = DefaultFontSize,
                    NamePaint = DefaultTextColorPaint,
                    TextSize = DefaultFontSize,
                    LabelsPaint = DefaultTextColorPaint,
                    Labels = SecondaryCategoryBreakdownLabels,
                    ForceStepToMin = true,
                }
            };

            NotifyOfPropertyChange(() => XAxes);
            NotifyOfPropertyChange(() => YAxes);
        }

        #endregion

        #region --> Construction <--

        public HeatMapChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings)
            : base(provider, displaySettings)
        {
            // Cells with a weight of zero or less get no label. A cell whose primary and secondary
            // categories are both selected is wrapped in asterisks; for example, a weight of 3.5
            // with format "F1" becomes "** 3.5 **".
            PointLabel = a =>
            {
                if (a.Coordinate.TertiaryValue <= 0)
                {
                    return string.Empty;
                }

                // The same coordinate-to-category mapping as in OnChartPointPointerDown: the
                // secondary coordinate (i) indexes the primary categories, and the primary
                // coordinate (j) indexes the secondary categories.
                string primaryCategory = Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues[(int)a.Coordinate.SecondaryValue];
                string secondaryCategory = Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues[(int)a.Coordinate.PrimaryValue];

                return Provider.PrimaryCategorySelectedElements.Contains(primaryCategory) &&
                       Provider.SecondaryCategorySelectedElements.Contains(secondaryCategory)
                    ? $"** {a.Coordinate.TertiaryValue.ToString(DisplaySettings.ValueFormatString)} **"
                    : a.Coordinate.TertiaryValue.ToString(DisplaySettings.ValueFormatString);
            };

            Formatter = a => a.ToString(DisplaySettings.ValueFormatString);

            // Both delegates are assigned first because the series that SetupSeries creates takes
            // PointLabel as its label formatter.
            SetupSeries();

            // SetupSeries shows the busy indicator, so the constructor hides it again once the
            // first build is done.
            HideBusyIndicator();
        }

        #endregion
    }
}
