using System;
using System.Collections.Generic;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>The weather panel HTML (job 38) and the spoken weather (job 40).</summary>
    [Collection("Program")]
    public class WeatherTests : IClassFixture<RegistryFixture>
    {
        public WeatherTests(RegistryFixture fixture)
        {
            AppSettings.AltitudeScale = "Meters";
            AppSettings.ButtonColor = System.Drawing.Color.FromArgb(0x12, 0x34, 0x56);
        }

        [Fact]
        public void Job38_MetarPanelEncodesTextsAndSizesTheValueColumn()
        {
            var metar = new Metar
            {
                info = new Metar.Info { name = "Toronto Pearson" },
                time = new Metar.Time { dt = new DateTime(2024, 3, 4, 20, 0, 0) },
                temperature = new Metar.Value { value = 6 },
                units = new Metar.Units { temperature = "C" },
                wind_direction = new Metar.Value { value = 70 },
                translate = new Metar.Translate { wind = "ENE-070 at 13kt" },
                summary = "Winds ENE",
                raw = "CYYZ 042000Z 07013KT",
            };
            var html = metar.ToString(false, 800);
            Assert.Contains("text=Toronto+Pearson&color=%23123456&", html);
            Assert.Contains("&size=18pt&bold=true&center=true&width=800", html);
            Assert.Contains("text=6%26deg%3bC&", html);
            Assert.Contains("text=2024-03-04+20%3a00+Z&color=%23123456&size=12pt&width=506", html);
            Assert.Contains("rotate(250deg)", html);
            Assert.Equal(string.Empty, new Metar().ToString());
        }

        [Fact]
        public void Job38_WeatherReportPanelShowsOnlyRainAmountsAboveZero()
        {
            var report = new WeatherReport
            {
                name = "Oslo",
                visibility = 10500,
                rain = new WeatherReport.Rain { _1h = 0.5 },
            };
            var html = report.ToString(true, 600);
            Assert.Contains("text=6sm+(10km)", html);
            Assert.Contains("size=12pt&width=294", html);
            Assert.Contains("text=1H&", html);
            Assert.Contains("text=0.5cm&", html);
            Assert.DoesNotContain("text=3H&", html);
            Assert.DoesNotContain("text=Snow", html);
        }

        [Fact]
        public void Job40_SpeechPrefersTheMetarAndPausesAfterWinds()
        {
            var result = new WeatherResult
            {
                metar = new Metar { speech = "Winds zero seven zero at 13kt. Visibility 8 miles" },
                weatherReport = new WeatherReport { visibility = 9999 },
            };
            Assert.Equal("winds, zero seven zero at 13kt. visibility 8 miles", result.Speech);
            result.metar.speech = string.Empty;
            Assert.Equal("visibility six miles.", result.Speech);
        }

        [Fact]
        public void Job40_WeatherReportSpeechSaysCloudsOnce()
        {
            var report = new WeatherReport
            {
                visibility = 9999,
                main = new WeatherReport.Main { temp = 20, pressure = 1013 },
                weather = new List<WeatherReport.Weather> { new WeatherReport.Weather { description = "broken clouds" } },
                clouds = new WeatherReport.Clouds { all = 75 },
            };
            Assert.Equal("visibility six miles. temperature two zero degrees celsius. altimeter two niner point niner one. broken clouds, 75% cloudiness", report.Speech);
            report.weather[0].description = "light rain";
            Assert.EndsWith("light rain, clouds 75% cloudiness", report.Speech);
        }
    }
}
