/*
 * Defines or replaces a downloaded glyph. It reads a one-byte code, or two bytes in Double label
 * mode, and turns it into a string key. It then reads stroke pairs into the point list at the same
 * index as that key. _commandLabels and _pChar are parallel lists, so entries are added to or
 * cleared from both together.
 */
using System.Collections.Generic;
using System.Text;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Download character (single or double byte code, followed by its stroke points).</summary>
internal static class GlyphDefinition
{
    public const string GlyphCode = "DL";

    /// <summary>Execute DL.</summary>
    public static void ApplyGlyphDefinition(PlotStreamReader reader, FrameState plotter)
    {
        // With no code at all, every downloaded glyph is removed.
        if (!reader.ReadInteger(out int value))
        {
            plotter._commandLabels.Clear();
            plotter._pChar.Clear();
            return;
        }

        // Codes outside 0 to 255 are ignored, and the rest of the parameters are left unread.
        if (value < 0 || value > 255)
        {
            return;
        }

        List<byte> temp = new List<byte>();
        temp.Add((byte)value);
        if (plotter._labelMode == FrameState.FrameType.Double)
        {
            if (!reader.ReadInteger(out int value2))
            {
                return;
            }

            if (value2 < 0 || value2 > 255)
            {
                return;
            }

            temp.Add((byte)value2);
        }

        // A single code byte maps directly to one character, double-byte codes are decoded as UTF-8,
        // and the result is used as the glyph's key.
        string label = plotter._labelMode == FrameState.FrameType.Double
            ? Encoding.UTF8.GetString(temp.ToArray())
            : ((char)value).ToString();

        //See if label exists.
        int labelPos = -1;
        for (int i = 0; i < plotter._commandLabels.Count; i++)
        {
            if (plotter._commandLabels[i] == label)
            {
                labelPos = i;
                break;
            }
        }

        int endPos;
        if (labelPos < 0)
        {
            plotter._commandLabels.Add(label);
            plotter._pChar.Add(new List<Point2F>());
            endPos = plotter._commandLabels.Count - 1;
        }
        else
        {
            // Redefining an existing code discards its old points.
            plotter._pChar[labelPos].Clear();
            endPos = labelPos;
        }

        int start = 0;
        int pos = 0;

        while (true)
        {
            if (!reader.ReadInteger(out int val))
            {
                break;
            }

            // Values pair up as (x, y). A value of -128 resets the pairing and drops a dangling x,
            // so 2 3 -128 5 6 gives (2,3),(5,6), while 1 -128 4 5 gives only (4,5).
            if (val == -128)
            {
                pos = 0;
            }
            else if (pos == 0)
            {
                start = val;
                pos++;
            }
            else
            {
                plotter._pChar[endPos].Add(new Point2F(start, val));
                pos = 0;
            }
        }
    }
}
