// Stand-in for the HOOPS Visualize renderer (HPS): value types (points, vectors, colours, rectangles, planes),
// the object type enum and the kit base. Plain data with the arithmetic callers use.
using System;
using System.Collections.Generic;

namespace HPS
{
    public enum Type
    {
        None, GenericMask, World, UTF8, EventDispatcher, EventHandler, EventNotifier, UpdateNotifier, SearchResults,
        FontSearchResults, SelectionResults, SelectionItem, TreeContext, LineGlyphElement, Kit, Key, Control, Event,
        Operator, Canvas, Layout, View, Model, Database, Geometry, SegmentKey, IncludeKey, StyleKey, ReferenceKey,
        WindowKey, ApplicationWindowKey, OffScreenWindowKey, StandAloneWindowKey, PortfolioKey, ShellKey, MeshKey,
        LineKey, InfiniteLineKey, PolygonKey, TextKey, MarkerKey, CircleKey, CircularArcKey, CircularWedgeKey,
        EllipseKey, EllipticalArcKey, NURBSCurveKey, NURBSSurfaceKey, SphereKey, CylinderKey, GridKey, CuttingSectionKey,
        DistantLightKey, SpotlightKey, GlyphDefinition, TextureDefinition, ImageDefinition, LinePatternDefinition,
        MaterialPaletteDefinition, ShaderDefinition, CubeMapDefinition, NamedStyleDefinition, ComponentPath,
        Component, CADModel, Capture, Filter, ExchangeComponent, ExchangeCADModel, ExchangeView, ExchangeSheet,
        ExchangeFilter, ExchangeCapture, ExchangeProductOccurrence, ConditionalExpressionTerm, ConditionalExpressionNot,
        ConditionalExpressionAnd, ConditionalExpressionOr, ConditionalExpressionXor, StringMetadata, IntegerMetadata,
        UnsignedIntegerMetadata, DoubleMetadata, TimeMetadata, INVALID, INVALID_TYPE = INVALID,
        STYLE_SEGMENT = StyleKey, TEXT_SEGMENT = TextKey, MODEL_REFERENCE = ReferenceKey,
        // Shorter names some callers use for the same expression kinds.
        ConditionalExpression = ConditionalExpressionTerm, ConditionalNot = ConditionalExpressionNot,
        ConditionalAnd = ConditionalExpressionAnd, ConditionalOr = ConditionalExpressionOr, ConditionalEqual = ConditionalExpressionXor
    }

