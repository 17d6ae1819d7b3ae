/*
 * Summarises a validities array for a property grid as None, Some or All, based on whether any
 * entry equals the sentinel.
 */
using System.ComponentModel;
using System.Linq;
using ExpandableObjectConverter=System.ComponentModel.ExpandableObjectConverter;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ValiditiesProperty<T>
	{
		private readonly string _quantity;
		[ReadOnly(true)]
		public string Quantity
		{
			get { return _quantity; }
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public ValiditiesProperty(T[] validities, T sentinel)
		{
			if (validities.Length == 0)
			{
				_quantity = "None";
				return;
			}

			// For example, [1,0,3] with sentinel 0 gives Some, [1,2] gives All, and an empty array
			// gives None.
			var allValues = from v in validities where v.Equals(sentinel) select v;
			_quantity = allValues.Any() ? "Some" : "All";
		}
	}
}
