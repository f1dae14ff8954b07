using System;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// The OpenTopoMap topographic base map; Instance is the only object. Its server has no
    /// tiles past zoom 17.
    /// </summary>
    public class OpenTopoMapProvider : LayeredMapProvider
    {
        public static readonly OpenTopoMapProvider Instance = new OpenTopoMapProvider();

        public override Guid Id { get; } = new Guid("2D15FD4A-BAA8-4D9D-ACCB-D914F28491AD");

        public override string Name { get; } = "OpenTopoMap";

        const string UrlFormat = "https://{0}.tile.opentopomap.org/{1}/{2}/{3}.png";

        OpenTopoMapProvider()
        {
            RefererUrl = "https://opentopomap.org/";
            Copyright = string.Format("© OpenTopoMap - Map data ©{0} OpenStreetMap", DateTime.Today.Year);
            MaxZoom = 17;
        }

        protected override string TileUrl(GPoint pos, int zoom)
        {
            return string.Format(UrlFormat, "abc"[GetServerNum(pos, 3)], zoom, pos.X, pos.Y);
        }
    }
}
