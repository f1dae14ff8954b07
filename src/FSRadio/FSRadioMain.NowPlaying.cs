/*
 * Drives internet-radio playback and the radio and Spotify now-playing panels of the main form.
 * PlayStation switches the VLC media to a new station, SetCurrentStation fills the shared
 * RadioStatus from it, and SetMetaRadio redraws every radio control from that state and the power
 * flags. VLC metadata events feed the now-playing text and station artwork back into RadioStatus
 * and the radio panel, while the Spotify setters and a background image download update the
 * Spotify panel. A background worker rebuilds lstRadio from the stations in range, adding,
 * updating and removing items while reporting progress. Most methods first check InvokeRequired
 * and re-enter themselves on the UI thread through Invoke, falling back to a default value or
 * doing nothing if that call throws.
 */
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using Image = System.Drawing.Image;
using LibVLCSharp.Shared;
using Resources = FSRadio.Properties.Resources;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {

        /// <summary>
        /// Switches playback to a station. When the station is already current, or the form is
        /// closing, the player is missing or station is null, it hands off to StartInternetPlayer
        /// with addPlay and force instead. Calls from other threads are replayed on the UI thread;
        /// if that Invoke throws, the current RadioStatus is returned unchanged. Both paths return
        /// the shared RadioStatus as it stands after the call.
        /// </summary>
        public RadioStatus PlayStation(RadioStation station, bool addPlay = true, bool ignoreStop = false, bool force = false)
        {
            if (InvokeRequired)
            {
                try
                {
                    return (RadioStatus)this.Invoke(new PlayStationDelegate(PlayStation), new object[] { station, addPlay, ignoreStop, force });
                }
                catch (Exception) { return this.RadioStatus; }
            }
            else
            {
                if (!IsClosing && _playerVLC != null && station != null)
                {
                    // A new station is detected by stationuuid, not by reference, so passing
                    // another object for the current station takes the else branch and only
                    // restarts the player.
                    if (this.RadioStatus.radio.station == null || !this.RadioStatus.radio.station.stationuuid.Equals(station.stationuuid))
                    {
                        try
                        {
                            // When Spotify was the active source and the favorites panel is not
                            // showing, the radio panel is brought forward in its place, and the
                            // favorites panel is laid over it again if the favorites toggle is
                            // checked.
                            if ((this.RadioStatus.spotify.playstate == SpotifyState.Playing) || (this.RadioStatus.spotify.playstate == SpotifyState.Paused))
                            {
                                if (!pnlFavorites.Visible)
                                {
                                    pnlSpotify.Visible = false;
                                    pnlSpotify.SendToBack();
                                    pnlRadio.Visible = true;
                                    pnlRadio.BringToFront();
                                    lstRadio.Focus();
                                    if (btnFavorites.Checked)
                                    {
                                        pnlFavorites.Visible = true;
                                        pnlFavorites.BringToFront();
                                        lstFavorites.Focus();
                                    }
                                    ShowNewMail();
                                }
                            }
                            // Spotify is paused and LastPlayer reset before the new media is
                            // built, so the two sources do not play at once.
                            PauseSpotify();
                            LastPlayer = StationType.None;
                            // The previous media is disposed before being replaced, and the
                            // MetaChanged handler is attached only to the new one, so
                            // Media_MetaChanged reads metadata from the current stream.
                            _media?.Dispose();
                            _media = new Media(_libVLC, station.url, FromType.FromLocation);
                            _media.MetaChanged += Media_MetaChanged;
                            // Clearing the now-playing text before SetCurrentStation makes the
                            // panel title start as the bare station name instead of keeping the
                            // last track of the previous station.
                            RadioStatus.radio.nowPlaying = string.Empty;
                            SetCurrentStation(station);
                            // Persisting the station uuid and type in Settings records this
                            // station as the last one played.
                            Settings.LastStation = station != null ? station.stationuuid : string.Empty;
                            Settings.LastPlayedStationType = StationType.Internet;
                            IsPlayerPaused = false;
                            // The reception check is skipped while buffering. Otherwise the
                            // station is muted when the distance effect is enabled and its
                            // distance exceeds 1.2 times the line of sight (Math.Max(1, 1.2) is
                            // 1.2): a line of sight of 100 NM allows up to 120 NM, so a station
                            // 130 NM away is muted. IsPlayerPaused was just set to false, so that
                            // term is true here.
                            if (!IsBuffering)
                            {
                                var distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);
                                var LOS = Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude) * Math.Max(1, 1.2);
                                SetRadioMute(!IsPlayerPaused && Settings.EnableRadioDistanceFailureEffect && distance > LOS);
                            }
                            try
                            {
                                // Failure to create the player is ignored so the tuner sync and
                                // SendRadioStatus below still run.
                                CreateMediaPlayer(_media);
                            }
                            catch (Exception) { }
                            // GetSelectedRadio returns -1 when nothing is selected; otherwise the
                            // tuning knob is turned to the angle for that list index.
                            int tunerIndex = GetSelectedRadio();
                            if (tunerIndex != -1)
                            {
                                btnTune.SetRotationWithoutEvent(GetTunerRotation(tunerIndex));
                            }

                            SendRadioStatus();
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        StartInternetPlayer(addPlay, force);
                    }
                }
                else
                {
                    StartInternetPlayer(addPlay, force);
                }
                return this.RadioStatus;
            }
        }

        /// <summary>
        /// Handles VLC metadata changes for the current stream. An ArtworkURL change downloads the
        /// image and applies it as the station artwork; a NowPlaying change stores the text in
        /// RadioStatus and updates the panel title through Invoke. Other metadata types and empty
        /// values are ignored.
        /// </summary>
        private void Media_MetaChanged(object sender, MediaMetaChangedEventArgs e)
        {
            // "favicon" holds the value of whichever metadata field changed, not only the artwork
            // URL. VLC raises this inside Play while holding the player's lock, so the media is read
            // from _media: asking the player for it waits on that lock forever off Windows.
            string favicon = _media.Meta(e.MetadataType);
            string title = _media.Meta(MetadataType.Title);

            if (!string.IsNullOrEmpty(favicon))
            {
                if (e.MetadataType == MetadataType.ArtworkURL)
                {
                    // The favicon field is written only after a successful download, so a URL
                    // whose image could not be loaded is tried again the next time VLC reports it.
                    if (this.RadioStatus.radio.station.favicon != favicon)
                    {
                        // The download runs synchronously inside this handler and passes the
                        // station homepage alongside the URL.
                        var image = Tools.DownloadImageFromUrl(favicon, this.RadioStatus.radio.station.stationuuid, ArtworkType.RadioStation, this.RadioStatus.radio.station.homepage);
                        if (image != null)
                        {
                            this.RadioStatus.radio.station.favicon = favicon;
                            pnlMetaRadio.Artwork = image;
                            SetMetaGps();
                            try
                            {
                                UpdateFIP();
                            }
                            catch (Exception) { }
                            SendRadioStatus();
                        }
                    }
                }
                else
                if (e.MetadataType == MetadataType.NowPlaying)
                {
                    // Now-playing text equal to the media's Title metadata is skipped, leaving
                    // RadioStatus and the panel untouched.
                    if (!favicon.Equals(title))
                    {
                        this.RadioStatus.radio.nowPlaying = favicon;
                        SendRadioStatus();
                        // Example: station "Jazz One" with now playing "Artist - Song" gives "Jazz
                        // One - Artist - Song"; with no current station only the now-playing text
                        // is used.
                        title = (this.RadioStatus.radio.station != null ? this.RadioStatus.radio.station.name + " - " : string.Empty) + this.RadioStatus.radio.nowPlaying;
                        Invoke(new MethodInvoker(() =>
                        {
                            // Compared before setting so UpdateFIP runs only when the visible
                            // title actually changes.
                            if (pnlMetaRadio.Title != title)
                            {
                                pnlMetaRadio.Title = title;
                                try
                                {
                                    UpdateFIP();
                                }
                                catch (Exception) { }
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Starts a background download of Spotify artwork for url, keyed by uuid and type. The
        /// panel's Tag remembers the last requested URL, so a repeated call with the same URL
        /// starts no second download; a null or empty URL shows the Spotify icon instead. On the UI
        /// thread SetMetaGps runs in every case.
        /// </summary>
        public void SetSpotifyArtwork(string url, string uuid, ArtworkType type)
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetSpotifyArtworkDelegate(SetSpotifyArtwork), new object[] { url, uuid, type });
                }
                catch (Exception) { }
            }
            else
            {
                if (!string.IsNullOrEmpty(url))
                {
                    if ((pnlMetaSpotify.Tag == null) || (pnlMetaSpotify.Tag.ToString() != url))
                    {
                        pnlMetaSpotify.Tag = url;
                        // Each download gets its own worker at lowest thread priority, registered
                        // in faviconBackgroundWorkers like the station logo workers; the result
                        // arrives in SpotifyBackgroundWorker_RunWorkerCompleted.
                        var backgroundWorkerSpotify = new AbortableBackgroundWorker
                        {
                            Priority = ThreadPriority.Lowest
                        };
                        backgroundWorkerSpotify.DoWork += SpotifyBackgroundWorker_DoWork;
                        backgroundWorkerSpotify.RunWorkerCompleted += SpotifyBackgroundWorker_RunWorkerCompleted;
                        faviconBackgroundWorkers.Add(backgroundWorkerSpotify);
                        backgroundWorkerSpotify.RunWorkerAsync(new ImageRequest { Url = url, Uuid = uuid, Type = type });
                    }
                }
                else
                {
                    pnlMetaSpotify.Artwork = GetSpotifyIcon();
                }
                SetMetaGps();
            }
        }

        /// <summary>
        /// Applies the downloaded Spotify artwork on the UI thread, only when the worker was not
        /// cancelled and the result is a Bitmap; any exception from the Invoke or the check is
        /// swallowed.
        /// </summary>
        private void SpotifyBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    if (!e.Cancelled && e.Result.GetType() == typeof(Bitmap))
                    {
                        SetSpotifyArtwork((Image)e.Result);
                    }
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on the worker thread; the ImageRequest built in SetSpotifyArtwork carries URL, uuid
        /// and artwork type, and the downloaded image becomes the worker result.
        /// </summary>
        private void SpotifyBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ImageRequest request = (ImageRequest)e.Argument;
            e.Result = Tools.DownloadImageFromUrl(request.Url, request.Uuid, request.Type);
        }

        /// <summary>
        /// The reference comparison skips the assignment and SetMetaGps when the same image object
        /// is passed again.
        /// </summary>
        public void SetSpotifyArtwork(Image image)
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new ImagePropertySetDelegate(SetSpotifyArtwork), new object[] { image });
                }
                catch (Exception) { }
            }
            else
            {
                if (pnlMetaSpotify.Artwork != image)
                {
                    pnlMetaSpotify.Artwork = image;
                    SetMetaGps();
                }
            }
        }


        /// <summary>
        /// The artist is kept in the panel's Description field, which GetSpotifyArtist reads back.
        /// Like the other Spotify setters, it writes and calls SetMetaGps only when the value
        /// changes.
        /// </summary>
        public void SetSpotifyArtist(string artist)
        { 
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new StringPropertySetDelegate(SetSpotifyArtist), new object[] { artist });
                }
                catch (Exception) { }
            }
            else
            {
                if (pnlMetaSpotify.Description != artist)
                {
                    pnlMetaSpotify.Description = artist;
                    SetMetaGps();
                }
            }
        }

        /// <summary>
        /// The Spotify description is shown in the panel's Tags field.
        /// </summary>
        public void SetSpotifyDescription(string description)
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new StringPropertySetDelegate(SetSpotifyDescription), new object[] { description });
                }
                catch (Exception) { }
            }
            else
            {
                if (pnlMetaSpotify.Tags != description)
                {
                    pnlMetaSpotify.Tags = description;
                    SetMetaGps();
                }
            }
        }
        public void SetSpotifyTitle(string title)
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new StringPropertySetDelegate(SetSpotifyTitle), new object[] { title });
                }
                catch (Exception) { }
            }
            else
            {
                if (pnlMetaSpotify.Title != title)
                {
                    pnlMetaSpotify.Title = title;
                    SetMetaGps();
                }
            }
        }
        /// <summary>
        /// Reads the artist back from the panel's Description; returns an empty string if the
        /// UI-thread hop fails.
        /// </summary>
        public string GetSpotifyArtist()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (string)this.Invoke(new StringPropertyGetDelegate(GetSpotifyArtist));
                }
                catch (Exception) { return string.Empty; }
            }
            else
            {
                return pnlMetaSpotify.Description;
            }
        }
        /// <summary>
        /// Reads the title back from the Spotify panel, with an empty string if the UI-thread hop
        /// fails.
        /// </summary>
        public string GetSpotifyTitle()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (string)this.Invoke(new StringPropertyGetDelegate(GetSpotifyTitle));
                }
                catch (Exception) { return string.Empty; }
            }
            else
            {
                return pnlMetaSpotify.Title;
            }
        }

        /// <summary>
        /// Makes station the current radio station in RadioStatus and redraws the radio panel. A
        /// non-null station pauses Spotify and is written into a fresh RadioStation through
        /// PropertyCopier; addPlay is only passed along when re-invoking on the UI thread.
        /// </summary>
        private void SetCurrentStation(RadioStation station, bool addPlay = true)
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetPlayingDelegate(SetCurrentStation), new object[] { station, addPlay });
                }
                catch (Exception) { }
            }
            else
            {
                if (station != null)
                {
                    PauseSpotify();
                }
                // The first three cases cover every combination involving a null, so the uuid
                // comparison is reached only when both are non-null. Passing null while no station
                // is current still enters the block and resets playHistoryJson.
                if (((station == null && this.RadioStatus.radio.station == null) ||
                    (station == null && this.RadioStatus.radio.station != null) ||
                    (station != null && this.RadioStatus.radio.station == null) ||
                    (station.stationuuid != this.RadioStatus.radio.station.stationuuid)))
                {
                    if (station != null)
                    {
                        this.RadioStatus.radio.station = new RadioStation();
                        PropertyCopier<RadioStation, RadioStation>.Copy(station, this.RadioStatus.radio.station);
                        // Status, distance in nautical miles from the current position, play state
                        // and type are recomputed for the new station.
                        this.RadioStatus.status = GetRadioStatus();
                        this.RadioStatus.radio.station.distance = Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, station.geo_lat, station.geo_long, DistanceUnit.NauticalMiles);
                        this.RadioStatus.radio.playstate = GetPlayerStatus();
                        this.RadioStatus.radio.status = GetPlayerStatusText();
                        this.RadioStatus.type = StationType.Internet.ToString().ToLower();
                    }
                    else
                    {
                        // With no station, the play history becomes a Play holding only the
                        // current FlightId, serialized as JSON.
                        playHistoryJson = JsonConvert.SerializeObject(new Play() { FlightId = FlightId });
                    }

                    SendRadioStatus();

                    // The panel gets the station only when Settings.Power is on and either
                    // BatteryMaster, IsRunning and not Crashed all hold or there is no connection;
                    // otherwise SetMetaRadio receives null and blanks the station fields.
                    SetMetaRadio((Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)) ? station : null);
                }
            }
        }

        /// <summary>
        /// Checks InvokeRequired on pnlMetaRadio but re-invokes through the form; either way the
        /// description is set on the UI thread before SetMetaGps.
        /// </summary>
        private void SetMetaDescription(string text)
        {
            if (pnlMetaRadio.InvokeRequired)
            {
                try
                {
                    this.Invoke(new StringPropertySetDelegate(SetMetaDescription), new object[] { text });
                }
                catch (Exception) { }
            }
            else
            {
                pnlMetaRadio.Description = text;
                SetMetaGps();
            }
        }

        /// <summary>
        /// Redraws the radio controls from station and the power state. The recurring
        /// "(BatteryMaster &amp;&amp; IsRunning &amp;&amp; !Crashed) || !IsConnected" is the power
        /// condition; most buttons need it plus Settings.Power and are written only when their
        /// value differs. refreshFIP records whether anything visible changed so UpdateFIP runs
        /// once at the end, and SetMetaGps runs last. A null station clears title, description,
        /// tags and artwork.
        /// </summary>
        private void SetMetaRadio(RadioStation station)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new SetMetaRadioDelegate(SetMetaRadio), new object[] { station });
                }
                catch (Exception) { }
            }
            else
            {
                bool refreshFIP = false;

                // The three power buttons share one enabled state, and btnPowerSpotify stands in
                // for all three in the comparison.
                if (btnPowerSpotify.Enabled!= ((BatteryMaster && IsRunning && !Crashed) || !IsConnected))
                {
                    btnPowerRadio.Enabled = btnPowerGps.Enabled = btnPowerSpotify.Enabled = (BatteryMaster && IsRunning && !Crashed) || !IsConnected;
                    refreshFIP = true;
                }
                if (btnRefreshStationList.Enabled != (Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
                {
                    btnRefreshStationList.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                }
                // btnRadioSelect changes only when its enabled state differs from Settings.Power,
                // the power condition holds and webView21 is hidden; when any of these fails it
                // keeps its previous state.
                if (btnRadioSelect.Enabled != Settings.Power)
                {
                    if (((BatteryMaster && IsRunning && !Crashed) || !IsConnected))
                    {
                        if (!webView21.Visible)
                        {
                            btnRadioSelect.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && !webView21.Visible;
                        }
                    }
                }


                // btnFavorite and btnPlayRadio also require a station with a non-empty
                // stationuuid.
                if (btnFavorite.Enabled != ((station != null && !string.IsNullOrEmpty(station.stationuuid)) && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
                {
                    btnFavorite.Enabled = (station != null && !string.IsNullOrEmpty(station.stationuuid)) && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                    refreshFIP = true;
                }

                if (btnFavorites.Enabled != (Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
                {
                    btnFavorites.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                    refreshFIP = true;
                }

                if (btnPlayRadio.Enabled != ((station != null && !string.IsNullOrEmpty(station.stationuuid)) && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
                {
                    btnPlayRadio.Enabled = (station != null && !string.IsNullOrEmpty(station.stationuuid)) && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                    refreshFIP = true;
                }
                // btnRadioVolume follows Settings.Power only while the power condition holds;
                // without it the volume knob keeps its previous enabled state.
                if (btnRadioVolume.Enabled != Settings.Power)
                {
                    if (((BatteryMaster && IsRunning && !Crashed) || !IsConnected))
                    {
                        btnRadioVolume.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                        refreshFIP = true;
                    }
                }

                bool rangeEnabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                btnRange.Enabled = rangeEnabled;
                if (rangeEnabled)
                {
                    btnRange.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                }

                if (btnTune.Enabled != (Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && (lstRadio.Items.Count > 0)))
                {
                    btnTune.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && (lstRadio.Items.Count > 0);
                    refreshFIP = true;
                }

                // The tuning knob moves one list entry per step: 360 degrees divided by the item
                // count, at least 1. For example 90 stations give 4 degrees, 500 stations would
                // give 0.72 and are raised to 1, and an empty list gives 0.
                btnTune.Step = btnTune.WheelStep = ((lstRadio.Items.Count > 0)) ? Math.Max(1, 360.0 / lstRadio.Items.Count) : 0;

                btnRadioVolume.Power = btnRadioVolume.Enabled;
                btnGpsVolume.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                btnGpsVolume.Power = Settings.Power && btnGpsVolume.Enabled;
                btnRange.Power = btnRange.Enabled;
                btnTune.Power = btnTune.Enabled;
                pnlMetaRadio.Power = Settings.Power && btnPowerSpotify.Enabled;
                pnlMetaGps.Power = Settings.Power && btnPowerGps.Enabled;
                // lstRadio stays hidden while a filter run is in progress; the filter worker's
                // completion handler redraws it afterwards.
                lstRadio.Visible = Settings.Power && btnPowerRadio.Enabled && !IsFiltering;
                lstFavorites.Visible = Settings.Power && btnPowerRadio.Enabled;
                // The play button shows "stop" while buffering, "pause" while VLC is playing and
                // not paused, a lit "play" when paused or stopped, and an unlit "play" when
                // disabled, closing or without a player.
                if ((btnPlayRadio.Enabled && IsBuffering))
                {
                    btnPlayRadio.Text = "stop";
                    btnPlayRadio.Power = true;
                }
                else if ((btnPlayRadio.Enabled && !IsClosing && _playerVLC != null && _playerVLC.State == VLCState.Playing && !IsPlayerPaused))
                {
                    btnPlayRadio.Text = "pause";
                    btnPlayRadio.Power = true;
                }
                else if ((btnPlayRadio.Enabled && !IsClosing && _playerVLC != null && (_playerVLC.State == VLCState.Paused || _playerVLC.State == VLCState.Stopped || IsPlayerPaused)))
                {
                    btnPlayRadio.Text =  "play";
                    btnPlayRadio.Power = true;
                }
                else
                {
                    btnPlayRadio.Text = "play";
                    btnPlayRadio.Power = false;
                }

                btnRadioSelect.Power = Settings.Power && btnRadioSelect.Enabled;
                btnPowerSpotify.Power = Settings.Power && btnPowerSpotify.Enabled;
                btnPowerRadio.Power = Settings.Power && btnPowerRadio.Enabled;
                // btnPowerSpotify.Power can differ from Settings.Power only when power is on but
                // btnPowerSpotify is disabled; then, if btnPowerRadio is enabled, its power is
                // reapplied and the GPS buttons follow it.
                if (btnPowerSpotify.Power != Settings.Power)
                {
                    if (btnPowerRadio.Enabled)
                    {
                        btnPowerRadio.Power = Settings.Power && btnPowerRadio.Enabled;
                        SetGpsButtons(btnPowerRadio.Power);
                    }
                }
                btnFavorites.Power = btnFavorites.Enabled;
                // The favorite button is lit only for a station marked favorite.
                if (btnFavorite.Power != (btnFavorite.Enabled && station != null && station.favorite))
                {
                    btnFavorite.Power = (btnFavorite.Enabled && station != null && station.favorite);
                    refreshFIP = true;
                }
                btnRadioVolume.Rotation = GetVolumeRotation(Settings.Volume);
                // The title is the station name, followed by " - " and the now-playing text when
                // there is any; without a station uuid it is empty.
                string text = (station != null && !string.IsNullOrEmpty(station.stationuuid)) ? station.name : string.Empty;
                if (!string.IsNullOrEmpty(this.RadioStatus.radio.nowPlaying) && station != null && !string.IsNullOrEmpty(station.stationuuid))
                {
                    text += (!string.IsNullOrEmpty(text) ? " - " : string.Empty) + this.RadioStatus.radio.nowPlaying;
                }
                if (pnlMetaRadio.Title != text)
                {
                    pnlMetaRadio.Title = text;
                    refreshFIP = true;
                }
                // NOSIGNAL while the player is muted and not paused; otherwise country, then " -
                // city" and ", statecode" when present, then ", state" when the state differs from
                // the country and city or statecode is missing. Example: "Germany", "Berlin", "BE"
                // gives "Germany - Berlin, BE"; country "Germany" with only state "Bavaria" gives
                // "Germany, Bavaria".
                var txt = (!IsClosing && _playerVLC != null && _playerVLC.Mute && !IsPlayerPaused) ? NOSIGNAL :
                    (station != null ? $"{station.country}" +
                    (!string.IsNullOrEmpty(station.city) ? " - " + station.city + (!string.IsNullOrEmpty(station.statecode) ? ", " + station.statecode : string.Empty) : string.Empty) +
                    (!string.IsNullOrEmpty(station.state) && !station.state.Equals(station.country) && (string.IsNullOrEmpty(station.city) || string.IsNullOrEmpty(station.statecode)) ? ", " + station.state : string.Empty) : string.Empty);
                // The description is left unchanged while buffering.
                if (pnlMetaRadio.Description != txt && !IsBuffering)
                {
                    pnlMetaRadio.Description = (!IsClosing && _playerVLC != null && _playerVLC.Mute && !IsPlayerPaused) ? NOSIGNAL :
                        (station != null ? $"{station.country}" +
                        (!string.IsNullOrEmpty(station.city) ? " - " + station.city + (!string.IsNullOrEmpty(station.statecode) ? ", " + station.statecode : string.Empty) : string.Empty) +
                        (!string.IsNullOrEmpty(station.state) && !station.state.Equals(station.country) && (string.IsNullOrEmpty(station.city) || string.IsNullOrEmpty(station.statecode)) ? ", " + station.state : string.Empty) : string.Empty);
                    refreshFIP = true;
                }
                // Tags join language and tags with " - " only when both are present, e.g. "english
                // - jazz".
                if (pnlMetaRadio.Tags != (station != null ? $"{station.language}" + (!string.IsNullOrEmpty(station.tags) ? (!string.IsNullOrEmpty(station.language) ? " - " : string.Empty) + station.tags : string.Empty) : string.Empty))
                {
                    pnlMetaRadio.Tags = station != null ? $"{station.language}" + (!string.IsNullOrEmpty(station.tags) ? (!string.IsNullOrEmpty(station.language) ? " - " : string.Empty) + station.tags : string.Empty) : string.Empty;
                    refreshFIP = true;
                }
                // A station whose uuid is not in imageListRadio but has a favicon URL gets its
                // artwork downloaded here on the UI thread; if the download fails the generic
                // RADIO image is shown and the tags line is cleared.
                if ((station != null) && (!imageListRadio.Images.Keys.Contains(station.stationuuid)) && (!string.IsNullOrEmpty(station.favicon)))
                {
                    var image = Tools.DownloadImageFromUrl(station.favicon, station.stationuuid, ArtworkType.RadioStation, station.homepage);
                    if (image != null)
                    {
                        pnlMetaRadio.Artwork = image;
                    }
                    else
                    {
                        pnlMetaRadio.Artwork = imageListRadioBig.Images[RADIO];
                        pnlMetaRadio.Tags = string.Empty;
                    }
                    if ((pnlMetaRadio.Tag == null) || (pnlMetaRadio.Tag.ToString() != station.favicon))
                    {
                        refreshFIP = true;
                    }
                }
                else
                {
                    // Otherwise the large image list supplies the station's image, or RADIO when
                    // it has none; with no station or no uuid the artwork is cleared.
                    pnlMetaRadio.Artwork = (station != null && !string.IsNullOrEmpty(station.stationuuid)) ? (imageListRadioBig.Images.Keys.Contains(station.stationuuid) ?
                        imageListRadioBig.Images[station.stationuuid] :
                        imageListRadioBig.Images[RADIO]) : null;
                    if ((pnlMetaRadio.Tag == null) || (station == null) || (pnlMetaRadio.Tag.ToString() != station.favicon))
                    {
                        refreshFIP = true;
                    }
                }
                // Tag keeps the favicon URL of this redraw, so the comparisons above can tell
                // whether the artwork source changed since the previous one.
                pnlMetaRadio.Tag = station != null ? station.favicon : null;
                // A station homepage gives the panel a hand cursor and a tooltip with the URL;
                // otherwise all tooltips of toolTipMetaData are removed.
                pnlMetaRadio.Cursor = station != null && !string.IsNullOrEmpty(station.homepage) ? Cursors.Hand : Cursors.Default;
                if (station != null && !string.IsNullOrEmpty(station.homepage))
                    pnlMetaRadio.SetToolTip(toolTipMetaData, station.homepage);
                else
                    toolTipMetaData.RemoveAll();
                if (refreshFIP)
                {
                    try
                    {
                        UpdateFIP();
                    }
                    catch (Exception) { }
                }
                SetMetaGps();
            }

        }

        /// <summary>
        /// Linear search of view for the item whose station has the same stationuuid; returns null
        /// when absent or when the UI-thread hop fails. station must be non-null, since its uuid is
        /// read for each item.
        /// </summary>
        private RadioListViewItem GetRadioListViewItem(ListView view, RadioStation station)
        {
            if (view.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)this.Invoke(new GetRadioListViewItemDelegate(GetRadioListViewItem), new object[] { view, station });
                }
                catch (Exception) { return null; }
            }
            else
            {
                for (int i = 0; i < view.Items.Count; i++)
                {
                    if (((RadioListViewItem)view.Items[i]).RadioStation.stationuuid.Equals(station.stationuuid))
                    {
                        return (RadioListViewItem)view.Items[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The same search limited to lstRadio; the filter worker uses it from its thread to choose
        /// between adding and updating an item.
        /// </summary>
        private RadioListViewItem GetRadioItem(RadioStation station)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)this.Invoke(new GetRadioItemDelegate(GetRadioItem), new object[] { station });
                }
                catch (Exception) { return null; }
            }
            else
            {
                for (int i = 0; i < lstRadio.Items.Count; i++)
                {
                    if (((RadioListViewItem)lstRadio.Items[i]).RadioStation.stationuuid.Equals(station.stationuuid))
                    {
                        return (RadioListViewItem)lstRadio.Items[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Indexes below 0 or at or past the item count return null instead of throwing.
        /// </summary>
        private RadioListViewItem GetRadioItemByIndex(int index)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)this.Invoke(new GetRadioItemByIndexDelegate(GetRadioItemByIndex), new object[] { index });
                }
                catch (Exception) { return null; }
            }
            else
            {
                return ((index >= 0) && (index < lstRadio.Items.Count)) ? (RadioListViewItem)lstRadio.Items[index] : null;
            }
        }

        /// <summary>
        /// Reads from lstPlaylists with the same bounds check, returning null when out of range.
        /// </summary>
        private SpotifyListViewItem GetSpotifyItemByIndex(int index)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)this.Invoke(new GetSpotifyItemByIndexDelegate(GetSpotifyItemByIndex), new object[] { index });
                }
                catch (Exception) { return null; }
            }
            else
            {
                return ((index >= 0) && (index < lstPlaylists.Items.Count)) ? (SpotifyListViewItem)lstPlaylists.Items[index] : null;
            }
        }

        /// <summary>
        /// Returns the focused item of view, or null when none is focused or it is not a
        /// RadioListViewItem.
        /// </summary>
        private RadioListViewItem GetFocusedItem(ListView view)
        {
            if (view.InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)this.Invoke(new GetFocusedItemDelegate(GetFocusedItem), new object[] { view });
                }
                catch (Exception) { return null; }
            }
            else
            {
                return (view.FocusedItem as RadioListViewItem);
            }
        }

        /// <summary>
        /// The filter worker uses this to remember the focused station before rebuilding the list.
        /// </summary>
        private RadioListViewItem GetFocusedRadioItem()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (RadioListViewItem)this.Invoke(new GetFocusedRadioItemDelegate(GetFocusedRadioItem));
                }
                catch (Exception) { return null; }
            }
            else
            {
                return (lstRadio.FocusedItem as RadioListViewItem);
            }
        }

        /// <summary>
        /// Writes only when the value differs, so repeated reports of the same percentage cause no
        /// redraw.
        /// </summary>
        private void SetProgressBarValue(NewProgressBar progressbar, int value)
        {
            if (progressbar.InvokeRequired)
            {
                try
                {
                    this.Invoke(new ProgressBarSetDelegate(SetProgressBarValue), new object[] { progressbar, value });
                }
                catch (Exception) { }

            }
            else
            {
                if (value != progressbar.Value)
                {
                    progressbar.Value = value;
                }
            }
        }

        /// <summary>
        /// Progress reports from the filter worker are forwarded to progressBarLoading on the UI
        /// thread.
        /// </summary>
        private void FilterStationsBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                SetProgressBarValue(progressBarLoading, e.ProgressPercentage);
            }));
        }

        /// <summary>
        /// Finishes a filter run on the UI thread: syncs the tuning knob to the selection, resumes
        /// drawing of lstRadio, hides the progress bar, shows the list if power allows, then
        /// redraws the radio panel from the current station. It runs whether the run completed or
        /// was cancelled.
        /// </summary>
        private void FilterStationsBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    int tunerIndex = GetSelectedRadio();
                    if (tunerIndex != -1)
                    {
                        btnTune.SetRotationWithoutEvent(GetTunerRotation(tunerIndex));
                    }
                    lstRadio.EndUpdate();
                    progressBarLoading.Visible = false;
                    progressBarLoading.SendToBack();
                    lstRadio.BringToFront();
                    lstRadio.Visible = Settings.Power && btnPowerRadio.Enabled;
                    SetMetaRadio(this.RadioStatus.radio.station);
                    try
                    {
                        UpdateFIP();
                    }
                    catch (Exception) { }
                }));
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Rebuilds lstRadio from the stations in range on the worker thread. IsFiltering is both
        /// the busy flag and the stop signal: each loop checks it after every step and stops once
        /// it is false. A true argument clears the list first, fetches logos and reselects the
        /// previously focused station; otherwise existing items are updated in place. Exceptions
        /// and a stopped run both mark the result cancelled.
        /// </summary>
        private void FilterStationsBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsFiltering = true;
            try
            {
                bool clear = (bool)e.Argument;
                // The range used for this run is remembered in old_range.
                old_range = Settings.Range;
                // The focused station is read before any clearing so it can be reselected
                // afterwards.
                var selected = GetFocusedRadioItem()?.RadioStation;

                if (clear)
                {
                    ClearRadioItems();
                }
                // With the distance failure effect enabled, stations farther in nautical miles
                // from the current GeoLocation than the line of sight from their elevation at the
                // current Altitude are dropped.
                var stations = this.RestController.GetRadioStationsInRange(GeoLocation, GetRange()).Where(s => !Settings.EnableRadioDistanceFailureEffect || Tools.DistanceBetween(s.geo_lat, s.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles) <= Tools.LineofSight(s.elevation, Altitude)).ToList();
                if (stations != null)
                {
                    // Orphans are existing items whose stationuuid is absent from the new result;
                    // they are removed after the additions and updates.
                    var orphanItems = new List<RadioListViewItem>();
                    int count_old = GetRadioItemCount();
                    for (int i = 0; i < count_old; i++)
                    {
                        RadioListViewItem item = GetRadioItemByIndex(i);
                        if (stations.Where(radio => radio.stationuuid == item.RadioStation.stationuuid).FirstOrDefault() == null)
                            orphanItems.Add(item);
                        if (!IsFiltering)
                            break;
                    }
                    // Progress counts both loops: 40 stations and 10 orphans give 50 steps, so
                    // after 25 steps 50 is reported, and truncation makes 1 of 3 steps report 33.
                    // With no stations and no orphans neither loop runs, so the division never
                    // sees a zero count.
                    int count_new = stations.Count + orphanItems.Count;
                    int counter = 0;

                    if(IsFiltering)
                    foreach (var s in stations)
                    {
                        var dist = Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, s.geo_lat, s.geo_long, DistanceUnit.NauticalMiles);
                        var item = GetRadioItem(s);
                        if (item == null)
                        {
                            item = AddStationToRadioListView(s, dist);
                        }
                        else
                        {
                            // Existing items only get their distance text refreshed, formatted
                            // with one decimal, e.g. "12.3 NM".
                            SetRadioItemText(item, $"{dist:N1} NM", dist);
                        }
                        // Logos are fetched only on a full rebuild, one worker per station with a
                        // favicon, each registered in faviconBackgroundWorkers.
                        if (clear && !string.IsNullOrEmpty(s.favicon))
                        {
                            var backgroundWorkerLogo = new AbortableBackgroundWorker();
                            backgroundWorkerLogo.DoWork += backgroundWorkerLogo_DoWork;
                            backgroundWorkerLogo.RunWorkerCompleted += backgroundWorkerLogo_RunWorkerCompleted;
                            faviconBackgroundWorkers.Add(backgroundWorkerLogo);
                            backgroundWorkerLogo.RunWorkerAsync(item);
                        }
                        counter++;
                        filterStationsBackgroundWorker.ReportProgress((int)(counter * 100.0 / count_new), null);
                        if (!IsFiltering)
                            break;
                    }
                    if(IsFiltering)
                    foreach (RadioListViewItem item in orphanItems)
                    {
                        RemoveRadioItem(item);
                        counter++;
                        filterStationsBackgroundWorker.ReportProgress((int)(counter * 100.0 / count_new), null);
                        if (!IsFiltering)
                            break;
                    }
                    if (IsFiltering)
                    {
                        // Sorting happens only when the run was not stopped; on a full rebuild the
                        // previously focused station is then selected again and scrolled into view
                        // if it survived the filter.
                        SortRadioItems();
                        if (clear && selected != null)
                        {
                            var item = GetRadioItem(selected);
                            if (item != null)
                            {
                                item.Selected = true;
                                EnsureRadioItemVisible(item.Index);
                            }
                        }
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
                // An interrupted worker thread ends the run as cancelled.
                e.Cancel = true;
            }
            catch (Exception) 
            {
                e.Cancel = true;
            }
            // A run stopped by IsFiltering becoming false is reported as cancelled even without an
            // exception.
            if (!IsFiltering)
                e.Cancel = true;
            // Reset last, so the completion handler's SetMetaRadio call can make lstRadio visible
            // again.
            IsFiltering = false;
        }

        /// <summary>
        /// Returns the live item collection of lstRadio, or null if the UI-thread hop fails.
        /// </summary>
        private ListView.ListViewItemCollection GetRadioItems()
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (ListView.ListViewItemCollection)this.Invoke(new GetRadioItemsDelegate(GetRadioItems));
                }
                catch (Exception) { return null; }
            }
            else
            {
                return lstRadio.Items;
            }
        }

        /// <summary>
        /// A failed UI-thread hop is ignored and the item stays in the list.
        /// </summary>
        private void RemoveRadioItem(ListViewItem item)
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    this.Invoke(new RemoveRadioItemDelegate(RemoveRadioItem), new object[] { item });
                }
                catch (Exception) { }
                return;
            }
            else
            {
                lstRadio.Items.Remove(item);
            }
        }

        /// <summary>
        /// Returns 0 if the UI-thread hop fails, which makes the filter worker's orphan scan see an
        /// empty list.
        /// </summary>
        private int GetRadioItemCount()
        {
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (int)this.Invoke(new IntPropertyGetDelegate(GetRadioItemCount));
                }
                catch (Exception) { return 0; }
            }
            else
            {
                return lstRadio.Items.Count;
            }
        }
    }
}
