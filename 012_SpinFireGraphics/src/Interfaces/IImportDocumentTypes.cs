/*
 * Import option exposing a readable and settable DocumentTypes value.
 */
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Interfaces
{
	public interface IImportDocumentTypes 
	{
		DocumentTypes DocumentTypes { get; set; }
	}
}
