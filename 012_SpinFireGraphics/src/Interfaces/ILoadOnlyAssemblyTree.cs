/*
 * Supplies assembly extensions and a display name as strings.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface ILoadOnlyAssemblyTree
	{
		string AssemblyExtensions { get; }
		string DisplayName { get; }
	}
}
