/*
 * Handles the radio and Spotify controls of the main form and fills the Spotify playlist list. The
 * repeat and like controls update RadioStatus first, send the change to socket clients unless told
 * not to, redraw the Spotify buttons and only then call the Spotify API. The tuner and range knobs
 * turn rotation into a row of lstRadio or a key of radioRanges. Loading playlists runs on
 * loadPlaylistsBackgroundWorker: LoadPlayists shows the progress bar and calls BeginUpdate, DoWork
 * adds rows through helpers that re-invoke themselves on the UI thread, and RunWorkerCompleted
 * calls EndUpdate and shows the list again. The shared IsFetchingPlaylists flag is what stops a
 * running load.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Principal;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Threading;
using GMap.NET;
using FSUIPC;
using System.Reflection;
using LibVLCSharp.Shared;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using FSRadio.Properties;
using System.Net.NetworkInformation;
using System.Speech.Synthesis;
using System.Web;

#pragma warning disable CS1998 // O método assíncrono não possui operadores 'await' e será executado de forma síncrona
#pragma warning disable CS0649 // Field is never assigned to, and will always have its default value null

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Steps the repeat mode round as off, then context, then track, then off again; a repeat
        /// value other than these three leaves it unchanged.
        /// </summary>
        private void btnRepeat_MouseUp(object sender, MouseEventArgs e)
        {
            if (SpotifyAPI != null && btnRepeat.Enabled)
            {
                switch (RadioStatus.spotify.repeat)
                {
                    case "track":
                        SetRepeatMode(RepeatState.Off.GetStringAttribute());
                        return;

                    case "context":
                        SetRepeatMode(RepeatState.Track.GetStringAttribute());
                        return;

                    case "off":
                        SetRepeatMode(RepeatState.Context.GetStringAttribute());
                        return;
                }

            }
        }

        /// <summary>
        /// Skipped unless the API exists, the button is enabled and no other change is under way. A
        /// repeat string other than "track", "context" or "off" is still stored, sent and drawn,
        /// but no API call is made for it.
        /// </summary>
        public void SetRepeatMode(string repeat, bool sendNotification = true)
        {
            if (SpotifyAPI != null && btnRepeat.Enabled && !_isChangingRepeat)
            {
                // Busy-waits until the status fetch has finished, pumping window messages so the
                // UI thread keeps handling events meanwhile.
                while (IsGettingSpotifyInfo)
                {
                    Application.DoEvents();
                }

                // A call that arrives while this flag is set is skipped as a whole, not queued.
                _isChangingRepeat = true;
                // The local status changes before the API call, so SetSpotifyButtons already draws
                // the new mode while the request is pending.
                RadioStatus.spotify.repeat = repeat;

                // Callers pass false to change the mode without sending SetSpotifyRepeat to socket
                // clients.
                if (sendNotification)
                    SendSocketData(EventType.SetSpotifyRepeat, repeat);

                SetSpotifyButtons(RadioStatus);

                switch (repeat)
                {
                    case "track":
                        SpotifyAPI.SetRepeatMode(RepeatState.Track);
                        break;

                    case "context":
                        SpotifyAPI.SetRepeatMode(RepeatState.Context);
                        break;

                    case "off":
                        SpotifyAPI.SetRepeatMode(RepeatState.Off);
                        break;
                }

                _isChangingRepeat = false;
            }
        }

        private void btnLike_MouseUp(object sender, MouseEventArgs e)
        {
            // Flips the liked state of the current track.
            if (btnLike.Enabled)
                SetLiked(!RadioStatus.spotify.track.liked);
        }

        public void SetLiked(bool liked, bool sendNotification = true)
        {
            // Needs the like button enabled, the API and a current track with an id; otherwise the
            // call is ignored and nothing is sent.
            if (btnLike.Enabled && SpotifyAPI != null && RadioStatus.spotify != null && RadioStatus.spotify.track != null && RadioStatus.spotify.track.id != null)
            {
                // The local flag is set first, then the track is removed from or saved to the
                // library by its id, then UnlikeSpotify with false or LikeSpotify with true goes
                // to socket clients, and last the buttons are redrawn.
                RadioStatus.spotify.track.liked = liked;

                if (!liked)
                {
                    SpotifyAPI.RemoveSavedTrack(RadioStatus.spotify.track.id);

                    if (sendNotification)
                    {
                        SendSocketData(EventType.UnlikeSpotify, false);
                    }
                }
                else
                {
                    SpotifyAPI.SaveTrack(RadioStatus.spotify.track.id);

                    if (sendNotification)
                    {
                        SendSocketData(EventType.LikeSpotify, true);
                    }
                }

                SetSpotifyButtons(RadioStatus);
            }
        }

        /// <summary>
        /// Ignored while the form is closing or when there is no VLC player.
        /// </summary>
        private void btnPlayRadio_MouseUp(object sender, MouseEventArgs e)
        {
            if (!IsClosing && _playerVLC != null && btnPlayRadio.Enabled)
            {
                // The paused flag wins over the player state: when it is set, playback restarts
                // whatever VLC reports.
                if (IsPlayerPaused)
                {
                    StartInternetPlayer();
                    return;
                }

                // Playing pauses; Paused or Stopped starts again; any other VLC state (such as
                // Opening, Buffering, Ended or Error) pauses and clears the current station.
                switch (GetPlayerStatus())
                {
                    case VLCState.Playing:
                        PauseInternetPlayer();
                        return;

                    case VLCState.Paused:
                    case VLCState.Stopped:
                        StartInternetPlayer();
                        return;

                    default:
                        PauseInternetPlayer();
                        SetCurrentStation(null);
                        return;
                }
            }
        }

        private void btnFavorite_MouseUp(object sender, MouseEventArgs e)
        {
            // Flips the favorite mark of the current station, if there is one.
            if (btnFavorite.Enabled && RadioStatus.radio != null && RadioStatus.radio.station != null)
                SetFavorite(!RadioStatus.radio.station.favorite);
        }

        private void btnFavorites_MouseUp(object sender, MouseEventArgs e)
        {
            // The button's Checked value decides whether the favorites panel opens or closes.
            ToggleFavorites(btnFavorites.Checked);
        }

        /// <summary>
        /// Does nothing while the favorites button is disabled.
        /// </summary>
        private void ToggleFavorites(bool check)
        {
            if (btnFavorites.Enabled)
            {
                // Closing hides the Spotify panel and closes favorites without changing which of
                // the other panels is shown.
                if (!check)
                {
                    btnFavorites.Checked = false;

                    pnlSpotify.Visible = false;
                    pnlSpotify.SendToBack();

                    CloseFavorites();
                }
                else
                {
                    // Opening switches to the radio view first and reloads the favorites. The
                    // favorites panel is brought to the front last, so it lies above the radio
                    // panel.
                    ShowRadio();
                    pnlSpotify.Visible = false;
                    pnlSpotify.SendToBack();

                    btnFavorites.Checked = true;
                    LoadFavorites();

                    pnlRadio.Visible = true;
                    pnlRadio.BringToFront();

                    pnlFavorites.Visible = true;
                    pnlFavorites.BringToFront();
                    lstFavorites.Focus();
                }

                ShowNewMail();
            }
        }

        private void btnRange_OnRotationChanged(RotatablePictureBoxEventArgs e)
        {
            // The knob's rotation picks the range, and SetRange applies it.
            int range = GetRangeFromRotation(e.Rotation);
            SetRange(range, true);
        }

        private int GetRangeFromRotation(double rotation)
        {
            // The rotation maps to a key of radioRanges by its position, in steps of 60 degrees:
            // -60 gives (0 / 60) = 0, the first key; 0 gives 1; 60 gives 2. The division truncates
            // toward zero, so -90 gives (-30 / 60) = 0 as well.
            return radioRanges.Keys.ElementAt((int)((rotation + 60) / 60));
        }

        /// <summary>
        /// Returns the index of the selected row in lstRadio, or -1 when no row is selected.
        /// </summary>
        private int GetSelectedRadio()
        {
            // Called from another thread, it runs itself on the UI thread and returns -1 if that
            // Invoke throws.
            if (lstRadio.InvokeRequired)
            {
                try
                {
                    return (int)this.Invoke(new IntPropertyGetDelegate(GetSelectedRadio));
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            else
            {
                // The playing station's row is selected first, so the index follows the station
                // that is playing rather than an older selection.
                if (RadioStatus.radio.station != null)
                {
                    var radioListViewItem = GetRadioItem(RadioStatus.radio.station);

                    if (radioListViewItem != null)
                        radioListViewItem.Selected = true;
                }

                for (int i = 0; i < lstRadio.Items.Count; i++)
                {
                    if (lstRadio.Items[i].Selected)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Tunes to the row at index, wrapping round at either end and moving the tuner knob to
        /// match.
        /// </summary>
        private void TuneRadio(int index)
        {
            if (RadioStatus.radio.station != null)
            {
                // Selecting the playing station's row first makes a request for that same row a
                // no-op below.
                var radioListViewItem = GetRadioItem(RadioStatus.radio.station);

                if (radioListViewItem != null)
                    radioListViewItem.Selected = true;
            }

            // With 5 rows an index of 5 wraps to 0 and an index of -1 wraps to 4. With no rows the
            // last check fails and nothing happens.
            if (index >= lstRadio.Items.Count)
            {
                index = 0;
            }

            if (index < 0)
            {
                index = lstRadio.Items.Count - 1;
            }

            if (index < lstRadio.Items.Count)
            {
                // Only a row that is not yet selected is played.
                if (lstRadio.Items[index].Selected == false)
                {
                    RadioStation tunedRadio = ((RadioListViewItem)lstRadio.Items[index]).RadioStation;
                    if (tunedRadio != null)
                    {
                        // The knob is turned without raising OnRotationChanged, so
                        // btnTune_OnRotationChanged does not step to another station in turn.
                        btnTune.SetRotationWithoutEvent(GetTunerRotation(index));
                        PlayStation(tunedRadio);
                        lstRadio.Items[index].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each row gets an equal share of a full turn, in whole degrees: with 7 rows 360 / 7 = 51,
        /// so row 3 sits at 153 degrees.
        /// </summary>
        private double GetTunerRotation(int index)
        {
            int offsetDegrees = 360 / lstRadio.Items.Count;
            return index * offsetDegrees;
        }

        /// <summary>
        /// Each rotation event moves exactly one row, up or down by the sign of Delta whatever its
        /// size, and wraps round like TuneRadio.
        /// </summary>
        private void btnTune_OnRotationChanged(RotatablePictureBoxEventArgs e)
        {
            if (RadioStatus.radio.station != null)
            {
                var radioListViewItem = GetRadioItem(RadioStatus.radio.station);

                if (radioListViewItem != null)
                    radioListViewItem.Selected = true;
            }

            // SelectedIndex returns -1 when no row is selected, so a turn forward lands on row 0.
            int newIndex = lstRadio.SelectedIndex() + (e.Delta > 0 ? 1 : (e.Delta < 0 ? -1 : 0));

            if (newIndex >= lstRadio.Items.Count)
            {
                newIndex = 0;
            }

            if (newIndex < 0)
            {
                newIndex = lstRadio.Items.Count - 1;
            }

            if (newIndex < lstRadio.Items.Count)
            {
                RadioStation tunedRadio = ((RadioListViewItem)lstRadio.Items[newIndex]).RadioStation;
                if (tunedRadio != null)
                {
                    // The row is selected on every step, but the station plays only when the knob
                    // is not being dragged, so dragging past several stations does not start each
                    // of them.
                    lstRadio.Items[newIndex].Selected = true;
                    if (!btnTune.IsDragging)
                    {
                        PlayStation(tunedRadio);
                    }
                }
            }
        }


        private int GetStationFromRotation(double rotation)
        {
            // The row under a rotation, truncated toward zero: with a Step of 30, a rotation of 95
            // gives row 3.
            return (int)(rotation / btnTune.Step);
        }

        /// <summary>
        /// Switches the form to the Spotify view on the UI thread.
        /// </summary>
        private void ShowSpotify()
        {
            this.Invoke((MethodInvoker)delegate ()
            {
                // Rotation 0 is the Spotify position of the select knob; ShowRadio uses -60 for
                // the radio.
                btnSpotifySelect.Rotation = 0;

                pnlRadio.Visible = false;
                pnlRadio.SendToBack();

                pnlSpotify.Visible = true;
                pnlSpotify.BringToFront();
                lstPlaylists.Focus();

                pnlSearch.Visible = false;
                pnlSearch.SendToBack();

                pnlDevices.Visible = false;
                pnlDevices.SendToBack();

                pnlQueue.Visible = false;
                pnlQueue.SendToBack();

                // At most one of the search, devices and queue panels is shown, chosen in that
                // order by whichever of their buttons is checked.
                if (btnSearch.Checked)
                {
                    pnlSearch.Visible = true;
                    pnlSearch.BringToFront();
                    tbSearch.Focus();
                }
                else if (btnDevices.Checked)
                {
                    pnlDevices.Visible = true;
                    pnlDevices.BringToFront();
                }
                else if (btnQueue.Checked)
                {
                    pnlQueue.Visible = true;
                    pnlQueue.BringToFront();
                }

                pnlRadio.Visible = false;
                pnlRadio.SendToBack();

                pnlGps.Visible = false;
                pnlGps.SendToBack();

                ShowNewMail();
                // Any speech synthesizer is disposed and cleared when the view changes.
                if (speechSynthesizer != null)
                {
                    speechSynthesizer.Dispose();
                    speechSynthesizer = null;
                }
            });
        }

        /// <summary>
        /// Switches the form to the radio view on the UI thread; the favorites panel goes above the
        /// radio list when its button is checked.
        /// </summary>
        private void ShowRadio()
        {
            this.Invoke((MethodInvoker)delegate ()
            {
                btnRadioSelect.Rotation = -60;

                pnlRadio.Visible = true;
                pnlRadio.BringToFront();
                lstRadio.Focus();

                if (btnFavorites.Checked)
                {
                    pnlFavorites.Visible = true;
                    pnlFavorites.BringToFront();
                    lstFavorites.Focus();
                }

                pnlSpotify.Visible = false;
                pnlSpotify.SendToBack();

                pnlGps.Visible = false;
                pnlGps.SendToBack();

                ShowNewMail();
                if (speechSynthesizer != null)
                {
                    speechSynthesizer.Dispose();
                    speechSynthesizer = null;
                }
            });
        }

        private void btnSpotifySelect_Click(object sender, EventArgs e)
        {
            // Clicking the Spotify select knob returns to the radio view.
            ShowRadio();
        }

        /// <summary>
        /// Plays the selected row according to its type; rows of any other type are ignored. It
        /// reads the first selected item, so a row must be selected.
        /// </summary>
        private void lstPlaylists_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var playlist = ((SpotifyListViewItem)lstPlaylists.SelectedItems[0]).SpotifyItem;
            var itemType = ((SpotifyListViewItem)lstPlaylists.SelectedItems[0]).SpotifyItemType;

            switch (itemType)
            {
                case SpotifyItemType.Playlist: PlayPlaylist((SimplePlaylist)playlist); break;
                case SpotifyItemType.Album: PlayAlbum((FullAlbum)playlist); break;
                case SpotifyItemType.DJ: PlayDJ(); break;
                case SpotifyItemType.Liked: PlayLikedSongs(); break;
            }
        }

        public void PlayLikedSongs()
        {
            // Clears LastPlayer and starts the user's saved-tracks collection on the current
            // device; it does nothing if the profile cannot be read.
            if (SpotifyAPI != null)
            {
                var user = SpotifyAPI.GetPrivateProfile();

                if (user != null)
                {
                    LastPlayer = StationType.None;
                    string contextUri = string.Format("spotify:user:{0}:collection", user.Id);
                    // With offset 0 and position 0, playback starts at the first item of the
                    // context, from its beginning.
                    SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, contextUri, null, 0, 0);
                }
            }
        }

        public void PlayDJ()
        {
            // Clears LastPlayer and starts a fixed playlist context on the current device.
            if (SpotifyAPI != null)
            {
                LastPlayer = StationType.None;
                var contextUri = "spotify:playlist:37i9dQZF1EYkqdzj48dyYq";
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, contextUri, null, 0, 0);
            }
        }
        public void PlayPlaylist(SimplePlaylist playlist)
        {
            // Plays the playlist as a context built from its owner id and playlist id.
            if (SpotifyAPI != null && playlist != null)
            {
                LastPlayer = StationType.None;
                string contextUri = string.Format("spotify:user:{0}:playlist:{1}", playlist.Owner.Id, playlist.Id);
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, contextUri, null, 0, 0);
            }
        }

        public void PlayAlbum(FullAlbum album)
        {
            // Plays the album as a context built from its id.
            if (SpotifyAPI != null && album != null)
            {
                LastPlayer = StationType.None;
                string contextUri = string.Format("spotify:album:{0}", album.Id);
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, contextUri, null, 0, 0);
            }
        }

        private void lstPlaylists_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the row menu for the focused row's model. The Liked Songs and DJ rows
            // carry no SpotifyItem, so for them the menu gets null and hides Play.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.ShowPlaylistsContextMenu(((SpotifyListViewItem)lstPlaylists.FocusedItem).SpotifyItem);
            }
        }

        private void lstPlaylists_MouseUp(object sender, MouseEventArgs e)
        {
            var hit = lstPlaylists.HitTest(e.Location);
            // The menu target depends on the row type. Playlists and albums pass their model,
            // The Liked Songs row passes the list item itself, and DJ passes the DJ string. Anything
            // else passes null, which hides the Play entry.
            if (e.Button == MouseButtons.Right)
            {
                var item = (SpotifyListViewItem)hit.Item;
                if (item != null && item.SpotifyItemType == SpotifyItemType.Playlist)
                {
                    // A click that falls on no part of the row passes null, which hides Play.
                    SimplePlaylist playlist = hit.Location == ListViewHitTestLocations.None ? null : (SimplePlaylist)((SpotifyListViewItem)hit.Item).SpotifyItem;
                    this.ShowPlaylistsContextMenu(playlist);
                }
                else if (item != null && item.SpotifyItemType == SpotifyItemType.Album)
                {
                    FullAlbum album = hit.Location == ListViewHitTestLocations.None ? null : (FullAlbum)((SpotifyListViewItem)hit.Item).SpotifyItem;
                    this.ShowPlaylistsContextMenu(album);
                }else if (item != null && item.SpotifyItemType == SpotifyItemType.Liked)
                {
                    ShowPlaylistsContextMenu(item);
                }
                else if (item != null && item.SpotifyItemType == SpotifyItemType.DJ)
                {
                    ShowPlaylistsContextMenu(DJ);
                }
                else
                {
                    this.ShowPlaylistsContextMenu(null);
                }
            }
        }

        private void btnRefreshPlaylists_Click(object sender, EventArgs e)
        {
            // Reloads the whole Spotify list.
            LoadPlayists();
        }

        /// <summary>
        /// Starts a background reload of lstPlaylists; from another thread it re-invokes itself,
        /// and a failed Invoke is ignored.
        /// </summary>
        private void LoadPlayists()
        {
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke(new VoidDelegate(LoadPlayists));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                if (SpotifyAPI != null)
                {
                    // While a load is running, clearing the flag makes that load stop, and
                    // loadPlaylistsTimer is turned on instead of starting a second run.
                    if (loadPlaylistsBackgroundWorker.IsBusy)
                    {
                        IsFetchingPlaylists = false;
                        loadPlaylistsTimer.Enabled = true;
                        return;
                    }
                    progressBarLoadPlaylists.Value = 0;
                    // The progress bar is shown only while the radio is powered.
                    progressBarLoadPlaylists.Visible = Settings.Power;
                    progressBarLoadPlaylists.BringToFront();
                    lstPlaylists.Visible = false;
                    Application.DoEvents();
                    // BeginUpdate here is paired with EndUpdate in RunWorkerCompleted, or in the
                    // catch below if the worker fails to start.
                    lstPlaylists.BeginUpdate();
                    try
                    {
                        loadPlaylistsBackgroundWorker.RunWorkerAsync();
                    }
                    catch (Exception)
                    {
                        progressBarLoadPlaylists.Visible = false;
                        progressBarLoadPlaylists.SendToBack();
                        lstPlaylists.EndUpdate();
                    }
                }
            }

        }

        /// <summary>
        /// The target goes into the menu's Tag for its item handlers to read; with null, Play is
        /// hidden.
        /// </summary>
        private void ShowPlaylistsContextMenu(object spotifyItem)
        {
            playPlaylistToolStripMenuItem.Visible = spotifyItem != null;
            contextMenuStripPlaylists.Tag = spotifyItem;
            contextMenuStripPlaylists.Show(Cursor.Position);
        }

        /// <summary>
        /// Clears the rows and both backing lists together, so their positions start from zero
        /// again.
        /// </summary>
        private void ClearPlaylists()
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    this.Invoke(new VoidDelegate(ClearPlaylists));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                lstPlaylists.Items.Clear();
                SpotifyAlbums.Clear();
                SpotifyPlayLists.Clear();
            }
        }


        private void SortPlaylists()
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    this.Invoke(new VoidDelegate(SortPlaylists));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // Sorts lstPlaylists by the sorting set up on the ListView.
                lstPlaylists.Sort();
            }
         }

        /// <summary>
        /// Adds the Liked Songs row with the same five columns as a playlist row: name, owner,
        /// type, an empty date and the track count. The count comes from SpotifyLikedTrackCount, so
        /// that must be set first. Returns the added row, or null if adding fails.
        /// </summary>
        private SpotifyListViewItem AddLIkedSongsToListView(string owner)
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)this.Invoke(new AddLikedSongsToListViewDelegate(AddLIkedSongsToListView), owner);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                try
                {
                    var playlistItem = new SpotifyListViewItem
                    {
                        Text = "Liked Songs".ToUpper(),
                        ToolTipText = "Liked Songs".ToUpper(),
                        SpotifyItemType = SpotifyItemType.Liked,
                    };
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[1].Text = (owner ?? string.Empty).ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[2].Text = playlistItem.SpotifyItemType.ToString().ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[3].Text = string.Empty;
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[4].Text = string.Format("{0}", SpotifyLikedTrackCount);
                    playlistItem.ImageKey = HEART;

                    return (SpotifyListViewItem)lstPlaylists.Items.Add(playlistItem);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds the DJ row in the same layout, with no count, using DJ as both the text and the
        /// image key. It reuses the liked-songs delegate because the signature is the same.
        /// </summary>
        private SpotifyListViewItem AddDJToListView(string owner)
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)this.Invoke(new AddLikedSongsToListViewDelegate(AddDJToListView), owner);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                try
                {
                    var playlistItem = new SpotifyListViewItem
                    {
                        Text = DJ.ToUpper(),
                        ToolTipText = DJ.ToUpper(),
                        SpotifyItemType = SpotifyItemType.DJ,
                    };
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[1].Text = (owner ?? string.Empty).ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[2].Text = playlistItem.SpotifyItemType.ToString().ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[3].Text = string.Empty;
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[4].Text = string.Empty;
                    playlistItem.ImageKey = DJ;

                    return (SpotifyListViewItem)lstPlaylists.Items.Add(playlistItem);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds a playlist row and records the playlist in SpotifyPlayLists. An index of -1
        /// appends; any other index inserts there. Returns the added row, or null on any failure.
        /// </summary>
        private SpotifyListViewItem AddPlaylistToListView(SimplePlaylist playlist, 
            int index = -1)
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)this.Invoke(new AddPlaylistToListViewDelegate(AddPlaylistToListView), playlist, index);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                try
                {
                    if (index == -1)
                    {
                        SpotifyPlayLists.Add(playlist);
                    }
                    else
                    {
                        // Before an insert, every item from index onward has its ItemIndex raised
                        // by one: inserting at 2 turns items 2, 3 and 4 into 3, 4 and 5, and the
                        // new playlist takes 2.
                        for (int i = index; i < GetSpotifyItemCount(); i++)
                        {
                            GetSpotifyItemByIndex(i).ItemIndex++;
                        }

                        SpotifyPlayLists.Insert(index, playlist);
                    }

                    var playlistItem = new SpotifyListViewItem
                    {
                        SpotifyItem = playlist,
                        Text = playlist.Name.ToUpper(),
                        ToolTipText = playlist.Name.ToUpper(),
                        SpotifyItemType = SpotifyItemType.Playlist
                    };
                    // ItemIndex is the playlist's position in SpotifyPlayLists.
                    playlistItem.ItemIndex = SpotifyPlayLists.IndexOf(playlist);

                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[1].Text = (playlist.Owner.DisplayName ?? string.Empty).ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[2].Text = playlistItem.SpotifyItemType.ToString().ToUpper();
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[3].Text = string.Empty;
                    playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                    playlistItem.SubItems[4].Text = string.Format("{0}", playlist.Tracks.Total);
                    // The generic image shows until a cover is ready.
                    playlistItem.ImageKey = SPOTIFY;

                    if (playlist.Images != null && playlist.Images.Count > 0 && !string.IsNullOrEmpty(playlist.Images[0].Url))
                    {
                        // A cover not yet in imageListSpotify, keyed by playlist id, is fetched by
                        // its own worker, which gets the row and is kept in
                        // faviconBackgroundWorkers; a cover already loaded is used at once.
                        if (!imageListSpotify.Images.ContainsKey(playlist.Id))
                        {
                            var worker = new AbortableBackgroundWorker();
                            worker.DoWork += backgroundWorkerLogo_DoWork;
                            worker.RunWorkerCompleted += backgroundWorkerLogo_RunWorkerCompleted;
                            faviconBackgroundWorkers.Add(worker);
                            worker.RunWorkerAsync(playlistItem);
                        }
                        else
                        {
                            playlistItem.ImageKey = playlist.Id;
                        }
                    }

                    return (SpotifyListViewItem)lstPlaylists.Items.Add(playlistItem);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds an album row in the same way as AddPlaylistToListView, but with the artists as
        /// owner, the release date in the date column and the album id as the image key. An album
        /// with an empty name adds no row and returns null.
        /// </summary>
        private SpotifyListViewItem AddAlbumToListView(FullAlbum album, int index = -1)
        {
            if (lstPlaylists.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)this.Invoke(new AddAlbumToListViewDelegate(AddAlbumToListView), album, index);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                try
                {
                    if (!string.IsNullOrEmpty(album.Name))
                    {
                        if (index == -1)
                        {
                            SpotifyAlbums.Add(album);
                        }
                        else
                        {
                            for (int i = index; i < GetSpotifyItemCount(); i++)
                            {
                                GetSpotifyItemByIndex(i).ItemIndex++;
                            }
                            SpotifyAlbums.Insert(index, album);
                        }

                        var playlistItem = new SpotifyListViewItem
                        {
                            SpotifyItem = album,
                            Text = album.Name.ToUpper(),
                            ToolTipText = album.Name.ToUpper(),
                            SpotifyItemType = SpotifyItemType.Album
                        };

                        playlistItem.ItemIndex = SpotifyAlbums.IndexOf(album);

                        playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                        playlistItem.SubItems[1].Text = TrackArtist(album.Artists).ToUpper();
                        playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                        playlistItem.SubItems[2].Text = playlistItem.SpotifyItemType.ToString().ToUpper();

                        playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                        playlistItem.SubItems[3].Text = album.ReleaseDate != null ? album.ReleaseDate : string.Empty;

                        playlistItem.SubItems.Add(new ListViewItem.ListViewSubItem());
                        playlistItem.SubItems[4].Text = string.Format("{0}", album.Tracks.Total);
                        playlistItem.ImageKey = SPOTIFY;

                        if (album.Images != null && album.Images.Count > 0 && !string.IsNullOrEmpty(album.Images[0].Url))
                        {
                            if (!imageListSpotify.Images.ContainsKey(album.Id))
                            {
                                var worker = new AbortableBackgroundWorker();
                                worker.DoWork += backgroundWorkerLogo_DoWork;
                                worker.RunWorkerCompleted += backgroundWorkerLogo_RunWorkerCompleted;
                                faviconBackgroundWorkers.Add(worker);
                                worker.RunWorkerAsync(playlistItem);
                            }
                            else
                            {
                                playlistItem.ImageKey = album.Id;
                            }
                        }

                        return (SpotifyListViewItem)lstPlaylists.Items.Add(playlistItem);
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        private void LoadPlaylistsBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate ()
            {
                // Moves the load progress bar, on the UI thread.
                SetProgressBarValue(progressBarLoadPlaylists, e.ProgressPercentage);
            });
        }

        private void LoadPlaylistsBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Invoke((MethodInvoker)delegate ()
                {
                    // Pairs the BeginUpdate from LoadPlayists; the list is shown again only when
                    // the radio is powered, the Spotify power button is enabled and the app is
                    // configured.
                    lstPlaylists.EndUpdate();
                    progressBarLoadPlaylists.Visible = false;
                    progressBarLoadPlaylists.SendToBack();
                    lstPlaylists.Visible = Settings.Power && btnPowerSpotify.Enabled && IsConfigured;

                    try
                    {
                        // An error while updating the FIP display is ignored, so that it cannot
                        // stop the list from being shown.
                        UpdateFIP();
                    }
                    catch (Exception)
                    {

                    }

                });
            }
            catch (Exception)
            {


            }


        }

        /// <summary>
        /// Loads liked songs and the DJ row, then featured playlists, then the user's playlists, then saved
        /// albums, page by page. Clearing IsFetchingPlaylists from another thread stops it after
        /// the current item or page.
        /// </summary>
        private void LoadPlaylistsBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            // Set when the run starts; LoadPlayists clears it when asked to reload during a run,
            // which stops this loop.
            IsFetchingPlaylists = true;
            try
            {
                ClearPlaylists();
                PrivateProfile currentUser = SpotifyAPI.GetPrivateProfile();
                // Reads the first page of each source: 50 playlists, 50 saved albums, 20 featured
                // playlists and 20 liked tracks, of which only the total count is used.
                Paging<SimplePlaylist> playlists = SpotifyAPI.GetUserPlaylists(currentUser.Id, 50, 0);
                Paging<SavedAlbum> albums = SpotifyAPI.GetSavedAlbums(50, 0, "");
                FeaturedPlaylists featured = SpotifyAPI.GetFeaturedPlaylists("", "", default(DateTime), 20, 0);

                Paging<SavedTrack> likedTracks = SpotifyAPI.GetSavedTracks(20, 0, "");
                // The progress total leaves out the Liked Songs and DJ rows: with 30 playlists, 15
                // albums and 5 featured, count is 50, and after 10 rows the bar shows 100 * 10 /
                // 50 = 20%.
                var count = (playlists != null ? playlists.Total : 0)
                    + (albums != null ? albums.Total : 0)
                    + (featured != null && featured.Playlists != null ? featured.Playlists.Total : 0);
                var index = 0;
                SpotifyLikedTrackCount = 0;

                // The Liked Songs row appears only when the saved-tracks call returned items; the
                // DJ row is always added.
                if (likedTracks != null && likedTracks.Items != null)
                {
                    SpotifyLikedTrackCount = likedTracks.Total;
                    AddLIkedSongsToListView(currentUser.DisplayName);
                }
                AddDJToListView(currentUser.DisplayName);

                // Featured playlists are loaded only when the FeaturedPlaylists setting is on.
                if (featured != null && featured.Playlists != null && (Settings.FeaturedPlaylists) && IsFetchingPlaylists)
                {
                    while (true)
                    {
                        foreach (SimplePlaylist item in featured.Playlists.Items)
                        {
                            AddPlaylistToListView(item);
                            index++;
                            loadPlaylistsBackgroundWorker.ReportProgress((int)(100.0 * index / count), null);
                            if (!IsFetchingPlaylists)
                                break;
                        }

                        // Every source is read the same way: add the page, stop when there is no
                        // next page, else fetch it. A null page or an exception ends only this
                        // source, and loading goes on with the next.
                        if (!featured.Playlists.HasNextPage())
                        {
                            break;
                        }

                        try
                        {
                            if (IsFetchingPlaylists)
                            {
                                featured.Playlists = SpotifyAPI.GetNextPage(featured.Playlists);

                                if (featured.Playlists == null)
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (!IsFetchingPlaylists)
                            break;
                    }
                }

                // The user's own playlists come after the featured ones in the list until it is
                // sorted.
                if (playlists != null && playlists.Items != null && IsFetchingPlaylists)
                {
                    while (true)
                    {
                        foreach (SimplePlaylist item in playlists.Items)
                        {
                            AddPlaylistToListView(item);
                            index++;
                            loadPlaylistsBackgroundWorker.ReportProgress((int)(100.0 * index / count), null);
                            if (!IsFetchingPlaylists)
                                break;
                        }

                        if (!playlists.HasNextPage())
                        {
                            break;
                        }

                        try
                        {
                            if (IsFetchingPlaylists)
                            {
                                playlists = SpotifyAPI.GetNextPage(playlists);
                                if (playlists == null || playlists.Items == null)
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (!IsFetchingPlaylists)
                            break;
                    }
                }

                // Saved albums are loaded last, each through AddAlbumToListView.
                if (albums != null && albums.Items != null && IsFetchingPlaylists)
                {
                    while (true)
                    {
                        foreach (SavedAlbum item in albums.Items)
                        {
                            AddAlbumToListView(item.Album);
                            index++;
                            loadPlaylistsBackgroundWorker.ReportProgress((int)(100.0 * index / count), null);
                            if (!IsFetchingPlaylists)
                                break;
                        }

                        if (!albums.HasNextPage())
                        {
                            break;
                        }
                        try
                        {
                            if (IsFetchingPlaylists)
                            {
                                albums = SpotifyAPI.GetNextPage(albums);
                                if (albums == null || albums.Items == null)
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (!IsFetchingPlaylists)
                            break;
                    }
                }

                // The list is sorted only when the load ran to the end.
                if (IsFetchingPlaylists)
                {
                    SortPlaylists();
                }
            }
            catch (ThreadInterruptedException)
            {
                e.Cancel = true;
            }
            catch (Exception)
            {
                e.Cancel = true;
            }

            // A run stopped by clearing the flag is reported as cancelled too, and the flag is
            // cleared so that the next load starts afresh.
            if (!IsFetchingPlaylists)
            {
                e.Cancel = true;
            }

            IsFetchingPlaylists = false;
        }
    }
}
