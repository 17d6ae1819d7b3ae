/*
 * Holds a list of curvature analysis graphics model strings, each written as a repeated
 * CurvatureAnalysisGraphicsModel element under the root.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis
{
    [XmlRoot("CurvatureAnalysisGraphicsModelsData")]
    public sealed class CurvatureAnalysisGraphicsModelsData
    {
        [XmlElement("CurvatureAnalysisGraphicsModel")] public string[] CurvatureAnalysisGraphicsModels { get; set; }
    }
}
