/*
 * Checks that PropertyCopier copies a property only when the name and the type both match, and
 * skips properties marked XmlIgnore. The Program collection runs these tests one at a time with
 * the other program tests.
 */
using System.Xml.Serialization;
using Xunit;

namespace FSRadio.Tests
{
    [Collection("Program")]
    public class PropertyCopierTests
    {
        public class Source
        {
            public string Callsign { get; set; }
            public int Altitude { get; set; }
            [XmlIgnore]
            public string Secret { get; set; }
        }

        public class Target
        {
            public string Callsign { get; set; }
            public long Altitude { get; set; }
            public string Secret { get; set; }
        }

        [Fact]
        public void CopiesSameNamedSameTypedPropertiesAndSkipsXmlIgnore()
        {
            var target = new Target();
            PropertyCopier<Source, Target>.Copy(new Source { Callsign = "N123", Altitude = 5000, Secret = "x" }, target);
            Assert.Equal("N123", target.Callsign);
            // Altitude is int on Source and long on Target, so the types differ and nothing is
            // copied: 5000 does not widen to the long, which stays at its default of 0.
            Assert.Equal(0, target.Altitude);
            Assert.Null(target.Secret);
        }
    }
}
