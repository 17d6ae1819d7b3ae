/*
 * Private flags for sides, with Both (3) equal to Front | Back.
 */
using System;

internal static class FlagDefinitions {
    [Flags]
    private enum ShapeFlags {
        Empty = 0,
        Front = 1,
        Back = 2,
        Both = 3,
    }
}
