using System.Windows.Media;

namespace SpinFire.Graphics.Utilities
{
	public static partial class ColorUtilities
	{
		/// <summary>True when the other brush is a solid one painting the same colour at the same opacity (two nulls are equal).</summary>
		public static bool IsEqualTo(this SolidColorBrush brush, Brush other)
		{
			if (brush == null || other == null)
				return brush == other;
			return other is SolidColorBrush solid && brush.Color == solid.Color && brush.Opacity.Equals(solid.Opacity);
		}
	}
}
