/*
 * Checks the radio features of the program end to end. One test calls the distance and
 * line-of-sight helpers directly. The others create stations on the backend through the form's
 * RestController, refresh the station list and call the form's private handlers by name through
 * ProgramFixture's reflection helpers. All tests in RadioProgramTests share one running form from
 * the fixture, so the constructor waits for a backend connection and a filled list. Tests that
 * change settings, position, flight or list views restore them in finally blocks. The helpers
 * chain as NewStation, Refresh, Listed and Play, and they wait mostly by polling program.WaitUntil
 * rather than by fixed sleeps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LibFSRadio;
using LibVLCSharp.Shared;
using Microsoft.FlightSimulator.SimConnect;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>The range rules of the station list and the distance-failure effect.</summary>
    [Collection("Program")]
    public class RadioTests
    {
        [Fact]
        public void StationIsReceivedOnlyWithinLineOfSight()
        {
            // A station one degree of latitude north: 60 NM.
            double distance = Tools.DistanceBetween(51, 0, 50, 0, DistanceUnit.NauticalMiles);
            // One degree of latitude is 60 NM, so the spherical distance should fall just around
            // 60; the narrow range allows for the Earth radius the helper uses.
            Assert.InRange(distance, 59.9, 60.2);
            // The same span in feet: 60 NM × about 6076 ft per NM is about 364,600 ft, inside the
            // asserted 364,000 to 366,000.
            Assert.InRange(Tools.DistanceBetween(51, 0, 50, 0, DistanceUnit.Feet), 364000, 366000);
            // Heard from 2500 ft above a 1000 ft station (100 NM horizon), lost at 400 ft above a 100 ft one (37 NM).
            Assert.True(distance <= Tools.LineofSight(1000, 2500));
            // The 37 NM horizon is shorter than the 60 NM distance, so the comparison fails and
            // the station counts as out of range.
            Assert.False(distance <= Tools.LineofSight(100, 400));
        }
    }

    /// <summary>
    /// The radio jobs as the running program does them: stations made on the backend stand-in
    /// with test tone streams, played by VLC, driven through the form's own handlers.
    /// </summary>
    [Collection("Program")]
    public class RadioProgramTests
    {
        /// <summary>
        /// Shared across every test of the "Program" collection; xUnit runs tests of one collection
        /// one at a time, so these tests never race on the same form.
        /// </summary>
        private readonly ProgramFixture program;

        /// <summary>
        /// xUnit builds a new instance before each test, so this setup runs every time: it waits up
        /// to 60 s for a nonzero ConnectionId and a non-empty station list, then powers the radio
        /// on and redraws the meta panel and radio view for whatever station is current.
        /// </summary>
        public RadioProgramTests(ProgramFixture program)
        {
            this.program = program;
            Assert.True(program.WaitUntil(() => Form.ConnectionId != 0 && Get<ListView>("lstRadio").Items.Count > 0, 60000), "the station list did not fill");
            program.Run(() =>
            {
                Form.Settings.Power = true;
                Call("SetMetaRadio", Form.RadioStatus.radio.station);
                Call("ShowRadio");
            });
        }

        /// <summary>
        /// Members of the form are read by name through the fixture, so a renamed private field or
        /// handler surfaces here as a reflection failure rather than a compile error.
        /// </summary>
        private FSRadioMain Form => program.Form;

        private T Get<T>(string member) => (T)ProgramFixture.Get(Form, member);

        private object Call(string method, params object[] args) => ProgramFixture.Call(Form, method, args);

        /// <summary>
        /// The form's private VLC player; the wait predicates read its State, Mute, Volume and
        /// Media straight from the polling thread.
        /// </summary>
        private MediaPlayer Player => (MediaPlayer)ProgramFixture.Get(Form, "_playerVLC");

        private ListView Stations => Get<ListView>("lstRadio");

        /// <summary>
        /// A station of the test's own on the backend, north of the aircraft by the given NM, with a
        /// test tone stream of the tests' backend.
        /// </summary>
        private RadioStation NewStation(string name, double hz, double northNm, double elevation = 3000, string favicon = "")
        {
            // The position is read once, so the new station is placed relative to where the
            // aircraft is at this moment.
            var here = program.Run(() => new[] { Form.GeoLocation.Latitude.Value, Form.GeoLocation.Longitude.Value });
            // A nautical mile is one sixtieth of a degree of latitude, so northNm / 60 moves the
            // station due north: 0.3 NM becomes 0.005°. The tone frequency goes into both url and
            // homepage so each station's stream and page stay distinct.
            var station = new RadioStation
            {
                name = name, url = $"http://127.0.0.1:5091/stream/tone/{hz}", homepage = $"http://127.0.0.1:5091/{hz}", favicon = favicon,
                tags = "test", country = "United States Of America", countrycode = "US", state = "Washington", statecode = "WA",
                city = "Testville", language = "english", languagecode = "en", codec = "WAV", geo_lat = here[0] + northNm / 60, geo_long = here[1], elevation = elevation
            };
            // The station returned by the backend is the one to keep, since the helpers match list
            // items by its stationuuid.
            return Form.RestController.UpdateStation(station);
        }

        /// <summary>Refresh, as the button does, and wait for the list.</summary>
        private void Refresh()
        {
            // The private click handler is called with a null sender, as the button's event would
            // call it.
            program.Run(() => Call("btnRefreshStationList_Click", null, EventArgs.Empty));
            // The list counts as settled only once the filter worker is idle and the filter timer
            // is off, so a filter still queued on the timer is also waited out.
            Assert.True(program.WaitUntil(() => !Get<System.ComponentModel.BackgroundWorker>("filterStationsBackgroundWorker").IsBusy && !Get<System.Windows.Forms.Timer>("filterStationsTimer").Enabled));
        }

        /// <summary>
        /// Answers at once and returns null when the station is not in the list; Listed is the
        /// waiting form.
        /// </summary>
        private RadioListViewItem Item(RadioStation station) =>
            program.Run(() => Stations.Items.Cast<RadioListViewItem>().FirstOrDefault(i => i.RadioStation.stationuuid == station.stationuuid));

        /// <summary>The station's item, waited for: a refresh that is running empties the list for a moment.</summary>
        private RadioListViewItem Listed(RadioStation station)
        {
            // A 10 s limit, after which the test fails with the station's name.
            Assert.True(program.WaitUntil(() => Item(station) != null, 10000), station.name + " is not listed");
            return Item(station);
        }

        /// <summary>
        /// All three must hold: the current station is this one, VLC is in Playing, and a title has
        /// arrived. A stream that has opened but not yet sent its title does not count. A null
        /// current station compares as null and gives false.
        /// </summary>
        private bool IsPlaying(RadioStation station) =>
            Form.RadioStatus.radio.station?.stationuuid == station.stationuuid && Player.State == VLCState.Playing && !string.IsNullOrEmpty(Form.RadioStatus.radio.nowPlaying);

        /// <summary>Double-clicks the station in the list and waits for its stream's title.</summary>
        private void Play(RadioStation station)
        {
            // Only refreshes when needed, since a refresh briefly empties the list.
            if (Item(station) == null) Refresh();
            var item = Listed(station);
            program.Run(() =>
            {
                // Clearing the selection first makes the double-click handler see this item as the
                // only selected one.
                Stations.SelectedItems.Clear();
                item.Selected = true;
                Call("lstRadio_DoubleClick", Stations, EventArgs.Empty);
            });
            // Uses WaitUntil's default timeout, which covers VLC opening the stream and reporting
            // its title.
            Assert.True(program.WaitUntil(() => IsPlaying(station)), "the station did not play");
        }

        /// <summary>Answers the next message box with Yes, as the user does.</summary>
        private void AnswerYes()
        {
            // The message box is modal and blocks the handler that opens it, so this must be
            // started before that handler and must run on another thread. It polls every 100 ms
            // for up to 100 tries, about 10 s, then gives up silently.
            Task.Run(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(100);
                    // Form.Invoke runs the lookup on the form's own thread, where the open forms
                    // and DialogResult may be touched.
                    bool answered = (bool)Form.Invoke(new Func<bool>(() =>
                    {
                        // Any open modal form other than the main one is taken to be the box.
                        var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Modal);
                        if (box == null) return false;
                        // Setting DialogResult on a modal form closes it and makes ShowDialog
                        // return Yes.
                        box.DialogResult = DialogResult.Yes;
                        return true;
                    }));
                    if (answered) return;
                }
            });
        }

        /// <summary>
        /// Builds the knob event arguments from an absolute rotation and the change that led to it;
        /// handlers below are fed these directly instead of a real drag.
        /// </summary>
        private static RotatablePictureBoxEventArgs Turn(double rotation, double delta) => new RotatablePictureBoxEventArgs(rotation, delta);

        /// <summary>
        /// Reads the backend's saved favourites for the current user id; a user with no entry gives
        /// an empty array instead of null.
        /// </summary>
        private string[] Favorites() => program.Data("favorites")[Form.Settings.UserId.ToString()]?.Select(t => (string)t).ToArray() ?? new string[0];

        [Fact]
        public void StationsInRangeAreListedByDistanceWithTheirLogos()
        {
            // A 48×48 blank PNG in the temp folder gives the near station a logo reachable as a
            // file URI, while the far station points to a file that does not exist.
            string logo = Path.Combine(Path.GetTempPath(), "radio-test-logo.png");
            using (var image = new Bitmap(48, 48)) image.Save(logo, ImageFormat.Png);
            var near = NewStation("J1 Near", 311, 0.3, favicon: new Uri(logo).AbsoluteUri);
            var far = NewStation("J1 Far", 312, 40, favicon: "file:///nonexistent/logo.png");
            // Near and far are listed by this refresh; middle is created afterwards to test
            // merging without a full refresh.
            Refresh();
            // A station that comes into range later is merged into the list at its distance.
            var middle = NewStation("J1 Middle", 313, 20);
            program.Run(() => Form.FilterStations(false));
            // Waits both for the middle station to appear and for the filter worker to end, so the
            // order read next is the final one.
            Assert.True(program.WaitUntil(() => Item(middle) != null && !Get<System.ComponentModel.BackgroundWorker>("filterStationsBackgroundWorker").IsBusy));

            // Each row keeps its distance as a double in the Tag of its second column; the list
            // must equal its own ascending sort.
            var distances = program.Run(() => Stations.Items.Cast<ListViewItem>().Select(i => (double)i.SubItems[1].Tag).ToList());
            Assert.Equal(distances.OrderBy(d => d), distances);
            Assert.True(Listed(near).Index < Listed(middle).Index && Listed(middle).Index < Listed(far).Index);
            // The column text rounds the distance to one decimal with the unit, so 0.3 NM north
            // reads "0.3 NM".
            Assert.Equal("0.3 NM", Listed(near).SubItems[1].Text);
            // The logo is downloaded and cached; a favicon that cannot be had leaves the default image.
            Assert.True(program.WaitUntil(() => Item(near)?.ImageKey == near.stationuuid && Item(far)?.ImageKey == far.stationuuid));
            string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FSRadio", "Artwork", "RadioStation");
            // The cache file is what tells success apart: it exists only for the station whose
            // logo could be fetched.
            Assert.True(File.Exists(Path.Combine(cache, near.stationuuid + ".png")));
            Assert.False(File.Exists(Path.Combine(cache, far.stationuuid + ".png")));

            // A logo worker started again from its completion, before its task has ended, runs again.
            var worker = new AbortableBackgroundWorker();
            int runs = 0;
            worker.DoWork += (s, e) => runs++;
            // The restart happens inside the first run's completion handler, so it is only done
            // once, when runs is 1.
            worker.RunWorkerCompleted += (s, e) => { if (runs == 1) worker.RunWorkerAsync(); };
            // Started from a thread-pool thread, as the logo work is; Wait only covers the start
            // call, not the work.
            Task.Run(() => worker.RunWorkerAsync()).Wait();
            // Two runs and an idle worker within 5 s means the second start was not lost.
            Assert.True(SpinWait.SpinUntil(() => runs == 2 && !worker.IsBusy, 5000));
        }

        [Fact]
        public void PlayingAStationPlaysItsStreamShowsItAndRecordsThePlayOfAFlight()
        {
            var station = NewStation("J2 Tone", 321, 1);
            // A real flight from the backend for this connection, with an empty play history so
            // the play sent later is the only one.
            var flight = Form.RestController.AddFlight(Form.ConnectionId);
            flight.PlayHistory = new List<Play>();
            // Flight is set through reflection on the form's property. The finally block clears it
            // again so that later tests run with no flight.
            program.Run(() => typeof(FSRadioMain).GetProperty("Flight").SetValue(Form, flight));
            try
            {
                Play(station);
                // The tone stream's title carries its frequency, here 321 Hz.
                Assert.Equal("Test Tone - 321 Hz", Form.RadioStatus.radio.nowPlaying);
                // The meta panel joins the station name and the stream title with " - ".
                Assert.Equal("J2 Tone - Test Tone - 321 Hz", program.Run(() => Get<MetaPanel>("pnlMetaRadio").Title));
                // Looks through the recorded backend requests to "flights/play" for one whose body
                // names this station and this flight's id in JSON form.
                Assert.True(program.WaitUntil(() => program.BackendCalls("flights/play").Any(c => c.Contains(station.stationuuid) && c.Contains($"\"FlightId\":{flight.FlightId}"))), "the play was not sent");
            }
            finally
            {
                program.Run(() => typeof(FSRadioMain).GetProperty("Flight").SetValue(Form, null));
            }
        }

        [Fact]
        public void PlayButtonPausesByMutingAndResumes()
        {
            var station = NewStation("J3 Tone", 331, 1);
            Play(station);
            var click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // The same handler toggles pause and resume; a left click with one press is what it is
            // given each time.
            program.Run(() => Call("btnPlayRadio_MouseUp", Get<Control>("btnPlayRadio"), click));
            // A pause mutes VLC instead of stopping it, yet the form's own status reports Stopped
            // while paused.
            Assert.True(program.WaitUntil(() => Player.Mute && Get<bool>("IsPlayerPaused") && Form.GetPlayerStatus() == VLCState.Stopped));
            // The distance-effect worker, which runs every second, leaves a paused station paused.
            Thread.Sleep(2500);
            Assert.True(program.Run(() => Player.Mute));
            program.Run(() => Call("btnPlayRadio_MouseUp", Get<Control>("btnPlayRadio"), click));
            // Resuming must unmute, clear the pause flag and still count as playing the same
            // station.
            Assert.True(program.WaitUntil(() => !Player.Mute && !Get<bool>("IsPlayerPaused") && IsPlaying(station)));
        }

        [Fact]
        public void TunerKnobAndHotkeyTuneToTheNextAndPreviousStation()
        {
            // A hundredth of a mile apart, so the two stations sit next to each other in the
            // distance-sorted list, as the assertion below checks.
            var first = NewStation("J4 First", 341, 2.01);
            var second = NewStation("J4 Second", 342, 2.02);
            Refresh();
            Play(first);
            Assert.Equal(Listed(first).Index + 1, Listed(second).Index);
            // A positive change of 5 turns the tuner forward, so the next row's station must
            // start.
            program.Run(() => Call("btnTune_OnRotationChanged", Turn(10, 5)));
            Assert.True(program.WaitUntil(() => IsPlaying(second)), "the knob did not tune to the next station");
            // The hotkey path is called directly: one less than the selected index tunes back to
            // the first station.
            program.Run(() => Call("TuneRadio", (int)Call("GetSelectedRadio") - 1));
            Assert.True(program.WaitUntil(() => IsPlaying(first)), "the hotkey did not tune to the previous station");
        }

        [Fact]
        public void RangeKnobFiltersTheListAgain()
        {
            // 75 NM north at 8000 ft: listed under the wider range set first, dropped once the
            // range is cut to 50.
            var far = NewStation("J5 Far", 351, 75, elevation: 8000);
            try
            {
                // Widens the range before refreshing so the far station can be listed at all.
                program.Run(() => Call("btnRange_OnRotationChanged", Turn(0, 60)));
                Refresh();
                Listed(far);
                // Turning the range knob back by 60 must set the range to 50 and filter the list
                // again without a refresh.
                program.Run(() => Call("btnRange_OnRotationChanged", Turn(-60, -60)));
                Assert.True(program.WaitUntil(() => Item(far) == null && !Get<System.ComponentModel.BackgroundWorker>("filterStationsBackgroundWorker").IsBusy));
                Assert.Equal(50, Form.Settings.Range);
                // The new range is also sent to the backend as "Range":50 in a request to
                // "stations/range".
                Assert.Contains(program.BackendCalls("stations/range"), c => c.Contains("\"Range\":50"));
            }
            finally
            {
                // The same turn the test began with, waited on until the far station is back, so
                // later tests start with the wide range.
                program.Run(() => Call("btnRange_OnRotationChanged", Turn(0, 60)));
                Assert.True(program.WaitUntil(() => Item(far) != null));
            }
        }

        [Fact]
        public void EachVolumeKnobSetsTheVolumeOfVlc()
        {
            Play(NewStation("J6 Tone", 361, 1));
            // Each tuple is knob, rotation, expected volume. The pairs fit 50 + rotation × 20 /
            // 54: 54 gives 70, -54 gives 30, 27 gives 60. Every knob is expected to set both VLC's
            // volume and the one saved Volume setting.
            foreach (var (knob, rotation, volume) in new[] { ("btnRadioVolume", 54d, 70), ("btnSpotifyVolume", -54d, 30), ("btnGpsVolume", 27d, 60) })
            {
                program.Run(() => Call(knob + "_OnRotationChanged", Turn(rotation, 1)));
                Assert.True(program.WaitUntil(() => Player.Volume == volume && Form.Settings.Volume == volume), knob);
            }
        }

        [Fact]
        public void FileExitKeepsTheVolumeThatWasSetForTheNextStart()
        {
            // The main form as a next start makes it, in a domain of its own (its own configuration and statics), with
            // its devices looked for in an empty folder: the volume is set with the knob, then File > Exit.
            var devices = Path.Combine(Path.GetTempPath(), "fsradio-no-devices-" + Guid.NewGuid().ToString("N"));
            // The current values of both variables are kept so the finally block can put them back
            // for the rest of the run.
            string fips = Environment.GetEnvironmentVariable("DIRECTOUTPUT_VIRTUAL_DIR"), sticks = Environment.GetEnvironmentVariable("DIRECTINPUT_VIRTUAL_DIR");
            Environment.SetEnvironmentVariable("DIRECTOUTPUT_VIRTUAL_DIR", devices);
            Environment.SetEnvironmentVariable("DIRECTINPUT_VIRTUAL_DIR", devices);
            // The new domain copies this domain's setup, so it loads the same assemblies and
            // configuration files while keeping statics apart from the fixture's form.
            var next = AppDomain.CreateDomain("next start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs the static method inside the new domain and returns when it has
                // finished.
                next.DoCallBack(SetTheVolumeAndExit);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTOUTPUT_VIRTUAL_DIR", fips);
                Environment.SetEnvironmentVariable("DIRECTINPUT_VIRTUAL_DIR", sticks);
            }
            // The two results come back as objects set by the other domain, so they are compared
            // as boxed values. The domain is unloaded only after they are read.
            Assert.Equal(true, next.GetData("closed"));
            Assert.Equal(82, next.GetData("volume"));
            AppDomain.Unload(next);
        }

        /// <summary>
        /// Static, with no captured state, because DoCallBack runs the method in another domain
        /// where this test's instance does not exist.
        /// </summary>
        private static void SetTheVolumeAndExit()
        {
            var form = new FSRadioMain();
            // A rotation of 86.4 gives 50 + 86.4 × 20 / 54 = 82 on the same scale as the knob test
            // above.
            ProgramFixture.Call(form, "btnRadioVolume_OnRotationChanged", Turn(86.4, 1));
            // Waits up to about 10 s for the volume to reach 82 before exiting, so the exit saves
            // the new value.
            for (int i = 0; i < 100 && form.Settings.Volume != 82; i++) Thread.Sleep(100);
            ProgramFixture.Call(form, "exitToolStripMenuItem_Click", null, EventArgs.Empty);
            AppDomain.CurrentDomain.SetData("closed", form.IsClosing);
            // A fresh AppSettings reads what was saved, proving that the volume outlived the form
            // rather than only sitting in memory.
            AppDomain.CurrentDomain.SetData("volume", new AppSettings(null).Volume);
        }

        [Fact]
        public void FavouriteButtonAndMenuSaveTheFavourite()
        {
            var playing = NewStation("J7 Playing", 371, 1);
            var other = NewStation("J7 Other", 372, 1.5);
            Refresh();
            Play(playing);
            // The first click on the favourite button marks the playing station.
            program.Run(() => Call("btnFavorite_MouseUp", Get<Control>("btnFavorite"), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.Contains(playing.stationuuid, Favorites());
            Assert.True(Form.RadioStatus.radio.station.favorite);
            // A second click on the same station takes it off the backend's favourites.
            program.Run(() => Call("btnFavorite_MouseUp", Get<Control>("btnFavorite"), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.DoesNotContain(playing.stationuuid, Favorites());

            // The list's menu on another station.
            var otherItem = Listed(other);
            program.Run(() =>
            {
                var menu = Get<ContextMenuStrip>("contextMenuStripStations");
                // The list's menu finds its station in its Tag, so that is set as a right click
                // would set it.
                menu.Tag = otherItem.RadioStation;
                // Opening is called before the item's click, in the order a real menu would fire
                // them.
                Call("contextMenuStripStations_Opening", menu, new System.ComponentModel.CancelEventArgs());
                Call("favoriteToolStripMenuItem_Click", Get<ToolStripMenuItem>("favoriteToolStripMenuItem"), EventArgs.Empty);
            });
            Assert.Contains(other.stationuuid, Favorites());
            // The list item's own station object is flagged too, not only the backend record.
            Assert.True(otherItem.RadioStation.favorite);
        }

        [Fact]
        public void FavouritesListLoadsAndDeletesAfterConfirmation()
        {
            var station = NewStation("J8 Favourite", 381, 1);
            // Saved straight through RestController, so the favourites panel has something to load
            // when it is shown.
            Form.RestController.SaveFavorite(station.stationuuid, true);
            program.Run(() => Call("ToggleFavorites", true));
            try
            {
                var favorites = Get<ListView>("lstFavorites");
                Assert.True(program.Run(() => Get<Panel>("pnlFavorites").Visible));
                var item = program.Run(() => favorites.Items.Cast<RadioListViewItem>().FirstOrDefault(i => i.RadioStation.stationuuid == station.stationuuid));
                Assert.NotNull(item);
                // Started before the delete, whose confirmation box would otherwise block the form
                // thread.
                AnswerYes();
                program.Run(() =>
                {
                    // The favourites delete acts on the focused item, so focus is set instead of
                    // selection.
                    item.Focused = true;
                    Call("deleteToolStripMenuItem_Click", Get<ToolStripMenuItem>("deleteToolStripMenuItem"), EventArgs.Empty);
                });
                // The row must be gone from the favourites list and the station from the backend's
                // favourites for this user.
                Assert.False(program.Run(() => favorites.Items.Contains(item)));
                Assert.DoesNotContain(station.stationuuid, Favorites());
            }
            finally
            {
                // Hides the favourites panel again even if an assertion failed.
                program.Run(() => Call("ToggleFavorites", false));
            }
        }

        [Fact]
        public void EditPanelAddsAndEditsAStationAndCancelLeavesIt()
        {
            // Sets a text box's Text; called inside program.Run like the rest of the form work
            // here.
            void Fill(string field, string text) => Get<TextBox>(field).Text = text;
            var here = program.Run(() => Form.GeoLocation.Latitude.Value);
            program.Run(() =>
            {
                Call("addNewStationToolStripMenuItem_Click", null, EventArgs.Empty);
                Fill("tbStationName", "j9 harbour radio");
                Fill("tbCity", "bremerton");
                Fill("tbCountry", "united states of america");
                Fill("tbState", "washington");
                Fill("tbLanguage", "english");
                Fill("tbTags", "test");
                Fill("tbStreamUrl", "http://127.0.0.1:5091/stream/tone/391");
                // The coordinate boxes are read and set through their Value property by
                // reflection, as decimals. 0.05° north is 3 NM from the aircraft, well within
                // range.
                ProgramFixture.Get(Form, "numLatitude").GetType().GetProperty("Value").SetValue(ProgramFixture.Get(Form, "numLatitude"), (decimal)(here + 0.05));
                ProgramFixture.Get(Form, "numLongitude").GetType().GetProperty("Value").SetValue(ProgramFixture.Get(Form, "numLongitude"), (decimal)Form.GeoLocation.Longitude.Value);
                ProgramFixture.Get(Form, "numElevation").GetType().GetProperty("Value").SetValue(ProgramFixture.Get(Form, "numElevation"), 1000m);
                // Save only becomes enabled once the required fields are filled.
                Assert.True(Get<Button>("btnSaveStation").Enabled);
                Call("btnSaveStation_Click", null, EventArgs.Empty);
            });
            // The lower-case name was saved in title case, which is how the backend record is
            // found.
            var saved = program.Data("stations").First(s => (string)s["name"] == "J9 Harbour Radio");
            Assert.Equal("http://127.0.0.1:5091/stream/tone/391", (string)saved["url"]);
            // The list item's station object is the one later edits work on.
            var station = program.Run(() => Stations.Items.Cast<RadioListViewItem>().First(i => i.RadioStation.stationuuid == (string)saved["stationuuid"]).RadioStation);
            Assert.False(program.Run(() => Get<Control>("pnlEdit").Visible));

            void Edit(string name, string button)
            {
                program.Run(() =>
                {
                    // Edit, like the other list menu items, takes its station from the menu's Tag.
                    Get<ContextMenuStrip>("contextMenuStripStations").Tag = station;
                    Call("editToolStripMenuItem_Click", Get<ToolStripMenuItem>("editToolStripMenuItem"), EventArgs.Empty);
                    // The edit panel must open filled with the station's current name before it is
                    // changed.
                    Assert.Equal(station.name, Get<TextBox>("tbStationName").Text);
                    Fill("tbStationName", name);
                    Call(button, null, EventArgs.Empty);
                });
            }
            // Shown in metres, an elevation left as it was is saved in feet as it was; so is a codec that the list lacks.
            program.Run(() => station.codec = "FLAC");
            JToken Saved() => program.Data("stations").First(s => (string)s["stationuuid"] == station.stationuuid);
            var elevation = (double)Saved()["elevation"];
            // AltitudeScale is static, so it is kept and put back in finally to leave other tests
            // on the old unit.
            var scale = AppSettings.AltitudeScale;
            AppSettings.AltitudeScale = "Meters";
            try
            {
                Edit("j9 kitsap radio", "btnSaveStation_Click");
            }
            finally
            {
                AppSettings.AltitudeScale = scale;
            }
            Assert.Equal("J9 Kitsap Radio", (string)program.Data("stations").First(s => (string)s["stationuuid"] == station.stationuuid)["name"]);
            // Feet to metres and back may lose a little precision, so the saved elevation only has
            // to match within 0.01 ft.
            Assert.InRange((double)Saved()["elevation"], elevation - 0.01, elevation + 0.01);
            Assert.Equal("FLAC", (string)Saved()["codec"]);
            // The list's own station object takes the new name as well.
            Assert.Equal("J9 Kitsap Radio", station.name);
            // Cancel must leave the backend name as it was and hide the panel.
            Edit("j9 cancelled", "btnCancelEdit_Click");
            Assert.Equal("J9 Kitsap Radio", (string)program.Data("stations").First(s => (string)s["stationuuid"] == station.stationuuid)["name"]);
            Assert.False(program.Run(() => Get<Control>("pnlEdit").Visible));
        }

        [Fact]
        public void DeleteRemovesTheStationAfterConfirmation()
        {
            var station = NewStation("J10 Doomed", 401, 1);
            Refresh();
            var item = Listed(station);
            // Started before the delete so the confirmation gets its Yes.
            AnswerYes();
            program.Run(() =>
            {
                Get<ContextMenuStrip>("contextMenuStripStations").Tag = item.RadioStation;
                // The list menu's delete item, not the favourites one, which is named without the
                // 1.
                Call("deleteToolStripMenuItem1_Click", Get<ToolStripMenuItem>("deleteToolStripMenuItem1"), EventArgs.Empty);
            });
            // Checked without waiting: the row is gone as soon as the handler returns.
            Assert.Null(Item(station));
            Assert.DoesNotContain(program.Data("stations"), s => (string)s["stationuuid"] == station.stationuuid);
        }

        [Fact]
        public void ListViewModesAreSavedAndShownAtTheNextStart()
        {
            try
            {
                program.Run(() =>
                {
                    Call("largeIconToolStripMenuItem_Click", null, EventArgs.Empty);
                    Call("tileToolStripMenuItem1_Click", null, EventArgs.Empty);
                });
                // A new AppSettings reads the saved setting, so these checks show the menu choices
                // were stored and not only applied.
                Assert.Equal(View.LargeIcon, new AppSettings(null).RadioListView);
                Assert.Equal(View.Tile, new AppSettings(null).FavoritesListView);
                program.Run(() =>
                {
                    // Both lists are set back to Details first, so only LoadSettings can bring the
                    // saved views back.
                    Stations.View = Get<ListView>("lstFavorites").View = View.Details;
                    Call("LoadSettings");
                    // LoadSettings hooks the range knob up again: undo that second subscription.
                    var knob = Get<RotatablePictureBox>("btnRange");
                    var handler = typeof(FSRadioMain).GetMethod("btnRange_OnRotationChanged", BindingFlags.Instance | BindingFlags.NonPublic);
                    // A delegate built from the same instance and method equals the one
                    // LoadSettings added, so -= removes one of the two subscriptions and the knob
                    // fires its handler once.
                    knob.OnRotationChanged -= (RotatablePictureBox.OnRotationChangedHandler)Delegate.CreateDelegate(typeof(RotatablePictureBox.OnRotationChangedHandler), Form, handler);
                });
                Assert.Equal(View.LargeIcon, program.Run(() => Stations.View));
                Assert.Equal(View.Tile, program.Run(() => Get<ListView>("lstFavorites").View));
            }
            finally
            {
                program.Run(() =>
                {
                    // Both lists go back to Details through their menus, which also saves that
                    // view for later tests.
                    Call("detailsToolStripMenuItem_Click", null, EventArgs.Empty);
                    Call("detailsToolStripMenuItem1_Click", null, EventArgs.Empty);
                });
            }
        }

        [Fact]
        public void NowPlayingPanelOpensTheStationHomepage()
        {
            string bin = Path.Combine(Path.GetTempPath(), "radio-test-browser");
            Directory.CreateDirectory(bin);
            string opened = Path.Combine(bin, "opened.txt");
            File.Delete(opened);
            // A shell script named xdg-open writes its first argument to opened.txt; made
            // executable and found first on PATH, it takes the place of a real browser launch.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$1\" > {opened}\n");
            System.Diagnostics.Process.Start("chmod", $"+x {Path.Combine(bin, "xdg-open")}").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder is put ahead of the rest of PATH, joined with the Unix separator ":".
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                var station = NewStation("J12 Home", 421, 1);
                Play(station);
                program.Run(() => Call("pnlMetaData_Click", Get<Control>("pnlMetaRadio"), EventArgs.Empty));
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (!File.Exists(opened) && watch.ElapsedMilliseconds < 10000) Thread.Sleep(100);
                // The script got exactly the station's homepage.
                Assert.Equal(station.homepage, File.ReadAllText(opened).Trim());
            }
            finally
            {
                // PATH is restored so later processes find the real programs.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void DistanceEffectMutesAStationBeyondLineOfSight()
        {
            // The effect on, as the settings' OK does: the setting and its worker.
            program.Run(() =>
            {
                Form.Settings.EnableRadioDistanceFailureEffect = true;
                var worker = Get<System.ComponentModel.BackgroundWorker>("radioDistanceEffectBackgroundWorker");
                // Started only if it is not already running, since a busy BackgroundWorker cannot
                // be started again.
                if (!worker.IsBusy) worker.RunWorkerAsync(null);
            });
            // A sea-level station 1 NM away is heard from here, but its horizon is short.
            var station = NewStation("J13 Low", 431, 1, elevation: 0);
            Play(station);
            // Right after playing, the station must still be audible.
            Assert.False(program.Run(() => Player.Mute));
            var here = program.Run(() => Form.GeoLocation.Latitude.Value);
            try
            {
                // The aircraft flies 100 NM south: far beyond the horizon of a station at sea level.
                program.Run(() => Form.GeoLocation.Latitude.Value = here - 100.0 / 60);
                // Within 5 s, about five runs of the worker, the player must be muted and the
                // panel must read "No Signal".
                Assert.True(program.WaitUntil(() => Player.Mute && Get<MetaPanel>("pnlMetaRadio").Description == "No Signal", 5000), "the worker did not mute the station");
                program.Run(() => Form.GeoLocation.Latitude.Value = here);
                // Flying back within the horizon must unmute the station.
                Assert.True(program.WaitUntil(() => !Player.Mute, 5000), "the worker did not unmute the station");
            }
            finally
            {
                // The position is put back even if a wait failed, so later stations are placed
                // near the usual spot.
                program.Run(() => Form.GeoLocation.Latitude.Value = here);
            }
        }

        [Fact]
        public void RadioStartsWithAFlightPausesWithTheSimulatorAndStopsWhenTheFlightEnds()
        {
            var station = NewStation("J14 Last", 441, 1);
            Play(station);
            // The settings object is shared with the form, so the flags take effect at once and
            // are cleared in finally.
            var settings = Form.Settings;
            settings.StartLastStationWhenFlightStarts = true;
            settings.StopRadioWhenFlightEnds = true;
            try
            {
                // Paused before the flight: the flight's start resumes the last station.
                program.Run(() => Call("PauseInternetPlayer"));
                Assert.True(program.WaitUntil(() => Form.GetPlayerStatus() == VLCState.Stopped));
                var here = program.Run(() => new[] { Form.GeoLocation.Latitude.Value, Form.GeoLocation.Longitude.Value });
                // Flight data at the aircraft's own position with battery master on, passed to
                // ProcessFlightData as the simulator connection would.
                program.Run(() => Call("ProcessFlightData", new FLIGHT_DATA { PLANE_LATITUDE = here[0], PLANE_LONGITUDE = here[1], PLANE_ALTITUDE = 500, BATTERY_MASTER = 1, ATC_MODEL = "C172", ATC_TYPE = "Cessna", TITLE = "Cessna" }));
                // A flight id above zero shows the flight began; the station must play and no
                // longer be paused.
                Assert.True(program.WaitUntil(() => Form.FlightId > 0 && IsPlaying(station) && !Get<bool>("IsPlayerPaused")), "the last station did not start with the flight");

                // The simulator's pause pauses the radio and its end resumes it.
                void Pause(uint paused) => program.Run(() => Call("MicrosoftSimConnect_OnRecvEvent", null, new SIMCONNECT_RECV_EVENT { uEventID = (uint)EVENT_ID.PAUSE, dwData = paused }));
                Pause(1);
                Assert.True(program.WaitUntil(() => Get<bool>("IsPlayerPaused") && Player.Mute));
                Pause(0);
                Assert.True(program.WaitUntil(() => !Get<bool>("IsPlayerPaused") && !Player.Mute && IsPlaying(station)));

                program.Run(() => typeof(FSRadioMain).GetProperty("Flight").SetValue(Form, null));
                // Clearing the flight must stop VLC; either Stopped or NothingSpecial is accepted
                // as stopped.
                Assert.True(program.WaitUntil(() => Player.State == VLCState.Stopped || Player.State == VLCState.NothingSpecial), "the radio did not stop with the flight");
            }
            finally
            {
                settings.StartLastStationWhenFlightStarts = false;
                settings.StopRadioWhenFlightEnds = false;
                program.Run(() => typeof(FSRadioMain).GetProperty("Flight").SetValue(Form, null));
            }
        }

        [Fact]
        public void StationThatCannotBeReachedIsDroppedAndNotResumed()
        {
            // Nothing listens on port 5099: VLC reports an error at once.
            var refused = Form.RestController.UpdateStation(new RadioStation
            {
                name = "J2 Refused", url = "http://127.0.0.1:5099/live", homepage = "", favicon = "", tags = "test", country = "United States Of America", state = "Washington",
                city = "Testville", language = "english", geo_lat = program.Run(() => Form.GeoLocation.Latitude.Value), geo_long = program.Run(() => Form.GeoLocation.Longitude.Value), elevation = 3000
            });
            // The station is created at the aircraft's position and listed before playing, since
            // the menu plays from a listed item.
            Refresh();
            var item = Listed(refused);
            program.Run(() =>
            {
                var menu = Get<ContextMenuStrip>("contextMenuStripStations");
                menu.Tag = item.RadioStation;
                Call("playToolStripMenuItem_Click", Get<ToolStripMenuItem>("playToolStripMenuItem"), EventArgs.Empty);
            });
            // The error must clear the current station, the saved last station and the media, and
            // stop timerRadio.
            Assert.True(program.WaitUntil(() => string.IsNullOrEmpty(Form.RadioStatus.radio.station?.stationuuid) && Form.Settings.LastStation == string.Empty && !Get<System.Windows.Forms.Timer>("timerRadio").Enabled && Player.Media == null), "the error path did not drop the station");
            // The saved type of the last played station is reset to None as well.
            Assert.Equal(StationType.None, Form.Settings.LastPlayedStationType);
            // The player is still usable.
            Play(NewStation("J2 After Error", 451, 1));
        }

        [Fact]
        public void StationThatNeverAnswersIsDroppedAfterTheTimeout()
        {
            // A server that accepts the connection and never answers: the player stays opening.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var held = new List<System.Net.Sockets.TcpClient>();
            // Accepts one connection and keeps the client so it stays open without ever answering.
            // EndAcceptTcpClient throws once the listener is stopped, so that is caught and
            // ignored.
            listener.BeginAcceptTcpClient(r => { try { held.Add(listener.EndAcceptTcpClient(r)); } catch (Exception) { } }, null);
            try
            {
                var silent = NewStation("J2 Silent", 461, 1);
                // The station is made with a normal url, then pointed at the listener's port and
                // saved again.
                silent.url = $"http://127.0.0.1:{((System.Net.IPEndPoint)listener.LocalEndpoint).Port}/live";
                silent = Form.RestController.UpdateStation(silent);
                // A working station plays first, so the silent one replaces a station that was
                // playing.
                Play(NewStation("J2 Before Silence", 462, 1));
                program.Run(() => Form.PlayStation(silent));
                // Within 5 s the silent station must be current and timerRadio running while the
                // player waits.
                Assert.True(program.WaitUntil(() => Get<System.Windows.Forms.Timer>("timerRadio").Enabled && Form.RadioStatus.radio.station?.stationuuid == silent.stationuuid, 5000));
                // Up to 20 s for timerRadio to give up, clear the station and turn itself off.
                Assert.True(program.WaitUntil(() => string.IsNullOrEmpty(Form.RadioStatus.radio.station?.stationuuid) && !Get<System.Windows.Forms.Timer>("timerRadio").Enabled, 20000), "timerRadio did not drop the station");
            }
            finally
            {
                // The listener is stopped and every held client closed, even when an assertion
                // failed.
                listener.Stop();
                held.ForEach(c => c.Close());
            }
        }
    }
}
