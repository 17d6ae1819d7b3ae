/*
 * Coordinate-entry options for 2D-canvas notes that convert all three typed values from the active
 * unit to the default unit but skip the base's coordinate-system transform. Unlike the 2D-model
 * variants, the typed Z is kept instead of being forced to 0.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes.Options
{
    public class NoteOperator2DOptions : NoteOperatorOptions<Interactive2DCanvas, Interactive2DView>
    {
        public NoteOperator2DOptions(NoteOperator<Interactive2DCanvas, Interactive2DView> noteOperator)
            : base(noteOperator)
        {
        }

        public override void CreateMarkup()
        {
            // Returns early while a drawing is active, so repeated requests do not stack markups.
            if (NoteOperator.IsMarkupDrawingActive)
            {
                return;
            }

            NoteOperator.IsMarkupDrawingActive = true;
            // Each axis is converted separately and narrowed to float, which is the type of the
            // point's components.
            Point inputPoint = new Point((float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(XCoordinate),
                                         (float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(YCoordinate),
                                         (float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(ZCoordinate));
            NoteOperator.AddCoordinateDefinedMarkup(inputPoint);
        }
    }
}
