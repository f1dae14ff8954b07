/*
 * Declares MapType, the set of selectable map kinds, and GMapProviders, which holds a static
 * reference to each listed provider's shared Instance. The fields do no work of their own. At the
 * latest on first access to any of them, the static initializers run in declaration order, reading
 * each provider's Instance and so running its static constructor. For
 * ArcGIS_World_Terrain_Base_MapProvider2 and ArcGIS_World_Topo_MapProvider2, that constructor also
 * starts an hourly cache timer.
 */
namespace GMap.NET.MapProviders
{
    /// <summary>
    ///     the map type
    /// </summary>
    public enum MapType
    {
        /// <summary>
        /// First member, so it has value 0 and is the default of an unset MapType, not None. Values
        /// follow declaration order, so inserting a member renumbers every member after it wherever
        /// MapType is stored as a number.
        /// </summary>
        ARCGIS_Hillshade_Dark,

        ARCGIS_Hillshade_Light,

        ARCGIS_MapsLT_Map,

        ARCGIS_MapsLT_Map_Hybrid,

        ARCGIS_OSM_Topo_Map,

        ArcGIS_DarkGray_Base,

        ArcGIS_DarkGray_Base_Hybrid,

        ArcGIS_Imagery_World_2D,

        ArcGIS_Imagery_World_2D_Hybrid,

        ArcGIS_LightGray_Base,

        ArcGIS_LightGray_Base_Hybrid,

        ArcGIS_Ocean_Base,

        ArcGIS_Ocean_Reference,

        ArcGIS_Physical_Map,

        ArcGIS_Physical_Map_Hybrid,

        ArcGIS_ShadedRelief_Hillshade,

        ArcGIS_ShadedRelief_Hillshade_Hybrid,

        ArcGIS_ShadedRelief_Multidirectional,

        ArcGIS_ShadedRelief_Multidirectional_Hybrid,

        ArcGIS_ShadedRelief_Relief,

        ArcGIS_ShadedRelief_Relief_Hybrid,

        ArcGIS_Street_Map,

        ArcGIS_Street_Map_Hybrid,

        ArcGIS_Topo_US_2D,

        ArcGIS_World_Shaded_Relief,

        ArcGIS_World_Shaded_Relief_Hybrid,

        ArcGIS_World_Topo_Map_Hybrid,

        ArcGIS_World_Terrain_Base_Hybrid,

        ArcGIS_World_Transportation,

        ArcGIS_World_Transportation_Hybrid,

        ArcGIS_WorldGrayCanvas_Base,

        ArcGIS_WorldGrayCanvas_Base_Hybrid,

        ArcGIS_WorldhillShadeMap,

        ArcGIS_TransportationMap,

        ArcGIS_DevelopmentActivityMap,

        ArcGIS_LandCoverMap,

        ArcGIS_RealtyValuationMap,
                    
        ArcGIS_World_Street_Map2,
        
        ArcGIS_World_Imagery_Map,
        
        /// <summary>
        /// Pairs with ArcGIS_World_Terrain_Base_MapProvider2, whose Name is
        /// ArcGIS_World_Terrain_Base_Map without the trailing 2, so this member name and the
        /// provider Name are different strings.
        /// </summary>
        ArcGIS_World_Terrain_Base_Map2,

        /// <summary>
        /// Pairs with ArcGIS_World_Topo_MapProvider2; that provider's Name is
        /// ArcGIS_World_Topo_Map, also lacking the 2.
        /// </summary>
        ArcGIS_World_Topo_Map2,

        ArcGIS_DeLorme_Map,

        ArcGIS_Ocean_Map,

        ArcGIS_Ocean_Map_Base,

        ArcGIS_Ocean_Reference2,

        ArcGIS_World_NatGeo_Map,

