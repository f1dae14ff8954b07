/*
 * Shape of one place search result as Newtonsoft.Json reads it: a place with coordinates, display
 * text, a classification and a nested Address whose fields are each null when the JSON lacks them.
 * position combines lat and lon through LatLong.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FSRadio
{
    public class OpenStreetMapsSearchResult
    {
        public class Address
        {
            public string place { get; set; }
            public string country { get; set; }
            public string country_code { get; set; }
            public string village { get; set; }
            public string waterway { get; set; }
            public string state { get; set; }

            /// <summary>
            /// JsonProperty binds the hyphenated JSON key, which cannot be a C# identifier, to this
            /// property; the lvl5 field below works the same way.
            /// </summary>
            [JsonProperty(PropertyName = "ISO3166-2-lvl4")]
            public string ISO31662lvl4 { get; set; }
            public string town { get; set; }
            public string province { get; set; }
            public string region { get; set; }
            public string aeroway { get; set; }
            public string road { get; set; }
            public string city { get; set; }
            public string county { get; set; }
            public string postcode { get; set; }
            public string amenity { get; set; }

            public string neighbourhood { get; set; }
            public string suburb { get; set; }
            public string city_district { get; set; }
            public string building { get; set; }
            public string tourism { get; set; }
            public string municipality { get; set; }
            public string state_district { get; set; }

            [JsonProperty(PropertyName = "ISO3166-2-lvl5")]
            public string ISO31662lvl5 { get; set; }

            public string man_made { get; set; }
        }

        public int place_id { get; set; }
        public string licence { get; set; }
        public string osm_type { get; set; }
        /// <summary>
        /// Typed as object so that any JSON value kind deserializes here without a type error.
        /// </summary>
        public object osm_id { get; set; }
        /// <summary>
        /// Kept as strings, so callers must parse the corners before using them as numbers.
        /// </summary>
        public List<string> boundingbox { get; set; }
        public double lat { get; set; }
        public double lon { get; set; }
        public string display_name { get; set; }
        /// <summary>
        /// The @ prefix allows the C# keyword as a name; the property and the JSON key are both
        /// "class".
        /// </summary>
        public string @class { get; set; }
        public string type { get; set; }
        public double importance { get; set; }
        public Address address { get; set; }
        public string icon { get; set; }


        /// <summary>
        /// Builds a new LatLong on each read and returns its string form.
        /// </summary>
        public string position { get { return new LatLong(this.lat, this.lon).ToString(); } }
    }
}
