using System.Collections.Generic;
using NetModellingMatrixCache = SpinFire.Graphics.Collections.Generic.ObservableCache<SpinFire.LinearAlgebra.Primitives.Matrix4x4D>;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Models.Markups;
using CoordinateSystemModelCache = SpinFire.Graphics.Collections.Generic.ObservableCache<System.Collections.Generic.Dictionary<SpinFire.Graphics.Models.Markups.CoordinateSystemModel, SpinFire.Graphics.Caches.AssemblyItemModelCache.CachesByViewAndCoordinateSystem>>;
using SpinFire.Graphics.Models.Assembly;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Caches
{
    public partial class AssemblyItemModelCache
    {
        /// <summary>
        /// Caches for one item in one view, obtained through ByView with a view index.
        /// </summary>
        public struct CachesByView
        {
            public ObservableCache LocalModellingMatrix { get; }

            public NetModellingMatrixCache NetModellingMatrix { get; }

            public ObservableCache LocalGeometry { get; }

            public ObservableCache Tessellation { get; }

            public ObservableCache GlobalGeometry { get; }
            
            public CoordinateSystemModelCache CachesByCoordinateSystem { get; }
        }

        /// <summary>
        /// Bounding-box cache for one item, view and coordinate system.
        /// </summary>
        public struct CachesByViewAndCoordinateSystem
        {
            public CachesByViewAndCoordinateSystem(AssemblyItemModel item,
                ObservableCache<IList<AssemblyItemModel>> childrenCache, int viewIndex, CoordinateSystemModel coordinateSystem)
            {
                var viewCache = item.Cache.ByView(viewIndex);
                NetModellingMatrixCache matrixCache = viewCache.NetModellingMatrix;

                // Geometry items measure their own geometry; other items combine the boxes of
                // their children.
                if (item.IsGeometryItem(false))
                {
                    // The box is recomputed from the net modelling matrix and also depends on the
                    // coordinate system cache and the global geometry, so a change in any of them
                    // affects it.
                    BoundingBox = matrixCache.Select(
                        new ObservableCache(new ObservableCache[] { coordinateSystem.Cache, viewCache.GlobalGeometry }),
                        (Matrix4x4D x) =>
                        {
                            BoundingBoxUtilities.n(item, viewIndex, in x, coordinateSystem, out h box);
                            return box;
                        });
                }
                else
                    BoundingBox = AssemblyItemModelCache.a(viewIndex, childrenCache, coordinateSystem,
                        (CachesByViewAndCoordinateSystem cache) => cache.BoundingBox);
            }

            internal ObservableCache<h> BoundingBox { get; }
        }
    }
}
