/*
 * View-model for a surface-point-to-edge distance markup. It derives from DistanceItemViewModel
 * and adds only a hide/show menu label built from localized application resources.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra;
using SpinFire.Viewer.Managers;
using SpinFire.Viewer.Utilities;

using System.Windows;

using UnitsNet.Units;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SurfacePointToEdgeItemViewModel : DistanceItemViewModel
    {
        /// <summary>
        /// IsChecked false yields the show prefix and any other value yields the hide prefix. The
        /// item name comes from the SurfacePointToEdge resource.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToEdge"));

        public SurfacePointToEdgeItemViewModel(IEventAggregator events, IWindowManager windowManager, SurfacePointToEdgeModel surfacePointToEdgeModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, surfacePointToEdgeModel, markupGroupItemViewModel)
        {

        }
    }
}
