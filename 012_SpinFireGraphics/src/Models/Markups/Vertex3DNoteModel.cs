/*
 * Models a 3D note attached to a vertex. Create stores the anchor and insert points in a new data
 * object, passes it to the constructor and calls Initialize before returning the model.
 */
using System.Windows;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public class Vertex3DNoteModel : Anchor3DNoteModel
    {
        #region Create Methods
        public static Vertex3DNoteModel Create(GraphicsModel graphicsModel, in Point3D insertPoint,
            in Point3D anchorPoint)
        {
            var vertex3DNoteData = new Vertex3DNoteData
            {
                AnchorPoint = anchorPoint,
                InsertPoint = insertPoint
            };

            var vertex3DNoteModel = new Vertex3DNoteModel(graphicsModel, vertex3DNoteData);
            vertex3DNoteModel.Initialize();
            return vertex3DNoteModel;
        }
        #endregion

        public Vertex3DNoteModel(GraphicsModel graphicsModel,
            Vertex3DNoteData vertex3DNoteData) : base(MarkupModel.MarkupType.Vertex3DNote, graphicsModel, vertex3DNoteData) { }
    }
}
