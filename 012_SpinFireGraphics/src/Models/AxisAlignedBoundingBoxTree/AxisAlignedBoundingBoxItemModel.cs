/*
 * Builds a bounding-box hierarchy over surface cuboids on demand and walks it to find the surface
 * a ray hits. The constructor takes a queue of cuboids and merges their boxes into one node box.
 * The first ray query that hits a node's box splits its queue into two child nodes at the box
 * midpoint along the longest axis, which empties the parent's queue. FindIntersection walks the
 * nodes with an explicit stack and skips any node whose box the ray misses. It tests the single
 * surface held by each leaf and updates the caller's closest distance and surface through ref
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree
{
	public class AxisAlignedBoundingBoxItemModel<TSurface> where TSurface : ISurface
	{
		/// <summary>
		/// Owned by this node; Split drains it into the children's queues, so once children exist
		/// only leaves still hold cuboids, and a leaf holds at most one.
		/// </summary>
		private readonly Queue<SurfaceCuboid<TSurface>> m_surfaceCuboids;

		/// <summary>
		/// The node's box, kept after the queue is drained so inner nodes can still cull rays.
		/// </summary>
		private SimpleCuboid m_simpleCuboid;

		/// <summary>
		/// Null on a leaf or before loading; otherwise it holds two children, because Split leaves
		/// both halves non-empty whenever there are two or more cuboids.
		/// </summary>
		private AxisAlignedBoundingBoxItemModel<TSurface>[] m_aabbItemModels;

		/// <summary>
		/// Set once this node has split, so LoadItemModels builds children at most once per node
		/// until Reset.
		/// </summary>
		private bool m_hasLoadedItemModels;

		/// <summary>
		/// Tests only the head of the queue, which on a leaf is its only cuboid; surfaces that are
		/// hidden or have a null visibility are skipped.
		/// </summary>
		private void FindIntersectionWithSelfSurface(
            TSurface selectedSurfaceItemModel,
            ulong? excludedFaceIndex,
            Point rayOrigin,
            Vector rayDirection,
            ref double? closestDistance,
            ref TSurface closestSurfaceItemModel,
            double epsilon = 0.000000001f)
		{
			if (m_surfaceCuboids.Count == 0)
			{
				return;
			}

			var surfaceCuboid = m_surfaceCuboids.Peek();
			if (surfaceCuboid == null)
			{
				return;
			}

			if (!surfaceCuboid.SurfaceItemModel.IsVisible.GetValueOrDefault())
			{
				return;
			}

			var surfaceKey = new ShellKey(surfaceCuboid.SurfaceItemModel.Key);
			// The excluded face index is passed only for the selected surface, so that one face is
			// left out there while every other surface is tested whole.
			var distance = Math3DUtilities.RayIntersectShell(
                rayOrigin,
                rayDirection,
                surfaceKey,
                surfaceCuboid.KeyPath,
                Equals(surfaceCuboid.SurfaceItemModel, selectedSurfaceItemModel)
					? excludedFaceIndex
					: null);
			if (distance == null)
			{
				return;
			}

			if (closestDistance == null)
			{
				closestDistance = distance;
				closestSurfaceItemModel = surfaceCuboid.SurfaceItemModel;
			}
			else if (closestDistance > epsilon && distance > epsilon && distance < closestDistance ||
					 closestDistance < epsilon && distance < epsilon && distance > closestDistance ||
					 closestDistance < epsilon && distance > epsilon)
			{
				// Replaces the result when both distances exceed epsilon and the new one is
				// nearer, when both are below epsilon and the new one is closer to zero, or when
				// the current one is below epsilon and the new one above; for example, a current
				// -2 is replaced by -1 or by 3, and a current 5 is replaced by 3 but not by 7.
				closestDistance = distance;
				closestSurfaceItemModel = surfaceCuboid.SurfaceItemModel;
			}
		}

		private void ExpandSimpleCuboid()
		{
			if (m_surfaceCuboids.Count == 0)
			{
				return;
			}

			// With an empty queue the box is left unset.
			m_simpleCuboid = m_surfaceCuboids.First().SimpleCuboid;
			foreach (var surfaceCuboid in m_surfaceCuboids.Skip(1))
			{
				m_simpleCuboid.Merge(surfaceCuboid.SimpleCuboid);
			}
		}

		private void Split(
            out Queue<SurfaceCuboid<TSurface>> firstHalf,
            out Queue<SurfaceCuboid<TSurface>> secondHalf)
		{
			var diagonal = m_simpleCuboid.Diagonal();
			Vector normal;
			// Chooses the axis with the largest extent, and ties go to the later axis: equal x and
			// y with a smaller z picks Y, and equal y and z picks Z.
			if (diagonal.x > diagonal.y)
			{
				normal = diagonal.x > diagonal.z
					? Vector.XAxis()
					: Vector.ZAxis();
			}
			else
			{
				normal = diagonal.y > diagonal.z
					? Vector.YAxis()
					: Vector.ZAxis();
			}

			firstHalf = new Queue<SurfaceCuboid<TSurface>>();
			secondHalf = new Queue<SurfaceCuboid<TSurface>>();
			var position = m_simpleCuboid.min + diagonal / 2.0f;
			while (m_surfaceCuboids.Count > 0)
			{
				var surfaceCuboid = m_surfaceCuboids.Dequeue();
				var difference = surfaceCuboid.Center - position;
				// Centres strictly beyond the midpoint on the chosen axis go to the first half and
				// the rest to the second; for a box from x 0 to 10 the midpoint is 5, so a centre
				// at x 7 goes first and one at x 5 goes second.
				if (normal.Dot(difference) > 0.0f)
				{
					firstHalf.Enqueue(surfaceCuboid);
				}
				else
				{
					secondHalf.Enqueue(surfaceCuboid);
				}
			}

			// When every centre falls on one side, one cuboid is moved across so both halves are
			// non-empty and each child is smaller than its parent, which keeps the splitting
			// finite.
			if (firstHalf.Count == 0 && secondHalf.Count > 1)
			{
				firstHalf.Enqueue(secondHalf.Dequeue());
			}

			if (secondHalf.Count == 0 && firstHalf.Count > 1)
			{
				secondHalf.Enqueue(firstHalf.Dequeue());
			}
		}

		//Build tree
		private void LoadItemModels()
		{
			// Zero or one cuboid makes this node a leaf; the flag stays false, so later queries
			// call this again and it returns at once.
			if (m_surfaceCuboids.Count <= 1)
			{
				return;
			}

			Split(out var firstHalf, out var secondHalf);

			var count = (firstHalf.Count > 0 ? 1 : 0) +
                        (secondHalf.Count > 0 ? 1 : 0);

			if (count > 0)
			{
				m_aabbItemModels = new AxisAlignedBoundingBoxItemModel<TSurface>[count];
				if (firstHalf.Count > 0)
				{
					m_aabbItemModels[0] = new AxisAlignedBoundingBoxItemModel<TSurface>(firstHalf);
				}

				if (secondHalf.Count > 0)
				{
					// With two halves the second goes to slot 1; count - 1 would put a lone half
					// in slot 0.
					m_aabbItemModels[count - 1] = new AxisAlignedBoundingBoxItemModel<TSurface>(secondHalf);
				}
			}

			m_hasLoadedItemModels = true;
		}

		public void FindIntersection(
            TSurface selectedSurfaceItemModel,
            ulong? excludedFaceIndex,
            Point rayOrigin,
            Vector rayDirection,
            ref double? closestDistance,
            ref TSurface closestSurfaceItemModel,
            double epsilon = 0.000000001f)
		{
			// Walks the tree without recursion, and children are built only when the walk first
			// reaches their parent.
			var stack = new Stack<AxisAlignedBoundingBoxItemModel<TSurface>>();
			stack.Push(this);
			while (stack.Count > 0)
			{
				var model = stack.Pop();
				// A missed box prunes the whole subtree beneath it, including children that were
				// never built.
				if (!model.m_simpleCuboid.Intersecting(rayOrigin, rayDirection))
				{
					continue;
				}

				if (!model.m_hasLoadedItemModels)
				{
					model.LoadItemModels();
				}

				if (model.m_aabbItemModels != null)
				{
					foreach (var aabbItemModel in model.m_aabbItemModels)
					{
						stack.Push(aabbItemModel);
					}

					continue;
				}

				// Only nodes without children reach here.
				model.FindIntersectionWithSelfSurface(
                    selectedSurfaceItemModel,
                    excludedFaceIndex,
                    rayOrigin,
                    rayDirection,
                    ref closestDistance,
                    ref closestSurfaceItemModel,
                    epsilon);
			}
		}

		/// <summary>
		/// Disposes and clears the shared queues and drops the children, so this tree answers no
		/// further queries until it is rebuilt.
		/// </summary>
		public void Reset()
		{
			while (m_surfaceCuboids?.Count > 0)
			{
				m_surfaceCuboids.Dequeue().Dispose();
			}
			if (m_aabbItemModels != null)
			{
				foreach (var aabbItemModel in m_aabbItemModels)
				{
					aabbItemModel.Reset();
				}
			}

			m_aabbItemModels = null;
			m_hasLoadedItemModels = false;
		}

		/// <summary>
		/// Takes ownership of the queue, which a later Split drains.
		/// </summary>
		public AxisAlignedBoundingBoxItemModel(Queue<SurfaceCuboid<TSurface>> surfaceCuboids)
		{
			m_surfaceCuboids = surfaceCuboids;
			ExpandSimpleCuboid();
		}
	}
}
