using System.Xml;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Stores plain text in, and reads it back from, the XML value node of a settings element.
    /// </summary>
    public static class XmlUtilities
    {
        /// <summary>
        /// Returns a "value" element holding the text. With escape set the text is stored as text
        /// (markup characters escaped); otherwise it is taken as XML.
        /// </summary>
        public static XmlNode EncodeString(string value, bool escape)
        {
            var element = new XmlDocument().CreateElement("value");
            if (escape)
            {
                element.InnerText = value ?? string.Empty;
            }
            else
            {
                element.InnerXml = value ?? string.Empty;
            }

            return element;
        }

        /// <summary>
        /// Returns the text that the inner XML of a value node stands for.
        /// </summary>
        public static string DecodeString(string innerXml)
        {
            var element = new XmlDocument().CreateElement("value");
            element.InnerXml = innerXml ?? string.Empty;
            return element.InnerText;
        }
    }
}
