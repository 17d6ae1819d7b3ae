/*
 * Numbers render modes as Int32 codes; modes 0 to 9 come first, and the legacy block below
 * continues without gaps from 10 to 18.
 */
using System;

namespace SpinFire.IO.Options.Visualization
{
	public enum RenderMode : Int32
	{
		Wireframe = 0,
		HiddenLines = 1,
		TriangleMesh = 2,
		FlatShaded = 3,
		SmoothShaded = 4,
		SmoothWithEdges = 5,
		Reflective = 6,
		Metallic = 7,
		SurfaceAnalysis = 8,
		Pointcloud = 9,
		// The render modes of legacy (.ACT3D) files, read by PellenixImportExportUtilities.ParseLegacyRenderMode.
		WireframeHidden = 10,
		WireframeWithBackFacesTransparent = 11,
		WireframeShowBackFaces = 12,
		Shaded = 13,
		ShadedWithHiddenLines = 14,
		ShadedReflection = 15,
		ShadedGIS = 16,
		ShadedTextured = 17,
		Transparent = 18,
	}
}
