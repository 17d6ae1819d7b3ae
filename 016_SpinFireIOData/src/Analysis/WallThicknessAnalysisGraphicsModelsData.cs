/*
 * Holds wall thickness analysis graphics model strings, each in its own element.
 */
namespace SpinFire.IO.Data.Analysis
{
    public sealed class WallThicknessAnalysisGraphicsModelsData
    {
        [System.Xml.Serialization.XmlElement("WallThicknessAnalysisGraphicsModel")]
        public string[] WallThicknessAnalysisGraphicsModels { get; set; }
    }
}
