/// <summary>
/// Holds a private static flag and a Priority enumeration ranked from Low at 0 to Critical at 3.
/// </summary>
internal static class StateHolder {
    private static bool state;

    public enum Priority : int {
        Low = 0,
        Medium = 1,
        High = 2,
        Critical = 3,
    }
}
