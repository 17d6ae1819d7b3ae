/*
 * Picks which configurations and subconfigurations import reads, numbered 0 to 3.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum ConfigurationTypes : Int32
	{
		Default = 0,
		AllConfigurations = 1,
		AllSubconfigurations = 2,
		AllConfigurationsAndSubconfigurations = 3,
	}
}
