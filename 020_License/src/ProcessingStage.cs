/// <summary>
/// Stages numbered 0 to 5 in declared order, where Unset is zero and so the default.
/// </summary>
internal enum ProcessingStage
{
    Unset,
    Initial,
    Loading,
    Ready,
    Active,
    Closed,
}
