/*
 * Weight markup that reads two material layouts. One is the legacy MaterialKey, MaterialName and
 * MaterialDensity attributes, kept in one private struct. The other is a list of SelectedMaterial
 * elements. The ignored Selected and Average properties use the list when present and fall back to
 * the legacy values when it is null.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("WeightDimension")]
    public sealed class WeightDimensionData : PhysicalPropertiesData
    {
        #region Legacy

        /// <summary>
        /// This must stay a field: SelectedMaterial is a struct, and the setters below change its
        /// members in place, which would not compile against a property.
        /// </summary>
        private SelectedMaterial _defaultMaterial;

        [XmlAttribute("MaterialKey")]
        public string MaterialKey
        {
            get => _defaultMaterial.MaterialKey;
            set => _defaultMaterial.MaterialKey = value;
        }
        
        [XmlAttribute("MaterialName")]
        public string MaterialName
        {
            get => _defaultMaterial.MaterialName;
            set => _defaultMaterial.MaterialName = value;
        }
        
        [XmlAttribute("MaterialDensity")]
        public double MaterialDensity
        {
            get => _defaultMaterial.MaterialDensity ?? default;
            set => _defaultMaterial.MaterialDensity = value;
        }

        #endregion
        
        [XmlElement(nameof(SelectedMaterial), Type = typeof(SelectedMaterial))]
        public SelectedMaterial[] Materials { get; set; }

        [XmlIgnore]
        public string SelectedMaterialKey => Materials == null
            ? _defaultMaterial.MaterialKey
            : string.Join("/", Materials.Select(a => a.MaterialKey));

        [XmlIgnore]
        public string SelectedMaterialName => Materials == null
            ? _defaultMaterial.MaterialName
            : string.Join("/", Materials.Select(a => a.MaterialName));

        /// <summary>
        /// The average of nullable values skips nulls, so 2, null and 4 give 3. An empty list or
        /// all nulls gives null, which becomes 0.
        /// </summary>
        [XmlIgnore]
        public double AverageMaterialDensity => Materials == null
            ? _defaultMaterial.MaterialDensity ?? default
            : Materials.Select(a => a.MaterialDensity).Average() ?? default;

        /// <summary>
        /// Sets the legacy name and density but not the key, then calls the parameterless
        /// Initialize overload.
        /// </summary>
        public void Initialize(string materialName, double materialDensity)
        {
            MaterialName = materialName;
            MaterialDensity = materialDensity;

            Initialize();
        }
    }
}
