/*
 * An empty base type, so that the loaders can keep different record kinds in one RecordBase array.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class RecordBase
{
	public RecordBase()
	{
	}
}
