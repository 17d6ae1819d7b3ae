/*
 * View-model for an arc-center coordinates markup item. It forwards its events, window manager,
 * model and owning group to LengthDimensionItemViewModel and changes only the hide/show menu
 * label.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra;
using System.Windows;


namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ArcCenterCoordinatesItemViewModel : LengthDimensionItemViewModel
    {
        /// <summary>
        /// Fills the localized HideShowItemString format with the hide prefix unless IsChecked is
        /// false, then the VertexCoordinate resource. A missing format resource makes ToString
        /// throw.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("VertexCoordinate"));

        public ArcCenterCoordinatesItemViewModel(IEventAggregator events, IWindowManager windowManager, ArcCenterCoordinatesModel arcCenterCoordinatesModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, arcCenterCoordinatesModel, markupGroupItemViewModel)
        {

        }
    }
}
