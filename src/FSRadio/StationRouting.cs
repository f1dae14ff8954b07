/*
 * StationRouting holds a routing result: metadata, route points with coordinates and text, and the
 * matching Station list. StopPlayerArgs is separate; it names a station and its uuid and tells the
 * player whether to clear media.
 */
using System;
using System.Collections.Generic;

namespace FSRadio
{
    public class StationRouting
    {
        public class Meta
        {
            public DateTime timestamp { get; set; }
            public string stations_updated { get; set; }
        }

        public class Route
        {
            public double lat { get; set; }
            public double lon { get; set; }
            public string repr { get; set; }
        }

        public Meta meta { get; set; }
        public List<Route> route { get; set; }
        public List<Station> results { get; set; }
    }
    public class StopPlayerArgs
    {
        public RadioStation Station { get; set; }
        public string StationUuid { get; set; }
        /// <summary>
        /// Whether stopping also clears the loaded media.
        /// </summary>
        public bool ClearMedia { get; set; }
    }
}
