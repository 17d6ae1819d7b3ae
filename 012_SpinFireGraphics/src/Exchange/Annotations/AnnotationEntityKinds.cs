using System;
using System.Collections.Generic;

namespace SpinFire.Physics
{
    /// <summary>A dimension annotation: its kind, values, symbols and texts.</summary>
    public static class AnnotationEntitySimpleDimension
    {
        public enum Type
        {
            Distance, DistanceOffset, Length, LengthCurvilinear, Angle, Radius, RadiusTangent, RadiusCylinder, RadiusEdge,
            Diameter, DiameterTangent, DiameterCylinder, DiameterEdge, DiameterCone, Chamfer, Slope
        }

        /// <summary>How a dual (secondary) value is shown beside the main one.</summary>
        public enum DualType { None, Below, Fractional, SideBySide }

        /// <summary>The symbol shown with a dimension value.</summary>
        public enum ValueType
        {
            Unknown, None, ProjectionToleranceZone, MaxMaterial, LeastMaterial, FreeState, Ohm, Centerline, Depth, Counterbore,
            Countersunk, CircularRunout, SurfaceProfile, LineProfile, Flatness, Straight, TotalRunout, Symmetry, Perpendicular,
            Parallel, Cylindric, Concentric, Circular, Angular, Position, Slope, Square, Diameter, SDiameter, Radius, SRadius,
            CRadius, Arrow, ConicalTaper, Degree, Envelope, GreaterOrEqual, LowerOrEqual, Micro, NoActualSize, PlusMinus, ST,
            SetAfter, TangentPlane, ThreadPrefix, Unequally, UpTriangle
        }

        /// <summary>One value of a dimension with its format, tolerances and texts (ValueKind: 0 true, 1 fake numeric, 2 fake alphanumeric).</summary>
        public struct ValueData
        {
            public int ValueKind { get; set; }
            public bool IsDecimal { get; set; }
            public int Accuracy { get; set; }
            public int ToleranceAccuracy { get; set; }
            public string FakeValue { get; set; }
            public double SuperiorNumericalTolerance { get; set; }
            public double InferiorNumericalTolerance { get; set; }
            public string SuperiorAlphanumericalTolerance { get; set; }
            public string InferiorAlphanumericalTolerance { get; set; }
            public string BeforeText { get; set; }
            public string AfterText { get; set; }
            public string AboveText { get; set; }
            public string BelowText { get; set; }
            public int Option { get; set; }
            public double Delta { get; set; }
        }

        public class Data
        {
            public Type DimensionType { get; set; }
            public ValueData MainDimensionValue { get; set; }
            public ValueData? SecondaryDimensionValue { get; set; }
            public DualType DualDimensionType { get; set; }
            public double MainValue { get; set; }
            public ValueType MainSymbol { get; set; }
            public ValueType AdditionalSymbol { get; set; }
            public string Prefix { get; set; }
            public string Suffix { get; set; }
            public double ChamferSecondValue { get; set; }
        }

        public static bool GetAnnotationEntitySimpleDimension(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "dimension");
    }

    /// <summary>A roughness note: its fields, mode text and the kinds of roughness it gives.</summary>
    public static class AnnotationEntityNote
    {
        public enum AnnotationType { Basic, MachiningRequired, MachiningProhibited }

        public enum ToleranceMode
        {
            None, MultiDirectional, ApproximatelyCircular, ApproximatelyRadial, Particulate, AngularInBothDirections,
            ApproximatelyParallel, ApproximatelyPerpendicular
        }

        public enum ToleranceContactArea { BasedOnSurfaceTexture, BasedOnSurfaceTextureAndAllSurfacesAround, BasedOnBasicContact, BasedOnAllSurfacesAround }

        public class Data
        {
            public List<string> Fields { get; set; } = new List<string>();
            public string ModeText { get; set; }
            public AnnotationType Type { get; set; }
            public ToleranceMode Mode { get; set; }
            public ToleranceContactArea ContactArea { get; set; }
        }

        public static bool GetAnnotationEntityNote(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "note");
    }

    /// <summary>A table (column) annotation: its note lines and file links.</summary>
    public static class AnnotationEntityColumn
    {
        public class Data
        {
            public List<string> NoteLines { get; set; } = new List<string>();
            public List<string> FileLinks { get; set; } = new List<string>();
        }

        public static bool GetAnnotationEntityColumn(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "table");
    }

    public static class AnnotationEntityLeader
    {
        public class Data
        {
            public string AnnotationText { get; set; }
        }

        public static bool GetAnnotationEntityLeader(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "leader");
    }

    /// <summary>A weld (junction) annotation: the texts above and below its line and its file links.</summary>
    public static class AnnotationEntityJunction
    {
        public class Data
        {
            public string UpText { get; set; }
            public string DownText { get; set; }
            public List<string> FileLinks { get; set; } = new List<string>();
        }

        public static bool GetAnnotationEntityJunction(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "weld");
    }

    public static class AnnotationEntitySurfaceProfile
    {
        public class Data
        {
            public string UpperText { get; set; }
            public string LowerText { get; set; }
            public string AboveText { get; set; }
            public string BelowText { get; set; }
            public string BeforeText { get; set; }
            public string AfterText { get; set; }
        }

        public static bool GetAnnotationEntitySurfaceProfile(IntPtr entity, ref Data data, ref string errorMessage) =>
            AnnotationEntity.Read(entity, ref data, ref errorMessage, "surface profile");
    }
}
