/*
 * Selects the graphics driver as UInt32 codes; 1 matches no member, and Auto is the zero default.
 */
using System;

namespace SpinFire.IO.Options.Visualization
{
	public enum GraphicsDriver : UInt32
	{
		Auto = 0U,
		DirectX11 = 3U,
		OpenGL2 = 2U,
		OpenGL2Mesa = 4U,
	}
}
