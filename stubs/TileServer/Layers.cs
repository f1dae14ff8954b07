// Stand-in for the outside map tile servers: the layers they serve, each under its provider's own host
// names and path pattern, as the program's map providers and the remote panel's tile proxy request them.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace TileServer
{
    /// <summary>
    /// The key a layer's server asks for: none, OpenAIP's x-openaip-api-key header or OpenWeatherMap's appid.
    /// </summary>
    internal enum Key { None, OpenAIP, OpenWeatherMap }

    internal sealed class Layer
    {
        public string Name;
        /// <summary>
        /// Host names; "{s}" stands for each of the server letters a, b and c.
        /// </summary>
        public string Host;
        /// <summary>
        /// The path with named groups z, x and y (and r for a retina "@2x").
        /// </summary>
        public Regex Path;
        public Key Key;
        public Color Colour;
        /// <summary>
        /// Overlays are transparent but for their drawings; Row is the line their label takes on the tile,
        /// so that several overlays over one map can all be read.
        /// </summary>
        public bool Overlay;
        public int Row;
        public bool Jpeg;

        public IEnumerable<string> HostNames => Host.Contains("{s}") ? "abc".Select(s => Host.Replace("{s}", s.ToString())) : new[] { Host };

        public bool Matches(string host, string path) => HostNames.Contains(host) && Path.IsMatch(path);

        static Regex P(string pattern) => new Regex("^" + pattern.Replace("{z}", @"(?<z>\d+)").Replace("{x}", @"(?<x>\d+)").Replace("{y}", @"(?<y>\d+)") + "$");

        static Layer Base(string name, string host, string path, Color colour, bool jpeg = false) =>
            new Layer { Name = name, Host = host, Path = P(path), Colour = colour, Jpeg = jpeg };

        static Layer Over(string name, string host, string path, Key key, Color colour, int row) =>
            new Layer { Name = name, Host = host, Path = P(path), Key = key, Colour = colour, Overlay = true, Row = row };

        const string Stadia = "tiles.stadiamaps.com", Esri = "server.arcgisonline.com", Usgs = "basemap.nationalmap.gov",
            OpenAIP = "{s}.api.tiles.openaip.net", Owm = "{s}.tile.openweathermap.org", Owm20 = "{s}.sat.owm.io";

        /// <summary>
        /// The tiles these layers serve are drawn from Name, Colour, Overlay, Row and Jpeg rather
        /// than being real imagery. Every layer answers each zoom up to 22, the limit Answer
        /// checks, while each real layer has its own highest zoom.
        /// </summary>
        public static readonly Layer[] All =
        {
            Base("OpenStreetMap", "{s}.tile.openstreetmap.de", "/{z}/{x}/{y}.png", Color.FromArgb(242, 239, 233)),
            Base("OpenTopoMap", "{s}.tile.opentopomap.org", "/{z}/{x}/{y}.png", Color.FromArgb(214, 228, 190)),
            Base("Stamen Toner", Stadia, "/tiles/stamen_toner/{z}/{x}/{y}(?<r>@2x)?.png", Color.FromArgb(60, 60, 60)),
            Base("Stamen Toner Lite", Stadia, "/tiles/stamen_toner_lite/{z}/{x}/{y}(?<r>@2x)?.png", Color.FromArgb(225, 225, 225)),
            Base("Stamen Terrain", Stadia, "/tiles/stamen_terrain/{z}/{x}/{y}(?<r>@2x)?.png", Color.FromArgb(200, 215, 170)),
            Base("Stadia Outdoors", Stadia, "/tiles/outdoors/{z}/{x}/{y}(?<r>@2x)?.png", Color.FromArgb(190, 225, 200)),
            Base("Stamen Watercolor", Stadia, "/tiles/stamen_watercolor/{z}/{x}/{y}.jpg", Color.FromArgb(235, 205, 170), jpeg: true),
            Base("Esri DeLorme", Esri, "/ArcGIS/rest/services/Specialty/DeLorme_World_Base_Map/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(230, 220, 180)),
            Base("Esri World Imagery", Esri, "/ArcGIS/rest/services/World_Imagery/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(70, 90, 60)),
            Base("Esri World Terrain", Esri, "/ArcGIS/rest/services/World_Terrain_Base/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(205, 200, 185)),
            Base("Esri World Street", Esri, "/ArcGIS/rest/services/World_Street_Map/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(245, 240, 220)),
            Base("Esri NatGeo", Esri, "/ArcGIS/rest/services/NatGeo_World_Map/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(215, 220, 195)),
            Base("Esri World Topo", Esri, "/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(225, 230, 205)),
            Base("USGS Imagery Topo", Usgs, "/arcgis/rest/services/USGSImageryTopo/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(95, 110, 80)),
            Base("USGS Topo", Usgs, "/arcgis/rest/services/USGSTopo/MapServer/tile/{z}/{y}/{x}", Color.FromArgb(235, 235, 215)),

            Over("OpenAIP (all)", OpenAIP, "/api/data/openaip/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(0, 70, 200), 0),
            Over("OpenAIP airports", OpenAIP, "/api/data/airports/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(0, 90, 220), 1),
            Over("OpenAIP airspaces", OpenAIP, "/api/data/airspaces/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(170, 0, 170), 2),
            Over("OpenAIP navaids", OpenAIP, "/api/data/navaids/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(0, 130, 130), 3),
            Over("OpenAIP reporting points", OpenAIP, "/api/data/reporting-points/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(0, 120, 0), 4),
            Over("OpenAIP obstacles", OpenAIP, "/api/data/obstacles/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(200, 0, 0), 5),
            Over("OpenAIP hang-glidings", OpenAIP, "/api/data/hang-glidings/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(200, 100, 0), 6),
            Over("OpenAIP hotspots", OpenAIP, "/api/data/hotspots/{z}/{x}/{y}.png", Key.OpenAIP, Color.FromArgb(220, 60, 60), 7),

            Over("OWM clouds", Owm, "/map/clouds_new/{z}/{x}/{y}.png", Key.OpenWeatherMap, Color.FromArgb(90, 90, 110), 8),
            Over("OWM pressure", Owm, "/map/pressure_new/{z}/{x}/{y}.png", Key.OpenWeatherMap, Color.FromArgb(120, 60, 160), 9),
            Over("OWM precipitation", Owm, "/map/precipitation_new/{z}/{x}/{y}.png", Key.OpenWeatherMap, Color.FromArgb(20, 80, 200), 10),
            Over("OWM temperature", Owm, "/map/temp_new/{z}/{x}/{y}.png", Key.OpenWeatherMap, Color.FromArgb(210, 90, 0), 11),
            Over("OWM wind", Owm, "/map/wind_new/{z}/{x}/{y}.png", Key.OpenWeatherMap, Color.FromArgb(0, 140, 90), 12),
            Over("OWM 2.0 clouds CL", Owm20, "/vane/2.0/weather/CL/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(90, 90, 110), 8),
            Over("OWM 2.0 pressure APM", Owm20, "/vane/2.0/weather/APM/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(120, 60, 160), 9),
            Over("OWM 2.0 precipitation PAC0", Owm20, "/vane/2.0/weather/PAC0/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(20, 80, 200), 10),
            Over("OWM 2.0 temperature TA2", Owm20, "/vane/2.0/weather/TA2/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(210, 90, 0), 11),
            Over("OWM 2.0 wind WND", Owm20, "/vane/2.0/weather/WND/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(0, 140, 90), 12),
            Over("OWM 2.0 radar", Owm20, "/maps/2.0/radar/{z}/{x}/{y}", Key.OpenWeatherMap, Color.FromArgb(0, 160, 0), 13),
        };
    }
}
