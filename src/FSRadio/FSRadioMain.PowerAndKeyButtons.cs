/*
 * Implements the panel's master power switch, the loop that mutes internet radio by distance from
 * the station, and the click handlers that start capturing key and axis bindings. TogglePower
 * flips the saved power flag and hands it to SetPower. SetPower enables or disables the three
 * power buttons and the lists and panels, refreshes radio metadata, Spotify and GPS controls, then
 * stops playback or optionally resumes it, and finally tells socket clients. Each UI method first
 * re-calls itself through Invoke when reached off the UI thread. Every binding handler records its
 * target button in a ListenButton, stores it in contextMenuStripBindings.Tag and opens that menu
 * at the cursor.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using LibVLCSharp.Shared;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Net.Http;
using System.Resources;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using System.Security.Cryptography;
using MarkdownDeep;
using Microsoft.FlightSimulator.SimConnect;
using Svg;
using Microsoft.VisualBasic;
using RestSharp;
using RestSharp.Authenticators;
using Svg.DataTypes;
using Microsoft.Web.WebView2.Core;
using System.Net.WebSockets;
using FSUIPC;
using Task = System.Threading.Tasks.Task;
using Timer = System.Timers.Timer;
using System.Management;
using System.Security.Principal;
using ListBox = System.Windows.Forms.ListBox;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Flips the saved power flag and applies it through SetPower with music resume enabled;
        /// sendNotification decides whether socket clients hear about the change.
        /// </summary>
        public void TogglePower(bool sendNotification = true)
        {
            // Off the UI thread the method re-runs itself through Invoke with the same argument;
            // any exception from Invoke is discarded, so that call then changes nothing.
            if (InvokeRequired)
                try
                {
                    Invoke(new BooleanPropertySetDelegate(TogglePower), new object[] { sendNotification });
                }
                catch (Exception)
                {
                }
            else
            {
                // The setting is flipped before SetPower runs, and SetPower gets the new value as
                // an argument, so the stored flag and the buttons agree.
                Settings.Power = !Settings.Power;
                SetPower(Settings.Power,true, sendNotification);
            }
        }

        /// <summary>
        /// Sets the enabled and lit state of the GPS power button, the map tools, the weather
        /// button and the GPS panels from the power flag and the simulator state.
        /// </summary>
        private void SetGpsButtons(bool power)
        {
            if (InvokeRequired)
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetGpsButtons), new object[] { power });
                }
                catch (Exception)
                {
                }
            else
            {
                // The shared gate allows the controls when the connected aircraft has battery
                // master on, is running and has not crashed, or when no simulator is connected.
                // Example: IsConnected true with BatteryMaster false disables them, while
                // IsConnected false enables them whatever the other flags are. The GPS power
                // button ignores power, so it stays clickable while switched off.
                btnPowerGps.Enabled = (BatteryMaster && IsRunning && !Crashed) || !IsConnected;
                // Besides power and the shared gate, the GPS select button is disabled whenever
                // webView21 is visible.
                btnGpsSelect.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected) && !webView21.Visible;
                btnFollowFlight.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected);
                btnSearchGps.Enabled = power && (BatteryMaster && IsRunning && (!Crashed) || !IsConnected);
                // Weather also needs at least one of the two weather credentials to be non-empty;
                // if both are null or empty the button stays disabled even with power on.
                btnWeather.Enabled = power && (BatteryMaster && IsRunning && (!Crashed) || !IsConnected) && (!string.IsNullOrEmpty(Settings.OpenWeatherAPIKey)|| !string.IsNullOrEmpty(Settings.AviationWeatherAPIToken));
                btnWaypointTool.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected);
                btnEraserTool.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected);
                btnDeleteAllWaypoints.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected);
                btnDeleteTrack.Enabled = power && ((BatteryMaster && IsRunning && (!Crashed)) || !IsConnected);

                // A button only shows as powered when power is on and it is enabled, so a disabled
                // button is never drawn lit.
                btnPowerGps.Power = power && btnPowerGps.Enabled;
                btnGpsSelect.Power = power && btnGpsSelect.Enabled;
                btnFollowFlight.Power = power && btnFollowFlight.Enabled;
                btnSearchGps.Power = power && btnSearchGps.Enabled;
                btnWeather.Power = power && btnWeather.Enabled;
                btnWaypointTool.Power = power && btnWaypointTool.Enabled;
                btnEraserTool.Power = power && btnEraserTool.Enabled;
                btnDeleteAllWaypoints.Power = power && btnDeleteAllWaypoints.Enabled;
                btnDeleteTrack.Power = power && btnDeleteTrack.Enabled;

                // The GPS meta panel and panel12 follow the GPS power button's enabled state, not
                // the state of any individual tool button.
                pnlMetaGps.Power = power && btnPowerGps.Enabled;
                panel12.Visible = power && btnPowerGps.Enabled;

                // The weather web view is shown or hidden on the same terms. Because SetPower
                // calls this method after setting its own panels, this value is the one left on
                // screen.
                webWeather.Visible = power && btnPowerGps.Enabled;
            }
        }
        /// <summary>
        /// Applies a power state to the whole panel. startMusic lets power-on resume the last
        /// player, and sendNotification sends the change to socket clients.
        /// </summary>
        private void SetPower(bool power,bool startMusic = true, bool sendNotification=true)
        {
            // Marshals to the UI thread with all three arguments through SetPowerDelegate;
            // exceptions from Invoke are discarded.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new SetPowerDelegate(SetPower), new object[] { power, startMusic, sendNotification });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // The chained assignment gives the radio, GPS and Spotify power buttons the same
                // enabled value, using the battery, running and crash gate also found in
                // SetGpsButtons.
                btnPowerRadio.Enabled = btnPowerGps.Enabled = btnPowerSpotify.Enabled = (BatteryMaster && IsRunning && (!Crashed)) || !IsConnected;
                btnPowerSpotify.Power = power && btnPowerSpotify.Enabled;
                btnPowerRadio.Power = power && btnPowerRadio.Enabled;
                btnPowerGps.Power = power && btnPowerGps.Enabled;
                
                // The favorites list shows with radio power, while the station list also stays
                // hidden during filtering and the playlist list during a playlist fetch.
                lstFavorites.Visible = power && btnPowerRadio.Enabled;
                lstRadio.Visible = power && btnPowerRadio.Enabled && !IsFiltering;
                lstPlaylists.Visible = power && btnPowerSpotify.Enabled && !IsFetchingPlaylists;

                // These six panels follow the Spotify power button. panel12 and webWeather are set
                // again by SetGpsButtons a few lines on, and that later value is the one that
                // stays.
                panel10.Visible = panel8.Visible = panel11.Visible = panel2.Visible = panel12.Visible = webWeather.Visible = power && btnPowerSpotify.Enabled;

                // Passes the current station, or null when there is no radio status, so the radio
                // metadata matches the new power state.
                SetMetaRadio((RadioStatus.radio != null)?RadioStatus.radio.station:null);

                SetSpotifyButtons(RadioStatus);

                // Runs after the panels above, so the GPS visibility rules take precedence for the
                // panels both methods set.
                SetGpsButtons(power);

                // Switching off stops the internet player and pauses Spotify; nothing is resumed
                // on this path.
                if (!power)
                {
                    StopInternetPlayer();
                    PauseSpotify();
                }
                else
                {
                    // Resume logic runs only on power-on with startMusic set. Calls that pass
                    // false only refresh the controls.
                    if (startMusic)
                    {
                        // The first branch needs both player statuses present, neither playing, no
                        // crash, and battery master on when a simulator is connected. It then
                        // resumes whichever player LastPlayer names, provided that player's play
                        // button is enabled.
                        if (RadioStatus.spotify != null && RadioStatus.radio != null &&
                    RadioStatus.spotify.playstate != SpotifyState.Playing &&
                    RadioStatus.radio.playstate != VLCState.Playing && (BatteryMaster && IsConnected || !IsConnected) && !Crashed)
                        {
                            // Spotify is resumed only from a paused state; a stopped Spotify
                            // session is not restarted here.
                            if (RadioStatus.spotify != null && RadioStatus.spotify.playstate == SpotifyState.Paused && btnPlay.Enabled && LastPlayer == StationType.Spotify)
                            {
                                StartSpotify(true);
                            }
                            else if (RadioStatus.radio != null && (IsPlayerPaused || RadioStatus.radio.playstate == VLCState.Paused || (RadioStatus.radio.playstate == VLCState.Stopped && RadioHasMedia())) && btnPlayRadio.Enabled && LastPlayer == StationType.Internet)
                            {
                                StartInternetPlayer(true, false);
                            }
                        }
                        else if (Settings.StartLastStationWhenFlightStarts && !string.IsNullOrEmpty(Settings.LastStation) && Settings.LastPlayedStationType == StationType.Internet && power && (RadioStatus.radio.station == null || !RadioStatus.radio.station.stationuuid.Equals(Settings.LastStation) || GetPlayerStatus() != VLCState.Playing)
                            && (BatteryMaster && IsConnected || !IsConnected) && !Crashed && GetPlayerStatus()!= VLCState.Playing)
                        {
                            // Starts the saved station by its id. The boolean flags are passed
                            // exactly as given here.
                            PlayStationByStationId(Settings.LastStation, true, false, false);
                        }
                        else if (Settings.StartSpotifyWhenFlightStarts && RadioStatus.spotify.playstate == SpotifyState.Paused && Settings.LastPlayedStationType == StationType.Spotify && power && (BatteryMaster && IsConnected || !IsConnected) && !Crashed)
                        {
                            if(RadioStatus.spotify == null || RadioStatus.spotify.playstate != SpotifyState.Playing)
                            {
                                StartSpotify(true);
                            }
                        }
                        // The FIP refresh runs after any resume attempt. Exceptions are discarded,
                        // so a failure there cannot block the notification below.
                        try
                        {
                            UpdateFIP();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Clients get the TogglePower event with the new state. On power-on SendDefault
                // follows, so it always comes after the toggle event.
                if (sendNotification)
                {
                    SendSocketData(EventType.TogglePower, power);

                    if (power)
                    {
                        SendDefault();
                    }
                }
            }
        }

        /// <summary>
        /// A mouse-up on the power button toggles power and notifies clients.
        /// </summary>
        private void btnPower_MouseUp(object sender, MouseEventArgs e)
        {
            TogglePower();
        }

        /// <summary>
        /// Both statistics menu items open the same statistics view.
        /// </summary>
        private void statisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowStatistics();

        }

        private void statisticsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            ShowStatistics();
        }

        /// <summary>
        /// Both history menu items open the same history view.
        /// </summary>
        private void historyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHistory();
        }

        private void historyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            ShowHistory();
        }

        private void contextMenuStripNotifyIcon_Opening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs the async distance loop on the worker thread by blocking on its result. If the loop
        /// throws, the radio is unmuted so it is not left silent.
        /// </summary>
        private void RadioDistanceEffectBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RunRadioDistanceEffectLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception )
            {
                SetRadioMute(false);
            }
        }

        /// <summary>
        /// Each pass (about one second) recomputes the distance from the playing internet station
        /// to the aircraft and mutes, unmutes or randomly mutes the radio against a line-of-sight
        /// limit.
        /// </summary>
        private async Task RunRadioDistanceEffectLoopAsync()
        {
            // One Random instance lasts for the whole loop, so each pass draws a fresh number from
            // the same sequence.
            var randomGenerator = new Random();

            // Both conditions are re-read on every pass and also in the wait below, so clearing
            // either one ends the loop within roughly 100 ms.
            while (IsPlaying && Settings.EnableRadioDistanceFailureEffect)
            {
                // Only an internet station that VLC reports as playing and that has a non-empty
                // uuid is tested. Every other case takes the else branch.
                if (GetPlayerStatus() == VLCState.Playing && RadioStatus != null && GetStationTypeFromString(RadioStatus.type) == StationType.Internet && RadioStatus.radio != null && RadioStatus.radio.station != null && !string.IsNullOrEmpty(RadioStatus.radio.station.stationuuid))
                {
                    // Distance in nautical miles from the station's coordinates to the aircraft
                    // position, read through .Value on the location's latitude and longitude.
                    var distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);
                    // The status is only re-sent when the distance changes, so a stationary
                    // aircraft does not send an update every second.
                    if(RadioStatus.radio.station.distance != distance)
                    {
                        RadioStatus.radio.station.distance = distance;
                        SendRadioStatus();
                    }

                    // The limit comes from the station's elevation and the aircraft altitude and
                    // is compared directly with the distance.
                    double lineOfSight = Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude);

                    // Out-of-range muting is skipped while the player is paused.
                    if (RadioStatus.radio.station.distance > lineOfSight && !IsPlayerPaused)
                    {
                        // Past 120% of the line-of-sight limit the radio is muted outright.
                        if (RadioStatus.radio.station.distance > lineOfSight * 1.20)
                        {
                            SetRadioMute(true);
                        }
                        else
                        {
                            // The value is 95 just past the limit and falls to 0 at 120%. Example:
                            // limit 100, distance 110 gives |110 - 120| * 100 / (120 - 100) = 50.
                            double percentageFailure = System.Math.Abs((RadioStatus.radio.station.distance - (lineOfSight * 1.20)) * 100 / ((lineOfSight * 1.20) - (lineOfSight)));
                            // The draw is an integer from 0 to 99.
                            var randomNumber = randomGenerator.Next(0, 100);

                            // Mutes when the draw is at or above the computed value. In the
                            // example, draws 50–99 mute, about a 50% chance each pass, rising
                            // toward 100% near 120%. The roll repeats every pass, so the audio
                            // drops in and out.
                            SetRadioMute(randomNumber >= percentageFailure,false);
                        }
                    }
                    else
                    {
                        // Inside the limit the radio is always unmuted.
                        SetRadioMute(false, false);
                    }
                }
                else
                {
                    // A paused station stays muted: pausing the radio is muting it.
                    SetRadioMute(IsPlayerPaused, false);
                }

                // Wait about a second, checking often so the loop can exit quickly
                var startTime = DateTime.UtcNow;
                while ((DateTime.UtcNow - startTime).TotalMilliseconds < 1000 && IsPlaying && Settings.EnableRadioDistanceFailureEffect)
                {
                    // ConfigureAwait(false) lets the delay's continuation run without returning to
                    // a captured context, so it does not depend on the thread blocked in DoWork.
                    await Task.Delay(100).ConfigureAwait(false);
                }
            }

            // When the loop ends, because playback stopped or the effect was turned off, the radio
            // is unmuted.
            SetRadioMute(false, false);
        }

        /// <summary>
        /// Starts binding capture for the first play/pause slot. The ListenButton names the button
        /// to fill and its display name, and placing it in the shared menu's Tag lets the chosen
        /// menu item know which binding to capture. A later click overwrites the Tag, so only the
        /// last click is pending.
        /// </summary>
        private void btnSetPlayPauseKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPlayPauseKey,
                ButtonName = GetButtonName(btnSetPlayPauseKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Same capture flow for the second play/pause slot; each action has three independent
        /// slots.
        /// </summary>
        private void btnSetPlayPauseKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPlayPauseKey2,
                ButtonName = GetButtonName(btnSetPlayPauseKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third play/pause slot; only SetButton and the name differ from the other two.
        /// </summary>
        private void btnSetPlayPauseKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPlayPauseKey3,
                ButtonName = GetButtonName(btnSetPlayPauseKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first "next" slot with the same Tag-and-menu sequence.
        /// </summary>
        private void btnSetNextKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetNextKey,
                ButtonName = GetButtonName(btnSetNextKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second "next" slot.
        /// </summary>
        private void btnSetNextKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetNextKey2,
                ButtonName = GetButtonName(btnSetNextKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third "next" slot.
        /// </summary>
        private void btnSetNextKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetNextKey3,
                ButtonName = GetButtonName(btnSetNextKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first "previous" slot.
        /// </summary>
        private void btnSetPreviousKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPreviousKey,
                ButtonName = GetButtonName(btnSetPreviousKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second "previous" slot.
        /// </summary>
        private void btnSetPreviousKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPreviousKey2,
                ButtonName = GetButtonName(btnSetPreviousKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third "previous" slot.
        /// </summary>
        private void btnSetPreviousKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPreviousKey3,
                ButtonName = GetButtonName(btnSetPreviousKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first shuffle slot.
        /// </summary>
        private void btnSetShuffleKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetShuffleKey,
                ButtonName = GetButtonName(btnSetShuffleKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second shuffle slot.
        /// </summary>
        private void btnSetShuffleKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetShuffleKey2,
                ButtonName = GetButtonName(btnSetShuffleKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third shuffle slot.
        /// </summary>
        private void btnSetShuffleKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetShuffleKey3,
                ButtonName = GetButtonName(btnSetShuffleKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first repeat slot.
        /// </summary>
        private void btnSetRepeatKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRepeatKey,
                ButtonName = GetButtonName(btnSetRepeatKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second repeat slot.
        /// </summary>
        private void btnSetRepeatKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRepeatKey2,
                ButtonName = GetButtonName(btnSetRepeatKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third repeat slot.
        /// </summary>
        private void btnSetRepeatKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRepeatKey3,
                ButtonName = GetButtonName(btnSetRepeatKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first volume-up key slot.
        /// </summary>
        private void btnSetVolumeUpKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeUpKey,
                ButtonName = GetButtonName(btnSetVolumeUpKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second volume-up slot.
        /// </summary>
        private void btnSetVolumeUpKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeUpKey2,
                ButtonName = GetButtonName(btnSetVolumeUpKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third volume-up slot.
        /// </summary>
        private void btnSetVolumeUpKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeUpKey3,
                ButtonName = GetButtonName(btnSetVolumeUpKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first volume-down key slot.
        /// </summary>
        private void btnSetVolumeDownKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeDownKey,
                ButtonName = GetButtonName(btnSetVolumeDownKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second volume-down slot.
        /// </summary>
        private void btnSetVolumeDownKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeDownKey2,
                ButtonName = GetButtonName(btnSetVolumeDownKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third volume-down slot.
        /// </summary>
        private void btnSetVolumeDownKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeDownKey3,
                ButtonName = GetButtonName(btnSetVolumeDownKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Volume axis capture sets ListenForAxis and passes the volume reverse checkbox as
        /// ReverseButton, so the capture is for an axis rather than a single key.
        /// </summary>
        private void btnSetVolumeAxis_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeAxis,
                ListenForAxis = true,
                ReverseButton = chkVolumeReverseAxis,
                ButtonName = GetButtonName(btnSetVolumeAxis)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// The second volume axis slot uses the same reverse checkbox as the first, so one checkbox
        /// governs all three volume axis slots.
        /// </summary>
        private void btnSetVolumeAxis2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeAxis2,
                ListenForAxis = true,
                ReverseButton = chkVolumeReverseAxis,
                ButtonName = GetButtonName(btnSetVolumeAxis2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third volume axis slot, again with the shared volume reverse checkbox.
        /// </summary>
        private void btnSetVolumeAxis3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetVolumeAxis3,
                ListenForAxis = true,
                ReverseButton = chkVolumeReverseAxis,
                ButtonName = GetButtonName(btnSetVolumeAxis3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first scale-up key slot.
        /// </summary>
        private void btnSetScaleUpKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleUpKey,
                ButtonName = GetButtonName(btnSetScaleUpKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second scale-up slot.
        /// </summary>
        private void btnSetScaleUpKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleUpKey2,
                ButtonName = GetButtonName(btnSetScaleUpKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third scale-up slot.
        /// </summary>
        private void btnSetScaleUpKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleUpKey3,
                ButtonName = GetButtonName(btnSetScaleUpKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first scale-down key slot.
        /// </summary>
        private void btnSetScaleDownKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleDownKey,
                ButtonName = GetButtonName(btnSetScaleDownKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second scale-down slot.
        /// </summary>
        private void btnSetScaleDownKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleDownKey2,
                ButtonName = GetButtonName(btnSetScaleDownKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third scale-down slot.
        /// </summary>
        private void btnSetScaleDownKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetScaleDownKey3,
                ButtonName = GetButtonName(btnSetScaleDownKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first tuner-up key slot.
        /// </summary>
        private void btnSetTunerUpKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerUpKey,
                ButtonName = GetButtonName(btnSetTunerUpKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second tuner-up slot.
        /// </summary>
        private void btnSetTunerUpKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerUpKey2,
                ButtonName = GetButtonName(btnSetTunerUpKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third tuner-up slot.
        /// </summary>
        private void btnSetTunerUpKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerUpKey3,
                ButtonName = GetButtonName(btnSetTunerUpKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first tuner-down key slot.
        /// </summary>
        private void btnSetTunerDownKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerDownKey,
                ButtonName = GetButtonName(btnSetTunerDownKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second tuner-down slot.
        /// </summary>
        private void btnSetTunerDownKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerDownKey2,
                ButtonName = GetButtonName(btnSetTunerDownKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third tuner-down slot.
        /// </summary>
        private void btnSetTunerDownKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerDownKey3,
                ButtonName = GetButtonName(btnSetTunerDownKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Tuner axis capture, with the tuner reverse checkbox attached as ReverseButton.
        /// </summary>
        private void btnSetTunerAxis_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerAxis,
                ListenForAxis = true,
                ReverseButton = chkTunerReverseAxis,
                ButtonName = GetButtonName(btnSetTunerAxis)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// The second tuner axis slot shares the tuner reverse checkbox with the other two.
        /// </summary>
        private void btnSetTunerAxis2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerAxis2,
                ListenForAxis = true,
                ReverseButton = chkTunerReverseAxis,
                ButtonName = GetButtonName(btnSetTunerAxis2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third tuner axis slot, same shared tuner reverse checkbox.
        /// </summary>
        private void btnSetTunerAxis3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetTunerAxis3,
                ListenForAxis = true,
                ReverseButton = chkTunerReverseAxis,
                ButtonName = GetButtonName(btnSetTunerAxis3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first range-up key slot.
        /// </summary>
        private void btnSetRangeUpKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeUpKey,
                ButtonName = GetButtonName(btnSetRangeUpKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second range-up slot.
        /// </summary>
        private void btnSetRangeUpKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeUpKey2,
                ButtonName = GetButtonName(btnSetRangeUpKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third range-up slot.
        /// </summary>
        private void btnSetRangeUpKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeUpKey3,
                ButtonName = GetButtonName(btnSetRangeUpKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first range-down key slot.
        /// </summary>
        private void btnSetRangeDownKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeDownKey,
                ButtonName = GetButtonName(btnSetRangeDownKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second range-down slot.
        /// </summary>
        private void btnSetRangeDownKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeDownKey2,
                ButtonName = GetButtonName(btnSetRangeDownKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third range-down slot.
        /// </summary>
        private void btnSetRangeDownKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeDownKey3,
                ButtonName = GetButtonName(btnSetRangeDownKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Range axis capture, with the range reverse checkbox as ReverseButton.
        /// </summary>
        private void btnSetRangeAxis_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeAxis,
                ListenForAxis = true,
                ReverseButton = chkRangeReverseAxis,
                ButtonName = GetButtonName(btnSetRangeAxis)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// The second range axis slot shares the range reverse checkbox.
        /// </summary>
        private void btnSetRangeAxis2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeAxis2,
                ListenForAxis = true,
                ReverseButton = chkRangeReverseAxis,
                ButtonName = GetButtonName(btnSetRangeAxis2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third range axis slot, same shared range reverse checkbox.
        /// </summary>
        private void btnSetRangeAxis3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetRangeAxis3,
                ListenForAxis = true,
                ReverseButton = chkRangeReverseAxis,
                ButtonName = GetButtonName(btnSetRangeAxis3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first like key slot.
        /// </summary>
        private void btnSetLikeKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetLikeKey,
                ButtonName = GetButtonName(btnSetLikeKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second like slot.
        /// </summary>
        private void btnSetLikeKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetLikeKey2,
                ButtonName = GetButtonName(btnSetLikeKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third like slot.
        /// </summary>
        private void btnSetLikeKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetLikeKey3,
                ButtonName = GetButtonName(btnSetLikeKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first favorite key slot.
        /// </summary>
        private void btnSetFavoriteKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetFavoriteKey,
                ButtonName = GetButtonName(btnSetFavoriteKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second favorite slot.
        /// </summary>
        private void btnSetFavoriteKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetFavoriteKey2,
                ButtonName = GetButtonName(btnSetFavoriteKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Third favorite slot.
        /// </summary>
        private void btnSetFavoriteKey3_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetFavoriteKey3,
                ButtonName = GetButtonName(btnSetFavoriteKey3)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts capture for the first power key slot. Unlike the other actions, power has two
        /// slots here.
        /// </summary>
        private void btnSetPowerKey_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPowerKey,
                ButtonName = GetButtonName(btnSetPowerKey)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }

        /// <summary>
        /// Second and last power key slot.
        /// </summary>
        private void btnSetPowerKey2_Click(object sender, EventArgs e)
        {
            var btnListen = new ListenButton
            {
                SetButton = btnSetPowerKey2,
                ButtonName = GetButtonName(btnSetPowerKey2)
            };

            contextMenuStripBindings.Tag = btnListen;
            contextMenuStripBindings.Show(Cursor.Position);
        }
    }
}
