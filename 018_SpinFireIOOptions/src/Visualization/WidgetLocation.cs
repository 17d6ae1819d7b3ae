/*
 * Places a widget in one of four view corners, BottomLeft by default.
 */
using System;

namespace SpinFire.IO.Options.Visualization
{
	public enum WidgetLocation : Int32
	{
		BottomLeft = 0,
		BottomRight = 1,
		TopLeft = 2,
		TopRight = 3,
	}
}
