/*
 * Two document kinds, each tagged with a display name and converted through
 * EnumToStringTypeConverter.
 */
using System.ComponentModel;
using SpinFire.Common.Attributes;
using SpinFire.Common.Converters;

namespace SpinFire.Graphics
{
	[TypeConverter(typeof(EnumToStringTypeConverter))]
	public enum DocumentType
	{
		[FieldDisplayName("2D")]
		Document2D = 0,
		[FieldDisplayName("3D")]
		Document3D = 1,
	}
}
