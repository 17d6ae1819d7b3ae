/*
 * Picks the source of session colors on import, with user-defined colors as value 2.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum ProEngineerCreoSessionColor : Int32
	{
		LastCreoVersion = 0,
		ExchangeDefault = 1,
		UserDefined = 2,
	}
}
