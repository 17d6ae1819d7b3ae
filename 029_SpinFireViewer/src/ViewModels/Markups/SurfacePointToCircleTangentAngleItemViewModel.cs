/*
 * View-model for a surface-point-to-circle-tangent angle markup. It accepts any AngleModel and
 * overrides only the hide/show menu label.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SurfacePointToCircleTangentAngleItemViewModel : AngleItemViewModel
    {
        /// <summary>
        /// Picks the hide prefix unless IsChecked is false, then names the item with the
        /// SurfacePointToCircleTangentAngle resource.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToCircleTangentAngle"));

        public SurfacePointToCircleTangentAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angleModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, angleModel, markupGroupItemViewModel)
        {

        }
    }
}
