/*
 * A latitude/longitude pair read from JSON fields named lat and lng.
 */
namespace FSRadio
{
    public class LatLng
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "lat")]
        public double Latitude { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "lng")]
        public double Longitude { get; set; }
    }
}
