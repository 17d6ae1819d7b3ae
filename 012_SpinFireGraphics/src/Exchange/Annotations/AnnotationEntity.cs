using System;
using System.Collections.Generic;

namespace SpinFire.Physics
{
    /// <summary>
    /// The values of an Exchange PMI annotation entity, read from the data the Exchange reader
    /// holds for the entity. A read succeeds only when the entity holds an annotation of the asked
    /// kind; otherwise it is false with the reason in the error message.
    /// </summary>
    public static class AnnotationEntity
    {
        public enum Group { Unknown, Text, Dimension, Arrow, FCF, Datum, Roughness, Weld, Table, CircleCenter, GDT }

        public enum SubGroup
        {
            Unknown, UnknownMaxValue,
            DatumIdent, DatumTarget, DatumMaxValue,
            DimensionDistance, DimensionDistanceOffset, DimensionDistanceCumulate, DimensionChamfer, DimensionSlope, DimensionOrdinate,
            DimensionRadius, DimensionRadiusTangent, DimensionRadiusCylinder, DimensionRadiusEdge, DimensionDiameter, DimensionDiameterTangent,
            DimensionDiameterCylinder, DimensionDiameterEdge, DimensionDiameterCone, DimensionLength, DimensionLengthCurvilinear,
            DimensionLengthCircular, DimensionAngle, DimensionMaxValue,
            FeatureControlFrame, FeatureControlFrameMaxValue,
            WeldLine, WeldSpot, WeldMaxValue,
            OtherSymbolUser, OtherSymbolUtility, OtherSymbolCustom, OtherGeometricReference, OtherMaxValue
        }

        /// <summary>The geometric characteristic a tolerance controls.</summary>
        public enum ObjectType
        {
            None, Straightness, Flatness, Circularity, Cylindricity, LineProfile, SurfaceProfile, Angularity, Perpendicularity,
            Parallelism, Position, Concentricity, Symmetry, CircularRunout, TotalRunout
        }

        public enum ModifierType { None, MaximumMaterial, LeastMaterial, ProjectedTolerance, Free, RegardlessOfFeatureSize, TangentPlane, StatisticalTolerance }

        public enum AreaOrLengthType { None, ToleranceAreaDiameter, ToleranceAreaRadius, ToleranceAreaSpherical }

        /// <summary>A plain annotation: its group, subgroup, texts and attributes.</summary>
        public class AnnotationEntitySimple
        {
            public Group Group { get; set; }
            public SubGroup SubGroup { get; set; }
            public List<string> Text { get; set; } = new List<string>();
            public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        }

        public class AnnotationEntityHole
        {
            public double FirstDiameter { get; set; }
            public double FirstDepth { get; set; }
            public double SecondDiameter { get; set; }
            public double SecondDepth { get; set; }
            public double ThirdDiameter { get; set; }
            public double ThirdDepth { get; set; }
            public double FourthDiameter { get; set; }
            public double FourthDepth { get; set; }
            public int NumberOfDiameters { get; set; }
            public List<string> NoteTexts { get; set; } = new List<string>();
            public List<string> CoordinateEntitiesNotes { get; set; } = new List<string>();
        }

        /// <summary>A datum reference of a tolerance with its material condition.</summary>
        public class Tolerance
        {
            public string Datum { get; set; }
            public ModifierType MaterialConditionModifierValue { get; set; }
        }

        /// <summary>The modifiers of a tolerance value: zone shape, material condition and the values shown with it.</summary>
        public class ToleranceModifierGroup
        {
            public AreaOrLengthType TolerancesAreaOrLengthCalculationValue { get; set; }
            public ModifierType MaterialConditionModifierValue { get; set; }
            public string MainToleranceDisplay { get; set; }
            public double MainToleranceValue { get; set; }
            public double TolerancesAreaOrLengthCalculationFirstValue { get; set; }
            public double? TolerancesAreaOrLengthCalculationSecondValue { get; set; }
            public string LengthDisplay { get; set; }
            public double LengthValue { get; set; }
            public string ModifierValuesZoneDisplay { get; set; }
            public double ModifierValuesZoneValue { get; set; }
            public double? ModifierValuesZoneMaterialConditionLocation { get; set; }
            public string ModifierValuesSecondaryDisplay { get; set; }
            public double ModifierValuesSecondaryValue { get; set; }
            public string ModifierValuesMaterialCondition { get; set; }
            public double ModifierValuesMaterialConditionValue { get; set; }
        }

