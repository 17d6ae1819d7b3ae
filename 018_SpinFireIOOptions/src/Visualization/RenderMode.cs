using System;

namespace SpinFire.IO.Options.Visualization
{
	/// <summary>
	/// Numbers differ from PDF3DRenderingMode; zero is Wireframe.
	/// </summary>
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
	}
}
