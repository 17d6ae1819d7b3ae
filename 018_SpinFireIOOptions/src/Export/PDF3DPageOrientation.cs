/*
 * Sets 3D PDF page orientation; zero, the default, is Portrait.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DPageOrientation : Int32
	{
		Portrait = 0,
		Landscape = 1,
	}
}
