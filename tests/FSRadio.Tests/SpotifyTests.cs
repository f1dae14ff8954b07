/*
 * Drives the main form's Spotify features through its private handlers, called by name through the
 * shared ProgramFixture, and checks each outcome by asking the service itself with a second
 * SpotifyWebAPI client that holds the form's token. Most tests begin with SignIn, which reuses a
 * live session or saves credentials and ticks the Spotify timer, then waits until the token, the
 * API client and the first library load are in place. All tests drive one running form, so a test
 * that changes shared state (credentials, shuffle, likes, follows, the active device) toggles or
 * sets it back before it ends. Calls that touch controls go through program.Run, and asynchronous
 * effects are awaited with program.WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LibFSRadio;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// The Spotify jobs, run through the form's own handlers against the SpotifyAPI.Web stand-in;
    /// the service's state is read back through its Web API, as any other client would see it.
    /// </summary>
    [Collection("Program")]
    public class SpotifyTests
    {
        /// <summary>
        /// Album and playlist IDs that the service answers for; PlayAlbum and the queue test look
        /// them up with GetAlbum and GetPlaylist.
        /// </summary>
        private const string Album = "al-clear-skies";
        private const string Playlist = "pl-night-flying";
        private readonly ProgramFixture program;

        /// <summary>
        /// xUnit supplies the collection's shared fixture, so every test in this class works on the
        /// same running form as the other classes in the Program collection.
        /// </summary>
        public SpotifyTests(ProgramFixture program)
        {
            this.program = program;
        }

        private FSRadioMain Form => program.Form;

        /// <summary>Sign in as a user does: client ID and secret saved in Settings, then the Spotify timer.</summary>
        private SpotifyWebAPI SignIn()
        {
            // The Spotify view is shown first, whichever of the two paths below is taken.
            program.Call("ShowSpotify");
            // A session left by an earlier test is reused only when Spotify is configured and the
            // form holds an unexpired token and an API client; otherwise the full sign-in runs.
            if (program.Run(() => Form.IsConfigured && Form.Token != null && !Form.Token.IsExpired() && Form.SpotifyAPI != null))
                return Service();
            SaveCredentials("fsr-client-0001", "fsr-secret-0001");
            // Ticking the timer by hand starts sign-in at once instead of waiting for its
            // interval.
            program.Call("timerSpotify_Tick", null, EventArgs.Empty);
            // Waiting for loadPlaylistsBackgroundWorker to go idle keeps the library load started
            // by sign-in from overlapping the test's own calls.
            Assert.True(program.WaitUntil(() => Form.Token != null && Form.SpotifyAPI != null && !IsBusy("loadPlaylistsBackgroundWorker")));
            return Service();
        }

        private void SaveCredentials(string clientId, string secret)
        {
            // The settings view is opened first so the save handler finds the text boxes filled in
            // below.
            program.Call("btnSettings_Click", null, EventArgs.Empty);
            program.Run(() =>
            {
                ((TextBox)ProgramFixture.Get(Form, "tbClientID")).Text = clientId;
                ((TextBox)ProgramFixture.Get(Form, "tbSecretID")).Text = secret;
            });
            program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
        }

        /// <summary>A client of the same service with the program's token.</summary>
        private SpotifyWebAPI Service() => new SpotifyWebAPI { AccessToken = program.Run(() => Form.Token.AccessToken), TokenType = "Bearer" };

        /// <summary>
        /// Reads a private BackgroundWorker field by name; IsBusy is true while its work is still
        /// running.
        /// </summary>
        private bool IsBusy(string worker) => ((System.ComponentModel.BackgroundWorker)ProgramFixture.Get(Form, worker)).IsBusy;

        private T Control<T>(string name) => program.Get<T>(name);

        /// <summary>Starts an album from its first track and waits until the now-playing monitor shows it.</summary>
        private void PlayAlbum(SpotifyWebAPI service, string albumId)
        {
            // The album is fetched from the service so the test knows the first track's name to
            // wait for.
            var album = service.GetAlbum(albumId);
            program.Run(() => Form.PlayAlbum(album));
            string first = album.Tracks.Items[0].Name;
            // Playback counts as started only once the now-playing monitor reports Playing with
            // the first track's title and has enabled btnPlay, which later presses of the play
            // button rely on.
            Assert.True(program.WaitUntil(() => Form.RadioStatus.spotify.playstate == SpotifyState.Playing && Form.RadioStatus.spotify.track != null
                && Form.RadioStatus.spotify.track.title == first && ((Control)ProgramFixture.Get(Form, "btnPlay")).Enabled));
        }

        /// <summary>
        /// Matches the first row of the given type, and also by text when text is not null; First
        /// throws InvalidOperationException when no row matches, which fails the calling test.
        /// </summary>
        private static SpotifyListViewItem Row(ListView list, SpotifyItemType type, string text = null) =>
            list.Items.Cast<SpotifyListViewItem>().First(i => i.SpotifyItemType == type && (text == null || i.Text == text));

        private void DoubleClick(ListView list, ListViewItem row)
        {
            program.Run(() =>
            {
                // Clearing the selection first leaves this row as the only selected item when the
                // double-click handler runs.
                list.SelectedItems.Clear();
                row.Selected = true;
            });
            // A left button with a click count of 2, as a double-click event carries.
            program.Call("lstPlaylists_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        }

        [Fact]
        public void SignInSavesTheTokenShowsAuthorizedAndRefreshesAnExpiredToken()
        {
            program.Call("ShowSpotify");
            // New credentials drop the session.
            SaveCredentials("fsr-client-0015", "fsr-secret-0015");
            Assert.Null(program.Run(() => Form.Token));
            // The timer sees no token and signs in; the stand-in's redirect raises AuthOnAuthReceived.
            program.Call("timerSpotify_Tick", null, EventArgs.Empty);
            Assert.True(program.WaitUntil(() => Form.Token != null && Form.SpotifyAPI != null));
            var token = program.Run(() => Form.Token);
            // Both the API client and the persisted settings must hold the new access token;
            // Settings.Default is reached by reflection through the type name.
            Assert.Equal(token.AccessToken, program.Run(() => Form.SpotifyAPI.AccessToken));
            Assert.Equal(token.AccessToken, ((Token)ProgramFixture.Get(Type.GetType("FSRadio.Properties.Settings, FSRadio").GetProperty("Default").GetValue(null), "Token")).AccessToken);
            // The service accepts the token: a profile request comes back without an error.
            Assert.Null(Service().GetPrivateProfile().Error);

            // A second tick, now with a valid token, updates the status labels.
            program.Call("timerSpotify_Tick", null, EventArgs.Empty);
            Assert.Equal("Authorized", program.Run(() => ((Label)ProgramFixture.Get(Form, "lblStatus")).Text));
            // lblDate must read hh:mm:ss between 00:50:00 and 00:59:59 right after sign-in.
            Assert.Matches(new Regex(@"^00:5\d:\d\d$"), program.Run(() => ((Label)ProgramFixture.Get(Form, "lblDate")).Text));

            // A token past its lifetime is refreshed with its refresh token, and the new one is used and saved.
            program.Run(() => Form.Token = new Token { AccessToken = token.AccessToken, TokenType = token.TokenType, ExpiresIn = 3600, RefreshToken = token.RefreshToken, CreateDate = DateTime.Now.AddHours(-2) });
            // CreateDate two hours back with ExpiresIn 3600 puts expiry one hour in the past, so
            // IsExpired is true; the program must notice this by itself and end up with a valid
            // token whose access token differs from the old one.
            Assert.True(program.WaitUntil(() => Form.Token != null && !Form.Token.IsExpired() && Form.Token.AccessToken != token.AccessToken));
            Assert.Equal(program.Run(() => Form.Token.AccessToken), program.Run(() => Form.SpotifyAPI.AccessToken));
            Assert.Null(Service().GetPrivateProfile().Error);
        }

        [Fact]
        public void SettingsSavedWithAnEmptyClientIdLeaveSpotifyNotConfigured()
        {
            SignIn();
            // An empty client ID is enough to unconfigure Spotify even with a secret present.
            SaveCredentials(string.Empty, "fsr-secret-0001");
            Assert.False(program.Run(() => Form.IsConfigured));
            Assert.False(program.Run(() => Form.RadioStatus.spotify.configured));
            Assert.Null(program.Run(() => Form.Token));
            Assert.Equal("Unconfigured", program.Run(() => ((Label)ProgramFixture.Get(Form, "lblStatus")).Text));
            Assert.False(program.Run(() => ((Timer)ProgramFixture.Get(Form, "timerSpotify")).Enabled));
            // Signing in again restores the session for the tests that follow, since they share
            // the form.
            SignIn();
        }

        [Fact]
        public void TheSignInViewShowsOnlyAfterFiveSecondsOfSigningInAndHidesWhenItEnds()
        {
            SignIn();
            // Looks up private instance fields of FSRadioMain by name, here isAuthenticating and
            // webViewShowTime.
            var field = (Func<string, System.Reflection.FieldInfo>)(name => typeof(FSRadioMain).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic));
            var view = Control<Control>("webView21");
            try
            {
                program.Run(() =>
                {
                    // A sign-in that has been running for 3 s is below the 5 s threshold, so a
                    // tick must keep webView21 hidden.
                    field("isAuthenticating").SetValue(Form, true);
                    field("webViewShowTime").SetValue(Form, (DateTime?)DateTime.Now.AddSeconds(-3));
                });
                program.Call("timerSpotify_Tick", null, EventArgs.Empty);
                Assert.False(program.Run(() => view.Visible));

                // In one go on the UI thread: the program's own 100 ms tick closes the view again, as the token is valid.
                Assert.Equal(new[] { true, false }, program.Run(() =>
                {
                    // Six seconds is past the threshold, so this tick shows the view and disables
                    // btnRadioSelect; both are read before control leaves the UI thread.
                    field("webViewShowTime").SetValue(Form, (DateTime?)DateTime.Now.AddSeconds(-6));
                    ProgramFixture.Call(Form, "timerSpotify_Tick", null, EventArgs.Empty);
                    return new[] { view.Visible, ((Control)ProgramFixture.Get(Form, "btnRadioSelect")).Enabled };
                }));
            }
            finally
            {
                // Ending the sign-in and ticking again hides the view and clears webViewShowTime
                // even when an assert above failed.
                program.Run(() => field("isAuthenticating").SetValue(Form, false));
                program.Call("timerSpotify_Tick", null, EventArgs.Empty);
            }
            Assert.False(program.Run(() => view.Visible));
            Assert.Null(program.Run(() => field("webViewShowTime").GetValue(Form)));
        }

        [Fact]
        public void PlayPauseNextPreviousAndSeekDriveThePlayer()
        {
            var service = SignIn();
            PlayAlbum(service, Album);
            var tracks = service.GetAlbum(Album).Tracks.Items;

            // Next then Previous must land on tracks[1] and then back on tracks[0] of the album's
            // track list.
            program.Run(() => Form.NextTrack());
            Assert.Equal(tracks[1].Id, service.GetPlayback().Item.Id);
            program.Run(() => Form.PreviousTrack());
            Assert.Equal(tracks[0].Id, service.GetPlayback().Item.Id);

            // btnPlay toggles: the first release pauses and the second resumes.
            program.Call("btnPlay_MouseUp", null, null);
            Assert.False(service.GetPlayback().IsPlaying);
            // The service reflects the pause at once, but the form's own state follows only on a
            // later monitor poll, so it is awaited.
            Assert.True(program.WaitUntil(() => Form.RadioStatus.spotify.playstate == SpotifyState.Paused));
            program.Call("btnPlay_MouseUp", null, null);
            Assert.True(service.GetPlayback().IsPlaying);

            // The seek bar resumes the same track at the position let go at. It is pressed and
            // released as a user does, as the monitor moves a bar that is not held.
            program.Run(() =>
            {
                var bar = (MyScrollBar)ProgramFixture.Get(Form, "scrollPosition");
                // The x pixel is 150000 ms scaled by Width/Maximum and rounded up so the release
                // maps to at least 150000 ms; with a Width of 300 and a Maximum of 300000, x is
                // 150.
                var at = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Ceiling(150000.0 * bar.Width / bar.Maximum), 5, 0);
                ProgramFixture.Call(bar, "OnMouseDown", at);
                ProgramFixture.Call(bar, "OnMouseUp", at);
            });
            var playback = service.GetPlayback();
            Assert.Equal(tracks[0].Id, playback.Item.Id);
            // Up to 10 s beyond 150000 ms is allowed for playback that has moved on before
            // GetPlayback is answered.
            Assert.InRange(playback.ProgressMs, 150000, 160000);
        }

        [Fact]
        public void ShuffleAndRepeatButtonsSetThePlayer()
        {
            var service = SignIn();
            PlayAlbum(service, Album);
            // Expected values are taken relative to the current shuffle state, and the two presses
            // bring it back.
            bool shuffle = program.Run(() => Form.RadioStatus.spotify.shuffle);
            program.Call("btnShuffle_MouseUp", null, null);
            Assert.Equal(!shuffle, service.GetPlayback().ShuffleState);
            program.Call("btnShuffle_MouseUp", null, null);
            Assert.Equal(shuffle, service.GetPlayback().ShuffleState);

            // Starting from off, each press steps off to context, to track, to off, checked at the
            // service and, through its string attribute, in RadioStatus; the loop ends where it
            // began.
            program.Run(() => Form.SetRepeatMode("off"));
            foreach (var expected in new[] { RepeatState.Context, RepeatState.Track, RepeatState.Off })
            {
                program.Call("btnRepeat_MouseUp", null, null);
                Assert.Equal(expected, service.GetPlayback().RepeatState);
                Assert.Equal(expected.GetStringAttribute(), program.Run(() => Form.RadioStatus.spotify.repeat));
            }
        }

        [Fact]
        public void LikeButtonSavesAndRemovesTheCurrentTrack()
        {
            var service = SignIn();
            PlayAlbum(service, Album);
            string id = service.GetPlayback().Item.Id;
            // CheckSavedTracks answers one bool per ID in the order given, so List[0] belongs to
            // this track.
            bool liked = service.CheckSavedTracks(new List<string> { id }).List[0];
            Assert.Equal(liked, program.Run(() => Form.RadioStatus.spotify.track.liked));

            // Two presses flip the saved state and then restore it.
            program.Call("btnLike_MouseUp", null, null);
            Assert.Equal(!liked, service.CheckSavedTracks(new List<string> { id }).List[0]);
            program.Call("btnLike_MouseUp", null, null);
            Assert.Equal(liked, service.CheckSavedTracks(new List<string> { id }).List[0]);
        }

        [Fact]
        public void TheMonitorShowsTheTrackOutsideAFlightAndHonoursRetryAfter()
        {
            var service = SignIn();
            // FlightId 0 means no flight is active, the case in which the monitor panel shows the
            // track.
            Assert.Equal(0, program.Run(() => Form.FlightId));
            PlayAlbum(service, Album);
            var track = service.GetPlayback().Item;
            var meta = Control<MetaPanel>("pnlMetaSpotify");
            // Tags must start with the album name; more text may follow it.
            Assert.True(program.WaitUntil(() => meta.Title == track.Name && meta.Description == track.Artists[0].Name && meta.Tags.StartsWith(track.Album.Name)));
            Assert.Equal(track.Album.Images[0].Url, program.Run(() => Form.RadioStatus.spotify.track.favicon));
            var shown = program.Run(() => Form.RadioStatus.spotify.track);
            int position = shown.progressms;
            // Waits up to 12000 ms for the shown progress to advance by 4 s, which shows the
            // monitor keeps polling.
            Assert.True(program.WaitUntil(() => Form.RadioStatus.spotify.track.progressms >= position + 4000, 12000));
            // The same track playing on is not fetched and built again at each poll.
            Assert.Same(shown, program.Run(() => Form.RadioStatus.spotify.track));

            // After a rate-limited reply the monitor asks nothing until Retry-After has passed and shows the wait.
            program.Run(() =>
            {
                // checkTime set to now and RetryAfter set to 30 put the monitor inside a 30 s
                // rate-limit window.
                typeof(FSRadioMain).GetField("checkTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Form, (DateTime?)DateTime.Now);
                Form.RetryAfter = 30;
            });
            Assert.True(program.WaitUntil(() => meta.Title == "Please Wait" && meta.Description.StartsWith("Retrying in 00h:00m:")));
            // RetryAfter stays unchanged while the window lasts.
            Assert.True(program.Run(() => Form.RetryAfter) == 30);
            // Moving checkTime 31 s back ends the window (31 > 30), so the next poll clears
            // RetryAfter and shows the playing track again.
            program.Run(() => typeof(FSRadioMain).GetField("checkTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Form, (DateTime?)DateTime.Now.AddSeconds(-31)));
            Assert.True(program.WaitUntil(() => Form.RetryAfter == 0 && meta.Title == service.GetPlayback().Item.Name));
        }

        [Fact]
        public void LibraryRowsPlayFollowAndRefresh()
        {
            var service = SignIn();
            // Refresh reloads the library; rows are read only after the worker finishes.
            program.Call("btnRefreshPlaylists_Click", null, EventArgs.Empty);
            Assert.True(program.WaitUntil(() => !IsBusy("loadPlaylistsBackgroundWorker")));
            var list = Control<ListView>("lstPlaylists");
            // Rows are read on the UI thread, and all four item types must be present.
            var types = program.Run(() => list.Items.Cast<SpotifyListViewItem>().Select(i => i.SpotifyItemType).ToList());
            Assert.Contains(SpotifyItemType.Liked, types);
            Assert.Contains(SpotifyItemType.DJ, types);
            Assert.Contains(SpotifyItemType.Playlist, types);
            Assert.Contains(SpotifyItemType.Album, types);

            var user = service.GetPrivateProfile();
            DoubleClick(list, program.Run(() => Row(list, SpotifyItemType.Liked)));
            // Liked Songs play as the user's collection context.
            Assert.Equal($"spotify:user:{user.Id}:collection", service.GetPlayback().Context.Uri);
            DoubleClick(list, program.Run(() => Row(list, SpotifyItemType.DJ)));
            // The DJ row plays a fixed playlist URI.
            Assert.Equal("spotify:playlist:37i9dQZF1EYkqdzj48dyYq", service.GetPlayback().Context.Uri);
            DoubleClick(list, program.Run(() => Row(list, SpotifyItemType.Album)));
            Assert.StartsWith("spotify:album:", service.GetPlayback().Context.Uri);
            // Picks a playlist row that someone else owns and the user follows, so unfollowing it
            // later has an effect.
            var followed = program.Run(() => list.Items.Cast<SpotifyListViewItem>().First(i => i.SpotifyItemType == SpotifyItemType.Playlist && ((SimplePlaylist)i.SpotifyItem).Owner.Id != user.Id
                && service.IsFollowingPlaylist(i.Id, new List<string> { user.Id }).List[0]));
            DoubleClick(list, followed);
            Assert.EndsWith(followed.Id, service.GetPlayback().Context.Uri);

            // The Liked Songs row's menu plays them.
            DoubleClick(list, program.Run(() => Row(list, SpotifyItemType.Album)));
            // Playing an album first makes the switch back to the collection observable. A
            // right-button release in the middle of the Liked row then opens the menu and sets its
            // Tag to that row.
            var liked = program.Run(() => Row(list, SpotifyItemType.Liked));
            var at = program.Run(() => liked.Bounds);
            program.Call("lstPlaylists_MouseUp", list, new MouseEventArgs(MouseButtons.Right, 1, at.X + 5, at.Y + at.Height / 2, 0));
            var menu = Control<ContextMenuStrip>("contextMenuStripPlaylists");
            Assert.Same(liked, program.Run(() => menu.Tag));
            // The menu item's handler is called directly, and the menu is closed afterwards.
            program.Call("playPlaylistToolStripMenuItem_Click", Control<ToolStripMenuItem>("playPlaylistToolStripMenuItem"), EventArgs.Empty);
            program.Run(() => menu.Close());
            Assert.Equal($"spotify:user:{user.Id}:collection", service.GetPlayback().Context.Uri);

            // Unfollow from the menu leaves the library, then Refresh reads it back from the service.
            program.Run(() => menu.Tag = followed.SpotifyItem);
            // Unfollow acts on the playlist placed in the menu's Tag just above.
            program.Call("followToolStripMenuItem2_Click", Control<ToolStripMenuItem>("followToolStripMenuItem2"), EventArgs.Empty);
            Assert.False(service.IsFollowingPlaylist(followed.Id, new List<string> { user.Id }).List[0]);
            Assert.DoesNotContain(followed, program.Run(() => list.Items.Cast<SpotifyListViewItem>().ToList()));
            // Following again through the service restores the library; the program learns of it
            // only from the refreshed load.
            service.FollowPlaylist(followed.Id);
            program.Call("btnRefreshPlaylists_Click", null, EventArgs.Empty);
            Assert.True(program.WaitUntil(() => !IsBusy("loadPlaylistsBackgroundWorker")
                && list.Items.Cast<SpotifyListViewItem>().Any(i => i.SpotifyItemType == SpotifyItemType.Playlist && i.Id == followed.Id)));

            // The chosen view is applied to the list and stored in Settings; Details is set back
            // at the end.
            program.Call("largeIconPlaylistsToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(View.LargeIcon, program.Run(() => list.View));
            Assert.Equal(View.LargeIcon, program.Run(() => Form.Settings.PlaylistListView));
            program.Call("detailsPlaylistToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(View.Details, program.Run(() => list.View));
        }

        [Fact]
        public void SearchListsRowsByTypePlaysAndSaves()
        {
            var service = SignIn();
            var items = Control<FlowLayoutPanel>("pnlSearchItems");
            // The search panel is opened before any text is entered.
            program.Call("ToggleSearch", true);
            var box = Control<TextBox>("tbSearch");
            program.Run(() => box.Text = "night");
            // Return searches at once.
            program.Call("tbSearch_ReturnPressed", box, null);
            // The query "night" must yield exactly two rows.
            Assert.True(program.WaitUntil(() => !IsBusy("loadSearchBackgroundWorker") && items.Controls.Count == 2));
            var rows = program.Run(() => items.Controls.Cast<MetaPanel2>().ToList());
            // The album row comes before the playlist row.
            Assert.Equal(new[] { SpotifyItemType.Album, SpotifyItemType.Playlist }, rows.Select(r => r.SpotifyItemType).ToArray());
            // Rows belong to the UI thread, so they are painted.
            Assert.All(rows, r => Assert.False(program.Run(() => r.InvokeRequired)));

            var album = rows[0];
            // Double-clicking the album row plays it as the playback context.
            program.Call("SearchItem_DoubleClick", album, EventArgs.Empty);
            Assert.Equal(album.Uri, service.GetPlayback().Context.Uri);
            // Playing the test album in between makes the menu's Play a visible change of context.
            PlayAlbum(service, Album);
            // The search menu's Tag carries the row that its Play and Save items act on.
            program.Run(() => Control<ContextMenuStrip>("contextMenuStripSearch").Tag = album);
            program.Call("playToolStripMenuItem3_Click", null, EventArgs.Empty);
            Assert.Equal(album.Uri, service.GetPlayback().Context.Uri);

            // Save adds the album to the library; saving again removes it.
            Assert.False(album.Favorite);
            program.Call("followToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.True(service.CheckSavedAlbums(new List<string> { album.KeyId }).List[0]);
            var list = Control<ListView>("lstPlaylists");
            // The saved album also appears in lstPlaylists.
            Assert.True(program.Run(() => list.Items.Cast<SpotifyListViewItem>().Any(i => i.SpotifyItemType == SpotifyItemType.Album && i.Id == album.KeyId)));
            program.Call("followToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.False(service.CheckSavedAlbums(new List<string> { album.KeyId }).List[0]);

            // Typing searches once the keys stop for 1.2 s; tracks come first.
            program.Run(() => box.Text = "wind");
            // Only KeyDown is raised, with no Return, so the search fires after the pause, which
            // WaitUntil covers.
            program.Call("tbSearch_KeyDown", box, new KeyEventArgs(Keys.D));
            // Every row title must contain "wind" regardless of case, so no rows from the earlier
            // query remain.
            Assert.True(program.WaitUntil(() => !IsBusy("loadSearchBackgroundWorker") && items.Controls.Count > 0
                && items.Controls.Cast<MetaPanel2>().All(r => r.Title.IndexOf("wind", StringComparison.OrdinalIgnoreCase) >= 0)));
            var track = program.Run(() => items.Controls.Cast<MetaPanel2>().First());
            Assert.Equal(SpotifyItemType.Track, track.SpotifyItemType);
            program.Call("SearchItem_DoubleClick", track, EventArgs.Empty);
            // A track double-click plays that track itself, compared by the item's URI.
            Assert.Equal(track.Uri, service.GetPlayback().Item.Uri);
            program.Call("ToggleSearch", false);
        }

        [Fact]
        public void QueueShowsTheContextAndPlaysAndLikesItsRows()
        {
            var service = SignIn();
            var playlist = service.GetPlaylist(Playlist);
            // A SimplePlaylist carrying only Id and Owner is enough for PlayPlaylist.
            program.Run(() => Form.PlayPlaylist(new SimplePlaylist { Id = playlist.Id, Owner = playlist.Owner }));
            var ids = playlist.Tracks.Items.Select(t => t.Track.Uri).ToList();
            // The queue is ready once the context is this playlist, SpotifyQueue holds one entry
            // per track and btnQueue is enabled.
            Assert.True(program.WaitUntil(() => Form.RadioStatus.spotify.contextid == playlist.Id && Form.SpotifyQueue.Count == ids.Count
                && ((Control)ProgramFixture.Get(Form, "btnQueue")).Enabled));
            program.Call("ToggleQueue", true);
            var items = Control<FlowLayoutPanel>("pnlQueueItems");
            // Queue rows must list the playlist's track URIs in the same order.
            Assert.True(program.WaitUntil(() => items.Controls.Cast<MetaPanel2>().Select(r => r.Uri).SequenceEqual(ids)));

            var third = program.Run(() => (MetaPanel2)items.Controls[2]);
            program.Call("QueueItem_DoubleClick", third, EventArgs.Empty);
            Assert.Equal(third.Uri, service.GetPlayback().Item.Uri);
            var second = program.Run(() => (MetaPanel2)items.Controls[1]);
            var menu = Control<ContextMenuStrip>("contextMenuStripQueue");
            // Queue menu actions read their row from the menu's Tag.
            program.Run(() => menu.Tag = second);
            program.Call("playToolStripMenuItem2_Click", null, EventArgs.Empty);
            Assert.Equal(second.Uri, service.GetPlayback().Item.Uri);

            bool liked = service.CheckSavedTracks(new List<string> { second.KeyId }).List[0];
            // Like toggles the saved state of the track under KeyId; two calls restore it.
            program.Call("likeToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(!liked, service.CheckSavedTracks(new List<string> { second.KeyId }).List[0]);
            program.Call("likeToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(liked, service.CheckSavedTracks(new List<string> { second.KeyId }).List[0]);
            program.Call("ToggleQueue", false);
        }

        [Fact]
        public void DoubleClickingADeviceTransfersPlayback()
        {
            var service = SignIn();
            PlayAlbum(service, Album);
            string active = service.GetPlayback().Device.Id;
            // The devices panel lists only devices that are not active, so its count is awaited
            // against the service's count of inactive ones.
            program.Call("ToggleDevices", true);
            var devices = Control<FlowLayoutPanel>("lstDevices");
            int others = service.GetDevices().Devices.Count(d => !d.IsActive);
            Assert.True(program.WaitUntil(() => devices.Controls.Count == others));
            var target = program.Run(() => devices.Controls.Cast<DeviceItem>().First());

            program.Call("DeviceItem_DoubleClick", target, EventArgs.Empty);
            var playback = service.GetPlayback();
            Assert.Equal(target.DeviceId, playback.Device.Id);
            Assert.True(playback.IsPlaying);
            Assert.Equal(target.DeviceId, program.Run(() => Form.RadioStatus.spotify.deviceid));
            Assert.Equal(target.Text, program.Run(() => ((Label)ProgramFixture.Get(Form, "lblCurrentDevice")).Text));
            // After the transfer, the device that was active before is listed among the others.
            Assert.Contains(program.Run(() => devices.Controls.Cast<DeviceItem>().Select(d => d.DeviceId).ToList()), id => id == active);
            // Playback goes back to the original device, passing "Computer" as its name, so later
            // tests start from it.
            program.Run(() => Form.TransferPlayback(active, "Computer"));
        }
    }
}
