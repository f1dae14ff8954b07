// Stand-in for GMap.NET: the value types, route points, tile image and delegates of GMap.NET.Core.
using System;
using System.Collections.Generic;
using System.IO;

namespace GMap.NET
{
    public delegate void PositionChanged(PointLatLng point);

    public delegate void MapDrag();

    public delegate void MapZoomChanged();

    /// <summary>
    /// The wheel zooms on the point under the mouse and makes that point the new centre.
    /// </summary>
    public enum MouseWheelZoomType
    {
        MousePositionAndCenter
    }

    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public static bool operator ==(PointLatLng a, PointLatLng b) => a.Lat == b.Lat && a.Lng == b.Lng;

        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);

        public override bool Equals(object obj) => obj is PointLatLng p && p == this;

        public override int GetHashCode() => Lat.GetHashCode() ^ Lng.GetHashCode();
    }

    /// <summary>
    /// A point in pixels or tiles of one zoom level.
    /// </summary>
    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }
    }

    /// <summary>
    /// An area given by its top-left corner and its size in degrees.
    /// </summary>
    public struct RectLatLng
    {
        private readonly double top, left, widthLng, heightLat;

        internal RectLatLng(double top, double left, double widthLng, double heightLat)
        {
            this.top = top;
            this.left = left;
            this.widthLng = widthLng;
            this.heightLat = heightLat;
        }

        public bool Contains(double lat, double lng) => lng >= left && lng < left + widthLng && lat <= top && lat > top - heightLat;

        public bool Contains(PointLatLng point) => Contains(point.Lat, point.Lng);
    }

    public class MapRoute
    {
        public readonly List<PointLatLng> Points = new List<PointLatLng>();

        public readonly string Name;

        public MapRoute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// A tile as its encoded image bytes.
    /// </summary>
    public abstract class PureImage : IDisposable
    {
        public MemoryStream Data;

        public abstract void Dispose();
    }

    /// <summary>
    /// The tile a download gives.
    /// </summary>
    internal class TileImage : PureImage
    {
        internal TileImage(byte[] data)
        {
            Data = new MemoryStream(data);
        }

        public override void Dispose() => Data.Dispose();
    }
}
