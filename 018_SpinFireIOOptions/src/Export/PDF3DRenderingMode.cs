/*
 * Lists fifteen 3D PDF rendering modes numbered 0 to 14 with no gaps; Solid is the zero default.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DRenderingMode : Int32
	{
		Solid = 0,
		SolidWireframe = 1,
		SolidOutline = 2,
		BoundingBox = 3,
		Transparent = 4,
		TransparentWireframe = 5,
		TransparentBoundingBox = 6,
		TransparentBoundingBoxOutline = 7,
		Illustration = 8,
		ShadedIllustration = 9,
		Wireframe = 10,
		ShadedWireframe = 11,
		HiddenWireframe = 12,
		Vertices = 13,
		ShadedVertices = 14,
	}
}
