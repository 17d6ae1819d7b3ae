/*
 * Names the paper sizes for hardcopy output as Int32 codes, with Custom as the zero default.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum HardcopySize : Int32
	{
		Custom = 0,
		P11x17 = 1,
		Tabloid = 2,
		A3 = 3,
		A4 = 4,
		A5 = 5,
		B4JIS = 6,
		B5JIS = 7,
		B4ISO = 8,
		B5ISO = 9,
		Executive = 10,
		Legal = 11,
		Letter = 12,
	}
}
