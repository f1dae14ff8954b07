using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DirectOutput;
using GMap.NET;
using LibVLCSharp.Shared;

namespace FSRadio
{
    /// <summary>
    /// One Flight Instrument Panel page (320x240) showing the radio, Spotify or a moving map,
    /// whichever Mode is; S1 steps through the enabled Modes. S2 plays or pauses the radio or
    /// Spotify, the right knob sets the volume and the left knob zooms the map. The map is drawn
    /// north up around the last position given, at the main map's zoom: the flight plan, the
    /// flown track with its plays, the other aircraft, this aircraft and, when the main map
    /// shows them, the wind and temperature indicators and a scale bar.
    /// </summary>
    public class FIPRadio
    {
        private const int PageWidth = 320, PageHeight = 240;

        private List<(string Callsign, double Lat, double Lng)> activeFlights = new List<(string, double, double)>(),
            aiTraffic = new List<(string, double, double)>(), flightShare = new List<(string, double, double)>(), vatSim = new List<(string, double, double)>();
        private List<PointLatLng> route = new List<PointLatLng>(), track = new List<PointLatLng>();
        private List<Play> plays = new List<Play>();
        private PointLatLng? position;
        private double zoom = 10;
        private Flight flight;

        internal FIPDevice Device { get; set; }
        internal int PageId { get; set; }

        public FIPRadioMode Modes { get; set; }
        public FIPRadioMode Mode { get; set; }

        /// <summary>
        /// The flight whose track and plays the map shows; null clears them.
        /// </summary>
        public Flight Flight
        {
            get => flight;
            set
            {
                flight = value;
                track = value?.FlightData?.Select(d => new PointLatLng(d.Latitude, d.Longitude)).ToList() ?? new List<PointLatLng>();
                plays = value?.PlayHistory?.ToList() ?? new List<Play>();
                UpdateGps();
            }
        }

        /// <summary>
        /// Moves on to the next enabled mode after the current one (Radio, Spotify, Gps, then
        /// Radio again). The page is not drawn.
        /// </summary>
        public void SetNextMode()
        {
            var order = new[] { FIPRadioMode.Radio, FIPRadioMode.Spotify, FIPRadioMode.Gps };
            int current = Array.IndexOf(order, Mode);
            for (int n = 1; n <= order.Length; n++)
            {
                var next = order[(current + n + order.Length) % order.Length];
                if ((Modes & next) != 0)
                {
                    Mode = next;
                    return;
                }
            }
        }

        public bool UpdateActiveFlights() => Replace(ref activeFlights, FSRadioMain.Instance.ActiveFlights?.Values
            .Where(f => f.FlightData != null && f.FlightId != FSRadioMain.Instance.FlightId).Select(f => (f.Callsign, f.FlightData.Latitude, f.FlightData.Longitude)));

        public bool UpdateAITraffic() => Replace(ref aiTraffic, Blips(FSRadioMain.Instance.AiTraffic?.Values));

        public bool UpdateFlightShare() => Replace(ref flightShare, Blips(FSRadioMain.Instance.FlightShareAircraft?.Values));

        public bool UpdateVatSim() => Replace(ref vatSim, Blips(FSRadioMain.Instance.VatSimAircraft?.Values));

        private static IEnumerable<(string, double, double)> Blips(IEnumerable<Aircraft> aircraft) => aircraft?.Select(a => (a.Callsign, a.Latitude, a.Longitude));

        /// <summary>
        /// Keeps the new positions; true when they differ and the map is showing, so the caller
        /// redraws it.
        /// </summary>
        private bool Replace(ref List<(string Callsign, double Lat, double Lng)> list, IEnumerable<(string, double, double)> now)
        {
            var fresh = now?.ToList() ?? new List<(string, double, double)>();
            if (fresh.SequenceEqual(list)) return false;
            list = fresh;
            return Mode == FIPRadioMode.Gps;
        }

        public void LoadFlightPlan(GpsRoute route)
        {
            this.route = route?.Waypoints?.Select(w => new PointLatLng(w.Latitude, w.Longitude)).ToList() ?? new List<PointLatLng>();
            UpdateGps();
        }

