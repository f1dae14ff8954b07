/*
 * A bounding box read from JSON fields _northEast and _southWest, each a LatLng.
 */
namespace FSRadio
{
    public class LatLngBounds
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_northEast")]
        public LatLng NorthEast { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "_southWest")]
        public LatLng SouthWest { get; set; }
    }
}
