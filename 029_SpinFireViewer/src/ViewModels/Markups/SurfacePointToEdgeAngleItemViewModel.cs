/*
 * View-model for a surface-point-to-edge angle markup. Unlike the other angle items, its
 * constructor requires a SurfacePointToEdgeAngleModel rather than a general AngleModel.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SurfacePointToEdgeAngleItemViewModel : AngleItemViewModel
    {
        /// <summary>
        /// Formats HideShowItemString with a hide or show prefix chosen by IsChecked, plus the
        /// SurfacePointToEdgeAngle resource text.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToEdgeAngle"));

        public SurfacePointToEdgeAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, SurfacePointToEdgeAngleModel surfacePointToEdgeAngleModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, surfacePointToEdgeAngleModel, markupGroupItemViewModel)
        {

        }
    }
}