    public partial struct Point
    {
        public float x, y, z;
        public Point(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Point(float x, float y) : this(x, y, 0) { }
        public Point(Vector v) : this(v.x, v.y, v.z) { }
        public static Point operator +(Point p, Vector v) => new Point(p.x + v.x, p.y + v.y, p.z + v.z);
        public static Point operator -(Point p, Vector v) => new Point(p.x - v.x, p.y - v.y, p.z - v.z);
        public static Vector operator -(Point a, Point b) => new Vector(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Point operator *(Point p, float s) => new Point(p.x * s, p.y * s, p.z * s);
        public static Point operator /(Point p, float s) => new Point(p.x / s, p.y / s, p.z / s);
        public static bool operator ==(Point a, Point b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Point a, Point b) => !(a == b);
        public override bool Equals(object o) => o is Point p && p == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 1) ^ (z.GetHashCode() << 2);
        public Point Midpoint(Point p) => new Point((x + p.x) / 2, (y + p.y) / 2, (z + p.z) / 2);
        public static Point Midpoint(Point a, Point b) => a.Midpoint(b);
        public static Point Origin() => new Point(0, 0, 0);
        public static Point Zero() => Origin();
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public static partial class Coordinate
    {
        public enum Space { Object, World, WorkingWorld, Camera, Normalized, Screen, InnerWindow, InnerPixel, Window, Pixel, Pixels = Pixel }
    }

    public partial struct WindowPoint
    {
        public float x, y, z;
        public WindowPoint(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public WindowPoint(float x, float y) : this(x, y, 0) { }
        public static implicit operator Point(WindowPoint p) => new Point(p.x, p.y, p.z);
        public static explicit operator WindowPoint(Point p) => new WindowPoint(p.x, p.y, p.z);
        public static bool operator ==(WindowPoint a, WindowPoint b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(WindowPoint a, WindowPoint b) => !(a == b);
        public override bool Equals(object o) => o is WindowPoint p && p == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 1) ^ (z.GetHashCode() << 2);
    }

    public partial struct Vector
    {
        public float x, y, z;
        public Vector(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector(Point p) : this(p.x, p.y, p.z) { }
        public static Vector XAxis() => new Vector(1, 0, 0);
        public static Vector YAxis() => new Vector(0, 1, 0);
        public static Vector ZAxis() => new Vector(0, 0, 1);
        public static Vector Zero() => new Vector(0, 0, 0);
        public float Length() => (float)Math.Sqrt(x * x + y * y + z * z);
        public float LengthSquared() => x * x + y * y + z * z;
        public float Magnitude() => Length();
        public Vector Normalize(bool check, float epsilon) => Normalize(epsilon);
        public float Length2D() => (float)Math.Sqrt(x * x + y * y);
        public float SquaredLength() => x * x + y * y + z * z;
        public Vector Normalize() { float l = Length(); if (l > 0) { x /= l; y /= l; z /= l; } return this; }
        public Vector Normalize(float epsilon) { float l = Length(); if (l > epsilon) { x /= l; y /= l; z /= l; } else { x = y = z = 0; } return this; }
        public Vector Normalize(bool check) => Normalize();
        public Vector Cross(Vector v) => new Vector(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        public float Dot(Vector v) => x * v.x + y * v.y + z * v.z;
        public static Vector operator +(Vector a, Vector b) => new Vector(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector operator -(Vector a, Vector b) => new Vector(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector operator -(Vector a) => new Vector(-a.x, -a.y, -a.z);
        public static Vector operator *(Vector a, float s) => new Vector(a.x * s, a.y * s, a.z * s);
        public static Vector operator *(float s, Vector a) => new Vector(a.x * s, a.y * s, a.z * s);
        public static Vector operator /(Vector a, float s) => new Vector(a.x / s, a.y / s, a.z / s);
        public static bool operator ==(Vector a, Vector b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector a, Vector b) => !(a == b);
        public override bool Equals(object o) => o is Vector v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 1) ^ (z.GetHashCode() << 2);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public partial struct Plane
    {
        public float a, b, c, d;
        public Plane(float a, float b, float c, float d) { this.a = a; this.b = b; this.c = c; this.d = d; }
        public Plane(Vector normal, Point point) : this(normal.x, normal.y, normal.z, -(normal.x * point.x + normal.y * point.y + normal.z * point.z)) { }
        public Plane(Point point, Vector normal) : this(normal, point) { }
        public static Plane Zero() => new Plane(0, 0, 0, 0);
    }

    public partial struct RGBColor
    {
        public float red, green, blue;
        public RGBColor(float red, float green, float blue) { this.red = red; this.green = green; this.blue = blue; }
        public static bool operator ==(RGBColor a, RGBColor b) => a.red == b.red && a.green == b.green && a.blue == b.blue;
        public static bool operator !=(RGBColor a, RGBColor b) => !(a == b);
        public override bool Equals(object o) => o is RGBColor c && c == this;
        public override int GetHashCode() => red.GetHashCode() ^ (green.GetHashCode() << 1) ^ (blue.GetHashCode() << 2);
    }

    /// <summary>A colour as four bytes.</summary>
    public partial struct RGBA32Color
    {
        public byte red, green, blue, alpha;
        public RGBA32Color(byte red, byte green, byte blue, byte alpha) { this.red = red; this.green = green; this.blue = blue; this.alpha = alpha; }
        public RGBA32Color(byte red, byte green, byte blue) : this(red, green, blue, 255) { }
    }

    public partial struct RGBAColor
    {
        public RGBAColor(RGBA32Color c) : this(c.red / 255f, c.green / 255f, c.blue / 255f, c.alpha / 255f) { }
        public float red, green, blue, alpha;
        public RGBAColor(float red, float green, float blue, float alpha) { this.red = red; this.green = green; this.blue = blue; this.alpha = alpha; }
        public RGBAColor(float red, float green, float blue) : this(red, green, blue, 1) { }
        public RGBAColor(float gray) : this(gray, gray, gray, 1) { }
        public RGBAColor(RGBColor c, float alpha) : this(c.red, c.green, c.blue, alpha) { }
        public RGBAColor(RGBColor c) : this(c, 1) { }
        public static explicit operator RGBColor(RGBAColor c) => new RGBColor(c.red, c.green, c.blue);
        public static bool operator ==(RGBAColor a, RGBAColor b) => a.red == b.red && a.green == b.green && a.blue == b.blue && a.alpha == b.alpha;
        public static bool operator !=(RGBAColor a, RGBAColor b) => !(a == b);
        public override bool Equals(object o) => o is RGBAColor c && c == this;
        public override int GetHashCode() => red.GetHashCode() ^ (green.GetHashCode() << 1) ^ (blue.GetHashCode() << 2) ^ (alpha.GetHashCode() << 3);
        public static RGBAColor Black() => new RGBAColor(0, 0, 0, 1);
        public static RGBAColor White() => new RGBAColor(1, 1, 1, 1);
    }

    public partial struct Rectangle
    {
        public float left, right, bottom, top;
        public Rectangle(float left, float right, float bottom, float top) { this.left = left; this.right = right; this.bottom = bottom; this.top = top; }
        public static Rectangle FullWindow() => new Rectangle(-1, 1, -1, 1);
    }

    public partial struct IntRectangle
    {
        public int left, right, bottom, top;
        public IntRectangle(int left, int right, int bottom, int top) { this.left = left; this.right = right; this.bottom = bottom; this.top = top; }
    }

    public partial struct SimpleSphere
    {
        public Point center;
        public float radius;
        public SimpleSphere(Point center, float radius) { this.center = center; this.radius = radius; }
    }

    public partial struct SimpleCuboid
    {
        public Point min, max;
        public SimpleCuboid(Point min, Point max) { this.min = min; this.max = max; }
        public bool IsValid() => min.x <= max.x && min.y <= max.y && min.z <= max.z;
        public static SimpleCuboid Invalid() => new SimpleCuboid(new Point(float.MaxValue, float.MaxValue, float.MaxValue), new Point(-float.MaxValue, -float.MaxValue, -float.MaxValue));
        public Point Center() => min.Midpoint(max);
        public Vector Diagonal() => max - min;
        public SimpleCuboid Merge(Point p) => new SimpleCuboid(new Point(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z)), new Point(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z)));
        public SimpleCuboid Merge(SimpleCuboid c) => Merge(c.min).Merge(c.max);
    }

    /// <summary>Base of every kit: a value holder. What is set is kept under its name and read back by Show.</summary>
    public partial class Kit : Object
    {
        internal Dictionary<string, object> bag = new Dictionary<string, object>();

        public Kit() : base(IntPtr.Zero, false) { }

        /// <summary>Takes the kit a renderer call handed back through a handle.</summary>
        public Kit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        internal Kit Copy()
        {
            var k = (Kit)Activator.CreateInstance(GetType());
            k.CopyFrom(this);
            return k;
        }

        internal override void CopyFrom(Object other)
        {
            if (other is Kit k && !ReferenceEquals(k, this)) bag = new Dictionary<string, object>(k.bag);
        }

        internal void Put(string key, object value) { bag[key] = value; }
        internal bool Has(string key) => bag.ContainsKey(key);
        internal void Remove(string key) { bag.Remove(key); }

        internal bool Show<T>(string key, out T value)
        {
            if (bag.TryGetValue(key, out var v) && v is T t) { value = t; return true; }
            value = default(T);
            return false;
        }

        internal T Get<T>(string key) => Show(key, out T v) ? v : default(T);

        public override bool Empty() => bag.Count == 0;
        public override void Reset() { bag.Clear(); }
        public override Type ObjectType() => HPS.Type.Kit;
        public bool Equals(Kit other) => other != null && other.GetType() == GetType() && bag.Count == other.bag.Count && System.Linq.Enumerable.All(bag, kv => other.bag.TryGetValue(kv.Key, out var v) && Same(kv.Value, v));

        private static bool Same(object a, object b) =>
            a is Array x && b is Array y ? x.Length == y.Length && System.Linq.Enumerable.SequenceEqual(System.Linq.Enumerable.Cast<object>(x), System.Linq.Enumerable.Cast<object>(y)) : Equals(a, b);
    }
}
