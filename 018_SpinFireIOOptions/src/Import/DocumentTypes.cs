/*
 * Limits import to 3D documents, 2D documents, or both; Only3D is the default.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum DocumentTypes : Int32
	{
		Only3D = 0,
		Only2D = 1,
		Both = 2,
	}
}
