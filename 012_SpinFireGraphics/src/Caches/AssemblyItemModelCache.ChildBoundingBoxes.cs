/*
 * Builds an observable bounding box for one assembly item from the caches of its children. The
 * children list cache is first mapped to each child's per-view caches keyed by coordinate system.
 * The caller's selector then picks one bounding-box cache per child, and the picked boxes are
 * folded into one.
 */
using System.Collections.Generic;
using NetModellingMatrixCache = SpinFire.Graphics.Collections.Generic.ObservableCache<SpinFire.LinearAlgebra.Primitives.Matrix4x4D>;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Models.Markups;
using CoordinateSystemModelCache = SpinFire.Graphics.Collections.Generic.ObservableCache<System.Collections.Generic.Dictionary<SpinFire.Graphics.Models.Markups.CoordinateSystemModel, SpinFire.Graphics.Caches.AssemblyItemModelCache.CachesByViewAndCoordinateSystem>>;
using SpinFire.Graphics.Models.Assembly;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Utilities;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics.Caches
{
    public partial class AssemblyItemModelCache
    {
        /// <summary>
        /// Merges the boxes that selector picks from every child for one view and coordinate
        /// system; children without a box are skipped, and no box at all gives null.
        /// </summary>
        static ObservableCache<BoundingBox> SelectChildBoundingBoxes(int viewIndex, ObservableCache<IList<AssemblyItemModel>> childrenCache, CoordinateSystemModel coordinateSystem, System.Func<CachesByViewAndCoordinateSystem, ObservableCache<BoundingBox>> selector)
        {
            // The fold is seeded with null, so an empty list yields null rather than throwing. The
            // first non-null box is then taken as is, and each later box is merged in; boxes A, B,
            // C give A.Merge(B).Merge(C).
            return childrenCache.SelectCaches(list => list.Select(item => item.Cache.ByView(viewIndex).CachesByCoordinateSystem))
                .SelectCaches(list => list.Select(dictionary => selector(dictionary[coordinateSystem])))
                .Select(boxes => boxes.Where(box => box != null).Aggregate((BoundingBox)null, (merged, box) => merged?.Merge(box) ?? box));
        }
    }
}
