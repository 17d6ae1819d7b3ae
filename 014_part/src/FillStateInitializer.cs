/*
 * Stores mode as FrameState.ir in state.hn and resets state.ho, state.hq and state.hr before
 * decoding.
 */
using System.Collections.Generic;

internal static class FillStateInitializer
{
    public static void InitializeFillState(int mode, FrameState state)
    {
        state.hn = (FrameState.ir)mode;
        state.ho = new List<byte>();
        state.hq = 0;
        state.hr = 0;
    }
}
