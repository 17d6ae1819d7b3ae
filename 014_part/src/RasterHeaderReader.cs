/// <summary>
/// Accepts only count 6 or at least 18 with enough bytes remaining, then reads six bytes into gx,
/// gy, gz and the bit counts ha, hb and hc that BitmapDecoder uses. A 6-byte header sets hd, he and
/// hf to 2^bits−1 (255 for 8 bits) and zeroes hg to hi, while longer headers read six Int16 values.
/// </summary>
internal static class RasterHeaderReader
{
    public static void ReadRasterHeader(PlotStreamReader reader, int count, FrameState state)
    {
        if (count != 6 && count < 18) {
            return;
        }

        // Only 6 or 18 bytes are checked and read, even when count is larger.
        if (reader.Length - reader.Position < (count == 6 ? 6 : 18)) {
            return;
        }

        state.gx = reader.ReadByte();
        state.gy = (FrameState.iq)reader.ReadByte();
        state.gz = reader.ReadByte();
        state.ha = reader.ReadByte();
        state.hb = reader.ReadByte();
        state.hc = reader.ReadByte();
        if (count == 6) {
            state.hd = (short)((1 << state.ha) - 1);
            state.he = (short)((1 << state.hb) - 1);
            state.hf = (short)((1 << state.hc) - 1);
            state.hg = 0;
            state.hh = 0;
            state.hi = 0;
            return;
        }

        if (count >= 18) {
            state.hd = reader.ReadInt16();
            state.he = reader.ReadInt16();
            state.hf = reader.ReadInt16();
            state.hg = reader.ReadInt16();
            state.hh = reader.ReadInt16();
            state.hi = reader.ReadInt16();
        }
    }
}
