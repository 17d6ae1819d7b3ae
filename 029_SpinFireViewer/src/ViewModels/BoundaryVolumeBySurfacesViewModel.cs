using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.ViewModels.Markups;
using Point = HPS.Point;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The boundary volume tool: the volume the chosen surfaces enclose, built in the background
    /// behind a placeholder markup at the first surface.
    /// </summary>
    public class BoundaryVolumeBySurfacesViewModel : AssemblyItemSelectionWindowViewModel
    {
        private CancellationTokenSource _cancellationTokenSource;

        public SurfaceSelectionBoxViewModel SelectionGroup { get; }

        public bool CanMeasure => SelectionGroup.SelectedItems.Any();

        public static void OpenBoundaryVolumeBySurfacesSystemDialog(IWindowManager windowManager, BoundaryVolumeBySurfacesViewModel boundaryVolumeBySurfacesViewModel)
        {
            boundaryVolumeBySurfacesViewModel.DisplayName = Application.Current.TryFindResource("BoundaryVolumeBySurfaces")?.ToString();
            windowManager.ShowWindow(boundaryVolumeBySurfacesViewModel);
        }

        public override void SelectionBoxUpdated() => NotifyOfPropertyChange(() => CanMeasure);

        public void Measure()
        {
            var graphics3DModel = _interactive3DCanvas.Graphics3DModel;
            var surfaces = SelectionGroup.SelectedItems.ToList();

            // Starts from the empty box, so the first surface's bounds alone place the markup.
            var boundingBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            surfaces[0].GetBounds(ref boundingBox, graphics3DModel.SelectedGraphics3DView);

            graphics3DModel.CreatePlaceholderMarkup(boundingBox[0].ToPoint3D(),
                Point.Midpoint(boundingBox[0], boundingBox[1]).ToPoint3D(),
                cancellationToken => BoundaryVolumeBySurfacesModel.CreateMarkupFromSurfaces(surfaces, graphics3DModel),
                out _cancellationTokenSource);
        }

        public BoundaryVolumeBySurfacesViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            SelectionGroup = new SurfaceSelectionBoxViewModel(this, events, interactive3DCanvas, "SelectSurfaces");
        }
    }
}
