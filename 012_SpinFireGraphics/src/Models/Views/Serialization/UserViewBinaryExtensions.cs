using System.IO;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// The binary form of the optional item state values in user view files: a presence flag,
    /// then the value when there is one. Each Read reads what the matching Write wrote.
    /// </summary>
    public static class UserViewBinaryExtensions
    {
        public static void Write(this BinaryWriter writer, int? value)
        {
            writer.Write(value.HasValue);
            if (value.HasValue)
                writer.Write(value.Value);
        }

        public static void Write(this BinaryWriter writer, byte? value)
        {
            writer.Write(value.HasValue);
            if (value.HasValue)
                writer.Write(value.Value);
        }

        /// <summary>
        /// Writes the elements without their count; the reader is told how many to read.
        /// </summary>
        public static void Write(this BinaryWriter writer, float[] values)
        {
            writer.Write(values != null);
            if (values == null)
                return;

            foreach (var value in values)
                writer.Write(value);
        }

        public static void Write(this BinaryWriter writer, Color? color)
        {
            writer.Write(color.HasValue);
            if (color.HasValue)
                writer.Write(new[] { color.Value.A, color.Value.R, color.Value.G, color.Value.B });
        }

        public static int? ReadNullableInt32(this BinaryReader reader) => reader.ReadBoolean() ? reader.ReadInt32() : null;

        public static byte? ReadSFByte(this BinaryReader reader) => reader.ReadBoolean() ? reader.ReadByte() : null;

        public static float[] ReadArrayDouble(this BinaryReader reader, int count)
        {
            if (!reader.ReadBoolean())
                return null;

            var values = new float[count];
            for (var i = 0; i < count; i++)
                values[i] = reader.ReadSingle();
            return values;
        }

        public static Color? ReadSFColor(this BinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return null;

            var argb = reader.ReadBytes(4);
            return Color.FromArgb(argb[0], argb[1], argb[2], argb[3]);
        }
    }
}
