using System.Collections.Generic;

using HPS;

using SpinFire.Graphics.Models.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class AutoNoteModel
    {
        /// <summary>
        /// Makes one anchored note per item that has bounds. The anchor is the point of the item's
        /// shells nearest the centre of its box (the centre itself when it has no shell); the text
        /// sits outward from the centre of all the items' box, on the sphere around that box, so
        /// the notes spread around the items. The text is the item's name, or its place in the
        /// list counted from 1.
        /// </summary>
        public void CreateAutoNotesGraphicsModel( List<AssemblyItemModel> assemblyItemModels, bool useNames )
        {
            Point[] allBox = AssemblyItemModel.CalculateAxisAlignedBoundingBox( _graphics3DModel, assemblyItemModels, out bool isValid );
            if( !isValid )
                return;

            Point3D allMin = allBox[0].ToPoint3D(), allMax = allBox[1].ToPoint3D();
            Point3D allCenter = Point3D.Midpoint( allMin, allMax );
            double radius = allMin.DistanceTo( allMax ) / 2;

            for( int i = 0; i < assemblyItemModels.Count; i++ )
            {
                AssemblyItemModel item = assemblyItemModels[i];
                Point[] box = item.GetAxisAlignedBoundingBox( out bool itemIsValid, _graphics3DModel.SelectedGraphics3DView );
                if( !itemIsValid )
                    continue;

                Point3D center = Point3D.Midpoint( box[0].ToPoint3D(), box[1].ToPoint3D() );
                Point3D anchor = GetClosestPointOnShell( item, center ) ?? center;
                Vector3D direction = center - allCenter;
                direction = direction.IsZero ? Vector3D.UnitZ : direction.Normalize();

                _graphics3DModel.CreateAutoNoteMarkup( new[] { anchor, allCenter + direction * radius }, useNames ? item.Name : ( i + 1 ).ToString() );
            }
        }
    }
}
