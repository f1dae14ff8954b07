/*
 * Waypoint holds an Active flag, a latitude and longitude pair and an Airport string.
 */
namespace FSRadio
{
    /// <summary>
    /// A waypoint
    /// </summary>
    public class Waypoint
    {
        public bool Active { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Airport { get; set; }
    }
}
