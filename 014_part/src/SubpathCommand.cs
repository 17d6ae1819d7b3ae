/*
 * Controls polygon mode. 0 clears the polygon, opens one empty subpath and turns the mode on. 1
 * closes the current subpath and opens another. 2 closes the current subpath and turns the mode
 * off. A missing argument counts as 0.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Polygon mode.</summary>
internal static class SubpathCommand
{
    public const string SubpathCode = "PM";

    /// <summary>Execute PM.</summary>
    public static void ApplySubpathCommand(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadInteger(out int type))
        {
            type = 0;
        }

        switch (type)
        {
            case 0: //Start
                plotter._polygon.Clear();
                plotter._polygon.Add(new List<Point2F>());
                plotter.PolygonMode = true;
                break;
            case 1: //Continue
                // Closing appends the subpath's first point, so (0,0),(5,0),(5,5) becomes
                // (0,0),(5,0),(5,5),(0,0). Empty subpaths stay empty.
                if (plotter._polygon.Count > 0 && plotter._polygon[plotter._polygon.Count - 1].Count > 0)
                {
                    plotter._polygon[plotter._polygon.Count - 1]
                        .Add(plotter._polygon[plotter._polygon.Count - 1][0]);
                }

                // Line type None lets the next PE point only move the pen before the new subpath
                // starts filling.
                plotter._lineType = PlotterLineType.None;
                plotter._polygon.Add(new List<Point2F>());
                break;
            case 2: //End
                if (plotter._polygon.Count > 0 && plotter._polygon[plotter._polygon.Count - 1].Count > 0)
                {
                    plotter._polygon[plotter._polygon.Count - 1]
                        .Add(plotter._polygon[plotter._polygon.Count - 1][0]);
                }

                plotter.PolygonMode = false;
                break;
        }
    }
}
