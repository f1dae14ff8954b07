/*
 * Holds wind and temperature values plus display flags copied from AppSettings once, at
 * construction; under the "Feet" scale the temperature starts at 32 °F, otherwise 0 °C, which is
 * water's freezing point either way.
 */
using System;

namespace FSRadio
{
    public class Weather
    {
        public Weather()
        {
            Temperature = AppSettings.AltitudeScale.Equals("Feet") ? 32 : 0;
            TemperatureScale = AppSettings.AltitudeScale.Equals("Feet") ? "F" : "C";
            WindIndicatorVisible = AppSettings.WindIndicatorVisible;
            TemperatureIndicatorVisible = AppSettings.TemperatureIndicatorVisible;
        }

        public double WindSpeed { get; set; }
        public double WindDirection { get; set; }
        public double Temperature { get; set; }
        public string TemperatureScale { get; set; }
        public bool WindIndicatorVisible { get; set; }
        public bool TemperatureIndicatorVisible { get; set; }
    }
}
