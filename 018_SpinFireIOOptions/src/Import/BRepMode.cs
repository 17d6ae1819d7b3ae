/*
 * Selects whether import loads tessellation, B-rep, or both; TessellationOnly is the zero default.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum BRepMode : Int32
	{
		TessellationOnly = 0,
		BRepOnly = 1,
		BRepAndTessellation = 2,
	}
}