        public void AddPlay(Play play, bool update)
        {
            plays.Add(play);
            if (update) UpdateGps();
        }

        public void AddFlightData(FlightData data, bool update)
        {
            track.Add(new PointLatLng(data.Latitude, data.Longitude));
            if (update) UpdateGps();
        }

        public void SetZoom(double zoom)
        {
            this.zoom = zoom;
            UpdateGps();
        }

        public void UpdateWeatherOverlay() => UpdateGps();

        public void UpdateScaleOverlay() => UpdateGps();

        /// <summary>
        /// Redraws the map around the given position, or around the last one.
        /// </summary>
        public void UpdateGps(PointLatLng position)
        {
            this.position = position;
            UpdateGps();
        }

        public void UpdateGps()
        {
            if (Mode == FIPRadioMode.Gps) UpdatePage();
        }

        /// <summary>
        /// A page whose Mode is not among its Modes (a new FIP tab row saves Mode None) first
        /// moves on to an enabled one.
        /// </summary>
        public void UpdatePage()
        {
            if (Device == null) return;
            if ((Modes & Mode) == 0) SetNextMode();
            var main = FSRadioMain.Instance;
            using (var image = new Bitmap(PageWidth, PageHeight))
            using (var g = Graphics.FromImage(image))
            using (var brush = new SolidBrush(AppSettings.ButtonColor))
            using (var font = new Font("Microsoft Sans Serif", 10f))
            {
                g.Clear(Color.Black);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                if (main.Settings.Power)
                {
                    if (Mode == FIPRadioMode.Gps) DrawMap(g, font);
                    else if (Mode == FIPRadioMode.Spotify) DrawNowPlaying(g, brush, font, "SPOTIFY", main.GetSpotifyTitle(), main.GetSpotifyArtist(), main.GetSpotifyArtwork(), main.RadioStatus.spotify.playstate == SpotifyState.Playing);
                    else DrawNowPlaying(g, brush, font, "RADIO", main.RadioStatus.radio.station?.name, main.RadioStatus.radio.nowPlaying, main.GetRadioArtwork(), main.RadioStatus.radio.playstate == VLCState.Playing);
                    g.DrawString("MODE", font, brush, 2, 18);
                }
                Device.ShowImage(this, image);
            }
        }

        private void DrawNowPlaying(Graphics g, Brush brush, Font font, string header, string title, string description, Image artwork, bool playing)
        {
            var main = FSRadioMain.Instance;
            using (var titleFont = new Font(font, FontStyle.Bold))
            {
                g.DrawString(header, titleFont, brush, 130, 4);
                if (artwork != null) g.DrawImage(artwork, 50, 40, 120, 120);
                g.DrawString(title ?? string.Empty, titleFont, brush, new RectangleF(180, 40, 136, 60));
                g.DrawString(description ?? string.Empty, font, brush, new RectangleF(180, 100, 136, 60));
            }
            g.DrawString(playing ? "PAUSE" : "PLAY", font, brush, 2, 58);
            g.DrawString("VOL", font, brush, 50, 200);
            g.DrawRectangle(Pens.Gray, 90, 203, 200, 10);
            g.FillRectangle(brush, 90, 203, 2 * main.Settings.Volume, 10);
        }

