/*
 * Keeps the main form's map, theme and startup state in step with user choices and simulator data.
 * UpdateMapSettings copies map and traffic choices from a GpsInfo into Settings. It reloads the
 * map once if any tile-affecting value changed, and shows or hides traffic markers at once. The
 * theme worker recolours controls and rebuilds the RADIO, SPOTIFY, HEART and DJ icons in
 * AppSettings.ButtonColor, making every control change through Invoke on the UI thread.
 * GetRadioIcon, GetSpotifyIcon and GetIcon hand out those rebuilt icons. Form1_Load runs the
 * startup sequence, and the local-position completion handler updates the plane's position,
 * notifies socket clients and asks for the position again when none arrived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using FSRadio.Properties;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

using Timer = System.Windows.Forms.Timer;
using Formatting = System.Xml.Formatting;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Compares each map choice in gps with the stored Settings value and copies it over when
        /// it differs. The map type and every OpenAIP and OpenWeather flag only mark the map for a
        /// reload. The traffic toggles act immediately by adding or removing markers.
        /// </summary>
        private void UpdateMapSettings(GpsInfo gps, bool setToCurrent = true)
        {
            // Collects whether any tile or overlay setting changed so the map reloads once at the
            // end rather than once per flag. For example, if clouds and radar both change, there
            // is still a single reload.
            bool refresh = false;

            if(Settings.MapType != gps.mapType)
            {
                Settings.MapType = gps.mapType;
                refresh = true;
            }

            if(Settings.OpenAIPAirports != gps.oaip.airports)
            {
                Settings.OpenAIPAirports = gps.oaip.airports;
                refresh = true;
            }

            if(Settings.OpenAIPAirspaces != gps.oaip.airspaces)
            {
                Settings.OpenAIPAirspaces = gps.oaip.airspaces;
                refresh = true;
            }

            if(Settings.OpenAIPHangGlidings != gps.oaip.hangGlidings)
            {
                Settings.OpenAIPHangGlidings = gps.oaip.hangGlidings;
                refresh = true;
            }

            if(Settings.OpenAIPHotspots != gps.oaip.hotspots)
            {
                Settings.OpenAIPHotspots = gps.oaip.hotspots;
                refresh = true;
            }

            if(Settings.OpenAIPNavaids != gps.oaip.navaids)
            {
                Settings.OpenAIPNavaids = gps.oaip.navaids;
                refresh = true;
            }

            if(Settings.OpenAIPObstacles != gps.oaip.obstacles)
            {
                Settings.OpenAIPObstacles = gps.oaip.obstacles;
                refresh = true;
            }

            if(Settings.OpenAIPReportingPoints != gps.oaip.reportingPoints)
            {
                Settings.OpenAIPReportingPoints = gps.oaip.reportingPoints;
                refresh = true;
            }

            if(Settings.OpenWeatherClouds != gps.owm.clouds)
            {
                Settings.OpenWeatherClouds = gps.owm.clouds;
                refresh = true;
            }

            if(Settings.OpenWeatherPressure != gps.owm.pressure)
            {
                Settings.OpenWeatherPressure = gps.owm.pressure;
                refresh = true;
            }

            if(Settings.OpenWeatherRadar != gps.owm.radar)
            {
                Settings.OpenWeatherRadar = gps.owm.radar;
                refresh = true;
            }

            if(Settings.OpenWeatherWind != gps.owm.wind)
            {
                Settings.OpenWeatherWind = gps.owm.wind;
                refresh = true;
            }

            if (Settings.OpenWeatherTemperature != gps.owm.temperature)
            {
                Settings.OpenWeatherTemperature = gps.owm.temperature;
                refresh = true;
            }

            if (Settings.OpenWeatherPrecipitation != gps.owm.precipitation)
            {
                Settings.OpenWeatherPrecipitation = gps.owm.precipitation;
                refresh = true;
            }

            // The traffic toggles never set refresh, because they only add or remove markers and
            // do not change tiles.
            if(Settings.ShowAiAircraft != gps.showAiTraffic)
            {
                Settings.ShowAiAircraft = gps.showAiTraffic;

                // Turning AI traffic off removes its markers. Turning it on draws all known AI
                // aircraft again.
                if (!Settings.ShowAiAircraft)
                {
                    this.RemoveAllAiAircraft(false);
                }
                else
                {
                    this.ShowAllAiAircraft(true);
                }
            }

            // The FlightShare and VatSim toggles are only processed for admin users. For any other
            // user the stored values stay as they were, whatever gps says.
            if(User.IsAdmin)
            {
                if (Settings.ShowFlightShareAircraft != gps.showFlightShare)
                {
                    Settings.ShowFlightShareAircraft = gps.showFlightShare;

                    // Disabling clears the fetching flag and removes the markers. Enabling loads
                    // the feed first and then shows its aircraft.
                    if (!Settings.ShowFlightShareAircraft)
                    {
                        this.IsFetchingFlightShare = false;
                        this.RemoveAllFlightShareAircraft();
                    }
                    else
                    {
                        this.LoadFlightShare();
                        this.ShowAllFlightShareAircraft();
                    }
                }

                if (Settings.ShowVatSimAircraft != gps.showVatSim)
                {
                    Settings.ShowVatSimAircraft = gps.showVatSim;

                    // Same pattern as FlightShare: off clears IsFetchingVatSim and the markers, on
                    // loads the feed and then shows it.
                    if (!Settings.ShowVatSimAircraft)
                    {
                        this.IsFetchingVatSim = false;
                        this.RemoveAllVatSimAircraft();
                    }
                    else
                    {
                        this.LoadVatSim();
                        this.ShowAllVatSimAircraft();
                    }
                }
            }

            if (refresh)
            {
                // A provider that differs from the one now built from Settings means the map type
                // changed, so the new provider is pushed to the main map, the history window and
                // the FIP display. If the provider is the same, only overlay flags changed, so the
                // overlays are rebuilt and the tiles reloaded instead.
                if (gMapControl1.MapProvider != this.GetCurrentMapProvider())
                {
                    gMapControl1.MapProvider = this.GetCurrentMapProvider();

                    if (this.historyWindow != null)
                    {
                        this.historyWindow.SetMapProvider(this.GetCurrentMapProvider());
                    }

                    // A failure while updating the FIP display is swallowed so it cannot stop the
                    // rest of the settings update.
                    try
                    {
                        this.UpdateFIP(this.GetCurrentMapProvider());
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
                else
                {
                    // Only an OverlayProvider has overlay layers to rebuild. Any other provider
                    // goes straight to the tile reload.
                    OverlayProvider provider = gMapControl1.MapProvider as OverlayProvider;

                    if (provider != null)
                    {
                        provider.RefreshOverlays();
                    }

                    try
                    {
                        // ReloadMap requests the tiles again so the rebuilt overlays become
                        // visible. Errors are ignored so the history window and FIP still get
                        // refreshed.
                        gMapControl1.ReloadMap();
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    if (this.historyWindow != null)
                    {
                        this.historyWindow.RefreshOverlays();
                    }

                    try
                    {
                        this.RefreshFIPMap();
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }

            // By default the method ends with SetCurrentMapSettings. Callers pass false to update
            // Settings without that step.
            if (setToCurrent)
            {
                this.SetCurrentMapSettings();
            }
        }

        /// <summary>
        /// Returns the map type for the first checked button, in the order of the checks below. If
        /// no button is checked it falls back to OpenStreetMap, the same result as btnOSM.
        /// </summary>
        private MapType GetSelectedMapType()
        {
            if (btnOSM.Checked)
            {
                return MapType.OpenStreetMap;
            }
            else if (btnOTM.Checked)
            {
                return MapType.OpenTopoMap;
            }
            else if (btnStamenTerrain.Checked)
            {
                return MapType.StamenTerrain;
            }
            else if (btnStamenToner.Checked)
            {
                return MapType.StamenToner;
            }
            else if (btnStamenTonerLite.Checked)
            {
                return MapType.StamenTonerLite;
            }
            else if (btnStamenWatercolor.Checked)
            {
                return MapType.StamenWatercolor;
            }
            else if (btnStamenOutdoors.Checked)
            {
                return MapType.StamenOutdoors;
            }
            else if (btnESRIDeLorme.Checked)
            {
                return MapType.EsriDeLorme;
            }
            else if (btnESRIImagery.Checked)
            {
                return MapType.EsriImagery;
            }
            else if (btnESRINatgeo.Checked)
            {
                return MapType.EsriNatGeo;
            }
            else if (btnESRIStreet.Checked)
            {
                return MapType.EsriStreet;
            }
            else if (btnESRITerrain.Checked)
            {
                return MapType.EsriTerrain;
            }
            else if (btnESRITopo.Checked)
            {
                return MapType.EsriTopo;
            }
            else if (btnUSGSImagery.Checked)
            {
                return MapType.UsgsImagery;
            }
            else if (btnUSGSTopo.Checked)
            {
                return MapType.UsgsTopo;
            }

            return MapType.OpenStreetMap;
        }

        /// <summary>
        /// Runs on the worker thread started by SetButtonColors, and e.Argument carries the init
        /// flag. The FIP LED and RadioStatus.color are set off the UI thread, and every control
        /// change is marshalled through Invoke. Any exception is swallowed, so a failure part way
        /// leaves the theme partly applied.
        /// </summary>
        void updateThemeBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool init = (bool)e.Argument;

                this.FIPEngine?.SetLedColor(AppSettings.ButtonColor, 100u);
                // ColorTranslator.ToHtml gives a hex string for unnamed colours, e.g.
                // RGB(255,128,0) becomes "#FF8000". Known colours come back by name instead.
                this.RadioStatus.color = ColorTranslator.ToHtml(AppSettings.ButtonColor);

                // Invoke blocks this worker until the UI thread has run the whole delegate, so the
                // steps after it see the recoloured controls.
                this.Invoke((MethodInvoker)(() =>
                {
                    // The current-device picture is drawn at 50 px and each device list entry at
                    // 32 px, both on the radio list's background colour.
                    this.SetCurrentDevice(lblCurrentDevice.Text, GetDeviceImage(RadioStatus.spotify.devicetype, lstRadio.BackColor, AppSettings.ButtonColor, 50));

                    foreach (DeviceItem item in lstDevices.Controls)
                    {
                        item.DeviceImage = GetDeviceImage(item.DeviceType, lstRadio.BackColor, AppSettings.ButtonColor, 32);
                    }

                    btnScaleDown.Image = (Bitmap)ImageHelper.ChangeToColor(FSRadio.Properties.Resources.minus, AppSettings.ButtonColor);
                    btnScaleUp.Image = (Bitmap)ImageHelper.ChangeToColor(FSRadio.Properties.Resources.plus, AppSettings.ButtonColor);
                    btnScaleReset.Image = (Bitmap)ImageHelper.ChangeToColor(FSRadio.Properties.Resources.reset, AppSettings.ButtonColor);

                    lstActiveFlights.ForeColor = AppSettings.ButtonColor;

                    pnlWeather.ForeColor = AppSettings.ButtonColor;
                    pnlRadio.ForeColor = AppSettings.ButtonColor;
                    pnlSpotify.ForeColor = AppSettings.ButtonColor;
                    pnlGps.ForeColor = AppSettings.ButtonColor;
                    pnlSettings.ForeColor = AppSettings.ButtonColor;
                    tabJoystick.ForeColor = AppSettings.ButtonColor;
                    tabMSFS.ForeColor = AppSettings.ButtonColor;
                    tabOther.ForeColor = AppSettings.ButtonColor;
                    tabRadio.ForeColor = AppSettings.ButtonColor;
                    tabSpotify.ForeColor = AppSettings.ButtonColor;
                    scrollPosition.ForeColor = AppSettings.ButtonColor;
                    lstDevices.ForeColor = AppSettings.ButtonColor;
                    pnlSearchItems.ForeColor = AppSettings.ButtonColor;
                    pnlDevices.ForeColor = AppSettings.ButtonColor;
                    pnlSearchGps.ForeColor = AppSettings.ButtonColor;
                    pnlQueue.ForeColor = AppSettings.ButtonColor;
                    pnlSearch.ForeColor = AppSettings.ButtonColor;
                    pnlQueueItems.ForeColor = AppSettings.ButtonColor;
                    pnlUpdate.ForeColor = AppSettings.ButtonColor;
                    pnlAbout.ForeColor = AppSettings.ButtonColor;
                    pnlReadMe.ForeColor = AppSettings.ButtonColor;
                    pnlDownloading.ForeColor = AppSettings.ButtonColor;
                    pnlLicense.ForeColor = AppSettings.ButtonColor;

                    menuStrip1.ForeColor = AppSettings.ButtonColor;
                    // The menu strip background is a fixed dark grey. Only its text follows the
                    // accent colour.
                    menuStrip1.BackColor = Color.FromArgb(255, 50, 50, 50);

                    this.ForeColor = AppSettings.ButtonColor;

                    pnlFooter.ForeColor = AppSettings.ButtonColor;
                    lstFavorites.ForeColor = AppSettings.ButtonColor;
                    lstRadio.ForeColor = AppSettings.ButtonColor;
                    lstPlaylists.ForeColor = AppSettings.ButtonColor;

                    btnSettings.Image = (Bitmap)ImageHelper.ChangeToColor(FSRadio.Properties.Resources.settings1, AppSettings.ButtonColor);
                    btnSearchGps2.Image = (Bitmap)ImageHelper.ChangeToColor(FSRadio.Properties.Resources.search, AppSettings.ButtonColor);
                    progressBarDownload.ForeColor = AppSettings.ButtonColor;
                    progressBarLoading.ForeColor = AppSettings.ButtonColor;
                    progressBarLoadPlaylists.ForeColor = AppSettings.ButtonColor;

                    // These lists start empty, so on the first (init) run no list items are
                    // re-keyed afterwards.
                    List<ListViewItem> djs = new List<ListViewItem>();
                    List<ListViewItem> radios = new List<ListViewItem>();
                    List<ListViewItem> spotify = new List<ListViewItem>();
                    List<ListViewItem> heart = new List<ListViewItem>();
                    List<ListViewItem> favorites = new List<ListViewItem>();

                    // On later runs, items that show one of the themed keys are captured before
                    // their images are removed. They are given their key again once the
                    // replacements exist, so the list views point at the new bitmaps.
                    if (!init)
                    {
                        radios = lstRadio.Items.Cast<ListViewItem>().Where(i => i.ImageKey == RADIO).ToList();
                        spotify = lstPlaylists.Items.Cast<ListViewItem>().Where(i => i.ImageKey == SPOTIFY).ToList();
                        heart = lstPlaylists.Items.Cast<ListViewItem>().Where(i => i.ImageKey == HEART).ToList();
                        favorites = lstFavorites.Items.Cast<ListViewItem>().Where(i => i.ImageKey == RADIO).ToList();
                        djs = lstPlaylists.Items.Cast<ListViewItem>().Where(i => i.ImageKey == DJ).ToList();

                        // The old images are removed first so that only the newly rendered bitmap
                        // remains under each key.
                        imageListRadio.Images.RemoveByKey(RADIO);
                        imageListRadioSm.Images.RemoveByKey(RADIO);
                        imageListRadioBig.Images.RemoveByKey(RADIO);

                        imageListSpotify.Images.RemoveByKey(SPOTIFY);
                        imageListSpotifySm.Images.RemoveByKey(SPOTIFY);
                        imageListSpotifyBig.Images.RemoveByKey(SPOTIFY);

                        imageListSpotify.Images.RemoveByKey(HEART);
                        imageListSpotifySm.Images.RemoveByKey(HEART);
                        imageListSpotifyBig.Images.RemoveByKey(HEART);

                        imageListSpotify.Images.RemoveByKey(DJ);
                        imageListSpotifySm.Images.RemoveByKey(DJ);
                        imageListSpotifyBig.Images.RemoveByKey(DJ);
                    }

                    // Each icon is rendered from its SVG at 32, 16 and 128 px, with the accent
                    // colour as foreground and the owning list's back colour as background. The
                    // big 128 px lists are what GetRadioIcon, GetSpotifyIcon and GetIcon read.
                    imageListRadio.Images.Add(RADIO, (Bitmap)ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 32, false));
                    imageListRadioSm.Images.Add(RADIO, (Bitmap)ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 16, false));
                    imageListRadioBig.Images.Add(RADIO, (Bitmap)ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 128, false));

                    // SPOTIFY, HEART and DJ are added to the Spotify lists in that order. GetIcon
                    // depends on this order for its positions 0, 1 and 2.
                    imageListSpotify.Images.Add(SPOTIFY, (Bitmap)ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 32, false));
                    imageListSpotifySm.Images.Add(SPOTIFY, (Bitmap)ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 16, false));
                    imageListSpotifyBig.Images.Add(SPOTIFY, (Bitmap)ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 128, false));

                    imageListSpotify.Images.Add(HEART, (Bitmap)ImageHelper.SvgToPng(HEART, AppSettings.ButtonColor, lstPlaylists.BackColor, 32, false));
                    imageListSpotifySm.Images.Add(HEART, (Bitmap)ImageHelper.SvgToPng(HEART, AppSettings.ButtonColor, lstPlaylists.BackColor, 16, false));
                    imageListSpotifyBig.Images.Add(HEART, (Bitmap)ImageHelper.SvgToPng(HEART, AppSettings.ButtonColor, lstPlaylists.BackColor, 128, false));

                    imageListSpotify.Images.Add(DJ, (Bitmap)ImageHelper.SvgToPng(DJ, AppSettings.ButtonColor, lstPlaylists.BackColor, 32, false));
                    imageListSpotifySm.Images.Add(DJ, (Bitmap)ImageHelper.SvgToPng(DJ, AppSettings.ButtonColor, lstPlaylists.BackColor, 16, false));
                    imageListSpotifyBig.Images.Add(DJ, (Bitmap)ImageHelper.SvgToPng(DJ, AppSettings.ButtonColor, lstPlaylists.BackColor, 128, false));

                    // Re-assigning the same key makes captured items resolve against the image
                    // just added. On init these loops do nothing.
                    foreach (ListViewItem item in radios)
                    {
                        item.ImageKey = RADIO;
                    }

                    foreach (ListViewItem item in favorites)
                    {
                        item.ImageKey = RADIO;
                    }

                    foreach (ListViewItem item in spotify)
                    {
                        item.ImageKey = SPOTIFY;
                    }

                    foreach (ListViewItem item in heart)
                    {
                        item.ImageKey = HEART;
                    }

                    foreach (ListViewItem item in djs)
                    {
                        item.ImageKey = DJ;
                    }

                    btnPlay.LedColor = AppSettings.ButtonColor;
                    btnPrev.LedColor = AppSettings.ButtonColor;
                    btnNext.LedColor = AppSettings.ButtonColor;
                    btnPowerSpotify.LedColor = AppSettings.ButtonColor;
                    btnPowerRadio.LedColor = AppSettings.ButtonColor;
                    btnPowerGps.LedColor = AppSettings.ButtonColor;
                    btnShuffle.LedColor = AppSettings.ButtonColor;
                    btnRepeat.LedColor = AppSettings.ButtonColor;
                    btnLike.LedColor = AppSettings.ButtonColor;
                    btnPlayRadio.LedColor = AppSettings.ButtonColor;
                    btnFavorite.LedColor = AppSettings.ButtonColor;
                    btnRadioVolume.LedColor = AppSettings.ButtonColor;
                    btnSpotifyVolume.LedColor = AppSettings.ButtonColor;
                    btnGpsVolume.LedColor = AppSettings.ButtonColor;
                    btnFavorites.LedColor = AppSettings.ButtonColor;
                    btnRange.LedColor = AppSettings.ButtonColor;
                    btnTune.LedColor = AppSettings.ButtonColor;
                    btnRadioSelect.LedColor = AppSettings.ButtonColor;
                    btnSpotifySelect.LedColor = AppSettings.ButtonColor;
                    btnGpsSelect.LedColor = AppSettings.ButtonColor;
                    btnSearchGps.LedColor = AppSettings.ButtonColor;
                    btnWeather.LedColor = AppSettings.ButtonColor;
                    btnFollowFlight.LedColor = AppSettings.ButtonColor;
                    btnWaypointTool.LedColor = AppSettings.ButtonColor;
                    btnEraserTool.LedColor = AppSettings.ButtonColor;
                    btnDeleteAllWaypoints.LedColor = AppSettings.ButtonColor;
                    btnDeleteTrack.LedColor = AppSettings.ButtonColor;
                    btnDevices.LedColor = AppSettings.ButtonColor;
                    btnSearch.LedColor = AppSettings.ButtonColor;
                    btnQueue.LedColor = AppSettings.ButtonColor;

                    pnlMetaRadio.ForeColor = AppSettings.ButtonColor;
                    pnlMetaSpotify.ForeColor = AppSettings.ButtonColor;
                    pnlMetaGps.ForeColor = AppSettings.ButtonColor;

                    btnSpotifyLink.LinkColor = AppSettings.ButtonColor;
                    btnSpotifyLink2.LinkColor = AppSettings.ButtonColor;
                    btnSpotifyLink3.LinkColor = AppSettings.ButtonColor;
                    btnSpotifyLink4.LinkColor = AppSettings.ButtonColor;
                    btnRadioLink.LinkColor = AppSettings.ButtonColor;
                    btnRadioLink2.LinkColor = AppSettings.ButtonColor;
                    btnGpsLink.LinkColor = AppSettings.ButtonColor;
                    btnGpsLink2.LinkColor = AppSettings.ButtonColor;
                    btnGpsLink3.LinkColor = AppSettings.ButtonColor;

                    btnRefreshPlaylists.ForeColor = AppSettings.ButtonColor;
                    btnRefreshStationList.ForeColor = AppSettings.ButtonColor;

                    lblCurrentDevice.ForeColor = AppSettings.ButtonColor;
                    lblStationsInRange.ForeColor = AppSettings.ButtonColor;
                    lblPlaylistsAndAlbums.ForeColor = AppSettings.ButtonColor;
                    lblFavorites.ForeColor = AppSettings.ButtonColor;
                    lblDevices.ForeColor = AppSettings.ButtonColor;
                    lblQueue.ForeColor = AppSettings.ButtonColor;
                    lblSearch.ForeColor = AppSettings.ButtonColor;
                    lblCreateKeys.LinkColor = AppSettings.ButtonColor;
                    btnCloseAbout.ForeColor = AppSettings.ButtonColor;
                    btnCancelDownload.ForeColor = AppSettings.ButtonColor;
                    btnCancelEdit.ForeColor = AppSettings.ButtonColor;
                    btnCancelSettings.ForeColor = AppSettings.ButtonColor;
                    btnCloseAbout.ForeColor = AppSettings.ButtonColor;
                    btnCloseLicense.ForeColor = AppSettings.ButtonColor;
                    btnCloseReadMe.ForeColor = AppSettings.ButtonColor;
                    btnCloseUpdate.ForeColor = AppSettings.ButtonColor;
                    btnNo.ForeColor = AppSettings.ButtonColor;
                    btnSaveSettings.ForeColor = AppSettings.ButtonColor;
                    btnSaveStation.ForeColor = AppSettings.ButtonColor;
                    btnYes.ForeColor = AppSettings.ButtonColor;
                    lnkTelvatix.LinkColor = AppSettings.ButtonColor;
                    linkFSUIPC.LinkColor = AppSettings.ButtonColor;
                    linkFSUIPC72.LinkColor = AppSettings.ButtonColor;
                    linkFlightShare.LinkColor = AppSettings.ButtonColor;
                    linkFlightShare2.LinkColor = AppSettings.ButtonColor;
                    linkVatSim.LinkColor = AppSettings.ButtonColor;
                    linkFIP.LinkColor = AppSettings.ButtonColor;
                    linkFSKneedboard.LinkColor = AppSettings.ButtonColor;
                    linkFSDesktop.LinkColor = AppSettings.ButtonColor;
                    linkvPilot.LinkColor = AppSettings.ButtonColor;
                    linkLilNavMap.LinkColor = AppSettings.ButtonColor;
                    linkAirlandFS.LinkColor = AppSettings.ButtonColor;
                    linkFsPanelServer.LinkColor = AppSettings.ButtonColor;
                    linkPeixsoft.LinkColor = AppSettings.ButtonColor;
                    linkHypePerformanceGroup.LinkColor = AppSettings.ButtonColor;
                    linkMiltech.LinkColor = AppSettings.ButtonColor;
                    linkEFBConnect.LinkColor = AppSettings.ButtonColor;
                    linkOpenAIP.LinkColor = AppSettings.ButtonColor;
                    linkOpenWeather.LinkColor = AppSettings.ButtonColor;
                    linkAviationWeather.LinkColor = AppSettings.ButtonColor;
                }));

                // The icon and button updates are sent to socket clients only when the theme
                // changes after startup. They run on the worker thread, after the Invoke block has
                // finished.
                if (!init)
                {
                    SendRadioIcons();
                    SendRadioButtons();
                }

                // The marker colour is set outside Invoke. The map is only invalidated below when
                // a flight is active.
                airplaneMarker.Color = AppSettings.ButtonColor;

                // With an active flight (FlightId above zero), that flight's list entry and route
                // line need repainting in the new colour.
                if (this.FlightId > 0)
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        // Finds this app's own flight by type and by Id compared as a string. For
                        // example, FlightId 42 matches an entry whose Id is "42".
                        ActiveFlightsListBoxItem flight = lstActiveFlights.Items.FirstOrDefault(a => a.AircraftType == AircraftType.FSRadioAircraft && a.Id == FlightId.ToString());

                        if (flight != null)
                        {
                            lstActiveFlights.Invalidate(flight);
                        }

                        // The route gets a new 2 px pen in the accent colour, and the map
                        // invalidation repaints it.
                        aircraftRoute.Stroke = new Pen(AppSettings.ButtonColor, 2);

                        gMapControl1.Invalidate();
                    }));
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// BackgroundWorker.RunWorkerAsync throws while the worker is busy, so the call is skipped
        /// instead. A request made during a running update is dropped, not queued.
        /// </summary>
        private void SetButtonColors(bool init)
        {
            if (!this.updateThemeBackgroundWorker.IsBusy)
            {
                this.updateThemeBackgroundWorker.RunWorkerAsync(init);
            }
        }

        /// <summary>
        /// Returns the first 128 px radio image, which after theming is the RADIO icon. If the list
        /// is empty, the index error is caught and null is returned.
        /// </summary>
        public Image GetRadioIcon()
        {
            try
            {
                return imageListRadioBig.Images[0];
            }
            catch (Exception)
            {
                // ignore
            }

            return null;
        }

        /// <summary>
        /// Same as GetRadioIcon for the big Spotify list, whose first entry after theming is the
        /// SPOTIFY icon.
        /// </summary>
        public Image GetSpotifyIcon()
        {
            try
            {
                return imageListSpotifyBig.Images[0];
            }
            catch (Exception)
            {
                // ignore
            }

            return null;
        }

        /// <summary>
        /// Matches the lower-cased name against the icon keys and returns the 128 px image by
        /// position, relying on the add order SPOTIFY, HEART, DJ. An unmatched name gives null.
        /// Unlike the two methods above, an index error here is not caught.
        /// </summary>
        public Image GetIcon(string name)
        {
            if (name.ToLower() == RADIO)
            {
                return imageListRadioBig.Images[0];
            }
            else if (name.ToLower() == SPOTIFY)
            {
                return imageListSpotifyBig.Images[0];
            }
            else if (name.ToLower() == HEART)
            {
                return imageListSpotifyBig.Images[1];
            }
            else if (name.ToLower() == DJ)
            {
                return imageListSpotifyBig.Images[2];
            }

            return null;
        }

        /// <summary>
        /// If a button binding was being captured (listenButton set), the binding panel is pushed
        /// back and the capture cleared before the settings panel is hidden.
        /// </summary>
        private void btnCancelSettings_Click(object sender, EventArgs e)
        {
            if (this.listenButton != null)
            {
                this.panelBinding.SendToBack();
                this.listenButton = null;
            }

            pnlSettings.Visible = false;
            pnlSettings.SendToBack();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowWindow();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Brings the form back from a minimized or taskbar-hidden state. It restores normal size,
        /// puts it in the taskbar, shows it, raises it and gives it focus and activation.
        /// </summary>
        private void ShowWindow()
        {
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
            this.Show();
            this.BringToFront();
            this.Focus();
            this.Activate();
        }

        /// <summary>
        /// Nothing else starts unless the media player initialises. After that, settings load
        /// before authentication, the local server, the socket server and flight loading. The
        /// FlightShare and VatSim feeds load only for admins, and the message worker starts last.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (this.InitializeMediaPlayer())
            {
                this.LoadSettings();
                this.ConfigureSpotifyAuthentication();
                this.StartServer();
                this.CreateSocketServer();
                this.LoadFlights();

                if (this.User.IsAdmin)
                {
                    this.LoadFlightShare();
                    this.LoadVatSim();
                }

                getNewMessagesBackgroundWorker.RunWorkerAsync();
            }
        }
        
        /// <summary>
        /// Handles the end of a local-position request, doing all its work on the UI thread through
        /// Invoke. A result with a location updates state only if the location moved. A result
        /// without one requests the position again, passing its IsConnecting flag. A cancelled,
        /// null or non-LocalPosition result also requests again, with true for both arguments.
        /// </summary>
        private void LocalPositionBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // This will show the location from MSFS that the pilot is at on start
                this.Invoke((MethodInvoker)(() =>
                {
                    // The exact type test means a subclass of LocalPosition would also take the
                    // retry branch.
                    if (!e.Cancelled && e.Result != null && e.Result.GetType() == typeof(LocalPosition))
                    {
                        LocalPosition lp = (LocalPosition)e.Result;

                        if (lp.Location != null)
                        {
                            // Don't update if the position hasn't changed
                            if (!this.GeoLocation.Equals(new LatLong(lp.Location.latitude, lp.Location.longitude)))
                            {
                                // This is the actual location of the plane, and cannot be updated by any external software
                                this.PhysicalGeoLocation.Latitude.Value = lp.Location.latitude;
                                // The physical position and altitude are always replaced when the
                                // location changed, whatever the flight state.
                                this.PhysicalGeoLocation.Longitude.Value = lp.Location.longitude;
                                this.PhysicalAltitude = lp.Location.elevation;

                                // Only set the current geo location if a flight is not in progress,
                                // or the plane crashed
                                if (FlightId == 0)
                                {
                                    // The override position follows the simulator only when no
                                    // flight is active and the sim is not running or has crashed.
                                    // For example, with FlightId 0, IsRunning true and Crashed
                                    // false, only the physical position changes.
                                    if (!this.IsRunning || this.Crashed)
                                    {
                                        // this is the overide position, in case the pilot set it to a default location
                                        this.GeoLocation.Latitude.Value = lp.Location.latitude;
                                        this.GeoLocation.Longitude.Value = lp.Location.longitude;

                                        // Altitude and the map centre move together with the
                                        // override position.
                                        this.Altitude = lp.Location.elevation;

                                        this.SetMapPosition(new PointLatLng(lp.Location.latitude, lp.Location.longitude), true);
                                    }
                                }

                                // OldGeoLocation copies the override position, not the physical
                                // one. While a flight is active it therefore keeps the unchanged
                                // override value.
                                this.OldGeoLocation.Latitude.Value = this.GeoLocation.Latitude.Value;
                                this.OldGeoLocation.Longitude.Value = this.GeoLocation.Longitude.Value;

                                // Both socket messages carry the physical position, so clients
                                // centre on the plane even when the override position was left
                                // alone.
                                SendSocketData(EventType.GeoLocationPosition, new LatLng
                                {
                                    Latitude = PhysicalGeoLocation.Latitude.Value,
                                    Longitude = PhysicalGeoLocation.Longitude.Value
                                }, true);

                                SendSocketData(EventType.SetMapCenter, new LatLng
                                {
                                    Latitude = PhysicalGeoLocation.Latitude.Value,
                                    Longitude = PhysicalGeoLocation.Longitude.Value
                                }, true);

                                this.ShowLocation();

                                // This should show the nearest stations to the current physical position
                                this.FilterStations(false);

                                // FIP errors are swallowed so they cannot block SetFlightSimStatus
                                // below.
                                try
                                {
                                    this.UpdateFIP(new PointLatLng(lp.Location.latitude, lp.Location.longitude));
                                }
                                catch (Exception)
                                {
                                    // ignore
                                }
                            }

                            // Runs for every result that had a location, even when the position
                            // did not change.
                            SetFlightSimStatus();
                        }
                        else
                        {
                            this.GetLocalPosition(lp.IsConnecting, true);
                        }
                    }
                    else
                    {
                        this.GetLocalPosition(true, true);
                    }
                }));
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
