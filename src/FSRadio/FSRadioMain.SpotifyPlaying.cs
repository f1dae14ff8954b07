/*
 * Drives the Spotify side of the main form and also holds the view-menu handlers for the station
 * and favorites lists. CheckSpotify polls the Spotify Web API for the current playback, waits out
 * any retry-after delay, and folds the answer into the shared RadioStatus: device, play state,
 * volume, repeat and shuffle. It then hands the playback to SetSpotifyPlaying, which does a full
 * refresh on a track, state or context change and only updates the position otherwise. A full
 * refresh resolves the context, refills or clears the queue, builds a SpotifyTrack, may record a
 * play for the current flight, and broadcasts the status. Methods that touch controls re-invoke
 * themselves on the UI thread first, and PauseSpotify and StartSpotify run their work through
 * Invoke.
 */
using FSRadio.Properties;
using GMap.NET;
using GMap.NET.WindowsForms;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Taskbar;
using Newtonsoft.Json;
using RestSharp;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using Point = System.Drawing.Point;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Items whose names end in 1 belong to the favorites menu, as its Opening handler checks
        /// them against lstFavorites; this one switches the favorites list to tiles.
        /// </summary>
        private void tileToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SetFavoritesView(View.Tile);
        }

        /// <summary>
        /// Items without the suffix belong to the stations menu. Each one goes through SetRadioView
        /// so that the control and the saved setting change together.
        /// </summary>
        private void listToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetRadioView(View.List);
        }

        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetRadioView(View.Details);
        }

        private void largeIconToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetRadioView(View.LargeIcon);
        }

        private void smallIconToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetRadioView(View.SmallIcon);
        }

        private void tileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetRadioView(View.Tile);
        }

        /// <summary>
        /// Sets the list view and also writes it to Settings.RadioListView, so the chosen view is
        /// kept in settings as well as shown.
        /// </summary>
        private void SetRadioView(View view)
        {
            lstRadio.View = view;
            Settings.RadioListView = view;
        }
        /// <summary>
        /// Does the same for the favorites list, storing the choice in Settings.FavoritesListView.
        /// </summary>
        private void SetFavoritesView(View view)
        {
            lstFavorites.View = view;
            Settings.FavoritesListView = view;
        }

        /// <summary>
        /// The check marks are rebuilt each time the menu opens, so they match the current view
        /// even if it was changed elsewhere.
        /// </summary>
        private void contextMenuStripStations_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            listToolStripMenuItem.Checked = lstRadio.View == View.List;
            detailsToolStripMenuItem.Checked = lstRadio.View == View.Details;
            largeIconToolStripMenuItem.Checked = lstRadio.View == View.LargeIcon;
            smallIconToolStripMenuItem.Checked = lstRadio.View == View.SmallIcon;
            tileToolStripMenuItem.Checked = lstRadio.View == View.Tile;
            // The favorite mark reads the station held in the menu's Tag. A null Tag leaves it
            // unchecked, and the cast expects the Tag to be a RadioStation.
            favoriteToolStripMenuItem.Checked = contextMenuStripStations.Tag != null && ((RadioStation)contextMenuStripStations.Tag).favorite;
        }

        private void contextMenuStripFavorites_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            listToolStripMenuItem1.Checked = lstFavorites.View == View.List;
            detailsToolStripMenuItem1.Checked = lstFavorites.View == View.Details;
            largeIconToolStripMenuItem1.Checked = lstFavorites.View == View.LargeIcon;
            smallIconToolStripMenuItem1.Checked = lstFavorites.View == View.SmallIcon;
            tileToolStripMenuItem1.Checked = lstFavorites.View == View.Tile;
        }

        /// <summary>
        /// While the background worker is busy the timer stays enabled and tries again on its next
        /// tick. Once the worker is idle, the timer disables itself so the filter runs once per
        /// arming.
        /// </summary>
        private void filterStationsTimer_Tick(object sender, EventArgs e)
        {
            if (!filterStationsBackgroundWorker.IsBusy)
            {
                filterStationsTimer.Enabled = false;
                // The timer's Tag must hold a boxed bool; it is passed on to FilterStations.
                FilterStations((bool)filterStationsTimer.Tag);
            }
        }

        /// <summary>
        /// A player disconnect clears the current station; the Result code is not looked at.
        /// </summary>
        private void AxWindowsMediaPlayer1_Disconnect(int Result)
        {
            SetCurrentStation(null, true);
        }

        /// <summary>
        /// Joins the artist names with a comma and a space. For example, two artists "A" and "B"
        /// give "A, B", and an empty list gives an empty string.
        /// </summary>
        static public string TrackArtist(List<SimpleArtist> artists)
        {
            List<string> names = new List<string>();
            foreach (SimpleArtist artist in artists)
            {
                names.Add(artist.Name);
            }
            return string.Join(", ", names);
        }

        private void timerKeepAlive_Tick(object sender, EventArgs e)
        {
            // Keep-alives are sent only while ConnectionId is non-zero, the same test
            // SetSpotifyPlaying uses before recording plays.
            if (ConnectionId != 0)
            {
                RestController.KeepAlive(ConnectionId);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke, which blocks the caller until it finishes. It acts
        /// only when the API client exists and the stored play state is Playing.
        /// RadioStatus.spotify.playstate is not changed here; the next CheckSpotify poll sees the
        /// pause and sets Paused.
        /// </summary>
        public void PauseSpotify()
        {
            Invoke(new MethodInvoker(() =>
            {
                if (SpotifyAPI != null && RadioStatus.spotify.playstate != SpotifyState.Error && RadioStatus.spotify.playstate != SpotifyState.Closed && RadioStatus.spotify.playstate == SpotifyState.Playing)
                {
                    // Spotify is recorded as the last player before playback is paused.
                    LastPlayer = StationType.Spotify;
                    btnPlay.Text = "play";
                    SpotifyAPI.PausePlayback();
                    if (RadioStatus.spotify.track != null)
                    {
                        SetSpotifyMetaData(RadioStatus);
                    }
                }
            }
            ));
        }

        /// <summary>
        /// Resumes only when the stored state is not Error, Closed or Playing, on the device id
        /// kept from the last poll. Passing addPlay as false sets IsSpotifyResumingFromMenus.
        /// SetSpotifyPlaying reads that flag to skip recording a play for the resumed track, then
        /// clears it after its next full refresh.
        /// </summary>
        public void StartSpotify(bool addPlay = true)
        {
            Invoke(new MethodInvoker(() =>
            {
                if (SpotifyAPI != null && RadioStatus.spotify.playstate != SpotifyState.Error && RadioStatus.spotify.playstate != SpotifyState.Closed && RadioStatus.spotify.playstate != SpotifyState.Playing)
                {
                    IsSpotifyResumingFromMenus = !addPlay;
                    LastPlayer = StationType.None;
                    btnPlay.Text = "pause";
                    // Clearing LastStation and storing Spotify as the last type marks Spotify, not
                    // an internet station, as the source to restore.
                    Settings.LastStation = string.Empty;
                    Settings.LastPlayedStationType = StationType.Spotify;
                    SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid);
                    RadioStatus.type = StationType.Spotify.ToString().ToLower();
                }
            }
            ));
        }
        /// <summary>
        /// Shows a countdown in place of track details while the API asks the app to wait. Called
        /// off the UI thread, it re-invokes itself through Invoke, and any exception from that call
        /// is swallowed.
        /// </summary>
        void SetSpotifyMetaDataWait(int retryAfter)
        {
            // Make sure we're on the UI thread
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new IntPropertySetDelegate(SetSpotifyMetaDataWait), new object[] { retryAfter });
                }
                catch (Exception) { }
            }
            else
            {
                // For example, 3725 seconds formats as "01h:02m:05s".
                TimeSpan time = TimeSpan.FromSeconds(retryAfter);
                string formatted = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                        time.Hours,
                        time.Minutes,
                        time.Seconds);

                // Artwork and description are blanked, so no stale track details stay next to the
                // countdown.
                SetSpotifyArtwork(string.Empty, string.Empty, ArtworkType.Album);
                SetSpotifyArtist($"Retrying in {formatted}");
                SetSpotifyTitle("Please Wait");
                SetSpotifyDescription(string.Empty);
                SetSpotifyButtons(RadioStatus);
                SetMetaGps();
            }
        }

        /// <summary>
        /// A null status or a null track gives blank artwork, artist, title and description.
        /// CheckSpotify passes null this way when no device is active.
        /// </summary>
        void SetSpotifyMetaData(RadioStatus status)
        {
            // Make sure we're on the UI thread
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new RadioStatusDelegate(SetSpotifyMetaData), new object[] { status });
                }
                catch (Exception) { }
            }
            else
            {
                SetSpotifyArtwork(status != null && status.spotify.track != null ? status.spotify.track.favicon : string.Empty, status != null && status.spotify.track != null ? status.spotify.track.uri : string.Empty, ArtworkType.Album);
                SetSpotifyArtist((status != null && status.spotify.track != null ? status.spotify.track.artist : string.Empty));
                SetSpotifyTitle(status != null && status.spotify.track != null ? status.spotify.track.title : string.Empty);
                var description = status != null && status.spotify.track != null ? status.spotify.track.album : string.Empty;

                // When the release date parses, its year is added to the album name. For example,
                // album "X" with date "2019-05-03" gives "X (2019)". A date that does not parse
                // leaves the album name as it is.
                if (status != null && status.spotify.track != null && !string.IsNullOrEmpty(status.spotify.track.date))
                {
                    DateTime releaseDate;
                    if (DateTime.TryParse(status.spotify.track.date, out releaseDate))
                    {
                        description = string.Format("{0} ({1})", description, releaseDate.Year);
                    }
                }

                SetSpotifyDescription(description);
                SetSpotifyButtons(status);

                SetMetaGps();
            }
        }

        /// <summary>
        /// The number of seconds to wait before polling again, taken from the API's retry-after
        /// value; 0 lets every call poll.
        /// </summary>
        public int RetryAfter { get; set; }
        /// <summary>
        /// Holds the error message from a failed device lookup, and is cleared on every successful
        /// playback read.
        /// </summary>
        public string SpotifyError { get; set; }
        /// <summary>
        /// True for the length of a CheckSpotify run.
        /// </summary>
        bool IsGettingSpotifyInfo { get; set; }
        /// <summary>
        /// Polls Spotify once: it reads the playback, fixes the device, syncs volume, repeat and
        /// shuffle, updates the play state, and then calls SetSpotifyPlaying and
        /// SetSpotifyMetaData. If the API client is null, nothing happens apart from the flag.
        /// </summary>
        private void CheckSpotify()
        {
            IsGettingSpotifyInfo = true;
            if (SpotifyAPI != null)
            {
                bool playstateChanged = false;

                // A poll happens on the first call, or once RetryAfter seconds have passed since
                // checkTime. Otherwise the else branch only shows the remaining wait.
                if (!checkTime.HasValue || (DateTime.Now - checkTime.Value).TotalSeconds >= RetryAfter)
                {
                    RetryAfter = 0;
                    checkTime = DateTime.Now;
                    PlaybackContext playing = SpotifyAPI.GetPlayback();
                    // A null playback or a positive RetryAfter both count as an error. The track
                    // is cleared and the countdown shown on every such poll.
                    if (playing == null || playing.RetryAfter > 0)
                    {
                        if (playing != null)
                        {
                            RetryAfter = playing.RetryAfter;
                        }
                        // The status and the FIP are sent only on the change into Error, so
                        // repeated failures do not broadcast again.
                        if (RadioStatus.spotify.playstate != SpotifyState.Error)
                        {
                            RadioStatus.spotify.playstate = SpotifyState.Error;

                            playstateChanged = true;

                            SendRadioStatus();
                            try
                            {
                                UpdateFIP();
                            }
                            catch (Exception) { }
                        }
                        RadioStatus.spotify.track = null;
                        SetSpotifyMetaDataWait(RetryAfter);
                    }
                    else if (playing != null)
                    {
                        RetryAfter = 0;
                        SpotifyError = string.Empty;

                        // When the playback has no device, the device list is fetched and the
                        // first active device is used. The status and the device display are
                        // updated only if its id differs from the stored one.
                        if (playing.Device == null)
                        {
                            try
                            {
                                AvailabeDevices availableDevices = SpotifyAPI.GetDevices();
                                if (availableDevices != null && availableDevices.Devices != null && availableDevices.Error == null)
                                {
                                    foreach (Device device in availableDevices.Devices)
                                    {
                                        if (device.IsActive)
                                        {
                                            playing.Device = device;

                                            if (RadioStatus.spotify.deviceid != device.Id)
                                            {
                                                RadioStatus.spotify.deviceid = device.Id;
                                                RadioStatus.spotify.devicetype = device.Type;
                                                SetCurrentDevice(device.Name, GetDeviceImage(device.Type, lstDevices.BackColor, AppSettings.ButtonColor, 50));
                                                try
                                                {
                                                    UpdateFIP();
                                                }
                                                catch (Exception) { }
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // When the device list reports an error, its message is kept
                                    // in SpotifyError.
                                    SpotifyError = availableDevices.Error.Message;
                                }
                            }
                            catch (Exception) { }
                        }
                        else if (RadioStatus.spotify.deviceid != playing.Device.Id)
                        {
                            RadioStatus.spotify.deviceid = playing.Device.Id;
                            RadioStatus.spotify.devicetype = playing.Device.Type;
                            SetCurrentDevice(playing.Device.Name, GetDeviceImage(playing.Device.Type, lstDevices.BackColor, AppSettings.ButtonColor, 50));
                            SendRadioStatus();
                            try
                            {
                                UpdateFIP();
                            }
                            catch (Exception) { }
                        }

                        // If no device was found even after the lookup, Spotify counts as Closed:
                        // the track and device are cleared, the change is broadcast once, and the
                        // panel is blanked.
                        if (playing.Device == null)
                        {
                            RadioStatus.spotify.track = null;
                            RadioStatus.spotify.deviceid = string.Empty;
                            RadioStatus.spotify.devicetype = string.Empty;
                            if (RadioStatus.spotify.playstate != SpotifyState.Closed)
                            {
                                playstateChanged = true;

                                RadioStatus.spotify.playstate = SpotifyState.Closed;
                                try
                                {
                                    UpdateFIP();
                                }
                                catch (Exception) { }
                                SendRadioStatus();
                            }
                            SetSpotifyMetaData(null);
                        }
                        else
                        {
                            // The volume sync is skipped while the slider is being dragged or
                            // within 2 seconds of a mouse event, so the poll does not override the
                            // user's input.
                            if (!btnSpotifyVolume.IsDragging && (!mouseEventTime.HasValue || (DateTime.Now - mouseEventTime.Value).TotalSeconds >= 2))
                            {
                                spotifyVolume = playing.Device.VolumePercent;
                                // The device volume is applied to the radio volume only when it
                                // differs from Settings.Volume and Spotify is playing.
                                if (spotifyVolume != Settings.Volume)
                                {
                                    if (RadioStatus.spotify.playstate == SpotifyState.Playing || (RadioStatus.spotify.playstate == SpotifyState.Playing && RadioStatus.radio.playstate != LibVLCSharp.Shared.VLCState.Playing && RadioStatus.radio.playstate != LibVLCSharp.Shared.VLCState.Buffering && RadioStatus.radio.playstate != LibVLCSharp.Shared.VLCState.Opening))
                                    {
                                        SetRadioVolume(playing.Device.VolumePercent);
                                    }
                                }
                            }

                            // A second GetPlayback call supplies repeat and shuffle. Each one is
                            // pushed to socket clients only when it changed, and both stay as they
                            // were if this call returns null.
                            PlaybackContext repeat = SpotifyAPI.GetPlayback();
                            if (repeat != null)
                            {
                                string repeatState = repeat.RepeatState.GetStringAttribute();
                                if (RadioStatus.spotify.repeat != repeatState)
                                {
                                    RadioStatus.spotify.repeat = repeatState;
                                    SendSocketData(EventType.SetSpotifyRepeat, RadioStatus.spotify.repeat);
                                }

                                bool shuffleState = repeat.ShuffleState;
                                if (RadioStatus.spotify.shuffle != shuffleState)
                                {
                                    RadioStatus.spotify.shuffle = shuffleState;
                                    SendSocketData(EventType.SetSpotifyShuffle, RadioStatus.spotify.shuffle);
                                }
                            }

                            // This runs only when the reported playing flag disagrees with the
                            // stored state. Starting playback stops the internet player and marks
                            // Spotify as the last played type.
                            if ((playing.IsPlaying && RadioStatus.spotify.playstate != SpotifyState.Playing) || (!playing.IsPlaying && RadioStatus.spotify.playstate != SpotifyState.Paused))
                            {
                                if (playing.IsPlaying)
                                {
                                    StopInternetPlayer();
                                    Settings.LastStation = string.Empty;
                                    Settings.LastPlayedStationType = StationType.Spotify;
                                    RadioStatus.type = StationType.Spotify.ToString().ToLower();

                                    // ShowSpotify is called only during the first poll, and only
                                    // when playback is found already running.
                                    if (FirstLoad && RadioStatus.spotify.playstate != SpotifyState.Playing)
                                    {
                                        ShowSpotify();
                                    }

                                    if (RadioStatus.spotify.playstate != SpotifyState.Playing)
                                    {
                                        playstateChanged = true;
                                        RadioStatus.spotify.playstate = SpotifyState.Playing;
                                        try
                                        {
                                            UpdateFIP();
                                        }
                                        catch (Exception) { }
                                    }
                                }
                                else if (RadioStatus.spotify.playstate != SpotifyState.Paused)
                                {
                                    playstateChanged = true;
                                    RadioStatus.spotify.playstate = SpotifyState.Paused;
                                    try
                                    {
                                        UpdateFIP();
                                    }
                                    catch (Exception) { }
                                }
                            }

                            // The playstateChanged flag forces a full refresh in SetSpotifyPlaying
                            // even when the track and context are unchanged.
                            SetSpotifyPlaying(playing, playstateChanged);
                        }
                        SetSpotifyMetaData(RadioStatus);
                    }
                }
                else
                {
                    // While waiting, the countdown shows the seconds left, clamped at 0. For
                    // example, with RetryAfter 30 and a check 10 seconds ago it shows 20 seconds.
                    SetSpotifyMetaDataWait(Math.Max(0, RetryAfter - (int)(DateTime.Now - checkTime.Value).TotalSeconds));
                }
                // FirstLoad is cleared after the first run with an API client, so later polls
                // never call ShowSpotify through it.
                FirstLoad = false;
            }
            IsGettingSpotifyInfo = false;
        }
        /// <summary>
        /// Off the UI thread, this re-invokes itself with the same arguments and swallows any
        /// exception from Invoke.
        /// </summary>
        void SetSpotifyPlaying(PlaybackContext playing, bool playStateChange = false)
        {
            // Make sure we're on the UI thread
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new PlaybackContextDelegate(SetSpotifyPlaying), new object[] { playing, playStateChange });
                }
                catch (Exception) { }
            }
            else
            {
                // A full refresh runs only when the track URI changed, the play state changed, or
                // the context appeared, vanished or changed URI. Otherwise only the position below
                // is updated.
                if (playing != null && playing.Item != null && ((RadioStatus.spotify.track == null || !RadioStatus.spotify.track.uri.Equals(playing.Item.Uri)) || playStateChange || (playing.Context == null && !string.IsNullOrEmpty(RadioStatus.spotify.contexturi)) || (playing.Context != null && RadioStatus.spotify.contexturi != playing.Context.Uri)))
                {
                    // The context URI is stored first, so the next call's change test compares
                    // against it.
                    RadioStatus.spotify.contexturi = playing.Context != null ? playing.Context.Uri : string.Empty;
                    // The liked flag comes from CheckSavedTracks on the item's id; null results
                    // count as not liked.
                    ListResponse<bool> saved = playing != null && playing.Item != null ? SpotifyAPI.CheckSavedTracks(new List<string> { playing.Item.Id }) : null;

                    if (playing.Context != null)
                    {
                        if (playing.Context.Type.Equals("playlist"))
                        {
                            // This one fixed playlist URI is stored with the DJ context type and
                            // no id or name, and both queues are cleared.
                            if (playing.Context.Uri.Equals("spotify:playlist:37i9dQZF1EYkqdzj48dyYq"))
                            {
                                RadioStatus.spotify.contexttype = DJ;
                                RadioStatus.spotify.contextid = string.Empty;
                                RadioStatus.spotify.contextname = string.Empty;
                                ClearQueue();
                                SpotifyQueue.Clear();
                            }
                            else
                            {
                                // The id is the last colon-separated part of the URI, so
                                // "spotify:playlist:abc" gives "abc". Only the name and id fields
                                // are requested.
                                string[] uriParts = playing.Context.Uri.Split(':');
                                FullPlaylist playlist = SpotifyAPI.GetPlaylist(uriParts[uriParts.Length - 1], "name,id");
                                if (playlist != null && (playlist.Error == null || string.IsNullOrEmpty(playlist.Error.Message)))
                                {
                                    //this way it keeps it's position in the playlist
                                    if (!RadioStatus.spotify.contextname.Equals(playlist.Name) || !RadioStatus.spotify.contexttype.Equals(playing.Context.Type))
                                    {
                                        FillSpotifyQueue(playlist);
                                    }

                                    RadioStatus.spotify.contextid = playlist.Id;
                                    RadioStatus.spotify.contextname = playlist.Name != null ? playlist.Name : string.Empty;
                                }
                                else
                                {
                                    // A failed playlist fetch clears the id, the name and the
                                    // queues, but the context type is still stored below.
                                    RadioStatus.spotify.contextid = string.Empty;
                                    RadioStatus.spotify.contextname = string.Empty;
                                    ClearQueue();
                                    SpotifyQueue.Clear();
                                }
                                RadioStatus.spotify.contexttype = playing.Context.Type;
                            }
                        }
                        else if (playing.Context.Type.Equals("album"))
                        {
                            // Albums use the same last-segment id and the same name-and-type test
                            // as playlists. A null album clears the context and the queues.
                            string[] uriParts = playing.Context.Uri.Split(':');
                            FullAlbum album = SpotifyAPI.GetAlbum(uriParts[uriParts.Length - 1]);
                            if (album != null)
                            {
                                //this way it keeps it's position in the playlist
                                if (!RadioStatus.spotify.contextname.Equals(album.Name) || !RadioStatus.spotify.contexttype.Equals(playing.Context.Type))
                                {
                                    FillSpotifyQueue(album);
                                }

                                RadioStatus.spotify.contextid = album.Id;
                                RadioStatus.spotify.contextname = album.Name != null ? album.Name : string.Empty;
                            }
                            else
                            {
                                RadioStatus.spotify.contextid = string.Empty;
                                RadioStatus.spotify.contextname = string.Empty;
                                ClearQueue();
                                SpotifyQueue.Clear();
                            }
                            RadioStatus.spotify.contexttype = playing.Context.Type;
                        }
                        else if (playing.Context.Type.Equals("artist"))
                        {
                            // Artist contexts follow the same pattern as albums.
                            string[] uriParts = playing.Context.Uri.Split(':');
                            FullArtist artist = SpotifyAPI.GetArtist(uriParts[uriParts.Length - 1]);
                            if (artist != null)
                            {
                                //this way it keeps it's position in the playlist
                                if (!RadioStatus.spotify.contextname.Equals(artist.Name) || !RadioStatus.spotify.contexttype.Equals(playing.Context.Type))
                                {
                                    FillSpotifyQueue(artist);
                                }

                                RadioStatus.spotify.contextid = artist.Id;
                                RadioStatus.spotify.contextname = artist.Name != null ? artist.Name : string.Empty;
                            }
                            else
                            {
                                RadioStatus.spotify.contextid = string.Empty;
                                RadioStatus.spotify.contextname = string.Empty;
                                ClearQueue();
                                SpotifyQueue.Clear();
                            }
                            RadioStatus.spotify.contexttype = playing.Context.Type;
                        }
                        else if (playing.Context.Type.Equals("collection"))
                        {
                            // Liked songs are recognised by building
                            // "spotify:user:{id}:collection" from the profile; for user "u1" that
                            // is "spotify:user:u1:collection". If it matches, the name is "Liked
                            // Songs"; otherwise it is empty. The queue is filled with a null
                            // source for this context.
                            PrivateProfile user = SpotifyAPI.GetPrivateProfile();
                            if (user != null)
                            {
                                string likedSongsUri = string.Format("spotify:user:{0}:collection", user.Id);

                                //this way it keeps it's position in the playlist
                                if (!RadioStatus.spotify.contextname.Equals(likedSongsUri.Equals(playing.Context.Uri) ? "Liked Songs" : string.Empty) || !RadioStatus.spotify.contexttype.Equals(playing.Context.Type))
                                {
                                    FillSpotifyQueue(null);
                                }

                                RadioStatus.spotify.contextname = likedSongsUri.Equals(playing.Context.Uri) ? "Liked Songs" : string.Empty;
                                RadioStatus.spotify.contextid = string.Empty;
                            }
                            else
                            {
                                RadioStatus.spotify.contextid = string.Empty;
                                RadioStatus.spotify.contextname = string.Empty;
                                ClearQueue();
                                SpotifyQueue.Clear();
                            }
                            RadioStatus.spotify.contexttype = playing.Context.Type;
                        }
                        else
                        {
                            // Any other context type keeps only its type and clears the id, the
                            // name and both queues.
                            RadioStatus.spotify.contextid = string.Empty;
                            RadioStatus.spotify.contextname = string.Empty;
                            RadioStatus.spotify.contexttype = playing.Context.Type;
                            ClearQueue();
                            SpotifyQueue.Clear();
                        }
                    }
                    else
                    {
                        // With no context at all, every context field is blanked and both queues
                        // are cleared.
                        RadioStatus.spotify.contextid = string.Empty;
                        RadioStatus.spotify.contextname = string.Empty;
                        RadioStatus.spotify.contexttype = string.Empty;
                        ClearQueue();
                        SpotifyQueue.Clear();
                    }

                    // A track is built only when Spotify is not Closed or in Error. Local files
                    // with a null id get the id "0", and the artwork is the album's first image.
                    if (RadioStatus.spotify.playstate != SpotifyState.Closed && RadioStatus.spotify.playstate != SpotifyState.Error)
                    {
                        SpotifyTrack spotifyTrack = new SpotifyTrack
                        {
                            id = playing.Item.Id == null && playing.Item.Uri.Contains(":local:") ? "0" : playing.Item.Id,
                            artist = TrackArtist(playing.Item.Artists),
                            title = playing.Item.Name,
                            album = playing.Item.Album != null ? playing.Item.Album.Name : string.Empty,
                            date = playing.Item.Album != null && playing.Item.Album.ReleaseDate != null ? playing.Item.Album.ReleaseDate : string.Empty,
                            favicon = playing.Item.Album.Images.Count > 0 ? playing.Item.Album.Images[0].Url : string.Empty,
                            liked = saved != null && saved.List != null && saved.List.Count > 0 ? saved.List[0] : false,
                            uri = playing.Item.Uri,
                            durationms = playing.Item.DurationMs,
                            progressms = playing.ProgressMs,
                            checkTime = DateTime.UtcNow
                        };

                        // The slider's maximum is the track length, and its value is capped at
                        // that maximum. The value is left alone while dragging or within 2 seconds
                        // of a mouse event.
                        spotifyProgress = playing.ProgressMs;
                        scrollPosition.Maximum = playing.Item.DurationMs;

                        if (!scrollPosition.IsDragging && (!mouseEventTime.HasValue || (DateTime.Now - mouseEventTime.Value).TotalSeconds >= 2))
                        {
                            scrollPosition.Value = Math.Min(scrollPosition.Maximum, playing.ProgressMs);
                        }

                        RadioStatus.spotify.accesstoken = Token.AccessToken;
                        // The expiry is the token's creation time plus ExpiresIn seconds. For
                        // example, 10:00 plus 3600 gives 11:00.
                        RadioStatus.spotify.expires = string.Format("{0}", Token == null ? DateTime.Now.ToString() : Token.CreateDate.Add(TimeSpan.FromSeconds(Token.ExpiresIn)).ToString());

                        RadioStatus.type = StationType.Spotify.ToString().ToLower();
                        RadioStatus.status = RadioStatus.spotify.playstate.ToString();

                        SetSpotifyMetaData(RadioStatus);

                        // A play is recorded only while playing and connected, when the track is
                        // new or differs by SpotifyTrack.Equals, during a flight (FlightId > 0),
                        // and not on a resume from the menus. The server call runs only when the
                        // local AddPlay returns true.
                        if (RadioStatus.spotify.playstate == SpotifyState.Playing && ConnectionId != 0)
                        {
                            if (RadioStatus.spotify.track == null || !spotifyTrack.Equals(RadioStatus.spotify.track))
                            {
                                if (FlightId > 0 && !IsSpotifyResumingFromMenus)
                                {
                                    // The stored track is assigned before the
                                    // play is recorded.
                                    RadioStatus.spotify.track = spotifyTrack;
                                    if (AddPlay(new Play()
                                    {
                                        FlightId = FlightId,
                                        Id = RadioStatus.spotify.track.uri,
                                        Latitude = GeoLocation.Latitude.Value,
                                        Longitude = GeoLocation.Longitude.Value,
                                        Name = string.Format("{0} - {1}", RadioStatus.spotify.track.artist, RadioStatus.spotify.track.title),
                                        Type = RadioStatus.type,
                                    }))
                                    {
                                        RestController.AddPlay(ConnectionId, FlightId, string.Format("{0} - {1}", RadioStatus.spotify.track.artist, RadioStatus.spotify.track.title), RadioStatus.spotify.track.uri, GetStationTypeFromString(RadioStatus.type), GeoLocation);
                                    }
                                }
                            }
                        }
                        // Stored in every case, so the panel shows the track outside a flight too.
                        RadioStatus.spotify.track = spotifyTrack;
                    }
                    // The status is sent after every full refresh, even in Closed or Error. The
                    // resume flag is then cleared so that only one refresh honours it.
                    SendRadioStatus();
                    IsSpotifyResumingFromMenus = false;
                }

                // The position path runs on every call that has a stored track. A socket event is
                // sent only when the progress changed, and the stored progress and checkTime are
                // refreshed each time.
                if (RadioStatus.spotify.track != null)
                {
                    if (playing != null && playing.Item != null && RadioStatus.spotify != null && RadioStatus.spotify.track != null && spotifyProgress != playing?.ProgressMs)
                    {
                        spotifyProgress = playing != null ? playing.ProgressMs : 0;
                        SendSocketData(EventType.SpotifyTrackPosition, spotifyProgress);
                    }

                    if (!scrollPosition.IsDragging && (!mouseEventTime.HasValue || (DateTime.Now - mouseEventTime.Value).TotalSeconds >= 2))
                    {
                        scrollPosition.Value = Math.Min(scrollPosition.Maximum, playing != null ? playing.ProgressMs : 0);
                    }
                    RadioStatus.spotify.track.progressms = playing != null ? playing.ProgressMs : 0;
                    RadioStatus.spotify.track.checkTime = DateTime.UtcNow;
                }
                // The panel is redrawn at the end of every UI-thread call, whether or not a full
                // refresh ran.
                SetSpotifyMetaData(RadioStatus);
            }
        }

        /// <summary>
        /// Switches playback over to Spotify. When the form is not closing and the VLC player is
        /// playing or paused, the Spotify panel is shown first. The internet player is stopped and
        /// the buttons redrawn in every case, so the buttons match the Spotify state.
        /// </summary>
        public void SetSpotifyPlaying()
        {
            // Make sure we're on the UI thread
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(SetSpotifyPlaying), new object[] { });
                }
                catch (Exception) { }
            }
            else
            {
                if (!IsClosing && _playerVLC != null && (_playerVLC.State == LibVLCSharp.Shared.VLCState.Playing || _playerVLC.State == LibVLCSharp.Shared.VLCState.Paused))
                {
                    ShowSpotify();
                }
                StopInternetPlayer();
                SetSpotifyButtons(RadioStatus);
            }
        }
    }
}
