/*
 * Note-coordinate options for 3D canvases that override nothing, so typed values go through the
 * base's unit conversion and coordinate-system transform.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes.Options
{
    public class NoteOperator3DOptions : NoteOperatorOptions<Interactive3DCanvas, Interactive3DView>
    {
        public NoteOperator3DOptions(NoteOperator<Interactive3DCanvas, Interactive3DView> noteOperator)
            : base(noteOperator)
        {
        }
    }
}
