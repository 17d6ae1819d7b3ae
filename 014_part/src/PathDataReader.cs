/*
 * Decodes an encoded polyline from raw bytes. Marker bytes switch seven-bit decoding, the pen,
 * pen-up or absolute mode. Any other byte begins an x,y pair read with ReadEncodedNumber, relative
 * to the pen point unless '=' came first. Points collect in temp until FlushPolyline adds them to
 * the last polygon subpath or draws them. The stream end or any failed number read ends the
 * command.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Polyline encoded — decodes an encoded coordinate list from the parameter bytes.
/// </summary>
internal static class PathDataReader
{
    public const string PathCode = "PE";

    /// <summary>
    /// A run of fewer than two points stays in temp. Otherwise the pen point ends at the run's last
    /// point and temp is emptied.
    /// </summary>
    private static void FlushPolyline(ref List<Point2F> temp, FrameState plotter)
    {
        if (temp.Count < 2)
        {
            return;
        }

        if (plotter.PolygonMode)
        {
            plotter._polygon[plotter._polygon.Count - 1].AddRange(temp);
        }
        else
        {
            plotter.DrawPolyline(temp.ToArray());
        }

        plotter._penPoint = temp[temp.Count - 1];
        temp.Clear();
    }

    public static void ParsePathData(PlotStreamReader reader, FrameState plotter)
    {
        int pen = 0;
        bool down = false;
        bool switchFlag = false;
        bool running = true;
        List<Point2F> temp = new List<Point2F>();
        long paramLimit = reader.Length;

        while (running && reader.Position < paramLimit)
        {
            byte value = reader.ReadByte();
            // Carriage return, line feed, tab and space are skipped between tokens.
            if (value == 13 || value == 10 || value == 9 || value == 32)
            {
                continue;
            }

            switch (value)
            {
                // Once seen, seven-bit mode stays on for the rest of this command.
                case 55: // 7 (seven-bit mode)
                    down = true;
                    continue;
                case 58: // : (pen)
                    if (reader.ReadEncodedNumber(down, pen, out float penF))
                    {
                        // In polygon mode the pen number is read and then ignored.
                        if (plotter.PolygonMode)
                        {
                            continue;
                        }

                        int penIndex = (int)penF;
                        if (penIndex < 0 || penIndex >= plotter._pens.Length)
                        {
                            continue;
                        }

                        // The run so far is flushed first, so it is drawn with the old pen's color
                        // and width.
                        FlushPolyline(ref temp, plotter);
                        plotter._penColor = plotter._pens[penIndex].Color;
                        plotter._penWidth = plotter._pens[penIndex].Thickness;
                    }
                    else
                    {
                        running = false; // first non-numeric value ends the command
                    }

                    continue;
                case 60: // <
                    // '<' lifts the pen: with line type None, the next point only moves the pen,
                    // after which the type becomes Solid again.
                    plotter._lineType = PlotterLineType.None;
                    FlushPolyline(ref temp, plotter);
                    continue;
                case 62: // >
                    if (reader.ReadEncodedNumber(down, pen, out float penW))
                    {
                        // '>' sets the number passed to later decodes; the value read here is
                        // decoded with the previous one.
                        pen = (int)penW;
                    }
                    else
                    {
                        running = false; // first non-numeric value ends the command
                    }

                    continue;
                case 61: // =
                    switchFlag = true;
                    continue;
                default:
                    reader.Position--; // back up to re-read the byte as a number

                    if (reader.ReadEncodedNumber(down, pen, out float vx) &&
                        reader.ReadEncodedNumber(down, pen, out float vy))
                    {
                        Point2F newPoint;
                        if (switchFlag)
                        {
                            newPoint = new Point2F(vx, vy);
                            switchFlag = false;
                        }
                        else
                        {
                            // In relative mode, pen (100,50) and pair (10,-5) give (110,45).
                            newPoint = new Point2F(plotter._penPoint.X + vx, plotter._penPoint.Y + vy);
                        }

                        if (plotter._lineType == PlotterLineType.Solid)
                        {
                            // A new run starts with the current pen point, so the first segment is
                            // drawn from it.
                            if (temp.Count == 0)
                            {
                                temp.Add(plotter._penPoint);
                            }

                            temp.Add(newPoint);
                        }

                        plotter._penPoint = newPoint;
                        plotter._lineType = PlotterLineType.Solid;
                    }
                    else
                    {
                        running = false; // first non-numeric value ends the command
                    }

                    continue;
            }
        }

        FlushPolyline(ref temp, plotter);
    }
}
