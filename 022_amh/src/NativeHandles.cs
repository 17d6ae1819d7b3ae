/// <summary>
/// Static holder for an ot* table pointer and an initialization flag.
/// </summary>
internal static class NativeHandles {
	private static unsafe ot* nativeTable;
	private static bool initialized;

	static NativeHandles() {
	}
}
