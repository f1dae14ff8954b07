using System;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// The Esri World Street Map base map; Instance is the only object.
    /// </summary>
    public class ArcGIS_World_Street_MapProvider2 : LayeredMapProvider
    {
        public static readonly ArcGIS_World_Street_MapProvider2 Instance = new ArcGIS_World_Street_MapProvider2();

        public override Guid Id { get; } = new Guid("1E22B69D-CB4C-492E-BC5E-BB803C7E4709");

        public override string Name { get; } = "ArcGIS_World_Street_Map";

        /// <summary>
        /// Row comes before column: zoom 5, X 17, Y 11 gives tile/5/11/17.
        /// </summary>
        const string UrlFormat = "https://server.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer/tile/{0}/{1}/{2}";

        ArcGIS_World_Street_MapProvider2()
        {
            RefererUrl = "https://arcgisonline.com/";
            Copyright = "© Esri";
        }

        protected override string TileUrl(GPoint pos, int zoom)
        {
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
