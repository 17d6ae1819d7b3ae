/*
 * Option flag, read and written, for checking for missing parts.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface ICheckForMissingParts
	{
		bool CheckForMissingParts { get; set; }
	}
}
