using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Utilities
{
    /// <summary>
    /// Writes the program's data classes as XML files and strings and reads them back; colours and
    /// integer lists go into single attributes as text.
    /// </summary>
    public static class SerializationUtilities
    {
        /// <summary>
        /// Indented UTF-8, the settings every data file is written with.
        /// </summary>
        public static XmlWriterSettings XmlWriterSettings => new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };

        public static void Serialize<T>(T data, string fileName)
        {
            using (var xmlWriter = XmlWriter.Create(fileName, XmlWriterSettings))
            {
                new XmlSerializer(typeof(T)).Serialize(xmlWriter, data);
            }
        }

        public static T Deserialize<T>(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return Deserialize<T>(stream);
            }
        }

        public static T Deserialize<T>(this Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static string Serialize<T>(this T data) => SerializeToXML(data);

        public static string SerializeToXML<T>(T data)
        {
            using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(typeof(T)).Serialize(stringWriter, data);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Null for an empty or unreadable string.
        /// </summary>
        public static T DeserializeFromXML<T>(string xml) where T : class
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stringReader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// "#AARRGGBB".
        /// </summary>
        public static string SerializeToString(this Color color)
        {
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// Reads "#AARRGGBB", "#RRGGBB" or a colour name.
        /// </summary>
        public static Color DeserializeToColor(string value)
        {
            return (Color)ColorConverter.ConvertFromString(value);
        }

        /// <summary>
        /// Space-separated numbers; null stays null, so the attribute is left out.
        /// </summary>
        public static string SerializeToString(int[] values)
        {
            return values == null ? null : string.Join(" ", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        public static int[] DeserializeToIntArray(string value)
        {
            return value?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
