using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The minimum distance tool: the shortest distance between two sets of surfaces, built in the
    /// background behind a placeholder markup that becomes the distance markup.
    /// </summary>
    public class MinimumDistanceViewModel : AssemblyItemSelectionWindowViewModel
    {
        private CancellationTokenSource _cancellationTokenSource;

        public SurfaceSelectionBoxViewModel SelectionGroup1 { get; }

        public SurfaceSelectionBoxViewModel SelectionGroup2 { get; }

        /// <summary>Both sets need at least one surface.</summary>
        public bool CanMeasure => SelectionGroup1.SelectedItems.Any() && SelectionGroup2.SelectedItems.Any();

        public static void OpenMinimumDistanceSystemDialog(IWindowManager windowManager, MinimumDistanceViewModel minimumDistanceViewModel)
        {
            minimumDistanceViewModel.DisplayName = Application.Current.TryFindResource("MinimumDistance")?.ToString();
            windowManager.ShowWindow(minimumDistanceViewModel);
        }

        public override void SelectionBoxUpdated() => NotifyOfPropertyChange(() => CanMeasure);

        public void Measure()
        {
            var graphics3DModel = _interactive3DCanvas.Graphics3DModel;
            var minimumDistanceModel = new MinimumDistanceModel(graphics3DModel, new MinimumDistanceData());
            minimumDistanceModel.CreateMinimumDistanceGraphicsModelTask(SelectionGroup1.SelectedItems.ToArray(),
                SelectionGroup2.SelectedItems.ToArray(), out _cancellationTokenSource);
        }

        public MinimumDistanceViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            SelectionGroup1 = new SurfaceSelectionBoxViewModel(this, events, interactive3DCanvas, "SelectSet1");
            SelectionGroup2 = new SurfaceSelectionBoxViewModel(this, events, interactive3DCanvas, "SelectSet2");
            SelectionGroup1.PairedSelectionGroup = SelectionGroup2;
            SelectionGroup2.PairedSelectionGroup = SelectionGroup1;
        }
    }
}
