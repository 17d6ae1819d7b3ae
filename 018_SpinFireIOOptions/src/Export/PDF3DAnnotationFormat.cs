/*
 * Chooses the 3D annotation encoding for PDF export; an unset value means PRC.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DAnnotationFormat : Int32
	{
		PRC = 0,
		U3D = 1,
	}
}
