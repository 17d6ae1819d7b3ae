/*
 * View-model for a surface-point-to-vertex angle markup. Its constructor takes a general
 * AngleModel and forwards it with the events, window manager and group to AngleItemViewModel.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra;
using SpinFire.Viewer.Managers;
using SpinFire.Viewer.Utilities;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SurfacePointToVertexAngleItemViewModel : AngleItemViewModel
    {
        /// <summary>
        /// The menu label is the localized format filled with the hide prefix unless IsChecked is
        /// false, then the SurfacePointToVertexAngle resource.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("SurfacePointToVertexAngle"));

        public SurfacePointToVertexAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angleModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, angleModel, markupGroupItemViewModel)
        {

        }
    }
}
