/*
 * Turns one assembly part into named values for part-property charts. InitializeDisplayPartAsync,
 * or its blocking wrapper, must run first. It copies the name, id and color from the part and
 * loads the part's metadata attributes into PartAttributesByName. When asked, it also computes
 * physical measures on a pool thread and stores each one both as a property and as a string
 * attribute. GetPropertyValue answers built-in names from properties, physical names from
 * properties while they are enabled, and any other name by parsing the stored attribute text, with
 * a typed default for missing names; RemovePhysicalPropertiesAsync turns the physical lookup off
 * again.
 */
using ScriptsLibrary.CSharpScripts.Units;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.Models.PartPropertiesCharts
{
    public class ChartDisplayPartModel : IChartDisplayPart
    {
        /// <summary>
        /// Set by InitializeDisplayPartAsync and cleared by RemovePhysicalProperties; while true,
        /// GetPropertyValue answers the physical-property names from the properties below instead
        /// of from the attribute dictionary.
        /// </summary>
        private bool _showPhysicalProperties;
        /// <summary>
        /// GetPropertyValue matches these names, and Name and Color are also keys in
        /// PartAttributesByName, so renaming one changes both lookups.
        /// </summary>
        public const string NamePartElement = "Name";
        public const string QuantityPartElement = "Quantity";
        public const string ColorPartElement = "Color";

        /// <summary>
        /// Volume, SurfaceArea and Weight are read only from properties, and only while physical
        /// properties are shown; every other volume, area, weight and minimum-box name in this list
        /// is also a dictionary key written by UpdatePhysicalPropertiesAsync.
        /// </summary>
        public const string VolumePartElement = "Volume";
        public const string VolumePhysicalPartElement = "VolumeCalculated";
        public const string FormattedVolumePhysicalPartElement = "FormattedVolume";

        public const string SurfaceAreaPartElement = "SurfaceArea";
        public const string SurfaceAreaPhysicalPartElement = "SurfaceAreaCalculated";

        public const string WeightPartElement = "Weight";
        public const string WeightPhysicalPartElement = "WeightCalculated";
        public const string FormattedWeightPhysicalPartElement = "FormattedWeight";

        public const string MinimumBoxDxPhysicalPartElement = "MinimumBoxDx";
        public const string FormattedMinimumBoxDxPhysicalPartElement = "FormattedMinimumBoxDx";
        public const string MinimumBoxDyPhysicalPartElement = "MinimumBoxDy";
        public const string FormattedMinimumBoxDyPhysicalPartElement = "FormattedMinimumBoxDy";
        public const string MinimumBoxDzPhysicalPartElement = "MinimumBoxDz";
        public const string FormattedMinimumBoxDzPhysicalPartElement = "FormattedMinimumBoxDz";
        public const string MinimumBoxVolumePhysicalPartElement = "MinimumBoxVolume";
        public const string FormattedMinimumBoxVolumePhysicalPartElement = "FormattedMinimumBoxVolume";

        public const string IsSelectedPartElement = "IsSelected";

        public AssemblyBranchItemModel AssemblyBranchItem { get; private set; }

        public string DisplayName { get; private set; }

        public int Quantity { get; set; }

        public string Color { get; private set; }

        public double Volume { get; private set; }

        public double MinimumBoxDx { get; private set; }

        public double MinimumBoxDy { get; private set; }

        public double MinimumBoxDz { get; private set; }

        public double MinimumBoxVolume { get; private set; }

        public double SurfaceArea { get; private set; }

        /// <summary>
        /// Holds the id from GetUniqueID, with "_" and the resolved display name appended at the
        /// end of initialization.
        /// </summary>
        public string UniqueAssemblyId { get; private set; }

        public double Weight { get; private set; }

        public string FormattedWeight { get; private set; }

        public string FormattedVolume { get; private set; }

        public string FormattedSurfaceArea { get; private set; }

        public string FormattedMinimumBoxDx { get; private set; }

        public string FormattedMinimumBoxDy { get; private set; }

        public string FormattedMinimumBoxDz { get; private set; }

        public string FormattedMinimumBoxVolume { get; private set; }

        /// <summary>
        /// Null before the first initialization and recreated on each one; keys are attribute names
        /// after NormalizeForDataGrid, and the first attribute for a key wins.
        /// </summary>
        public Dictionary<string, PartAttribute> PartAttributesByName { get; private set; }

        /// <summary>
        /// Only boxed int, uint and double give their numeric value; null, strings and any other
        /// type such as bool, DateTime or decimal give 0.0. So a String attribute holding "12.5"
        /// reads as 0.0, and 7u reads as 7.0.
        /// </summary>
        private static double ConvertValueToDouble(object value)
        {
            double result = 0.0;
            if (value != null && !(value is string))
            {
                if (value is int intValue)
                {
                    result += intValue;
                }
                else if (value is uint uintValue)
                {
                    result += uintValue;
                }
                else if (value is double doubleValue)
                {
                    result += doubleValue;
                }
            }
            return result;
        }

        /// <summary>
        /// Records the CLR type that matches the attribute's metadata type as DataType, which the
        /// value getters later pass as the requested type; String and any unlisted metadata type
        /// map to string.
        /// </summary>
        private static PartAttribute GetPartAttributeByType(AttributesModel attributesModel)
        {
            switch (attributesModel.Type)
            {
                case MetadataType.Double:
                    return new PartAttribute(attributesModel, typeof(double));
                case MetadataType.DateTime:
                    return new PartAttribute(attributesModel, typeof(DateTime));
                case MetadataType.Integer:
                    return new PartAttribute(attributesModel, typeof(int));
                case MetadataType.UnsignedInteger:
                    return new PartAttribute(attributesModel, typeof(uint));
                case MetadataType.Boolean:
                    return new PartAttribute(attributesModel, typeof(bool));
                default:
                    return new PartAttribute(attributesModel, typeof(string));
            }
        }

        /// <summary>
        /// Called only when the part supplied no Name attribute, so after initialization the
        /// dictionary always holds a Name entry; Add would throw if the key already existed.
        /// </summary>
        private static void UpdateNameAttribute(Dictionary<string, PartAttribute> partAttributesByName, string displayName)
        {
            string attributeName = NamePartElement;
            AttributesModel attributesModel = new(attributeName, displayName, MetadataType.String);
            PartAttribute partAttribute = new(attributesModel, typeof(string));
            partAttributesByName.Add(attributeName, partAttribute);
        }

        /// <summary>
        /// Follows the same rule as the name case: it is called only when no Color attribute came
        /// from the part.
        /// </summary>
        private static void UpdateColorAttribute(Dictionary<string, PartAttribute> partAttributesByName, string partColor)
        {
            string attributeName = ColorPartElement;
            AttributesModel attributesModel = new(attributeName, partColor, MetadataType.String);
            PartAttribute partAttribute = new(attributesModel, typeof(string));
            partAttributesByName.Add(attributeName, partAttribute);
        }

        /// <summary>
        /// Physical values are stored as String metadata, so GetAttributeValue returns their text
        /// unparsed. Add throws ArgumentException if the key is already present, for example when a
        /// part attribute normalizes to the same name.
        /// </summary>
        private static void UpdatePhysicalAttribute(Dictionary<string, PartAttribute> partAttributesByName, string attributeName, string attributeValue)
        {
            AttributesModel attributesModel = new(attributeName, attributeValue, MetadataType.String);
            PartAttribute partAttribute = new(attributesModel, typeof(string));
            partAttributesByName.Add(attributeName, partAttribute);
        }

        /// <summary>
        /// Runs on a pool thread and fills both the dictionary and the physical properties for the
        /// part. UnitsConverter.Graphics3DModel is static state and is assigned before any
        /// conversion call in this block. Raw values are written with double.ToString in the
        /// current culture.
        /// </summary>
        private async Task UpdatePhysicalPropertiesAsync(Dictionary<string, PartAttribute> partAttributesByName, AssemblyBranchItemModel part)
        {
            await Task.Run(() =>
            {
                UnitsConverter.Graphics3DModel = part.Graphics3DModel;
                double volume = part.Volume;
                Volume = volume;
                UpdatePhysicalAttribute(partAttributesByName, VolumePhysicalPartElement, volume.ToString());

                // Converts to the default volume unit and then writes the number with ToString,
                // unlike the weight, length and box-volume values below, which take the text
                // returned by ConvertToSelectedFormattedValue.
                double formattedVolume = UnitsConverter.ConvertToDefaultUnit(UnitsCategory.Volume, part.Volume);
                FormattedVolume = formattedVolume.ToString();
                UpdatePhysicalAttribute(partAttributesByName, FormattedVolumePhysicalPartElement, formattedVolume.ToString());

                double surfaceArea = part.SurfaceArea;
                SurfaceArea = surfaceArea;
                UpdatePhysicalAttribute(partAttributesByName, SurfaceAreaPhysicalPartElement, surfaceArea.ToString());

                double minimumBoxDx = part.MinimumBoxDx;
                MinimumBoxDx = minimumBoxDx;
                UpdatePhysicalAttribute(partAttributesByName, MinimumBoxDxPhysicalPartElement, minimumBoxDx.ToString());

                double minimumBoxDy = part.MinimumBoxDy;
                MinimumBoxDy = minimumBoxDy;
                UpdatePhysicalAttribute(partAttributesByName, MinimumBoxDyPhysicalPartElement, minimumBoxDy.ToString());

                double minimumBoxDz = part.MinimumBoxDz;
                MinimumBoxDz = minimumBoxDz;
                UpdatePhysicalAttribute(partAttributesByName, MinimumBoxDzPhysicalPartElement, minimumBoxDz.ToString());

                double minimumBoxVolume = part.MinimumBoxVolume;
                MinimumBoxVolume = minimumBoxVolume;
                UpdatePhysicalAttribute(partAttributesByName, MinimumBoxVolumePhysicalPartElement, minimumBoxVolume.ToString());

                double weight = part.Weight;
                Weight = weight;
                UpdatePhysicalAttribute(partAttributesByName, WeightPhysicalPartElement, weight.ToString());

                // Formatted Values
                string formattedWeight = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Weight, weight);
                FormattedWeight = formattedWeight;
                UpdatePhysicalAttribute(partAttributesByName, FormattedWeightPhysicalPartElement, formattedWeight);

                string formattedSurfaceArea = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Area, surfaceArea);
                FormattedSurfaceArea = formattedSurfaceArea;

                string formattedMinimumBoxDx = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Length, minimumBoxDx);
                FormattedMinimumBoxDx = formattedMinimumBoxDx;
                UpdatePhysicalAttribute(partAttributesByName, FormattedMinimumBoxDxPhysicalPartElement, formattedMinimumBoxDx);

                string formattedMinimumBoxDy = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Length, minimumBoxDy);
                FormattedMinimumBoxDy = formattedMinimumBoxDy;
                UpdatePhysicalAttribute(partAttributesByName, FormattedMinimumBoxDyPhysicalPartElement, formattedMinimumBoxDy);

                string formattedMinimumBoxDz = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Length, minimumBoxDz);
                FormattedMinimumBoxDz = formattedMinimumBoxDz;
                UpdatePhysicalAttribute(partAttributesByName, FormattedMinimumBoxDzPhysicalPartElement, formattedMinimumBoxDz);

                string formattedMinimumBoxVolume = UnitsConverter.ConvertToSelectedFormattedValue(UnitsCategory.Volume, minimumBoxVolume);
                FormattedMinimumBoxVolume = formattedMinimumBoxVolume;
                UpdatePhysicalAttribute(partAttributesByName, FormattedMinimumBoxVolumePhysicalPartElement, formattedMinimumBoxVolume);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// If the dictionary is null or the name is null or absent, the requested type only chooses
        /// the default: for example int gives a boxed 0, DateTime gives DateTime.MinValue and any
        /// unlisted type gives an empty string. If the name is present, the stored metadata type,
        /// not the requested type, decides how the text is parsed.
        /// </summary>
        private object GetAttributeValue(string name, Type type)
        {
            if (PartAttributesByName == null
                || name == null
                || !PartAttributesByName.ContainsKey(name))
            {
                if (type == typeof(double))
                {
                    return 0.0;
                }
                if (type == typeof(decimal))
                {
                    return 0.0M;
                }
                else if (type == typeof(int))
                {
                    return 0;
                }
                else if (type == typeof(uint))
                {
                    return (uint)0;
                }
                else if (type == typeof(DateTime))
                {
                    return DateTime.MinValue;
                }
                else if (type == typeof(bool))
                {
                    return false;
                }
                else
                {
                    return string.Empty;
                }
            }
            
            MetadataType attributeType = PartAttributesByName[name].AttributesModel.Type;
            // Each parse falls back to the type's zero value on failure, so a Double attribute
            // whose text is "n/a" returns 0.0; a Boolean counts as true only when its text parses
            // to true.
            switch (attributeType)
            {
                case MetadataType.Double:
                    return double.TryParse(PartAttributesByName[name].AttributesModel.Value, out double resultDouble) ? resultDouble : 0.0;
                case MetadataType.Boolean:
                    return bool.TryParse(PartAttributesByName[name].AttributesModel.Value, out bool resultBool) && resultBool;
                case MetadataType.DateTime:
                    return DateTime.TryParse(PartAttributesByName[name].AttributesModel.Value, out DateTime resultDateTime) ? resultDateTime : DateTime.MinValue;
                case MetadataType.Integer:
                    return int.TryParse(PartAttributesByName[name].AttributesModel.Value, out int result) ? result : 0;
                case MetadataType.UnsignedInteger:
                    return uint.TryParse(PartAttributesByName[name].AttributesModel.Value, out uint resultUnsigned) ? resultUnsigned : 0u;
                // String and other metadata types return the stored text as it is, including any
                // 40-character truncation applied during initialization.
                default:
                    return PartAttributesByName[name].AttributesModel.Value;
            }
        }

        /// <summary>
        /// Name, Quantity and Color always come from the properties. With physical properties
        /// shown, the inner switch answers the physical names: Volume, SurfaceArea and Weight
        /// return doubles, and every other matched name returns a formatted string. Any name not
        /// matched falls through to the attribute dictionary, with string as the default requested
        /// type.
        /// </summary>
        public object GetPropertyValue(string name, Type type = null)
        {
            switch (name)
            {
                case NamePartElement:
                    return DisplayName;
                case QuantityPartElement:
                    return Quantity;
                case ColorPartElement:
                    return Color;
                default:
                    // With the flag off, physical names go to the dictionary instead, so Volume
                    // then returns a part attribute called Volume if one exists, or an empty
                    // string otherwise.
                    if (_showPhysicalProperties)
                    {
                        switch (name)
                        {
                            case VolumePartElement: return Volume;
                            case SurfaceAreaPartElement: return SurfaceArea;
                            case WeightPartElement: return Weight;
                            case VolumePhysicalPartElement: return FormattedVolume;
                            case SurfaceAreaPhysicalPartElement: return FormattedSurfaceArea;
                            case WeightPhysicalPartElement: return FormattedWeight;
                            case FormattedVolumePhysicalPartElement: return FormattedVolume;
                            case FormattedWeightPhysicalPartElement: return FormattedWeight;
                            case MinimumBoxDxPhysicalPartElement: return FormattedMinimumBoxDx;
                            case MinimumBoxDyPhysicalPartElement: return FormattedMinimumBoxDy;
                            case MinimumBoxDzPhysicalPartElement: return FormattedMinimumBoxDz;
                            case MinimumBoxVolumePhysicalPartElement: return FormattedMinimumBoxVolume;
                            case FormattedMinimumBoxDxPhysicalPartElement: return FormattedMinimumBoxDx;
                            case FormattedMinimumBoxDyPhysicalPartElement: return FormattedMinimumBoxDy;
                            case FormattedMinimumBoxDzPhysicalPartElement: return FormattedMinimumBoxDz;
                            case FormattedMinimumBoxVolumePhysicalPartElement: return FormattedMinimumBoxVolume;
                        }
                    }
                    type ??= typeof(string);
                    return GetAttributeValue(name, type);
            }
        }

        /// <summary>
        /// Passes the attribute's recorded DataType as the requested type, so a missing value gets
        /// that type's default. Names with no attribute, such as Quantity, keep a null type. For
        /// example, Quantity 3 becomes a boxed int 3 and then 3.0, while a formatted weight string
        /// gives 0.0.
        /// </summary>
        public double GetAttributePropertyValueAsDouble(string name)
        {
            Type type = null;
            if (PartAttributesByName.ContainsKey(name))
            {
                type = PartAttributesByName[name].DataType;
            }
            return ConvertValueToDouble(GetPropertyValue(name, type));
        }

        public string GetAttributePropertyValueAsString(string name)
        {
            Type type = null;
            if (PartAttributesByName.ContainsKey(name))
            {
                type = PartAttributesByName[name].DataType;
            }
            // A value that is not a string, for example Quantity or a Real attribute, comes back
            // as a number and is converted to text.
            return GetPropertyValue(name, type)?.ToString();
        }

        /// <summary>
        /// Runs the removal on a pool thread; the flag is cleared even when no dictionary exists
        /// yet.
        /// </summary>
        public async Task RemovePhysicalPropertiesAsync()
        {
            await Task.Run(RemovePhysicalProperties);
        }

        private void RemovePhysicalProperties()
        {
            _showPhysicalProperties = false;

            if (PartAttributesByName == null)
            {
                return;
            }

            // Only these seven raw-value keys are removed. Remove returns false for a key that is
            // absent, so a second call changes nothing.
            List<string> physicalPropertyNames = new()
            {
                VolumePhysicalPartElement,
                SurfaceAreaPhysicalPartElement,
                MinimumBoxDxPhysicalPartElement,
                MinimumBoxDyPhysicalPartElement,
                MinimumBoxDzPhysicalPartElement,
                MinimumBoxVolumePhysicalPartElement,
                WeightPhysicalPartElement
            }; 

            foreach (string name in physicalPropertyNames)
            {
                _ = PartAttributesByName.Remove(name);
            }
        }

        /// <summary>
        /// Blocks the calling thread until initialization finishes, and GetResult rethrows the
        /// original exception rather than an AggregateException. The awaits inside
        /// InitializeDisplayPartAsync use ConfigureAwait(false), so its own continuations do not
        /// wait to resume on the blocked thread's context.
        /// </summary>
        public void InitializeDisplayPart(AssemblyBranchItemModel part, bool showPhysicalProperties)
        {
            InitializeDisplayPartAsync(part, showPhysicalProperties).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Attributes are loaded before Name and Color are resolved, so an attribute of either name
        /// from the part overrides the part's own name and color. UniqueAssemblyId is completed
        /// only after that step.
        /// </summary>
        public async Task InitializeDisplayPartAsync(AssemblyBranchItemModel part, bool showPhysicalProperties)
        {
            _showPhysicalProperties = showPhysicalProperties;

            AssemblyBranchItem = part;
            DisplayName = part.Name;
            UniqueAssemblyId = part.GetUniqueID();
            Quantity = 1;
            Color = part.FrontColor.ToString();
            // Creates a new dictionary on every call, so re-initializing discards the attributes
            // of an earlier part.
            PartAttributesByName = new Dictionary<string, PartAttribute>();
            List<AttributesModel> attributes = await part.GetPartModelAttributesAsync().ConfigureAwait(false);

            foreach (AttributesModel attributesModel in attributes)
            {
                // For FileName, matched case-insensitively, only the last path segment is kept, so
                // "models/bracket.step" becomes "bracket.step".
                attributesModel.Value = string.Equals(attributesModel.Name, "FileName", StringComparison.InvariantCultureIgnoreCase)
                    ? Path.GetFileName(attributesModel.Value) : attributesModel.Value;

                // Any value longer than 40 characters is cut to its first 40 characters plus
                // "...", so a 50-character value becomes 43 characters. This edits the
                // AttributesModel objects in the returned list in place.
                if (attributesModel.Value.Length > 40)
                {
                    attributesModel.Value = attributesModel.Value.Substring(0, 40) + "...";
                }
            }

            // The Where filter runs lazily while the loop adds entries. When two attributes
            // normalize to the same key, the first is kept and later ones are skipped instead of
            // making Add throw.
            foreach (AttributesModel attributesModel in attributes.Where(a => !PartAttributesByName.ContainsKey(a.Name.NormalizeForDataGrid())))
            {
                PartAttributesByName.Add(attributesModel.Name.NormalizeForDataGrid(), GetPartAttributeByType(attributesModel));
            }

            // The physical values are awaited here so their entries exist before initialization
            // completes; they share the dictionary with the part attributes.
            if (_showPhysicalProperties)
            {
                await UpdatePhysicalPropertiesAsync(PartAttributesByName, part).ConfigureAwait(false);
            }

            // A Name attribute from the part, possibly truncated above, replaces part.Name as
            // DisplayName; otherwise part.Name is added as the Name attribute.
            if (PartAttributesByName.ContainsKey(NamePartElement))
            {
                DisplayName = PartAttributesByName[NamePartElement].AttributesModel.Value;
            }
            else
            {
                UpdateNameAttribute(PartAttributesByName, DisplayName);
            }

            // Runs after the Name step so the suffix uses the resolved name: an id "A12" with
            // display name "Bolt" becomes "A12_Bolt".
            UniqueAssemblyId += "_" + DisplayName;

            // Color follows the same rule: a part attribute wins over the FrontColor text taken
            // earlier.
            if (PartAttributesByName.ContainsKey(ColorPartElement))
            {
                Color = PartAttributesByName[ColorPartElement].AttributesModel.Value;
            }
            else
            {
                UpdateColorAttribute(PartAttributesByName, Color);
            }
        }
    }
}
