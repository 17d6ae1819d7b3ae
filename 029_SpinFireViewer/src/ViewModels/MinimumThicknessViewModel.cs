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
    /// The minimum thickness tool: the thinnest wall across one set of surfaces, where the normals
    /// at both ends face apart within the normals tolerance.
    /// </summary>
    public class MinimumThicknessViewModel : AssemblyItemSelectionWindowViewModel
    {
        private CancellationTokenSource _cancellationTokenSource;
        private double _normalsTolerance = 5;
        private double _modTolerance = 0.001;

        public SurfaceSelectionBoxViewModel SelectionGroup { get; }

        /// <summary>How far (degrees) the normals at the two ends of a thickness may be from opposite.</summary>
        public double NormalsTolerance
        {
            get => _normalsTolerance;
            set
            {
                _normalsTolerance = value;
                NotifyOfPropertyChange(() => NormalsTolerance);
            }
        }

        /// <summary>How much shorter a thickness must be to count as an improvement.</summary>
        public double ModTolerance
        {
            get => _modTolerance;
            set
            {
                _modTolerance = value;
                NotifyOfPropertyChange(() => ModTolerance);
            }
        }

        public bool CanMeasure => SelectionGroup.SelectedItems.Any();

        public static void OpenMinimumThicknessSystemDialog(IWindowManager windowManager, MinimumThicknessViewModel minimumThicknessViewModel)
        {
            minimumThicknessViewModel.DisplayName = Application.Current.TryFindResource("MinimumThickness")?.ToString();
            windowManager.ShowWindow(minimumThicknessViewModel);
        }

        public override void SelectionBoxUpdated() => NotifyOfPropertyChange(() => CanMeasure);

        public void Measure()
        {
            var minimumThicknessModel = new MinimumThicknessModel(_interactive3DCanvas.Graphics3DModel, new MinimumThicknessData());
            minimumThicknessModel.CreateMinimumThicknessGraphicsModelTask(SelectionGroup.SelectedItems.ToArray(),
                NormalsTolerance, ModTolerance, out _cancellationTokenSource);
        }

        public MinimumThicknessViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            SelectionGroup = new SurfaceSelectionBoxViewModel(this, events, interactive3DCanvas, "SelectSet");
        }
    }
}
