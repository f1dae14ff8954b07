/*
 * Newtonsoft.Json targets for a pilots feed: a root with a pilot list, each pilot with a position,
 * motion and an optional flight plan. Keys that are not mapped are ignored during reading, so only
 * the named fields are kept.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace FSRadio
{
    /// <summary>
    /// Only the "pilots" key is bound; a missing key leaves Pilots null, not an empty list.
    /// </summary>
    public sealed class VatsimDataRoot
    {
        [JsonProperty(PropertyName = "pilots")]
        public List<VatsimPilot> Pilots { get; set; }
    }

    public sealed class VatsimPilot
    {
        [JsonProperty(PropertyName = "cid")]
        public int Cid { get; set; }

        [JsonProperty(PropertyName = "callsign")]
        public string Callsign { get; set; }   // e.g. GEC4417

        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }   // degrees, WGS-84

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }  // degrees, WGS-84

        /// <summary>
        /// An integer, unlike the flight plan's altitude, which is read as a string.
        /// </summary>
        [JsonProperty(PropertyName = "altitude")]
        public int Altitude { get; set; }      // feet

        [JsonProperty(PropertyName = "groundspeed")]
        public int Groundspeed { get; set; }   // knots

        [JsonProperty(PropertyName = "heading")]
        public int Heading { get; set; }       // degrees

        [JsonProperty(PropertyName = "flight_plan")]
        public VatsimFlightPlan FlightPlan { get; set; }   // may be null

        /// <summary>
        /// Parsed into DateTime while reading; its Kind depends on the offset in the text and on
        /// serializer settings.
        /// </summary>
        [JsonProperty(PropertyName = "last_updated")]
        public DateTime LastUpdated { get; set; }   // ISO‑8601
    }

    public sealed class VatsimFlightPlan
    {
        [JsonProperty(PropertyName = "aircraft")]
        public string Aircraft { get; set; }          // ICAO type code (“C56X”)

        [JsonProperty(PropertyName = "departure")]
        public string Departure { get; set; }         // 4‑letter ICAO

        [JsonProperty(PropertyName = "arrival")]
        public string Arrival { get; set; }           // 4‑letter ICAO

        /// <summary>
        /// Nullable so that a JSON null stays null instead of failing to fit an int.
        /// </summary>
        [JsonProperty(PropertyName = "cruise_tas")]
        public int? CruiseTas { get; set; }           // knots, may be null

        /// <summary>
        /// Bound to the same "altitude" key name as VatsimPilot.Altitude, but on the flight plan
        /// object and as a string.
        /// </summary>
        [JsonProperty(PropertyName = "altitude")]
        public string PlannedAltitude { get; set; }   // “FL190”, “15000”, etc.
    }
}
