/*
 * Wraps model comparisons so each ModelCompareData appears as a repeated ModelCompare element
 * under ModelCompares.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.ModelCompare
{
    [XmlRoot("ModelCompares")]
    public sealed class ModelComparesData
    {
        [XmlElement(Type = typeof(ModelCompareData), ElementName = "ModelCompare")]
        public ModelCompareData[] ModelCompares { get; set; }
    }
}
