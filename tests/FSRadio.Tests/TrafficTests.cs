using System;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>The copies the traffic loops store and push to clients (jobs 45 and 46).</summary>
    [Collection("Program")]
    public class TrafficTests
    {
        [Fact]
        public void Job45_FlightShareCopyKeepsCallsignAsIdAndPosition()
        {
            var copy = new FlightShareAircraft2(new FlightShareAircraft { Callsign = "DLH4AB", Latitude = 50.1, Longitude = 8.6, Heading = 270, Altitude = 35000 });
            Assert.Equal("DLH4AB", copy.Id);
            Assert.Equal(50.1, copy.Latitude);
            Assert.Equal(8.6, copy.Longitude);
            Assert.Equal(270, copy.Heading);
            Assert.Equal(35000, copy.Altitude);
        }

        [Fact]
        public void Job46_VatSimCopyKeepsClientIdAsId()
        {
            var copy = new VatSimAircraft2(new VatSimAircraft { ClientId = 1234567, Callsign = "BAW12", Latitude = 51.5, GroundSpeed = 450 });
            Assert.Equal("1234567", copy.Id);
            Assert.Equal("BAW12", copy.Callsign);
            Assert.Equal(51.5, copy.Latitude);
            Assert.Equal(450, copy.GroundSpeed);
        }
    }
}
