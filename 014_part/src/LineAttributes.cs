/// <summary>Line attributes.</summary>
internal static class LineAttributes
{
    public const string LineAttributesCode = "LA";

    /// <summary>Execute LA.</summary>
    public static void ApplyLineAttributes(PlotStreamReader reader, FrameState plotter)
    {
        bool read = false;
        while (true)
        {
            // Reads (kind, value) pairs until one is incomplete. Each pair updates the origin
            // fields, which are static on FrameState and therefore shared by every instance.
            if (!reader.ReadInteger(out int offset) || !reader.ReadDecimal(out float value))
            {
                break;
            }

            read = true;
            // Other kinds are skipped. Values are truncated to int before the enum cast.
            switch ((PlotterLabelOrigin)offset)
            {
                case PlotterLabelOrigin.Horizontal:
                    FrameState._origin = (PlotterHOrigin)(int)value;
                    break;
                case PlotterLabelOrigin.Vertical:
                    FrameState._vOrigin = (PlotterVOrigin)(int)value;
                    break;
            }
        }

        // A single valid pair leaves the other origin unchanged.
        if (!read)
        {
            FrameState._origin = PlotterHOrigin.Left;
            FrameState._vOrigin = PlotterVOrigin.Bottom;
        }
    }
}
