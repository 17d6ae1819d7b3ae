/*
 * Sorts the parts of a 3D assembly into Match, No Match and Not Available against a user-built
 * tree of rules on CAD attributes and physical properties (volume, area, centre of mass), then
 * recolors each part and fills one DataTable per outcome. Analyze drives the run: it restores
 * geometry left by an earlier run, builds table columns, gathers each part's physical values and
 * attributes, and asks EvaluatePartAgainstComputeCriteria for a verdict. That verdict comes from
 * EvaluateListOfRules and EvaluateRuleTree, which call EvaluateRule and the typed comparers, where
 * null means a rule could not be evaluated. The view-to-geometry map is the shared state that lets
 * Reset undo the coloring. Rules, HasAnyPhysicalRule and HasAnyCADRule must be set before Analyze,
 * since they decide the columns and which data is collected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using MathNet.Numerics;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Analysis.RuleBasedColoring;

public sealed class RuleBasedColoringModel
{
    /// <summary>
    /// Reads and writes Viewer3DSettings.Default directly, so the value is shared by every instance
    /// and by anything else that reads the setting; it is applied only when MatchColorType is
    /// Specific.
    /// </summary>
    public static Color MatchColor
    {
        get => Viewer3DSettings.Default.RuleBasedMatchColor;
        set => Viewer3DSettings.Default.RuleBasedMatchColor = value;
    }

    /// <summary>
    /// Backed by the same settings object as MatchColor; it is used only when NoMatchColorType is
    /// Specific.
    /// </summary>
    public static Color NoMatchColor
    {
        get => Viewer3DSettings.Default.RuleBasedNoMatchColor;
        set => Viewer3DSettings.Default.RuleBasedNoMatchColor = value;
    }

    /// <summary>
    /// Backed by the settings object; with the constructor's default NotAvailableColorType of
    /// Specific, this color is what unevaluable parts get unless the type is changed.
    /// </summary>
    public static Color NotAvailableColor
    {
        get => Viewer3DSettings.Default.RuleBasedNotAvailableColor;
        set => Viewer3DSettings.Default.RuleBasedNotAvailableColor = value;
    }

    /// <summary>
    /// A Like rule matches when GetLevenshteinDistance returns less than this, so only a distance
    /// of 0 or 1 counts as a match.
    /// </summary>
    private const int DistanceTolerance = 2;
    /// <summary>
    /// Maximum absolute difference allowed on each axis by EvaluateCentroidRule; it applies to
    /// centroids after Analyze has converted them into the model's length unit.
    /// </summary>
    private const double TraceCoordinateTolerance = 0.000001;

    private const float notAvailableAlpha = 0.2f;

    /// <summary>
    /// Holds, for each view, the geometry data it had before coloring; Reset puts it back and
    /// empties the map, and ResetEnabled is true while any entry remains.
    /// </summary>
    private readonly Dictionary<Graphics3DView, GeometryData> _graphics3DViewGeometryDataMap;
    private readonly Graphics3DModel _graphics3DModel;

    /// <summary>
    /// Analyze clears and refills this with the four fixed column names on every run, even when the
    /// physical columns are not added to the tables.
    /// </summary>
    public List<string> ColumnsToTranslate { get; }
    /// <summary>
    /// When false, Analyze adds no Volume, Area or CenterOfMass columns and skips
    /// GetPhysicalProperties, so volume and area stay 0 and the centroid stays at the origin.
    /// </summary>
    public bool HasAnyPhysicalRule { get; set; }
    /// <summary>
    /// When false, Analyze adds no attribute columns and passes an empty attribute list, so any CAD
    /// rule gives null and the part lands in Not Available.
    /// </summary>
    public bool HasAnyCADRule { get; set; }

    /// <summary>
    /// Rules as they appear in the view i.e. tree structure
    /// </summary>
    public List<RuleBasedColoringRuleModel> Rules { get; set; }

    /// <summary>
    /// All the items of the tree structure from the root node till the leaf node. This serves as the linear
    /// representation of the tree structure
    /// </summary>
    public List<RuleBasedColoringRuleModel> RuleBasedColoringRuleModel { get; set; }

    /// <summary>
    /// Analyze clears these three lists, then adds each processed part to exactly one of them
    /// according to its outcome.
    /// </summary>
    public List<AssemblyItemModel> MatchAssemblyItemModels { get; set; }
    public List<AssemblyItemModel> NoMatchAssemblyItemModels { get; set; }
    public List<AssemblyItemModel> NotAvailableAssemblyItemModels { get; set; }

    public RulePropertyType ColoRuleType { get; set; }
    /// <summary>
    /// Chooses what ProcessPartAssemblyItem does to a part of each outcome; the constructor sets
    /// the defaults.
    /// </summary>
    public ColorOptionType MatchColorType { get; set; }
    public ColorOptionType NoMatchColorType { get; set; }
    public ColorOptionType NotAvailableColorType { get; set; }

    /// <summary>
    /// Receives progress updates from Analyze only when isNotifyChanges is true, so it must be set
    /// before such a call.
    /// </summary>
    public IRuleBasedColoringViewModel RuleBasedColoringViewModel { get; set; }

    /// <summary>
    /// Analyze replaces these with new tables on each run; each holds one row per part with that
    /// outcome.
    /// </summary>
    public DataTable MatchDataTable { get; private set; }
    public DataTable NoMatchDataTable { get; private set; }
    public DataTable NotAvailableDataTable { get; private set; }

    public bool ResetEnabled => _graphics3DViewGeometryDataMap.Any();

    /// <summary>
    /// The value argument is the left side of the comparison: for a rule value of 10 and an
    /// attribute of 7, LessThan gives 7 &lt; 10, which is true. Operators other than the six
    /// listed, such as StartsWith, give false.
    /// </summary>
    private static bool GetCADCompareNumeric(RuleBasedColoringRuleModel ruleContext, int otherValue, int value)
    {
        switch (ruleContext.CompareFunction)
        {
            case CompareFunctionType.Equal:
                return otherValue.Equals(value);
            case CompareFunctionType.NotEqual:
                return !otherValue.Equals(value);
            case CompareFunctionType.LessThan:
                return value < otherValue;
            case CompareFunctionType.LessOrEqual:
                return value <= otherValue;
            case CompareFunctionType.GreaterThan:
                return value > otherValue;
            case CompareFunctionType.GreaterOrEqual:
                return value >= otherValue;
        }

        return false;
    }

    /// <summary>
    /// Same argument order as GetCADCompareNumeric. Equal and NotEqual use MathNet's relative
    /// almost-equality so tiny floating-point differences still count as equal, while the ordering
    /// operators compare exactly.
    /// </summary>
    private static bool GetCADCompareDecimal(RuleBasedColoringRuleModel ruleContext, double otherValue,
        double value)
    {
        switch (ruleContext.CompareFunction)
        {
            case CompareFunctionType.Equal:
                return Precision.AlmostEqualRelative(otherValue, value);
            case CompareFunctionType.NotEqual:
                return !Precision.AlmostEqualRelative(otherValue, value);
            case CompareFunctionType.LessThan:
                return value < otherValue;
            case CompareFunctionType.LessOrEqual:
                return value <= otherValue;
            case CompareFunctionType.GreaterThan:
                return value > otherValue;
            case CompareFunctionType.GreaterOrEqual:
                return value >= otherValue;
        }

        return false;
    }

    /// <summary>
    /// Picks the DataTable column type for a rule's property. Null, DateTime, Boolean and any
    /// unlisted type become string, so Translate stores such attribute values as raw text.
    /// </summary>
    private static Type GetCADType(MetadataType? type)
    {
        if (type == null)
        {
            return typeof(string);
        }

        switch (type.Value)
        {
            case MetadataType.String:
                return typeof(string);
            case MetadataType.Integer:
                return typeof(int);
            case MetadataType.UnsignedInteger:
                return typeof(uint);
            case MetadataType.Double:
                return typeof(double);
            case MetadataType.DateTime:
            case MetadataType.Boolean:
            default:
                return typeof(string);
        }
    }

    /// <summary>
    /// Run once per table and only when HasAnyPhysicalRule is set, so the columns exist when
    /// Translate writes volume, area and centroid into a row.
    /// </summary>
    private static void AddPhysicalPropertiesColumns(DataTable dataTable, string volumeColumnName,
        string areaColumnName, string centroidColumnName)
    {
        dataTable.Columns.Add(volumeColumnName, typeof(double));
        dataTable.Columns.Add(areaColumnName, typeof(double));
        dataTable.Columns.Add(centroidColumnName, typeof(Point3D));
    }

    /// <summary>
    /// Widens or narrows a bound by a percentage: with a tolerance of 10 and a value of 50,
    /// LessThan and LessOrEqual give 0.9 × 50 = 45, and every other operator, including Equal,
    /// gives 1.1 × 50 = 55.
    /// </summary>
    private static double GetToleranceValue(RuleBasedColoringRuleModel ruleModelContext, double toleranceValue, double value)
    {
        if (ruleModelContext.CompareFunction is CompareFunctionType.LessThan or CompareFunctionType.LessOrEqual)
        {
            value = (1 - (toleranceValue / 100)) * value;
        }
        else
        {
            value = (1 + (toleranceValue / 100)) * value;
        }

        return value;
    }

    /// <summary>
    /// RuleValue is expected as "x,y,z". A component that fails to parse becomes 0, and each
    /// coordinate must lie within 1e-6 absolutely. Only EqualTo and NotEqualTo are supported; every
    /// other operator gives false, as does a value with fewer than three components.
    /// </summary>
    private static bool EvaluateCentroidRule(RuleBasedColoringRuleModel ruleModel, in Point3D value)
    {
        // Each comma-separated part is parsed with the current culture, and any part beyond the
        // third is ignored; "10,0" yields only two parts and so gives false.
        var ruleModelComponentCoordinate = ruleModel.RuleValue.Split(',').Select(x =>
        {
            double.TryParse(x, out var value);
            return value;
        }).ToArray();
        if (ruleModelComponentCoordinate.Length < 3)
        {
            return false;
        }

        switch (ruleModel.CompareFunction)
        {
            case CompareFunctionType.Equal:
                return Precision.AlmostEqual(ruleModelComponentCoordinate[0], value.X, TraceCoordinateTolerance) &&
                       Precision.AlmostEqual(ruleModelComponentCoordinate[1], value.Y, TraceCoordinateTolerance) &&
                       Precision.AlmostEqual(ruleModelComponentCoordinate[2], value.Z, TraceCoordinateTolerance);
            case CompareFunctionType.NotEqual:
                return !Precision.AlmostEqual(ruleModelComponentCoordinate[0], value.X, TraceCoordinateTolerance) ||
                       !Precision.AlmostEqual(ruleModelComponentCoordinate[1], value.Y, TraceCoordinateTolerance) ||
                       !Precision.AlmostEqual(ruleModelComponentCoordinate[2], value.Z, TraceCoordinateTolerance);
        }

        return false;
    }

    /// <summary>
    /// CenterOfMass rules go to EvaluateCentroidRule, which never returns null. Any other property
    /// name except "Volume" is compared with the area. For example, a Volume rule LessThan "500"
    /// against a volume of 320 gives 320 &lt; 500, which is true.
    /// </summary>
    private static bool? EvaluatePhysicalRule(RuleBasedColoringRuleModel ruleContext, double volume, double area,
        in Point3D centroid)
    {
        if (ruleContext.PropertyName == "CenterOfMass")
        {
            return EvaluateCentroidRule(ruleContext, centroid);
        }

        // The rule value is parsed with the rule's own CultureInfo, and an unparsable value makes
        // the rule unevaluable (null) rather than false.
        if (!double.TryParse(ruleContext.RuleValue, NumberStyles.Number, ruleContext.CultureInfo, out var value))
        {
            return null;
        }

        return GetCADCompareDecimal(ruleContext, value,
            ruleContext.PropertyName == "Volume" ? volume : area);
    }

    /// <summary>
    /// Compares a physical value (volume, or area for any other name) on the left with the CAD
    /// attribute named by OtherPropertyName on the right. It returns null if the attribute is
    /// missing, its declared type is not numeric, or a value fails to parse.
    /// </summary>
    private static bool? EvaluateCadRuleAgainstValue(List<AttributesModel> attributes, RuleBasedColoringRuleModel ruleContext, double volume, double area)
    {
        var propertyAttributesModel = attributes.Find(x => x.Name.Equals(ruleContext.OtherPropertyName));
        if (propertyAttributesModel is null ||
            ruleContext.OtherValueMetadataType is MetadataType.String or MetadataType.DateTime or MetadataType.Boolean)
        {
            return null;
        }

        if (!double.TryParse(propertyAttributesModel.Value, NumberStyles.Number, ruleContext.CultureInfo,
                out var value))
        {
            return null;
        }

        // With a percentage, RuleValue holds the tolerance and widens the attribute value. For
        // example, a volume of 100, an attribute of 90 and 10 percent with GreaterThan give 90 ×
        // 1.1 = 99, so 100 > 99 is true.
        if (ruleContext.IsPercentage)
        {
            // The tolerance is parsed with the current culture, not the rule's CultureInfo.
            if (!double.TryParse(ruleContext.RuleValue, out var toleranceValue))
            {
                return null;
            }

            value = GetToleranceValue(ruleContext, toleranceValue, value);
        }

        return GetCADCompareDecimal(ruleContext, value,
            ruleContext.PropertyName == "Volume" ? volume : area);
    }

    /// <summary>
    /// The value of the <see cref="AttributesModel"/> based on the cad file should never be <i>null</i>. The assumption
    /// that if one wants to use cad rules, cad file will be available. This method evaluates the rule against the
    /// value available in the cad file.
    /// </summary>
    private static bool? EvaluateCadRule(List<AttributesModel> attributes, RuleBasedColoringRuleModel ruleModel)
    {
        // Compares the attribute named PropertyName with the literal RuleValue. The name lookup is
        // an exact, case-sensitive string match, and a missing attribute gives null.
        var propertyAttributesModel = attributes.Find(x => x.Name.Equals(ruleModel.PropertyName));
        if (propertyAttributesModel is null)
        {
            return null;
        }

        // ReSharper disable once SwitchStatementMissingSomeEnumCasesNoDefault check the bottom for handling the other cases
        switch (ruleModel.CADValueMetadataType)
        {
            // All string operators are case-sensitive, and an operator not listed here makes the
            // rule unevaluable (null).
            case MetadataType.String:
                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return propertyAttributesModel.Value.Equals(ruleModel.RuleValue);
                    case CompareFunctionType.NotEqual:
                        return !propertyAttributesModel.Value.Equals(ruleModel.RuleValue);
                    case CompareFunctionType.StartsWith:
                        return propertyAttributesModel.Value.StartsWith(ruleModel.RuleValue);
                    case CompareFunctionType.EndsWith:
                        return propertyAttributesModel.Value.EndsWith(ruleModel.RuleValue);
                    case CompareFunctionType.Contains:
                        return propertyAttributesModel.Value.Contains(ruleModel.RuleValue);
                    case CompareFunctionType.NotContains:
                        return !propertyAttributesModel.Value.Contains(ruleModel.RuleValue);
                    case CompareFunctionType.Like:
                        return propertyAttributesModel.Value.GetLevenshteinDistance(ruleModel.RuleValue) <
                            DistanceTolerance;
                }

                return null;
            case MetadataType.DateTime:
            {
                // Both dates are parsed with the rule culture's date format, and the attribute is
                // the left side, so LessThan means the attribute date is earlier than the rule
                // date.
                if (!DateTime.TryParse(ruleModel.RuleValue, ruleModel.CultureInfo.DateTimeFormat,
                        DateTimeStyles.AllowWhiteSpaces, out var ruleModelValue))
                {
                    return null;
                }

                if (!DateTime.TryParse(propertyAttributesModel.Value, ruleModel.CultureInfo.DateTimeFormat,
                        DateTimeStyles.AllowWhiteSpaces, out var attributesModelValue))
                {
                    return null;
                }

                var comparison =
                    DateTime.Compare(attributesModelValue, ruleModelValue);
                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return comparison == 0; // A == B => 0
                    case CompareFunctionType.NotEqual:
                        return comparison != 0; // A != B => != 0
                    case CompareFunctionType.LessThan:
                        return comparison < 0; // A < B => -1
                    case CompareFunctionType.LessOrEqual:
                        return comparison <= 0; // A <= B => -1 or 0
                    case CompareFunctionType.GreaterThan:
                        return comparison > 0; // A > B => 1
                    case CompareFunctionType.GreaterOrEqual:
                        return comparison >= 0; // A >= B => 1 or 0
                }

                return null;
            }
            // Both sides must parse as booleans (true or false, any letter case), or the result is
            // null.
            case MetadataType.Boolean:
            {
                if (!bool.TryParse(ruleModel.RuleValue, out var ruleModelValue))
                {
                    return null;
                }

                if (!bool.TryParse(propertyAttributesModel.Value, out var attributesModelValue))
                {
                    return null;
                }

                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return ruleModelValue == attributesModelValue;
                    case CompareFunctionType.NotEqual:
                        return ruleModelValue != attributesModelValue;
                }

                // Unlike the other types, an unsupported operator gives false here, so the part is
                // counted as No Match rather than Not Available.
                return false;
            }
            // Both integer kinds are parsed as int, so a value outside int's range fails to parse
            // and gives null.
            case MetadataType.Integer:
            case MetadataType.UnsignedInteger:
                if (!int.TryParse(ruleModel.RuleValue, out var ruleModelIntegerValue))
                {
                    return null;
                }

                if (!int.TryParse(propertyAttributesModel.Value, out var attributesModelIntegerValue))
                {
                    return null;
                }

                // The rule value is passed as otherValue, so the attribute is the left side of the
                // comparison.
                return GetCADCompareNumeric(ruleModel, ruleModelIntegerValue, attributesModelIntegerValue);
            case MetadataType.Double:
                // Doubles are parsed with the current culture here, not the rule's CultureInfo
                // that the DateTime branch uses.
                if (!double.TryParse(ruleModel.RuleValue, out var ruleModelDoubleValue))
                {
                    return null;
                }

                if (!double.TryParse(propertyAttributesModel.Value, out var attributesModelDoubleValue))
                {
                    return null;
                }

                return GetCADCompareDecimal(ruleModel, ruleModelDoubleValue, attributesModelDoubleValue);
        }

        // Reached for a null or unlisted CADValueMetadataType.
        return null;
    }

    /// <summary>
    /// Used only when OtherPropertyType is set. It compares the attribute named PropertyName either
    /// with a physical value or with a second attribute named OtherPropertyName, and the attribute
    /// is always the left side.
    /// </summary>
    private static bool? EvaluateCadRule(List<AttributesModel> attributes, RuleBasedColoringRuleModel ruleModel, double volume = 0, double area = 0)
    {
        var propertyAttributesModel = attributes.Find(x => x.Name.Equals(ruleModel.PropertyName));
        if (propertyAttributesModel is null)
        {
            return null;
        }

        // Attribute against a physical value: the physical value is volume when OtherPropertyName
        // is "Volume", and area otherwise. For example, an attribute of 120, an area of 100 and 10
        // percent with GreaterOrEqual give 110, so 120 >= 110 is true.
        if (ruleModel.OtherPropertyType == RulePropertyType.Physical)
        {
            if (ruleModel.CADValueMetadataType is MetadataType.String or MetadataType.Boolean or MetadataType.DateTime)
            {
                return null;
            }

            if (!double.TryParse(propertyAttributesModel.Value, NumberStyles.Number, ruleModel.CultureInfo,
                    out var value))
            {
                return null;
            }

            var physicalValue = ruleModel.OtherPropertyName == "Volume" ? volume : area;
            if (ruleModel.IsPercentage)
            {
                if (!double.TryParse(ruleModel.RuleValue, out var toleranceValue))
                {
                    return null;
                }

                physicalValue = GetToleranceValue(ruleModel, toleranceValue, physicalValue);
            }

            return GetCADCompareDecimal(ruleModel, physicalValue, value);
        }

        // Attribute against attribute: both must be present. RuleValue is read here only as a
        // percentage tolerance, and only by the Integer and Double branches.
        var otherPropertyAttributesModel =
            attributes.Find(x => x.Name.Equals(ruleModel.OtherPropertyName));
        if (otherPropertyAttributesModel is null)
        {
            return null;
        }

        // ReSharper disable once SwitchStatementMissingSomeEnumCasesNoDefault check the bottom for handling the other cases
        switch (ruleModel.CADValueMetadataType)
        {
            // String, DateTime and Boolean comparisons ignore IsPercentage.
            case MetadataType.String:
                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return propertyAttributesModel.Value.Equals(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.NotEqual:
                        return !propertyAttributesModel.Value.Equals(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.StartsWith:
                        return propertyAttributesModel.Value.StartsWith(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.EndsWith:
                        return propertyAttributesModel.Value.EndsWith(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.Contains:
                        return propertyAttributesModel.Value.Contains(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.NotContains:
                        return !propertyAttributesModel.Value.Contains(otherPropertyAttributesModel.Value);
                    case CompareFunctionType.Like:
                        return propertyAttributesModel.Value.GetLevenshteinDistance(
                                   otherPropertyAttributesModel.Value) < DistanceTolerance;
                }

                return null;
            case MetadataType.DateTime:
            {
                if (!DateTime.TryParse(propertyAttributesModel.Value, ruleModel.CultureInfo.DateTimeFormat,
                        DateTimeStyles.AllowWhiteSpaces, out var attributesModelValue))
                {
                    return null;
                }

                if (!DateTime.TryParse(otherPropertyAttributesModel.Value, ruleModel.CultureInfo.DateTimeFormat,
                        DateTimeStyles.AllowWhiteSpaces, out var otherValue))
                {
                    return null;
                }

                var comparison =
                    DateTime.Compare(attributesModelValue, otherValue);
                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return comparison == 0; // A == B => 0
                    case CompareFunctionType.NotEqual:
                        return comparison != 0; // A != B => != 0
                    case CompareFunctionType.LessThan:
                        return comparison < 0; // A < B => -1
                    case CompareFunctionType.LessOrEqual:
                        return comparison <= 0; // A <= B => -1 or 0
                    case CompareFunctionType.GreaterThan:
                        return comparison > 0; // A > B => 1
                    case CompareFunctionType.GreaterOrEqual:
                        return comparison >= 0; // A >= B => 1 or 0
                }

                return null;
            }
            case MetadataType.Boolean:
            {
                if (!bool.TryParse(propertyAttributesModel.Value, out var attributesModelValue))
                {
                    return null;
                }

                if (!bool.TryParse(otherPropertyAttributesModel.Value, out var otherValue))
                {
                    return null;
                }

                switch (ruleModel.CompareFunction)
                {
                    case CompareFunctionType.Equal:
                        return attributesModelValue == otherValue;
                    case CompareFunctionType.NotEqual:
                        return attributesModelValue != otherValue;
                }

                // An unsupported operator gives false here rather than null, as in the literal
                // overload.
                return false;
            }
            case MetadataType.Integer:
            case MetadataType.UnsignedInteger:
                if (!int.TryParse(propertyAttributesModel.Value, out var attributesModelIntegerValue))
                {
                    return null;
                }

                if (!int.TryParse(otherPropertyAttributesModel.Value, out var otherValueIntegerValue))
                {
                    return null;
                }

                // Integers go through the decimal comparer, so Equal is a relative almost-equality
                // and a percentage can produce a fraction. For example, 40 with 5 percent and
                // GreaterThan gives 42, so an attribute of 41 is false.
                if (ruleModel.IsPercentage)
                {
                    if (!double.TryParse(ruleModel.RuleValue, out var toleranceValue))
                    {
                        return null;
                    }

                    var toleranceOtherValueInteger = GetToleranceValue(ruleModel, toleranceValue, otherValueIntegerValue);
                    return GetCADCompareDecimal(ruleModel, toleranceOtherValueInteger, attributesModelIntegerValue);
                }

                return GetCADCompareDecimal(ruleModel, otherValueIntegerValue, attributesModelIntegerValue);
            case MetadataType.Double:
                if (!double.TryParse(propertyAttributesModel.Value, out var attributesModelDoubleValue))
                {
                    return null;
                }

                if (!double.TryParse(otherPropertyAttributesModel.Value, out var otherValueDoubleValue))
                {
                    return null;
                }

                // The tolerance widens the second attribute's value, never the first.
                if (ruleModel.IsPercentage)
                {
                    if (!double.TryParse(ruleModel.RuleValue, out var toleranceValue))
                    {
                        return null;
                    }

                    otherValueDoubleValue = GetToleranceValue(ruleModel, toleranceValue, otherValueDoubleValue);
                }

                return GetCADCompareDecimal(ruleModel, otherValueDoubleValue, attributesModelDoubleValue);
        }

        return null;
    }

    /// <summary>
    /// This evaluates the rule against the value.
    /// </summary>
    /// <returns>
    /// <p>
    /// null - One of the following condition satisfies: <br/>
    /// a) A property mentioned on the rule is absent in either 3D view or in cad file.<br/>
    /// b) Rule involves comparing with value which is absent either in 3D view or in cad file.<br/>
    /// c) If the given rule involves comparing between different property type for eg. comparing physical property with non present CAD property.<br/>
    /// d) Cannot be evaluated with given rule.
    /// </p>
    /// <p>
    /// true - matches the given rule<br/>
    /// false - does not matches the rule
    /// </p>
    /// </returns>
    private static bool? EvaluateRule(RuleBasedColoringRuleModel ruleModel, List<AttributesModel> attributes, double volume,
        double area, in Point3D centroid)
    {
        // Dispatches on the pair of property types. Any PropertyType other than CAD or Physical
        // leaves value at null.
        bool? value = null;
        switch (ruleModel.PropertyType)
        {
            case RulePropertyType.CAD:
                if (ruleModel.OtherPropertyType != null)
                {
                    // A CAD property compared with another property, which may be a physical value
                    // or a second attribute.
                    return EvaluateCadRule(attributes, ruleModel, volume, area);
                }

                // With two arguments, C# binds to the overload that needs no default values, so
                // this is the comparison against the literal RuleValue.
                return EvaluateCadRule(attributes, ruleModel);
            case RulePropertyType.Physical:
                if (ruleModel.OtherPropertyType != null)
                {
                    // A physical property compared with a CAD attribute.
                    return EvaluateCadRuleAgainstValue(attributes, ruleModel, volume, area);
                }

                value = EvaluatePhysicalRule(ruleModel, volume, area, centroid);
                break;
        }

        return value;
    }

    /// <summary>
    /// Collects the leaves of a rule's subtree using an explicit stack. A rule with no children is
    /// returned as its own single leaf.
    /// </summary>
    private static List<RuleBasedColoringRuleModel> GetLeafRules(RuleBasedColoringRuleModel ruleModel)
    {
        if (ruleModel.Children == null || ruleModel.Children.Count == 0)
        {
            return [ruleModel];
        }

        var leafRules = new List<RuleBasedColoringRuleModel>();
        // The Stack constructor pushes the children in list order, so the last child is popped
        // first: for children [A, B] that are both leaves, the result is [B, A].
        var pendingRules = new Stack<RuleBasedColoringRuleModel>(ruleModel.Children);
        while (pendingRules.Any())
        {
            var currentRule = pendingRules.Pop();
            // A null or empty Children list counts as a leaf here.
            if (currentRule.Children == null || currentRule.Children.Count == 0)
            {
                leafRules.Add(currentRule);
            }
            else
            {
                foreach (var childRule in currentRule.Children)
                {
                    pendingRules.Push(childRule);
                }
            }
        }

        return leafRules;
    }

    /// <summary>
    /// Evaluates a rule and folds the results of its child subtrees into it in list order.
    /// </summary>
    private static bool? EvaluateRuleTree(RuleBasedColoringRuleModel ruleModel, List<AttributesModel> attributes, double volume, double area, in Point3D centroid)
    {
        // The rule's own value is the seed. Each child's whole subtree is then folded in by that
        // child's Relationship, including the first child's. For example, parent true, then child
        // one (And) false gives false, then child two (Or) true gives true.
        var value = EvaluateRule(ruleModel, attributes, volume, area, in centroid);
        // A null Children list or an unevaluable rule ends the fold at once; an empty list leaves
        // the rule's own value unchanged.
        if (ruleModel.Children == null || !value.HasValue)
        {
            return value;
        }

        foreach (var childRule in ruleModel.Children)
        {
            var childValue = EvaluateRuleTree(childRule, attributes, volume, area, in centroid);
            if (!childValue.HasValue)
            {
                // One unevaluable descendant makes the whole subtree unevaluable.
                return null;
            }

            if (childRule.Relationship == Relationship.And)
            {
                value = childValue.Value ? value : false;
            }
            else
            {
                value = childValue.Value ? true : value;
            }
        }

        return value;
    }

    /// <summary>
    /// Returns every rule of the given trees, parents before their children.
    /// </summary>
    private static IEnumerable<RuleBasedColoringRuleModel> GetAllRules(IEnumerable<RuleBasedColoringRuleModel> ruleModels) =>
        ruleModels.SelectMany(x => new[] { x }.Concat(GetAllRules(x.Children ?? Enumerable.Empty<RuleBasedColoringRuleModel>())));

    /// <param name="ruleModels">
    /// Rules as they appear in the view i.e. it is the rule model list.
    /// </param>
    /// <param name="previousValue">
    /// The result evaluated so far. It is null when any of the rules could not be evaluated.
    /// </param>
    /// <returns>
    /// null - One of the following condition satisfies: <br/>
    /// a) A property mentioned on the rule is absent in either 3D view or in cad file.<br/>
    /// b) Rule involves comparing with value which is absent either in 3D view or in cad file.<br/>
    /// c) If the given rule involves comparing between different property type for eg. comparing physical property with non present CAD property.<br/>
    /// d) Cannot be evaluated with given rule.
    /// </returns>
    private static bool? EvaluateListOfRules(List<RuleBasedColoringRuleModel> ruleModels, List<AttributesModel> attributes, double volume, double area, in Point3D centroid, ref bool? previousValue)
    {
        // Rules are grouped by parent, so each group is one parent and its leaf children. A lone
        // rule with no parent is the root, and its whole tree is evaluated directly.
        var groups = ruleModels.GroupBy(x => x.Parent).ToList();
        // Each group writes previousValue afresh from its parent's value, so with several groups
        // at one level only the last group's result is carried up to the next level.
        foreach (var group in groups)
        {
            var key = group.Key;
            var values = group.ToList();
            // A single rule with no parent is taken as the root, and its full tree result is the
            // final answer.
            if (key == null && values.Count == 1)
            {
                previousValue = EvaluateRuleTree(values.First(), attributes, volume, area, in centroid);
                return previousValue;
            }

            // The parent is tested with EvaluateRule alone, its own condition without its subtree,
            // and its grouped children are then folded in list order.
            var parentValue = EvaluateRule(key, attributes, volume, area, in centroid);
            if (key!.Children == null || !parentValue.HasValue || key.Children.Count == 0)
            {
                previousValue = parentValue;
                return previousValue;
            }

            previousValue = parentValue;

            foreach (var ruleModel in values)
            {
                // These children are judged on their own conditions only. At higher levels they
                // are the parents from the previous pass, whose subtrees are not folded in again
                // here.
                var childValue = EvaluateRule(ruleModel, attributes, volume, area, in centroid);
                if (!childValue.HasValue)
                {
                    previousValue = null;
                    return previousValue;
                }

                if (ruleModel.Relationship == Relationship.And)
                {
                    previousValue = childValue.Value ? previousValue : false;
                }
                else
                {
                    previousValue = childValue.Value ? true : previousValue;
                }
            }
        }

        // The parents of this level become the next level up. Recursion stops once the root is
        // reached or none remains, and the running result is passed on through the ref parameter.
        var ruleModelChildren = groups.Select(x => x.Key).ToList();

        if (ruleModelChildren.Count <= 0)
            return previousValue;
        // The recursive call's return value is ignored; the result arrives through the ref
        // parameter. For a root R with leaf A and child B holding leaves B1 and B2, where each
        // Parent is the rule holding it, the leaves [B2, B1, A] form groups B and R. The next pass
        // over [B, R] forms group R and then a lone root R, whose EvaluateRuleTree result is what
        // ends up in previousValue.
        EvaluateListOfRules(ruleModelChildren, attributes, volume, area, in centroid, ref previousValue);

        return previousValue;
    }

    /// <summary>
    /// Evaluates each top-level rule separately, and a null from any of them makes the part Not
    /// Available.
    /// </summary>
    private bool? EvaluatePartAgainstComputeCriteria(List<AttributesModel> attributes, double volume, double area, in Point3D centroid)
    {
        var values = new List<bool>();
        foreach (var childRuleModel in Rules)
        {
            bool? value = null;
            EvaluateListOfRules(GetLeafRules(childRuleModel), attributes, volume, area, in centroid, ref value);
            if (value is null)
            {
                return null;
            }

            values.Add(value.Value);
        }

        // The first rule flagged IsOnTop seeds the result. If no rule is flagged, including when
        // Rules is empty, the result is null and the part is Not Available.
        var onTopIndex = Rules.FindIndex(x => x.IsOnTop);
        if (onTopIndex == -1 || onTopIndex >= values.Count)
        {
            return null;
        }

        var result = values[onTopIndex];
        // The other top-level rules are folded in index order by their own Relationship. For
        // example, values [true, false, true] with the top rule at 0, rule 1 And and rule 2 Or
        // give true, then false, then true.
        for (var i = 0; i < values.Count; i++)
        {
            if (i == onTopIndex)
            {
                continue;
            }

            if (Rules[i].Relationship == Relationship.And)
            {
                result = values[i] && result;
            }
            else
            {
                result = values[i] || result;
            }
        }

        return result;
    }

    /// <summary>
    /// The Existing option matches no case here, so the item keeps its current look. Hidden sets
    /// alpha to 0, Transparent sets it to 0.2, and Specific sets both face colors and takes alpha
    /// from the color's scRGB alpha, which runs from 0 to 1.
    /// </summary>
    private void ProcessPartAssemblyItem(AssemblyItemModel assemblyItemModel, Color color,
        ColorOptionType colorOptionType)
    {
        switch (colorOptionType)
        {
            case ColorOptionType.Hidden:
                assemblyItemModel.Alpha = 0;
                break;
            case ColorOptionType.Transparent:
                assemblyItemModel.Alpha = 0.2f;
                break;
            case ColorOptionType.Specific:
                _graphics3DModel.SetFrontColorForAssemblyItem(assemblyItemModel, color);
                _graphics3DModel.SetBackColorForAssemblyItem(assemblyItemModel, color);
                assemblyItemModel.Alpha = color.ScA;
                break;
        }
    }

    /// <summary>
    /// Expands a part into the items that get colored. A branch with more than one child, all of
    /// them solids, yields those children; anything else yields the part's parent, which must not
    /// be null.
    /// </summary>
    private IList<AssemblyItemModel> GetPartAssemblyItems(AssemblyItemModel assemblyItemModel)
    {
        if (assemblyItemModel.AssemblyBranchItemModel?.Children is { } children)
        {
            if (children.Count > 1 && children.All(x => x.IsSolid()))
            {
                return children;
            }
        }

        return [assemblyItemModel.Parent!];
    }

    /// <summary>
    /// Gathers the Part items of every scene child and expands each through GetPartAssemblyItems,
    /// so the result holds solids or part parents rather than the Part items themselves.
    /// </summary>
    private AssemblyItemModel[]
        GetSelectedAssemblyItemModels() =>
        _graphics3DModel.Scene.Children.SelectMany(x => x.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType
                .Part))
            .SelectMany(
                GetPartAssemblyItems).ToArray();

    /// <summary>
    /// Builds a row shaped to the given table without adding it; the caller adds it after
    /// classifying the part.
    /// </summary>
    private DataRow Translate(DataTable dataTable, string assemblyItemName,
        string partNameColumn, string volumeColumnName, string areaColumnName,
        string centroidColumnName, double volume, double area, in Point3D centroid, List<AttributesModel> attributes)
    {
        var dataRow = dataTable.NewRow();
        // Physical cells are written only under the same flag that created their columns in
        // Analyze.
        if (HasAnyPhysicalRule)
        {
            dataRow[volumeColumnName] = volume;
            dataRow[areaColumnName] = area;
            dataRow[centroidColumnName] = centroid;
        }

        if (HasAnyCADRule)
        {
            foreach (var attribute in attributes)
            {
                // Names are normalized the same way as when Analyze created the columns, so they
                // match. Attributes that no rule refers to have no column and are skipped.
                var column = attribute.Name.NormalizeForDataGrid();
                if (!dataTable.Columns.Contains(column))
                {

                    continue;
                }

                var type = dataTable.Columns[column].DataType;
                // Values are parsed into the column's type using the current culture; a value that
                // fails to parse leaves the cell empty (DBNull). If a name appears twice, the
                // later value wins.
                if (type == typeof(int))
                {
                    if (int.TryParse(attribute.Value, out var result))
                    {
                        dataRow[column] = result;
                    }
                }
                else if (type == typeof(uint))
                {
                    if (uint.TryParse(attribute.Value, out var result))
                    {
                        dataRow[column] = result;
                    }
                }
                else if (type == typeof(double))
                {
                    if (double.TryParse(attribute.Value, out var result))
                    {
                        dataRow[column] = result;
                    }
                }
                else
                {
                    dataRow[column] = attribute.Value;
                }
            }
        }

        // The part name is written last and for every row.
        dataRow[partNameColumn] = assemblyItemName;

        return dataRow;
    }

    /// <summary>
    /// Adds each column to all three tables only if it is missing, so when two rules name the same
    /// property the first rule's type is kept.
    /// </summary>
    private void AddColumnsInDataTables(IEnumerable<KeyValuePair<string, Type>> columnsInfo)
    {
        foreach (var columnInfo in columnsInfo)
        {
            var key = columnInfo.Key;
            if (!MatchDataTable.Columns.Contains(key))
            {
                MatchDataTable.Columns.Add(key, columnInfo.Value);
            }

            if (!NoMatchDataTable.Columns.Contains(key))
            {
                NoMatchDataTable.Columns.Add(key, columnInfo.Value);
            }

            if (!NotAvailableDataTable.Columns.Contains(key))
            {
                NotAvailableDataTable.Columns.Add(key, columnInfo.Value);
            }
        }
    }

    /// <summary>
    /// Analyzes every part in the scene, as expanded by GetSelectedAssemblyItemModels.
    /// </summary>
    public void Analyze(CancellationToken cancellationToken, bool isNotifyChanges = true) => Analyze(GetSelectedAssemblyItemModels(),
        cancellationToken, isNotifyChanges);

    public void Analyze(IEnumerable<AssemblyItemModel> selectedAssemblyItemModels,
        CancellationToken cancellationToken, bool isNotifyChanges = true) => Analyze(selectedAssemblyItemModels.ToArray(),
        cancellationToken, isNotifyChanges);

    /// <summary>
    /// Classifies and colors the given parts, filling the three lists and tables. The tables keep
    /// their columns even when no part is given.
    /// </summary>
    public void Analyze(AssemblyItemModel[] selectedPartItemModels, CancellationToken cancellationToken,
        bool isNotifyChanges = true)
    {
        MatchAssemblyItemModels.Clear();
        NoMatchAssemblyItemModels.Clear();
        NotAvailableAssemblyItemModels.Clear();
        ColumnsToTranslate.Clear();
        MatchDataTable = new DataTable("Match") { Locale = CultureInfo.CurrentCulture };
        NoMatchDataTable = new DataTable("NoMatch") { Locale = CultureInfo.CurrentCulture };
        NotAvailableDataTable = new DataTable("NotAvailable") { Locale = CultureInfo.CurrentCulture };
        // Restores the geometry saved by any earlier run and empties the map, so this run starts
        // from uncolored geometry.
        Reset();
        var partNameColumn = "PartName";
        var volumeColumn = "Volume";
        var areaColumn = "Area";
        var centroidColumn = "CenterOfMass";
        ColumnsToTranslate.Add(partNameColumn);
        ColumnsToTranslate.Add(volumeColumn);
        ColumnsToTranslate.Add(areaColumn);
        ColumnsToTranslate.Add(centroidColumn);

        MatchDataTable.Columns.Add(partNameColumn, typeof(string));
        NoMatchDataTable.Columns.Add(partNameColumn, typeof(string));
        NotAvailableDataTable.Columns.Add(partNameColumn, typeof(string));
        // The physical columns come first so that the attribute columns added below skip a
        // same-named property such as Volume and keep its double type.
        if (HasAnyPhysicalRule)
        {
            AddPhysicalPropertiesColumns(MatchDataTable, volumeColumn, areaColumn, centroidColumn);
            AddPhysicalPropertiesColumns(NoMatchDataTable, volumeColumn, areaColumn, centroidColumn);
            AddPhysicalPropertiesColumns(NotAvailableDataTable, volumeColumn, areaColumn, centroidColumn);
        }

        if (HasAnyCADRule)
        {
            // Columns are made for every rule in the tree, children included, with types taken
            // from each rule's CADValueMetadataType.
            AddColumnsInDataTables(GetAllRules(Rules).Select(x => new KeyValuePair<string, Type>(x.PropertyName.NormalizeForDataGrid(), GetCADType(x.CADValueMetadataType))));
        }

        // With no parts, the method returns with empty lists and empty tables, and no geometry is
        // touched.
        if (selectedPartItemModels is null)
        {
            return;
        }

        var graphics3DViewGeometryData = _graphics3DModel.SelectedGraphics3DView.GeometryData;
        var noOfTimes3DViewGeometryDataInitializationCount = 0;
        // Since Reset has just emptied the map, the view's current geometry is saved as the
        // restore point, and the flag records that this call added it.
        if (!_graphics3DViewGeometryDataMap.ContainsKey(_graphics3DModel.SelectedGraphics3DView))
        {
            _graphics3DViewGeometryDataMap.Add(_graphics3DModel.SelectedGraphics3DView, graphics3DViewGeometryData);
            noOfTimes3DViewGeometryDataInitializationCount = 1;
        }

        // The view gets a new GeometryData built from its current one, while the map keeps the
        // saved one for Reset or cancellation.
        _graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(
            new GeometryData(_graphics3DModel.SelectedGraphics3DView.GeometryData));
        var currentProgressValue = 0.0f;
        // Progress is split into n + 1 steps, one before the loop and one per part: for 3 parts it
        // reads 0.25 first and reaches 1.0 after the last part.
        var progressValueIncrementBy = 1.0f / (selectedPartItemModels.Length + 1);
        currentProgressValue += progressValueIncrementBy;
        if (isNotifyChanges)
        {
            RuleBasedColoringViewModel.NotifyOfProcessingValueChanged(currentProgressValue);
        }

        foreach (var selectedPartItemModel in selectedPartItemModels)
        {
            // On cancellation, the saved geometry goes back into the view and the map entry added
            // by this call is removed. Parts already processed stay in the lists and tables, and
            // the canvas is not updated.
            if (cancellationToken.IsCancellationRequested)
            {
                _graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(graphics3DViewGeometryData);
                if(noOfTimes3DViewGeometryDataInitializationCount == 1)
                    _graphics3DViewGeometryDataMap.Remove(_graphics3DModel.SelectedGraphics3DView);
                return;
            }

            var volume = 0.0;
            var area = 0.0;
            var centroid = Point3D.Origin;
            var isPhysicalPropertiesAvailable = true;
            if (HasAnyPhysicalRule)
            {
                var mass = 0.0;
                isPhysicalPropertiesAvailable =
                    selectedPartItemModel.GetPhysicalProperties(out volume, out mass, out area, out centroid);
                var lengthUnit = _graphics3DModel.LengthUnit;
                volume = _graphics3DModel.ConvertVolumeFromDefaultToSpecifiedUnit(volume, lengthUnit);
                area = _graphics3DModel.ConvertAreaFromDefaultToSpecifiedUnit(area, lengthUnit);
                var localCentroidx = _graphics3DModel.ConvertLengthFromDefaultToSpecifiedUnit(centroid.X, lengthUnit);
                var localCentroidy = _graphics3DModel.ConvertLengthFromDefaultToSpecifiedUnit(centroid.Y, lengthUnit);
                var localCentroidz = _graphics3DModel.ConvertLengthFromDefaultToSpecifiedUnit(centroid.Z, lengthUnit);
                centroid = new Point3D(localCentroidx, localCentroidy, localCentroidz);
            }

            var attributes = new List<AttributesModel>();
            if (HasAnyCADRule)
            {

                // The part's own attributes come first. A solid whose grandparent is a product
                // occurrence also inherits that grandparent's attributes, except names the part
                // already has, so the part's own values take precedence.
                attributes = selectedPartItemModel.GetAttributes();
                var internalPropertiesHash = attributes.Select(x => x.Name).ToHashSet();
                if (selectedPartItemModel.IsSolid() &&
                    selectedPartItemModel.Parent!.Parent!.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence)
                {
                    attributes.AddRange(selectedPartItemModel.Parent.Parent!.GetAttributes()
                        .Where(x => !internalPropertiesHash.Contains(x.Name)));
                }
            }

            var value = EvaluatePartAgainstComputeCriteria(attributes, volume, area, centroid);
            var name = selectedPartItemModel.Name;
            // Missing physical properties send a part to Not Available even when its rules
            // evaluate; when HasAnyPhysicalRule is false the flag stays true.
            if (value is null || !isPhysicalPropertiesAvailable)
            {
                var notMatchingRow = Translate(NotAvailableDataTable, name, partNameColumn, volumeColumn,
                    areaColumn, centroidColumn, volume, area, centroid, attributes);
                NotAvailableAssemblyItemModels.Add(selectedPartItemModel);
                ProcessPartAssemblyItem(selectedPartItemModel, NotAvailableColor, NotAvailableColorType);
                NotAvailableDataTable.Rows.Add(notMatchingRow);
            }
            else if (value.Value)
            {
                var matchingRow = Translate(MatchDataTable, name, partNameColumn, volumeColumn, areaColumn,
                    centroidColumn, volume, area, centroid, attributes);
                MatchAssemblyItemModels.Add(selectedPartItemModel);
                ProcessPartAssemblyItem(selectedPartItemModel, MatchColor, MatchColorType);
                MatchDataTable.Rows.Add(matchingRow);
            }
            else
            {
                var notMatchingRow = Translate(NoMatchDataTable, name, partNameColumn, volumeColumn, areaColumn,
                    centroidColumn, volume, area, centroid, attributes);
                NoMatchAssemblyItemModels.Add(selectedPartItemModel);
                ProcessPartAssemblyItem(selectedPartItemModel, NoMatchColor, NoMatchColorType);
                NoMatchDataTable.Rows.Add(notMatchingRow);
            }
            // Progress advances only after the part has been classified.
            currentProgressValue += progressValueIncrementBy;
            if (isNotifyChanges)
            {
                RuleBasedColoringViewModel.NotifyOfProcessingValueChanged(currentProgressValue);
            }
        }

        // The canvas is redrawn once, after all parts, and only on a run that was not cancelled.
        _graphics3DModel.UpdateCanvas();
    }

    /// <summary>
    /// Puts each saved geometry back into its view and empties the map, then updates each of those
    /// views; afterwards ResetEnabled is false.
    /// </summary>
    public void Reset()
    {
        var hashSetOfGraphics3DView = new HashSet<Graphics3DView>();
        foreach (var pair in _graphics3DViewGeometryDataMap)
        {
            pair.Key.ChangeGeometryData(pair.Value);
            hashSetOfGraphics3DView.Add(pair.Key);
        }

        _graphics3DViewGeometryDataMap.Clear();
        foreach (var graphics3DView in hashSetOfGraphics3DView)
        {
            graphics3DView.Update();
        }
    }

    /// <summary>
    /// By default matching parts keep their look, non-matching parts become transparent, and
    /// unevaluable parts get NotAvailableColor.
    /// </summary>
    public RuleBasedColoringModel(Graphics3DModel graphics3DModel)
    {
        _graphics3DModel = graphics3DModel;
        _graphics3DViewGeometryDataMap = new Dictionary<Graphics3DView, GeometryData>();
        MatchColorType = ColorOptionType.Existing;
        NoMatchColorType = ColorOptionType.Transparent;
        NotAvailableColorType = ColorOptionType.Specific;
        Rules = [];
        MatchAssemblyItemModels = [];
        NoMatchAssemblyItemModels = [];
        NotAvailableAssemblyItemModels = [];
        ColumnsToTranslate = [];
    }

    /// <summary>
    /// Existing leaves a part unchanged. Transparent and Hidden set only alpha, and Specific
    /// applies the matching static color.
    /// </summary>
    public enum ColorOptionType
    {
        Existing, Transparent, Hidden, Specific
    }
}
