/*
 * Builds snapshots of a flight. ActiveFlight copies a Flight's user and aircraft into new objects
 * and keeps only the latest flight-data sample and the latest played item. It also exposes a
 * fallback callsign, an Id alias and a formatted start time. ActiveFlightsListBoxItem is a small
 * record of id, callsign and aircraft type whose ToString returns the callsign in upper case.
 */
namespace FSRadio
{
    public class ActiveFlight
    {
        /// <summary>
        /// Leaves every property at its default, so User and Aircraft start null and Callsign
        /// reports the fallback text.
        /// </summary>
        public ActiveFlight()
        {

        }
        public ActiveFlight(Flight flight)
        {
            // A non-null flight must also carry a non-null User and Aircraft, since both are
            // dereferenced without checks.
            if(flight != null)
            {
                this.FlightId = flight.FlightId;
                this.ConnectionId = flight.ConnectionId;
                this.StartTime = flight.StartTime;
                this.User = new User { UserId = flight.User.UserId, Callsign = flight.User.Callsign, ConnectTime = flight.User.ConnectTime, ConnectionLength = flight.User.ConnectionLength, IPAddress = flight.User.IPAddress, Latitude = flight.User.Latitude, Longitude = flight.User.Longitude, IsAdmin=flight.User.IsAdmin };
                // Only the listed properties reach the copy, so GroundSpeed and AircraftModel keep
                // their defaults. The initializer runs after the parameterless Aircraft
                // constructor, so the LastUpdateTime that constructor stamps is replaced by the
                // source value.
                this.Aircraft = new Aircraft
                {
                    AircraftId = flight.Aircraft.AircraftId,
                    UserId = flight.Aircraft.UserId,
                    Callsign = flight.Aircraft.Callsign,
                    AircraftName = flight.Aircraft.AircraftName,
                    AtcType = flight.Aircraft.AtcType,
                    AtcModel = flight.Aircraft.AtcModel,
                    Latitude = flight.Aircraft.Latitude,
                    Longitude = flight.Aircraft.Longitude,
                    Altitude = flight.Aircraft.Altitude,
                    Heading = flight.Aircraft.Heading,
                    AirspeedIndicated = flight.Aircraft.AirspeedIndicated,
                    AirspeedTrue = flight.Aircraft.AirspeedTrue,
                    FriendlyName = flight.Aircraft.FriendlyName,
                    FriendlyType = flight.Aircraft.FriendlyType,
                    FriendlyModel = flight.Aircraft.FriendlyModel,
                    EngineType = flight.Aircraft.EngineType,
                    Heavy = flight.Aircraft.Heavy,
                    Helo = flight.Aircraft.Helo,
                    LastUpdateTime = flight.Aircraft.LastUpdateTime
                };
                // Only the newest sample is kept: with three entries, index Count - 1 = 2 is read.
                // A null or empty list leaves FlightData null.
                if (flight.FlightData != null && flight.FlightData.Count > 0)
                {
                    this.FlightData = new FlightData
                    {
                        Altitude = flight.FlightData[flight.FlightData.Count - 1].Altitude,
                        AirspeedTrue = flight.FlightData[flight.FlightData.Count - 1].AirspeedTrue,
                        AirspeedIndicated = flight.FlightData[flight.FlightData.Count - 1].AirspeedIndicated,
                        Latitude = flight.FlightData[flight.FlightData.Count - 1].Latitude,
                        Longitude = flight.FlightData[flight.FlightData.Count - 1].Longitude,
                        Heading = flight.FlightData[flight.FlightData.Count - 1].Heading,
                        Time = flight.FlightData[flight.FlightData.Count - 1].Time
                    };
                }
                if (flight.PlayHistory != null && flight.PlayHistory.Count > 0)
                {
                    // As with flight data, only the last play entry is kept. Its station is passed
                    // through the RadioStation constructor, so the snapshot holds a new station
                    // object rather than the source's instance.
                    this.PlayHistory = new Play
                    {
                        Time = flight.PlayHistory[flight.PlayHistory.Count - 1].Time,
                        Name = flight.PlayHistory[flight.PlayHistory.Count - 1].Name,
                        Id = flight.PlayHistory[flight.PlayHistory.Count - 1].Id,
                        Type = flight.PlayHistory[flight.PlayHistory.Count - 1].Type,
                        Latitude = flight.PlayHistory[flight.PlayHistory.Count - 1].Latitude,
                        Longitude = flight.PlayHistory[flight.PlayHistory.Count - 1].Longitude,
                        Station = new RadioStation(flight.PlayHistory[flight.PlayHistory.Count - 1].Station),
                    };
                }
            }
       }
        public int ConnectionId { get; set; }
        public int FlightId { get; set; }
        public System.DateTime StartTime { get; set; }
        public User User { get; set; }
        public Aircraft Aircraft { get; set; }
        public FlightData FlightData { get; set; }
        public Play PlayHistory { get; set; }
        public string Callsign
        {
            get
            {
                // Falls back to "Unknown Aircraft" when there is no user or the user's callsign is
                // null or empty.
                if(this.User == null || string.IsNullOrEmpty(this.User.Callsign))
                {
                    return "Unknown Aircraft";
                }
                return this.User.Callsign;
            }
        }
        public int Id
        {
            get
            {
                return FlightId;
            }
        }


        public string StartTimeText
        {
            get
            {
                // Formatting is left to the ToZulu extension on DateTime.
                return StartTime.ToZulu();
            }
        }
    }

    public class ActiveFlightsListBoxItem
    {
        public string Id { get; set; }
        public string Callsign { get; set; }
        public AircraftType AircraftType { get; set; }
        public override string ToString()
        {
            // Callsign must be set before calling, since a null value throws here.
            return this.Callsign.ToUpper();
        }
    }
}
