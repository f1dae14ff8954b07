using GMap.NET;
using System.Collections.Generic;

namespace FSRadio
{
    public class GpsRoute
    {
        public GpsRoute()
        {
            // A new route is not user-defined until the user adds a waypoint, so the sim's flight
            // plan may fill it; its waypoint list starts empty, never null.
            UserDefined = false;
            Waypoints = new List<Waypoint>();
        }

        public bool UserDefined { get; set; }      
        public List<Waypoint> Waypoints { get; set; }
    }
}
