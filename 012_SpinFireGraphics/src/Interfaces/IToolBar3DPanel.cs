/*
 * Runs section operations and exposes a ManualResetEvent for section cut completion.
 */
using System.Threading;
using SpinFire.Graphics.Models.Sectioning;

namespace SpinFire.Graphics.Interfaces
{
	public interface IToolBar3DPanel
	{
		ManualResetEvent SectionCutOperationComplete { get; }

		void SectionOperations(SectionOperation sectionOperation);
	}
}
