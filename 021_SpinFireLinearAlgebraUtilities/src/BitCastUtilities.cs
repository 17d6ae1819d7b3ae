/*
 * Reinterprets the raw bits of float and double values as integers of the same size and back
 * again, reading through a cast pointer with no numeric conversion; for example, 1.0f gives
 * 1065353216 (0x3F800000).
 */
using System.Runtime.CompilerServices;

namespace SpinFire.LinearAlgebra.Utilities;

internal static class BitCastUtilities
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe int FloatToInt32Bits(float d) => *(int*)&d;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe float Int32BitsToFloat(int i) => *(float*)&i;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe long DoubleToInt64Bits(double d) => *(long*)&d;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe double Int64BitsToDouble(long i) => *(double*)&i;
}
