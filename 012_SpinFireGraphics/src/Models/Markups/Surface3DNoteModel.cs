/*
 * Three-dimensional note tied to a picked surface point: Create stores that point as the anchor
 * and the insert point as the note position, builds the model with the Surface3DNote type, and
 * runs Initialize before returning it.
 */
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class Surface3DNoteModel : Anchor3DNoteModel
    {
        public static Surface3DNoteModel Create(Graphics3DModel graphics3DModel, in Point3D selectedPoint,
            in Point3D insertPoint)
        {
            var surface3DNoteData = new Surface3DNoteData
            {
                AnchorPoint = selectedPoint,
                InsertPoint = insertPoint,
            };
            
            var noteModel3D = new Surface3DNoteModel(graphics3DModel, surface3DNoteData);
            noteModel3D.Initialize();
            return noteModel3D;
        }

        public Surface3DNoteModel(Graphics3DModel graphics3DModel, Surface3DNoteData surface3DNoteData) : base(MarkupType.Surface3DNote, graphics3DModel, surface3DNoteData)
        {
        }
    }
}
