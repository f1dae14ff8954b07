/*
 * Gives GMap.NET OpenStreetMap tiles through one shared provider and spreads requests over three
 * host prefixes.
 */
using System;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// The OpenStreetMap base map; Instance is the only object.
    /// </summary>
    public class OpenStreetMapProvider2 : LayeredMapProvider
    {
        public static readonly OpenStreetMapProvider2 Instance = new OpenStreetMapProvider2();

        public override Guid Id { get; } = new Guid("168111C9-C128-4640-911C-957E49EAFC65");

        public override string Name { get; } = "OpenStreetMap2";

        const string UrlFormat = "https://{0}.tile.openstreetmap.de/{1}/{2}/{3}.png";

        OpenStreetMapProvider2()
        {
            RefererUrl = "https://www.openstreetmap.org/";
            // The year is read once, when the static Instance is built, so it stays fixed until
            // the process restarts.
            Copyright = string.Format("© OpenStreetMap - Map data ©{0} OpenStreetMap", DateTime.Today.Year);
        }

        protected override string TileUrl(GPoint pos, int zoom)
        {
            // GetServerNum(pos, 3) yields an index from 0 to 2, and "abc" turns it into the prefix
            // a, b or c; the path is zoom/X/Y.png.
            return string.Format(UrlFormat, "abc"[GetServerNum(pos, 3)], zoom, pos.X, pos.Y);
        }
    }
}
