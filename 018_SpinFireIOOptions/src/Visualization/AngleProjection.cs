/*
 * Chooses first-angle (0) or third-angle (1) projection.
 */
using System;

namespace SpinFire.IO.Options.Visualization
{
	public enum AngleProjection : Int32
	{
		First = 0,
		Third = 1,
	}
}
