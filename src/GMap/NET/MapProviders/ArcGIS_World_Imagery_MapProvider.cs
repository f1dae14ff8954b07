using System;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// The Esri World Imagery base map (satellite and aerial photos); Instance is the only object.
    /// </summary>
    public class ArcGIS_World_Imagery_MapProvider : LayeredMapProvider
    {
        public static readonly ArcGIS_World_Imagery_MapProvider Instance = new ArcGIS_World_Imagery_MapProvider();

        public override Guid Id { get; } = new Guid("97BBA89B-62A0-4237-A119-6FC6504D97C3");

        public override string Name { get; } = "ArcGIS_World_Imagery_Map";

        /// <summary>
        /// Row comes before column: zoom 5, X 17, Y 11 gives tile/5/11/17.
        /// </summary>
        const string UrlFormat = "https://server.arcgisonline.com/ArcGIS/rest/services/World_Imagery/MapServer/tile/{0}/{1}/{2}";

        ArcGIS_World_Imagery_MapProvider()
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