        OpenAIP_Airports_Map,
        OpenAIP_Airspaces_Map,
        /// <summary>
        /// The two ArcGIS providers with overlays use this combined layer instead of the seven
        /// separate OpenAIP layers only when all seven switches are on and it has a client token.
        /// </summary>
        OpenAIP_All_Map,
        OpenAIP_HangGlidings_Map,
        OpenAIP_Hotspots_Map,
        OpenAIP_Navaids_Map,
        OpenAIP_Obstacles_Map,
        OpenAIP_ReportingPoints_Map,
        OpenWeather_Clouds_Map,
        OpenWeather_Precipitation_Map,
        OpenWeather_Pressure_Map,
        /// <summary>
        /// Unlike the other weather layers, those providers add radar only when OpenWeatherMaps20
        /// is also set.
        /// </summary>
        OpenWeather_Radar_Map,
        OpenWeather_Temperature_Map,
        OpenWeather_Wind_Map,

        OpenStreetMap2,

        OpenTopoMap,

        USGS_Imagery_Map,

        USGS_Topo_Map,

        Stamen_Terrain_Map,
        Stamen_Toner_Map,
        Stamen_Toner_Lite_Map,
        Stamen_Watercolor_Map,
        Stamen_Outdoors_Map,

        /// <summary>
        /// Last member, so it has the highest value; because default(MapType) is the first member,
        /// None must be assigned explicitly.
        /// </summary>
        None
    }

    /// <summary>
    ///     gmap.net providers
    /// </summary>
    public class GMapProviders
    {
        #region Fields

        /// <summary>
        ///     OpenAIP_Airports
        /// </summary>
        public static readonly OpenAIP_Airports_MapProvider OpenAIP_Airports_Map = OpenAIP_Airports_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_Airspaces
        /// </summary>
        public static readonly OpenAIP_Airspaces_MapProvider OpenAIP_Airspaces_Map = OpenAIP_Airspaces_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_All
        /// </summary>
        public static readonly OpenAIP_All_MapProvider OpenAIP_All_Map = OpenAIP_All_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_HangGlidings
        /// </summary>
        public static readonly OpenAIP_HangGlidings_MapProvider OpenAIP_HangGlidings_Map = OpenAIP_HangGlidings_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_Hotspots
        /// </summary>
        public static readonly OpenAIP_Hotspots_MapProvider OpenAIP_Hotspots_Map = OpenAIP_Hotspots_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_Navaids
        /// </summary>
        public static readonly OpenAIP_Navaids_MapProvider OpenAIP_Navaids_Map = OpenAIP_Navaids_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_Obstacles
        /// </summary>
        public static readonly OpenAIP_Obstacles_MapProvider OpenAIP_Obstacles_Map = OpenAIP_Obstacles_MapProvider.Instance;

        /// <summary>
        ///     OpenAIP_ReportingPoints
        /// </summary>
        public static readonly OpenAIP_ReportingPoints_MapProvider OpenAIP_ReportingPoints_Map = OpenAIP_ReportingPoints_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Clouds
        /// </summary>
        public static readonly OpenWeather_Clouds_MapProvider OpenWeather_Clouds_Map = OpenWeather_Clouds_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Precipitation
        /// </summary>
        public static readonly OpenWeather_Precipitation_MapProvider OpenWeather_Precipitation_Map = OpenWeather_Precipitation_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Pressure
        /// </summary>
        public static readonly OpenWeather_Pressure_MapProvider OpenWeather_Pressure_Map = OpenWeather_Pressure_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Radar
        /// </summary>
        public static readonly OpenWeather_Radar_MapProvider OpenWeather_Radar_Map = OpenWeather_Radar_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Temperature
        /// </summary>
        public static readonly OpenWeather_Temperature_MapProvider OpenWeather_Temperature_Map = OpenWeather_Temperature_MapProvider.Instance;

        /// <summary>
        ///     OpenWeather_Wind
        /// </summary>
        public static readonly OpenWeather_Wind_MapProvider OpenWeather_Wind_Map = OpenWeather_Wind_MapProvider.Instance;

        /// <summary>
        ///     OpenStreetMap provider - http://www.openstreetmap.org
        /// </summary>
        public static readonly OpenStreetMapProvider2 OpenStreetMap2 = OpenStreetMapProvider2.Instance;

        /// <summary>
        ///     OpenTopoMap provider - http://opentopomap.org
        /// </summary>
        public static readonly OpenTopoMapProvider OpenTopoMap = OpenTopoMapProvider.Instance;

