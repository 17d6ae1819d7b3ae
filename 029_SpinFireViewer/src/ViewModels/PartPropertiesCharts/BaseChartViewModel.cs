using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView.WPF;
using Chart = LiveChartsCore.SkiaSharpView.WPF.Chart;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Scripting.Utils;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Commands;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
	/// <summary>
	/// This is a copy of the version used in the Analysis Center converted into a base class to prevent duplication of code.
	/// </summary>
	public abstract class BaseChartViewModel : PropertyChangedBase
	{
		#region AUXILIARY DATA FIELDS

		protected readonly IChartDataProvider Provider;
		protected readonly IChartDisplaySettingsProvider DisplaySettings;
		private readonly Dictionary<ChartType, Type> ChartTypeToChartViewModelType;

		public const int NumberOfDistinctColors = 10;
		public const int ChartHeaderSize = 50;
		public const float DefaultDpi = 96;
		public const int MaximumSelectionsListLength = 80;
		public const double MinimumDisplayedValue = 1e-10;
		public const double DefaultMarginRatio = 0.025;

		private string _chartSelection;

		private LegendPosition _legendPosition;

		private bool _isBusy;
		private bool _isChartAvailable;
		private string _busyMsg;
		private Chart _chart;

		private double _minX;
		private double _minY;
		private double _maxX;
		private double _maxY;

		private LocalizedStringOptionViewModel _selectedPrimaryValueSeries;

		#endregion

		#region GLOBAL PROPERTIES

		public IEventAggregator Events { get; set; }

		/// <summary>
		/// A boolean indicating whether or not a background task is taking place.
		/// </summary>
		public bool IsBusy
		{
			get { return _isBusy; }
			private set
			{
				if (_isBusy == value) return;
				_isBusy = value;
				if (BusyIndicator is not null)
					BusyIndicator.IsBusy = value;
				NotifyOfPropertyChange(() => IsBusy);
			}
		}

		/// <summary>
		/// The message to be displayed in the busy indicator while a background task is in progress.
		/// </summary>
		public string BusyMessage
		{
			get { return _busyMsg; }
			set
			{
				_busyMsg = value;
				if (BusyIndicator is not null)
					BusyIndicator.HeaderMessage = _busyMsg;
				NotifyOfPropertyChange(() => BusyMessage);
			}
		}

		public BusyIndicatorViewModel BusyIndicator { get; set; }

		public ObservableCollection<ISeries> Series { get; set; }

		public ObservableCollection<ISeries> SeriesCollection
		{
			get { return Series; }
			protected set
			{
				Series = value;
				NotifyOfPropertyChange(() => SeriesCollection);
			}
		}

		public string ChartSelection
		{
			get
			{
				// Null and empty both display the localized "None". The resource must exist, or
				// ToString is called on null.
				return _chartSelection is not null && _chartSelection != string.Empty
					? _chartSelection
					: Application.Current.TryFindResource("None").ToString();
			}
			protected set
			{
				_chartSelection = value;
				NotifyOfPropertyChange(() => ChartSelection);
			}
		}

		#region CATEGORIES AND VALUE SERIES

		public string SelectedPrimaryCategorySeries
		{
			get { return Provider.SelectedPrimaryCategorySeries.Title; }
			set
			{
				if (Provider.SelectedPrimaryCategorySeries.Title == value)
					return;
				UpdateChartWithBusyIndication(
					() =>
					{
						Provider.UpdatePrimaryCategorySeries(value);
						// Notify of changes that could include changes in the legend position
						NotifyOfPropertyChange(() => SelectedPrimaryCategorySeries);
						NotifyOfPropertyChange(() => ChartLevel);
						NotifyOfPropertyChange(() => MaximumChartLevel);
					});
			}
		}

		public string SelectedSecondaryCategorySeries
		{
			get { return Provider.SelectedSecondaryCategorySeries.Title; }
			set
			{
				if (Provider.SelectedSecondaryCategorySeries.Title == value)
					return;
				UpdateChartWithBusyIndication(() => Provider.UpdateSecondaryCategorySeries(value));
				// Notify of changes that could include changes in the legend position
				NotifyOfPropertyChange(() => SelectedSecondaryCategorySeries);
				NotifyOfPropertyChange(() => ChartLevel);
				NotifyOfPropertyChange(() => MaximumChartLevel);
			}
		}

		public LocalizedStringOptionViewModel SelectedPrimaryValueSeries
		{
			get
			{
				// Until a value series is chosen here, the provider's current title is looked up
				// in ValueSeriesByKey. First throws if UpdateTranslations has not yet added that
				// key.
				return _selectedPrimaryValueSeries ?? ValueSeriesByKey.First(item => item.Key.Equals(Provider.SelectedPrimaryValueSeries.Title)).Value;
			}
			set
			{
				// Null and an unchanged key are ignored, so rebinding the same option does not
				// trigger a redraw.
				if (value is null || _selectedPrimaryValueSeries?.Key == value.Key)
					return;
				_selectedPrimaryValueSeries = value;
				UpdateChartWithBusyIndication(
					() =>
					{
						Provider.UpdatePrimaryValueSeries(value.Key);
						// Notify of changes that could include changes in the legend position
						NotifyOfPropertyChange(() => SelectedPrimaryValueSeries);
						NotifyOfPropertyChange(() => ChartLevel);
						NotifyOfPropertyChange(() => MaximumChartLevel);
					});
			}
		}

		public string SelectedSecondaryValueSeries
		{
			get { return Provider.SelectedSecondaryValueSeries.Title; }
			set
			{
				if (Provider.SelectedSecondaryValueSeries.Title == value)
					return;
				UpdateChartWithBusyIndication(() => Provider.UpdateSecondaryValueSeries(value));
				// Notify of changes that could include changes in the legend position
				NotifyOfPropertyChange(() => SelectedSecondaryValueSeries);
			}
		}

		public string SelectedTertiaryValueSeries
		{
			get { return Provider.SelectedTertiaryValueSeries.Title; }
			set
			{
				if (Provider.SelectedTertiaryValueSeries.Title == value)
					return;
				// This setter calls the provider directly, without busy indication.
				Provider.UpdateTertiaryValueSeries(value);
				// Notify of changes that could include changes in the legend position
				NotifyOfPropertyChange(() => SelectedTertiaryValueSeries);
			}
		}

		public Func<ChartPoint, string> PointLabel { get; protected set; }

		public DelegateCommand<ChartPoint> ChartPointPointerDownCommand { get; protected set; }

		#endregion

		public Chart Chart
		{
			get { return _chart; }
			protected set
			{
				if (Equals(_chart, value))
					return;
				_chart = value;
			}
		}

		#region CHART DISPLAY SETTINGS

		public DelegateCommand<object> UpdateCompletedCommand { get; set; }

		public LegendPosition LegendPosition
		{
			get
			{
				return _legendPosition;
			}
			protected set
			{
				_legendPosition = value;
				NotifyOfPropertyChange(() => LegendPosition);
			}
		}

		public double DefaultFontSize => DisplaySettings.DefaultFontSize;

		public double DefaultLegendFontSize => DisplaySettings.DefaultLegendFontSize;

		public SolidColorBrush DefaultTextColorBrush => DisplaySettings.DefaultTextColorBrush;
		public SolidColorPaint DefaultTextColorPaint => ColorUtilities.BrushToSolidColorPaint(DefaultTextColorBrush);

		public SolidColorBrush SelectedTextColorBrush => DisplaySettings.SelectedTextColorBrush;

		public double SelectedFontSize => DisplaySettings.SelectedFontSize;

		public double SelectedStrokeThickness => DisplaySettings.SelectedStrokeThickness;
		public SolidColorBrush SelectedStrokeColorBrush => DisplaySettings.SelectedStrokeColorBrush;


		public System.Windows.Media.Brush Background => DisplaySettings.Background;
		public SolidColorPaint BackgroundPaint => ColorUtilities.BrushToSolidColorPaint((SolidColorBrush)Background);

		#endregion

		public Dictionary<string, LocalizedStringOptionViewModel> ValueSeriesByKey { get; private set; }

		public List<LocalizedStringOptionViewModel> ValueSeries => ValueSeriesByKey.Values.OrderBy(s => s.DisplayName).ToList();

		public Dictionary<string, string> CategorySeriesByKey { get; private set; }

		public int MaximumChartLevel => Provider.MaximumDataLevel;

		public int ChartLevel
		{
			get => Provider.DataLevel;
			set
			{
				if (Provider.DataLevel == value)
					return;

				// The level is passed on unchecked. DrillDown and RollUp depend on CanDrillDown
				// and CanRollUp to stay within 1..MaximumChartLevel.
				Provider.DataLevel = value;

				// Assumes the new data level is valid
				if (CheckSeriesCanBeDisplayed())
					SetupSeries();

				NotifyOfPropertyChange(() => ChartLevel);
				NotifyOfPropertyChange(() => CanRollUp);
				NotifyOfPropertyChange(() => CanDrillDown);
			}
		}
		/// <summary>
		/// Level 1 is the top level, so there is nothing above it to roll up to.
		/// </summary>
		public bool CanRollUp => !(ChartLevel == 1);
		public bool CanDrillDown => !(ChartLevel == MaximumChartLevel);

		/// <summary>
		/// Flag that indicates whether or not the chart has valid data available for display. Default value is set to
		/// true to hold on to the plot area until data has been fetched from database.
		/// </summary>
		public bool IsChartAvailable
		{
			get { return _isChartAvailable; }
			protected set
			{
				if (_isChartAvailable == value)
					return;
				_isChartAvailable = value;

				NotifyOfPropertyChange(() => IsChartAvailable);

				// Becoming available hides the busy indicator. Becoming unavailable leaves it as
				// it is.
				if (_isChartAvailable)
					HideBusyIndicator();
			}
		}


		public Action<bool> SetToTopmost { get; set; }

		#endregion AUXILIARY PROPERTIES

		#region CHART DISPLAY PROPERTIES

		public double MinX
		{
			get { return _minX; }
			protected set
			{
				_minX = value;
				NotifyOfPropertyChange(() => MinX);
			}
		}

		public double MinY
		{
			get { return _minY; }
			protected set
			{
				_minY = value;
				NotifyOfPropertyChange(() => MinY);
			}
		}

		public double MaxX
		{
			get { return _maxX; }
			protected set
			{
				_maxX = value;
				NotifyOfPropertyChange(() => MaxX);
			}
		}

		public double MaxY
		{
			get { return _maxY; }
			protected set
			{
				_maxY = value;
				NotifyOfPropertyChange(() => MaxY);
			}
		}

		/// <summary>
		/// Returns a pair of min and max values, rounded to the preset marginRatio percent, for use as minimum and maximum displayed values.
		/// </summary>
		/// <param name="localMin">Minimum captured value of the plotted range</param>
		/// <param name="localMax">Maximum captured value of the plotted range.</param>
		/// <param name="plottedValuesCount">Number of values counted for min and max</param>
		/// <param name="marginRatio">Percentage for the buffer to be added to the returned ranged</param>
		private static (double, double) GetDisplayMinAndMaxForAxis(double localMin, double localMax, int plottedValuesCount, double marginRatio = DefaultMarginRatio)
		{
			// The count picks the strategy. 0 is for charts without axes, 1 scales both ends by
			// the ratio, and anything more pads by a share of the range.
			switch (plottedValuesCount)
			{
				// non-cartesian charts don't use an axis. Some min and max values are imposed.
				case 0:
					return (0, 1);

				// if we only have one bar but things aren't 0, we want to round the values up and down a little bit
				// This seemed to work better however it does fail in certain cases.
				// For example, we plot Element 1 then Element 2. at X = e0, Y = e1, we then plot Element 3 at X = e3. By doing this it would set
				// X = e2 into the negatives which is wrong.
				case 1:
					// This scales rather than pads, because a single value has no range. With the
					// default 0.025 ratio, a value of 10 gives (9.75, 10.25). Negative values are
					// scaled the same way, so their bounds come out swapped.
					return (localMin * (1 - marginRatio), localMax * (1 + marginRatio));

				// draw the min and max a little bit above and below the true min/max
				default:
					// With the default ratio, min 10 and max 110 give a padding of 2.5, so the
					// bounds become 7.5 and 112.5.
					double range = (localMax - localMin) * marginRatio;
					localMin -= range;
					localMax += range;

					// Check if localmax is too high or low (for some reason) and set to generic limits
					var min = double.IsNaN(localMin) || double.IsInfinity(localMin) || localMin > 0 ? 0 : localMin;
					// This compares against the padded minimum, not the clamped one. A span
					// narrower than MinimumDisplayedValue gets a width of 1, so equal values of -5
					// return (-5, -4).
					var max = double.IsNaN(localMax) || double.IsInfinity(localMax) || ((localMax - localMin) < MinimumDisplayedValue) ? localMin + 1 : localMax;

					return (min, max);
				}
		}

		protected static string GetSelectionsList(List<string> selectedCategoryElements)
		{
			string selectionsList = string.Join(", ", selectedCategoryElements);

			// Shortens the displayed string if needed.
			if (selectionsList.Length > MaximumSelectionsListLength)
				return selectionsList.Substring(0, MaximumSelectionsListLength) + "...";

			return selectionsList;
		}

		#endregion CHART DISPLAY PROPERTIES

		#region CONSTRUCTOR

		/// <summary>
		/// Initializes a new instance of the BaseChartViewModel class
		/// </summary>
		/// <param name="provider">Used to query the additional properties dialog model for data.</param>
		protected BaseChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings)
		{
			Provider = provider;
			DisplaySettings = displaySettings;

			// The message is set before IsBusy, and BusyIndicator may still be null here, which is
			// why both setters check for null.
			BusyMessage = $"{Application.Current.TryFindResource("Loading")}...";
			IsBusy = true;
			ChartSelection = null;
			// The field is set directly so the setter's HideBusyIndicator does not clear the
			// loading state that was just raised. Starting as true keeps the plot area while data
			// is fetched.
			_isChartAvailable = true;

			ChartTypeToChartViewModelType = new Dictionary<ChartType, Type>
			{
				{ChartType.PieChart, typeof (PieChartViewModel)},
				{ChartType.DoughnutChart, typeof (DoughnutChartViewModel)},
				{ChartType.BarChart, typeof (BarChartViewModel)},
				{ChartType.ColumnChart, typeof (ColumnChartViewModel)},
				{ChartType.ColumnBreakdownChart, typeof (ColumnBreakdownChartViewModel)},
				{ChartType.StackedColumnChart, typeof (StackedColumnChartViewModel)},
				{ChartType.ScatterChart, typeof (ScatterChartViewModel)},
				{ChartType.BubbleChart, typeof (BubbleChartViewModel)},
				{ChartType.HeatMapChart, typeof (HeatMapChartViewModel)}
			};

			UpdateCompletedCommand = new DelegateCommand<object>() { ExecuteDelegate = OnUpdateCompleted };
			ChartPointPointerDownCommand = new() { ExecuteDelegate = OnChartPointPointerDown };

			// Handlers are attached last, because they read Provider, DisplaySettings and the
			// chart type map assigned above.
			ConnectEventHandlers();
		}


		#endregion CONSTRUCTOR

		#region METHODS

		/// <summary>
		/// True if Ctrl key is pressed. Used to manage chart selections and relay commands with extended functionality.
		/// </summary>
		public static bool IsControlPressed
		{
			get
			{
				// Either Ctrl key counts. It is used to pass extended selection to
				// SetSelectedItem.
				return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
			}
		}

		/// <summary>
		/// Abstract methods, all the complex data transformations required to convert the chart data from
		/// dataTables to displayed series in Chart.
		/// </summary>
		protected abstract void SetupSeries();

		/// <summary>
		/// Abstract method handling the displayed values selections and deselections.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventData"></param>
		protected abstract void SelectionsUpdated(object sender, EventArgs eventData);

		protected virtual void OnChartPointPointerDown(ChartPoint chartPoint)
		{
			if (chartPoint is null)
			{
				return;
			}

			var clickedElement = chartPoint.Context.Series.Name;

			// Clicking an element that is already selected clears the caption. The empty string
			// then reads back as the "None" resource through ChartSelection.
			if (Provider.PrimaryCategorySelectedElements.Contains(clickedElement))
				ChartSelection = string.Empty;
			else
				ChartSelection = clickedElement;

			UpdateChartWithBusyIndication(() => Provider.SetSelectedItem(clickedElement, IsControlPressed));
		}

		protected virtual bool CheckSeriesCanBeDisplayed()
		{

			// Only show charts that have values
			IsChartAvailable = !(GetPrimaryTotalSeriesValues() < MinimumDisplayedValue);
			return IsChartAvailable;
		}

		#region EVENT HANDLERS

		protected void ConnectEventHandlers()
		{
			Provider.DataUpdated += DataUpdate;
			Provider.SelectionUpdated += SelectionsUpdated;
			Provider.VisibleSelectionUpdated += VisibleSelectionUpdated;
			DisplaySettings.SettingsUpdated += SelectionsUpdated;
		}

		private void VisibleSelectionUpdated(object sender, EventArgs e)
		{
			UpdateTranslations();
		}

		#endregion

		protected bool UpdatedLegendPosition(int numberOfSeries, bool isCircular = false)
		{
			// The custom legend is only shown for fewer than twice the distinct colours. With 10
			// colours, 19 series still show a legend and 20 hide it, because colours would repeat.
			bool showCustomLegend = numberOfSeries < DisplaySettings.NumberOfDistinctColors * 2;
			LegendPosition = !showCustomLegend
				? LegendPosition.Hidden
				: isCircular
					? DisplaySettings.CircularLegendPosition
					: DisplaySettings.CartesianLegendPosition;
			return showCustomLegend;
		}

		protected async void UpdateChartWithBusyIndication(Action action)
		{
			// SetToTopmost must be assigned before any update runs, because it is invoked without
			// a null check. The method is async void, so callers continue as soon as the first
			// await is reached.
			SetToTopmost(true);

			BusyMessage = $"{Application.Current.TryFindResource("Updating")}...";

			await TaskUtilities.ExecuteDelayedActionWithBusyIndicatorAsync(Events, action, BusyMessage);

			SetToTopmost(false);
		}

		protected ObservableCollection<ISeries> StartSettingUpSeries()
		{
			ShowBusyIndicator();
			// The bound collection is replaced with an empty one and announced, so the view clears
			// at once. Subclasses fill the separate returned list and hand it to
			// FinishSettingUpSeries.
			Series = new ObservableCollection<ISeries>();
			NotifyOfPropertyChange(() => SeriesCollection);
			return new();
		}

		protected void FinishSettingUpSeries(ObservableCollection<ISeries> seriesList)
		{
			// All series are added to the bound collection in one step. Axes are set up after the
			// series exist.
			SeriesCollection.AddRange(seriesList);
			SetUpAxes();

			NotifyOfPropertyChange(() => SeriesCollection);
			NotifyOfPropertyChange(() => ChartLevel);
			NotifyOfPropertyChange(() => CanRollUp);
			NotifyOfPropertyChange(() => CanDrillDown);
			UpdateTranslations();
		}

		protected virtual void SetUpAxes()
		{

		}

		#region SERIES VALUES AND COORDINATES

		protected double GetCompleteTotalSeriesValues()
		{
			double total = 0;
			// The loop is bounded by the category count, so PrimaryValues needs at least that many
			// entries. No categories give 0.
			for (int i = 0; i < Provider.SelectedCompleteValueSeries.Categories.Count; ++i)
				total += Provider.SelectedCompleteValueSeries.PrimaryValues[i];
			return total;
		}

		protected double GetPrimaryTotalSeriesValues()
		{
			double total = 0;
			for (int i = 0; i < Provider.SelectedPrimaryValueSeries.Categories.Count; ++i)
				total += Provider.SelectedPrimaryValueSeries.Values[i];
			return total;
		}

		protected double GetBreakdownTotalSeriesValues()
		{
			double total = 0;
			// This sums every primary-by-secondary cell, so Values must be at least
			// PrimaryCategoryValues.Count by SecondaryCategoryValues.Count.
			for (var categoryIndex = 0; categoryIndex < Provider.SelectedCategoriesValuesBreakdownSeries.PrimaryCategoryValues.Count; ++categoryIndex)
			{
				for (int breakdownIndex = 0;
				     breakdownIndex < Provider.SelectedCategoriesValuesBreakdownSeries.SecondaryCategoryValues.Count;
				     ++breakdownIndex)
					total += Provider.SelectedCategoriesValuesBreakdownSeries.Values[categoryIndex][breakdownIndex];
			}
			return total;
		}

		#endregion SERIES VALUES AND COORDINATES

		protected void UpdateDisplayMinimaAndMaxima(double minX, double minY, double maxX, double maxY, int itemsCount, double marginRatio = DefaultMarginRatio)
		{
			UpdateDisplayMinAndMaxX(minX, maxX, itemsCount, marginRatio);
			UpdateDisplayMinAndMaxY(minY, maxY, itemsCount, marginRatio);
		}

		protected void UpdateDisplayMinAndMaxY(double minY, double maxY, int itemsCount, double marginRatio = DefaultMarginRatio)
		{
			(MinY, MaxY) = GetDisplayMinAndMaxForAxis(minY, maxY, itemsCount, marginRatio);
		}

		protected void UpdateDisplayMinAndMaxX(double minX, double maxX, int itemsCount, double marginRatio = DefaultMarginRatio)
		{
			(MinX, MaxX) = GetDisplayMinAndMaxForAxis(minX, maxX, itemsCount, marginRatio);
		}

		/// <summary>
		/// Complete or partial refresh of the chart data to reflect changes in the dataTable or the selections.
		/// </summary>
		public virtual void DataUpdate()
		{
			ChartSelection = null;
			// The selection caption is reset before redrawing, so it falls back to "None".
			if (CheckSeriesCanBeDisplayed())
				SetupSeries();

			NotifyTranslationsUpdated();

			NotifyOfPropertyChange(() => IsChartAvailable);
			NotifyOfPropertyChange(() => IsBusy);
		}

		public void UpdateTranslations()
		{
			var columnsToTranslate = Provider.PartsDataTable?.ExtendedProperties["ColumnsToTranslate"] as List<string>;

			ValueSeriesByKey ??= new Dictionary<string, LocalizedStringOptionViewModel>();

			foreach (var valueSeriesName in Provider.VisibleValueSeriesNames)
			{
				if (!ValueSeriesByKey.TryGetValue(valueSeriesName, out _))
					ValueSeriesByKey[valueSeriesName] = new LocalizedStringOptionViewModel(valueSeriesName);
			}

			// The keys are copied first, because removing entries while enumerating the dictionary
			// itself would throw.
			var keysToRemove = ValueSeriesByKey.Keys.ToList();

			keysToRemove.ForEach(key =>
			{
				if (!Provider.VisibleValueSeriesNames.Contains(key))
					ValueSeriesByKey.Remove(key);
			});

			// A category is shown translated only when the table lists it in ColumnsToTranslate
			// and a resource with that key exists. Otherwise the raw key is shown.
			CategorySeriesByKey = Provider.VisibleCategorySeriesNames.ToDictionary(
				key => key,
				key => (columnsToTranslate is not null && columnsToTranslate.Contains(key) && Application.Current.Resources.Contains(key) ? Application.Current.TryFindResource(key).ToString() : key));

			NotifyTranslationsUpdated();
		}

		private void NotifyTranslationsUpdated()
		{
			NotifyOfPropertyChange(() => ValueSeries);
			// Display names are refreshed before the selected-item notifications, so bindings
			// re-read the new text.
			ValueSeriesByKey.Values.Apply(x => x.UpdateDisplayName());
			NotifyOfPropertyChange(() => CategorySeriesByKey);
			NotifyOfPropertyChange(() => SelectedPrimaryCategorySeries);
			NotifyOfPropertyChange(() => SelectedSecondaryCategorySeries);
			NotifyOfPropertyChange(() => SelectedPrimaryValueSeries);
			NotifyOfPropertyChange(() => SelectedSecondaryValueSeries);
			NotifyOfPropertyChange(() => SelectedTertiaryValueSeries);
		}

		public void ChartLoaded(object source)
		{
			Chart = source as Chart;

			// A chart with data shows the busy indicator until the chart reports completion
			// through OnUpdateCompleted.
			if (CheckSeriesCanBeDisplayed())
				ShowBusyIndicator();
		}

		public void SizeChanged(object source)
		{
			if (CheckSeriesCanBeDisplayed())
			{
				BusyMessage = $"{Application.Current.TryFindResource("RedrawingChart")}...";
				// Unlike ShowBusyIndicator, this sets the busy state without checking which chart
				// type is current.
				IsBusy = true;
			}
		}

		public void HideBusyIndicator()
		{
			// The lookup throws if the current chart type has no entry in the map. Only the view
			// model whose type matches the provider's current chart clears the busy state, so
			// hidden chart view models listening to the same provider cannot dismiss it.
			if (ChartTypeToChartViewModelType[Provider.CurrentChartType] == GetType())
				IsBusy = false;
		}

		public void ShowBusyIndicator()
		{
			// This uses the same type guard as HideBusyIndicator, so only the active chart's view
			// model raises the indicator.
			if (ChartTypeToChartViewModelType[Provider.CurrentChartType] == GetType())
			{
				BusyMessage = $"{Application.Current.TryFindResource("Updating")}...";
				IsBusy = true;
			}
		}

		#region DRILL DOWN/ROLL UP METHODS

		public void DrillDown()
		{
			ChartLevel += 1;
		}

		public void RollUp()
		{
			ChartLevel -= 1;
		}
		#endregion DRILL DOWN/ROLL UP METHODS

		#region LANGUAGE HANDLING

		public void OnUpdateCompleted(object chart)
		{
			HideBusyIndicator();
		}

		public void UpdateLanguage()
		{
			NotifyOfPropertyChange(() => ChartSelection);
			UpdateTranslations();
		}

		#endregion LANGUAGE HANDLING
		public Bitmap GetImage()
		{
			// Do not retrieve image if chart is busy
			if (Chart is null)
				return null;

			// The bitmap is made ChartHeaderSize pixels taller than the chart and cropped again
			// below, so a chart rendered at 800x600 gives an 800x650 target and returns an 800x600
			// image. The casts truncate fractional render sizes.
			RenderTargetBitmap renderTargetBmp = new(
				(Int32)Chart.RenderSize.Width,
				(Int32)Chart.RenderSize.Height + ChartHeaderSize,
				DefaultDpi,
				DefaultDpi,
				PixelFormats.Pbgra32);

			renderTargetBmp.Render(Chart);

			BitmapFrame outputFrame = BitmapFrame.Create(renderTargetBmp);

			PngBitmapEncoder encoder = new();
			encoder.Frames.Add(outputFrame);
			using MemoryStream stream = new();
			encoder.Save(stream);

			// Copy bitmap from stream before return to ensure lifespan of underlying stream is not an issue.
			var bitmap = new Bitmap(stream);
			// The crop starts ChartHeaderSize pixels down, so the returned image is rows 50 to 649
			// of the 650-row render when the chart is 600 high.
			Rectangle cloneRect = new(
				0,
				ChartHeaderSize,
				(Int32)Chart.RenderSize.Width,
				(Int32)Chart.RenderSize.Height);

			return bitmap.Clone(cloneRect, bitmap.PixelFormat);
		}

		#endregion METHODS
	}
}
