/*
 * Taf holds one forecast report as plain property classes: a header with station, times and units,
 * plus a list of Forecast periods, each with its own wind, visibility, clouds and weather codes.
 * Every time value is kept as a string, unlike Metar.Time, which uses DateTime. Many fields are
 * typed object, so any JSON value kind fits there and callers must inspect it before use. Nothing
 * in this class combines or checks the periods.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FSRadio
{
    /// <summary>
    /// CheckWXAPI Taf class
    /// </summary>
    public class Taf
    {

        /// <summary>
        /// modifier and direction are object, whereas Metar.Cloud types its modifier as a string.
        /// </summary>
        public class Cloud
        {
            public string repr { get; set; }
            public string type { get; set; }
            public int altitude { get; set; }
            public object modifier { get; set; }
            public object direction { get; set; }
        }

        /// <summary>
        /// dt is a string here, so parsing into a date is left to the reader.
        /// </summary>
        public class EndTime
        {
            public string repr { get; set; }
            public string dt { get; set; }
        }

        /// <summary>
        /// One forecast period between start_time and end_time; altimeter is a plain string rather
        /// than a Value-like object.
        /// </summary>
        public class Forecast
        {
            public string altimeter { get; set; }
            public List<Cloud> clouds { get; set; }
            public string flight_rules { get; set; }
            /// <summary>
            /// other, icing and turbulence are lists of object, so their items have no fixed shape.
            /// </summary>
            public List<object> other { get; set; }
            public string sanitized { get; set; }
            public Visibility visibility { get; set; }
            public WindDirection wind_direction { get; set; }
            public WindGust wind_gust { get; set; }
            public WindSpeed wind_speed { get; set; }
            public List<WxCode> wx_codes { get; set; }
            public EndTime end_time { get; set; }
            public List<object> icing { get; set; }
            /// <summary>
            /// probability and wind_shear are object, so a number, a string, a nested object or
            /// null all fit.
            /// </summary>
            public object probability { get; set; }
            public string raw { get; set; }
            public StartTime start_time { get; set; }
            public List<object> turbulence { get; set; }
            public string type { get; set; }
            public object wind_shear { get; set; }
            public string summary { get; set; }
        }

        public class Meta
        {
            public string timestamp { get; set; }
        }

        public class StartTime
        {
            public string repr { get; set; }
            public string dt { get; set; }
        }

        public class Time
        {
            public string repr { get; set; }
            public string dt { get; set; }
        }

        public class Units
        {
            public string altimeter { get; set; }
            public string altitude { get; set; }
            public string temperature { get; set; }
            public string visibility { get; set; }
            public string wind_speed { get; set; }
        }

        /// <summary>
        /// value is object, while the wind classes below hold an int.
        /// </summary>
        public class Visibility
        {
            public string repr { get; set; }
            public object value { get; set; }
            public string spoken { get; set; }
        }

        /// <summary>
        /// WindDirection, WindGust and WindSpeed share the same three fields but are distinct
        /// types, so none can be assigned to another.
        /// </summary>
        public class WindDirection
        {
            public string repr { get; set; }
            public int value { get; set; }
            public string spoken { get; set; }
        }

        public class WindGust
        {
            public string repr { get; set; }
            public int value { get; set; }
            public string spoken { get; set; }
        }

        public class WindSpeed
        {
            public string repr { get; set; }
            public int value { get; set; }
            public string spoken { get; set; }
        }

        public class WxCode
        {
            public string repr { get; set; }
            public string value { get; set; }
        }

        public Meta meta { get; set; }
        public string raw { get; set; }
        public string station { get; set; }
        public Time time { get; set; }
        public string remarks { get; set; }
        public List<Forecast> forecast { get; set; }
        public StartTime start_time { get; set; }
        public EndTime end_time { get; set; }
        /// <summary>
        /// Both temperature limits are strings; alts and temps below are untyped objects.
        /// </summary>
        public string max_temp { get; set; }
        public string min_temp { get; set; }
        public object alts { get; set; }
        public object temps { get; set; }
        public Units units { get; set; }
    }
}
