/*
 * Shared base for the Cartesian part-property charts. It holds the category and value titles and
 * labels read from the data provider, the X and Y axes, and a column point-label rule. The
 * constructor and DataUpdate reload titles and labels through SetupTitlesAndLabels. A selection
 * change rebuilds the series only when the derived class says the data can be shown. Axes and the
 * Formatter do not raise change notifications in their setters, so code that replaces them must
 * notify explicitly.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public abstract class CartesianChartViewModel : BaseChartViewModel
    {
        private string[] _PrimaryCategoryLabels;

        /// <summary>
        /// This is a snapshot taken in SetupTitlesAndLabels. It changes only when that method runs
        /// again.
        /// </summary>
        public string[] PrimaryCategoryLabels
        {
            get => _PrimaryCategoryLabels;
            protected set
            {
                _PrimaryCategoryLabels = value; 
                this.NotifyOfPropertyChange(() => PrimaryCategoryLabels);
            }
        }

        private string[] _SecondaryCategoryLabels;

        public string[] SecondaryCategoryLabels
        {
            get => _SecondaryCategoryLabels;
            protected set
            {
                _SecondaryCategoryLabels = value; 
                this.NotifyOfPropertyChange(() => SecondaryCategoryLabels);
            }
        }

        /// <summary>
        /// Unlike PrimaryCategoryLabels, this is rebuilt from the provider on every read. Derived
        /// classes raise its change notification after rebuilding series.
        /// </summary>
        public string[] PrimaryCategoryBreakdownLabels
        {
            get => Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.ToArray();
        }

        public string[] SecondaryCategoryBreakdownLabels
        {
            get => Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.ToArray();
        }

        private string _PrimaryValueSeriesTitle;

        /// <summary>
        /// The raw title is stored. Translation happens through the provider on each read, so the
        /// bound text always reflects the provider's current translation.
        /// </summary>
        public string PrimaryValueSeriesTitle
        {
            get => Provider.GetTranslatedCategoryName(_PrimaryValueSeriesTitle);
            protected set
            {
                _PrimaryValueSeriesTitle = value;
                this.NotifyOfPropertyChange(() => PrimaryValueSeriesTitle);
            }
        }

        private string _SecondaryValueSeriesTitle;

        public string SecondaryValueSeriesTitle
        {
            get => Provider.GetTranslatedCategoryName(_SecondaryValueSeriesTitle);
            protected set
            {
                _SecondaryValueSeriesTitle = value;
                this.NotifyOfPropertyChange(() => SecondaryValueSeriesTitle);
            }
        }

        private string _TertiaryValueSeriesTitle;

        public string TertiaryValueSeriesTitle
        {
            get => Provider.GetTranslatedCategoryName(_TertiaryValueSeriesTitle);
            protected set
            {
                _TertiaryValueSeriesTitle = value;
                this.NotifyOfPropertyChange(() => TertiaryValueSeriesTitle);
            }
        }

        private string _PrimaryCategorySeriesTitle;

        public string PrimaryCategorySeriesTitle
        {
            get => _PrimaryCategorySeriesTitle;
            protected set
            {
                _PrimaryCategorySeriesTitle = value;
                this.NotifyOfPropertyChange(() => PrimaryCategorySeriesTitle);
            }
        }

        private string _SecondaryCategorySeriesTitle;

        public string SecondaryCategorySeriesTitle
        {
            get => _SecondaryCategorySeriesTitle;
            protected set
            {
                _SecondaryCategorySeriesTitle = value;
                this.NotifyOfPropertyChange(() => SecondaryCategorySeriesTitle);
            }
        }

        private Func<double, string> _Formatter;

        /// <summary>
        /// The setter raises no change notification. Derived classes assign it in their
        /// constructor, before axes that use it as a labeler are created.
        /// </summary>
        public Func<double, string> Formatter
        {
            get => _Formatter;
            protected set => _Formatter = value;
        }

        /// <summary>
        /// Exposes the private column label rule as a delegate, so derived constructors can assign
        /// it to PointLabel.
        /// </summary>
        public Func<ChartPoint, string> ColumnPointLabelFunction
        {
            get => ColumnPointLabel;
        }

        /// <summary>
        /// Copies the titles of the five selected series and both breakdown label lists from the
        /// provider. Each assignment through a protected setter raises its own change notification.
        /// </summary>
        protected void SetupTitlesAndLabels()
        {
            PrimaryCategorySeriesTitle = Provider.SelectedPrimaryCategorySeries.Title;
            SecondaryCategorySeriesTitle = Provider.SelectedSecondaryCategorySeries.Title;
            PrimaryValueSeriesTitle = Provider.SelectedPrimaryValueSeries.Title;
            SecondaryValueSeriesTitle = Provider.SelectedSecondaryValueSeries.Title;
            TertiaryValueSeriesTitle = Provider.SelectedTertiaryValueSeries.Title;
            PrimaryCategoryLabels = Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.ToArray();
            SecondaryCategoryLabels = Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.ToArray();
        }

        private Axis[] _XAxes;

        public const double ColumnShiftRatio = 0.25;

        /// <summary>
        /// These setters do not notify. SelectionsUpdated and the derived SetUpAxes raise the XAxes
        /// and YAxes notifications themselves.
        /// </summary>
        public Axis[] XAxes
        {
            get => _XAxes;
            set => _XAxes = value;
        }

        private Axis[] _YAxes;

        public Axis[] YAxes
        {
            get => _YAxes;
            set => _YAxes = value;
        }

        /// <summary>
        /// If the data can't be displayed, the old series stay, but the colours, axes, selection
        /// list and busy indicator are still refreshed.
        /// </summary>
        protected override void SelectionsUpdated(object sender, EventArgs eventData)
        {
            if (CheckSeriesCanBeDisplayed())
            {
                this.SetupSeries();
            }

            this.NotifyOfPropertyChange(() => this.Background);
            this.NotifyOfPropertyChange(() => this.DefaultTextColorPaint);
            this.NotifyOfPropertyChange(() => this.XAxes);
            this.NotifyOfPropertyChange(() => this.YAxes);
            this.ChartSelection = GetSelectionsList(Provider.PrimaryCategorySelectedElements.ToList());
            this.HideBusyIndicator();
        }

        /// <summary>
        /// Titles and labels are filled right after the base constructor, so derived constructors
        /// can read them when they build series and axes.
        /// </summary>
        protected CartesianChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings) 
            : base(provider, displaySettings)
        {
            SetupTitlesAndLabels();
        }

        /// <summary>
        /// Titles are reloaded first, so the base update works with the provider's current
        /// selections.
        /// </summary>
        public override void DataUpdate()
        {
            SetupTitlesAndLabels();
            base.DataUpdate();
        }
        
        /// <summary>
        /// Values below MinimumDisplayedValue get an empty label, so the chart shows no text for
        /// them.
        /// </summary>
        private string ColumnPointLabel(ChartPoint a)
        {
            if (a.Coordinate.PrimaryValue < MinimumDisplayedValue)
            {
                return string.Empty;
            }
            
            bool isSelected = Provider.PrimaryCategorySelectedElements.Contains(a.Context.Series.Name);
            
            string secondaryLabel = a.Coordinate.PrimaryValue.ToString(this.DisplaySettings.ValueFormatString);
            
            // Selected series, and columns at least a quarter of MaxY, keep the plain formatted
            // value. For example, with MaxY 100, a value of 30 gives a ratio of 0.3 and is
            // returned unchanged.
            if (isSelected || !(a.Coordinate.PrimaryValue / MaxY < ColumnShiftRatio))
            {
                return secondaryLabel;    
            }
            
            // A short, unselected column is offset. Stacked columns get a trailing newline. Other
            // charts get leading spaces equal to the text length plus 5. For example, "20" gets 7
            // spaces.
            if (this.GetType() == typeof(StackedColumnChartViewModel))
            {
                secondaryLabel += "\n";
            }
            else
            {
                secondaryLabel = new string(' ', secondaryLabel.Length + 5) + secondaryLabel;
            }

            return secondaryLabel;
        }
    }
}
