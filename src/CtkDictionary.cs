/*
 * Extends Dictionary with IXmlSerializable so that XmlSerializer, which cannot handle a plain
 * Dictionary, can read and write it. Each entry becomes an item element holding a key element and
 * a value element, and a separate XmlSerializer for TKey and for TValue writes the contents of
 * each. SaveFile serializes the whole dictionary to a file, and ReadXml rebuilds the entries from
 * the same layout.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ko2co
{
    /**
     * 辞書クラス
     */
    public class CtkDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /**
         * ファイルから辞書を読み込む
         * @param reader XmlReader
         */
        public void ReadXml(XmlReader reader)
        {
            // An empty element has no items, but Read still moves past it so the reader ends up
            // after the element.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Loops until the dictionary's closing tag, with each pass consuming one item; Add
            // throws if a key appears twice.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                this.Add(key, value);

                reader.ReadEndElement();
                // MoveToContent skips whitespace between items so the NodeType test sees either
                // the next item or the end tag.
                reader.MoveToContent();
            }

            if (!reader.EOF)
                reader.ReadEndElement();
        }

        /**
         * 辞書をXMLファイル（UTF-8、BOMなし）に保存する
         */
        public void SaveFile(string filename)
        {
            var serializer = new XmlSerializer(GetType());
            // Overwrites any existing file (append is false) and writes UTF-8 without a byte order
            // mark.
            var writer = new StreamWriter(filename, false, new UTF8Encoding(false));
            serializer.Serialize(writer, this);
            writer.Close();
        }

        /**
         * 辞書をファイルに保存する
         * @param writer XmlWriter
         */
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, this[key]);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }  /*** class CtkDictionary */



}  /*** namespace */
