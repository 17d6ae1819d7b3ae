/*
 * Chooses which family table sources import accepts, each value adding a source to the one before.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum ProEngineerCreoFamilyTableSource : Int32
	{
		BRepOnly = 0,
		BRepOrTessellation = 1,
		BRepOrTessellationOrGeneric = 2,
	}
}
