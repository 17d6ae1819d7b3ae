/*
 * Keeps the lazily built, per-graphics-view derived caches of one assembly item, along with a
 * mutable cache of its child items. `ByView` creates each view's `CachesByView` on first request.
 * The static constructor wires two global events into invalidations inside
 * `ObservableCache.Transaction`. Tessellation changes mark the tessellation of every related item
 * stale. Invisible-style changes mark one view's local modelling matrix stale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.EventArguments;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics.Caches
{
    public partial class AssemblyItemModelCache
    {
        readonly AssemblyItemModel assemblyItemModel;
        /// <summary>
        /// One slot per graphics view, indexed by view index. A slot stays null until `ByView`
        /// fills it.
        /// </summary>
        readonly CachesByView?[] cachesByView;
        /// <summary>
        /// Starts as a snapshot of the branch's children, or an empty list for an item with no
        /// branch.
        /// </summary>
        readonly MutableCache<IList<AssemblyItemModel>> children;
        public MutableCache<IList<AssemblyItemModel>> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Maps each child in the list to its per-view cache for the given coordinate system and
        /// reduces them with `selector`. It then merges the results into a single observable cache.
        /// A null input cache gives null.
        /// </summary>
        static ObservableCache<ReTessellateModel> CombineCaches(int viewIndex, ObservableCache<IList<AssemblyItemModel>> cache, CoordinateSystemModel coordinateSystem, System.Func<CachesByViewAndCoordinateSystem, ObservableCache<ReTessellateModel>> selector)
        {
            return cache?.SelectCaches(list => list.Select(item => item.Cache.ByView(viewIndex).CachesByCoordinateSystem))
                .SelectCaches(list => list.Select(dictionary => selector(dictionary[coordinateSystem])))
                .Select(list =>
                    {
                        ObservableCache.Combine(list, out var combinedCache);
                        return combinedCache;
                    });
        }

        /// <summary>
        /// `viewIndex` must lie in 0 to `MaxNumberOfGraphicsViews - 1`. The first call for a view
        /// builds and stores its caches.
        /// </summary>
        public CachesByView ByView(int viewIndex)
        {
            if ( !cachesByView[ viewIndex ].HasValue )
            {
                cachesByView[ viewIndex ] = new CachesByView ( assemblyItemModel, Children, viewIndex );
            }
            return cachesByView[ viewIndex ].Value;
        }

        static AssemblyItemModelCache()
        {
            ReTessellateModel.TessellationChange.Subscribe(tessellatedModels => ObservableCache.Transaction(() =>
            {
                // Collects the changed models' ancestor and descendant items, without duplicates,
                // so each affected item is invalidated once.
                foreach (AssemblyItemModel item in tessellatedModels.SelectMany(m => m.GetAllAncestorItems().Concat(m.GetAllAssemblyItems())).Distinct())
	    {
                    foreach ( CachesByView? cache in item.Cache.cachesByView )
                    {
                        // Only views whose caches were already built are touched; no new per-view
                        // cache is created here.
                        cache?.Tessellation.Invalidate();
                    }
                }
            }));

            Models.Views.AssemblyItemStates.SegmentStateStyle.StyleChanged.Event += ( sender, args ) => ObservableCache.Transaction(() =>
            {
                foreach (StyleChangedEventArgs argument in args.Items)
                {
                    if (argument.StyleKey.StyleType == Models.Views.AssemblyItemStates.SegmentStateStyle.StyleType.Invisible)
                    {
                        int viewIndex = argument.SegmentStateStyle.ViewIndex;
                        var assemblyItemModel = argument.SegmentStateStyle.AssemblyItemModel;
                        // Unlike the tessellation handler, this goes through `ByView`, so it
                        // builds the view's caches if they don't exist yet.
                        assemblyItemModel.Cache.ByView(viewIndex).LocalModellingMatrix.Invalidate();
                    }
                }
            });
        }

        public AssemblyItemModelCache(AssemblyItemModel item)
        {
            assemblyItemModel = item;
            cachesByView = new CachesByView?[item.Graphics3DModel.MaxNumberOfGraphicsViews];
            children = item.AssemblyBranchItemModel == null
                ? new MutableCache<IList<AssemblyItemModel>>(new List<AssemblyItemModel>())
                : new MutableCache<IList<AssemblyItemModel>>(item.AssemblyBranchItemModel.Children.ToList());
        }
    }
}
