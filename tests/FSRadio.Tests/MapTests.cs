using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using GMap.NET;
using GMap.NET.MapProviders;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>Flight plan loading (job 32), tile URLs (jobs 29/30) and the tile cache (job 37).</summary>
    [Collection("Program")]
    public class MapTests
    {
        private static string TileUrl(object provider, long x, long y, int zoom)
        {
            var make = provider.GetType().GetMethod("MakeTileImageUrl", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)make.Invoke(provider, new object[] { new GPoint(x, y), zoom, string.Empty });
        }

        [Fact]
        public void Job32_SimFlightPlanGivesWaypointPositions()
        {
            const string pln = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><SimBase.Document Type=\"AceXML\" version=\"1,0\"><FlightPlan.FlightPlan>" +
                "<Title>KSEA to KPDX</Title><ATCWaypoint id=\"KSEA\"><WorldPosition>N47° 26' 56.00\",W122° 18' 35.00\",+000433.00</WorldPosition></ATCWaypoint>" +
                "<ATCWaypoint id=\"KPDX\"><WorldPosition>N45° 35' 19.00\",W122° 35' 49.00\",+000030.00</WorldPosition></ATCWaypoint></FlightPlan.FlightPlan></SimBase.Document>";
            var plan = (FlightPlanBase)SerializerHelper.FromXml(pln, typeof(FlightPlanBase));
            Assert.Equal(2, plan.FlightPlan.ATCWaypoints.Count);
            var wp = plan.FlightPlan.ATCWaypoints[0].WorldPosition.Split(',');
            Assert.Equal(47.44889, wp[0].LatLongToDouble(), 4);
            Assert.Equal(-122.30972, wp[1].LatLongToDouble(), 4);
        }

        [Fact]
        public void Job29_Job30_TileUrlsPutRowAndColumnInEachHostsOrder()
        {
            Assert.Equal("http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/7/9/3", TileUrl(ArcGIS_World_Topo_MapProvider2.Instance, 3, 9, 7));
            // Server letter from (x + 2y) % 3: 3 + 18 = 21, so "a".
            Assert.Equal("https://a.api.tiles.openaip.net/api/data/airports/7/3/9.png", TileUrl(OpenAIP_Airports_MapProvider.Instance, 3, 9, 7));
        }

        [Fact]
        public void Job30_AllSevenOpenAIPLayersBecomeOneAndRadarNeedsOwm20()
        {
            var map = Stamen_Toner_MapProvider.Instance;
            OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken = "T";
            OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken = "T";
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey = "KEY";
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = false;
            map.OpenAIPAirports = map.OpenAIPAirspaces = map.OpenAIPHangGlidings = map.OpenAIPHotspots = map.OpenAIPNavaids = map.OpenAIPObstacles = map.OpenAIPReportingPoints = true;
            map.OpenWeatherRadar = true;
            map.RefreshOverlays();
            Assert.Equal(new GMapProvider[] { map, OpenAIP_All_MapProvider.Instance }, map.Overlays);
            map.OpenAIPHotspots = false;
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = true;
            map.RefreshOverlays();
            Assert.Equal(new GMapProvider[] { map, OpenAIP_Airports_MapProvider.Instance, OpenWeather_Radar_MapProvider.Instance }, map.Overlays);
        }

        [Fact]
        public void Job30_RadarAsksForTheLastFinishedTenMinuteSlot()
        {
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey = "KEY";
            var url = TileUrl(OpenWeather_Radar_MapProvider.Instance, 1, 0, 5);
            var match = Regex.Match(url, @"^https://b\.sat\.owm\.io/maps/2\.0/radar/5/1/0\?appid=KEY&day=(.+)$");
            Assert.True(match.Success, url);
            var slot = DateTime.ParseExact(match.Groups[1].Value, "yyyy-MM-dd'T'HH:mm", CultureInfo.InvariantCulture);
            Assert.Equal(0, slot.Minute % 10);
            var age = DateTime.UtcNow - slot;
            Assert.InRange(age.TotalMinutes, 10, 20.1);
        }

        [Fact]
        public void Job37_PruningDeletesOnlyThisProvidersOldTiles()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fsradio-tiles-" + Guid.NewGuid().ToString("N"));
            var cs = $"Data Source=\"{Path.Combine(dir, "Data.gmdb")}\";Page Size=32768;Pooling=True";
            try
            {
                Tools.PutImageToCache(cs, new byte[] { 1, 2 }, 10, 1, 1, 3);
                Tools.PutImageToCache(cs, new byte[] { 3, 4 }, 11, 1, 1, 3);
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
}
