/*
 * 3D note markup placed at an insert point. Create wraps the point in note data and initializes
 * the model. The constructor attaches the model to the graphics model's notes model in world
 * coordinates.
 */
using HPS ;

using SpinFire.Graphics.Models.Markups.Graphics ;
using SpinFire.IO.Data.Markups.Notes ;
using SpinFire.LinearAlgebra.Primitives ;
using SpinFire.Visualize.Utilities ;

namespace SpinFire.Graphics.Models.Markups
{
    public class Note3DModel : NoteModel
    {
        public static Note3DModel Create( GraphicsModel graphicsModel, in Point3D insertPoint )
        {
            Note3DData note3DData = new Note3DData
            {
                InsertPoint = insertPoint
            };

            Note3DModel note3DModel = new Note3DModel( graphicsModel, note3DData );

            note3DModel.Initialize();

            return note3DModel ;
        }

        public Note3DModel( GraphicsModel graphicsModel, Note3DData note3DData ) :
            base( MarkupType.Note3D, graphicsModel.MarkupsModel.NotesModel, note3DData, Coordinate.Space.World ){}
    }
}
