/*
 * Holds OpenStreetMaps search results plus the request's send-notification flag.
 */
using System.Collections.Generic;

namespace FSRadio
{
    public class GpsSearchResponse
    {
        public List<OpenStreetMapsSearchResult> Results { get; set; }
		public bool SendNotification { get; set; }
	}
}
