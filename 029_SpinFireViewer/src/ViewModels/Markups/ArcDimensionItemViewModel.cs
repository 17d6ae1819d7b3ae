using Caliburn.Micro;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Circular;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Item view model for an arc dimension. MarkupModel must be an ArcDimensionModel, because the
    /// private accessor casts it and an invalid cast throws.
    /// </summary>
    public class ArcDimensionItemViewModel : LengthDimensionItemViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="ArcDimensionModel"/>.
        /// </summary>
        private ArcDimensionModel ArcDimensionModel { get { return (ArcDimensionModel)MarkupModel; } }

        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>
        public ArcMeasurementType MeasurementType
        {
            get { return ArcDimensionModel.MeasurementType; }
            set
            {
                // The equality check skips the view rebuild and notifications when the value is
                // unchanged. The model is written and its views redrawn before notifying, so
                // bindings read the new value.
                if (MeasurementType != value)
                {
                    ArcDimensionModel.MeasurementType = value;
                    ArcDimensionModel.UpdateViews();
                    NotifyOfPropertyChange(() => MeasurementType);
                    // Raised last so the item name is re-read from the already updated model.
                    NotifyOfNameChange();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show the center point coordinates.
        /// </summary>
        public bool ShowCenterPointCoordinates
        {
            get { return ArcDimensionModel.ShowCenterPointCoordinates; }
            set
            {
                if (ArcDimensionModel.ShowCenterPointCoordinates != value)
                {
                    ArcDimensionModel.ShowCenterPointCoordinates = value;
                    ArcDimensionModel.UpdateViews();
                    NotifyOfPropertyChange(() => ShowCenterPointCoordinates);
                    // The header text depends on this flag, so it must be raised together with the
                    // flag itself.
                    NotifyOfPropertyChange(() => ShowCenterPointCoordinatesHeader);
                    NotifyOfNameChange();
                }
            }
        }

        /// <summary>
        /// Gets the header text for showing or hiding the <see cref="ArcDimensionModel"/> center point coordinates.
        /// </summary>
        public string ShowCenterPointCoordinatesHeader
        {
            get
            {
                // HideShowItemString is a format string taking the prefix as {0} and the item text
                // as {1}. TryFindResource returns null for a missing key, so a missing
                // HideShowItemString resource makes ToString throw.
                if (ShowCenterPointCoordinates)
                    return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.HidePrefix, Application.Current.TryFindResource("ArcCenterPointCoordinates"));

                return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.ShowPrefix, Application.Current.TryFindResource("ArcCenterPointCoordinates"));
            }
        }

        /// <summary>
        /// Gets or sets whether to show the arc.
        /// </summary>
        public bool ShowArc
        {
            get { return ArcDimensionModel.ShowArc; }
            set
            {
                if (value != ShowArc)
                {
                    ArcDimensionModel.ShowArc = value;
                    ArcDimensionModel.UpdateViews();
                    // No header or name depends on ShowArc, so only its own change is raised.
                    NotifyOfPropertyChange(() => ShowArc);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Toggles whether the center point of the <see cref="ArcDimensionModel"/> is visible.
        /// </summary>
        public void ToggleIsCenterVisible()
        {
            // Goes through the setter so the view update and all notifications happen.
            ShowCenterPointCoordinates = !ShowCenterPointCoordinates;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="ArcDimensionItemViewModel"/>.
        /// </summary>
        /// <param name="events">Instance of <see cref="IEventAggregator"/>.</param>
        /// <param name="windowManager">Instance of <see cref="IWindowManager"/>.</param>
        /// <param name="arcDimensionModel">Instance of <see cref="ArcDimensionModel"/>.</param>
        /// <param name="markupGroupItemViewModel">Instance of <see cref="MarkupGroupItemViewModel"/>.</param>
        public ArcDimensionItemViewModel(IEventAggregator events, IWindowManager windowManager, ArcDimensionModel arcDimensionModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, arcDimensionModel, markupGroupItemViewModel)
        {
        }
        #endregion
    }
}
