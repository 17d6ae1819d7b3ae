using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>Small geometry and colour rules the drawing exports share.</summary>
    public static class ExportExtensions
    {
        /// <summary>True when the loop has points and ends on the point it starts with.</summary>
        public static bool IsClosedLoop(IList<Point3D> loop) => loop.Count > 0 && loop[0].Equals(loop[loop.Count - 1]);

        /// <summary>
        /// The colour drawn with the given alpha over the background, as an opaque colour: each channel is
        /// colour * alpha + background * (255 - alpha), over 255. Alpha 128 of black over white gives grey 127.
        /// </summary>
        public static Color ClampColorAlpha(Color color, Color background, byte alpha)
        {
            byte Blend(byte front, byte back) => (byte)((front * alpha + back * (255 - alpha)) / 255);
            return Color.FromRgb(Blend(color.R, background.R), Blend(color.G, background.G), Blend(color.B, background.B));
        }
    }
}
