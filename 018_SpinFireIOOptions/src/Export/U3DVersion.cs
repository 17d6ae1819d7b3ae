/*
 * Chooses the U3D edition for export, ECMA1 by default.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum U3DVersion : Int32
	{
		ECMA1 = 0,
		ECMA3 = 1,
	}
}
