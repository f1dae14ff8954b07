/*
 * Keeps socket clients in step with the main form: it pushes state snapshots, debounced volume
 * changes, radio status and icon images through SendSocketData or a single SocketListener.
 * SendDefault broadcasts a full snapshot, and SocketController_OnConnect sends the same sequence
 * to one new client before setting its InitialPacketsSent flag. ApplyVolumeAsync waits 50 ms,
 * reads the pending volume under _volumeGate, then stores it in Settings, notifies clients and
 * applies it to Spotify and VLC. ShowWeather swaps the GPS search panel for the weather panel and
 * starts the weather worker, while the icon senders push named marker images from WebController.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        #region Private methods

        /// <summary>
        /// Applies the most recent pending volume. If the token is cancelled during the 50 ms wait,
        /// the method returns before touching Settings, so only a call that outlives its wait
        /// applies a value.
        /// </summary>
        private async Task ApplyVolumeAsync(CancellationToken token)
        {
            try
            {
                // This delay is the debounce window; cancellation here throws
                // OperationCanceledException, which the first catch absorbs.
                await Task.Delay(50, token).ConfigureAwait(false);

                int vol;
                bool sendPending;
                // Volume and the notify flag are read together under _volumeGate so they form one
                // consistent pair, even if another thread updates them between the two reads.
                lock (_volumeGate)
                {
                    vol = _pendingVolume;
                    sendPending = _pendingSendNotification;
                }

                // Clamp & compare with current
                vol = Math.Max(0, Math.Min(vol, 100));
                // The change test uses the clamped value: a pending 130 with Settings.Volume
                // already 100 clamps to 100, so changed is false and no SetVolume event goes out.
                // Settings.Volume is still written either way.
                var changed = Settings.Volume != vol;
                Settings.Volume = vol;

                // Notify other systems (remote/web clients)
                if (changed && sendPending)
                {
                    // Clients hear about the volume only when it actually changed and the pending
                    // request asked for notification.
                    SendSocketData(EventType.SetVolume, vol, true);
                }

                // Apply to Spotify
                if (SpotifyAPI != null &&
                    RadioStatus?.spotify != null &&
                    RadioStatus.spotify.playstate != SpotifyState.UNSET &&
                    RadioStatus.spotify.playstate != SpotifyState.Error)
                {
                    // Spotify is only driven once its playstate is known and not in error, and
                    // only when both the API object and the spotify status exist.
                    SpotifyAPI.SetVolume(vol);
                }

                // Apply to VLC
                if (!IsClosing && _playerVLC != null && GetPlayerVolume() != vol)
                {
                    // VLC is set only while the form is not closing and only when the player's
                    // current volume differs, so an equal value causes no player call.
                    _playerVLC.Volume = vol;
                    await Task.Delay(1, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) { /* expected on debounce */ }
            catch (Exception) { }
        }

        /// <summary>
        /// async void, so callers cannot await it. The UI switch runs at once, then the method
        /// yields while WebView2 initialises.
        /// </summary>
        private async void ShowWeather(LatLong latLong)
        {
            // Clears the GPS search state (toggle, text and result controls) and hides the search
            // panel behind the GPS panel.
            btnSearchGps.Checked = false;
            tbSearchGps.Text = string.Empty;
            pnlSearchGpsItems.Controls.Clear();
            pnlGps.Visible = true;
            pnlGps.BringToFront();
            pnlSearchGps.Visible = false;
            pnlSearchGps.SendToBack();

            pictLoader2.Visible = true;


            // WebView2 must have its core initialised before NavigateToString can load content.
            await webWeather.EnsureCoreWebView2Async();
            // Braces are doubled because the string goes through string.Format, and {0} becomes
            // the button colour in HTML form, used for both body text and links. The page body
            // itself starts empty.
            webWeather.NavigateToString(string.Format("<html><head><title>Weather</title><style>body {{ width: 100%; height: 100%; overflow: hidden; padding: 20px; background-color: black; font: 8.25pt Microsoft Sans Serif; color: {0}; }} a {{ color: {0}; }}</style></head><body></body></html>", System.Drawing.ColorTranslator.ToHtml(AppSettings.ButtonColor)));
            // The worker fetches weather for latLong in the background. A request made while it
            // is still busy with a previous one is dropped.
            if (!getWeatherBackgroundWorker.IsBusy)
            {
                getWeatherBackgroundWorker.RunWorkerAsync(latLong);
            }

            // The weather panel is shown on top, with the GPS panel kept visible but sent to the
            // back.
            btnWeather.Checked = true;
            pnlWeather.Visible = true;
            pnlWeather.BringToFront();
            pnlGps.Visible = true;
            pnlGps.SendToBack();
        }


        private void weatherToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The map context menu's Tag holds the clicked position. The as cast gives null for
            // any other Tag, and that null is passed on to ShowWeather unchanged.
            var latLong = contextMenuStripMap2.Tag as LatLong;
            ShowWeather(latLong);
        }

        private void chkOWM20_CheckedChanged(object sender, EventArgs e)
        {
            // The radar option can only be chosen while the OWM20 option is checked.
            chkOWMRadar.Enabled = chkOWM20.Checked;
        }

        private void SocketController_OnDisconnect(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Broadcasts the full state snapshot in the same order as SocketController_OnConnect. Here
        /// false is passed with string payloads such as radioStatus and weatherJson, and true with
        /// the other values.
        /// </summary>
        private void SendDefault()
        {
            SendSocketData(EventType.RadioStatus, radioStatus, false);
            SendSocketData(EventType.TogglePower, Settings.Power, true);
            SendSocketData(EventType.SetVolume, Settings.Volume, true);
            SendSocketData(EventType.SetRange, Settings.Range, true);
            SendSocketData(EventType.SetMapOptions, this.RadioStatus.gps, true);
            SendSocketData(EventType.ToggleActiveFlights, Settings.ActiveFlightsVisible, true);
            SendSocketData(EventType.SetZoomLevel, Settings.GpsZoom, true);
            SendSocketData(EventType.SetFailureEffect, Settings.EnableRadioDistanceFailureEffect, true);

            // Messages is sent while holding messagesLock, so code that takes the same lock cannot
            // change it mid-send.
            lock (messagesLock)
            {
                this.SendSocketData(EventType.ReceiveMessage, this.Messages, true);
            }

            this.SendSocketData(EventType.ActiveFlights, ActiveFlightsJson, false);

            if (Settings.ShowAiAircraft)
            {
                this.SendSocketData(EventType.AIFlights, AiTrafficJson, false);
            }

            // FlightShare and VATSIM traffic go out only when the matching setting is on and the
            // user is an admin; AI traffic needs only its setting.
            if (Settings.ShowFlightShareAircraft && this.User.IsAdmin)
            {
                this.SendSocketData(EventType.FlightShareFlights, FlightShareJson, false);
            }

            if (Settings.ShowVatSimAircraft && this.User.IsAdmin)
            {
                this.SendSocketData(EventType.VATSIMFlights, VatSimJson, false);
            }

            SendSocketData(EventType.FollowFlight, GetFlightFollowing(), true);
            SendSocketData(EventType.SetMapCenter, new LatLng() { Latitude = gMapControl1.Position.Lat, Longitude = gMapControl1.Position.Lng }, true);

            // One position is sent at most: GeoLocation takes priority, and PhysicalGeoLocation is
            // used only when GeoLocation is null.
            if (GeoLocation != null)
            {
                SendSocketData(EventType.GeoLocationPosition, new LatLng() { Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value }, true);
            }
            else if (PhysicalGeoLocation != null)
            {
                SendSocketData(EventType.GeoLocationPosition, new LatLng() { Latitude = PhysicalGeoLocation.Latitude.Value, Longitude = PhysicalGeoLocation.Longitude.Value }, true);
            }

            // Flight history is sent only for a positive FlightId; zero or negative skips it.
            if (FlightId > 0)
            {
                SendSocketData(EventType.FlightHistory, this.Flight, true);
            }

            // Weather is included only after a non-empty weather JSON string exists.
            if (!string.IsNullOrEmpty(weatherJson))
            {
                SendSocketData(EventType.Weather, weatherJson, false);
            }

            SendSocketData(EventType.ShowScale, AppSettings.ScaleVisible, true);
            SendSocketData(EventType.SetFlightPlan, Settings.GpsRoute, true);
        }

        /// <summary>
        /// Sends the initial snapshot to the one client that raised the event, not to every client.
        /// Flight lists go through SendJson here rather than SendData.
        /// </summary>
        private void SocketController_OnConnect(object sender, EventArgs e)
        {
            var client = sender as SocketListener;
            client.SendData(EventType.RadioStatus, radioStatus, false);
            client.SendData(EventType.TogglePower, Settings.Power, true);
            client.SendData(EventType.SetVolume, Settings.Volume, true);
            client.SendData(EventType.SetRange, Settings.Range, true);
            client.SendData(EventType.SetMapOptions, this.RadioStatus.gps, true);
            client.SendData(EventType.ToggleActiveFlights, Settings.ActiveFlightsVisible, true);
            client.SendData(EventType.SetZoomLevel, Settings.GpsZoom, true);
            client.SendData(EventType.SetFailureEffect, Settings.EnableRadioDistanceFailureEffect, true);

            lock (messagesLock)
            {
                client.SendData(EventType.ReceiveMessage, this.Messages, true);
            }

            client.SendJson(EventType.ActiveFlights, ActiveFlightsJson);

            if (Settings.ShowAiAircraft)
            {
                client.SendJson(EventType.AIFlights, AiTrafficJson);
            }

            if (Settings.ShowFlightShareAircraft && this.User.IsAdmin)
            {
                client.SendJson(EventType.FlightShareFlights, FlightShareJson);
            }

            if (Settings.ShowVatSimAircraft && this.User.IsAdmin)
            {
                client.SendJson(EventType.VATSIMFlights, VatSimJson);
            }

            client.SendData(EventType.FollowFlight, GetFlightFollowing(), true);
            client.SendData(EventType.SetMapCenter, new LatLng() { Latitude = gMapControl1.Position.Lat, Longitude = gMapControl1.Position.Lng }, true);

            if (GeoLocation != null)
            {
                client.SendData(EventType.GeoLocationPosition, new LatLng() { Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value }, true);
            }
            else if (PhysicalGeoLocation != null)
            {
                client.SendData(EventType.GeoLocationPosition, new LatLng() { Latitude = PhysicalGeoLocation.Latitude.Value, Longitude = PhysicalGeoLocation.Longitude.Value }, true);
            }

            if (FlightId > 0)
            {
                client.SendData(EventType.FlightHistory, this.Flight, true);
            }

            if (!string.IsNullOrEmpty(weatherJson))
            {
                client.SendData(EventType.Weather, weatherJson, false);
            }

            client.SendData(EventType.ShowScale, AppSettings.ScaleVisible, true);
            client.SendData(EventType.SetFlightPlan, Settings.GpsRoute, true);

            // Set only after every initial packet has been sent, so the flag marks a client that
            // has received the whole snapshot.
            client.InitialPacketsSent = true;
        }

        /// <summary>
        /// Sends only on change. If GetStatus returns the same string as the cached radioStatus,
        /// nothing goes out; a different string replaces the cache first, then is broadcast.
        /// </summary>
        private void SendRadioStatus()
        {
            string sstatus = WebController.GetStatus();
            if (sstatus != radioStatus)
            {
                radioStatus = sstatus;
                SendSocketData(EventType.RadioStatus, sstatus, false);
            }
        }

        /// <summary>
        /// Sends nine aircraft markers, each keyed by the same name that is passed to GetMarker,
        /// all with AircraftType.Self.
        /// </summary>
        private void SendAircraftIcons()
        {
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "heavy", Image = WebController.GetMarker("heavy", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "jet", Image = WebController.GetMarker("jet", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "small", Image = WebController.GetMarker("small", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "balloon", Image = WebController.GetMarker("balloon", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "boat", Image = WebController.GetMarker("boat", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "car", Image = WebController.GetMarker("car", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "helo", Image = WebController.GetMarker("helo", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "rocket", Image = WebController.GetMarker("rocket", AircraftType.Self) }, true);
            SendSocketData(EventType.AircraftIcon, new AircraftIcon() { Name = "glider", Image = WebController.GetMarker("glider", AircraftType.Self) }, true);
        }

        /// <summary>
        /// Sends fourteen common UI icons, each keyed by its marker name, then the aircraft icons,
        /// so one call pushes the full icon set.
        /// </summary>
        private void SendRadioIcons()
        {
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "search", Image = WebController.GetMarker("search") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "close", Image = WebController.GetMarker("close") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "target", Image = WebController.GetMarker("target") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "pin", Image = WebController.GetMarker("pin") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "weather", Image = WebController.GetMarker("weather") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "plus", Image = WebController.GetMarker("plus") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "minus", Image = WebController.GetMarker("minus") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "reset", Image = WebController.GetMarker("reset") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "expand", Image = WebController.GetMarker("expand") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "collapse", Image = WebController.GetMarker("collapse") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "checkbox", Image = WebController.GetMarker("checkbox") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "checkbox_checked", Image = WebController.GetMarker("checkbox_checked") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "radiobutton", Image = WebController.GetMarker("radiobutton") }, true);
            SendSocketData(EventType.CommonIcon, new AircraftIcon() { Name = "radiobutton_checked", Image = WebController.GetMarker("radiobutton_checked") }, true);

            SendAircraftIcons();
        }

        #endregion
    }
}
