/*
 * Builds, for one assembly item and one view, a graph of dependent observable caches. Tessellation
 * and the local modelling matrix feed a net modelling matrix chained from the parent's, children's
 * matrices and geometry feed local geometry, and these feed global geometry and a bounding box.
 * For each coordinate system a projected bounding box is derived, either from the net matrix or
 * from the children's projected boxes. Parent and child caches are reached through Cache.ByView
 * with the same view index.
 */
namespace SpinFire.Graphics.Caches
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using SpinFire.Graphics.Collections.Generic;
	using SpinFire.Graphics.Models;
	using SpinFire.Graphics.Models.Assembly;
	using SpinFire.Graphics.Models.Markups;
	using SpinFire.Graphics.Utilities;
	using SpinFire.LinearAlgebra.Primitives;
	using SpinFire.Visualize.Utilities;
	using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

	public partial class AssemblyItemModelCache
	{
		/// <summary>
		/// Bitmask tested with &amp; against an item's Type; a nonzero result means the item reuses
		/// its parent's net modelling matrix cache instead of deriving its own.
		/// </summary>
		private const int InheritsParentMatrixTypes = 32876;

		/// <summary>
		/// Gets all model combinations of a specific view.
		/// </summary>
		/// <param name="assemblyItemModel">The item model.</param>
		/// <param name="childrenCache">The children cache.</param>
		/// <param name="viewIndex">A view index stored in an <see cref="Int32"/>.</param>
		public struct CachesByView
		{
			public CachesByView(
				AssemblyItemModel assemblyItemModel,
				ObservableCache<IList<AssemblyItemModel>> childrenCache,
				int viewIndex) : this()
			{
				var item = assemblyItemModel;
				int view = viewIndex;
				// Tessellation and LocalModellingMatrix are created first because the net matrix
				// and local geometry below depend on them.
				this.Tessellation = new ObservableCache(default(IEnumerable<ObservableCache>));
				this.LocalModellingMatrix = new ObservableCache(default(IEnumerable<ObservableCache>));
				// A root item has no parent matrix to chain from, so its net matrix is a fixed
				// identity.
				if (item.Parent == null)
				{
					this.NetModellingMatrix = new MutableCache<Matrix4x4D>(Matrix4x4D.Identity);
				}
				else
				{
					var parentCachesByView = item.Parent.Cache.ByView(view);
					var parentNetModellingMatrix = parentCachesByView.NetModellingMatrix;
					// Matching types share the parent's cache instance itself; all others get a
					// cache recomputed from GetNetModellingMatrixKit when their own local matrix
					// or the parent's net matrix changes.
					this.NetModellingMatrix = ((InheritsParentMatrixTypes & (int)item.Type) != 0) ?
						parentNetModellingMatrix :
						new ObservableCache<Matrix4x4D>(new ObservableCache[] { this.LocalModellingMatrix, parentNetModellingMatrix }, () => MatrixConversions.ToMatrix4x4D(item.GetNetModellingMatrixKit(view)));
				}

				// Copied to a local because lambdas in a struct constructor cannot capture this.
				var tessellation = this.Tessellation;
				// When every child inherits its parent's matrix, which includes an empty child
				// list, only the tessellation is tracked. Otherwise each child's local matrix and
				// local geometry are tracked as well. A null childrenCache leaves LocalGeometry
				// null.
				this.LocalGeometry = childrenCache?.SelectCaches(
					children =>
						children.All(child => (InheritsParentMatrixTypes & (int)child.Type) != 0) ?
							new[] { tessellation } :
							children.SelectMany(
								child =>
								{
									var childCachesByView = child.Cache.ByView(view);
									return new[] { childCachesByView.LocalModellingMatrix, childCachesByView.LocalGeometry };
								}).Concat(new[] { tessellation }));

				this.GlobalGeometry = new ObservableCache(new ObservableCache[] { this.LocalGeometry, this.NetModellingMatrix });
				this.BoundingBoxCache = new ObservableCache<BoundingBox>(
					this.GlobalGeometry,
					() =>
					{
						// Falls back to the item itself when it has no branch model or no
						// bounding-box items are found among the branch children.
						IList<AssemblyItemModel> boundingBoxItems = new[] { item };
						if (item.AssemblyBranchItemModel != null)
						{
							var childItems = BoundingBoxModel.GetAllBoundingBoxItems(item.AssemblyBranchItemModel.Children).ToArray();
							if (childItems.Length != 0)
							{
								boundingBoxItems = childItems;
							}
						}

						BoundingBoxUtilities.TryGetItemsBoundingBox(item.Graphics3DModel.Graphics3DViews[view], boundingBoxItems, out BoundingBox boundingBox);
						return boundingBox;
					});
				// One CachesByViewAndCoordinateSystem per coordinate system, keyed by the
				// coordinate system model.
				this.CachesByCoordinateSystem = item.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.CoordinateSystemsCache.ToDictionary(
					coordinateSystem => coordinateSystem,
					coordinateSystem => new CachesByViewAndCoordinateSystem(item, childrenCache, view, coordinateSystem));
			}

			internal readonly ObservableCache<BoundingBox> BoundingBoxCache { get; }

			public readonly ObservableCache LocalModellingMatrix { get; }

			public readonly ObservableCache<Matrix4x4D> NetModellingMatrix { get; }

			public readonly ObservableCache LocalGeometry { get; }

			public readonly ObservableCache Tessellation { get; }

			public readonly ObservableCache GlobalGeometry { get; }

			public readonly ObservableCache<Dictionary<CoordinateSystemModel, CachesByViewAndCoordinateSystem>> CachesByCoordinateSystem { get; }
		}

		/// <summary>
		/// Gets all model combinations of a specific view and coordinate system.
		/// </summary>
		/// <param name="item">The item model.</param>
		/// <param name="childrenCache">The children cache.</param>
		/// <param name="viewIndex">A view index stored in an <see cref="Int32"/>.</param>
		/// <param name="coordinateSystem">The coordinate system.</param>
		public struct CachesByViewAndCoordinateSystem
		{
			public CachesByViewAndCoordinateSystem(
				AssemblyItemModel item,
				ObservableCache<IList<AssemblyItemModel>> childrenCache,
				int viewIndex,
				CoordinateSystemModel coordinateSystem)
			{
				var cachesByView = item.Cache.ByView(viewIndex);
				var netModellingMatrix = cachesByView.NetModellingMatrix;
				// Non-geometry items combine their children's projected boxes for the same view
				// and coordinate system.
				if (!item.IsGeometryItem(false))
				{
					this.ProjectedBoundingBoxCache = AssemblyItemModelCache.SelectChildBoundingBoxes(
						viewIndex,
						childrenCache,
						coordinateSystem,
						caches => caches.ProjectedBoundingBoxCache);
					// Returning here leaves the geometry path below unused for this item.
					return;
				}

				// Recomputed from the current net matrix whenever that matrix, the coordinate
				// system or the item's global geometry changes.
				this.ProjectedBoundingBoxCache = netModellingMatrix.Select(
					new ObservableCache(new ObservableCache[] { coordinateSystem.Cache, cachesByView.GlobalGeometry }),
					modellingMatrix =>
					{
						BoundingBoxUtilities.TryGetItemBoundingBox(item, viewIndex, in modellingMatrix, coordinateSystem, out BoundingBox result);
						return result;
					});
			}

			internal readonly ObservableCache<BoundingBox> ProjectedBoundingBoxCache { get; }
		}
	}
}
