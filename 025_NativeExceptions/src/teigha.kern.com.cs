/*
 * Groups several separate pieces of native-facing code. Two disposable wrappers each hold a raw
 * native pointer and release it through a private helper. FireTracker, a SpinBase subclass, loads
 * or processes the points in ifr, adds their count to its batch and keeps up to 50 distinct Z
 * heights per set, which its readiness, fullness and height-spread checks then read. The rest is
 * plain data classes and enums for chart series, lookup tables that turn a float band or a slot
 * position into codes, and a 32-byte struct with a guarded copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class NativeAllocation : System.IDisposable
{
    private unsafe RawHandle* handle;

    public unsafe NativeAllocation()
    {
        // The result of Module1.cbk(8) is used as an 8-byte block, and its first 8 bytes are
        // zeroed only when the pointer is non-null.
        RawHandle* block = (RawHandle*)Module1.cbk(8ul);
        if (block != null)
        {
            *(long*)block = 0L;
        }
        // The pointer is stored even when it is null, so callers of GetHandle must check it before
        // dereferencing.
        this.handle = block;
    }

    private void Destroy()
    {
        this.a();
    }

    /// <summary>
    /// Only the disposing path releases through a(), so a call with false leaves the native block
    /// in place.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.a();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Finalization is suppressed only after a() has run through Dispose(true).
        System.GC.SuppressFinalize(this);
    }

    public unsafe RawHandle* GetHandle()
    {
        return this.handle;
    }
}

internal partial class FireTracker : SpinBase
{
    /// <summary>
    /// Accumulated and Threshold are running point counts that IsBatchFull compares, and IsActive
    /// must be true for a batch to count as full; new batches start inactive with both counts at
    /// zero.
    /// </summary>
    public class FireBatch
    {
        public bool IsActive;
        public int Accumulated;
        public int Threshold;

        public FireBatch()
        {
            this.IsActive = false;
            this.Accumulated = 0;
            this.Threshold = 0;
        }
    }

    private bool isEnabled;
    /// <summary>
    /// AddThreshold, AddAccumulated and IsBatchFull dereference this field without a null check, so
    /// it must be assigned before any of them runs.
    /// </summary>
    private FireTracker.FireBatch batch;
    private bool hasScaledValue;
    private double scaledValue;
    /// <summary>
    /// Each set holds at most 50 distinct Z values, because both callers of CollectHeights pass a
    /// limit of 50.
    /// </summary>
    private System.Collections.Generic.HashSet<float> accumulatedHeights;
    private System.Collections.Generic.HashSet<float> thresholdHeights;
    private bool isPrepared;

    /// <summary>
    /// Adds the Z of each point in ifr in order and stops as soon as the set reaches the limit. A
    /// repeated Z is not counted because HashSet.Add returns false for it. For example, with 49
    /// heights stored, the first new Z makes 50 and the loop returns.
    /// </summary>
    private void CollectHeights(ref System.Collections.Generic.HashSet<float> heights, int limit)
    {
        if (heights.Count == limit)
        {
            return;
        }
        for (int index = 0; index < ifr.Count; index++)
        {
            SpinFire.LinearAlgebra.Primitives.Point3F point = ifr[index];
            if (heights.Add(point.Z) && heights.Count == limit)
            {
                return;
            }
        }
    }

    private void AddThreshold()
    {
        FireTracker.FireBatch current = this.batch;
        // The threshold grows by the whole current point count, even when the height set is
        // already full and gains nothing.
        current.Threshold = ifr.Count + current.Threshold;
        this.CollectHeights(ref this.thresholdHeights, 50);
    }

    private void AddAccumulated()
    {
        FireTracker.FireBatch current = this.batch;
        current.Accumulated = ifr.Count + current.Accumulated;
        this.CollectHeights(ref this.accumulatedHeights, 50);
    }

    /// <summary>
    /// Mode a sends the points to f() and mode b sends them to g(). Any other mode processes
    /// nothing, but ifr is still cleared, so those points are dropped.
    /// </summary>
    private void ProcessPoints()
    {
        if (ifr.Count > 0)
        {
            if (ifm == SpinBase.FireMode.a)
            {
                this.f();
            }
            if (ifm == SpinBase.FireMode.b)
            {
                this.g();
            }
            ifr.Clear();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsReady()
    {
        return this.isPrepared && ifd && ifc;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsBatchFull()
    {
        FireTracker.FireBatch current = this.batch;
        // The batch is full when it is active and either Accumulated strictly exceeds Threshold or
        // 50 accumulated heights are stored. For example, 120 against 100 is full, while 100
        // against 100 is full only if 50 heights are stored.
        return current.IsActive && (current.Accumulated > current.Threshold || this.accumulatedHeights.Count == 50);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasClosePair()
    {
        // With fewer than two distinct heights there is no pair to compare, so the result is
        // false.
        int count = this.thresholdHeights.Count;
        if (count < 2)
        {
            return false;
        }
        // Every ordered pair is compared, including each height with itself. The method returns
        // true as soon as two heights differ by 0.15 or more. For example, {1.0, 1.1, 1.2} gives a
        // difference of 0.2 and returns true, while {1.0, 1.1} gives only 0.1 and returns false.
        float largest = float.MinValue;
        float[] heights = new float[count];
        this.thresholdHeights.CopyTo(heights);
        for (int first = 0; first < count; first++)
        {
            float current = heights[first];
            for (int second = 0; second < count; second++)
            {
                float difference = System.Math.Abs(current - heights[second]);
                if (difference > largest)
                {
                    if (!(difference < 0.15f))
                    {
                        return true;
                    }
                    largest = difference;
                }
            }
        }
        return largest >= 0.15f;
    }

    public void LoadPoints(SpinFire.LinearAlgebra.Primitives.Point3F[] points, System.Collections.Generic.List<int> indices)
    {
        // Rebuilds ifr from the points named by indices, in the order of indices. A repeated index
        // adds the same point twice, and an index outside points throws.
        this.ifr.Clear();
        for (int index = 0; index < indices.Count; index++)
        {
            this.ifr.Add(points[indices[index]]);
        }
        // Unlike ProcessPoints, this calls g() regardless of the current mode and leaves ifr
        // filled afterwards.
        this.g();
    }

    public SpinBase.FireMode GetMode()
    {
        return this.ifm;
    }

    /// <summary>
    /// The first call divides x() by the absolute value of the double behind the pointer and caches
    /// the result, so later calls ignore their argument. For example, x() of 10 with -4 gives 2.5,
    /// while a divisor of zero leaves x() unscaled.
    /// </summary>
    public unsafe double GetScaledValue(ScaleValue* value)
    {
        if (this.hasScaledValue)
        {
            return this.scaledValue;
        }
        double result = this.x();
        double divisor = System.Math.Abs(*(double*)value);
        if (divisor != 0d)
        {
            result = result / divisor;
        }
        this.scaledValue = result;
        this.hasScaledValue = true;
        return result;
    }

    /// <summary>
    /// The flag is set only after the fields are initialized, so base.Dispose(true) runs only if an
    /// exception escapes the try block. The cached value starts at 1 but is not used until
    /// hasScaledValue becomes true.
    /// </summary>
    public FireTracker()
    {
        bool constructed = false;
        try
        {
            this.hasScaledValue = false;
            this.scaledValue = 1d;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.Dispose(true);
            }
        }
    }
}

internal partial class NativeHandleHolder : System.IDisposable
{
    private unsafe NativeContext* context;

    /// <summary>
    /// Releases through b(), the same helper that Destroy uses, and only when disposing is true.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.b();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    public unsafe NativeContext* GetNativeHandle()
    {
        return this.context;
    }

    private void Destroy()
    {
        this.b();
    }
}

internal class ModelBase
{
    public ModelBase()
    {
    }
}

internal class Models : ModelBase
{
    public class LabelOptions
    {
        public string Label;
        public bool IsVisible;
        public bool IsSelected;

        public LabelOptions(string label, [MarshalAs(UnmanagedType.U1)] bool isVisible, [MarshalAs(UnmanagedType.U1)] bool isSelected)
        {
            this.Label = label;
            this.IsVisible = isVisible;
            this.IsSelected = isSelected;
        }
    }

    /// <summary>
    /// Data is stored as the same list reference that was passed in, so later changes to that list
    /// show through the descriptor.
    /// </summary>
    public class BufferDescriptor
    {
        public uint Offset;
        public uint Length;
        public bool IsCompressed;
        public System.Collections.Generic.List<byte> Data;

        public BufferDescriptor(uint offset, uint length, [MarshalAs(UnmanagedType.U1)] bool isCompressed, System.Collections.Generic.List<byte> data)
        {
            this.Offset = offset;
            this.Length = length;
            this.IsCompressed = isCompressed;
            this.Data = data;
        }
    }

    public class SamplingGrid
    {
        public double MinValue;
        public double MaxValue;
        public int[] Samples;

        /// <summary>
        /// The sample array starts with every count at zero, and a negative sampleCount throws when
        /// the array is created.
        /// </summary>
        public SamplingGrid(double minValue, double maxValue, int sampleCount)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.Samples = new int[sampleCount];
        }
    }

    public class Annotation
    {
        public string Text;
        public SpinFire.LinearAlgebra.Primitives.Point2D Origin;
        public int FontSize;
        public float OffsetX;
        public float OffsetY;
        public float ScaleX;
        public float ScaleY;

        public Annotation(string text, SpinFire.LinearAlgebra.Primitives.Point2D origin, int fontSize, float offsetX, float offsetY, float scaleX, float scaleY)
        {
            this.Text = text;
            this.Origin = origin;
            this.FontSize = fontSize;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
            this.ScaleX = scaleX;
            this.ScaleY = scaleY;
        }
    }

    public class Marker
    {
        public SpinFire.LinearAlgebra.Primitives.Point2D Center;
        public double Radius;
        public double Angle;
        public int Index;

        public Marker(SpinFire.LinearAlgebra.Primitives.Point2D center, double radius, double angle, int index)
        {
            this.Center = center;
            this.Radius = radius;
            this.Angle = angle;
            this.Index = index;
        }
    }

    /// <summary>
    /// Every argument is stored as given with no null checks, so Range, Caption, Marker and Points
    /// may all be null.
    /// </summary>
    public class ChartSeries
    {
        public Models.ShapeKind Kind;
        public System.Drawing.Color Color;
        public float Thickness;
        public Models.SamplingGrid Range;
        public Models.Annotation Caption;
        public Models.Marker Marker;
        public System.Collections.Generic.List<SpinFire.LinearAlgebra.Primitives.Point2D> Points;

        public ChartSeries(Models.ShapeKind kind, System.Drawing.Color color, float thickness, Models.SamplingGrid range, Models.Annotation caption, Models.Marker marker, System.Collections.Generic.List<SpinFire.LinearAlgebra.Primitives.Point2D> points)
        {
            this.Kind = kind;
            this.Color = color;
            this.Thickness = thickness;
            this.Range = range;
            this.Caption = caption;
            this.Marker = marker;
            this.Points = points;
        }
    }

    public enum ShapeKind : int
    {
        Unknown = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Maximum = 4,
    }

    /// <summary>
    /// Positions run top to bottom in rows of three, centre first and then left and right;
    /// GetPositionCodes maps each one to a row and a column.
    /// </summary>
    public enum SlotPosition : int
    {
        CenterTop = 0,
        LeftTop = 1,
        RightTop = 2,
        CenterMiddle = 3,
        LeftMiddle = 4,
        RightMiddle = 5,
        CenterBottom = 6,
        LeftBottom = 7,
        RightBottom = 8,
    }
}

internal static class PositionTables
{
    /// <summary>
    /// Each band excludes its lower bound and includes its upper bound. For example, 2.0 gives 0
    /// and 2.5 gives 53. A value of zero or below, above 8, or NaN falls through to 0, the same
    /// result as the first band.
    /// </summary>
    public static ColorAngle ToColorAngle(float value)
    {
        if (value > 0f && value <= 2f)
        {
            return (ColorAngle)0;
        }
        if (value > 2f && value <= 4f)
        {
            return (ColorAngle)53;
        }
        if (value > 4f && value <= 6f)
        {
            return (ColorAngle)106;
        }
        if (value > 6f && value <= 8f)
        {
            return (ColorAngle)211;
        }
        return (ColorAngle)0;
    }

    /// <summary>
    /// All three outputs are written through int casts, so none of the pointers may be null. Rows
    /// go from 1 at the top to 3 at the bottom and columns from 0 on the left to 2 on the right.
    /// The glyph codes are 7 to 9 across the top row, 4 to 6 across the middle and 1 to 3 across
    /// the bottom.
    /// </summary>
    public static unsafe void GetPositionCodes(Models.SlotPosition position, ColumnCode* column, RowCode* row, PixelLayout.GlyphCode* glyph)
    {
        switch (position)
        {
        case Models.SlotPosition.CenterTop:
            *(int*)row = 1;
            *(int*)column = 1;
            *(int*)glyph = 8;
            break;
        case Models.SlotPosition.LeftTop:
            *(int*)row = 1;
            *(int*)column = 0;
            *(int*)glyph = 7;
            break;
        case Models.SlotPosition.RightTop:
            *(int*)row = 1;
            *(int*)column = 2;
            *(int*)glyph = 9;
            break;
        case Models.SlotPosition.CenterMiddle:
            *(int*)row = 2;
            *(int*)column = 1;
            *(int*)glyph = 5;
            break;
        case Models.SlotPosition.LeftMiddle:
            *(int*)row = 2;
            *(int*)column = 0;
            *(int*)glyph = 4;
            break;
        case Models.SlotPosition.RightMiddle:
            *(int*)row = 2;
            *(int*)column = 2;
            *(int*)glyph = 6;
            break;
        case Models.SlotPosition.CenterBottom:
            *(int*)row = 3;
            *(int*)column = 1;
            *(int*)glyph = 2;
            break;
        case Models.SlotPosition.LeftBottom:
            *(int*)row = 3;
            *(int*)column = 0;
            *(int*)glyph = 1;
            break;
        case Models.SlotPosition.RightBottom:
            *(int*)row = 3;
            *(int*)column = 2;
            *(int*)glyph = 3;
            break;
        // Any value outside the enum gets the same codes as LeftBottom.
        default:
            *(int*)row = 3;
            *(int*)column = 0;
            *(int*)glyph = 1;
            break;
        }
    }
}

/// <summary>
/// The declared size of 32 bytes is larger than the single long field, so the full block is copied
/// by Module1.aec rather than by field assignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[UnsafeValueType]
internal struct AlignedBlock
{
    private long storage;

    [SpecialName]
    public static unsafe void CopyFrom(AlignedBlock* target, AlignedBlock* source)
    {
        // A null target skips the copy silently, and source is passed to Module1.aec without any
        // check.
        if (target != null)
        {
            Module1.aec(target, source);
        }
    }
}
