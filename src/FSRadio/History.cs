/*
 * Holds the record of one flight: its connection and flight ids, start and end times, user,
 * aircraft and distance travelled.
 */
using System;

namespace FSRadio
{
    public class History
    {
        public int ConnectionId { get; set; }

        public int FlightId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public User User { get; set; }

        public Aircraft Aircraft { get; set; }

        public double DistanceTravelled { get; set; }
    }
}
