namespace GMap.NET.MapProviders
{
    /// <summary>
    /// A base map that can stack the OpenAIP and OpenWeather layers over its tiles. Changed flags
    /// take effect when RefreshOverlays rebuilds the provider's Overlays.
    /// </summary>
    public interface OverlayProvider
    {
        bool OpenAIPAirports { get; set; }
        bool OpenAIPAirspaces { get; set; }
        bool OpenAIPHangGlidings { get; set; }
        bool OpenAIPHotspots { get; set; }
        bool OpenAIPNavaids { get; set; }
        bool OpenAIPObstacles { get; set; }
        bool OpenAIPReportingPoints { get; set; }
        bool OpenWeatherClouds { get; set; }
        bool OpenWeatherPressure { get; set; }
        bool OpenWeatherTemperature { get; set; }
        bool OpenWeatherPrecipitation { get; set; }
        bool OpenWeatherWind { get; set; }
        bool OpenWeatherRadar { get; set; }

        void RefreshOverlays();
    }
}
