/*
 * Numbers camera projections as UInt32; Orthographic, Orthogonal and Othogonal all alias Parallel
 * (3), so ToString on 3 may return any of those names.
 */
using System;

namespace SpinFire.IO.Options.Visualization
{
	public enum CameraProjection : UInt32
	{
		Parallel = 3U,
		Perspective = 2U,
		Orthographic = Parallel,
		Orthogonal = Parallel,
		Othogonal = Parallel,
		WeakPerspective = 4U,
		Othographic2 = 5U,
	}
}
