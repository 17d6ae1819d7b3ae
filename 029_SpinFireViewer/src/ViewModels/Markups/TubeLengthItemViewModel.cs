using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Assembly;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Item view model for a tube length dimension, with hide/show headers for arc center, axis and
    /// intersection points.
    /// </summary>
    public class TubeLengthItemViewModel : LengthDimensionItemViewModel
    {
        #region Translations

        /// <summary>
        /// These translations are static caches shared by every instance. They are filled on first
        /// read and overwritten when any instance handles a language change.
        /// </summary>
        private static string _tubeLengthTranslation;
        private static string _arcCenterPointsTranslation;
        private static string _axisPointsTranslation;
        private static string _intersectionPointsTranslation;

        /// <summary>
        /// Gets the translation for Tube Length.
        /// </summary>
        public static string TubeLengthTranslation
        {
            // Lazily resolved on first read. A missing resource makes ToString throw.
            get { return _tubeLengthTranslation ?? (_tubeLengthTranslation = Application.Current.TryFindResource("TubeLength").ToString()); }
        }

        /// <summary>
        /// Gets the translation for Arc Center Points.
        /// </summary>
        public static string ArcCenterPointsTranslation
        {
            get { return _arcCenterPointsTranslation ?? (_arcCenterPointsTranslation = Application.Current.TryFindResource("ArcCenterPoints").ToString()); }
        }

        /// <summary>
        /// Gets the translation for Axis Points.
        /// </summary>
        public static string AxisPointsTranslation
        {
            get { return _axisPointsTranslation ?? (_axisPointsTranslation = Application.Current.TryFindResource("AxisPoints").ToString()); }
        }

        /// <summary>
        /// Gets the translation for Intersection Points.
        /// </summary>
        public static string IntersectionPointsTranslation
        {
            get { return _intersectionPointsTranslation ?? (_intersectionPointsTranslation = Application.Current.TryFindResource("IntersectionPoints").ToString()); }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets <see cref="TubeLengthModel"/>.
        /// </summary>
        private TubeLengthModel TubeLengthModel { get { return (TubeLengthModel)MarkupModel; } }

        /// <summary>
        /// Gets the hide/show menu item header text.
        /// </summary>
        public override string HideShowMenuItemHeader
        {
            get
            {
                // HideShowItemTranslation takes the prefix as {0} and the item text as {1}. Only
                // an explicit false yields the show prefix.
                return string.Format(AssemblyItemViewModel.HideShowItemTranslation, IsChecked == false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix, TubeLengthTranslation);
            }
        }

        /// <summary>
        /// Gets the hide/show menu item header text for <see cref="TubeLengthModel"/> center points.
        /// </summary>
        public string HideShowArcCenterPointsHeader
        {
            get
            {
                if (ShowArcCenterPoints)
                    return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.HidePrefix, ArcCenterPointsTranslation);

                return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.ShowPrefix, ArcCenterPointsTranslation);
            }
        }

        /// <summary>
        /// Gets or sets whether to show the <see cref="TubeLengthModel"/>'s first arc center point.
        /// </summary>
        public bool ShowArcCenterPoints
        {
            get { return TubeLengthModel.ShowArcCenterPoint; }
            set
            {
                // There is no equality check, so every assignment redraws the views and raises the
                // header change even when the value is unchanged.
                TubeLengthModel.ShowArcCenterPoint = value;
                TubeLengthModel.UpdateViews();
                NotifyOfPropertyChange(() => HideShowArcCenterPointsHeader);
            }
        }


        /// <summary>
        /// Gets the hide/show menu item header text for <see cref="TubeLengthModel"/> axis points.
        /// </summary>
        public string HideShowAxisPointsHeader
        {
            get
            {
                if (ShowAxisPoints)
                    return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.HidePrefix, AxisPointsTranslation);

                return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.ShowPrefix, AxisPointsTranslation);
            }
        }

        /// <summary>
        /// Gets or sets whether to show the <see cref="TubeLengthModel"/>'s axes points.
        /// </summary>
        public bool ShowAxisPoints
        {
            get { return TubeLengthModel.ShowAxisPoints; }
            set
            {
                // Same pattern as ShowArcCenterPoints: each assignment redraws and refreshes only
                // the matching header.
                TubeLengthModel.ShowAxisPoints = value;
                TubeLengthModel.UpdateViews();
                NotifyOfPropertyChange(() => HideShowAxisPointsHeader);
            }
        }


        /// <summary>
        /// Gets the hide/show menu item header text for <see cref="TubeLengthModel"/> intersection center points.
        /// </summary>
        public string HideShowIntersectionPointsHeader
        {
            get
            {
                if (ShowIntersectionPoints)
                    return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.HidePrefix, IntersectionPointsTranslation);

                return string.Format(AssemblyItemViewModel.HideShowItemTranslation, BrowserMarkupsTreeViewItemViewModel.ShowPrefix, IntersectionPointsTranslation);
            }
        }

        /// <summary>
        /// Gets or sets whether to show the <see cref="TubeLengthModel"/>'s intersections.
        /// </summary>
        public bool ShowIntersectionPoints
        {
            get { return TubeLengthModel.ShowIntersectionPoints; }
            set
            {
                // Same pattern as ShowArcCenterPoints: each assignment redraws and refreshes only
                // the matching header.
                TubeLengthModel.ShowIntersectionPoints = value;
                TubeLengthModel.UpdateViews();
                NotifyOfPropertyChange(() => HideShowIntersectionPointsHeader);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Toggles whether to show the arc around the first axis.
        /// </summary>
        public void ToggleArcCenterPointVisibility()
        {
            // Goes through the setter so the views redraw and the header updates.
            ShowArcCenterPoints = !ShowArcCenterPoints;
        }

        /// <summary>
        /// Toggles whether to show the axis of the arcs.
        /// </summary>
        public void ToggleAxisPointsVisibility()
        {
            ShowAxisPoints = !ShowAxisPoints;
        }

        /// <summary>
        /// Toggles whether to show the secondary arc center points.
        /// </summary>
        public void ToggleIntersectionPointsVisibility()
        {
            ShowIntersectionPoints = !ShowIntersectionPoints;
        }

        /// <summary>
        /// Exports the <see cref="TubeLengthModel"/> data to a .csv file.
        /// </summary>
        public void Export()
        {
            // Export is requested by publishing a message on the UI thread and is not performed
            // here.
            _events.PublishOnUIThread(new ExportTubeDataMessage((TubeLengthModel)MarkupModel));
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Updates <see cref="TubeLengthItemViewModel"/> translations.
        /// </summary>
        /// <param name="message">An instance of <see cref="UpdateLanguageMessage"/>.</param>
        public override void Handle(UpdateLanguageMessage message)
        {
            // The caches are refreshed before the base handler runs, so anything it re-reads uses
            // the new language. Because the caches are static, this also updates every other tube
            // length item.
            _tubeLengthTranslation = Application.Current.TryFindResource("TubeLength").ToString();
            _arcCenterPointsTranslation = Application.Current.TryFindResource("ArcCenterPoints").ToString();
            _axisPointsTranslation = Application.Current.TryFindResource("AxisPoints").ToString();
            _intersectionPointsTranslation = Application.Current.TryFindResource("IntersectionPoints").ToString();
            base.Handle(message);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="TubeLengthItemViewModel"/>.
        /// </summary>
        /// <param name="events">Instance of <see cref="IEventAggregator"/>.</param>
        /// <param name="windowManager">Instance of <see cref="IWindowManager"/>.</param>
        /// <param name="tubeLengthModel">Instance of <see cref="TubeLengthModel"/>.</param>
        /// <param name="markupGroupItemViewModel">Instance of <see cref="MarkupGroupItemViewModel"/>.</param>
        public TubeLengthItemViewModel(IEventAggregator events, IWindowManager windowManager, TubeLengthModel tubeLengthModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, tubeLengthModel, markupGroupItemViewModel)
        {
        }
        #endregion
    }
}
