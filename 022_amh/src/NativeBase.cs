/// <summary>
/// Base type for native handles. IsEnabled is a shared static switch that starts as true.
/// </summary>
internal class NativeBase {
	public NativeBase() {
	}

	public static bool IsEnabled = true;
}
