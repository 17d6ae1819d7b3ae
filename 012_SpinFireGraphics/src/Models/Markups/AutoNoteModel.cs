/*
 * Finds the point on an assembly item's shells that lies nearest a given anchor.
 * GetClosestPointOnShell searches the item's subsegments for shells and measures each one with
 * DistanceToAnchorPoint, using the item's net modelling matrix. It keeps the closest result. The
 * distance helper wraps the anchor as a one-point BRep and runs a minimum-distance search against
 * the shell's transformed points and face list.
 */
using System;

using HPS;

using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class AutoNoteModel : SurfacePartSelectionModel
    {

        private static Point3D? GetClosestPointOnShell( AssemblyItemModel shellSegmentAssemblyItemModel, in Point3D anchorPoint )
        {
            // The comparison is strict and starts at MaxValue, so a shell reported at MaxValue is
            // never chosen. The result stays null when there are no shells or no shell yields a
            // distance.
            double closestPointDistance = double.MaxValue;
            Point3D? closestPoint = null;

            shellSegmentAssemblyItemModel.SegmentKey.Find( Search.Type.Shell, Search.Space.Subsegments, out SearchResults shellSearch );

            SearchResultsIterator shellIterator = shellSearch.GetIterator();

            while( shellIterator.IsValid() )
            {
                ShellKey shell = new ShellKey( shellIterator.GetItem() );

                double distance = DistanceToAnchorPoint( anchorPoint, shell, shellSegmentAssemblyItemModel.NetModellingMatrix, out Point3D shellPoint );

                if( distance < closestPointDistance )
                {
                    closestPointDistance = distance;

                    closestPoint = shellPoint;
                }

                shellIterator.Next();
            }

            // The iterator is disposed only after the loop has visited every result.
            shellIterator.Dispose();

            return closestPoint;
        }

        /// <summary>
        /// Distance from the anchor to the nearest point of the shell, whose points are taken into
        /// world space by the matrix; double.MaxValue when the shell has no face.
        /// </summary>
        private static double DistanceToAnchorPoint( in Point3D anchorPoint, ShellKey shell, MatrixKit netModellingMatrix, out Point3D shellPoint )
        {
            shell.ShowPoints( out Point[] points );
            shell.ShowFacelist( out int[] faceList );
            // Wrapping the anchor as a BRep lets one minimum-distance routine compare it with the
            // shell. CancellationToken.None means the search cannot be cancelled from here.
            var anchor = new BRepData( new[] { anchorPoint }, new[] { 3, 0, 0, 0 } );
            bool found = Math3DUtilities.MinimumDistanceBetweenBreps( anchor, new BRepData( netModellingMatrix.Transform( points ).ToPoint3Ds(), faceList ),
                out double distance, out _, out shellPoint, System.Threading.CancellationToken.None );
            return found ? distance : double.MaxValue;
        }

        /// <summary>
        /// Built as an Anchor3DNote markup with a newly created DistanceData.
        /// </summary>
        public AutoNoteModel( Graphics3DModel graphics3DModel ) :
            base( MarkupModel.MarkupType.Anchor3DNote, graphics3DModel, new SpinFire.IO.Data.Markups.Linear.DistanceData() ) {}
    }
}
