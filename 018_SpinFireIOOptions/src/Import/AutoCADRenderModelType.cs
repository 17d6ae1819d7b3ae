/*
 * Picks which drawing space import renders: automatic choice (0), 3D space, or paper space.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum AutoCADRenderModelType : Int32
	{
		Auto = 0,
		Space3D = 1,
		PaperSpace = 2,
	}
}
