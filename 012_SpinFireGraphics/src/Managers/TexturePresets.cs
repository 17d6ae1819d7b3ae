using System;
using HPS;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// The preset images the style manager defines its textures from (named after
    /// StyleManager.TextureDefinition): drawn here as 256 x 256 RGB images.
    /// </summary>
    internal static class TexturePresets
    {
        private const int Size = 256;

        public static ImageKit GetImageKit(string textureName)
        {
            Func<int, int, byte[]> pixel;
            switch (textureName)
            {
                // Brushed metal: a grey that brightens from top to bottom.
                case nameof(StyleManager.TextureDefinition.Metallic):
                    pixel = (x, y) => Grey(64 + y * 160 / Size);
                    break;
                // An environment of sky above the horizon and ground below it.
                case nameof(StyleManager.TextureDefinition.Reflective):
                    pixel = (x, y) => y < Size / 2
                        ? new[] { (byte)(120 + y / 2), (byte)(170 + y / 4), (byte)255 }
                        : new[] { (byte)(150 - (y - Size / 2) / 2), (byte)(130 - (y - Size / 2) / 2), (byte)(110 - (y - Size / 2) / 2) };
                    break;
                // Zebra stripes, whose reflections show how smoothly surfaces join.
                case nameof(StyleManager.TextureDefinition.SurfaceAnalysis):
                    pixel = (x, y) => Grey(y / 16 % 2 == 0 ? 0 : 255);
                    break;
                // White, so the triad's own material colours show unchanged.
                case nameof(StyleManager.TextureDefinition.Triad):
                    pixel = (x, y) => Grey(255);
                    break;
                default:
                    throw new ArgumentException($"No preset image is named {textureName}.", nameof(textureName));
            }

            var data = new byte[Size * Size * 3];
            for (int y = 0; y < Size; y++)
            {
                for (int x = 0; x < Size; x++)
                {
                    Array.Copy(pixel(x, y), 0, data, (y * Size + x) * 3, 3);
                }
            }
            return new ImageKit().SetSize(Size, Size).SetFormat(Image.Format.RGB).SetData(data);
        }

        private static byte[] Grey(int value) => new[] { (byte)value, (byte)value, (byte)value };
    }
}
