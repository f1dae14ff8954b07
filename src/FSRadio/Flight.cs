using System;
using System.Collections.Generic;

namespace FSRadio
{
    /// <summary>
    /// One flight of a connection: the aircraft, every position sample and every play.
    /// </summary>
    public class Flight
    {
        public int FlightId { get; set; }
        public int ConnectionId { get; set; }
        public DateTime StartTime { get; set; }
        public User User { get; set; }
        public Aircraft Aircraft { get; set; }
        public List<FlightData> FlightData { get; set; }
        public List<Play> PlayHistory { get; set; }
    }

    /// <summary>
    /// One position sample of a flight: degrees, feet and knots.
    /// </summary>
    public class FlightData
    {
        public int FlightId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Heading { get; set; }
        public double AirspeedIndicated { get; set; }
        public double AirspeedTrue { get; set; }
        public DateTime Time { get; set; }

        public FlightData()
        {
        }

        /// <summary>
        /// A null parent leaves every property at its default.
        /// </summary>
        public FlightData(FlightData parent)
        {
            if (parent != null)
                PropertyCopier<FlightData, FlightData>.Copy(parent, this);
        }
    }
}
