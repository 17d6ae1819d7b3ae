/*
 * Lists twelve lighting schemes for 3D PDF export, numbered 0 to 11, with Artwork as the default.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DLightingMode : Int32
	{
		Artwork = 0,
		None = 1,
		White = 2,
		Day = 3,
		Bright = 4,
		PrimaryColor = 5,
		Night = 6,
		Blue = 7,
		Red = 8,
		Cube = 9,
		CADOptimized = 10,
		Headlamp = 11,
	}
}
