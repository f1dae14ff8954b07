/*
 * Tests of the stored settings and of the settings-related parts of the running program.
 * RegistryFixture gives the first class one AppSettings bound to the test registry, and the tests
 * read values back through a second AppSettings to show what a later start would load.
 * SettingsProgramTests drives the shared ProgramFixture by calling the form's event handlers by
 * name, reading controls through its Run and WaitUntil helpers, and checking what the backend
 * stored through its Data helper. Tests that change shared state, such as API keys, scale, the
 * admin flag or open windows, put it back at their end for the other tests in the Program
 * collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// The settings key in a test registry (HOME is set by test.runsettings); every test that reads
    /// settings is in the Program collection so they do not run at the same time.
    /// </summary>
    public class RegistryFixture
    {
        public RegistryFixture()
        {
            // Stops the run before any settings are written if HOME does not point at a temporary
            // folder, so the tests never write into a real user's registry.
            Assert.StartsWith("/tmp/", Environment.GetEnvironmentVariable("HOME"));
            // Passing null builds settings without a form; the callsign test passes one to supply
            // a tail number prefix.
            Settings = new AppSettings(null);
        }

        public AppSettings Settings { get; }

        /// <summary>
        /// Deletes one value from the settings key so the next read falls back to its default; the
        /// false argument makes a missing value no error, so tests can call this whatever ran
        /// before.
        /// </summary>
        public static void Remove(string name)
        {
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).DeleteValue(name, false);
        }
    }

    [Collection("Program")]
    public class SettingsTests : IClassFixture<RegistryFixture>
    {
        private readonly AppSettings settings;

        public SettingsTests(RegistryFixture fixture)
        {
            settings = fixture.Settings;
        }

        [Fact]
        public void SavedSettingsAreReadBackByTheNextRun()
        {
            // Clearing the value first makes the default of 100 visible, whatever an earlier run
            // or test stored.
            RegistryFixture.Remove("Range");
            Assert.Equal(100, settings.Range);
            // The setters write straight through to the registry, as the fresh instance below
            // reads 150 and false without any save call.
            settings.Range = 150;
            settings.EnableRadioDistanceFailureEffect = false;
            // A second AppSettings stands for the next start of the program; reading the same
            // registry, it also gets the same UserId.
            var next = new AppSettings(null);
            Assert.Equal(150, next.Range);
            Assert.False(next.EnableRadioDistanceFailureEffect);
            Assert.Equal(settings.UserId, next.UserId);
        }

        [Fact]
        public void EmptyCallsignIsBuiltFromTheTailNumberPrefix()
        {
            // The form is made without running its constructor, so only the property set below has
            // a value, which is enough for AppSettings to take the prefix from.
            var form = (FSRadioMain)FormatterServices.GetUninitializedObject(typeof(FSRadioMain));
            typeof(FSRadioMain).GetProperty("TailNumberPrefix").SetValue(form, "C-");
            var withForm = new AppSettings(form);
            // Setting an empty callsign makes the getter build one from the prefix plus five
            // letters or digits, for example C-4K7QZ.
            withForm.Callsign = string.Empty;
            Assert.Matches("^C-[A-Z0-9]{5}$", withForm.Callsign);
            // With the value removed rather than emptied, the generated callsign starts with N
            // instead of the form's prefix.
            RegistryFixture.Remove("Callsign");
            Assert.Matches("^N[A-Z0-9]{5}$", withForm.Callsign);
        }

        [Fact]
        public void BindingIsStoredAsJsonAndClearedByNull()
        {
            // Every field is set, including the POV direction of 18000, so the equality check
            // below covers the whole round trip through storage.
            var binding = new JoystickBinding { DeviceType = BindingDeviceType.JoystickPov, JoystickGuid = Guid.NewGuid(), Name = "Stick", ButtonOrKey = 1, Direction = 18000 };
            settings.PlayPauseBinding = binding;
            var read = settings.PlayPauseBinding;
            Assert.True(binding.Equals(read));
            // Null removes the binding, and reading it back then gives null rather than an empty
            // binding.
            settings.PlayPauseBinding = null;
            Assert.Null(settings.PlayPauseBinding);
        }
    }

    /// <summary>
    /// Settings, tray, history, update and help as the user reaches them in the running program.
    /// </summary>
    [Collection("Program")]
    public class SettingsProgramTests
    {
        /// <summary>
        /// The running program, passed in by the Program collection; its state carries over from
        /// test to test.
        /// </summary>
        private readonly ProgramFixture f;
        /// <summary>
        /// Read through the form each time, so the tests see the same instance the program saves
        /// from.
        /// </summary>
        private AppSettings Settings => f.Form.Settings;

        public SettingsProgramTests(ProgramFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Looks up a named control or field on the form through the fixture.
        /// </summary>
        private T Control<T>(string name) => f.Get<T>(name);

        /// <summary>
        /// Runs a form event handler by name with a null sender and empty arguments, the way a
        /// button click reaches it.
        /// </summary>
        private void Click(string handler) => f.Call(handler, null, EventArgs.Empty);

        /// <summary>
        /// Native X11 calls, used so the close below goes through the real window message path
        /// rather than a handler call.
        /// </summary>
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [DllImport("libX11")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref ClientMessage message);

        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>The X11 ClientMessage event (XEvent is 192 bytes), with the first long of its data.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct ClientMessage
        {
            /// <summary>
            /// Field order follows the X11 client message event: type, serial, send flag, display,
            /// window, message type, format, then Protocol as the first long of the data.
            /// </summary>
            public int Type;
            public IntPtr Serial;
            public bool SendEvent;
            public IntPtr Display;
            public IntPtr Window;
            public IntPtr MessageType;
            public int Format;
            public IntPtr Protocol;
        }

        /// <summary>Sends the window WM_DELETE_WINDOW, as a window manager's close button does.</summary>
        private static void CloseByWindowManager(IntPtr window)
        {
            IntPtr display = XOpenDisplay(null);
            // Type 33 is the X11 ClientMessage event code; format 32 marks the data as longs,
            // whose first one carries the WM_DELETE_WINDOW atom under the WM_PROTOCOLS message
            // type.
            var message = new ClientMessage { Type = 33, Window = window, MessageType = XInternAtom(display, "WM_PROTOCOLS", false), Format = 32, Protocol = XInternAtom(display, "WM_DELETE_WINDOW", false) };
            // With an empty event mask, X11 delivers the event to the client that created the
            // window, which is the program's own connection.
            XSendEvent(display, window, false, IntPtr.Zero, ref message);
            // Closing the display flushes the queued request, so the event has left before this
            // method returns.
            XCloseDisplay(display);
        }

        [Fact]
        public void OkSavesAndAppliesTheSettingsCancelDropsThem()
        {
            // Opening the panel loads the stored values into its controls, which the Cancel check
            // and the reopen below rely on.
            Click("btnSettings_Click");
            Assert.True(f.Run(() => Control<GroupBox>("pnlSettings").Visible));
            var hype = Control<CheckBox>("chkCloseHypeOnQuit");
            bool stored = Settings.CloseHypeOnQuit;
            f.Run(() => hype.Checked = !stored);
            // Cancel must leave the stored value alone, and on reopening the check box must show
            // it again rather than the edit.
            Click("btnCancelSettings_Click");
            Assert.Equal(stored, Settings.CloseHypeOnQuit);
            Click("btnSettings_Click");
            Assert.Equal(stored, f.Run(() => hype.Checked));

            // A change to the map on the GPS tab is applied through the status the remote panel
            // shares; the AI traffic switch, untouched, must stay as stored.
            bool aiTraffic = Settings.ShowAiAircraft;
            // Both edits are made in one Run on the form's controls before the single save.
            f.Run(() =>
            {
                hype.Checked = !stored;
                Control<RadioButton>("btnOTM").Checked = true;
            });
            // Save hides the panel and writes to the registry, read back below by a fresh
            // instance.
            Click("btnSaveSettings_Click");
            Assert.False(f.Run(() => Control<GroupBox>("pnlSettings").Visible));
            var next = new AppSettings(null);
            Assert.Equal(!stored, next.CloseHypeOnQuit);
            Assert.Equal(MapType.OpenTopoMap, next.MapType);
            Assert.Equal(aiTraffic, next.ShowAiAircraft);
        }

        [Fact]
        public void CallsignAndEmailAreSavedUpperAndLowerCaseAndSentToTheBackend()
        {
            // Waits for the backend connection so the save can send the user record to it.
            Assert.True(f.WaitUntil(() => f.Form.ConnectionId != 0));
            Click("btnSettings_Click");
            f.Run(() =>
            {
                Control<TextBox>("tbCallsign").Text = "n61ab";
                Control<TextBox>("txtEmail").Text = "Pilot@Example.COM";
            });
            Click("btnSaveSettings_Click");
            // The backend record is found by this install's UserId, as other tests may have added
            // users.
            var user = f.Data("users").First(u => (string)u["UserId"] == Settings.UserId.ToString());
            Assert.Equal("N61AB", (string)user["Callsign"]);
            Assert.Equal("pilot@example.com", (string)user["Email"]);

            // An empty callsign is stored as it is and a new one is made in its place.
            Click("btnSettings_Click");
            f.Run(() => Control<TextBox>("tbCallsign").Text = string.Empty);
            Click("btnSaveSettings_Click");
            string sent = (string)f.Data("users").First(u => (string)u["UserId"] == Settings.UserId.ToString())["Callsign"];
            // A generated callsign may carry a hyphen from a tail number prefix, so the pattern
            // allows it; it must differ from the one saved before.
            Assert.Matches("^[A-Z0-9-]+$", sent);
            Assert.NotEqual("N61AB", sent);
        }

        [Fact]
        public void ButtonColourIsSavedAndRecoloursTheWindowAndThePanel()
        {
            // Full alpha is used so the ToArgb comparisons match the colour as saved and read
            // back.
            var green = Color.FromArgb(255, 0, 128, 0);
            Click("btnSettings_Click");
            // What the colour dialog's OK does to the button.
            f.Run(() => Control<Button>("btnColor").BackColor = green);
            Click("btnSaveSettings_Click");
            // ButtonColor is static, so the saved colour is read without the form instance.
            Assert.Equal(green.ToArgb(), AppSettings.ButtonColor.ToArgb());
            // The status colour is an HTML colour string, parsed back to compare with the chosen
            // one.
            Assert.Equal(green.ToArgb(), ColorTranslator.FromHtml(f.Form.RadioStatus.color).ToArgb());
            // The link colour is polled with WaitUntil, as it need not be done when the save
            // returns.
            Assert.True(f.WaitUntil(() => Control<LinkLabel>("lnkTelvatix").LinkColor.ToArgb() == green.ToArgb()));
        }

        [Fact]
        public void ScaleButtonsAndHotkeysChangeTheRemotePanelScale()
        {
            // Reset first gives a known start of 1.0, whatever earlier tests left.
            Click("btnScaleReset_Click");
            // Each step is 0.05: 1.0 up gives 1.05, then two steps down give 0.95.
            Click("btnScaleUp_Click");
            Assert.Equal(1.05, Settings.Scale);
            // The label shows the scale with two decimals in the current culture's format.
            Assert.Equal($"{1.05:N2}", f.Run(() => Control<Label>("lblScale").Text));
            Click("btnScaleDown_Click");
            Click("btnScaleDown_Click");
            Assert.Equal(0.95, Settings.Scale);

            // A keyboard binding on key code 0x78 that needs the left Ctrl key.
            Settings.ScaleUpBinding = new JoystickBinding { DeviceType = BindingDeviceType.Keyboard, ButtonOrKey = 0x78, LControl = true };
            GlobalKeyboardHookEventArgs Key(int flags) => new GlobalKeyboardHookEventArgs(
                new GlobalKeyboardHookEventArgs.LowLevelKeyboardData { VirtualCode = 0x78, Flags = flags }, GlobalKeyboardHook.KeyboardState.KeyDown);
            // Flags 4 is hook data this binding accepts and flags 0 is not, so the first press
            // raises 0.95 to 1.0 and the second changes nothing.
            f.Call("KeyboardHook_KeyboardPressed", null, Key(4));
            Assert.Equal(1.0, Settings.Scale);
            // Without the Ctrl key the binding does not match.
            f.Call("KeyboardHook_KeyboardPressed", null, Key(0));
            Assert.Equal(1.0, Settings.Scale);
            // The status JSON from WebController.GetStatus carries the same scale.
            Assert.Equal(1.0, (double)JObject.Parse(f.Run(() => (string)ProgramFixture.Call(typeof(FSRadioMain).Assembly.GetType("FSRadio.WebController"), "GetStatus")))["scale"]);

            // The scale stays within 0.5 and 2.
            Settings.Scale = 1.98;
            Click("btnScaleUp_Click");
            Assert.Equal(2.0, Settings.Scale);
            // The binding is cleared and the scale reset so the other tests start from the
            // default.
            Settings.ScaleUpBinding = null;
            Click("btnScaleReset_Click");
            Assert.Equal(1.0, Settings.Scale);
        }

        [Fact]
        public void ApiKeysEnableTheLayersThatNeedThem()
        {
            // Each layer check box follows the key fields as they are typed, before any save.
            Click("btnSettings_Click");
            var clouds = Control<CheckBox>("chkOWMClouds");
            var radar = Control<CheckBox>("chkOWMRadar");
            var airports = Control<CheckBox>("chkOAIPAirports");
            f.Run(() =>
            {
                Control<TextBox>("txtOWMAPIKey").Text = string.Empty;
                Control<TextBox>("txtOAIPClientID").Text = string.Empty;
                Control<CheckBox>("chkOWM20").Checked = false;
            });
            // With both keys empty and the 2.0 switch off, all three layers are disabled.
            Assert.False(f.Run(() => clouds.Enabled || radar.Enabled || airports.Enabled));
            f.Run(() => Control<TextBox>("txtOWMAPIKey").Text = "owm-key");
            // The OpenWeather key alone enables clouds; radar also needs the 2.0 switch, turned on
            // below.
            Assert.True(f.Run(() => clouds.Enabled && !radar.Enabled));
            f.Run(() => Control<CheckBox>("chkOWM20").Checked = true);
            Assert.True(f.Run(() => radar.Enabled));
            f.Run(() => Control<TextBox>("txtOAIPClientID").Text = "oaip-token");
            Assert.True(f.Run(() => airports.Enabled));
            f.Run(() =>
            {
                Control<TextBox>("txtAWXToken").Text = "avwx-token";
                Control<TextBox>("tbVatSimId").Text = "1234567";
            });
            // VatSimID is cleared first so the save's handling of the typed id can be seen.
            Settings.VatSimID = 0;
            Click("btnSaveSettings_Click");
            Assert.Equal("owm-key", Settings.OpenWeatherAPIKey);
            Assert.True(Settings.OpenWeatherMaps20);
            Assert.Equal("oaip-token", Settings.OpenAIPClientIDToken);
            Assert.Equal("avwx-token", Settings.AviationWeatherAPIToken);
            // The save also hands the key to the map provider instance the clouds layer uses.
            Assert.Equal("owm-key", GMap.NET.MapProviders.OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey);
            Assert.True(f.Form.RadioStatus.gps.owm.available && f.Form.RadioStatus.gps.oaip.available && f.Form.RadioStatus.gps.avwxAvailable);
            // The VATSIM id is kept only for admins.
            Assert.Equal(0, Settings.VatSimID);
            // Admin is set on the shared user and reset in finally, so later tests still run as a
            // plain user.
            f.Form.User.IsAdmin = true;
            try
            {
                Click("btnSettings_Click");
                f.Run(() => Control<TextBox>("tbVatSimId").Text = "1234567");
                Click("btnSaveSettings_Click");
                Assert.Equal(1234567, Settings.VatSimID);
            }
            finally
            {
                f.Form.User.IsAdmin = false;
            }

            // Clearing the keys switches the layers off again for the other tests.
            Click("btnSettings_Click");
            f.Run(() =>
            {
                Control<TextBox>("txtOWMAPIKey").Text = string.Empty;
                Control<TextBox>("txtOAIPClientID").Text = string.Empty;
                Control<TextBox>("txtAWXToken").Text = string.Empty;
                Control<CheckBox>("chkOWM20").Checked = false;
            });
            Click("btnSaveSettings_Click");
            // Only the OpenWeather flag is checked here, though all three keys and the 2.0 switch
            // are cleared.
            Assert.False(f.Form.RadioStatus.gps.owm.available);
        }

        [Fact]
        public void CloseAndMinimiseHideToTheTrayWhoseMenuOpensTheWindowAgain()
        {
            // Sends a system command message straight to the form's WndProc inside Run, with the
            // command as the word parameter.
            void SysCommand(int command) => f.Run(() =>
            {
                var message = System.Windows.Forms.Message.Create(f.Form.Handle, 0x0112, (IntPtr)command, IntPtr.Zero);
                ProgramFixture.Call(f.Form, "WndProc", message);
            });
            // Opening from the tray first makes the window visible, so the close below has
            // something to hide.
            Click("openToolStripMenuItem_Click");
            // The handle is read inside Run and the close goes through X11, so the form's own
            // close handling runs.
            CloseByWindowManager(f.Run(() => f.Form.Handle));
            // The close arrives later, so visibility is polled; hidden but neither disposed nor
            // closing means it went to the tray.
            Assert.True(f.WaitUntil(() => !f.Form.Visible), "the close did not hide the window");
            Assert.False(f.Run(() => f.Form.IsDisposed || f.Form.IsClosing), "the close ended the program");
            Click("openToolStripMenuItem_Click");
            Assert.True(f.Run(() => f.Form.Visible));
            // The system command sent here must hide the window as the close did; a double click
            // on the tray icon shows it again.
            SysCommand(0xF020);
            Assert.False(f.Run(() => f.Form.Visible));
            f.Call("notifyIcon1_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            Assert.True(f.Run(() => f.Form.Visible));

            // A second start of the same user finds the first, also for a new user whose local application data
            // folder is missing (Mono reads XDG_DATA_HOME for it).
            string data = Path.Combine(Path.GetTempPath(), "fsradio-share-" + Guid.NewGuid().ToString("N"));
            // A fresh folder that does not exist yet, so SingleInstance has to create it to write
            // its pid file.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                using (var first = new SingleInstance("FSRadioTest"))
                {
                    // The first instance holds the name and writes FSRadioTest.pid into the new
                    // folder.
                    Assert.True(first.IsSingleInstance);
                    Assert.True(File.Exists(Path.Combine(data, "FSRadioTest.pid")));
                    // A second instance of the same name, while the first is alive, is not single.
                    using (var second = new SingleInstance("FSRadioTest"))
                        Assert.False(second.IsSingleInstance);
                }
                // Disposing the first releases the name, so a new instance is single again.
                using (var again = new SingleInstance("FSRadioTest"))
                    Assert.True(again.IsSingleInstance);
            }
            finally
            {
                // The variable is cleared in finally so later code in the process gets the default
                // folder again.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        [Fact]
        public void HistoryAndStatisticsListTheUsersFlightsAndOpenAgainAfterClosing()
        {
            // Waits for the connection, as the flight is added under the connection id.
            Assert.True(f.WaitUntil(() => f.Form.ConnectionId != 0));
            var rest = f.Form.RestController;
            // An aircraft of the test's own: other tests' flights count in All aircraft too.
            var flight = rest.AddFlightWithAircraft(f.Form.ConnectionId, "STATS1", "Test");
            // Two points one degree of latitude apart at the same longitude; one degree of
            // latitude is 60 nautical miles, the distance the statistics row must show.
            rest.AddFlightData(f.Form.ConnectionId, flight.FlightId, 47.0, -122.0, 3000, 110, 100, 0, "STATS1", "Test");
            rest.AddFlightData(f.Form.ConnectionId, flight.FlightId, 48.0, -122.0, 3000, 110, 100, 0, "STATS1", "Test");

            // From the tray menu.
            Click("statisticsToolStripMenuItem1_Click");
            // The window is a field of the form; the checks below show that closing it does not
            // dispose it.
            var statistics = f.Get<StatisticsWindow>("statisticsWindow");
            ListView Rows(Form window) => window.Controls.OfType<ListView>().First();
            // At least two rows: the All aircraft total and this test's aircraft.
            Assert.True(f.WaitUntil(() => statistics.Visible && Rows(statistics).Items.Count >= 2));
            // Each row is copied into an array of its sub-item texts inside Run.
            var rows = f.Run(() => Rows(statistics).Items.Cast<ListViewItem>().Select(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text).ToArray()).ToList());
            Assert.Equal("All aircraft", rows[0][0]);
            var own = rows.Single(r => r[0] == "STATS1");
            // Column 1 is the flight count and column 3 the distance, compared with 60 to no
            // decimals.
            Assert.Equal("1", own[1]);
            Assert.Equal(60, double.Parse(own[3]), 0);
            // Closed by the user and opened again from the menu.
            f.Run(() => statistics.Close());
            Click("statisticsToolStripMenuItem_Click");
            Assert.True(f.Run(() => !statistics.IsDisposed && statistics.Visible));

            Click("historyToolStripMenuItem1_Click");
            var history = f.Get<FlightHistory>("historyWindow");
            Assert.True(f.WaitUntil(() => history.Visible && Rows(history).Items.Count >= 1));
            f.Run(() => history.Close());
            Click("historyToolStripMenuItem_Click");
            Assert.True(f.Run(() => !history.IsDisposed && history.Visible && Rows(history).Items.Count >= 1));
            f.Run(() =>
            {
                // Hidden at the end so later tests start with no extra windows on screen.
                statistics.Hide();
                history.Hide();
            });
        }

        /// <summary>
        /// A cabinet made with gcab holding update-note.txt and update-2.txt.
        /// </summary>
        private const string UpdateCab = "TVNDRgAAAACYAAAAAAAAACwAAAAAAAAAAwEBAAIAAAAAAAAAaQAAAAEAAAAbAAAAAAAAAAAAj12HPiAAdXBkYXRlLW5vdGUudHh0AAwAAAAbAAAAAACPXYc+IAB1cGRhdGUtMi50eHQANCx9bScAJwBGU1JhZGlvIHVwZGF0ZSAxLjEgYXBwbGllZApzZWNvbmQgZmlsZQo=";

        [Fact]
        public void CheckForNewVersionAsksTheBackendAndYesDownloadsTheOfferedFile()
        {
            // The update panel's title tells which result was reached.
            var panel = Control<GroupBox>("pnlUpdate");
            // The silent check at start asks the backend too; a check asked while it runs is dropped.
            Assert.True(f.WaitUntil(() => f.BackendCalls("version").Length > 0 && !f.Get<BackgroundWorker>("versionBackgroundWorker").IsBusy));
            Click("checkForNewVersionToolStripMenuItem_Click");
            // The backend offers no newer build, so the panel reports none.
            Assert.True(f.WaitUntil(() => panel.Visible && panel.Text == "No Updates Found"));
            Click("btnCloseUpdate_Click");

            // A newer build offered by the server, downloaded from it.
            byte[] offered = Convert.FromBase64String(UpdateCab);
            // A unique name keeps the served file and its downloaded copy apart from other runs.
            string name = "update-" + Guid.NewGuid().ToString("N") + ".bin";
            File.WriteAllBytes(Path.Combine(f.DataDir, name), offered);
            var version = new AppVersion { Version = "9.9.0.0", Hash = "another-build", Url = "http://127.0.0.1:5091/files/" + name, Size = offered.Length, ReleaseNotes = "Notes" };
            // The worker's completion handler is called directly with the offered version as its
            // result, as the background check would deliver it.
            f.Call("VersionBackgroundWorker_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(version, null, false));
            Assert.True(f.Run(() => panel.Visible && panel.Text == "Update Available" && Control<Label>("lblVersion").Text.Contains("9.9.0.0")));
            Click("btnYes_Click");
            string downloaded = Path.Combine(Path.GetTempPath(), name);
            // The download lands in the temp folder under the same name and is complete once
            // downloading has stopped and the file has the offered length.
            Assert.True(f.WaitUntil(() => !f.Get<bool>("IsDownloading") && File.Exists(downloaded) && new FileInfo(downloaded).Length == offered.Length));
            Click("btnCancelDownload_Click");
            Assert.False(f.Run(() => Control<GroupBox>("pnlDownloading").Visible));

            // A .cab is unpacked the way the update worker unpacks it into the program's folder.
            string cab = Path.Combine(f.DataDir, "update.cab"), folder = Path.Combine(f.DataDir, "unpacked");
            File.WriteAllBytes(cab, offered);
            Directory.CreateDirectory(folder);
            var extractor = new CabExtractor(cab, folder);
            var progress = new System.Collections.Generic.List<string>();
            // Each event gives a one-based index and the total, so two files report 1/2 then 2/2.
            extractor.FileExtracted += e => progress.Add(e.Index + "/" + e.TotalFiles);
            Assert.True(extractor.ExtractCabFiles());
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
            Assert.Equal("FSRadio update 1.1 applied\n", File.ReadAllText(Path.Combine(folder, "update-note.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "update-2.txt")));
            // The downloaded copy sits in the shared temp folder, so it is removed at the end.
            File.Delete(downloaded);
        }

        [Fact]
        public void ReadMeShowsTheEmbeddedReadMeLicenseAndAboutOpen()
        {
            // The README comes from the program's embedded resources and must turn into HTML with
            // a heading.
            string readme = Tools.GetEmbededResource("FSRadio", "README.md");
            Assert.Contains("# FSRadio", readme);
            Assert.Contains("<h1", new MarkdownDeep.Markdown().Transform(readme));
            // Each menu item shows its panel and hides the one shown before.
            Click("readMeToolStripMenuItem_Click");
            Assert.True(f.Run(() => Control<GroupBox>("pnlReadMe").Visible));
            Click("licenseToolStripMenuItem_Click");
            Assert.True(f.Run(() => Control<GroupBox>("pnlLicense").Visible && !Control<GroupBox>("pnlReadMe").Visible));
            Click("aboutToolStripMenuItem_Click");
            Assert.True(f.Run(() => Control<GroupBox>("pnlAbout").Visible && !Control<GroupBox>("pnlLicense").Visible));
            Click("btnCloseAbout_Click");
            Assert.False(f.Run(() => Control<GroupBox>("pnlAbout").Visible));
        }
    }
}
