/*
 * Numbers 3D PDF page sizes 0 to 18; A4 is 2 here but 4 in HardcopySize, so casting between the
 * two enums changes the size.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DPageFormat : Int32
	{
		P11x17 = 0,
		A3 = 1,
		A4 = 2,
		A5 = 3,
		B4JIS = 4,
		B5JIS = 5,
		Executive = 6,
		Legal = 7,
		Letter = 8,
		Tabloid = 9,
		B4ISO = 10,
		B5ISO = 11,
		C4 = 12,
		C5 = 13,
		C6 = 14,
		B5 = 15,
		E = 16,
		Hagaki = 17,
		YouPost4 = 18,
	}
}
