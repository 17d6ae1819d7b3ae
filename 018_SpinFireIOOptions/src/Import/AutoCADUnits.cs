/*
 * Lists drawing length units as Int32 codes 0 to 19; the numbers don't follow unit size, e.g.
 * Microinches is 7 and Millimeters 3, so numeric comparison says nothing about scale.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum AutoCADUnits : Int32
	{
		Inches = 0,
		Feet = 1,
		Miles = 2,
		Millimeters = 3,
		Centimeters = 4,
		Meters = 5,
		Kilometers = 6,
		Microinches = 7,
		Mils = 8,
		Yards = 9,
		Angstroms = 10,
		Nanometers = 11,
		Microns = 12,
		Decimeters = 13,
		Dekameters = 14,
		Hectometers = 15,
		Gigameters = 16,
		Astronomical = 17,
		LightYears = 18,
		Parsecs = 19,
	}
}
