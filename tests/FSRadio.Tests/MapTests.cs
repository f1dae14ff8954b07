/*
 * Tests the map side of the radio program: tile URL building and overlay rules on the map
 * providers, pruning of the tile cache, and the running form's map handlers. The program-level
 * tests call private handlers by name through the shared ProgramFixture. They check the form, the
 * saved settings and the messages a PanelSocket client receives over the program's WebSocket. The
 * flight tests add a SimulatorRun class fixture, a child process that reads a scenario JSON:
 * editing that file moves the aircraft, and its stdout logs each reload and each heading-bug
 * command. The three program classes share the "Program" collection, so xUnit runs them one after
 * another against the one form rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Microsoft.FlightSimulator.SimConnect;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>Tile URLs and layer rules and the tile cache.</summary>
    [Collection("Program")]
    public class MapTests
    {
        /// <summary>
        /// Reaches the provider's non-public MakeTileImageUrl by reflection, passing column x and
        /// row y as a GPoint, the zoom and an empty string as the third argument. GetMethod returns
        /// null for a provider without such an instance method, and the Invoke call then throws.
        /// </summary>
        private static string TileUrl(object provider, long x, long y, int zoom)
        {
            var make = provider.GetType().GetMethod("MakeTileImageUrl", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)make.Invoke(provider, new object[] { new GPoint(x, y), zoom, string.Empty });
        }

        [Fact]
        public void TileUrlsPutRowAndColumnInEachHostsOrder()
        {
            // With x = 3, y = 9 and zoom 7, the topo URL ends zoom/row/column (7/9/3), while the
            // OpenAIP URL below puts the column before the row (7/3/9).
            Assert.Equal("http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/7/9/3", TileUrl(ArcGIS_World_Topo_MapProvider2.Instance, 3, 9, 7));
            // Server letter from (x + 2y) % 3: 3 + 18 = 21, so "a".
            Assert.Equal("https://a.api.tiles.openaip.net/api/data/airports/7/3/9.png", TileUrl(OpenAIP_Airports_MapProvider.Instance, 3, 9, 7));
        }

        [Fact]
        public void AllSevenOpenAIPLayersBecomeOneAndRadarNeedsOwm20()
        {
            // The providers are static singletons, so the token, key and layer flags set here stay
            // set for every later test that uses them.
            var map = Stamen_Toner_MapProvider.Instance;
            OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken = "T";
            OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken = "T";
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey = "KEY";
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = false;
            // Turning on all seven OpenAIP flags is the case the provider folds into one combined
            // layer. Radar is requested too, but OpenWeatherMaps20 is still false at this refresh.
            map.OpenAIPAirports = map.OpenAIPAirspaces = map.OpenAIPHangGlidings = map.OpenAIPHotspots = map.OpenAIPNavaids = map.OpenAIPObstacles = map.OpenAIPReportingPoints = true;
            map.OpenWeatherRadar = true;
            map.RefreshOverlays();
            // Overlays starts with the base map itself, then the combined OpenAIP layer, and has
            // no radar entry because OpenWeatherMaps20 was false.
            Assert.Equal(new GMapProvider[] { map, OpenAIP_All_MapProvider.Instance }, map.Overlays);
            // With hotspots off, six layers remain and the combined layer no longer applies. The
            // expected list holds only the airports provider, the one per-layer provider given a
            // token here, and radar now appears because OpenWeatherMaps20 is true.
            map.OpenAIPHotspots = false;
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = true;
            map.RefreshOverlays();
            Assert.Equal(new GMapProvider[] { map, OpenAIP_Airports_MapProvider.Instance, OpenWeather_Radar_MapProvider.Instance }, map.Overlays);
        }

        [Fact]
        public void RadarAsksForTheLastFinishedTenMinuteSlot()
        {
            // The key must appear verbatim as the appid query value, which the pattern below
            // matches literally.
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey = "KEY";
            var url = TileUrl(OpenWeather_Radar_MapProvider.Instance, 1, 0, 5);
            // Pins the host, the zoom/x/y path order and appid, and captures the day parameter, a
            // timestamp to the minute.
            var match = Regex.Match(url, @"^https://b\.sat\.owm\.io/maps/2\.0/radar/5/1/0\?appid=KEY&day=(.+)$");
            Assert.True(match.Success, url);
            var slot = DateTime.ParseExact(match.Groups[1].Value, "yyyy-MM-dd'T'HH:mm", CultureInfo.InvariantCulture);
            // Slots fall on ten-minute boundaries, so the minute is always a multiple of 10.
            Assert.Equal(0, slot.Minute % 10);
            var age = DateTime.UtcNow - slot;
            // The slot is compared with UtcNow and must be the last finished one. At 12:34 UTC the
            // 12:30 slot is still open, so 12:20 is asked for, 14 minutes old. The age therefore
            // lies between 10 and 20 minutes, with 0.1 of slack for the time between building the
            // URL and this check.
            Assert.InRange(age.TotalMinutes, 10, 20.1);
        }

        [Fact]
        public void PruningDeletesOnlyThisProvidersOldTiles()
        {
            // A fresh temp folder per run keeps this cache file apart from the program's real tile
            // cache; the finally block removes it.
            var dir = Path.Combine(Path.GetTempPath(), "fsradio-tiles-" + Guid.NewGuid().ToString("N"));
            // Uses the same page size and pooling settings as the program's cache connection
            // string in the cache-clearing test.
            var cs = $"Data Source=\"{Path.Combine(dir, "Data.gmdb")}\";Page Size=32768;Pooling=True";
            try
            {
                // Two tiles at identical tile coordinates (1, 1, 3) differ only in provider id, 10
                // and 11, so only the id can tell pruning which to delete.
                Tools.PutImageToCache(cs, new byte[] { 1, 2 }, 10, 1, 1, 3);
                Tools.PutImageToCache(cs, new byte[] { 3, 4 }, 11, 1, 1, 3);
                // A cutoff an hour ago finds both tiles newer and deletes none. A cutoff a minute
                // ahead makes provider 10's tile old, and exactly that one goes while provider
                // 11's tile survives.
                Assert.Equal(0, Tools.DeleteTilesOlderThan(cs, DateTime.Now - TimeSpan.FromHours(1), 10));
                Assert.Equal(1, Tools.DeleteTilesOlderThan(cs, DateTime.Now + TimeSpan.FromMinutes(1), 10));
                Assert.Null(Tools.GetImageFromCache(cs, 10, 1, 1, 3));
                Assert.Equal(new byte[] { 3, 4 }, Tools.GetImageFromCache(cs, 11, 1, 1, 3));
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// The map jobs through the running program: its own handlers, as a click or the
    /// remote panel calls them, checked on the form, in the saved settings and on the panel socket.
    /// </summary>
    [Collection("Program")]
    public class MapProgramTests
    {
        /// <summary>
        /// Repository root, five folders up from the test binaries; used to find the simulator's
        /// sample flight plan.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// A single left click at 0,0, reused for the mouse handlers that take MouseEventArgs.
        /// </summary>
        private static readonly MouseEventArgs LeftClick = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
        private readonly ProgramFixture f;

        public MapProgramTests(ProgramFixture fixture)
        {
            f = fixture;
            // Every test expects the unit powered on. f.Run executes on the form's thread, and the
            // check keeps an already-on unit from being toggled off.
            f.Run(() =>
            {
                if (!f.Form.Settings.Power)
                {
                    f.Call("TogglePower");
                }
            });
        }

        /// <summary>
        /// Reads a private member of the running form through the fixture; the properties below
        /// name the map control and the waypoint overlay.
        /// </summary>
        private T Get<T>(string member) => f.Get<T>(member);

        private GMapControl Map => Get<GMapControl>("gMapControl1");

        private GMapOverlay Waypoints => Get<GMapOverlay>("waypointsOverlay");

        private void ConfirmYes(string handler, object sender, object args) => ConfirmYes(f, handler, sender, args);

        /// <summary>Clicks a button whose handler asks "Are you sure", answers Yes and waits for the handler to end.</summary>
        internal static void ConfirmYes(ProgramFixture f, string handler, object sender, object args)
        {
            // Snapshot of the windows already open, so the confirmation box can be told apart from
            // them.
            var before = f.Run(() => Application.OpenForms.Cast<Form>().ToList());
            // Queued with BeginInvoke rather than run synchronously: the handler blocks inside the
            // modal box until Yes is clicked, so waiting on it here would never return.
            var handled = f.Form.BeginInvoke(new Action(() => ProgramFixture.Call(f.Form, handler, sender, args)));
            Form box = null;
            // Polls from the test thread for up to 10 seconds for a new modal form.
            Assert.True(f.WaitUntil(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(w => !before.Contains(w) && w.Modal)) != null, 10000));
            // Raising OnClick on the Yes button answers the box and lets the blocked handler
            // continue.
            f.Run(() => ProgramFixture.Call(box.Controls.OfType<Button>().First(b => b.Text == "Yes"), "OnClick", EventArgs.Empty));
            // EndInvoke waits for the handler to finish and rethrows any exception it raised.
            f.Form.EndInvoke(handled);
        }

        [Fact]
        public void ModeKnobShowsRadioSpotifyAndGps()
        {
            var knob = Get<LibFSRadio.RotatablePictureBox>("btnRadioSelect");
            // Rotation 60 shows pnlGps, 0 shows pnlSpotify and -60 shows pnlRadio. Each step
            // checks that exactly that panel, and no other of the three, is visible.
            foreach (var (rotation, panel) in new[] { (60d, "pnlGps"), (0d, "pnlSpotify"), (-60d, "pnlRadio") })
            {
                f.Run(() => knob.Rotation = rotation);
                // The panel may switch after the rotation setter returns, so visibility is awaited
                // rather than read at once.
                Assert.True(f.WaitUntil(() => Get<Panel>(panel).Visible));
                Assert.Equal(new[] { panel }, new[] { "pnlGps", "pnlSpotify", "pnlRadio" }.Where(p => Get<Panel>(p).Visible));
            }
        }

        [Fact]
        public void PowerButtonSwitchesTheUnitAndTellsThePanel()
        {
            // The socket connects before the clicks, so the power messages land after its read
            // mark.
            using (var panel = new PanelSocket())
            {
                // Power starts on, so the first release turns it off, disables the mode knob and
                // sends false; the second release turns it back on and sends true.
                f.Call("btnPower_MouseUp", Get<Control>("btnPowerGps"), LeftClick);
                Assert.False(f.Form.Settings.Power);
                Assert.False(Get<Control>("btnRadioSelect").Enabled);
                Assert.Equal("false", panel.Next(EventType.TogglePower));
                f.Call("btnPower_MouseUp", Get<Control>("btnPowerGps"), LeftClick);
                Assert.True(f.Form.Settings.Power);
                Assert.Equal("true", panel.Next(EventType.TogglePower));
            }
        }

        [Fact]
        public void ZoomStepsStayWithinTheMapsLimits()
        {
            using (var panel = new PanelSocket())
            {
                // From 17, two steps in stop at 18, the upper limit, and the stored GpsZoom
                // follows. From 2, a step out stays at 2.
                f.Call("SetZoom", 17d, true);
                f.Call("ZoomMapIn");
                f.Call("ZoomMapIn");
                Assert.Equal(18d, f.Run(() => Map.Zoom));
                Assert.Equal(18d, f.Form.Settings.GpsZoom);
                f.Call("SetZoom", 2d, true);
                f.Call("ZoomMapOut");
                Assert.Equal(2d, f.Run(() => Map.Zoom));
                // Zoom values reach the panel with one decimal, so 18 arrives as "18.0". The
                // absence of "19.0" and "1.0" shows the clamped steps were never announced.
                Assert.Contains("18.0", panel.All(EventType.SetZoomLevel));
                Assert.DoesNotContain("19.0", panel.All(EventType.SetZoomLevel));
                Assert.DoesNotContain("1.0", panel.All(EventType.SetZoomLevel));
            }
        }

        [Fact]
        public void SettingsOkShowsTheChosenBaseMapAndKeepsTheTrafficChoice()
        {
            // Traffic display must already be on; the test checks only that saving a map choice
            // leaves it on.
            Assert.True(f.Form.Settings.ShowAiAircraft);
            f.Call("btnSettings_Click", null, EventArgs.Empty);
            f.Run(() => Get<RadioButton>("btnESRITopo").Checked = true);
            f.Call("btnSaveSettings_Click", null, EventArgs.Empty);
            // Choosing the topo button and saving swaps the control to the topo singleton and
            // records EsriTopo both in Settings and in RadioStatus.gps.
            Assert.Same(ArcGIS_World_Topo_MapProvider2.Instance, f.Run(() => Map.MapProvider));
            Assert.Equal(MapType.EsriTopo, f.Form.Settings.MapType);
            Assert.Equal(MapType.EsriTopo, f.Form.RadioStatus.gps.mapType);
            // Nothing about traffic was changed, so it stays on.
            Assert.True(f.Form.Settings.ShowAiAircraft);
            Assert.True(f.Form.RadioStatus.gps.showAiTraffic);
        }

        [Fact]
        public void OverlaysChosenWithANewKeyShowOnOkAndNeedTheirKey()
        {
            // The seven OpenAIP layer checkboxes, all governed by the client id field.
            string[] layers = { "chkOAIPAirports", "chkOAIPAirspaces", "chkOAIPHangGlidings", "chkOAIPHotspots", "chkOAIPNavaids", "chkOAIPObstacles", "chkOAIPReportingPoints" };
            f.Call("btnSettings_Click", null, EventArgs.Empty);
            f.Run(() => Get<RadioButton>("btnOSM").Checked = true);
            // With the OSM base map and an empty client id, every layer checkbox is disabled.
            f.Run(() => Get<TextBox>("txtOAIPClientID").Text = string.Empty);
            Assert.All(layers, l => Assert.False(f.Run(() => Get<CheckBox>(l).Enabled)));
            f.Call("btnSaveSettings_Click", null, EventArgs.Empty);

            f.Call("btnSettings_Click", null, EventArgs.Empty);
            // A token enables the boxes. Checking all seven and saving adds the combined OpenAIP
            // layer and sets oaip.all.
            f.Run(() => Get<TextBox>("txtOAIPClientID").Text = "TOKEN");
            foreach (var layer in layers)
            {
                f.Run(() => Get<CheckBox>(layer).Checked = true);
            }
            f.Call("btnSaveSettings_Click", null, EventArgs.Empty);
            Assert.Contains(OpenAIP_All_MapProvider.Instance, f.Run(() => Map.MapProvider.Overlays));
            Assert.True(f.Form.RadioStatus.gps.oaip.all);

            f.Call("btnSettings_Click", null, EventArgs.Empty);
            // Clearing the token again disables the boxes, though they stay checked. Saving then
            // drops the combined layer and clears the stored airports flag.
            f.Run(() => Get<TextBox>("txtOAIPClientID").Text = string.Empty);
            Assert.False(f.Run(() => Get<CheckBox>("chkOAIPAirports").Enabled));
            f.Call("btnSaveSettings_Click", null, EventArgs.Empty);
            Assert.DoesNotContain(OpenAIP_All_MapProvider.Instance, f.Run(() => Map.MapProvider.Overlays));
            Assert.False(f.Form.Settings.OpenAIPAirports);
        }

        /// <summary>Starts a new route of the user's: the waypoint tool on and two map clicks.</summary>
        private void AddTwoWaypoints()
        {
            // An empty route replaces whatever an earlier test stored, and LoadGpsRoute loads it
            // into the map before any clicks.
            f.Run(() => f.Form.Settings.GpsRoute = new GpsRoute());
            f.Call("LoadGpsRoute");
            // Zoom 8 centred between the two click points; the drag test later turns the second
            // marker's position into local pixels on this view.
            f.Call("SetZoom", 8d, false);
            f.Run(() => Map.Position = new PointLatLng(47.3, -122.4));
            // With the waypoint tool on, each map click appends a waypoint at the clicked
            // position.
            f.Run(() => Get<LedButton>("btnWaypointTool").Checked = true);
            f.Call("gMapControl1_OnMapClick", new PointLatLng(47.5, -122.5), LeftClick);
            f.Call("gMapControl1_OnMapClick", new PointLatLng(47.2, -122.2), LeftClick);
        }

        [Fact]
        public void MapClicksAddWaypointsAndDeleteAllClearsThem()
        {
            using (var panel = new PanelSocket())
            {
                AddTwoWaypoints();
                var route = f.Form.Settings.GpsRoute;
                // Clicked waypoints make the route user defined and keep click order: 47.5 first,
                // then 47.2.
                Assert.True(route.UserDefined);
                Assert.Equal(new[] { 47.5, 47.2 }, route.Waypoints.Select(w => w.Latitude));
                Assert.Equal(2, f.Run(() => Waypoints.Markers.Count));
                // The second marker's tooltip carries a distance line.
                Assert.Contains("Distance:", f.Run(() => Waypoints.Markers[1].ToolTipText));
                // Each change sends the plan to the panel, and the latest message contains the
                // second point's latitude.
                Assert.Contains("47.2", panel.All(EventType.SetFlightPlan).Last());

                // Delete-all asks for confirmation. Once it is answered Yes, the route and markers
                // empty and the panel receives the string "null" as data.
                ConfirmYes("btnDeleteAllWaypoints_MouseUp", null, LeftClick);
                Assert.Empty(f.Form.Settings.GpsRoute.Waypoints);
                Assert.Equal(0, f.Run(() => Waypoints.Markers.Count));
                Assert.Equal("null", panel.Next(EventType.DeleteAllWaypoints));
            }
        }

        [Fact]
        public void ADraggedWaypointIsSavedAndTheEraserRemovesIt()
        {
            AddTwoWaypoints();
            // Pixel at the centre of the second marker's icon: its local map point plus the marker
            // offset plus half its size.
            var from = f.Run(() =>
            {
                var marker = Waypoints.Markers[1];
                var p = Map.FromLatLngToLocal(marker.Position);
                return new System.Drawing.Point((int)p.X + marker.Offset.X + marker.Size.Width / 2, (int)p.Y + marker.Offset.Y + marker.Size.Height / 2);
            });
            // Down, move and up make a drag 40 px right and 30 px down. That moves the waypoint
            // south and east, so its stored latitude drops below 47.2 and its longitude rises
            // above -122.2.
            f.Call("gMapControl1_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            f.Call("gMapControl1_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, from.X + 40, from.Y + 30, 0));
            f.Call("gMapControl1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, from.X + 40, from.Y + 30, 0));
            var moved = f.Form.Settings.GpsRoute.Waypoints[1];
            Assert.True(moved.Latitude < 47.2 && moved.Longitude > -122.2);

            // With only the eraser on, a marker click removes that waypoint, leaving 47.5 and one
            // marker. The eraser is switched off again afterwards.
            f.Run(() => Get<LedButton>("btnWaypointTool").Checked = false);
            f.Run(() => Get<LedButton>("btnEraserTool").Checked = true);
            f.Call("gMapControl1_OnMarkerClick", f.Run(() => Waypoints.Markers[1]), LeftClick);
            f.Run(() => Get<LedButton>("btnEraserTool").Checked = false);
            Assert.Equal(new[] { 47.5 }, f.Form.Settings.GpsRoute.Waypoints.Select(w => w.Latitude));
            Assert.Equal(1, f.Run(() => Waypoints.Markers.Count));
        }

        [Fact]
        public void SimFlightPlanIsLoadedOnActivationAndClearedOnDeactivation()
        {
            f.Run(() => f.Form.Settings.GpsRoute = new GpsRoute());
            // FLIGHTPLANACTIVATED carries the path of the plan file, here the sample plan in the
            // repository.
            var plan = new SIMCONNECT_RECV_EVENT_FILENAME { uEventID = (uint)EVENT_ID.FLIGHTPLANACTIVATED, szFileName = Path.Combine(Root, "stubs/FlightSimulator/sample.PLN") };
            f.Call("MicrosoftSimConnect_OnRecvEvent", null, plan);
            var route = f.Form.Settings.GpsRoute;
            Assert.False(route.UserDefined);
            Assert.Equal(3, route.Waypoints.Count);
            // A simulator plan is not user defined and only its first waypoint is active. The
            // third lies at about 45.58861 degrees latitude, compared to four decimal places.
            Assert.Equal(new[] { true, false, false }, route.Waypoints.Select(w => w.Active));
            Assert.Equal(45.58861, route.Waypoints[2].Latitude, 4);
            Assert.Equal(3, f.Run(() => Waypoints.Markers.Count));

            // Deactivation needs no file name and clears both the route and the markers.
            f.Call("MicrosoftSimConnect_OnRecvEvent", null, new SIMCONNECT_RECV_EVENT_FILENAME { uEventID = (uint)EVENT_ID.FLIGHTPLANDEACTIVATED });
            Assert.Empty(f.Form.Settings.GpsRoute.Waypoints);
            Assert.Equal(0, f.Run(() => Waypoints.Markers.Count));
        }

        [Fact]
        public void PlaceSearchListsBackendPlacesAndPinAddsAWaypoint()
        {
            f.Run(() => f.Form.Settings.GpsRoute = new GpsRoute());
            f.Call("LoadGpsRoute");
            // Results fill pnlSearchGpsItems later, so the test waits for three of them and then
            // checks that the fixture recorded calls to the backend's places endpoint.
            f.Call("SearchGps", new GpsSearchRequest { Query = "seattle" });
            var items = Get<Panel>("pnlSearchGpsItems");
            Assert.True(f.WaitUntil(() => items.Controls.OfType<GpsSearchResult>().Count() == 3));
            Assert.NotEmpty(f.BackendCalls("places"));
            var seattle = f.Run(() => items.Controls.OfType<GpsSearchResult>().Single(r => r.SearchResult.display_name.StartsWith("Seattle,")));
            // Pressing Pin on the result whose display name starts with "Seattle," adds that place
            // as the route's only waypoint.
            f.Run(() => ProgramFixture.Call(seattle.Controls.OfType<Button>().Single(b => b.Text == "Pin"), "OnClick", EventArgs.Empty));
            var waypoint = f.Form.Settings.GpsRoute.Waypoints.Single();
            Assert.Equal(47.6038, waypoint.Latitude, 4);
            Assert.Equal(-122.3301, waypoint.Longitude, 4);
        }

        [Fact]
        public void IndicatorsAndAltitudeUnitFollowSettings()
        {
            using (var panel = new PanelSocket())
            {
                // Turning off the scale and wind indicators, choosing meters and saving removes
                // both markers from their overlays and stores Meters. The panel is sent ShowScale
                // false and a Weather message with temperature scale C and the wind indicator
                // hidden.
                f.Call("btnSettings_Click", null, EventArgs.Empty);
                f.Run(() =>
                {
                    Get<CheckBox>("chkScaleIndicator").Checked = false;
                    Get<CheckBox>("chkWindIndicator").Checked = false;
                    Get<ComboBox>("lstAltitude").SelectedItem = "Meters";
                });
                f.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                Assert.DoesNotContain(Get<GMapMarker>("scaleMarker"), f.Run(() => Get<GMapOverlay>("scaleOverlay").Markers.ToList()));
                Assert.DoesNotContain(Get<GMapMarker>("windMarker"), f.Run(() => Get<GMapOverlay>("weatherOverlay").Markers.ToList()));
                Assert.Equal("Meters", AppSettings.AltitudeScale);
                Assert.Equal("false", panel.Next(EventType.ShowScale));
                var weather = JObject.Parse(panel.Next(EventType.Weather));
                Assert.Equal("C", (string)weather["TemperatureScale"]);
                Assert.False((bool)weather["WindIndicatorVisible"]);

                // Switching the indicators back on and choosing Feet restores the scale marker, so
                // later tests find the indicators on and altitudes in feet.
                f.Call("btnSettings_Click", null, EventArgs.Empty);
                f.Run(() =>
                {
                    Get<CheckBox>("chkScaleIndicator").Checked = true;
                    Get<CheckBox>("chkWindIndicator").Checked = true;
                    Get<ComboBox>("lstAltitude").SelectedItem = "Feet";
                });
                f.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                Assert.Contains(Get<GMapMarker>("scaleMarker"), f.Run(() => Get<GMapOverlay>("scaleOverlay").Markers.ToList()));
                Assert.Equal("Feet", AppSettings.AltitudeScale);
            }
        }

        [Fact]
        public void ClearMapTileCacheAndClearArtworkCacheEmptyTheirCaches()
        {
            // The program's tile cache is the Data.gmdb file in GMap.NET's TileDBv5 folder under
            // local app data, in the subfolder for the current language string.
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var cache = $"Data Source=\"{Path.Combine(local, "GMap.NET", "TileDBv5", GMapProvider.LanguageStr, "Data.gmdb")}\";Page Size=32768;Pooling=True";
            var provider = f.Run(() => Map.MapProvider);
            // One tile for the current base map and one for the clouds provider at the same
            // coordinates; clearing must remove both, not only the base map's.
            Tools.PutImageToCache(cache, new byte[] { 1, 2, 3 }, provider.DbId, 5, 6, 7);
            Tools.PutImageToCache(cache, new byte[] { 4 }, OpenWeather_Clouds_MapProvider.Instance.DbId, 5, 6, 7);
            ConfirmYes("btnDeleteMapTileCache_Click", null, EventArgs.Empty);
            Assert.Null(Tools.GetImageFromCache(cache, provider.DbId, 5, 6, 7));
            Assert.Null(Tools.GetImageFromCache(cache, OpenWeather_Clouds_MapProvider.Instance.DbId, 5, 6, 7));

            // Station artwork sits under FSRadio in local app data; clearing the cache removes the
            // Station folder itself, not just its files.
            var artwork = Path.Combine(local, "FSRadio", "Artwork", "Station");
            Directory.CreateDirectory(artwork);
            File.WriteAllBytes(Path.Combine(artwork, "logo.png"), new byte[] { 1 });
            ConfirmYes("btnDeleteArtworkCache_Click", null, EventArgs.Empty);
            Assert.False(Directory.Exists(artwork));
        }
    }

    /// <summary>
    /// The simulator stand-in on a copy of its sample scenario (a Cessna near Seattle with the
    /// sample flight plan); the program finds it by its process name and starts a flight.
    /// </summary>
    public sealed class SimulatorRun : IDisposable
    {
        /// <summary>
        /// Folder of the simulator project, holding its build output and sample files.
        /// </summary>
        private static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/FlightSimulator"));
        /// <summary>
        /// Per-instance temp folder for the scenario copy and the plan, so edits never touch the
        /// repository's samples.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "fsradio-sim-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        /// <summary>
        /// Every stdout line in order, appended on the reader thread; all access locks the list.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public SimulatorRun()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Bin, "sample.json"), Scenario);
            // The plan is copied beside the scenario, whose FlightPlan entry names it by file
            // name.
            File.Copy(Path.Combine(Bin, "sample.PLN"), Path.Combine(dir, "sample.PLN"));
            // Starts bin/Debug/net48/FlightSimulator with two quoted arguments, the .exe path and
            // the scenario path. Stdout is redirected so the log can count reloads and heading-bug
            // commands.
            process = Process.Start(new ProcessStartInfo(Path.Combine(Bin, "bin/Debug/net48/FlightSimulator"), $"\"{Path.Combine(Bin, "bin/Debug/net48/FlightSimulator.exe")}\" \"{Scenario}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // e.Data is null when the stream closes, which is why the readers below skip null
            // lines.
            process.OutputDataReceived += (s, e) => { lock (log) log.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        public string Scenario => Path.Combine(dir, "scenario.json");

        /// <summary>Moves the aircraft; the simulator rereads its scenario when it changes.</summary>
        public void Edit(Func<string, string> change)
        {
            // Counts the "Loaded " lines before writing, then polls every 50 ms until a new one
            // appears or 10 seconds pass. A timeout returns quietly and leaves the caller's own
            // wait to fail.
            int loads = Loads;
            File.WriteAllText(Scenario, change(File.ReadAllText(Scenario)));
            var watch = Stopwatch.StartNew();
            while (Loads == loads && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(50);
            }
        }

        private int Loads
        {
            get
            {
                lock (log) return log.Count(l => l != null && l.StartsWith("Loaded "));
            }
        }

        /// <summary>
        /// Replaces the numbers after the two position keys with invariant-culture text, so 47.31
        /// is never written as 47,31. The patterns expect exactly one space after each colon.
        /// </summary>
        public void MoveTo(double lat, double lng) => Edit(json => Regex.Replace(Regex.Replace(json,
            "\"PLANE LATITUDE\": [-0-9.]+", "\"PLANE LATITUDE\": " + lat.ToString(CultureInfo.InvariantCulture)),
            "\"PLANE LONGITUDE\": [-0-9.]+", "\"PLANE LONGITUDE\": " + lng.ToString(CultureInfo.InvariantCulture)));

        /// <summary>The headings the program set the autopilot bug to, oldest first.</summary>
        public int[] HeadingBugs
        {
            get
            {
                // Cuts off the 16 characters of the "HEADING_BUG_SET " prefix and parses the rest
                // as a whole-degree heading.
                lock (log) return log.Where(l => l != null && l.StartsWith("HEADING_BUG_SET ")).Select(l => int.Parse(l.Substring(16))).ToArray();
            }
        }

        public void Dispose()
        {
            try
            {
                // Kill throws when the process has already exited, so that error is ignored. The
                // two-second pause comes before the folder is deleted, and delete failures are
                // ignored too.
                process.Kill();
            }
            catch (Exception) { }
            Thread.Sleep(2000);
            try
            {
                Directory.Delete(dir, true);
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// The moving map during a flight, with the simulator stand-in
    /// moving the aircraft.
    /// </summary>
    [Collection("Program")]
    public class MapFlightTests : IClassFixture<SimulatorRun>
    {
        private readonly ProgramFixture f;
        private readonly SimulatorRun sim;

        /// <summary>
        /// xUnit builds one SimulatorRun for the whole class. The constructor powers the unit on
        /// and waits up to 60 seconds for FlightId to become nonzero, meaning the program has
        /// started a flight with the simulator.
        /// </summary>
        public MapFlightTests(ProgramFixture fixture, SimulatorRun simulator)
        {
            f = fixture;
            sim = simulator;
            f.Run(() =>
            {
                if (!f.Form.Settings.Power)
                {
                    f.Call("TogglePower");
                }
            });
            Assert.True(f.WaitUntil(() => f.Form.FlightId != 0, 60000), "no flight started with the simulator");
        }

        private GMapControl Map => f.Get<GMapControl>("gMapControl1");

        private GMapMarker Aircraft => f.Get<GMapMarker>("airplaneMarker");

        /// <summary>
        /// Two positions match when both latitude and longitude differ by less than 1e-6 degrees.
        /// </summary>
        private static bool Near(PointLatLng p, double lat, double lng) => Math.Abs(p.Lat - lat) < 1e-6 && Math.Abs(p.Lng - lng) < 1e-6;

        /// <summary>Moves the aircraft and waits for the program to show it there.</summary>
        private void Fly(double lat, double lng)
        {
            // Each call uses new coordinates, so a position left from an earlier test cannot
            // satisfy the wait.
            sim.MoveTo(lat, lng);
            Assert.True(f.WaitUntil(() => Near(Aircraft.Position, lat, lng)), $"the aircraft did not reach {lat} {lng}");
        }

        [Fact]
        public void SimulatorPositionMovesMarkerTrailAndMap()
        {
            // While following, the map centres on the aircraft, so after the second move the map
            // position matches it. The trail ends at the newest point and still holds the earlier
            // one.
            f.Call("FollowFlight");
            Fly(47.31, -122.39);
            Fly(47.32, -122.38);
            var trail = f.Run(() => f.Get<GMapRoute>("aircraftRoute").Points.ToList());
            Assert.True(Near(trail.Last(), 47.32, -122.38));
            Assert.Contains(trail, p => Near(p, 47.31, -122.39));
            Assert.True(f.WaitUntil(() => Near(Map.Position, 47.32, -122.38)));
            Assert.Contains("Altitude", f.Run(() => Aircraft.ToolTipText));
        }

        [Fact]
        public void DraggingStopsFollowingAndRecenterFollowsTheFlightAgain()
        {
            f.Call("FollowFlight");
            Fly(47.33, -122.37);
            // A drag clears FollowFlightId, so the next aircraft move leaves the map where the
            // drag put it.
            f.Call("gMapControl1_OnMapDrag");
            Assert.Null(f.Form.FollowFlightId);
            var dragged = f.Run(() => Map.Position);
            Fly(47.34, -122.36);
            Assert.Equal(dragged, f.Run(() => Map.Position));

            using (var panel = new PanelSocket())
            {
                // Recentering jumps to the aircraft at once and sends RecenterMap. It also sends
                // FollowFlight with "self_" plus the flight id as a JSON string, and later moves
                // are followed again.
                f.Call("btnFollowFlight_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.True(Near(f.Run(() => Map.Position), 47.34, -122.36));
                Assert.Equal($"\"self_{f.Form.FlightId}\"", panel.Next(EventType.FollowFlight));
                Assert.NotEmpty(panel.All(EventType.RecenterMap));
            }
            Fly(47.35, -122.35);
            Assert.True(f.WaitUntil(() => Near(Map.Position, 47.35, -122.35)));
        }

        [Fact]
        public void HeadingBugSteersToTheActiveWaypoint()
        {
            // The simulator's plan (KSEA first) comes in when the plan is activated again.
            f.Run(() => f.Form.Settings.GpsRoute = new GpsRoute());
            // Emptying the plan name makes the simulator drop its plan, which clears the route.
            // Restoring the name reactivates the plan and loads its three waypoints.
            sim.Edit(json => json.Replace("\"FlightPlan\": \"sample.PLN\"", "\"FlightPlan\": \"\""));
            Assert.True(f.WaitUntil(() => f.Form.Settings.GpsRoute.Waypoints.Count == 0));
            sim.Edit(json => json.Replace("\"FlightPlan\": \"\"", "\"FlightPlan\": \"sample.PLN\""));
            Assert.True(f.WaitUntil(() => f.Form.Settings.GpsRoute.Waypoints.Count == 3));
            // The one active waypoint is the plan's first.
            var ksea = f.Form.Settings.GpsRoute.Waypoints.Single(w => w.Active);
            Fly(47.2, -122.5);
            // The expected bug is the bearing from the new position to that waypoint, rounded to
            // whole degrees. The range check after the wait pins it between 20 and 40, so a
            // bearing in the wrong quadrant fails even if both sides agree.
            var expected = (int)Math.Round(Tools.DegreeBearing(47.2, -122.5, ksea.Latitude, ksea.Longitude));
            Assert.True(f.WaitUntil(() => sim.HeadingBugs.LastOrDefault() == expected), $"bug {string.Join(",", sim.HeadingBugs)}, expected {expected}");
            Assert.InRange(expected, 20, 40);
        }

        [Fact]
        public void ClearTrackEmptiesTheTrailAndTellsThePanel()
        {
            Fly(47.36, -122.34);
            Fly(47.37, -122.33);
            Assert.NotEmpty(f.Run(() => f.Get<GMapRoute>("aircraftRoute").Points.ToList()));
            using (var panel = new PanelSocket())
            {
                // Clearing the track asks for confirmation, so it goes through the shared
                // ConfirmYes helper. Afterwards the trail is empty and the panel gets "null".
                MapProgramTests.ConfirmYes(f, "btnDeleteTrack_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Empty(f.Run(() => f.Get<GMapRoute>("aircraftRoute").Points.ToList()));
                Assert.Equal("null", panel.Next(EventType.DeleteFlightTrail));
            }
        }
    }

    /// <summary>
    /// A remote panel on the program's socket: it keeps every message the program sends.
    /// </summary>
    internal sealed class PanelSocket : IDisposable
    {
        private readonly ClientWebSocket socket = new ClientWebSocket();
        /// <summary>
        /// Every received message in arrival order, as its type and its data field as a string;
        /// guarded by its own lock.
        /// </summary>
        private readonly List<(EventType Type, string Data)> messages = new List<(EventType, string)>();
        /// <summary>
        /// Index just past the last message Next returned; Next never looks before it, while All
        /// ignores it.
        /// </summary>
        private int read;

        public PanelSocket()
        {
            // SocketPort is the program's listening port; the call waits at most 10 seconds for
            // the connection.
            socket.ConnectAsync(new Uri($"ws://127.0.0.1:{FSRadioMain.SocketPort}/"), CancellationToken.None).Wait(10000);
            new Thread(Receive) { IsBackground = true }.Start();
            // The program sends its state on connecting; later messages are the ones a test causes.
            Thread.Sleep(1500);
            // Because All ignores read, it still includes these connect-time messages.
            lock (messages) read = messages.Count;
        }

        private void Receive()
        {
            // Each message's fragments are written after the bytes already received until
            // EndOfMessage, then the whole text is parsed as one JSON object.
            var buffer = new byte[1 << 20];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    int length = 0;
                    WebSocketReceiveResult result;
                    do
                    {
                        result = socket.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None).Result;
                        length += result.Count;
                    } while (!result.EndOfMessage);
                    var message = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, length));
                    // type is an integer cast to EventType. data is taken as text, such as "true",
                    // "18.0" or "null", which is what the tests compare against.
                    lock (messages) messages.Add(((EventType)(int)message["type"], (string)message["data"]));
                }
            }
            catch (Exception) { }
        }

        /// <summary>The data of the next message of that type since the last one read.</summary>
        public string Next(EventType type)
        {
            // Polls every 50 ms for up to 10 seconds from read onward. A match moves read past it,
            // so repeated calls for one type return successive messages; a timeout returns null.
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 10000)
            {
                lock (messages)
                {
                    for (int i = read; i < messages.Count; i++)
                    {
                        if (messages[i].Type == type)
                        {
                            read = i + 1;
                            return messages[i].Data;
                        }
                    }
                }
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>The data of every message of that type sent since connecting (after a short wait).</summary>
        public string[] All(EventType type)
        {
            // The 300 ms pause lets messages caused by the last call arrive before the snapshot is
            // taken.
            Thread.Sleep(300);
            lock (messages) return messages.Where(m => m.Type == type).Select(m => m.Data).ToArray();
        }

        public void Dispose()
        {
            try
            {
                // Abort drops the connection without a close handshake, which also ends the
                // receive thread through its exception.
                socket.Abort();
            }
            catch (Exception) { }
        }
    }
}
