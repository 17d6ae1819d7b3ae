// Stand-in for the HOOPS Visualize renderer (HPS): per-face colours and visibilities set on a shell over a range of
// faces; they are kept in the shell's kit, where the ShowFace...ByRange forms read them back.
using System;

namespace HPS
{
    public partial class Kit
    {
        /// <summary>Writes the value into the stored array at [start, start + count), growing the array as needed.</summary>
        internal void PutRange<T>(string key, ulong start, ulong count, T value)
        {
            var stored = bag.TryGetValue(key, out var v) && v is T[] a ? a : new T[0];
            var result = new T[Math.Max((ulong)stored.Length, start + count)];
            Array.Copy(stored, result, stored.Length);
            for (ulong i = start; i < start + count; i++) result[i] = value;
            Put(key, result);
        }
    }

    public partial class ShellKey
    {
        public ShellKey SetFaceRGBColorsByRange(ulong in_start, ulong in_count, RGBColor in_color) =>
            Change<ShellKey, ShellKit>(k => k.PutRange("FaceColors", in_start, in_count, in_color));

        public ShellKey SetFaceVisibilitiesByRange(ulong in_start, ulong in_count, bool in_state) =>
            Change<ShellKey, ShellKit>(k => k.PutRange("FaceVisibilities", in_start, in_count, in_state));
    }
}
