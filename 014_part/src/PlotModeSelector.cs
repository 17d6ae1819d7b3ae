/// <summary>
/// Stores the mode as FrameState.ip in state.hm, which BitmapDecoder.DispatchDecode switches on.
/// </summary>
internal static class PlotModeSelector
{
    public static void SetPlotMode(int mode, FrameState state)
    {
        state.hm = (FrameState.ip)mode;
    }
}
