/*
 * Builds a DataTable for saving, optionally with a cancellation source, and formats double values
 * as text.
 */
using System.Data;
using System.Threading;

namespace SpinFire.Graphics.Interfaces
{
	public interface IExportTableModel
	{
		DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource = null);

		string FormatDoubleValue(double value);
	}
}
