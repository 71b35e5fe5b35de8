/*
 * Adds XML serialization to a generic dictionary by implementing IXmlSerializable. WriteXml emits
 * one item element per entry, with nested key and value elements filled by an XmlSerializer for
 * each type, and ReadXml walks the same shape back and adds the pairs. Both methods must agree on
 * the names item, key and value, otherwise output from one cannot be read by the other.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// XmlRoot names the root element "dictionary" when this type is serialized on its own.
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region IXmlSerializable Members
    /// <summary>
    /// Returns null, as IXmlSerializable implementations conventionally do.
    /// </summary>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Expects the reader on the wrapper element. An empty wrapper such as &lt;dictionary/&gt; is
    /// consumed by the first Read and leaves the dictionary unchanged; otherwise items are read
    /// until the wrapper's end tag.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        // MoveToContent at the end of each pass skips whitespace, so this check sees either the
        // next item or the closing tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Dictionary.Add throws on a repeated key, so input with a duplicate key stops reading
            // there and keeps the pairs added so far.
            this.Add(key, value);

            reader.ReadEndElement();
            reader.MoveToContent();
        }
        // Consumes the wrapper's end tag so the caller's reader continues after this element.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes only the items; the surrounding element comes from the caller, such as XmlSerializer
    /// using the root name above. Each key and value appears as the element its own serializer
    /// writes, for example an int key 1 becomes &lt;key&gt;&lt;int&gt;1&lt;/int&gt;&lt;/key&gt;.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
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
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
    #endregion
}
