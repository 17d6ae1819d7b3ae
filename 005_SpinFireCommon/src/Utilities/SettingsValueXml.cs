/*
 * Converts a setting's serialized value into a detached XmlElement named "value": the first
 * overload reduces the value to text, base64-encoding binary payloads, and the second parses that
 * text as the element's content and removes any XML declaration child.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace SpinFire.Common.Utilities
{
    internal static class SettingsValueXml
    {
        // Use only with setting.SerializeAs == String or setting.SerializeAs == Binary. A value's
        // underlying type would also work since what we have is already serialized. The
        // SettingsSerializeAs enum should be good though.
        internal static XmlNode ToXmlNode(SettingsProperty setting, SettingsPropertyValue value)
        {
            string str = value.SerializedValue as string;
            // A Binary setting may hold a byte array, which is base64-encoded so it can sit in the
            // element as text.
            if (str == null && setting.SerializeAs == SettingsSerializeAs.Binary)
            {
                byte[] signature = value.SerializedValue as byte[];
                if (signature != null)
                {
                    str = Convert.ToBase64String(signature);
                }
            }
            // A null or non-convertible value yields an empty element instead of failing.
            if (str == null)
            {
                str = string.Empty;
            }
            // Only String-serialized text goes through h.afi; text for every other SerializeAs
            // mode is parsed as markup unchanged.
            return ToXmlNode(str, setting.SerializeAs == SettingsSerializeAs.String);
        }

        internal static XmlNode ToXmlNode(string value, bool escape = true)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("value");
            if (escape)
            {
                value = h.afi(value);
            }
            // Setting InnerXml parses the text, so unescaped input must be well-formed XML or an
            // XmlException is thrown.
            element.InnerXml = value;
            XmlNode xmlDecl = element.ChildNodes.Cast<XmlNode>().FirstOrDefault(child => (child.NodeType == XmlNodeType.XmlDeclaration));
            if (xmlDecl != null)
            {
                element.RemoveChild(xmlDecl);
            }
            return element;
        }

    }
}
