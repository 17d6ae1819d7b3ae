using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains an arc lengths between two selected object data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.ArcCenterToItemData" />
    [XmlRoot("ArcCenterToArcCenter")]
    public sealed class ArcCenterToArcCenterData : ArcCenterToItemData
    {
    }
}
