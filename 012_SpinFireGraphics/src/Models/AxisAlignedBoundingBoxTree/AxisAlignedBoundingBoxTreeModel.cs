/*
 * Collects the cuboids for an assembly branch and roots a box tree on them for ray picking; the
 * tree splits its nodes during later queries. The constructor gathers surfaces in one of two ways:
 * from the branch itself, falling back to on-demand shells under its first solid child, or by
 * selecting everything inside the branch's bounding volume. It wraps each surface with its key
 * path and bounds. FindIntersection casts the ray through the tree and, on a miss, casts again in
 * the opposite direction; the ref direction tells the caller which way produced the hit. Reset
 * releases the cuboids through the root node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree
{
	public class AxisAlignedBoundingBoxTreeModel<TSurface> where TSurface : ISurface
	{
		private readonly Graphics3DView m_graphics3DView;
		private readonly AxisAlignedBoundingBoxItemModel<TSurface> m_aabbItemModel;

		//Might need to swap rayDirection after finding intersection
		public void FindIntersection(
            TSurface selectedSurfaceItemModel,
            ulong? excludedFaceIndex,
            Point rayOrigin,
            ref Vector rayDirection,
            ref double? closestDistance,
            ref TSurface closestSurfaceItemModel,
            double epsilon = 0.000000001f)
		{
			// closestDistance is not cleared first, so if the caller passes in a value other than
			// null, the reverse pass is skipped.
			m_aabbItemModel.FindIntersection(
                selectedSurfaceItemModel,
                excludedFaceIndex,
                rayOrigin,
                rayDirection,
                ref closestDistance,
                ref closestSurfaceItemModel,
                epsilon);

			if (closestDistance == null)
			{
				// For example, a miss along (0,0,1) retries along (0,0,-1); the reversed vector is
				// kept only if that pass hits, otherwise it is flipped back below.
				rayDirection = rayDirection * -1;
				// This pass uses the default epsilon rather than the one passed in.
				m_aabbItemModel.FindIntersection(
                    selectedSurfaceItemModel,
                    excludedFaceIndex,
                    rayOrigin,
                    rayDirection,
                    ref closestDistance,
                    ref closestSurfaceItemModel);
				if (closestDistance == null)
				{
					rayDirection = rayDirection * -1;
				}
			}
		}

		/// <summary>
		/// Bounds come from the net bounding of the surface's key path; the sphere is discarded,
		/// and the cuboid is stored for Split.
		/// </summary>
		private SurfaceCuboid<TSurface> BuildSurfaceCuboid(
			TSurface surface)
		{
			var keyPath = surface.GetKeyPath(m_graphics3DView);
			keyPath.ShowNetBounding(out var boundingKit);
			boundingKit.ShowVolume(out var _, out var simpleCuboid);
			return new SurfaceCuboid<TSurface>(surface, keyPath, simpleCuboid, m_graphics3DView);
		}

		private Queue<SurfaceCuboid<TSurface>> BuildSurfaceCuboids(
			AssemblyBranchItemModel assemblyBranchItemModel,
			bool volumeSearch)
		{
			if (!volumeSearch)
			{
				// The Queue constructor enumerates the query at once, so every surface's bounds
				// are read here; Cast throws if an item is not a TSurface.
				var surfaceCuboidQueue = new Queue<SurfaceCuboid<TSurface>>(
                    assemblyBranchItemModel
                        .GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface, null)
                        .Cast<TSurface>().Select(BuildSurfaceCuboid));

				// A branch that has surfaces, or any branch when on-demand loading is off, returns
				// its list here even if the list is empty.
				if (surfaceCuboidQueue.Count != 0 ||
					!m_graphics3DView.Graphics3DModel.IsSurfacesOnDemandEnabled)
				{
					//Reached leaf node
					return surfaceCuboidQueue;
				}

				//Check for on-demand surfaces in the first solid child

				assemblyBranchItemModel = assemblyBranchItemModel.Children
					.FirstOrDefault(
						a => (a.Type & AssemblyItemModel.AssemblyItemType.Solid) != 0)?.AssemblyBranchItemModel;
				// Without a solid child the empty queue is returned.
				if (assemblyBranchItemModel == null)
				{
					return surfaceCuboidQueue;
				}
				var onDemandSurfaceItemModels = new List<OnDemandSurfaceItemModel>();

				// Searches the first key of the solid child's component and its subsegments for
				// shells; found is the number of matches.
				var found = new SegmentKey(assemblyBranchItemModel.Component.GetKeys()[0]).Find(
                    Search.Type.Shell,
                    Search.Space.Subsegments,
                    out var searchResults);
				if (found > 0L)
				{
					// The match count is used only as the list's starting capacity.
					var shellKeys = new List<ShellKey>((int)found);
					using (var iterator = searchResults.GetIterator())
					{
						while (iterator.IsValid())
						{
							shellKeys.Add(new ShellKey(iterator.GetItem()));
							iterator.Next();
						}
					}

					foreach (var shellKey in shellKeys)
					{
						// Each shell becomes an on-demand surface bound to the window key and the
						// solid child's branch.
						onDemandSurfaceItemModels.Add(new OnDemandSurfaceItemModel(
                            shellKey, null, m_graphics3DView.GraphicsModel.ViewControl.WindowKey, assemblyBranchItemModel));
					}

					surfaceCuboidQueue =
						new Queue<SurfaceCuboid<TSurface>>(onDemandSurfaceItemModels.Cast<TSurface>()
                            .Select(BuildSurfaceCuboid));
				}

				return surfaceCuboidQueue;
			}

			// Selection uses the style manager's general selection options and is scoped to the
			// segment of the currently selected view.
			var selectionOptionsKit = new SelectionOptionsKit(m_graphics3DView.Graphics3DModel.StyleManager.GeneralSelectionOptionsIncludeInvisible)
				.SetScope(assemblyBranchItemModel.Graphics3DModel.SelectedGraphics3DView.SegmentKey);
			assemblyBranchItemModel.GetKeyPath(m_graphics3DView)
				.ShowNetBounding(out var boundingKit);
			// Only the cuboid serves as the selection volume.
			boundingKit.ShowVolume(out var sphere, out var cuboid);

			m_graphics3DView.WindowKey.GetSelectionControl()
				.SelectByVolume(cuboid, selectionOptionsKit, out var selectionResults);
			var surfaceCuboids = new Queue<SurfaceCuboid<TSurface>>();
			using (var iterator = selectionResults.GetIterator())
			{
				while (iterator.IsValid())
				{
					var selectionItem = iterator.GetItem();
					// Items without a selected key are skipped, and results that do not resolve to
					// a SurfaceItemModel in surface mode are dropped.
					if (selectionItem.ShowSelectedItem(out var key))
					{
						selectionItem.ShowPath(out var keyPath);
						if (OperatorUtilities.GetAssemblyItem(
                                key,
                                null,
                                keyPath,
                                m_graphics3DView.Graphics3DModel,
                                SelectionModeOptionModel.SelectionMode.Surface,
                                false,
                                -1,
                                true)
                            is SurfaceItemModel surfaceItemModel)
						{
							// The cast through object compiles for any TSurface but throws at run
							// time when the surface is not one.
							surfaceCuboids.Enqueue(BuildSurfaceCuboid((TSurface)(object)surfaceItemModel));
						}
					}

					iterator.Next();
				}

				return surfaceCuboids;
			}
		}

		public void Reset()
		{
			m_aabbItemModel.Reset();
		}

		public AxisAlignedBoundingBoxTreeModel(
            Graphics3DView graphics3DView,
            AssemblyBranchItemModel assemblyBranchItemModel,
            bool volumeSearch)
		{
			m_graphics3DView = graphics3DView;
			// Every cuboid is built here, while nodes below the root are split only during later
			// ray queries.
			m_aabbItemModel = new AxisAlignedBoundingBoxItemModel<TSurface>(BuildSurfaceCuboids(assemblyBranchItemModel, volumeSearch));
		}
	}
}
