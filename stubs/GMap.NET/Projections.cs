// Stand-in for GMap.NET: the map projection (lat/lng <-> pixel <-> tile) and its Web Mercator form.
using System;

namespace GMap.NET
{
    public abstract class PureProjection
    {
        /// <summary>
        /// Width and height of a tile in pixels.
        /// </summary>
        public virtual int TileSize => 256;

        public abstract GPoint FromLatLngToPixel(PointLatLng point, int zoom);

        public abstract PointLatLng FromPixelToLatLng(GPoint pixel, int zoom);

        /// <summary>
        /// Metres on the ground that one pixel covers at this zoom and latitude.
        /// </summary>
        public abstract double GetGroundResolution(int zoom, double latitude);

        /// <summary>
        /// Width and height of the whole map in pixels at this zoom.
        /// </summary>
        protected long MapSize(int zoom) => (long)TileSize << zoom;
    }
}

namespace GMap.NET.Projections
{
    /// <summary>
    /// The spherical (Web) Mercator projection the tile servers use.
    /// </summary>
    public class MercatorProjection : PureProjection
    {
        public static readonly MercatorProjection Instance = new MercatorProjection();

        const double MaxLatitude = 85.05112878;
        const double EarthRadius = 6378137;

        public override GPoint FromLatLngToPixel(PointLatLng point, int zoom)
        {
            double size = MapSize(zoom);
            double lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, point.Lat));
            double lng = Math.Max(-180, Math.Min(180, point.Lng));
            double sinLat = Math.Sin(lat * Math.PI / 180);
            double x = (lng + 180) / 360 * size;
            double y = (0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI)) * size;
            return new GPoint((long)Math.Max(0, Math.Min(size - 1, x)), (long)Math.Max(0, Math.Min(size - 1, y)));
        }

        public override PointLatLng FromPixelToLatLng(GPoint pixel, int zoom)
        {
            double size = MapSize(zoom);
            double x = Math.Max(0, Math.Min(size - 1, pixel.X)) / size - 0.5;
            double y = 0.5 - Math.Max(0, Math.Min(size - 1, pixel.Y)) / size;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI, 360 * x);
        }

        public override double GetGroundResolution(int zoom, double latitude)
        {
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * EarthRadius / MapSize(zoom);
        }
    }
}
