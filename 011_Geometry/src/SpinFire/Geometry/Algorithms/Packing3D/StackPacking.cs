using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
	/// <summary>
	/// Represents a static class that provides functionalities for packing the given 3D objects one on top of the other.
	/// </summary>
	public static class StackPacking
	{
		/// <summary>
		/// This enumaration defines the possible directions for packing
		/// </summary>
		public enum StackingDirection
		{
			X,
			Y,
			Z,
			/// <summary>
			/// The viewer's choice; the packers' default branches stack it as Y, one part on top of the other.
			/// </summary>
			LongestDiagonal
		}

		/// <summary>
		/// Constant value that represents a very small length
		/// </summary>
		const double EPS = 1e-12;

		/// <summary>
		/// Constant value that represents a very small length
		/// </summary>
		const double EPS_Large = 1e-5;

		/// <summary>
		/// Gets the axis aligned rectangle that defines the packing area
		/// </summary>
		/// <param name="packingContainer">Packing container</param>
		/// <param name="stackingDirection">Packing direction</param>
		static AxisAlignedRectangle GetPackingArea(Container packingContainer, StackingDirection stackingDirection)
		{
			// The packing area is the container's bounds flattened to the base plane normal to the
			// stacking axis: the max corner takes the min coordinate on that axis, so footprints
			// are laid out on the floor of the stack.
			Point3D P2;
			switch (stackingDirection)
			{
				case StackingDirection.X:
					P2 = new Point3D(packingContainer.Bounds.MinPoint.X, packingContainer.Bounds.MaxPoint.Y, packingContainer.Bounds.MaxPoint.Z);
					break;
				case StackingDirection.Z:
					P2 = new Point3D(packingContainer.Bounds.MaxPoint.X, packingContainer.Bounds.MaxPoint.Y, packingContainer.Bounds.MinPoint.Z);
					break;
				case StackingDirection.Y:
				default:
					P2 = new Point3D(packingContainer.Bounds.MaxPoint.X, packingContainer.Bounds.MinPoint.Y, packingContainer.Bounds.MaxPoint.Z);
					break;
			}
			return new AxisAlignedRectangle(packingContainer.Bounds.MinPoint, P2);
		}

		/// <summary>
		/// Gets the displacement of the given reference part by solving the collider for the given Bisection range
		/// </summary>
		/// <param name="rp">Reference part</param>
		/// <param name="lower">Lower bound of the bisection range</param>
		/// <param name="upper">Upper bound of the bisection range</param>
		/// <param name="d0">Last collider distance result</param>
		/// <param name="stackingDirection">Packing direction</param>
		/// <param name="token">Cancellation token</param>
		/// <param name="res">Collider displacement result</param>
		private static bool GetDisplacement(MathematicalReferencePart rp, double lower, double upper, double d0, StackingDirection stackingDirection, CancellationToken token, out double res)
		{
			if (token.IsCancellationRequested)
			{
				res = double.MaxValue;
				return false;
			}
			// Bisection on the offset: each call halves [lower, upper] and tests a copy of the
			// shape whose local min on the stacking axis is moved to mid.
			double mid = (upper + lower) * 0.5;
			Vector3D shift;
			switch (stackingDirection)
			{
				case StackingDirection.X:
					shift = new Vector3D(mid - rp.LocalBounds.MinPoint.X, 0, 0);
					break;
				case StackingDirection.Z:
					shift = new Vector3D(0, 0, mid - rp.LocalBounds.MinPoint.Z);
					break;
				case StackingDirection.Y:
				default:
					shift = new Vector3D(0, mid - rp.LocalBounds.MinPoint.Y, 0);
					break;
			}
			var prTransformational = rp.Shape.Translate(shift);
			var rpTransformational = rp.LocalBounds.Translate(shift);
			// rt is the overlap measure reported between the shape and its shifted copy; p1 and p2
			// are the witness points whose spread along the axis is subtracted from the shift.
			OverlapSolver.IntessectTrimesh(rp.Shape, prTransformational, out double rt, out Point3D p1, out Point3D p2);


			switch (stackingDirection)
			{
				case StackingDirection.X:
					// The translated min minus the local min equals the shift length, so res is
					// the shift minus the witness gap along X; for a shift of 10 and a gap of 0.5
					// the result is 9.5.
					res = rpTransformational.MinPoint.X - rp.LocalBounds.MinPoint.X - Math.Abs(p1.X - p2.X);
					break;
				case StackingDirection.Z:
					res = rpTransformational.MinPoint.Z - rp.LocalBounds.MinPoint.Z - Math.Abs(p1.Z - p2.Z);
					break;
				case StackingDirection.Y:
				default:
					res = rpTransformational.MinPoint.Y - rp.LocalBounds.MinPoint.Y - Math.Abs(p1.Y - p2.Y);
					break;
			}


			// Stops when rt changes by less than EPS_Large from the previous positive result, or
			// when rt is positive but no larger than EPS_Large, meaning copies are nearly
			// touching.
			if (Math.Abs(d0 - rt) < EPS_Large || ((rt > EPS && rt <= EPS_Large)))
			{
				return true;
			}
			else if (rt > EPS)
			{
				// A positive rt narrows the search towards lower, closer shifts and records rt as
				// the latest distance to compare against.
				return GetDisplacement(rp, lower, mid, rt, stackingDirection, token, out res);
			}
			else
			{
				// An rt at or below EPS narrows towards upper, larger shifts, and keeps the
				// previous distance because no new positive result was seen.
				return GetDisplacement(rp, mid, upper, d0, stackingDirection, token, out res);
			}
		}

		/// <summary>
		/// Gets the number of reference parts that can fit in the given container along the given packing direction
		/// </summary>
		/// <param name="rp">Reference part</param>
		/// <param name="packingContainer">Packing container</param>
		/// <param name="displacement">Displacement to stack</param>
		/// <param name="stackingDirection">Packing direction</param>
		private static int GetCount(MathematicalReferencePart rp, Container packingContainer, double displacement, StackingDirection stackingDirection)
		{
			int total = 0;
			switch (stackingDirection)
			{
				case StackingDirection.X:

					// Counts copies by stepping the start by displacement while a full part width
					// still ends inside the container; if displacement is zero or negative the
					// loop does not end while the first copy fits.
					double currStack = packingContainer.Bounds.MinPoint.X;
					while (currStack + rp.Width <= packingContainer.Bounds.MaxPoint.X)
					{
						currStack += displacement;
						total++;
					}
					break;

				case StackingDirection.Z:
					currStack = packingContainer.Bounds.MinPoint.Z;
					while (currStack + rp.Depth <= packingContainer.Bounds.MaxPoint.Z)
					{
						currStack += displacement;
						total++;
					}
					break;
				case StackingDirection.Y:
				default:
					currStack = packingContainer.Bounds.MinPoint.Y;
					while (currStack + rp.Height <= packingContainer.Bounds.MaxPoint.Y)
					{
						currStack += displacement;
						total++;
					}
					break;
			}


			// Zero when even one part extent exceeds the container along the axis.
			return (total);
		}

		/// <summary>
		/// Stacks the given configurations along the given direction with the given displacements and stack amounts per each reference part
		/// </summary>
		/// <param name="packedConfigurations">Configurations</param>
		/// <param name="displacements">Displacements</param>
		/// <param name="stackingCounts">Stacking amount per each reference part</param>
		/// <param name="stackingDirection">Packing direction</param>
		private static Configuration[] Stack(Configuration[] packedConfigurations, double[] displacements, int[] stackingCounts, StackingDirection stackingDirection)
		{
			List<Configuration> res = new List<Configuration>();
			foreach (var config in packedConfigurations)
			{
				// Copies of each footprint placement are offset by 0, d, 2d, and so on, so the
				// first copy stays where the 2D packing put it.
				double total = 0;
				// IndexOfReferencePart must be a valid index into displacements and
				// stackingCounts, which are sized to referenceParts.
				for (int i = 0; i < stackingCounts[config.IndexOfReferencePart]; i++)
				{
					var newConf = new Configuration(config);
					switch (stackingDirection)
					{

						case StackingDirection.X:
							newConf.Transformation = newConf.Transformation.Translate(total, 0, 0);
							break;
						case StackingDirection.Z:
							newConf.Transformation = newConf.Transformation.Translate(0, 0, total);
							break;
						case StackingDirection.Y:
						default:
							newConf.Transformation = newConf.Transformation.Translate(0, total, 0);
							break;
					}


					res.Add(newConf);
					total += displacements[config.IndexOfReferencePart];
				}
			}
			return (res.ToArray());
		}

		/// <summary>
		/// Computes the amount of stacking and displacements for the given parts along the given direction and puttin in the given container
		/// </summary>
		/// <param name="referenceParts">Reference parts</param>
		/// <param name="packingUpdater">Packing updater</param>
		/// <param name="packingContainer">Packing container</param>
		/// <param name="stackingDirection">Packing direction</param>
		/// <param name="token">Cancellation token</param>
		/// <param name="displacements">Displacements</param>
		/// <param name="stackingCounts">Stacking amount per each reference part</param>
		private static bool GetDisplacementAndCount(IList<MathematicalReferencePart> referenceParts, Interfaces.IPackingUpdater packingUpdater, Container packingContainer, StackingDirection stackingDirection, CancellationToken token, out double[] displacements, out int[] stackingCounts)
		{
			// Half of the progress is shared out across the parts here, one step for each part;
			// 0.5 is also passed to the 2D packing.
			if (packingUpdater != null) packingUpdater.StepSize = (0.5) / referenceParts.Count;
			displacements = new double[referenceParts.Count];
			stackingCounts = new int[referenceParts.Count];
			for (int i = 0; i < referenceParts.Count; i++)
			{
				double l, r;
				switch (stackingDirection)
				{

					case StackingDirection.X:
						l = referenceParts[i].LocalBounds.MinPoint.X;
						// The upper bound places the part's min beyond its local min by pi plus
						// 1.5 times its extent, so the far end of the range starts past one full
						// extent; for a width of 2 the range spans pi + 3.
						var pShift = new Vector3D(Math.PI + 1.5 * referenceParts[i].Width, 0, 0);
						var pShifted = referenceParts[i].LocalBounds.Translate(pShift);
						var maxP = pShifted.MinPoint;
						r = maxP.X;
						break;
					case StackingDirection.Z:
						l = referenceParts[i].LocalBounds.MinPoint.Z;

						pShift = new Vector3D(0, 0, Math.PI + 1.5 * referenceParts[i].Depth);
						pShifted = referenceParts[i].LocalBounds.Translate(pShift);
						maxP = pShifted.MinPoint;
						r = maxP.Z;
						break;
					case StackingDirection.Y:
					default:
						l = referenceParts[i].LocalBounds.MinPoint.Y;

						pShift = new Vector3D(0, Math.PI + 1.5 * referenceParts[i].Height, 0);
						pShifted = referenceParts[i].LocalBounds.Translate(pShift);
						maxP = pShifted.MinPoint;
						r = maxP.Y;
						break;
				}


				// GetDisplacement returns false only on cancellation, so both outputs are nulled
				// and the caller reports Cancelled.
				if (!GetDisplacement(referenceParts[i], l, r, double.MaxValue, stackingDirection, token, out displacements[i]))
				{
					displacements = null;
					stackingCounts = null;
					return (false);
				}

				switch (stackingDirection)
				{

					case StackingDirection.X:
						// Adds the margin on both facing sides, since each neighbour in the stack
						// brings its own margin.
						displacements[i] += 2 * referenceParts[i].MarginLeftRight;
						break;
					case StackingDirection.Z:
						displacements[i] += 2 * referenceParts[i].MarginFrontBack;
						break;
					case StackingDirection.Y:
					default:
						displacements[i] += 2 * referenceParts[i].MarginUpDown;
						break;
				}
				// The count uses the displacement that already includes margins.
				stackingCounts[i] = GetCount(referenceParts[i], packingContainer, displacements[i], stackingDirection);
				packingUpdater?.StepCompleted();
			}
			return (true);
		}

		/// <summary>
		/// Gets the packing result for the given list of reference parts, packing container and packing direction
		/// </summary>
		/// <param name="referenceParts">Mathmatical reference parts</param>
		/// <param name="packingUpdater">Optional packing updater</param>
		/// <param name="packingContainer">Packing container</param>
		/// <param name="stackingDirection">Enumaration for the packing direction</param>
		/// <param name="cancellationToken">Cancellation token</param>
		/// <param name="packedConfigurations">Returned packing configurations</param>
		public static PackingResult.Code StackPack(
			IList<MathematicalReferencePart> referenceParts,
			Interfaces.IPackingUpdater packingUpdater,
			Container packingContainer,
			StackingDirection stackingDirection,
			CancellationToken cancellationToken,
			out Configuration[] packedConfigurations)
		{

			AxisAlignedRectangle packingArea = GetPackingArea(packingContainer, stackingDirection);

			// Footprints are placed on the base first; on any code other than Successful that code
			// is returned unchanged with no placements.
			var tempResult = BinPacking.BinPacking2D.BinPack2D(referenceParts, packingArea, packingUpdater, 0.5, cancellationToken, out Configuration[] res);
			if (tempResult != PackingResult.Code.Successful)
			{
				packedConfigurations = null;
				return (tempResult);
			}

			if (!GetDisplacementAndCount(referenceParts, packingUpdater, packingContainer, stackingDirection, cancellationToken, out double[] displacements, out int[] stackingCounts))
			{
				packedConfigurations = null;
				return (PackingResult.Code.Cancelled);
			}
			var stacked = Stack(res, displacements, stackingCounts, stackingDirection);

			// More than ten thousand stacked placements are rejected as SimulationTooLarge, even
			// though the stacking itself has already been done.
			if (stacked.Length > 10000)
			{
				packedConfigurations = null;
				return (PackingResult.Code.SimulationTooLarge);
			}
			packedConfigurations = stacked;

			return (PackingResult.Code.Successful);
		}
	}
}
