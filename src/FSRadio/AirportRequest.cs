/*
 * Pairs a GMap.NET latitude/longitude point with an integer range value.
 */
using GMap.NET;
using System;

namespace FSRadio
{
    public class AirportRequest
    {
        public PointLatLng Location { get; set; }
        public int Range { get; set; }
    }
}
