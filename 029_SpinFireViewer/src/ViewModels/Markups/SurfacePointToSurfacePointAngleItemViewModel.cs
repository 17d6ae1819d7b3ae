/*
 * View-model for a surface-point-to-surface-point angle markup. It takes a general AngleModel and
 * changes only the localized hide/show menu label.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SurfacePointToSurfacePointAngleItemViewModel : AngleItemViewModel
    {
        /// <summary>
        /// The label uses the hide prefix unless IsChecked is false, naming the item with the
        /// SurfacePointToSurfacePointAngle resource.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToSurfacePointAngle"));

        public SurfacePointToSurfacePointAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angleModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, angleModel, markupGroupItemViewModel)
        {

        }
    }
}
