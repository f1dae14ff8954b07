using System.Collections.Generic;
using System.Xml.Serialization;

namespace FSRadio
{
    /// <summary>An MSFS .PLN flight plan file, read with XmlSerializer; only the waypoint positions are kept.</summary>
    [XmlRoot("SimBase.Document")]
    public class FlightPlanBase
    {
        [XmlElement("FlightPlan.FlightPlan")]
        public Plan FlightPlan { get; set; }

        public class Plan
        {
            [XmlElement("ATCWaypoint")]
            public List<ATCWaypoint> ATCWaypoints { get; set; }
        }

        public class ATCWaypoint
        {
            /// <summary>Latitude, longitude and altitude, e.g. N47° 26' 56.00",W122° 18' 35.00",+000433.00</summary>
            public string WorldPosition { get; set; }
        }
    }
}
