// FSRadioMain: the event handlers the designer wires that no part defined, and the socket's
// inbound handler.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using LibVLCSharp.Shared;
using Newtonsoft.Json;
using SpotifyAPI.Web.Auth;

namespace FSRadio
{
    public partial class FSRadioMain
    {
        #region Radio

        /// <summary>
        /// A station that is still opening or buffering RADIOTIMEOUT ms after it started opening is
        /// dropped as if the player had reported an error.
        /// </summary>
        private void timerRadio_Tick(object sender, EventArgs e)
        {
            var state = GetPlayerStatus();
            if (state != VLCState.Opening && state != VLCState.Buffering)
            {
                timerRadio.Enabled = false;
            }
            else if ((DateTime.Now - radioOpenTime).TotalMilliseconds >= RADIOTIMEOUT)
            {
                timerRadio.Enabled = false;
                _playerVLC_EncounteredError(_playerVLC, EventArgs.Empty);
            }
        }

        #endregion

        #region Settings: general, map and weather

        private void btnScaleReset_Click(object sender, EventArgs e)
        {
            SetScale(1.0);
        }

        private void btnScaleUp_Click(object sender, EventArgs e)
        {
            ScaleUp();
        }

        private void btnScaleDown_Click(object sender, EventArgs e)
        {
            ScaleDown();
        }

