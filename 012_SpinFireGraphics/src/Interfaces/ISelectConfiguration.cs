/*
 * Import option exposing a settable ConfigurationTypes configuration value.
 */
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Interfaces
{
	public interface ISelectConfiguration
	{
		ConfigurationTypes Configuration { get; set; }
	}
}
