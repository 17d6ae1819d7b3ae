/*
 * Selects whether JT export writes geometry, tessellation, or both, as codes 0 to 2.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum JTContent : Int32
	{
		Geometry = 0,
		Tessellation = 1,
		GeometryAndTessellation = 2,
	}
}