        /// <summary>
        /// Deletes the downloaded station logos and album and playlist artwork; they are downloaded
        /// again when next shown.
        /// </summary>
        private void btnDeleteArtworkCache_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you wish to clear the artwork cache?", "FSRadio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Tools.DeleteImageCache();
            }
        }

        /// <summary>
        /// Deletes the cached tiles of every map and layer, then reloads the map from the servers.
        /// </summary>
        private void btnDeleteMapTileCache_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you wish to clear the map tile cache?", "FSRadio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The same cache database that btnSaveSettings_Click clears for the weather layers.
                var database = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET", "TileDBv5", GMap.NET.MapProviders.GMapProvider.LanguageStr, "Data.gmdb");
                var connectionString = string.Format("Data Source=\"{0}\";Page Size={1};Pooling=True", database, 32768);
                foreach (var provider in MapProviders)
                {
                    Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, provider.DbId);
                }
                GMapControl1_OnCacheUpdated(gMapControl1.MapProvider);
            }
        }

        private void chkShowVatSimAircraft_CheckedChanged(object sender, EventArgs e)
        {
            // The VATSIM id is only used while VATSIM traffic is shown.
            tbVatSimId.Enabled = chkShowVatSimAircraft.Checked;
        }

        private void linkAviationWeather_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://account.avwx.rest/tokens");
        }

        private void linkOpenWeather_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://home.openweathermap.org/api_keys");
        }

        private void linkOpenAIP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.openaip.net/users/clients");
        }

        /// <summary>
        /// The OpenWeather layers can be chosen only with a key, and radar only with maps 2.0 too.
        /// </summary>
        private void txtOWMAPIKey_TextChanged(object sender, EventArgs e)
        {
            chkOWMPrecip.Enabled = chkOWMTemp.Enabled = chkOWMWind.Enabled = chkOWMPressure.Enabled = chkOWMClouds.Enabled = !string.IsNullOrEmpty(txtOWMAPIKey.Text);
            chkOWMRadar.Enabled = chkOWM20.Checked && !string.IsNullOrEmpty(txtOWMAPIKey.Text);
        }

        /// <summary>
        /// The OpenAIP layers can be chosen only with a client id.
        /// </summary>
        private void txtOAIPClientID_TextChanged(object sender, EventArgs e)
        {
            chkOAIPObstacles.Enabled = chkOAIPReportingPoints.Enabled = chkOAIPNavaids.Enabled = chkOAIPHotspots.Enabled = chkOAIPHangGlidings.Enabled = chkOAIPAirspaces.Enabled = chkOAIPAirports.Enabled = !string.IsNullOrEmpty(txtOAIPClientID.Text);
        }

        /// <summary>
        /// Pasting a pair such as "51.47, -0.45" into either box fills in both.
        /// </summary>
        private void LatLngEditControl_OnPaste(object sender, string text)
        {
            var parts = text.Split(',');
            if (parts.Length == 2
                && decimal.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal latitude)
                && decimal.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal longitude))
            {
                numLatitude.Value = latitude;
                numLongitude.Value = longitude;
            }
        }

        #endregion

        #region Settings: key and joystick bindings

        /// <summary>
        /// Clear Binding is offered only for a slot that holds a binding.
        /// </summary>
        private void contextMenuStripBindings_Opening(object sender, CancelEventArgs e)
        {
            var listen = contextMenuStripBindings.Tag as ListenButton;
            clearBindingToolStripMenuItem.Enabled = listen != null && listen.SetButton.Tag != null;
        }

        /// <summary>
        /// Shows the capture panel; the next key, button or axis is bound to the slot by
        /// KeyboardHook_KeyboardPressed or Joysticks_JoystickEvent.
        /// </summary>
        private void addBindingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listenButton = (ListenButton)contextMenuStripBindings.Tag;
            lblBinding.Text = listenButton.ListenForAxis ? "Move an axis..." : "Press a key or button...";
            panelBinding.BringToFront();
        }

        private void clearBindingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearBinding(((ListenButton)contextMenuStripBindings.Tag).SetButton);
        }

        private void btnCancelBinding_Click(object sender, EventArgs e)
        {
            panelBinding.SendToBack();
            listenButton = null;
        }

        #endregion

        #region GPS panel

        /// <summary>
        /// Search and weather share the space under the map, so pressing one unchecks the other.
        /// </summary>
        private void btnSearchGps_MouseDown(object sender, MouseEventArgs e)
        {
            btnWeather.Checked = false;
            pnlWeather.Visible = false;
        }

        private void btnWeather_MouseDown(object sender, MouseEventArgs e)
        {
            btnSearchGps.Checked = false;
        }

        private void btnWeather_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleWeather();
        }

        #endregion

        #region Active flights list and messages

        /// <summary>
        /// The list selects the row under the mouse first; a right click on a row opens its menu.
        /// </summary>
        private void lstActiveFlights_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && lstActiveFlights.SelectedItem != null)
            {
                activeFlightsContextMenuStrip.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// The other FSRadio flight selected in the list; null for the own flight and other traffic.
        /// </summary>
        private ActiveFlight GetSelectedActiveFlight()
        {
            var item = lstActiveFlights.SelectedItem;
            if (item != null && item.AircraftType == AircraftType.FSRadioAircraft && ActiveFlights.TryGetValue(Convert.ToInt32(item.Id), out ActiveFlight flight) && flight.FlightId != FlightId)
            {
                return flight;
            }
            return null;
        }

        /// <summary>
        /// Any aircraft can be followed. Listen needs another pilot playing something, Message and
        /// Block need another pilot.
        /// </summary>
        private void activeFlightsContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (lstActiveFlights.SelectedItem == null)
            {
                e.Cancel = true;
                return;
            }

            var flight = GetSelectedActiveFlight();
            listenToolStripMenuItem.Enabled = flight != null && flight.PlayHistory != null && !string.IsNullOrEmpty(flight.PlayHistory.Name) && !string.IsNullOrEmpty(flight.PlayHistory.Id);
            messageToolStripMenuItem.Enabled = blockToolStripMenuItem.Enabled = flight != null && flight.User != null;
        }

        private void followFlightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lstActiveFlights_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Plays what the selected pilot is listening to, as Play does on the pilot's map marker.
        /// </summary>
        private void listenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var flight = GetSelectedActiveFlight();
            if (flight != null)
            {
                contextMenuStripMap.Tag = flight;
                playToolStripMenuItem4_Click(sender, e);
            }
        }

        private void messageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var flight = GetSelectedActiveFlight();
            if (flight?.User != null)
            {
                ShowMessages(flight.User);
            }
        }

        /// <summary>
        /// Blocks the selected pilot on the backend and removes the flight from the list and map.
        /// </summary>
        private void blockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var flight = GetSelectedActiveFlight();
            if (flight?.User != null && MessageBox.Show(this, $"Are you sure you wish to block {flight.User.Callsign}?", "FSRadio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                RestController.BlockUser(flight.User.UserId);
                RemoveActiveFlight(lstActiveFlights.SelectedItem, true);
            }
        }

        /// <summary>
        /// Opens a conversation with each sender of an unread message; they then count as read.
        /// </summary>
        private void btnMail_Click(object sender, EventArgs e)
        {
            lock (messagesLock)
            {
                var unread = Messages.Where(m => m.Message != null && !m.Message.Read && m.User != null).ToList();
                foreach (var user in unread.GroupBy(m => m.User.UserId).Select(g => g.First().User))
                {
                    ShowMessages(user);
                }
                unread.ForEach(m => m.Message.Read = true);
            }
            ShowNewMail();
        }

        #endregion

        #region Socket

        /// <summary>
        /// Commands from the remote panels. Each message is the same event type the form sends for
        /// the change, with the new value as its data; the change is applied on the UI thread and
        /// sent on to every panel.
        /// </summary>
        private void SocketController_OnDataReceived(object sender, SocketListenerEventArgs e)
        {
            if (e.Data == null || IsClosing)
            {
                return;
            }

            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    var json = e.Data.Json;
                    switch (e.Data.Type)
                    {
                        case EventType.TogglePower:
                            TogglePower(true);
                            break;
                        case EventType.SetVolume:
                            SetRadioVolume(JsonConvert.DeserializeObject<int>(json), true);
                            break;
                        case EventType.SetRange:
                            SetRange(JsonConvert.DeserializeObject<int>(json), true);
                            break;
                        case EventType.AddFavorite:
                        case EventType.RemoveFavorite:
                            SetFavorite(e.Data.Type == EventType.AddFavorite, true);
                            break;
                        case EventType.LikeSpotify:
                        case EventType.UnlikeSpotify:
                            SetLiked(e.Data.Type == EventType.LikeSpotify, true);
                            break;
                        case EventType.SetSpotifyShuffle:
                            SetShuffle(JsonConvert.DeserializeObject<bool>(json), true);
                            break;
                        case EventType.SetSpotifyRepeat:
                            SetRepeatMode(JsonConvert.DeserializeObject<string>(json), true);
                            break;
                        case EventType.SetZoomLevel:
                            SetZoom(JsonConvert.DeserializeObject<double>(json), true);
                            break;
                        case EventType.SetMapCenter:
                            var center = JsonConvert.DeserializeObject<LatLng>(json);
                            SetMapPosition(new PointLatLng(center.Latitude, center.Longitude), true);
                            break;
                        case EventType.SetMapOptions:
                            var gps = JsonConvert.DeserializeObject<GpsInfo>(json);
                            UpdateMapSettings(gps);
                            RadioStatus.gps = gps;
                            SendSocketData(EventType.SetMapOptions, RadioStatus.gps, true);
                            break;
                        case EventType.FollowFlight:
                            SetFlightFollowing(JsonConvert.DeserializeObject<string>(json) ?? string.Empty);
                            SendSocketData(EventType.FollowFlight, GetFlightFollowing(), true);
                            break;
                        case EventType.RecenterMap:
                            FollowFlight();
                            break;
                        case EventType.SetFlightPlan:
                            Settings.GpsRoute = JsonConvert.DeserializeObject<GpsRoute>(json);
                            LoadGpsRoute();
                            SendSocketData(EventType.SetFlightPlan, Settings.GpsRoute, true);
                            break;
                        case EventType.DeleteAllWaypoints:
                            DeleteAllWaypoints(true);
                            break;
                        case EventType.DeleteFlightTrail:
                            DeleteFlightTrack(true);
                            break;
                        case EventType.SearchGps:
                            SearchGps(JsonConvert.DeserializeObject<GpsSearchRequest>(json));
                            break;
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
