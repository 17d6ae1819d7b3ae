/*
 * Stores one rule of rule-based coloring as XML. A rule names a CAD or physical property, applies
 * a comparison function, and compares either against RuleValue or against a second property
 * described by the Other fields. The choice between the two follows CompareArgument. Optional
 * metadata types and culture names describe how each value is interpreted. Rules nest through
 * Children and are joined by Relationship.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    [XmlType("Rule")]
    public sealed class RuleData
    {
        [XmlElement("Type")] public RulePropertyType PropertyType { get; set; }
        [XmlElement("Name")] public string Name { get; set; }

        [XmlElement("CompareFunction")] public CompareFunctionType CompareFunction { get; set; }

        /// <summary>
        /// With IsNullable set, a null value is written as an element marked xsi:nil instead of
        /// being left out.
        /// </summary>
        [XmlElement("CADValueMetadataType", IsNullable = true)] public MetadataType? CADValueMetadataType { get; set; }

        [XmlElement("CADValueCultureName", IsNullable = true)] public string CADValueCultureName { get; set; }

        [XmlElement("CompareArgument")] public CompareArgument CompareArgument { get; set; }
        [XmlElement("IsPercentage")] public bool IsPercentage { get; set; }
        [XmlElement("Value")] public string RuleValue { get; set; }

        [XmlElement("OtherType", IsNullable = true)] public RulePropertyType? OtherPropertyType { get; set; }
        [XmlElement("OtherName", IsNullable = true)] public string OtherName { get; set; }
        [XmlElement("OtherValueMetadataType", IsNullable = true)] public MetadataType? OtherValueMetadataType { get; set; }
        [XmlElement("OtherValueCultureName", IsNullable = true)] public string OtherValueCultureName { get; set; }

        [XmlElement("Relationship")] public Relationship Relationship { get; set; }
        /// <summary>
        /// Each child rule is written as a repeated Children element directly inside this rule,
        /// with no wrapper element.
        /// </summary>
        [XmlElement(Type = typeof(RuleData), ElementName = "Children")] public List<RuleData> Children { get; set; }
        
        /// <summary>
        /// Starts with an empty list so a freshly constructed rule has Children ready to add to,
        /// without a null check.
        /// </summary>
        public RuleData() { Children = new List<RuleData>(); }
    }
}
