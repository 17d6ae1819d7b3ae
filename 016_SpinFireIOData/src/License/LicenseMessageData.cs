/*
 * Maps a license Message element. The root sits in a fixed XML namespace, but every child element
 * is unqualified and so carries no namespace. All six values are child elements, not attributes.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.License
{
    [XmlType(Namespace = "http://www.pellenix.com/namespaces/LM", AnonymousType = true)]
    [XmlRoot(Namespace = "http://www.pellenix.com/namespaces/LM", IsNullable = false, ElementName = "Message")]
    public sealed class LicenseMessageData
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Result { get; set; }

        [XmlElement("SeatID", Form = XmlSchemaForm.Unqualified)]
        public string SeatId { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string UserMessage { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string LicenseFile { get; set; }

        /// <summary>
        /// XmlSerializer parses int and bool elements as XML Schema values, so Success accepts
        /// true, false, 1 or 0.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int NumFloatingSeats { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public bool Success { get; set; }
    }
}
