/*
 * Deserializes XML text into an object of the given type with XmlSerializer; the caller casts the
 * result.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CommonLibrary.Xml
{
    public class XMLHelper
    {
        /// <summary>
        /// XML 反序列化为对象
        /// </summary>
        public static object Deserialize(Type type, string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
