/*
 * Chooses the JT file version for export; the zero default is JT81.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum JTVersion : Int32
	{
		JT81 = 0,
		JT95 = 1,
		JT100 = 2,
	}
}
