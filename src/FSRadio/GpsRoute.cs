using GMap.NET;
using System.Collections.Generic;

namespace FSRadio
{
    public class GpsRoute
    {
        public GpsRoute()
        {
            // New routes count as user-defined and start with an empty waypoint list, never null.
            UserDefined = true;
            Waypoints = new List<Waypoint>();
        }

        public bool UserDefined { get; set; }      
        public List<Waypoint> Waypoints { get; set; }
    }
}
