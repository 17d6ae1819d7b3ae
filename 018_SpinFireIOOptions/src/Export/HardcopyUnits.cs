/*
 * Picks the unit for hardcopy measurements; the zero default is Centimeters.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum HardcopyUnits : Int32
	{
		Centimeters = 0,
		Inches = 1,
	}
}
