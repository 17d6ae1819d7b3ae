/*
 * Static helpers that return a fixed record size and dispose a value only when it is not null.
 */
using System;

internal static class ResourceHelper {
    public static int GetRecordSize() {
        return 24;
    }

    public static void SafeDispose(j resource) {
        if (resource != null) {
            ((IDisposable)resource).Dispose();
        }
    }
}
