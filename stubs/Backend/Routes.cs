// Stand-in for the FSRadio backend server: one handler per client call, each taking the posted JSON
// object and returning what is sent back as JSON. Field names are those of the client's types.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    internal static partial class Program
    {
        private static readonly Dictionary<string, Func<JObject, object>> Routes = new Dictionary<string, Func<JObject, object>>
        {
            ["location"] = Location,
            ["users/add"] = AddUser,
            ["users/get"] = a => UserOf((int)a["ConnectionId"]),
            ["users/keepalive"] = a => Touch((int)a["ConnectionId"]) != null,
            ["users/callsign"] = a => SetUserField(a, "Callsign"),
            ["users/email"] = a => SetUserField(a, "Email"),
            ["users/block"] = BlockUser,
            ["flights/add"] = AddFlight,
            ["flights/data"] = AddFlightData,
            ["flights/play"] = AddPlay,
            ["flights/active"] = ActiveFlights,
            ["flights/history"] = History,
            ["aircraft"] = a => FindAircraft((string)a["AtcType"], (string)a["AtcModel"]),
            ["messages"] = Messages,
            ["messages/new"] = NewMessages,
            ["stations/get"] = GetStation,
            ["stations/range"] = StationsInRange,
            ["stations/update"] = UpdateStation,
            ["stations/delete"] = DeleteStation,
            ["favorites"] = Favorites,
            ["favorites/save"] = SaveFavorite,
            ["version"] = LatestVersion,
            ["places"] = Places,
            ["weather"] = Weather,
            ["metar"] = NearestMetar,
            ["taf"] = Taf,
            ["vatsim"] = a => ((JArray)data["vatsim"]["pilots"]).ToDictionary(p => (string)p["cid"]),
            ["flightshare"] = a => List("flightshare").ToDictionary(p => (string)p["pilotName"]),
        };

        #region Users and sessions

        /// <summary>
        /// The entry of locations.json whose "ip" is the longest prefix of the address; an entry
        /// with "ip": "" matches every address.
        /// </summary>
        private static object Location(JObject a)
        {
            string ip = (string)a["IPAddress"] ?? string.Empty;
            return List("locations").Where(l => ip.StartsWith((string)l["ip"])).OrderByDescending(l => ((string)l["ip"]).Length).FirstOrDefault();
        }

        /// <summary>
        /// Adds the user to users.json when new, records where it connects from and opens a
        /// session (kept in connections, seeded from connections.json).
        /// </summary>
        private static object AddUser(JObject a)
        {
            var user = FindUser(a["UserId"]);
            if (user == null)
            {
                user = new JObject { ["UserId"] = a["UserId"], ["IsAdmin"] = false };
                List("users").Add(user);
            }
            foreach (var field in new[] { "Callsign", "Email", "IPAddress", "Latitude", "Longitude" })
                user[field] = a[field];
            user["ConnectTime"] = DateTime.UtcNow;
            Save("users");
            var connections = List("connections");
            int id = connections.Select(c => (int)c["ConnectionId"]).DefaultIfEmpty(0).Max() + 1;
            connections.Add(new JObject { ["ConnectionId"] = id, ["UserId"] = user["UserId"], ["Version"] = a["Version"], ["LastSeen"] = DateTime.UtcNow });
            return id;
        }

        /// <summary>
        /// Marks the session as seen now and returns it, null when unknown.
        /// </summary>
        private static JObject Touch(int connectionId)
        {
            var connection = (JObject)List("connections").FirstOrDefault(c => (int)c["ConnectionId"] == connectionId);
            if (connection != null)
                connection["LastSeen"] = DateTime.UtcNow;
            return connection;
        }

        private static JObject FindUser(JToken userId)
        {
            return (JObject)List("users").FirstOrDefault(u => Same(u["UserId"], userId));
        }

        private static JObject UserOf(int connectionId)
        {
            var connection = List("connections").FirstOrDefault(c => (int)c["ConnectionId"] == connectionId);
            return connection == null ? null : FindUser(connection["UserId"]);
        }

        private static object SetUserField(JObject a, string field)
        {
            var user = UserOf((int)a["ConnectionId"]);
            if (user == null)
                return false;
            user[field] = a[field];
            Save("users");
            return true;
        }

        /// <summary>
        /// Adds UserId to the "Blocked" list of the session's user; a blocked user's flights and
        /// messages are no longer sent to it.
        /// </summary>
        private static object BlockUser(JObject a)
        {
            var user = UserOf((int)a["ConnectionId"]);
            if (user == null)
                return false;
            if (user["Blocked"] == null)
                user["Blocked"] = new JArray();
            ((JArray)user["Blocked"]).Add(a["UserId"]);
            Save("users");
            return true;
        }

        private static bool Blocked(JObject user, JToken userId)
        {
            return user?["Blocked"] != null && user["Blocked"].Any(b => Same(b, userId));
        }

        #endregion

        #region Flights

        private static JObject FindAircraft(string atcType, string atcModel)
        {
            return (JObject)List("aircraft").FirstOrDefault(t => (t["AtcType"] == null || Same(t["AtcType"], atcType)) && (t["AtcModel"] == null || Same(t["AtcModel"], atcModel)));
        }

        private static JObject FindFlight(JObject a)
        {
            return (JObject)List("flights").FirstOrDefault(f => (int)f["FlightId"] == (int)a["FlightId"] && (int)f["ConnectionId"] == (int)a["ConnectionId"]);
        }

        /// <summary>
        /// A copy of the flight with its session's user filled in.
        /// </summary>
        private static JObject WithUser(JToken flight)
        {
            var copy = (JObject)flight.DeepClone();
            copy["User"] = UserOf((int)flight["ConnectionId"]);
            return copy;
        }

        /// <summary>
        /// Starts a flight for the session; the aircraft comes from aircraft.json when the ATC
        /// type and model are given and known.
        /// </summary>
        private static object AddFlight(JObject a)
        {
            int connectionId = (int)a["ConnectionId"];
            var user = UserOf(connectionId);
            if (user == null)
                return null;
            var flights = List("flights");
            int id = flights.Select(f => (int)f["FlightId"]).DefaultIfEmpty(0).Max() + 1;
            var aircraft = (JObject)FindAircraft((string)a["AtcType"], (string)a["AtcModel"])?.DeepClone() ?? new JObject();
            aircraft["AircraftId"] = id;
            aircraft["UserId"] = user["UserId"];
            aircraft["Callsign"] = user["Callsign"];
            aircraft["AtcType"] = a["AtcType"];
            aircraft["AtcModel"] = a["AtcModel"];
            aircraft["LastUpdateTime"] = DateTime.UtcNow;
            aircraft["EngineType"] = aircraft["EngineType"] ?? "Unknown";
            var flight = new JObject { ["FlightId"] = id, ["ConnectionId"] = connectionId, ["StartTime"] = DateTime.UtcNow, ["Aircraft"] = aircraft, ["FlightData"] = new JArray(), ["PlayHistory"] = new JArray() };
            flights.Add(flight);
            Save("flights");
            return WithUser(flight);
        }

        /// <summary>
        /// Appends a position sample to the flight and moves its aircraft there.
        /// </summary>
        private static object AddFlightData(JObject a)
        {
            var flight = FindFlight(a);
            if (flight == null)
                return false;
            Touch((int)a["ConnectionId"]);
            var sample = new JObject { ["FlightId"] = a["FlightId"], ["Time"] = DateTime.UtcNow };
            var aircraft = (JObject)flight["Aircraft"];
            foreach (var field in new[] { "Latitude", "Longitude", "Altitude", "AirspeedTrue", "AirspeedIndicated", "Heading" })
            {
                sample[field] = a[field];
                // Altitude and airspeeds are whole numbers on the aircraft.
                aircraft[field] = field.StartsWith("L") || field == "Heading" ? a[field] : (JToken)(int)Math.Round((double)a[field]);
            }
            aircraft["LastUpdateTime"] = DateTime.UtcNow;
            ((JArray)flight["FlightData"]).Add(sample);
            Save("flights");
            return true;
        }

        /// <summary>
        /// Appends a play to the flight; an internet station is stored with its station record.
        /// </summary>
        private static object AddPlay(JObject a)
        {
            var flight = FindFlight(a);
            if (flight == null)
                return false;
            var play = new JObject { ["FlightId"] = a["FlightId"], ["Time"] = DateTime.UtcNow };
            foreach (var field in new[] { "Name", "Id", "Type", "Latitude", "Longitude" })
                play[field] = a[field];
            play["Station"] = List("stations").FirstOrDefault(s => Same(s["stationuuid"], a["Id"]));
            ((JArray)flight["PlayHistory"]).Add(play);
            Save("flights");
            return true;
        }

        /// <summary>
        /// The latest flight of every other session seen in the last two minutes, but not of users
        /// the session's user blocked; sessions from connections.json without "LastSeen" count as
        /// online.
        /// </summary>
        private static object ActiveFlights(JObject a)
        {
            int me = (int)a["ConnectionId"];
            var online = List("connections").Where(c => (int)c["ConnectionId"] != me && (c["LastSeen"] == null || DateTime.UtcNow - (DateTime)c["LastSeen"] < TimeSpan.FromMinutes(2)))
                .Select(c => (int)c["ConnectionId"]).ToList();
            var user = UserOf(me);
            return List("flights").Where(f => online.Contains((int)f["ConnectionId"])).GroupBy(f => (int)f["ConnectionId"])
                .Select(g => WithUser(g.OrderBy(f => (int)f["FlightId"]).Last())).Where(f => !Blocked(user, f["User"]?["UserId"])).ToList();
        }

        /// <summary>
        /// One History record per flight, of the session's user or of all users, with the
        /// distance flown in NM and the time of the last sample as end time.
        /// </summary>
        private static object History(JObject a)
        {
            var user = UserOf((int)a["ConnectionId"]);
            return List("flights").Select(WithUser).Where(f => !(bool)a["UserOnly"] || (user != null && f["User"] != null && Same(f["User"]["UserId"], user["UserId"])))
                .Select(f =>
                {
                    var samples = f["FlightData"].ToList();
                    double distance = samples.Skip(1).Select((s, i) => Nm((double)samples[i]["Latitude"], (double)samples[i]["Longitude"], (double)s["Latitude"], (double)s["Longitude"])).Sum();
                    return new JObject { ["ConnectionId"] = f["ConnectionId"], ["FlightId"] = f["FlightId"], ["StartTime"] = f["StartTime"], ["EndTime"] = samples.Count > 0 ? samples.Last()["Time"] : f["StartTime"], ["User"] = f["User"], ["Aircraft"] = f["Aircraft"], ["DistanceTravelled"] = distance };
                }).ToList();
        }

        #endregion

        #region Messages

        /// <summary>
        /// The conversation between UserId and FromUser from messages.json, oldest first.
        /// </summary>
        private static object Messages(JObject a)
        {
            var messages = List("messages").Where(m => (Same(m["FromUser"], a["FromUser"]) && Same(m["ToUser"], a["UserId"])) || (Same(m["FromUser"], a["UserId"]) && Same(m["ToUser"], a["FromUser"])))
                .OrderBy(m => (DateTime)m["DateSent"]).ToList();
            return new JObject { ["FromUser"] = FindUser(a["FromUser"]), ["ToUser"] = FindUser(a["UserId"]), ["Messages"] = new JArray(messages) };
        }

        /// <summary>
        /// Messages from FromUser (from anyone not blocked for the empty Guid) to UserId with an id
        /// above MessageId.
        /// </summary>
        private static object NewMessages(JObject a)
        {
            bool anyone = Same(a["FromUser"], Guid.Empty.ToString());
            var user = FindUser(a["UserId"]);
            return List("messages").Where(m => (anyone ? !Blocked(user, m["FromUser"]) : Same(m["FromUser"], a["FromUser"])) && Same(m["ToUser"], a["UserId"]) && (int)m["MessageId"] > (int)a["MessageId"])
                .Select(m => new JObject { ["MessageId"] = m["MessageId"], ["User"] = FindUser(m["FromUser"]), ["Message"] = m }).ToList();
        }

        #endregion

        #region Stations and favourites

        /// <summary>
        /// The station uuids the session's user marked favourite, from favorites.json (user id to
        /// list of uuids).
        /// </summary>
        private static JArray FavoritesOf(JObject a)
        {
            string userId = (string)UserOf((int?)a["ConnectionId"] ?? 0)?["UserId"] ?? string.Empty;
            if (!data.ContainsKey("favorites"))
                data["favorites"] = new JObject();
            var favorites = (JObject)data["favorites"];
            if (favorites[userId] == null)
                favorites[userId] = new JArray();
            return (JArray)favorites[userId];
        }

        /// <summary>
        /// A copy of the station with the favourite flag of the session's user.
        /// </summary>
        private static JObject ForUser(JToken station, JObject a)
        {
            var copy = (JObject)station.DeepClone();
            copy["favorite"] = FavoritesOf(a).Any(id => Same(id, station["stationuuid"]));
            return copy;
        }

        /// <summary>
        /// Finds a station by stationuuid or by stream url (ignoring a trailing slash).
        /// </summary>
        private static object GetStation(JObject a)
        {
            var station = List("stations").FirstOrDefault(s => a["stationuuid"] != null ? Same(s["stationuuid"], a["stationuuid"]) : Same(((string)s["url"])?.TrimEnd('/'), ((string)a["url"])?.TrimEnd('/')));
            return station == null ? null : ForUser(station, a);
        }

        private static object StationsInRange(JObject a)
        {
            return List("stations").Select(s => ForUser(s, a))
                .Select(s => { s["distance"] = Nm((double)a["Latitude"], (double)a["Longitude"], (double)s["geo_lat"], (double)s["geo_long"]); return s; })
                .Where(s => (double)s["distance"] <= (double)a["Range"]).OrderBy(s => (double)s["distance"]).ToList();
        }

        /// <summary>
        /// The user's favourites plus the stations the user added.
        /// </summary>
        private static object Favorites(JObject a)
        {
            var user = UserOf((int)a["ConnectionId"]);
            var favorites = FavoritesOf(a);
            return List("stations").Where(s => favorites.Any(id => Same(id, s["stationuuid"])) || (user != null && Same(s["owner"], user["UserId"]))).Select(s => ForUser(s, a)).ToList();
        }

        private static object SaveFavorite(JObject a)
        {
            var favorites = FavoritesOf(a);
            foreach (var id in favorites.Where(id => Same(id, a["stationuuid"])).ToList())
                id.Remove();
            if ((bool)a["favorite"])
                favorites.Add(a["stationuuid"]);
            Save("favorites");
            return true;
        }

        /// <summary>
        /// Replaces the station with the same stationuuid, or adds it with a new uuid (owned by
        /// the session's user) when it has none. The client's computed fields are not stored.
        /// </summary>
        private static object UpdateStation(JObject a)
        {
            var station = (JObject)a["Station"];
            foreach (var field in new[] { "favorite", "distance", "maxrange", "location", "languageImage", "locationImage", "nameImage" })
                station.Remove(field);
            var stations = List("stations");
            var old = stations.FirstOrDefault(s => Same(s["stationuuid"], station["stationuuid"]));
            if (string.IsNullOrEmpty((string)station["stationuuid"]) || old == null)
            {
                station["stationuuid"] = string.IsNullOrEmpty((string)station["stationuuid"]) ? Guid.NewGuid().ToString() : station["stationuuid"];
                station["owner"] = UserOf((int)a["ConnectionId"])?["UserId"];
                stations.Add(station);
            }
            else
            {
                station["owner"] = old["owner"];
                old.Replace(station);
            }
            Save("stations");
            return ForUser(station, a);
        }

        private static object DeleteStation(JObject a)
        {
            var station = List("stations").FirstOrDefault(s => Same(s["stationuuid"], a["stationuuid"]));
            if (station == null)
                return false;
            station.Remove();
            Save("stations");
            return true;
        }

        #endregion

        #region Version, places and weather

        /// <summary>
        /// The highest version in versions.json, marked required when any version newer than the
        /// client's is required.
        /// </summary>
        private static object LatestVersion(JObject a)
        {
            Version.TryParse((string)a["Version"], out var client);
            var versions = List("versions").OrderBy(v => Version.Parse((string)v["Version"])).ToList();
            if (versions.Count == 0)
                return null;
            var latest = (JObject)versions.Last().DeepClone();
            latest["Required"] = versions.Any(v => (client == null || Version.Parse((string)v["Version"]) > client) && (bool?)v["Required"] == true);
            return latest;
        }

        /// <summary>
        /// Entries of places.json whose display_name contains every word of the query.
        /// </summary>
        private static object Places(JObject a)
        {
            var words = ((string)a["Query"] ?? string.Empty).ToLower().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return List("places").Where(p => words.All(w => ((string)p["display_name"]).ToLower().Contains(w))).ToList();
        }

        /// <summary>
        /// The item of the list nearest to the point, null for an empty list.
        /// </summary>
        private static JToken Nearest(JArray list, Func<JToken, double> lat, Func<JToken, double> lon, double latitude, double longitude)
        {
            return list.OrderBy(t => Nm(latitude, longitude, lat(t), lon(t))).FirstOrDefault();
        }

        /// <summary>
        /// The METAR of metars.json for the ICAO code in "Station", or else the one nearest to
        /// Latitude/Longitude (position from its "info").
        /// </summary>
        private static JToken NearestMetar(JObject a)
        {
            if (a["Station"] != null)
                return List("metars").FirstOrDefault(m => Same(m["station"], a["Station"]));
            return Nearest(List("metars"), m => (double)m["info"]["latitude"], m => (double)m["info"]["longitude"], (double)a["Latitude"], (double)a["Longitude"]);
        }

        /// <summary>
        /// The TAF of tafs.json for "Station", or for the station of the nearest METAR.
        /// </summary>
        private static object Taf(JObject a)
        {
            var station = a["Station"] ?? NearestMetar(a)?["station"];
            return List("tafs").FirstOrDefault(t => Same(t["station"], station));
        }

        /// <summary>
        /// The nearest current-weather report of weather.json (position from "coord", lat/lon),
        /// and the nearest METAR with its station and distance.
        /// </summary>
        private static object Weather(JObject a)
        {
            double latitude = (double)a["Latitude"], longitude = (double)a["Longitude"];
            var report = Nearest(List("weather"), w => (double)w["coord"]["lat"], w => (double)w["coord"]["lon"], latitude, longitude);
            var metar = NearestMetar(a);
            JObject reportingStation = null;
            if (metar != null)
            {
                double lat = (double)metar["info"]["latitude"], lon = (double)metar["info"]["longitude"];
                double nm = Nm(latitude, longitude, lat, lon);
                reportingStation = new JObject { ["station"] = metar["info"], ["nautical_miles"] = nm, ["miles"] = nm * 1.150779, ["kilometers"] = nm * 1.852, ["coordinate_distance"] = Math.Sqrt(Math.Pow(lat - latitude, 2) + Math.Pow(lon - longitude, 2)) };
            }
            return new JObject { ["weatherReport"] = report, ["reportingStation"] = reportingStation, ["metar"] = metar };
        }

        #endregion
    }
}
