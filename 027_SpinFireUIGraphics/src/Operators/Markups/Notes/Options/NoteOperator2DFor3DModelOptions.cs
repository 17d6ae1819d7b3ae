/*
 * Coordinate-entry options for notes on a 3D canvas over a 2D model, using the typed X and Y
 * directly with Z set to 0, and no unit conversion or coordinate-system transform.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes.Options
{
    public class NoteOperator2DFor3DModelOptions : NoteOperatorOptions<Interactive3DCanvas, Interactive3DView>
    {
        public NoteOperator2DFor3DModelOptions(NoteOperator<Interactive3DCanvas, Interactive3DView> noteOperator)
            : base(noteOperator)
        {
        }

        public override void CreateMarkup()
        {
            // A request made while a drawing is active is dropped, and the flag is raised before
            // the markup is added.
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
