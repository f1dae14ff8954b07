using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace FSRadio
{
    /// <summary>
    /// Client for the FSRadio backend. Every call is one POST of a JSON object to a path under the
    /// address in the "BackendUrl" app setting, answered with JSON. A failed call returns the
    /// type's default (null, 0 or false), which the callers treat as "nothing known".
    /// </summary>
    public class RestController
    {
        private readonly RestClient client = new RestClient(ConfigurationManager.AppSettings["BackendUrl"]);

        /// <summary>
        /// The session opened by AddUserWithVersion; the calls without a connection id act for it.
        /// </summary>
        private int connectionId;

        private T Post<T>(string path, object body)
        {
            var request = new RestRequest(path, Method.POST);
            request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            var response = client.Execute(request);
            return response.IsSuccessful ? JsonConvert.DeserializeObject<T>(response.Content) : default(T);
        }

        #region Users

        public IP2Location GetLocation(string ipAddress)
        {
            return Post<IP2Location>("location", new { IPAddress = ipAddress });
        }

        /// <summary>
        /// Registers this client with the user's id and callsign from the settings and returns the
        /// new connection id, 0 on failure.
        /// </summary>
        public int AddUserWithVersion(string ipAddress, LatLong location, string version)
        {
            var settings = FSRadioMain.Instance.Settings;
            connectionId = Post<int>("users/add", new { settings.UserId, settings.Callsign, settings.Email, IPAddress = ipAddress, Latitude = location.Latitude.Value, Longitude = location.Longitude.Value, Version = version });
            return connectionId;
        }

        public User GetUserByConnectionId(int connectionId)
        {
            return Post<User>("users/get", new { ConnectionId = connectionId });
        }

        public void KeepAlive(int connectionId)
        {
            Post<bool>("users/keepalive", new { ConnectionId = connectionId });
        }

        public void UpdateCallsign(string callsign)
        {
            Post<bool>("users/callsign", new { ConnectionId = connectionId, Callsign = callsign });
        }

        public void UpdateEmail(string email)
        {
            Post<bool>("users/email", new { ConnectionId = connectionId, Email = email });
        }

        /// <summary>
        /// Stops the user's flights and messages from reaching this one.
        /// </summary>
        public void BlockUser(Guid userId)
        {
            Post<bool>("users/block", new { ConnectionId = connectionId, UserId = userId });
        }

        #endregion

        #region Flights

        public Flight AddFlight(int connectionId)
        {
            return Post<Flight>("flights/add", new { ConnectionId = connectionId });
        }

        public Flight AddFlightWithAircraft(int connectionId, string atcModel, string atcType)
        {
            return Post<Flight>("flights/add", new { ConnectionId = connectionId, AtcModel = atcModel, AtcType = atcType });
        }

        public void AddFlightData(int connectionId, int flightId, double latitude, double longitude, double altitude, double airspeedTrue, double airspeedIndicated, double heading, string atcModel, string atcType)
        {
            Post<bool>("flights/data", new { ConnectionId = connectionId, FlightId = flightId, Latitude = latitude, Longitude = longitude, Altitude = altitude, AirspeedTrue = airspeedTrue, AirspeedIndicated = airspeedIndicated, Heading = heading, AtcModel = atcModel, AtcType = atcType });
        }

        /// <summary>
        /// The type is sent as the lower-case name used in Play.Type, e.g. "internet".
        /// </summary>
        public void AddPlay(int connectionId, int flightId, string name, string id, StationType type, LatLong location)
        {
            Post<bool>("flights/play", new { ConnectionId = connectionId, FlightId = flightId, Name = name, Id = id, Type = type.ToString().ToLower(), Latitude = location.Latitude.Value, Longitude = location.Longitude.Value });
        }

        /// <summary>
        /// The current flights of the other connected users, keyed by flight id.
        /// </summary>
        public Dictionary<int, ActiveFlight> GetActiveFlightsForUser()
        {
            return Post<List<Flight>>("flights/active", new { ConnectionId = connectionId })?.ToDictionary(f => f.FlightId, f => new ActiveFlight(f));
        }

        /// <summary>
        /// The finished and running flights of this user, or of every user when userOnly is false.
        /// </summary>
        public List<History> GetHistory(bool userOnly)
        {
            return Post<List<History>>("flights/history", new { ConnectionId = connectionId, UserOnly = userOnly });
        }

        public Aircraft GetAircraft(string atcType, string atcModel)
        {
            return Post<Aircraft>("aircraft", new { AtcType = atcType, AtcModel = atcModel });
        }

        #endregion

        #region Messages

        /// <summary>
        /// All messages between this user and the given user.
        /// </summary>
        public MessageHistory GetMessages(Guid fromUser)
        {
            return Post<MessageHistory>("messages", new { UserId = FSRadioMain.Instance.Settings.UserId, FromUser = fromUser });
        }

        /// <summary>
        /// Messages from the given user (anyone for Guid.Empty) to this one with an id above
        /// messageId.
        /// </summary>
        public List<NewMessage> GetNewMessages(Guid fromUser, int messageId)
        {
            return Post<List<NewMessage>>("messages/new", new { UserId = FSRadioMain.Instance.Settings.UserId, FromUser = fromUser, MessageId = messageId });
        }

        #endregion

        #region Stations

        public RadioStation GetRadioStation(string stationuuid)
        {
            return Post<RadioStation>("stations/get", new { ConnectionId = connectionId, stationuuid });
        }

        public RadioStation GetRadioStationByUrl(string url)
        {
            return Post<RadioStation>("stations/get", new { ConnectionId = connectionId, url });
        }

        /// <summary>
        /// Stations within range (NM) of the location, with their distance in NM.
        /// </summary>
        public List<RadioStation> GetRadioStationsInRange(LatLong location, int range)
        {
            return Post<List<RadioStation>>("stations/range", new { ConnectionId = connectionId, Latitude = location.Latitude.Value, Longitude = location.Longitude.Value, Range = range });
        }

        public List<RadioStation> GetFavorites()
        {
            return Post<List<RadioStation>>("favorites", new { ConnectionId = connectionId });
        }

        public void SaveFavorite(string stationuuid, bool favorite)
        {
            Post<bool>("favorites/save", new { ConnectionId = connectionId, stationuuid, favorite });
        }

        /// <summary>
        /// Stores the station (a new one when its stationuuid is empty) and returns it as stored.
        /// </summary>
        public RadioStation UpdateStation(RadioStation station)
        {
            return Post<RadioStation>("stations/update", new { ConnectionId = connectionId, Station = station });
        }

        public bool DeleteStation(RadioStation station)
        {
            return Post<bool>("stations/delete", new { station.stationuuid });
        }

        #endregion

        #region Traffic, search, weather and version

        public Dictionary<string, FlightShareAircraft> GetFlightShareTraffic()
        {
            return Post<Dictionary<string, FlightShareAircraft>>("flightshare", new { });
        }

        public Dictionary<string, VatSimAircraft> GetVatSimTraffic()
        {
            return Post<Dictionary<string, VatSimAircraft>>("vatsim", new { });
        }

        public List<OpenStreetMapsSearchResult> SearchOpenStreetMaps(string query)
        {
            return Post<List<OpenStreetMapsSearchResult>>("places", new { Query = query });
        }

        /// <summary>
        /// The weather and nearest METAR at the location, by default the current one. The report
        /// comes in the units WeatherReport labels it with: imperial (°F, mph) for "Feet".
        /// </summary>
        public WeatherResult GetWeather(LatLong location = null)
        {
            location = location ?? FSRadioMain.Instance.GeoLocation;
            return Post<WeatherResult>("weather", new { Latitude = location.Latitude.Value, Longitude = location.Longitude.Value, Units = AppSettings.AltitudeScale == "Feet" ? "imperial" : "metric" });
        }

        public AppVersion GetLatestVersion(string version)
        {
            return Post<AppVersion>("version", new { Version = version });
        }

        #endregion
    }
}
