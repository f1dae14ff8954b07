using System;
using System.IO;
using System.Xml.Serialization;

namespace FSRadio
{
    public static class SerializerHelper
    {
        /// <summary>
        /// Reads an object of the type from its XML text. Text that does not fit the type throws.
        /// </summary>
        public static object FromXml(string xml, Type type)
        {
            using (var reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
