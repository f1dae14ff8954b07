using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FSRadio
{
    /// <summary>
    /// A yes/no element of the simulator's exe.xml. It reads "True" or "true" in any case (other
    /// text is false) and writes True or False, as the simulator does; a plain bool would only
    /// accept lower case.
    /// </summary>
    public class SafeBool : IXmlSerializable
    {
        public bool Value { get; set; }

        public static implicit operator SafeBool(bool value) => new SafeBool { Value = value };

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            Value = reader.ReadElementContentAsString().Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(Value ? "True" : "False");
        }
    }
}
