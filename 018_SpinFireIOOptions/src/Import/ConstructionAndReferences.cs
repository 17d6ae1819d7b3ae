/*
 * Sets how construction and reference entities are imported, from not imported (0) to aggregated
 * (3).
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum ConstructionAndReferences : Int32
	{
		DoNotImport = 0,
		ImportHidden = 1,
		ImportAndShow = 2,
		Aggregate = 3,
	}
}
