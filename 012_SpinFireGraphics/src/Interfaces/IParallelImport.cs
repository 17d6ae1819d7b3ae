/*
 * Read-only parallel import settings: enabled flag, AutoCPUs flag and CPU percentage.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IParallelImport
	{
		bool ParallelImportEnabled { get; }
		bool AutoCPUs { get; }
		int CPUPercentage { get; }
	}
}
