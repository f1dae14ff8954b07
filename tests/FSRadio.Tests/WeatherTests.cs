/*
 * Checks the weather panel HTML and spoken text in two ways. WeatherTests builds Metar,
 * WeatherReport and WeatherResult objects directly, after setting the static AppSettings that
 * their rendering reads. WeatherProgramTests drives the shared running program: it sets API
 * credentials, calls handlers by name or posts to the program's local HTTP page, and waits for the
 * weather worker to replace the panel's page. It then reads back the page's image sources and
 * texts. Whether speech is running is judged only by speechSynthesizer being non-null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using GMap.NET;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>The weather panel HTML and the spoken weather.</summary>
    [Collection("Program")]
    public class WeatherTests : IClassFixture<RegistryFixture>
    {
        public WeatherTests(RegistryFixture fixture)
        {
            // These settings are static and set before every test. The color renders as
            // "%23123456" in the panel addresses, that is, the hex RGB value with '#' URL encoded.
            AppSettings.AltitudeScale = "Meters";
            AppSettings.ButtonColor = System.Drawing.Color.FromArgb(0x12, 0x34, 0x56);
        }

        [Fact]
        public void MetarPanelEncodesTextsAndSizesTheValueColumn()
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
            // Texts go into URL query strings, so spaces become '+', '#' becomes %23, ':' %3a, '&'
            // %26, ';' %3b and ',' %2c.
            var html = metar.ToString(false, 800);
            Assert.Contains("text=Toronto+Pearson&color=%23123456&", html);
            Assert.Contains("&size=18pt&bold=true&center=true&width=800", html);
            Assert.Contains("text=6%26deg%3bC&", html);
            Assert.Contains("text=2024-03-04+20%3a00+Z&color=%23123456&size=12pt&width=506", html);
            // The wind arrow is turned 180 degrees from the reported direction: 70 + 180 = 250.
            Assert.Contains("rotate(250deg)", html);
            // A Metar with nothing set renders nothing.
            Assert.Equal(string.Empty, new Metar().ToString());
        }

        [Fact]
        public void WeatherReportPanelShowsOnlyRainAmountsAboveZero()
        {
            var report = new WeatherReport
            {
                name = "Oslo",
                visibility = 10500,
                rain = new WeatherReport.Rain { _1h = 0.5 },
            };
            var html = report.ToString(true, 600);
            // 10500 m is about 6.5 miles and 10.5 km, shown as whole numbers: "6sm (10km)".
            Assert.Contains("text=6sm+(10km)", html);
            Assert.Contains("size=12pt&width=294", html);
            Assert.Contains("text=1H&", html);
            Assert.Contains("text=0.5cm&", html);
            // The rain rows show only the 1H amount set above zero; 3H is left at zero and there
            // is no snow, so neither appears.
            Assert.DoesNotContain("text=3H&", html);
            Assert.DoesNotContain("text=Snow", html);
        }

        [Fact]
        public void SpeechPrefersTheMetarAndPausesAfterWinds()
        {
            var result = new WeatherResult
            {
                metar = new Metar { speech = "Winds zero seven zero at 13kt. Visibility 8 miles" },
                weatherReport = new WeatherReport { visibility = 9999 },
            };
            // The report is lowercased and a comma is added after "winds" to make a pause.
            Assert.Equal("winds, zero seven zero at 13kt. visibility 8 miles", result.Speech);
            result.metar.speech = string.Empty;
            // With empty METAR speech the result falls back to the weather report, where 9999 m is
            // spoken as "six miles".
            Assert.Equal("visibility six miles.", result.Speech);
        }

        [Fact]
        public void WeatherReportSpeechSaysCloudsOnce()
        {
            var report = new WeatherReport
            {
                visibility = 9999,
                main = new WeatherReport.Main { temp = 20, pressure = 1013 },
                weather = new List<WeatherReport.Weather> { new WeatherReport.Weather { description = "broken clouds" } },
                clouds = new WeatherReport.Clouds { all = 75 },
            };
            // 1013 hPa becomes 29.91 inHg, spoken digit by digit with "niner". A description that
            // already says clouds is not given a second "clouds".
            Assert.Equal("visibility six miles. temperature two zero degrees celsius. altimeter two niner point niner one. broken clouds, 75% cloudiness", report.Speech);
            report.weather[0].description = "light rain";
            // When the description does not mention clouds, the word "clouds" is put before the
            // percentage.
            Assert.EndsWith("light rain, clouds 75% cloudiness", report.Speech);
        }
    }

    /// <summary>The weather jobs through the running program, with the backend stand-in's sample reports.</summary>
    [Collection("Program")]
    public class WeatherProgramTests
    {
        /// <summary>
        /// One left-button event serves for both the down and the up call, which together make a
        /// click.
        /// </summary>
        private static readonly MouseEventArgs Left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
        private readonly ProgramFixture program;

        public WeatherProgramTests(ProgramFixture program)
        {
            this.program = program;
            // The panel's toggle follows its visibility, which needs the window shown.
            Assert.True(program.WaitUntil(() => program.Form.Visible));
            // Settings is shared: a token is set and the OpenWeatherMap key emptied, so only
            // aviation weather answers unless a test changes it.
            program.Form.Settings.AviationWeatherAPIToken = "token";
            program.Form.Settings.OpenWeatherAPIKey = string.Empty;
            program.Form.Settings.TextToSpeech = true;
        }

        /// <summary>
        /// Null until the first report has been shown, which Panel turns into an empty string.
        /// </summary>
        private object Page() => ProgramFixture.Get(program.Form.Controls.Find("webWeather", true)[0], "page");

        /// <summary>The words and image addresses the weather panel shows now.</summary>
        private string Panel() => program.Run(() => Page() == null ? string.Empty : string.Join(" ", ((IEnumerable)ProgramFixture.Get(Page(), "items")).Cast<object>()
            .Select(i => (string)ProgramFixture.Get(i, "Source") ?? (string)ProgramFixture.Get(i, "Text"))));

        /// <summary>Runs the action and waits until the weather worker has put a new report naming the text into the panel.</summary>
        private void AssertPanelShows(string text, Action action)
        {
            // The page object is taken first, so completion means a new page, an idle worker and
            // the wanted text. On failure the panel's text is the message.
            var before = program.Run(Page);
            action();
            Assert.True(program.WaitUntil(() => Page() != before && !program.Get<System.ComponentModel.BackgroundWorker>("getWeatherBackgroundWorker").IsBusy && Panel().Contains(text)), Panel());
        }

        private void HideWeather()
        {
            // ToggleWeather flips the panel, so it is called only while the panel is visible.
            if (Visible("pnlWeather"))
            {
                program.Call("ToggleWeather");
            }
        }

        private bool Visible(string control) => program.Run(() => ((Control)ProgramFixture.Get(program.Form, control)).Visible);

        /// <summary>
        /// ShowRadio is expected to clear this field, so null is read as silence.
        /// </summary>
        private bool Speaking => program.Get<object>("speechSynthesizer") != null;

        /// <summary>
        /// Posts an empty body with the query to the program's local page and returns the reply
        /// text.
        /// </summary>
        private static string Post(string query) => new WebClient().UploadString("http://127.0.0.1:2112/radio-control.html?" + query, string.Empty);

        [Fact]
        public void WeatherButtonShowsTheNearestMetarAndTheHotkeyHidesIt()
        {
            program.Run(() =>
            {
                // The weather button reports for the current position, so it is set near the
                // airport the panel must name.
                program.Form.GeoLocation.Latitude.Value = 47.45;
                program.Form.GeoLocation.Longitude.Value = -122.31;
            });
            HideWeather();
            AssertPanelShows("text=Seattle-Tacoma+International+Airport&", () =>
            {
                program.Call("btnWeather_MouseDown", null, Left);
                program.Call("btnWeather_MouseUp", null, Left);
            });
            Assert.Contains("text=Broken+layer+at+4500ft%2c+Overcast+layer+at+7000ft&", Panel());
            Assert.True(Speaking);
            Assert.True(Visible("pnlWeather"));

            // Binds F9 only for this call, then clears the binding so other tests' keys are not
            // caught. Handled shows the hook consumed the key.
            program.Form.Settings.ToggleWeatherBinding = new JoystickBinding { DeviceType = BindingDeviceType.Keyboard, ButtonOrKey = (int)Keys.F9 };
            var f9 = new GlobalKeyboardHookEventArgs(new GlobalKeyboardHookEventArgs.LowLevelKeyboardData { VirtualCode = (int)Keys.F9 }, GlobalKeyboardHook.KeyboardState.KeyDown);
            program.Call("KeyboardHook_KeyboardPressed", null, f9);
            program.Form.Settings.ToggleWeatherBinding = null;
            Assert.True(f9.Handled);
            Assert.False(Visible("pnlWeather"));
        }

        [Fact]
        public void WithoutAKeyOrTokenThePanelAsksForOne()
        {
            program.Form.Settings.AviationWeatherAPIToken = string.Empty;
            // With neither the token nor the OpenWeatherMap key set, the panel shows setup
            // instructions instead of a report.
            AssertPanelShows("Setup Open Weather Maps API or Aviation Weather API in the FSRadio Settings", () => program.Call("ShowWeather", new LatLong(47.45, -122.31)));
            HideWeather();
        }

        [Fact]
        public void MapMenuAndSearchResultShowTheWeatherThere()
        {
            // A right click on the map opens contextMenuStripMap2 at that point, and its weather
            // item uses that position.
            program.Call("gMapControl1_OnMapClick", new PointLatLng(51.4, -0.4), new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            AssertPanelShows("text=London+Heathrow+Airport&", () => program.Run(() =>
            {
                var menu = (ContextMenuStrip)program.Get<object>("contextMenuStripMap2");
                Assert.True(menu.Visible);
                menu.Items["weatherToolStripMenuItem"].PerformClick();
                menu.Close();
            }));

            // A search already running would keep the worker busy, so the new search waits for it
            // to finish.
            Assert.True(program.WaitUntil(() => !((System.ComponentModel.BackgroundWorker)program.Get<object>("searchGpsBackgroundWorker")).IsBusy));
            program.Call("SearchGps", new GpsSearchRequest { Query = "Boeing Field" });
            Button weather = null;
            // Results can take up to 40 s; each result holds a Weather button among its child
            // controls.
            Assert.True(program.WaitUntil(() => (weather = ((Control)program.Get<object>("pnlSearchGpsItems")).Controls.OfType<GpsSearchResult>()
                .SelectMany(r => r.Controls.OfType<Button>()).FirstOrDefault(b => b.Text == "Weather")) != null, 40000));
            AssertPanelShows("text=Boeing+Field+King+County+International+Airport&", () => program.Run(() => ProgramFixture.Call(weather, "OnClick", EventArgs.Empty)));
            HideWeather();
        }

        [Fact]
        public void ReportIsSpokenWhenTextToSpeechIsOnAndStopsOnPanelChange()
        {
            // The reply is JSON with the report type and the panel HTML; play=true also starts
            // speaking it.
            var answer = JObject.Parse(Post("action=metar&lat=51.47&lng=-0.45&width=600&play=true"));
            Assert.Equal("Metar", (string)answer["Type"]);
            Assert.Contains("text=London+Heathrow+Airport&", (string)answer["Weather"]);
            Assert.True(Speaking);
            program.Call("ShowRadio");
            Assert.False(Speaking);

            // No OpenWeatherMap key: the weather action answers "{}" and says nothing.
            Assert.Equal("{}", Post("action=weather&play=true"));
            Assert.False(Speaking);

            // With speech off the panel still updates but nothing is spoken; the setting is then
            // switched back on for later tests.
            program.Form.Settings.TextToSpeech = false;
            AssertPanelShows("text=Seattle-Tacoma+International+Airport&", () => program.Call("ShowWeather", new LatLong(47.45, -122.31)));
            Assert.False(Speaking);
            program.Form.Settings.TextToSpeech = true;
            HideWeather();
        }

        [Fact]
        public void SimulatorWindAndTemperatureGoToTheMarkersAndTheWeatherEvent()
        {
            // A flight can start only after the backend has given a connection, so the test waits
            // for it before calling ProcessFlightData directly with a hand-built sample.
            Assert.True(program.WaitUntil(() => program.Form.ConnectionId != 0));
            var data = new FLIGHT_DATA
            {
                TITLE = "Cessna", ATC_MODEL = "C172", ATC_TYPE = "Cessna",
                PLANE_LATITUDE = 47.49, PLANE_LONGITUDE = -122.7, PLANE_ALTITUDE = 3500, AIRSPEED_TRUE = 116, PLANE_HEADING_DEGREES_TRUE = 205,
                BATTERY_MASTER = 1, AMBIENT_WIND_DIRECTION = 310, AMBIENT_WIND_VELOCITY = 22.6, AMBIENT_TEMPERATURE = 7
            };
            program.Call("ProcessFlightData", data);
            Assert.True(program.Form.FlightId > 0);
            var wind = (GWindMarker)program.Get<object>("windMarker");
            Assert.Equal(310, wind.Direction);
            // The marker keeps whole knots, 22.6 becoming 22, while the weather JSON below keeps
            // 22.6.
            Assert.Equal(22, wind.Velocity);
            Assert.Equal(205, wind.Heading);
            // 7 °C is 44.6 °F; the scale follows the altitude unit setting.
            var temperature = (GTemperatureMarker)program.Get<object>("temperatureMarker");
            // 7 °C is 7 × 9 / 5 + 32 = 44.6 °F; either value is accepted, compared to six decimal
            // places.
            Assert.Equal(temperature.TemperatureScale == TemperatureScale.Celcius ? 7 : 44.6, temperature.Temperature, 6);
            var sent = JObject.Parse(program.Get<string>("weatherJson"));
            Assert.Equal(22.6, (double)sent["WindSpeed"]);
            Assert.Equal(310, (double)sent["WindDirection"]);
            Assert.Equal((string)sent["TemperatureScale"] == "C" ? 7 : 44.6, (double)sent["Temperature"], 6);
        }
    }
}
