/*
 * View-model for a surface-point-to-surface-point distance markup. It inherits everything from
 * DistanceItemViewModel except the hide/show menu label, and forwards its typed model to the base
 * constructor.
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
    public class SurfacePointToSurfacePointItemViewModel : DistanceItemViewModel
    {
        /// <summary>
        /// Looks up the HideShowItemString format on every read. If that resource is missing,
        /// ToString throws; a missing SurfacePointToSurfacePoint name only formats as empty.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToSurfacePoint"));

        public SurfacePointToSurfacePointItemViewModel(IEventAggregator events, IWindowManager windowManager, SurfacePointToSurfacePointModel surfacePointToSurfacePointModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, surfacePointToSurfacePointModel, markupGroupItemViewModel)
        {

        }
    }
}
