/// <summary>
/// Consumes one optional integer mode parameter and discards its value.
/// </summary>
internal static class TrailerReader
{
    public const string TrailerTag = "TR";

    public static void ReadTrailer(PlotStreamReader parameterAcc)
    {
        int mode;
        parameterAcc.ReadInteger(out mode);
    }
}
