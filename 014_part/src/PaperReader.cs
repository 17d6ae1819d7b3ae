/// <summary>
/// Consumes one optional integer parameter and discards its value.
/// </summary>
internal static class PaperReader
{
    public const string PaperTag = "PP";

    public static void SkipPaper(PlotStreamReader parameterAcc)
    {
        int param;
        parameterAcc.ReadInteger(out param);
    }
}