        /// <summary>
        ///     USGS_Imagery_Map provider
        /// </summary>
        public static readonly USGS_Imagery_MapProvider USGS_Imagery_Map = USGS_Imagery_MapProvider.Instance;

        /// <summary>
        ///     USGS_Topo_Map provider
        /// </summary>
        public static readonly USGS_Topo_MapProvider USGS_Topo_Map = USGS_Topo_MapProvider.Instance;

        /// <summary>
        ///     Stamen_Terrain_Map (http://maps.stamen.com/js/tile.stamen.js?v1.3.0)
        /// </summary>
        public static readonly Stamen_Terrain_MapProvider Stamen_Terrain_Map = Stamen_Terrain_MapProvider.Instance;

        /// <summary>
        ///     Stamen_Toner (http://maps.stamen.com/js/tile.stamen.js?v1.3.0)
        /// </summary>
        public static readonly Stamen_Toner_MapProvider Stamen_Toner_Map = Stamen_Toner_MapProvider.Instance;

        /// <summary>
        ///     Stamen_Toner_Lite (http://maps.stamen.com/js/tile.stamen.js?v1.3.0)
        /// </summary>
        public static readonly Stamen_Toner_Lite_MapProvider Stamen_Toner_Lite_Map = Stamen_Toner_Lite_MapProvider.Instance;

        /// <summary>
        ///     Stamen_Watercolor (http://maps.stamen.com/js/tile.stamen.js?v1.3.0)
        /// </summary>
        public static readonly Stamen_Watercolor_MapProvider Stamen_Watercolor_Map = Stamen_Watercolor_MapProvider.Instance;

        /// <summary>
        ///     Stamen_Outdoors (http://maps.stamen.com/js/tile.stamen.js?v1.3.0)
        /// </summary>
        public static readonly Stamen_Outdoors_MapProvider Stamen_Outdoors_Map = Stamen_Outdoors_MapProvider.Instance;

        /// <summary>
        /// Like every field in this class, it holds the very object the provider exposes as
        /// Instance. Being readonly, it cannot be pointed elsewhere after initialization.
        /// </summary>
        public static readonly ArcGIS_DeLorme_MapProvider ArcGIS_DeLorme_Map = ArcGIS_DeLorme_MapProvider.Instance;

        /// <summary>
        ///     ArcGIS_World_Imagery provider - http://www.arcgis.com/home/item.html?id=10df2279f9684e4a9f6a7f08febac2a9
        /// </summary>
        public static readonly ArcGIS_World_Imagery_MapProvider ArcGIS_World_Imagery_Map = ArcGIS_World_Imagery_MapProvider.Instance;

        /// <summary>
        /// Initialized in declaration order after the fields above, so the NatGeo provider's static
        /// constructor runs after theirs when this class initializes.
        /// </summary>
        public static readonly ArcGIS_World_NatGeo_MapProvider ArcGIS_World_NatGeo_Map = ArcGIS_World_NatGeo_MapProvider.Instance;

        /// <summary>
        /// Matches MapType.ArcGIS_World_Street_Map2.
        /// </summary>
        public static readonly ArcGIS_World_Street_MapProvider2 ArcGIS_World_Street_Map2 = ArcGIS_World_Street_MapProvider2.Instance;

        /// <summary>
        /// Reading Instance here runs the terrain provider's static constructor. That creates the
        /// instance with MaxZoom 13 and starts its timer, whose first cache prune fires immediately
        /// on a pool thread.
        /// </summary>
        public static readonly ArcGIS_World_Terrain_Base_MapProvider2 ArcGIS_World_Terrain_Base_Map2 = ArcGIS_World_Terrain_Base_MapProvider2.Instance;

        /// <summary>
        /// The topo provider is created the same way, so once this class's static fields are set,
        /// its hourly prune timer is already running too.
        /// </summary>
        public static readonly ArcGIS_World_Topo_MapProvider2 ArcGIS_World_Topo_Map2 = ArcGIS_World_Topo_MapProvider2.Instance;
        #endregion Fields
    }
}
