/*
 * Holds the top-level coloring rules, each serialized as a repeated Rule element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    [XmlType("Rules")]
    public sealed class RulesData
    {
        [XmlElement(Type = typeof(RuleData), ElementName = "Rule")]
        public List<RuleData> Rules { get; set; }
    }
}
