/*
 * Sets how construction entities are imported: on (0), off, or as datum.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum ProEngineerCreoConstructionEntitiesMode : Int32
	{
		On = 0,
		Off = 1,
		AsDatum = 2,
	}
}
