/*
 * Read-only, expandable property-grid entry for one user data item. It shows the item's index and
 * byte count; the bytes themselves are not kept.
 */
using System.ComponentModel;
using ExpandableObjectConverter=System.ComponentModel.ExpandableObjectConverter;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UserDataProperty
	{
		private readonly nint _index;
		[ReadOnly(true)]
		public nint Index
		{
			get { return _index; }
		}

		private readonly int _byteCount;
		[ReadOnly(true)]
		public int ByteCount
		{
			get { return _byteCount; }
		}

		public override string ToString()
		{
			return "UserData";
		}

		public UserDataProperty(nint index, byte[] data)
		{
			_index = index;
			// Only the length is stored; a null array throws here.
			_byteCount = data.Length;
		}
	}
}
