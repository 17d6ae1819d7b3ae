/*
 * Stores a user dash pattern in one of eight numbered slots. The slot number and each pattern
 * value are taken as absolute values. At most 20 values are kept, though any further values are
 * still read off the stream. Each slot is written to both its _ul and its _pul field, each as its
 * own array from ToArray.
 */
using System;
using System.Collections.Generic;

/// <summary>User linetype — defines the dash pattern for a line-type slot.</summary>
internal static class DashPattern
{
    public const string DashPatternCode = "UL";

    /// <summary>Execute UL.</summary>
    public static void ApplyDashPattern(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadInteger(out int lineNumber))
        {
            // With no slot number, ResetLines is called instead.
            plotter.ResetLines();
            return;
        }

        // A slot of -3 is treated as slot 3.
        lineNumber = Math.Abs(lineNumber);
        List<float> temp = new List<float>();

        while (true)
        {
            if (!reader.ReadDecimal(out float pattern))
            {
                break;
            }

            // Values past the 20th are consumed so they are not left for the next command.
            if (temp.Count < 20)
            {
                temp.Add(Math.Abs(pattern));
            }
        }

        // A slot number with no values keeps its old pattern.
        if (temp.Count <= 0)
        {
            return;
        }

        // A slot number of 0 or above 8 is read but changes nothing.
        switch (lineNumber)
        {
            case 1:
                plotter._ul1 = temp.ToArray();
                plotter._pul1 = temp.ToArray();
                break;
            case 2:
                plotter._ul2 = temp.ToArray();
                plotter._pul2 = temp.ToArray();
                break;
            case 3:
                plotter._ul3 = temp.ToArray();
                plotter._pul3 = temp.ToArray();
                break;
            case 4:
                plotter._ul4 = temp.ToArray();
                plotter._pul4 = temp.ToArray();
                break;
            case 5:
                plotter._ul5 = temp.ToArray();
                plotter._pul5 = temp.ToArray();
                break;
            case 6:
                plotter._ul6 = temp.ToArray();
                plotter._pul6 = temp.ToArray();
                break;
            case 7:
                plotter._ul7 = temp.ToArray();
                plotter._pul7 = temp.ToArray();
                break;
            case 8:
                plotter._ul8 = temp.ToArray();
                plotter._pul8 = temp.ToArray();
                break;
        }
    }
}
