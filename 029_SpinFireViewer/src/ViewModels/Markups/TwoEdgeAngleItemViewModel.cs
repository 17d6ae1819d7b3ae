/*
 * Tree view model for a two-edge angle markup. It adds a toggle for showing the intersection
 * point's coordinates, together with the matching hide/show menu header. The flag lives on the
 * TwoEdgeAngleModel, which is cast from MarkupModel on each access. Changing the flag redraws the
 * model's views and then notifies the flag, the header and the name, so menu text and tree label
 * follow the new state.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class TwoEdgeAngleItemViewModel : AngleItemViewModel
    {
        /// <summary>
        /// Throws InvalidCastException if the model is not a TwoEdgeAngleModel. The constructor
        /// accepts any AngleModel, so this is only checked on first use.
        /// </summary>
        private TwoEdgeAngleModel TwoEdgeAngleModel => (TwoEdgeAngleModel)MarkupModel;

        public bool ShowIntersectionPointCoordinates
        {
            get => TwoEdgeAngleModel.ShowIntersectionPointCoordinates;
            set
            {
                if (TwoEdgeAngleModel.ShowIntersectionPointCoordinates != value)
                {
                    // Assigned directly to the model, not recorded as a transaction.
                    TwoEdgeAngleModel.ShowIntersectionPointCoordinates = value;
                    TwoEdgeAngleModel.UpdateViews();
                    NotifyOfPropertyChange(() => ShowIntersectionPointCoordinates);
                    // The header text depends on the flag, so it must be re-notified along with
                    // it.
                    NotifyOfPropertyChange(() => ShowIntersectionPointCoordinatesHeader);
                    NotifyOfNameChange();
                }
            }
        }

        public string ShowIntersectionPointCoordinatesHeader
        {
            get
            {
                var headerName = ShowIntersectionPointCoordinates ? Application.Current.TryFindResource(@"IntersectionPointCoordinates") : Application.Current.TryFindResource(@"IntersectionPointCoordinates");
                // true gives the Hide prefix and false gives Show.
                var prefix = ShowIntersectionPointCoordinates ? HidePrefix : ShowPrefix;
                return string.Format(Application.Current.TryFindResource(@"HideShowItemString").ToString(), prefix, headerName);
            }
        }

        public void ToggleIsIntersectionPointVisible()
        {
            // Goes through the setter, so the redraw and every notification run on each toggle.
            ShowIntersectionPointCoordinates = !ShowIntersectionPointCoordinates;
        }

        public TwoEdgeAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angle, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, angle, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
