using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;

namespace Serialization
{
    /// <summary>
    /// Class for handling the serializing and deserializing of XML
    /// </summary>
    public static class Xml
    {
        /// <summary>
        /// Serialize the given object to XML
        /// </summary>
        /// <param name="obj">The object to serialize to XML</param>
        /// <returns>The serialized XML string</returns>
        public static string Serialize(object obj)
        {
            // StringWriter reports UTF-16, so the XML declaration says encoding="utf-16" even
            // though the result is a .NET string.
            StringBuilder xmlStr = new StringBuilder();

            // Uses the runtime type rather than the declared one, so a derived object keeps its
            // own members. A null obj throws here.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (TextWriter writer = new StringWriter(xmlStr))
            {
                serializer.Serialize(writer, obj);
            }

            return xmlStr.ToString();
        }

        /// <summary>
        /// Deserialize the given XML string to an object of the specified type
        /// </summary>
        /// <param name="xml">The XML to deserialize to the new object</param>
        /// <typeparam name="T">The type to deserialize the XML string into</typeparam>
        /// <returns>The new Object of the specified type</returns>
        public static T Deserialize<T>(string xml)
        {
            T toReturn = default(T);

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            // A document that contains a DTD throws XmlException instead of having its entities
            // expanded.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            // A null resolver means no external resources referenced by the XML are fetched.
            settings.XmlResolver = null;
            using (TextReader reader = new StringReader(xml))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                // The cast throws if the root element does not match T.
                toReturn = (T)serializer.Deserialize(xmlReader);
            }

            return toReturn;
        }
    }
}
