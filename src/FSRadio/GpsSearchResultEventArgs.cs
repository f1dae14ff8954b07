/*
 * Event arguments carrying a single OpenStreetMaps search result to handlers.
 */
using System;

namespace FSRadio
{
    public class GpsSearchResultEventArgs : EventArgs
    {
        public OpenStreetMapsSearchResult SearchResult { get; set; }
    }
}
