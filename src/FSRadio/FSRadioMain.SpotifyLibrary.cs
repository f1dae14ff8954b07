/*
 * Drives the library side of the Spotify UI in FSRadioMain: the playlists context menu, the
 * search, queue and devices overlay panels, and the background workers that fill the queue and the
 * search results. Menu handlers branch on the runtime type of contextMenuStripPlaylists.Tag, so
 * whatever set the Tag decides whether play and follow act on a playlist, an album, the DJ string
 * or liked songs. FillSpotifyQueue and SearchSpotify share a restart pattern. If their worker is
 * busy, they clear IsFillingQueue or IsSearchingSpotify so the running DoWork loop stops at its
 * next page check, park the request in a timer's Tag and enable that timer. loadQueueTimer_Tick
 * then calls FillSpotifyQueue again once the worker is idle. DoWork methods call the Spotify API
 * on the worker thread and use Invoke for ImageList and button updates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class FSRadioMain
    {
        /// <summary>
        /// Plays whatever the playlists context menu was opened on, chosen by the exact runtime
        /// type of contextMenuStripPlaylists.Tag: SimplePlaylist goes to PlayPlaylist, FullAlbum to
        /// PlayAlbum, and a string equal to DJ to PlayDJ. A null Tag or any other value falls
        /// through to PlayLikedSongs. Because GetType() is compared for equality, a subclass of
        /// these models would not match and would also end in the liked-songs case.
        /// </summary>
        private void playPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only reacts when raised by a ToolStripMenuItem exactly; any other sender does
            // nothing, not even the liked-songs fallback.
            if (sender.GetType() == typeof(ToolStripMenuItem))
            {
                // The null check has to come before GetType(), which would throw on a null Tag.
                if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.SimplePlaylist))
                {
                    var playlist = (SpotifyAPI.Web.Models.SimplePlaylist)contextMenuStripPlaylists.Tag;
                    PlayPlaylist(playlist);
                    return;
                }
                if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.FullAlbum))
                {
                    var album = (SpotifyAPI.Web.Models.FullAlbum)contextMenuStripPlaylists.Tag;
                    PlayAlbum(album);
                    return;
                }
                // The Tag's text is compared with DJ by string Equals, so the match is ordinal and
                // case-sensitive.
                if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(string) && contextMenuStripPlaylists.Tag.ToString().Equals(DJ))
                {
                    PlayDJ();
                    return;
                }
                // Reached for a null Tag, a string other than DJ, or any unrecognised type.
                PlayLikedSongs();
            }
        }

        /// <summary>
        /// Applies the view to the list and stores it in Settings.PlaylistListView so the choice is
        /// kept. The five view menu handlers below all go through here, and
        /// contextMenuStripPlaylists_Opening reads lstPlaylists.View back to set their check marks.
        /// </summary>
        private void SetPlaylistView(View view)
        {
            lstPlaylists.View = view;
            Settings.PlaylistListView = view;
        }

        private void listPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetPlaylistView(View.List);
        }

        private void detailsPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetPlaylistView(View.Details);
        }

        private void largeIconPlaylistsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetPlaylistView(View.LargeIcon);
        }

        private void smallIconPlaylistsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetPlaylistView(View.SmallIcon);
        }

        private void tilePlaylistsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetPlaylistView(View.Tile);
        }

        /// <summary>
        /// Follow/unfollow for the context-menu item. For a playlist it always unfollows, then
        /// drops the matching list item and the cached entry in SpotifyPlayLists. For an album the
        /// menu check is flipped first, and only a flip to unchecked calls RemoveSavedAlbums and
        /// removes the album from lstPlaylists and SpotifyAlbums; a flip to checked changes only
        /// the check mark. Any other Tag does nothing.
        /// </summary>
        private void followToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(ToolStripMenuItem))
            {
                if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.SimplePlaylist))
                {
                    var playlist = (SpotifyAPI.Web.Models.SimplePlaylist)contextMenuStripPlaylists.Tag;
                    // The API call comes first; if it throws, the list and SpotifyPlayLists are
                    // left as they were.
                    this.SpotifyAPI.UnfollowPlaylist(playlist.Id);
                    var listItem = GetSpotifyItem(SpotifyItemType.Playlist, playlist.Id);
                    if (playlist != null)
                    {
                        lstPlaylists.Items.Remove(listItem);
                    }
                    // The cache is searched by Id rather than by reference, since the Tag object
                    // and the stored entry need not be the same instance.
                    var storedPlaylist = SpotifyPlayLists.FirstOrDefault(p => p.Id == playlist.Id);
                    if (storedPlaylist != null)
                    {
                        SpotifyPlayLists.Remove(storedPlaylist);
                    }
                    // Re-sorting after the removal keeps lstPlaylists in its sorted order.
                    lstPlaylists.Sort();
                    return;
                }
                if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.FullAlbum))
                {
                    var album = (SpotifyAPI.Web.Models.FullAlbum)contextMenuStripPlaylists.Tag;
                    // Checked was set by contextMenuStripPlaylists_Opening from CheckSavedAlbums.
                    // For example, a saved album opens checked, the click flips it to false, and
                    // the branch below removes it.
                    followToolStripMenuItem2.Checked = !followToolStripMenuItem2.Checked;
                    if (!followToolStripMenuItem2.Checked)
                    {
                        this.SpotifyAPI.RemoveSavedAlbums(new List<string>() { album.Id });
                        var listItem = GetSpotifyItem(SpotifyItemType.Album, album.Id);
                        if (listItem != null)
                        {
                            lstPlaylists.Items.Remove(listItem);
                        }
                        var storedAlbum = SpotifyAlbums.FirstOrDefault(a => a.Id == album.Id);
                        if (storedAlbum != null)
                        {
                            SpotifyAlbums.Remove(storedAlbum);
                        }
                        lstPlaylists.Sort();
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the menu appears. It ticks exactly the view entry that matches
        /// lstPlaylists.View, then configures the follow entry from the Tag.
        /// followToolStripMenuItem2_Click reads and flips the Checked value set here, so this
        /// handler decides what a click on that entry does for an album.
        /// </summary>
        private void contextMenuStripPlaylists_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            listPlaylistToolStripMenuItem.Checked = lstPlaylists.View == View.List;
            detailsPlaylistToolStripMenuItem.Checked = lstPlaylists.View == View.Details;
            largeIconPlaylistsToolStripMenuItem.Checked = lstPlaylists.View == View.LargeIcon;
            smallIconPlaylistsToolStripMenuItem.Checked = lstPlaylists.View == View.SmallIcon;
            tilePlaylistsToolStripMenuItem.Checked = lstPlaylists.View == View.Tile;

            if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.SimplePlaylist))
            {
                // GetPrivateProfile is requested on every opening of the menu, before it is shown.
                var privateProfile = this.SpotifyAPI.GetPrivateProfile();
                var playlist = contextMenuStripPlaylists.Tag as SpotifyAPI.Web.Models.SimplePlaylist;
                // Following is only queried when a profile exists and the user does not own the
                // playlist; for an owned playlist or a missing profile, isfavorite stays null.
                var isfavorite = privateProfile != null && privateProfile.Id != playlist.Owner.Id ? this.SpotifyAPI.IsFollowingPlaylist(playlist.Id, new List<string>() { privateProfile.Id }) : null;
                // Hidden for the user's own playlists. With no profile, the owner Id is compared
                // against an empty string, so the entry is shown.
                followToolStripMenuItem2.Visible = playlist.Owner.Id != (privateProfile != null ? privateProfile.Id : string.Empty);
                // Uses the first follow result when there is one; otherwise it falls back to
                // ownership, so an owned playlist shows as checked and a missing profile as
                // unchecked.
                followToolStripMenuItem2.Checked = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : privateProfile != null && privateProfile.Id == playlist.Owner.Id;
                return;
            }
            if (contextMenuStripPlaylists.Tag != null && contextMenuStripPlaylists.Tag.GetType() == typeof(SpotifyAPI.Web.Models.FullAlbum))
            {
                var album = contextMenuStripPlaylists.Tag as SpotifyAPI.Web.Models.FullAlbum;
                // One CheckSavedAlbums call with a one-element list; its List[0] answers for this
                // album, and a null or empty answer counts as not saved.
                var isfavorite = this.SpotifyAPI.CheckSavedAlbums(new List<string>() { album.Id });
                followToolStripMenuItem2.Visible = true;
                followToolStripMenuItem2.Checked = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : false;
                return;
            }
            // A null Tag, the DJ string or any other value has nothing to follow, so the entry is
            // hidden.
            followToolStripMenuItem2.Visible = false;
        }
    }

    #region loadPlaylists_background_Events

    public partial class FSRadioMain
    {
         /// <summary>
         /// Polls until loadPlaylistsBackgroundWorker is idle. The timer is switched off before
         /// LoadPlayists, so one enabling of the timer leads to one load.
         /// </summary>
         private void loadPlaylistsTimer_Tick(object sender, EventArgs e)
        {
            if (!loadPlaylistsBackgroundWorker.IsBusy)
            {
                loadPlaylistsTimer.Enabled = false;

                LoadPlayists();
            }
        }

        #endregion

        /// <summary>
        /// Starts loadQueueBackgroundWorker with list as its argument: null means saved tracks, and
        /// a FullArtist, FullPlaylist or FullAlbum selects that source. When the worker is already
        /// running, it clears IsFillingQueue so the running DoWork stops after its current page,
        /// parks list in loadQueueTimer.Tag and enables the timer. For example, if a playlist is
        /// chosen while saved tracks are loading, the loader stops at its next page check, then the
        /// timer sees the worker idle and calls back in with the playlist. Nothing happens when
        /// SpotifyAPI is null.
        /// </summary>
        private void FillSpotifyQueue(object list)
        {
            if (SpotifyAPI != null)
            {
                if (loadQueueBackgroundWorker.IsBusy)
                {
                    // Setting this to false is the stop signal read by the do/while conditions in
                    // LoadQueueBackgroundWorker_DoWork.
                    IsFillingQueue = false;
                    // Only the latest request survives; a second request during the wait
                    // overwrites the Tag.
                    loadQueueTimer.Tag = list;
                    loadQueueTimer.Enabled = true;
                }
                else
                {
                    loadQueueBackgroundWorker.RunWorkerAsync(list);
                }
            }
        }

        /// <summary>
        /// Runs after DoWork, cancelled or not, and recomputes the queue button from the player
        /// state. Invoke marshals the update onto the UI thread; any exception from Invoke or
        /// inside it is swallowed, leaving the button as it was.
        /// </summary>
        private void LoadQueueBackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                {
                    // Enabled and Power get the same value. && binds tighter than ||, so the last
                    // part reads (BatteryMaster && IsRunning && !Crashed) || !IsConnected: when
                    // not connected, the battery, running and crash state are ignored. An empty
                    // SpotifyQueue always disables the button.
                    this.btnQueue.Enabled = this.btnQueue.Power = (this.RadioStatus.spotify.playstate != SpotifyState.Disabled
                          && this.RadioStatus.spotify.playstate != SpotifyState.Error
                          && (this.SpotifyQueue.Count > 0)
                          && this.Settings.Power && (this.BatteryMaster && this.IsRunning && !this.Crashed || !this.IsConnected));

                    // UpdateFIP failures are caught on their own, so they cannot undo the button
                    // update above.
                    try { UpdateFIP(); } catch (Exception) { }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds SpotifyQueue from e.Argument on the worker thread. IsFillingQueue is raised on
        /// entry and checked between pages (and after each track for artists), so FillSpotifyQueue
        /// can stop it early. At the end, the run is flagged cancelled if it was stopped or if an
        /// exception escaped, and the flag is lowered again. An argument of an unrecognised type
        /// leaves the queue cleared and empty.
        /// </summary>
        private void LoadQueueBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            IsFillingQueue = true;

            try
            {
                // Both the player-side queue and the local list are emptied before filling, so a
                // stopped run leaves only the tracks added before it stopped.
                ClearQueue();
                this.SpotifyQueue.Clear();

                if (e.Argument == null)
                {
                    // Liked tracks are read 20 per request from offset 0, then followed with
                    // GetNextPage. Paging stops when HasNextPage is false, a page comes back
                    // without items, an exception occurs, or IsFillingQueue is cleared. For
                    // example, 45 saved tracks arrive as pages of 20, 20 and 5, which takes three
                    // requests.
                    var savedTracks = SpotifyAPI.GetSavedTracks(20, 0);
                    do
                    {
                        try
                        {
                            if (savedTracks != null && savedTracks.Items != null)
                            {
                                savedTracks.Items.ForEach(track =>
                                    {
                                        // Only the first album image is used, and only when it has
                                        // a URL; tracks without artwork are still queued below.
                                        if (track.Track.Album != null && track.Track.Album.Images != null && track.Track.Album.Images.Count > 0
                                              && !string.IsNullOrEmpty(track.Track.Album.Images[0].Url))
                                        {
                                            var image = Tools.DownloadImageFromUrl(track.Track.Album.Images[0].Url, track.Track.Album.Id, ArtworkType.Album);
                                            if (image != null)
                                            {
                                                // ImageList belongs to the UI thread, so the three
                                                // sizes are added through Invoke. The sizes are 32,
                                                // 16 and 192 pixels, each keyed by the album Id.
                                                this.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                                                {
                                                    imageListSpotify.Images.Add(track.Track.Album.Id, ImageHelper.ResizeImage(image, 32, 32, true));
                                                    imageListSpotifySm.Images.Add(track.Track.Album.Id, ImageHelper.ResizeImage(image, 16, 16, true));
                                                    imageListSpotifyBig.Images.Add(track.Track.Album.Id, ImageHelper.ResizeImage(image, 192, 192, true));
                                                }));
                                            }
                                        }
                                        this.SpotifyQueue.Add(track.Track);
                                    });
                                // The page check runs after the whole page is processed, so a stop
                                // request waits for the current 20 tracks and their artwork
                                // downloads.
                                if (!savedTracks.HasNextPage())
                                {
                                    break;
                                }
                                // The next page replaces savedTracks, so the loop body always
                                // works on the latest page.
                                savedTracks = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.SavedTrack>(savedTracks);
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // Any error here, including a failed page fetch, ends paging but keeps
                            // the tracks already added; this alone does not mark the run
                            // cancelled.
                            break;
                        }
                    } while (IsFillingQueue);
                }
                else if (e.Argument.GetType() == typeof(SpotifyAPI.Web.Models.FullArtist))
                {
                    SpotifyAPI.Web.Models.FullArtist artist = (SpotifyAPI.Web.Models.FullArtist)e.Argument;
                    // A single request with "from_token" as the market, which makes the API use
                    // the signed-in user's market; there is no paging. IsFillingQueue is checked
                    // after each Add, so a stop request still lets the current track in.
                    var topTracks = SpotifyAPI.GetArtistsTopTracks(artist.Id, "from_token");
                    if (topTracks != null && topTracks.Tracks != null)
                    {
                        foreach (var track in topTracks.Tracks)
                        {
                            this.SpotifyQueue.Add(track);
                            if (!IsFillingQueue)
                                break;
                        }
                    }
                }
                else if (e.Argument.GetType() == typeof(SpotifyAPI.Web.Models.FullPlaylist))
                {
                    var playlist = (SpotifyAPI.Web.Models.FullPlaylist)e.Argument;
                    if (playlist.Tracks == null)
                    {
                        // A FullPlaylist passed without its Tracks page is fetched again by Id to
                        // get the first page; a null result skips the block.
                        playlist = SpotifyAPI.GetPlaylist(playlist.Id);
                    }
                    if (playlist != null && playlist.Tracks != null)
                    {
                        do
                        {
                            playlist.Tracks.Items.ForEach(track =>
                            {
                                this.SpotifyQueue.Add(track.Track);
                            });
                            if (!playlist.Tracks.HasNextPage())
                            {
                                break;
                            }
                            // The next page is assigned back into playlist.Tracks, which changes
                            // the object that was passed as the worker argument.
                            playlist.Tracks = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.PlaylistTrack>(playlist.Tracks);
                        } while (IsFillingQueue);
                    }
                }
                else if (e.Argument.GetType() == typeof(SpotifyAPI.Web.Models.FullAlbum))
                {
                    var album = (SpotifyAPI.Web.Models.FullAlbum)e.Argument;
                    if (album.Tracks != null)
                    {
                        do
                        {
                            album.Tracks.Items.ForEach(track =>
                            {
                                //result items are simple tracks
                                var nTrack = new SpotifyAPI.Web.Models.FullTrack();
                                PropertyCopier<SpotifyAPI.Web.Models.SimpleTrack, SpotifyAPI.Web.Models.FullTrack>.Copy(track, nTrack);
                                nTrack.Album = new SpotifyAPI.Web.Models.SimpleAlbum();
                                // A fresh SimpleAlbum is filled from the enclosing FullAlbum for
                                // every track, so each queued FullTrack carries album data and no
                                // two tracks share an album object.
                                PropertyCopier<SpotifyAPI.Web.Models.FullAlbum, SpotifyAPI.Web.Models.SimpleAlbum>.Copy(album, nTrack.Album);
                                this.SpotifyQueue.Add(nTrack);
                            });
                            if (!album.Tracks.HasNextPage())
                            {
                                break;
                            }
                            // As with playlists, the next page is written back into the album
                            // passed as the argument.
                            album.Tracks = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.SimpleTrack>(album.Tracks);
                        } while (IsFillingQueue);
                    }
                }
            }
            catch (Exception)
            {
                // An exception outside the per-page handlers marks the run cancelled.
                // LoadQueueBackgroundWorker_RunWorkerCompleted does not read Cancelled, so the
                // button is recomputed either way.
                e.Cancel = true;
            }

            // A false IsFillingQueue at this point means FillSpotifyQueue interrupted the run.
            if (!IsFillingQueue)
            {
                e.Cancel = true;
            }
            // Lowered on every exit; DoWork raises it again at the start of the next run.
            IsFillingQueue = false;
        }

        /// <summary>
        /// Retry side of FillSpotifyQueue. It waits for the worker to finish, turns itself off,
        /// then passes the parked Tag. If the worker is busy again by then, FillSpotifyQueue
        /// re-arms this timer.
        /// </summary>
        private void loadQueueTimer_Tick(object sender, EventArgs e)
        {
            if (!loadQueueBackgroundWorker.IsBusy)
            {
                loadQueueTimer.Enabled = false;

                FillSpotifyQueue(loadQueueTimer.Tag);
            }
        }

        /// <summary>
        /// Returns the API's device list unchanged, including whatever GetDevices gives back. When
        /// SpotifyAPI is null, it returns an instance whose Devices is an empty, non-null list.
        /// </summary>
        public SpotifyAPI.Web.Models.AvailabeDevices GetAvailabeDevices()
        {
            if (SpotifyAPI != null)
            {
                return this.SpotifyAPI.GetDevices();
            }
            else
            {
                return new SpotifyAPI.Web.Models.AvailabeDevices() { Devices = new List<SpotifyAPI.Web.Models.Device>() };
            }
        }
    }


    public partial class FSRadioMain
    {
        /// <summary>
        /// Opens a colour picker seeded with the button's colour and the saved custom colours. On
        /// OK, the text colour is the inverse: XOR with 0xffffff flips the red, green and blue bits
        /// and leaves alpha, so 0xFF336699 becomes 0xFFCC9966. Custom colours are saved only on OK,
        /// so Cancel discards edits to them.
        /// </summary>
        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog1.CustomColors = FSRadio.Properties.Settings.Default.CustomColors;
            colorDialog1.Color = btnColor.BackColor;

            if (colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                btnColor.BackColor = colorDialog1.Color;
                btnColor.ForeColor = System.Drawing.Color.FromArgb(colorDialog1.Color.ToArgb() ^ 0xffffff);

                FSRadio.Properties.Settings.Default.CustomColors = colorDialog1.CustomColors;
                FSRadio.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Each of the three MouseDown handlers clears the other two buttons, so at most one of
        /// search, queue and devices stays checked. MouseUp then calls the matching Toggle method
        /// with that button's Checked state.
        /// </summary>
        private void btnSearch_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnQueue.Checked = false;
            this.btnDevices.Checked = false;
        }

        private void btnQueue_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnDevices.Checked = false;
            this.btnSearch.Checked = false;
        }

        private void btnDevices_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnSearch.Checked = false;
            this.btnQueue.Checked = false;
        }

        private void btnSearch_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleSearch(this.btnSearch.Checked);
        }

        /// <summary>
        /// Shows the search panel on top and focuses tbSearch when check is true; otherwise it
        /// hides the panel and returns focus to lstPlaylists. Nothing happens while btnSearch is
        /// disabled. In all three Toggle methods, ShowSpotify runs first and ShowNewMail last, and
        /// Checked is set explicitly so the button matches the panel whichever way it was called.
        /// </summary>
        private void ToggleSearch(bool check)
        {
            if (this.btnSearch.Enabled)
            {
                this.ShowSpotify();

                if (check)
                {
                    this.btnSearch.Checked = true;
                    this.pnlSearch.Visible = true;
                    this.pnlSearch.BringToFront();
                    this.tbSearch.Focus();
                }
                else
                {
                    this.btnSearch.Checked = false;
                    this.pnlSearch.Visible = false;
                    this.pnlSearch.SendToBack();
                    this.lstPlaylists.Focus();
                }
                this.ShowNewMail();
            }
        }

        private void btnDevices_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleDevices(this.btnDevices.Checked);
        }

        /// <summary>
        /// Same shape as ToggleSearch, except that LoadDevices is called before the panel becomes
        /// visible; hiding does not touch the panel's contents.
        /// </summary>
        private void ToggleDevices(bool check)
        {
            if (this.btnDevices.Enabled)
            {
                this.ShowSpotify();

                if (check)
                {
                    this.btnDevices.Checked = true;
                    LoadDevices();
                    this.pnlDevices.Visible = true;
                    this.pnlDevices.BringToFront();
                }
                else
                {
                    this.btnDevices.Checked = false;
                    this.pnlDevices.Visible = false;
                    this.pnlDevices.SendToBack();
                    this.lstPlaylists.Focus();
                }

                this.ShowNewMail();
            }
        }

        private void btnQueue_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleQueue(this.btnQueue.Checked);
        }

        private void ToggleQueue(bool check)
        {
            if (this.btnQueue.Enabled)
            {
                this.ShowSpotify();

                if (check)
                {
                    this.btnQueue.Checked = true;
                    // LoadQueue only starts showQueueBackgroundWorker, which runs asynchronously,
                    // so the panel may become visible before its items are filled.
                    LoadQueue();
                    this.pnlQueue.Visible = true;
                    this.pnlQueue.BringToFront();
                }
                else
                {
                    this.btnQueue.Checked = false;
                    this.pnlQueue.Visible = false;
                    this.pnlQueue.SendToBack();
                    this.lstPlaylists.Focus();
                }

                this.ShowNewMail();
            }
        }

        /// <summary>
        /// Closes whichever overlay is open (queue, devices or search), hides pnlRadio and unchecks
        /// all three buttons. When no overlay is visible, only ShowSpotify runs and pnlRadio is
        /// left alone.
        /// </summary>
        private void ShowLibrary()
        {
            this.ShowSpotify();

            if (this.pnlQueue.Visible || this.pnlDevices.Visible || this.pnlSearch.Visible)
            {
                this.pnlRadio.Visible = false;
                this.pnlRadio.SendToBack();

                this.btnQueue.Checked = false;
                this.btnDevices.Checked = false;
                this.btnSearch.Checked = false;
                this.pnlQueue.Visible = false;
                this.pnlQueue.SendToBack();
                this.pnlDevices.Visible = false;
                this.pnlDevices.SendToBack();
                this.pnlSearch.Visible = false;
                this.pnlSearch.SendToBack();
                this.lstPlaylists.Focus();
            }
        }
    }
    public partial class FSRadioMain
    {
        /// <summary>
        /// Runs a SearchType.All query for e.Argument's text, 20 results per category from offset
        /// 0. Each result becomes a MetaPanel2 passed to AddSearchItem, in the order tracks,
        /// albums, artists, playlists. Every category pages through GetNextPage while
        /// IsSearchingSpotify stays true, so SearchSpotify can stop the run. Each item costs one
        /// favourite check and possibly one artwork download on the worker thread. A failing item
        /// is skipped, and a failing page ends only its own category.
        /// </summary>
        private void LoadSearchBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                IsSearchingSpotify = true;
                var result = SpotifyAPI.SearchItems(e.Argument.ToString(), global::SpotifyAPI.Web.Enums.SearchType.All, 20, 0);
                if (result != null)
                {
                    if (result.Tracks != null && result.Tracks.Items != null && IsSearchingSpotify)
                    {
                        do
                        {
                            try
                            {
                                foreach (var track in result.Tracks.Items)
                                {
                                    try
                                    {
                                        // Tracks explicitly flagged not playable are skipped; a
                                        // null IsPlayable counts as playable.
                                        if (track.IsPlayable.HasValue && !track.IsPlayable.Value)
                                            continue;

                                        // The favourite (saved) state is requested for each track,
                                        // one request per result.
                                        var isfavorite = SpotifyAPI.CheckSavedTracks(new List<string>() { track.Id });

                                        // Tags is the album name plus the release year when
                                        // ReleaseDate parses; for example, "1999-04-12" adds "
                                        // (1999)". ContextUri is the album Uri, so
                                        // SearchItem_DoubleClick plays the album starting at this
                                        // track; without an album it is an empty string.
                                        var item = new MetaPanel2()
                                        {
                                            SpotifyItemType = SpotifyItemType.Track,
                                            Favorite = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : false,
                                            BackColor = System.Drawing.Color.Black,
                                            Width = pnlQueueItems.Width - 25,
                                            Title = track.Name,
                                            Description = TrackArtist(track.Artists),
                                            Tags = (track.Album != null ? track.Album.Name : string.Empty) + (track.Album != null && !string.IsNullOrEmpty(track.Album.ReleaseDate) && DateTime.TryParse(track.Album.ReleaseDate, out DateTime dt) ? $" ({dt.Year})" : string.Empty),
                                            KeyId = track.Id,
                                            Uri = track.Uri,
                                            ContextUri = track.Album != null ? track.Album.Uri : string.Empty,
                                            Tag = track
                                        };

                                        item.DoubleClick += new EventHandler(SearchItem_DoubleClick);
                                        item.MouseDown += SearchItem_MouseDown;

                                        if (track.Album != null && track.Album.Images != null && track.Album.Images.Count > 0)
                                        {
                                            // Artwork is downloaded here on the worker thread
                                            // before AddSearchItem receives the item; a track
                                            // without album images is added with no artwork.
                                            item.Artwork = Tools.DownloadImageFromUrl(track.Album.Images[0].Url, track.Album.Id, ArtworkType.Album);
                                        }

                                        AddSearchItem(item);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // The paging check follows the whole page, so a stop request takes
                                // effect between pages.
                                if (!result.Tracks.HasNextPage())
                                {
                                    break;
                                }

                                result.Tracks = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.FullTrack>(result.Tracks);
                                // A missing next page ends this category without cancelling the
                                // run.
                                if (result.Tracks == null || result.Tracks.Items == null)
                                {
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        } while (IsSearchingSpotify);
                    }

                    // Albums, artists and playlists are only read if the run was not stopped
                    // during the track pages.
                    if (result.Albums != null && result.Albums.Items != null && IsSearchingSpotify)
                    {
                        do
                        {
                            try
                            {
                                foreach (var album in result.Albums.Items)
                                {
                                    try
                                    {
                                        // For albums, favourite means saved in the library,
                                        // checked with CheckSavedAlbums.
                                        var isfavorite = SpotifyAPI.CheckSavedAlbums(new List<string>() { album.Id });

                                        var item = new MetaPanel2()
                                        {
                                            SpotifyItemType = SpotifyItemType.Album,
                                            Favorite = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : false,
                                            BackColor = System.Drawing.Color.Black,
                                            Width = pnlQueueItems.Width - 25,
                                            Title = album.Name,
                                            Description = TrackArtist(album.Artists),
                                            Tags = "Album",
                                            KeyId = album.Id,
                                            Uri = album.Uri,
                                            Tag = album
                                        };
                                        item.DoubleClick += new EventHandler(SearchItem_DoubleClick);
                                        item.MouseDown += SearchItem_MouseDown;
                                        if (album.Images != null && album.Images.Count > 0)
                                        {
                                            item.Artwork = Tools.DownloadImageFromUrl(album.Images[0].Url, album.Id, ArtworkType.Album);
                                        }
                                        AddSearchItem(item);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                if (!result.Albums.HasNextPage())
                                {
                                    break;
                                }

                                result.Albums = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.SimpleAlbum>(result.Albums);
                                if (result.Albums == null || result.Albums.Items == null)
                                {
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        } while (IsSearchingSpotify);
                    }

                    if (result.Artists != null && result.Artists.Items != null && IsSearchingSpotify)
                    {
                        do
                        {
                            try
                            {
                                foreach (var artist in result.Artists.Items)
                                {
                                    try
                                    {
                                        // For artists, favourite means followed, checked with
                                        // IsFollowing and FollowType.Artist.
                                        var isfavorite = SpotifyAPI.IsFollowing(global::SpotifyAPI.Web.Enums.FollowType.Artist, new List<string>() { artist.Id });

                                        var item = new MetaPanel2()
                                        {
                                            SpotifyItemType = SpotifyItemType.Artist,
                                            Favorite = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : false,
                                            BackColor = System.Drawing.Color.Black,
                                            Width = pnlQueueItems.Width - 25,
                                            Title = artist.Name,
                                            Description = artist.Genre,
                                            Tags = "Artist",
                                            KeyId = artist.Id,
                                            Uri = artist.Uri,
                                            Tag = artist
                                        };
                                        item.DoubleClick += new EventHandler(SearchItem_DoubleClick);
                                        item.MouseDown += SearchItem_MouseDown;
                                        if (artist.Images != null && artist.Images.Count > 0)
                                        {
                                            item.Artwork = Tools.DownloadImageFromUrl(artist.Images[0].Url, artist.Id, ArtworkType.Artist);
                                        }
                                        AddSearchItem(item);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                if (!result.Artists.HasNextPage())
                                {
                                    break;
                                }

                                result.Artists = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.FullArtist>(result.Artists);
                                if (result.Artists == null || result.Artists.Items == null)
                                {
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        } while (IsSearchingSpotify);
                    }
                }

                // Same paging pattern for playlists; GetPrivateProfile is requested once per page
                // to decide ownership for its items.
                if (result.Playlists != null && result.Playlists.Items != null && IsSearchingSpotify)
                {
                    do
                    {
                        try
                        {
                            var privateProfile = SpotifyAPI.GetPrivateProfile();
                            foreach (var playlist in result.Playlists.Items)
                            {
                                try
                                {
                                    // Same rule as the context menu: the follow state is only
                                    // queried for playlists the user does not own. Owned playlists
                                    // become favourite through the fallback in Favorite below.
                                    var isfavorite = privateProfile != null && privateProfile.Id != playlist.Owner.Id ? SpotifyAPI.IsFollowingPlaylist(playlist.Id, new List<string>() { privateProfile.Id }) : null;

                                    var item = new MetaPanel2()
                                    {
                                        SpotifyItemType = SpotifyItemType.Playlist,
                                        OwnerId = playlist.Owner.Id,
                                        Favorite = isfavorite != null && isfavorite.List != null && isfavorite.List.Count > 0 ? isfavorite.List[0] : privateProfile != null && privateProfile.Id == playlist.Owner.Id,
                                        BackColor = System.Drawing.Color.Black,
                                        Width = pnlQueueItems.Width - 25,
                                        Title = playlist.Name,
                                        Description = playlist.Owner != null ? playlist.Owner.DisplayName : string.Empty,
                                        Tags = "Playlist",
                                        KeyId = playlist.Id,
                                        Uri = playlist.Uri,
                                        Tag = playlist
                                    };
                                    item.DoubleClick += new EventHandler(SearchItem_DoubleClick);
                                    item.MouseDown += SearchItem_MouseDown;
                                    if (playlist.Images != null && playlist.Images.Count > 0)
                                    {
                                        item.Artwork = Tools.DownloadImageFromUrl(playlist.Images[0].Url, playlist.Id, ArtworkType.Playlist);
                                    }
                                    AddSearchItem(item);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (!result.Playlists.HasNextPage())
                            {
                                break;
                            }

                            result.Playlists = SpotifyAPI.GetNextPage<SpotifyAPI.Web.Models.SimplePlaylist>(result.Playlists);
                            if (result.Playlists == null || result.Playlists.Items == null)
                            {
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    } while (IsSearchingSpotify);
                }
            }
            catch (Exception)
            {
                // An exception outside the inner handlers, such as ToString on a null argument,
                // marks the run cancelled.
                e.Cancel = true;
            }
            // A false IsSearchingSpotify here means SearchSpotify interrupted the run.
            if (!IsSearchingSpotify)
            {
                e.Cancel = true;
            }
            IsSearchingSpotify = false;
        }

        /// <summary>
        /// Same restart pattern as FillSpotifyQueue, using searchTimer and IsSearchingSpotify. When
        /// the worker is idle, pnlSearchItems is emptied before RunWorkerAsync, so old results do
        /// not mix with new ones. Exceptions from either call are swallowed, and nothing happens
        /// when SpotifyAPI is null.
        /// </summary>
        private void SearchSpotify(string search)
        {
            if (SpotifyAPI != null)
            {
                if (loadSearchBackgroundWorker.IsBusy)
                {
                    IsSearchingSpotify = false;
                    searchTimer.Tag = search;
                    searchTimer.Enabled = true;
                }
                else
                {
                    try
                    {
                        pnlSearchItems.Controls.Clear();
                        loadSearchBackgroundWorker.RunWorkerAsync(search);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Starts showQueueBackgroundWorker with a null argument. If it is already running, the
        /// request is dropped rather than deferred.
        /// </summary>
        private void LoadQueue()
        {
            if (!showQueueBackgroundWorker.IsBusy)
            {
                showQueueBackgroundWorker.RunWorkerAsync(null);
            }
        }

        /// <summary>
        /// Plays the clicked queue item within the current playback: device and context URI come
        /// from RadioStatus.spotify, the item's Uri is the offset, and the position is 0 ms.
        /// LastPlayer is set to StationType.None first.
        /// </summary>
        private void QueueItem_DoubleClick(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(MetaPanel2))
            {
                if (SpotifyAPI != null)
                {
                    this.LastPlayer = StationType.None;
                    var senderItem = sender as MetaPanel2;
                    SpotifyAPI.ResumePlayback(this.RadioStatus.spotify.deviceid, this.RadioStatus.spotify.contexturi, null, senderItem.Uri, 0);
                }
            }
        }
 
        private void SearchItem_DoubleClick(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(MetaPanel2))
            {
                if (SpotifyAPI != null)
                {
                    this.LastPlayer = StationType.None;
                    var senderItem = sender as MetaPanel2;
                    // When ContextUri is null, the item's own Uri becomes the context and no
                    // offset is sent; otherwise ContextUri is the context and Uri is the offset. A
                    // search track without an album has an empty-string ContextUri, which is not
                    // null, so it takes the second path.
                    SpotifyAPI.ResumePlayback(this.RadioStatus.spotify.deviceid, senderItem.ContextUri ?? senderItem.Uri, null, senderItem.ContextUri != null ? senderItem.Uri : null, 0);
                }
            }
        }

        /// <summary>
        /// Uses the same flag pattern as the other workers: IsShowingQueue is raised on entry, the
        /// run is marked cancelled on an error or when the flag was cleared during the run, and the
        /// flag is then lowered.
        /// </summary>
        private void ShowQueueBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            IsShowingQueue = true;

            try
            {
                // Blocks the worker thread until the async loop finishes. GetAwaiter().GetResult()
                // rethrows its exception directly rather than wrapped in an AggregateException,
                // and the catch below turns it into a cancelled run.
                RunShowQueueLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                e.Cancel = true;
            }

            if (!IsShowingQueue)
            {
                e.Cancel = true;
            }
            IsShowingQueue = false;
        }
    }
}
