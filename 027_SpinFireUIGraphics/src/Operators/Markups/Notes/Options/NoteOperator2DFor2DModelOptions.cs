/*
 * Coordinate-entry options for notes on a 2D canvas over a 2D model, taking the typed X and Y at
 * face value with Z fixed at 0, and applying no unit conversion or coordinate-system transform.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes.Options
{
    public class NoteOperator2DFor2DModelOptions : NoteOperatorOptions<Interactive2DCanvas, Interactive2DView>
    {
        public NoteOperator2DFor2DModelOptions(NoteOperator<Interactive2DCanvas, Interactive2DView> noteOperator)
            : base(noteOperator)
        {
        }

        public override void CreateMarkup()
        {
            // Ignores a request that arrives while a drawing is already active; the flag is set
            // before the markup is added.
            if (NoteOperator.IsMarkupDrawingActive)
            {
                return;
            }

            NoteOperator.IsMarkupDrawingActive = true;
            var inputPoint = new Point(XCoordinate, YCoordinate, 0);
            NoteOperator.AddCoordinateDefinedMarkup(inputPoint);
        }
    }
}
