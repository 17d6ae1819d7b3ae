/*
 * Turns raster row bytes into channel values appended to state.ho, reading state.ha, state.hb and
 * state.hc bits per entry. DispatchDecode chooses by state.hm: one path replaces state.hp with
 * reader.r(count), and the other patches state.hp in place from control bytes. Both act only when
 * state.gy is FrameState.iq.d, and both count rows in state.hr.
 */
using System.Collections;

internal static class BitmapDecoder
{
    /// <summary>
    /// Bits come from the BitArray least significant first within each byte and are packed low bit
    /// first, so bits true,false,true with bitCount 3 give 1+4=5.
    /// </summary>
    private static byte ReadBits(int bitCount, BitArray bits, ref int index)
    {
        byte result = 0;
        for (int bit = 0; bit < bitCount; bit++) {
            if (bits.Get(index)) {
                result += (byte)(1 << bit);
            }

            index++;
        }

        return result;
    }

    private static void DecodeUncompressed(PlotStreamReader reader, int count, FrameState state)
    {
        if (state.gy == FrameState.iq.d) {
            state.hr += 1;
            state.hp = reader.r(count);
            // hq grows only if it was zero on entry, so the first row after a reset sets it to
            // that row's entry count.
            int pixelStep = state.hq == 0 ? 1 : 0;
            BitArray bits = new BitArray(state.hp);
            int index = 0;
            // Stops when a whole entry no longer fits; at 8,8,8 bits a 7-byte row gives two
            // entries and 8 bits are dropped.
            while (index + state.ha + state.hb + state.hc <= bits.Count) {
                byte red = BitmapDecoder.ReadBits(state.ha, bits, ref index);
                state.ho.Add(red);
                byte green = BitmapDecoder.ReadBits(state.hb, bits, ref index);
                state.ho.Add(green);
                byte blue = BitmapDecoder.ReadBits(state.hc, bits, ref index);
                state.ho.Add(blue);
                state.hq += pixelStep;
            }
        }
    }

    private static void DecodeDeltaRow(PlotStreamReader reader, int count, FrameState state)
    {
        if (state.gy == FrameState.iq.d) {
            state.hr += 1;
            int offset = 0;
            // consumed counts every byte read, but count is checked only before each control byte.
            for (int consumed = 0; consumed < count; consumed++) {
                if (reader.Position >= reader.Length) {
                    break;
                }

                byte control = reader.ReadByte();
                // The top three bits give 1 to 8 bytes to replace and the low five bits give a
                // skip, so 0x43 skips 3 and replaces 3.
                int replaceCount = (control >> 5) + 1;
                int skip = control & 0x1f;
                // A skip of 31 adds the following bytes while each is 255: 31, then 255, then 4
                // gives 290.
                if (skip == 31) {
                    do {
                        if (reader.Position >= reader.Length) {
                            break;
                        }

                        control = reader.ReadByte();
                        consumed++;
                        skip += control;
                    } while (control == 255);
                }

                offset += skip;
                for (int i = 0; i < replaceCount; i++) {
                    if (reader.Position >= reader.Length) {
                        break;
                    }

                    control = reader.ReadByte();
                    consumed++;
                    // Out-of-range writes are dropped, but offset still advances.
                    if (state.hp != null && offset >= 0 && offset < state.hp.Length) {
                        state.hp[offset] = control;
                    }

                    offset++;
                }
            }

            if (state.hp == null) {
                return;
            }

            BitArray bits = new BitArray(state.hp);
            int index = 0;
            while (index + state.ha + state.hb + state.hc <= bits.Count) {
                byte red = BitmapDecoder.ReadBits(state.ha, bits, ref index);
                state.ho.Add(red);
                byte green = BitmapDecoder.ReadBits(state.hb, bits, ref index);
                state.ho.Add(green);
                byte blue = BitmapDecoder.ReadBits(state.hc, bits, ref index);
                state.ho.Add(blue);
            }
        }
    }

    public static void DispatchDecode(PlotStreamReader reader, int count, FrameState state)
    {
        switch (state.hm) {
            case FrameState.ip.a:
            BitmapDecoder.DecodeUncompressed(reader, count, state);
            break;
            case FrameState.ip.d:
            BitmapDecoder.DecodeDeltaRow(reader, count, state);
            break;
        }
    }
}
