using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace System
{
    public class SerializationHelper
    {
        public static string Serialize(object o)
        {
            XmlSerializer xs = new XmlSerializer(o.GetType());
            MemoryStream ms = new MemoryStream();
            xs.Serialize(ms, o);

            // Rewind after writing, or Read would start at the end and copy nothing.
            ms.Position = 0;
            byte[] temp = new byte[ms.Length];
            ms.Read(temp, 0, temp.Length);
            ms.Close();
            // The serializer writes UTF-8, so the bytes become text through Encoding.UTF8, and
            // Deserialize turns text back into bytes with the same encoding.
            return System.Text.Encoding.UTF8.GetString(temp);
        }

        public static object Deserialize(Type type, string xml)
        {
            MemoryStream ms = new MemoryStream();
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(xml);
            ms.Write(temp, 0, temp.Length);
            ms.Position = 0;
            
            object obj;
            XmlSerializer xs = new XmlSerializer(type);
            obj = xs.Deserialize(ms);
            ms.Close();

            return obj;
        }
    }
}
