/*
 * Holds draft angle analysis graphics model strings, each serialized as its own
 * DraftAngleAnalysisGraphicsModel element.
 */
namespace SpinFire.IO.Data.Analysis
{
    public sealed class DraftAngleAnalysisGraphicsModelsData
    {
        [System.Xml.Serialization.XmlElement("DraftAngleAnalysisGraphicsModel")]
        public string[] DraftAngleAnalysisGraphicsModels { get; set; }
    }
}
