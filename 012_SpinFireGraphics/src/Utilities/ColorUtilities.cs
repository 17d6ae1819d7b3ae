/*
 * Converts colors between WPF Color or Brush values and HPS RGB and RGBA types. It also derives
 * related colors: readable text for a background, a contrasting gradient partner, paler and darker
 * variants, weighted blends and linear interpolation. RGBA holds named preset colors as static
 * fields.
 */
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Utilities
{
	public static partial class ColorUtilities
	{
		/// <summary>
		/// Expects a SolidColorBrush, since the cast fails for any other brush. The weighted sum is
		/// divided as integers before becoming a double, so gray 128,128,128 gives exactly 128,
		/// which is not below 128 and gets black text.
		/// </summary>
		public static Brush GetContrastingTextColor(Brush backgroundColor)
		{
			var scb = ((SolidColorBrush)backgroundColor).Color;
			//The luminance is how bright a color appears to the eye, 
			//and it can be calculated with the following formula:
			//https://stackoverflow.com/questions/1754767/the-best-way-to-calculate-text-color-based-on-background-color
			double c = (scb.R * 299 + scb.G * 587 + scb.B * 114) / 1000;
			return c < 128 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black);

		}

		/// <summary>
		/// Picks a second gradient color by the input's HSV values, reading the linear ScR, ScG and
		/// ScB channels. Near-black (v under 0.1) is lifted to value 0.5 - v, so 0.05 becomes 0.45.
		/// Low saturation shifts the channels instead. Otherwise saturation above 0.5 is halved and
		/// lower saturation doubled, so 0.3 becomes 0.6.
		/// </summary>
		public static HPS.RGBAColor ComputeGradientContrastColor(System.Windows.Media.Color color)
		{
			HPS.RGBAColor gradientColor;
			new HPS.RGBColor(color.ScR, color.ScG, color.ScB).ShowHSV(
				out var h, out var s, out var v
			);
			if (v < 0.1f) //Black color
			{
				v = 0.5f - v;
				gradientColor = new HPS.RGBAColor(HPS.RGBColor.HSV(h, s, v));
			}
			else if (s < 0.1) //White and gray color
			{
				float r = color.ScR;
				float g = color.ScG;
				float b = color.ScB;
				// Channels under 0.9 rise by 0.1 and the rest drop by 0.1, so white (1.0) becomes
				// 0.9 and keeps a visible difference.
				if (r < 0.9f)
					r += 0.1f;
				else
					r -= 0.1f;

				if (g < 0.9f)
					g += 0.1f;
				else
					g -= 0.1f;

				if (b < 0.9f)
					b += 0.1f;
				else
					b -= 0.1f;

				gradientColor = new HPS.RGBAColor(r, g, b);
			}
			else
			{
				if (s > 0.5) //Saturated
				{
					s = s * 0.5f;
					gradientColor = new HPS.RGBAColor(HPS.RGBColor.HSV(h, s, v));
				}
				else
				{
					s = s * 2f;
					gradientColor = new HPS.RGBAColor(HPS.RGBColor.HSV(h, s, v));
				}
			}

			return gradientColor;
		}
      

		public static class RGBA
		{
			public static HPS.RGBAColor White = new HPS.RGBAColor(1f, 1f, 1f);
			public static HPS.RGBAColor Black = new HPS.RGBAColor(0f, 0f, 0f);
			public static HPS.RGBAColor Red = new HPS.RGBAColor(1f, 0f, 0f);
			public static HPS.RGBAColor Green = new HPS.RGBAColor(0f, 1f, 0f);
			public static HPS.RGBAColor Blue = new HPS.RGBAColor(0f, 0f, 1f);
			public static HPS.RGBAColor Yellow = new HPS.RGBAColor(1f, 1f, 0f);
			public static HPS.RGBAColor Gray = new HPS.RGBAColor(0.7f, 0.7f, 0.7f);
         
			public static HPS.RGBAColor NavCubeGray = new HPS.RGBAColor(0.9019f, 0.9098f, 0.9215f, 1f);
			public static HPS.RGBAColor NavCubeBlack = new HPS.RGBAColor(0.1686f, 0.1843f, 0.2117f, 1f);
			public static HPS.RGBAColor NavCubeHighlightBlue = new HPS.RGBAColor(0.2313f, 0.5098f, 0.9647f, 1f);
			public static HPS.RGBAColor AxisTriadRed = new HPS.RGBAColor(0.898f, 0.2235f, 0.2078f, 1f);
			public static HPS.RGBAColor AxisTriadGreen = new HPS.RGBAColor(0.2627f, 0.6274f, 0.2784f, 1f);
			public static HPS.RGBAColor AxisTriadBlue = new HPS.RGBAColor(0.1176f, 0.5333f, 0.898f, 1f);
		}
      
		/// <summary>
		/// Scales byte channels to 0-1, so 255 becomes 1; alpha is not carried over.
		/// </summary>
		public static HPS.RGBColor ToRGBColor(this Color color) => new HPS.RGBColor(color.R / 255f, color.G / 255f, color.B / 255f);

		/// <summary>
		/// Converts through the byte-based RGBA32Color, then replaces alpha when one is given.
		/// </summary>
		public static HPS.RGBAColor RGBAColorFromColor(this Color color, float? alpha = null)
		{
			var rgbaColor = new HPS.RGBAColor(new HPS.RGBA32Color(color.R, color.G, color.B, color.A));
			if (alpha != null)
			{
				rgbaColor.alpha = (float)alpha;
			}
            
			return rgbaColor;
		}

		public static HPS.RGBAColor? RGBAColorFromColor(System.Windows.Media.Color? color, float? alpha = null)
		{
			if (color == null)
				return null;
				
			return RGBAColorFromColor(color.Value, alpha);
		}

		/// <summary>
		/// Moves the two other channels halfway toward the brightest and keeps the brightest and
		/// alpha: (1, 0.4, 0) becomes (1, 0.7, 0.5).
		/// </summary>
		public static void CalculatePaleColor(HPS.RGBAColor color, out HPS.RGBAColor paleColor)
		{
			float[] colorvector = { color.red, color.green, color.blue };

			determineColorOrder(colorvector, out var brightest, out var middle, out var darkest);

			// Add brightest and middle, divide by 2
			colorvector[middle] = (colorvector[brightest] + colorvector[middle]) / 2f;
			colorvector[darkest] = (colorvector[brightest] + colorvector[darkest]) / 2f;
			paleColor = new HPS.RGBAColor(colorvector[0], colorvector[1], colorvector[2], color.alpha);
		}

		public static void CalculateDarkColor(HPS.RGBAColor color, out HPS.RGBAColor darkColor)
		{
			float[] colorvector = { color.red, color.green, color.blue };

			determineColorOrder(colorvector, out var brightest, out var middle, out var darkest);

			colorvector[brightest] = colorvector[brightest] / 2f;
			colorvector[middle] = colorvector[middle] / 2f;
			colorvector[darkest] = colorvector[darkest] / 2f;
			darkColor = new HPS.RGBAColor(colorvector[0], colorvector[1], colorvector[2], color.alpha);
		}

		/// <summary>
		/// Finds the largest channel, taking the first one on ties. Middle and darkest are only the
		/// other two indices in ascending order, not sorted by value; the pale and dark
		/// calculations treat those two alike, so that order does not matter.
		/// </summary>
		private static void determineColorOrder(float[] color, out int brightest, out int middle, out int darkest)
		{
			brightest = 0;
			middle = 1;
			darkest = 2;

			for (int i = 1; i < color.Length; ++i)
			{
				if (color[i] > color[brightest])
				{
					brightest = i; //update the position
				}
			}
			//determine the position of the other two colors
			switch (brightest)
			{
				case 0:
					middle = 1;
					darkest = 2;
					break;
				case 1:
					middle = 0;
					darkest = 2;
					break;
				case 2:
					middle = 0;
					darkest = 1;
					break;
			}
		}

		/// <summary>
		/// Blends channel by channel with the given weights, which are neither normalized nor
		/// clamped; 0.5 and 0.5 average the two colors.
		/// </summary>
		public static HPS.RGBAColor ProportionalColor(HPS.RGBAColor firstColor, float firstFactor,
			HPS.RGBAColor secondColor, float secondFactor)
		{
			HPS.RGBAColor result = new HPS.RGBAColor(
				firstColor.red * firstFactor + secondColor.red * secondFactor,
				firstColor.green * firstFactor + secondColor.green * secondFactor,
				firstColor.blue * firstFactor + secondColor.blue * secondFactor,
				firstColor.alpha * firstFactor + secondColor.alpha * secondFactor
			);
			return result;
		}

		public static HPS.RGBColor ProportionalColor(HPS.RGBColor firstColor, float firstFactor,
			HPS.RGBColor secondColor, float secondFactor)
		{
			HPS.RGBColor result = new HPS.RGBColor(
				firstColor.red * firstFactor + secondColor.red * secondFactor,
				firstColor.green * firstFactor + secondColor.green * secondFactor,
				firstColor.blue * firstFactor + secondColor.blue * secondFactor
			);
			return result;
		}

		/// <summary>
		/// Writes through the ref receiver only when the converted color differs, returning whether
		/// it changed.
		/// </summary>
		public static bool SetColorValue(ref this HPS.RGBAColor rgbaColorField, System.Windows.Media.Color colorValue)
		{
			var updatedColor = RGBAColorFromColor(colorValue);
			if (rgbaColorField != updatedColor)
			{
				rgbaColorField = updatedColor;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Interpolates each byte channel and truncates, so R from 0 to 255 at t 0.5 gives 127;
		/// FromRgb makes the result fully opaque.
		/// </summary>
		public static System.Windows.Media.Color Lerp(this Color source1, Color source2, double t)
		{
			return Color.FromRgb(
				(byte)(source1.R + ((source2.R - source1.R) * t)),
				(byte)(source1.G + ((source2.G - source1.G) * t)),
				(byte)(source1.B + ((source2.B - source1.B) * t)));
		}
		/// <summary>
		/// Scales each channel to a byte by truncation, taking alpha from the argument when given
		/// and otherwise from the color.
		/// </summary>
		public static System.Windows.Media.Color ColorFromRGBAColor(HPS.RGBAColor rgbaColor, float? alpha = null)
		{
			return System.Windows.Media.Color.FromArgb(
				(byte)((alpha ?? rgbaColor.alpha) * 255),
				(byte)(rgbaColor.red * 255),
				(byte)(rgbaColor.green * 255),
				(byte)(rgbaColor.blue * 255));
		}
	}
}
