/*
 * Chooses the STEP application protocol for export; AP203 is the zero default.
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum STEPFormat : Int32
	{
		AP203 = 0,
		AP214 = 1,
		AP242 = 2,
	}
}
