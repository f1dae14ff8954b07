/*
 * Station describes a weather reporting station: identifiers, location, elevation in feet and
 * metres, and a list of runways. It has the same property names as Metar.Info but is a separate
 * type.
 */
using System.Collections.Generic;

namespace FSRadio
{
    /// <summary>
    /// A weather reporting station
    /// </summary>
    public class Station
    {
        /// <summary>
        /// Trimmed runway with only sizes and idents; unlike Metar.Runway it has no surface, lights
        /// or bearings.
        /// </summary>
        public class Runway
        {
            public int length_ft { get; set; }
            public int width_ft { get; set; }
            public string ident1 { get; set; }
            public string ident2 { get; set; }
        }

        public string city { get; set; }
        public string country { get; set; }
        public int elevation_ft { get; set; }
        public int elevation_m { get; set; }
        public string gps { get; set; }
        public string iata { get; set; }
        public string icao { get; set; }
        /// <summary>
        /// Latitude and longitude are doubles, while gps and local are strings.
        /// </summary>
        public double latitude { get; set; }
        public string local { get; set; }
        public double longitude { get; set; }
        public string name { get; set; }
        public string note { get; set; }
        public bool reporting { get; set; }
        public List<Runway> runways { get; set; }
        public string state { get; set; }
        public string type { get; set; }
        public string website { get; set; }
        public string wiki { get; set; }
    }
}
