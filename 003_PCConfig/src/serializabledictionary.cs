/*
 * Dictionary that reads and writes itself as XML. Each entry becomes a DictionaryEntry element
 * holding Key and Value elements, and each is serialized with an XmlSerializer for its own type.
 * WriteXml writes only the entries and leaves the outer element to the caller, while ReadXml also
 * consumes the outer element. Both directions must use the same SingleElementName.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace PC_Config
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// This is public and set per instance, so a name changed on the writing side must be
        /// matched on the reading side, or ReadStartElement throws.
        /// </summary>
        public string SingleElementName = "DictionaryEntry"; // This is the "Entry" element. KeyName and ValueName use the usual defaults, "Key" and "Value" respectively.    

        private static string keyElementName = "Key";
        private static string valueElementName = "Value";

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Adds to the current content without clearing it, so a key already present, or repeated
        /// in the file, makes Add throw ArgumentException. An empty outer element returns without
        /// reading anything.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            if (reader.IsEmptyElement)
            {
                return;
            }

            reader.Read();

            // MoveToContent after each entry skips whitespace, so this check sees either the next
            // entry or the outer end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(SingleElementName);
                reader.ReadStartElement(keyElementName);

                TKey key = (TKey)keySerializer.Deserialize(reader);

                reader.ReadEndElement();
                reader.ReadStartElement(valueElementName);

                TValue value = (TValue)valueSerializer.Deserialize(reader);

                reader.ReadEndElement();

                this.Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Entries are written in the dictionary's enumeration order.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement(SingleElementName);
                writer.WriteStartElement(keyElementName);
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement(valueElementName);
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
