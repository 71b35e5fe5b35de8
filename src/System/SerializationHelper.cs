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
            // The bytes become text through Encoding.Default, and Deserialize turns text back into
            // bytes with the same encoding, so the two methods must keep matching encodings.
            return System.Text.Encoding.Default.GetString(temp);
        }

        public static object Deserialize(Type type, string xml)
        {
            MemoryStream ms = new MemoryStream();
            byte[] temp = System.Text.Encoding.Default.GetBytes(xml);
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
