/// <summary>
/// Reads an optional method integer and an optional scaling integer into the frame's line-end
/// settings, with fallbacks when either is missing.
/// </summary>
internal static class LayoutReader
{
    public const string LayoutTag = "LM";

    public static void ReadLayout(PlotStreamReader parameterAcc, FrameState context)
    {
        int p;
        if (!parameterAcc.ReadInteger(out p))
        {
            context.lineEndMethod = FrameState.FrameType.LM_PREDEFINED;
            context.lineEndScaling = 0;
            return;
        }

        context.lineEndMethod = (FrameState.FrameType)p;

        int ss;
        if (!parameterAcc.ReadInteger(out ss))
        {
            // A method given without a scaling value still resets scaling to 0.
            context.lineEndScaling = 0;
            return;
        }

        context.lineEndScaling = ss;
    }
}
