/*
 * Converts objects to and from indented XML strings with XmlSerializer. A null value or empty text
 * gives null or the default value instead of an error.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LORRIRIA.Helper_Classes
{
    public static class XMLSerializationHelpers
    {
        public static string Serialize<T>(T value)
        {
            if (value == null)
                return null;

            XmlSerializer xmlserializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false); //no byte-order mark
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.OmitXmlDeclaration = false;

            using (StringWriter textWriter = new StringWriter())
            {
                // The XmlWriter must be disposed before ToString so its buffered output is flushed
                // into the StringWriter.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    xmlserializer.Serialize(xmlWriter, value);
                }
                return textWriter.ToString();
            }
        }
        /// <summary>
        /// Malformed XML or a type mismatch makes XmlSerializer throw InvalidOperationException,
        /// which is not caught here and reaches the caller.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return default(T);

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            using (StringReader textReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)xmlSerializer.Deserialize(xmlReader);
                }
            }
        }
    }
}