        private void DrawMap(Graphics g, Font font)
        {
            var main = FSRadioMain.Instance;
            var own = new PointLatLng(main.GeoLocation.Latitude.Value, main.GeoLocation.Longitude.Value);
            var center = position ?? own;
            PointF ToPage(PointLatLng p) => new PointF((float)(X(p.Lng) - X(center.Lng)) + PageWidth / 2f, (float)(Y(p.Lat) - Y(center.Lat)) + PageHeight / 2f);

            using (var pen = new Pen(Color.White, 2))
            {
                if (route.Count > 1) g.DrawLines(pen, route.Select(ToPage).ToArray());
                pen.Color = AppSettings.ButtonColor;
                if (track.Count > 1) g.DrawLines(pen, track.Select(ToPage).ToArray());
            }
            foreach (var play in plays)
            {
                var p = ToPage(new PointLatLng(play.Latitude, play.Longitude));
                g.FillEllipse(Brushes.Magenta, p.X - 3, p.Y - 3, 6, 6);
            }
            foreach (var (list, color) in new[] { (activeFlights, AppSettings.ButtonColor), (aiTraffic, Color.Gray), (flightShare, Color.Orange), (vatSim, Color.LimeGreen) })
            {
                using (var brush = new SolidBrush(color))
                {
                    foreach (var aircraft in list)
                    {
                        var p = ToPage(new PointLatLng(aircraft.Lat, aircraft.Lng));
                        g.FillEllipse(brush, p.X - 3, p.Y - 3, 6, 6);
                        g.DrawString(aircraft.Callsign, font, brush, p.X + 4, p.Y - 6);
                    }
                }
            }

            var self = ToPage(own);
            g.TranslateTransform(self.X, self.Y);
            g.RotateTransform((float)main.HeadingTrue);
            g.FillPolygon(Brushes.Yellow, new[] { new PointF(0, -10), new PointF(7, 8), new PointF(0, 4), new PointF(-7, 8) });
            g.ResetTransform();

            // The wind and temperature panels sit in the top right corner, clear of the MODE label.
            g.TranslateTransform(PageWidth - 100, 0);
            foreach (var marker in main.FIPWeatherMarkers) marker.OnRender(g);
            g.ResetTransform();

            if (AppSettings.ScaleVisible) DrawScale(g, font, center.Lat);
            g.DrawString("-  ZOOM  +", font, Brushes.White, 2, PageHeight - 20);
        }

        /// <summary>
        /// Web Mercator pixel position at the current zoom, as on the main map.
        /// </summary>
        private double X(double lng) => (lng + 180) / 360 * 256 * Math.Pow(2, zoom);

        private double Y(double lat)
        {
            double sin = Math.Sin(lat * Math.PI / 180);
            return (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * 256 * Math.Pow(2, zoom);
        }

        /// <summary>
        /// A bar of a round number of nautical miles (1, 2 or 5 times a power of ten) near 80
        /// pixels long.
        /// </summary>
        private void DrawScale(Graphics g, Font font, double lat)
        {
            double nmPerPixel = 156543.03392 * Math.Cos(lat * Math.PI / 180) / Math.Pow(2, zoom) / 1852;
            double nm = Math.Pow(10, Math.Floor(Math.Log10(80 * nmPerPixel)));
            nm *= 80 * nmPerPixel / nm >= 5 ? 5 : 80 * nmPerPixel / nm >= 2 ? 2 : 1;
            float length = (float)(nm / nmPerPixel);
            g.DrawLine(Pens.White, PageWidth - 10 - length, PageHeight - 10, PageWidth - 10, PageHeight - 10);
            g.DrawString($"{nm:0.###} nm", font, Brushes.White, PageWidth - 10 - length, PageHeight - 28);
        }

        /// <summary>
        /// Runs the button's action on the UI thread and draws the page again.
        /// </summary>
        internal void SoftButtonPressed(SoftButtons buttons)
        {
            if (buttons == SoftButtons.None) return;
            var main = FSRadioMain.Instance;
            main.BeginInvoke(new Action(() =>
            {
                switch (buttons)
                {
                    case SoftButtons.S1:
                        SetNextMode();
                        break;
                    case SoftButtons.S2 when Mode == FIPRadioMode.Spotify:
                        main.TogglePlaySpotify();
                        break;
                    case SoftButtons.S2 when Mode == FIPRadioMode.Radio:
                        if (main.RadioStatus.radio.playstate == VLCState.Playing) main.PauseInternetPlayer();
                        else main.StartInternetPlayer();
                        break;
                    case SoftButtons.RightKnobClockwise:
                    case SoftButtons.RightKnobCounterClockwise:
                        main.SetRadioVolume(main.Settings.Volume + (buttons == SoftButtons.RightKnobClockwise ? 4 : -4));
                        break;
                    case SoftButtons.LeftKnobClockwise:
                    case SoftButtons.LeftKnobCounterClockwise:
                        main.SetZoom(zoom + (buttons == SoftButtons.LeftKnobClockwise ? 1 : -1), true);
                        break;
                }
                UpdatePage();
            }));
        }
    }
}
