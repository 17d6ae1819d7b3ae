/*
 * An empty class that has no state and no behavior beyond its default constructor.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class PlaceholderRecord
{
	public PlaceholderRecord()
	{
		
	}
}
