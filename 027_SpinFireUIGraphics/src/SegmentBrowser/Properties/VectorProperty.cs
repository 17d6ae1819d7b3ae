/*
 * Expandable, read-only property-grid view of a vector's X, Y and Z components, with the label
 * Vector on its collapsed row.
 */
using System.ComponentModel;
using HPS;
using ExpandableObjectConverter=System.ComponentModel.ExpandableObjectConverter;
using Color=HPS.RGBAColor;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class VectorProperty
	{
		private Vector _vec;

		[ReadOnly(true)]
		public float X
		{
			get { return _vec.x; }
		}

		[ReadOnly(true)]
		public float Y
		{
			get { return _vec.y; }
		}

		[ReadOnly(true)]
		public float Z
		{
			get { return _vec.z; }
		}

		public override string ToString()
		{
			return "Vector";
		}

		public VectorProperty(Vector vector)
		{
			_vec = vector;
		}
	}
}
