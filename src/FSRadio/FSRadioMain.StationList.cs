/*
 * Keeps the form's station lists, favorites, local web server, Spotify sign-in state and map
 * toolbar in step with background work. Most helpers check InvokeRequired and call themselves
 * again on the UI thread through Invoke, swallowing any exception from that call and returning 0,
 * null or nothing. FilterStations hands filtering to a background worker, and if that worker is
 * busy it stores the request on a timer instead. AddStationToListView builds the rows that
 * UpdateDistances and LoadFavorites later refresh or prune by nautical-mile distance from
 * GeoLocation. The last three methods bring up the loopback web API, rebuild Spotify authorization
 * and status labels, and copy saved map options into the toolbar.
 */
using FSRadio.Properties;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using GMap.NET.ObjectModel;
using System.Threading;
using Microsoft.VisualBasic;
using System.Net.Http;
using static FSRadio.Tools;
using LibVLCSharp.Shared;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Returns the row count of lstPlaylists, returning 0 when the call back onto the UI thread
        /// throws.
        /// </summary>
        private int GetSpotifyItemCount()
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    // Invoke blocks until the UI thread has run the delegate, and its object
                    // result is unboxed back to int.
                    return (int)Invoke(new IntPropertyGetDelegate(GetSpotifyItemCount));
                }
                catch (Exception)
                {
                    // ignored
                }
                return 0;
            }
            return lstPlaylists.Items.Count;
        }

        /// <summary>
        /// Scrolls lstRadio so the row at index is on screen, moving to the UI thread first when
        /// needed.
        /// </summary>
        private void EnsureRadioItemVisible(int index)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    Invoke(new IntPropertySetDelegate(EnsureRadioItemVisible), index);
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            lstRadio.EnsureVisible(index);
        }

        private void ClearRadioItems()
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ClearRadioItems));
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            lstRadio.Items.Clear();
        }

        private void SortRadioItems()
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(SortRadioItems));
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            // ListView.Sort orders the rows by the list's ListViewItemSorter or Sorting setting.
            lstRadio.Sort();
        }

        /// <summary>
        /// Rewrites the distance column of an existing row, passing all three arguments through
        /// Invoke when called off the UI thread.
        /// </summary>
        private void SetRadioItemText(ListViewItem item, string text, double distance)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new SetItemTextDelegate(SetRadioItemText), item, text, distance);
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            // Text holds the formatted label while Tag keeps the raw double next to it.
            item.SubItems[1].Text = text;
            item.SubItems[1].Tag = distance;
        }

        /// <summary>
        /// Starts an asynchronous filtering pass over the stations, with refresh passed through as
        /// the worker's argument.
        /// </summary>
        public void FilterStations(bool refresh)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(FilterStations), refresh);
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            // A pass is already running, so this request is put off rather than started:
            // IsFiltering is cleared, the refresh flag is stored in filterStationsTimer.Tag, and
            // the timer is switched on.
            if (filterStationsBackgroundWorker.IsBusy)
            {
                IsFiltering = false;
                filterStationsTimer.Tag = refresh;
                filterStationsTimer.Enabled = true;
                return;
            }
            // Tuning is disabled and the list hidden while filtering; the progress bar is shown
            // only when Settings.Power is on.
            btnTune.Enabled = false;
            progressBarLoading.Value = 0;
            progressBarLoading.Visible = Settings.Power;
            progressBarLoading.BringToFront();
            lstRadio.Visible = false;
            // DoEvents lets the hidden list and progress bar repaint before BeginUpdate suspends
            // drawing of lstRadio. After RunWorkerAsync returns, the list stays hidden and inside
            // BeginUpdate; only the failure path below undoes that here.
            Application.DoEvents();
            lstRadio.BeginUpdate();
            try
            {
                filterStationsBackgroundWorker.RunWorkerAsync(refresh);
            }
            catch (Exception)
            {
                // RunWorkerAsync throws if the worker cannot start. In that case the station
                // metadata is shown again, the progress bar is hidden and list drawing resumes.
                SetMetaRadio(RadioStatus.radio.station);
                progressBarLoading.Visible = false;
                progressBarLoading.SendToBack();
                lstRadio.EndUpdate();
            }
        }

        /// <summary>
        /// Builds a RadioListViewItem for station, adds it to view and returns it. It returns null
        /// if the call onto the UI thread or the building throws; a null name, country, state,
        /// city, language or tags field makes ToUpper throw, so that station gets no row.
        /// </summary>
        private RadioListViewItem AddStationToListView(ListView view, RadioStation station, double distance)
        {
            if (view.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)Invoke(new AddStationToListViewDelegate(AddStationToListView), view, station, distance);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            try
            {
                // The name is shown in upper case as both the row text and its tooltip.
                var item = new RadioListViewItem
                {
                    RadioStation = station,
                    Text = station.name.ToUpper(),
                    ToolTipText = station.name.ToUpper()
                };
                // Columns in order are distance, country, state, city, language and tags. The N1
                // format gives one decimal, so 12.345 becomes "12.3 NM", using the current
                // culture's decimal separator.
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[1].Text = $"{distance:N1} NM";
                item.SubItems[1].Tag = distance;
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[2].Text = station.country.ToUpper();
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[3].Text = station.state.ToUpper();
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[4].Text = station.city.ToUpper();
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[5].Text = station.language.ToUpper();
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
                item.SubItems[6].Text = station.tags.ToUpper();
                // The generic RADIO image is the default until a logo is used.
                item.ImageKey = RADIO;
                // Logos are cached in imageListRadio under stationuuid. A cached logo is used at
                // once. Otherwise each new row starts its own worker, which is recorded in
                // faviconBackgroundWorkers and given the item as its argument, so two rows for the
                // same uncached station start two workers.
                if (!string.IsNullOrEmpty(station.favicon))
                {
                    if (!imageListRadio.Images.ContainsKey(station.stationuuid))
                    {
                        var faviconBackgroundWorker = new AbortableBackgroundWorker();

                        faviconBackgroundWorker.DoWork += backgroundWorkerLogo_DoWork;
                        faviconBackgroundWorker.RunWorkerCompleted += backgroundWorkerLogo_RunWorkerCompleted;

                        faviconBackgroundWorkers.Add(faviconBackgroundWorker);
                        faviconBackgroundWorker.RunWorkerAsync(item);
                    }
                    else
                    {
                        item.ImageKey = station.stationuuid;
                    }
                }
                // Items.Add returns the ListViewItem it added, and the cast gives back the
                // RadioListViewItem built above.
                return (RadioListViewItem)view.Items.Add(item);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as AddStationToListView but always targets lstRadio, moving to the UI thread before
        /// delegating.
        /// </summary>
        private RadioListViewItem AddStationToRadioListView(RadioStation station, double distance)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)Invoke(new AddStationToRadioListViewDelegate(AddStationToRadioListView), station, distance);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return AddStationToListView(lstRadio, station, distance);
        }

        /// <summary>
        /// Recomputes every lstRadio row's distance from the current position and removes rows that
        /// are now out of reach. GeoLocation latitude and longitude must have values, because
        /// .Value throws on an empty nullable.
        /// </summary>
        public void UpdateDistances()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(UpdateDistances));
                }
                catch (Exception)
                {
                    // ignored
                }
                return;
            }
            lstRadio.BeginUpdate();
            // Out-of-reach rows are collected first and removed after the loop, because removing
            // from Items while the foreach enumerates it would break the enumeration.
            var items = new List<RadioListViewItem>();
            foreach (RadioListViewItem item in lstRadio.Items)
            {
                var distance = DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, item.RadioStation.geo_lat, item.RadioStation.geo_long, DistanceUnit.NauticalMiles);
                item.SubItems[1].Text = $"{distance:N1} NM";
                item.SubItems[1].Tag = distance;
                // A row is removed when it is beyond GetRange(), or, with
                // EnableRadioDistanceFailureEffect on, beyond LineofSight for the station
                // elevation and current Altitude. With a 100 NM range, a station at 120 NM is
                // removed. A station at 80 NM with a line of sight of 60 is removed only when the
                // effect is enabled.
                if (distance > GetRange() || (Settings.EnableRadioDistanceFailureEffect && distance > LineofSight(item.RadioStation.elevation, Altitude)))
                {
                    items.Add(item);
                }
                // DoEvents on each row keeps the window responsive on long lists, but other UI
                // events can run in the middle of the loop.
                Application.DoEvents();
            }
            foreach (var item in items)
            {
                lstRadio.Items.Remove(item);
                Application.DoEvents();
            }
            lstRadio.Sort();
            lstRadio.EndUpdate();
        }

        /// <summary>
        /// Rebuilds lstFavorites from RestController.GetFavorites. Each favorite either gets a new
        /// row or has its distance refreshed. A null result leaves the list empty, yet it is still
        /// sorted and drawing is resumed.
        /// </summary>
        private void LoadFavorites()
        {
            lstFavorites.BeginUpdate();
            lstFavorites.Items.Clear();
            var favorites = RestController.GetFavorites();
            if (favorites != null)
            {
                foreach (var station in favorites)
                {
                    var distance = DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, station.geo_lat, station.geo_long, DistanceUnit.NauticalMiles);
                    // The list was just cleared, so a row found here can only be one this loop
                    // added earlier.
                    RadioListViewItem item = GetRadioListViewItem(lstFavorites, station);
                    if (item == null)
                    {
                        AddStationToListView(lstFavorites, station, distance);
                    }
                    else
                    {
                        item.SubItems[1].Text = $"{distance:N1} NM";
                        item.SubItems[1].Tag = distance;
                    }
                }
            }
            lstFavorites.Sort();
            lstFavorites.EndUpdate();
        }

        /// <summary>
        /// Hosts the web API and embedded resource files on the loopback address at ServerPort.
        /// serverSource lets RunAsync be cancelled later.
        /// </summary>
        private void StartServer()
        {
            try
            {
                serverSource = new CancellationTokenSource();

                webServer = WebServer.Create($"http://127.0.0.1:{ServerPort}");
                webServer.RegisterModule(new WebApiModule());
                webServer.Module<WebApiModule>().RegisterController<WebController>();
                webServer.RegisterModule(new ResourceFilesModule(Assembly.GetExecutingAssembly(), Tools.GetEmbededResourcePath, null));
                // RunAsync is not awaited, so only exceptions thrown before it returns reach the
                // catch below.
                webServer.RunAsync(serverSource.Token);
            }
            catch (Exception)
            {
                // Any startup failure is reported as the port being in use, and the window is
                // shown so the red status is seen.
                lblStatus.Text = $"Port {ServerPort} already in use!";
                lblStatus.ForeColor = Color.Red;
                ShowWindow();
            }
        }

        /// <summary>
        /// Rebuilds Spotify authorization from the current settings, then refreshes visibility,
        /// status text, token countdown and buttons, and broadcasts the status.
        /// </summary>
        private void ConfigureSpotifyAuthentication()
        {
            lblSpotifyNotConfigured.Visible = !IsConfigured;
            lstPlaylists.Visible = Settings.Power && btnPowerSpotify.Enabled && !IsFetchingPlaylists && IsConfigured;
            RadioStatus.spotify.configured = IsConfigured;
            lblSpotifyNotConfigured.Visible = !IsConfigured;
            if (IsConfigured)
            {
                // Any previous authorizer is stopped and dropped before a new one is made, so only
                // one stays subscribed to AuthReceived.
                if (authorizationCodeAuth != null)
                {
                    authorizationCodeAuth.Stop(0);
                    authorizationCodeAuth = null;
                }
                // The redirect and server URIs both use loopback port 51000, and the scopes cover
                // playlists, library, follows, top items and playback control.
                authorizationCodeAuth = new AuthorizationCodeAuth(Settings.ClientID, Settings.SecretID, "http://127.0.0.1:51000", "http://127.0.0.1:51000", Scope.PlaylistModifyPublic | Scope.PlaylistModifyPrivate | Scope.PlaylistReadPrivate | Scope.UserReadPrivate | Scope.UserLibraryRead | Scope.UserLibraryModify | Scope.UserFollowModify | Scope.UserFollowRead | Scope.UserTopRead | Scope.PlaylistReadCollaborative | Scope.UserReadPlaybackState | Scope.UserModifyPlaybackState | Scope.UserReadCurrentlyPlaying, "");
                authorizationCodeAuth.Browser = webView21;
                authorizationCodeAuth.AuthReceived += AuthOnAuthReceived;
            }
            IsCheckingSpotify = IsConfigured;
            // The check worker starts only when it is idle, so calling this repeatedly does not
            // make RunWorkerAsync throw.
            if (IsConfigured && !checkSpotifyBackgroundWorker.IsBusy)
            {
                checkSpotifyBackgroundWorker.RunWorkerAsync(null);
            }
            timerSpotify.Enabled = IsConfigured;
            lblStatus.Text = IsConfigured ? (IsAuthorized ? "Authorized" : "Unauthorized") : "Unconfigured";
            // The status is red whenever not authorized, which includes the unconfigured case.
            lblStatus.ForeColor = IsAuthorized ? AppSettings.ButtonColor : Color.Red;
            btnSpotifyLink.Visible = btnSpotifyLink2.Visible = btnSpotifyLink3.Visible = btnSpotifyLink4.Visible = IsConfigured;
            lblExpires.Visible = IsAuthorized;
            lblDate.Visible = IsAuthorized;
            if (Token != null)
            {
                // Remaining lifetime is CreateDate plus ExpiresIn seconds minus now. A token
                // created at 10:00:00 with ExpiresIn 3600, checked at 10:15:30, shows 00:44:30.
                TimeSpan time = Token.CreateDate.Add(TimeSpan.FromSeconds(Token.ExpiresIn)) - DateTime.Now;
                lblDate.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
            }
            // RadioStatus.spotify.configured was set above, so the buttons and the status that is
            // sent reflect the new configuration.
            SetSpotifyButtons(RadioStatus);
            SendRadioStatus();
        }

        /// <summary>
        /// Copies saved map, overlay and aircraft options into the toolbar controls without
        /// changing Settings.
        /// </summary>
        private void SetCurrentMapSettings()
        {
            // OpenAIP overlays can be toggled only when a client token is set, but their checked
            // state is still copied while disabled.
            chkOAIPObstacles.Enabled = chkOAIPReportingPoints.Enabled = chkOAIPNavaids.Enabled = chkOAIPHotspots.Enabled = chkOAIPHangGlidings.Enabled = chkOAIPAirspaces.Enabled = chkOAIPAirports.Enabled = !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken);

            chkOAIPAirports.Checked = Settings.OpenAIPAirports;
            chkOAIPAirspaces.Checked = Settings.OpenAIPAirspaces;
            chkOAIPHangGlidings.Checked = Settings.OpenAIPHangGlidings;
            chkOAIPHotspots.Checked = Settings.OpenAIPHotspots;
            chkOAIPNavaids.Checked = Settings.OpenAIPNavaids;
            chkOAIPObstacles.Checked = Settings.OpenAIPObstacles;
            chkOAIPReportingPoints.Checked = Settings.OpenAIPReportingPoints;

            chkOWMPrecip.Enabled = chkOWMTemp.Enabled = chkOWMWind.Enabled = chkOWMPressure.Enabled = chkOWMClouds.Enabled = !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey);
            // Radar also requires chkOWM20 to be checked, so set chkOWM20 before this line when
            // changing it.
            chkOWMRadar.Enabled = chkOWM20.Checked && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey);

            chkOWMClouds.Checked = Settings.OpenWeatherClouds;
            chkOWMPressure.Checked = Settings.OpenWeatherPressure;
            chkOWMRadar.Checked = Settings.OpenWeatherRadar;
            chkOWMWind.Checked = Settings.OpenWeatherWind;
            chkOWMTemp.Checked = Settings.OpenWeatherTemperature;
            chkOWMPrecip.Checked = Settings.OpenWeatherPrecipitation;

            // One button is checked for each matching MapType value; a MapType outside this list
            // leaves all of them unchecked.
            btnOSM.Checked = Settings.MapType == MapType.OpenStreetMap;
            btnOTM.Checked = Settings.MapType == MapType.OpenTopoMap;
            btnStamenTerrain.Checked = Settings.MapType == MapType.StamenTerrain;
            btnStamenToner.Checked = Settings.MapType == MapType.StamenToner;
            btnStamenTonerLite.Checked = Settings.MapType == MapType.StamenTonerLite;
            btnStamenWatercolor.Checked = Settings.MapType == MapType.StamenWatercolor;
            btnStamenOutdoors.Checked = Settings.MapType == MapType.StamenOutdoors;
            btnESRIDeLorme.Checked = Settings.MapType == MapType.EsriDeLorme;
            btnESRIImagery.Checked = Settings.MapType == MapType.EsriImagery;
            btnESRINatgeo.Checked = Settings.MapType == MapType.EsriNatGeo;
            btnESRIStreet.Checked = Settings.MapType == MapType.EsriStreet;
            btnESRITerrain.Checked = Settings.MapType == MapType.EsriTerrain;
            btnESRITopo.Checked = Settings.MapType == MapType.EsriTopo;
            btnUSGSImagery.Checked = Settings.MapType == MapType.UsgsImagery;
            btnUSGSTopo.Checked = Settings.MapType == MapType.UsgsTopo;

            chkShowAiAircraft.Checked = Settings.ShowAiAircraft;
            chkShowFlightShareAircraft.Checked = Settings.ShowFlightShareAircraft;
            chkShowVatSimAircraft.Checked = Settings.ShowVatSimAircraft;
        }
    }
}
