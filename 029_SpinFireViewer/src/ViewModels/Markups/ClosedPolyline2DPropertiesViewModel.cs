/*
 * Changes a closed polyline's fill colour through the shared colour picker. On open the picker is
 * loaded with the model's brush colour. On close the colour is written back only if the dialog was
 * confirmed and the colour differs; after that the browser selection is cleared and the canvas
 * redrawn.
 */
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ClosedPolyline2DPropertiesViewModel : BaseLine2DPropertiesViewModel
    {
        private readonly IClosedPolyline2DModel closedPolyline2DModel;

        public void OnFillColorPickerOpened()
        {
            // The picker is static and shared, so it has to be reloaded here with this model's
            // colour.
            ColorPickerDataContext.SelectedColor = closedPolyline2DModel.BrushColor;
        }

        public void OnFillColorPickerClosed()
        {
            if (ColorPickerDataContext.IsDialogResultOK && closedPolyline2DModel.BrushColor != ColorPickerDataContext.SelectedColor)
            {
                closedPolyline2DModel.BrushColor = ColorPickerDataContext.SelectedColor;
                _markupGroupItemViewModel.BrowserMarkupsViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public ClosedPolyline2DPropertiesViewModel(IClosedPolyline2DModel closedPolyline2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(markupGroupItemViewModel)
        {
            this.closedPolyline2DModel = closedPolyline2DModel;
        }
    }
}