        public class FeatureControlFrame
        {
            public ObjectType Type { get; set; }
            public string Value { get; set; }
            public List<Tolerance> PrimaryDatums { get; set; } = new List<Tolerance>();
            public List<Tolerance> SecondaryDatums { get; set; } = new List<Tolerance>();
            public List<Tolerance> TertiaryDatums { get; set; } = new List<Tolerance>();
            public bool ModifierGroupEnable { get; set; }
            public ToleranceModifierGroup MainToleranceModifierGroup { get; set; } = new ToleranceModifierGroup();
            public ToleranceModifierGroup AdditionalToleranceModifierGroup { get; set; } = new ToleranceModifierGroup();
        }

        public class OtherGeometricTolerance
        {
            public ObjectType Type { get; set; }
            public List<string> Text { get; set; } = new List<string>();
        }

        public class Tolerances
        {
            public List<FeatureControlFrame> FeatureControlFrames { get; set; } = new List<FeatureControlFrame>();
            public List<OtherGeometricTolerance> OtherGeometricTolerances { get; set; } = new List<OtherGeometricTolerance>();
        }

        public class Frame
        {
            public Tolerances Tolerances { get; set; } = new Tolerances();
        }

        /// <summary>A geometric-tolerance text: the texts around it and its frames.</summary>
        public class AnnotationEntityEnhancedText
        {
            public string BeforeText { get; set; }
            public string AfterText { get; set; }
            public string AboveText { get; set; }
            public string BelowText { get; set; }
            public List<Frame> Frames { get; set; } = new List<Frame>();
        }

        /// <summary>The values of a weld arrow on its two sides.</summary>
        public class AnnotationEntityDimensionArrow
        {
            public double ArrowSideValue { get; set; }
            public double ArrowSideLongitudinalValue { get; set; }
            public double ArrowSideStaggeredValue { get; set; }
            public double OtherSideValue { get; set; }
            public double OtherSideLongitudinalValue { get; set; }
            public double OtherSideStaggeredValue { get; set; }
            public List<string> CoordinateEntitiesNotes { get; set; } = new List<string>();
        }

        public class AnnotationEntityDimensionCircle
        {
            public double Diameter { get; set; }
            public List<string> CoordinateEntitiesNotes { get; set; } = new List<string>();
        }

        public static bool GetAnnotationEntitySimple(IntPtr entity, ref AnnotationEntitySimple data, ref string errorMessage) =>
            Read(entity, ref data, ref errorMessage, "simple");

        public static bool GetAnnotationEntityHole(IntPtr entity, ref AnnotationEntityHole data, ref string errorMessage) =>
            Read(entity, ref data, ref errorMessage, "hole");

        public static bool GetAnnotationEntityEnhancedText(IntPtr entity, ref AnnotationEntityEnhancedText data, ref string errorMessage) =>
            Read(entity, ref data, ref errorMessage, "tolerance text");

        public static bool GetAnnotationEntityDimensionArrow(IntPtr entity, ref AnnotationEntityDimensionArrow data, ref string errorMessage) =>
            Read(entity, ref data, ref errorMessage, "weld arrow");

        public static bool GetAnnotationEntityDimensionCircle(IntPtr entity, ref AnnotationEntityDimensionCircle data, ref string errorMessage) =>
            Read(entity, ref data, ref errorMessage, "circle");

        /// <summary>The entity's annotation values when they are of the asked kind; false with the reason otherwise.</summary>
        internal static bool Read<T>(IntPtr entity, ref T data, ref string errorMessage, string kind) where T : class
        {
            if (HPS.Exchange.Entity.GetData(entity) is T found)
            {
                data = found;
                return true;
            }
            errorMessage = $"The entity holds no {kind} annotation.";
            return false;
        }
    }
}
