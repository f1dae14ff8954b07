/*
 * Tests the form's simulator connection, flight logging, cockpit readout, traffic lists, messaging
 * and startup settings. A Simulator class fixture copies a sample scenario and flight plan into a
 * temporary folder, and the test class constructor starts its process, so each test finds a
 * simulator running; tests change the scenario file through Edit and wait for the program to pick
 * up the change. The form is driven through ProgramFixture by calling its private handlers and
 * reading private members by name, and asynchronous results are awaited with WaitUntil. Tests that
 * stop the simulator or switch options on set them back, since the tests share one form and one
 * simulator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// The simulator, flight and traffic jobs on the running program, with the simulator stand-in
    /// started on a copy of its sample scenario (user aircraft over Seattle, two AI aircraft).
    /// </summary>
    [Collection("Program")]
    public class TrafficTests : IClassFixture<TrafficTests.Simulator>
    {
        private readonly ProgramFixture program;
        private readonly Simulator simulator;

        /// <summary>
        /// The constructor runs before every test; Start starts the process only if it is not
        /// already running, for example after a test left it stopped.
        /// </summary>
        public TrafficTests(ProgramFixture program, Simulator simulator)
        {
            this.program = program;
            this.simulator = simulator;
            simulator.Start();
        }

        /// <summary>
        /// The stand-in simulator as the program finds it: a process named FlightSimulator, listening on its
        /// own port (FLIGHTSIM_PORT, read by the SimConnect and FSUIPC stand-ins in this process too).
        /// </summary>
        public class Simulator : IDisposable
        {
            /// <summary>
            /// Five levels up from the test output folder to stubs/FlightSimulator, which holds the
            /// sample files and the built simulator.
            /// </summary>
            private static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/FlightSimulator"));
            /// <summary>
            /// A fresh temporary folder per fixture, named by a GUID, so the copied scenario can be
            /// edited without touching the samples.
            /// </summary>
            private readonly string dir = Path.Combine(Path.GetTempPath(), "fsradio-sim-" + Guid.NewGuid().ToString("N"));
            private Process process;

            public string Scenario => Path.Combine(dir, "scenario.json");

            public Simulator()
            {
                Directory.CreateDirectory(dir);
                File.Copy(Path.Combine(Bin, "sample.json"), Scenario);
                File.Copy(Path.Combine(Bin, "sample.PLN"), Path.Combine(dir, "sample.PLN"));
                // The port is set in this process's environment before any Start, so the child
                // process, started without the shell, inherits it.
                Environment.SetEnvironmentVariable("FLIGHTSIM_PORT", "5758");
            }

            public void Start()
            {
                // Nothing to do while the process is alive.
                if (process != null && !process.HasExited) return;
                var info = new ProcessStartInfo(Path.Combine(Bin, "bin/Debug/net48/FlightSimulator"), $"\"{Path.Combine(Bin, "bin/Debug/net48/FlightSimulator.exe")}\" \"{Scenario}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                process = Process.Start(info);
                // Blocks until the process has written two lines of output, so Start returns only
                // after that.
                process.StandardOutput.ReadLine();
                process.StandardOutput.ReadLine();
            }

            public void Stop()
            {
                // WaitForExit makes sure the process is gone before Stop returns.
                process.Kill();
                process.WaitForExit();
            }

            /// <summary>Changes the scenario file, which the simulator rereads.</summary>
            public void Edit(Action<JObject> change)
            {
                // Reads, changes and rewrites the whole file, so each edit keeps the other values
                // as they were.
                var scenario = JObject.Parse(File.ReadAllText(Scenario));
                change(scenario);
                File.WriteAllText(Scenario, scenario.ToString());
            }

            public void Dispose()
            {
                // Exceptions from Stop are swallowed so the folder is still deleted, for example
                // when the process has already exited.
                try { Stop(); } catch (Exception) { }
                Directory.Delete(dir, true);
            }
        }

        private T Get<T>(string member) => program.Get<T>(member);

        /// <summary>
        /// Reads a control's Text on the UI thread, finding the control by its field name.
        /// </summary>
        private string Text(string control) => program.Run(() => ((Control)ProgramFixture.Get(program.Form, control)).Text);

        private void WaitForFlight()
        {
            // The form must be connected with a FlightId above 0 within 30 s.
            Assert.True(program.WaitUntil(() => program.Form.IsConnected && program.Form.FlightId > 0, 30000), "no flight started");
        }

        /// <summary>
        /// Finds a listed aircraft by callsign, ignoring case, and by type; returns null when none
        /// matches.
        /// </summary>
        private ActiveFlightsListBoxItem Item(string callsign, AircraftType type) =>
            program.Run(() => Get<FlickerFreeListBox>("lstActiveFlights").Items.FirstOrDefault(i => string.Equals(i.Callsign, callsign, StringComparison.OrdinalIgnoreCase) && i.AircraftType == type));

        [Fact]
        public void FlightShareCopyKeepsCallsignAsIdAndPosition()
        {
            // Id comes from Callsign, and the position fields are copied unchanged.
            var copy = new FlightShareAircraft2(new FlightShareAircraft { Callsign = "DLH4AB", Latitude = 50.1, Longitude = 8.6, Heading = 270, Altitude = 35000 });
            Assert.Equal("DLH4AB", copy.Id);
            Assert.Equal(50.1, copy.Latitude);
            Assert.Equal(8.6, copy.Longitude);
            Assert.Equal(270, copy.Heading);
            Assert.Equal(35000, copy.Altitude);
        }

        [Fact]
        public void VatSimCopyKeepsClientIdAsId()
        {
            // Id is the numeric ClientId as a string: 1234567 becomes "1234567".
            var copy = new VatSimAircraft2(new VatSimAircraft { ClientId = 1234567, Callsign = "BAW12", Latitude = 51.5, GroundSpeed = 450 });
            Assert.Equal("1234567", copy.Id);
            Assert.Equal("BAW12", copy.Callsign);
            Assert.Equal(51.5, copy.Latitude);
            Assert.Equal(450, copy.GroundSpeed);
        }

        [Fact]
        public void OtherPilotsFlightIsListedAndFollowedFromTheList()
        {
            // Flight 1 of the backend's data is another user's (N737SK), playing a station.
            Assert.True(program.WaitUntil(() => Item("N737SK", AircraftType.FSRadioAircraft) != null), "the other pilot's flight is not listed");
            // Flight 1 is also keyed 1 in ActiveFlights.
            Assert.True(program.Run(() => program.Form.ActiveFlights.ContainsKey(1)));

            // Selecting the row with its flag set makes it the followed flight, with type
            // FSRadioAircraft and id "1".
            program.Run(() => Get<FlickerFreeListBox>("lstActiveFlights").SetSelectedItem(Item("N737SK", AircraftType.FSRadioAircraft), true));
            Assert.Equal(AircraftType.FSRadioAircraft, Get<AircraftType>("FollowFlightType"));
            Assert.Equal("1", Get<string>("FollowFlightId"));

            // Its menu offers Follow, Listen, Message and Block for another pilot.
            program.Call("activeFlightsContextMenuStrip_Opening", null, new CancelEventArgs());
            // After the opening handler runs, Listen, Message and Block must all be enabled.
            Assert.True(program.Run(() => Get<ToolStripMenuItem>("listenToolStripMenuItem").Enabled && Get<ToolStripMenuItem>("messageToolStripMenuItem").Enabled && Get<ToolStripMenuItem>("blockToolStripMenuItem").Enabled));

            // A pilot whose flight has sent no position yet is left off the list, and keeps no other pilot off it.
            using (var client = new WebClient())
            {
                // Posts a JSON body to the backend and parses its reply.
                JToken Send(string route, JObject body) => JToken.Parse(client.UploadString("http://127.0.0.1:5091/" + route, body.ToString()));
                // Registers a new user with a random UserId and returns a body holding the
                // ConnectionId from the reply.
                JObject Pilot(string callsign) => new JObject { ["ConnectionId"] = Send("users/add", new JObject { ["UserId"] = Guid.NewGuid().ToString(), ["Callsign"] = callsign, ["Latitude"] = 47.5, ["Longitude"] = -122.3 }) };
                // N1NEW gets a flight but never sends position data.
                Send("flights/add", Pilot("N1NEW"));
                var flight = Pilot("N2NEW");
                // N2NEW's flight keeps its FlightId so that one position sample can be sent for
                // it.
                flight["FlightId"] = Send("flights/add", flight)["FlightId"];
                Send("flights/data", new JObject(flight) { ["Latitude"] = 47.5, ["Longitude"] = -122.3, ["Altitude"] = 3000, ["AirspeedTrue"] = 120, ["AirspeedIndicated"] = 110, ["Heading"] = 90 });
            }
            Assert.True(program.WaitUntil(() => Item("N2NEW", AircraftType.FSRadioAircraft) != null), "a flight without a position kept the others off the list");
            // Checked only after N2NEW appears, so the list has been refreshed since both flights
            // were added.
            Assert.Null(Item("N1NEW", AircraftType.FSRadioAircraft));
        }

        [Fact]
        public void AnotherPilotsStationCanBePlayedAndViewedFromItsMarker()
        {
            Assert.True(program.WaitUntil(() => program.Form.ActiveFlights.ContainsKey(1)));
            var menu = program.Run(() =>
            {
                // The map menu reads the flight from its Tag; the opening handler runs on the UI
                // thread, and both items are read before leaving it.
                Get<ContextMenuStrip>("contextMenuStripMap").Tag = program.Form.ActiveFlights[1];
                ProgramFixture.Call(program.Form, "contextMenuStrip3_Opening", null, new CancelEventArgs());
                return new[] { Get<ToolStripMenuItem>("playToolStripMenuItem4").Enabled, Get<ToolStripMenuItem>("viewToolStripMenuItem4").Enabled };
            });
            Assert.Equal(new[] { true, true }, menu);
        }

        [Fact]
        public void AiTrafficFromTheSimulatorIsListedAndMoves()
        {
            // Key "101" must hold the AI aircraft, which must also be listed as ASA123; 30 s are
            // allowed for the first pass.
            Assert.True(program.WaitUntil(() => program.Form.AiTraffic.TryGetValue("101", out var ai) && ai.FriendlyName == "Boeing 737-800" && Item("ASA123", AircraftType.AiAircraft) != null, 30000), "no AI traffic");

            // Moving the first AI aircraft in the scenario must show up in AiTraffic within 20 s.
            simulator.Edit(s => s["AI"][0]["Latitude"] = 47.6);
            // A pass that finds the FSUIPC link broken (the simulator restarted) drops the traffic until the next.
            Assert.True(program.WaitUntil(() => program.Form.AiTraffic.TryGetValue("101", out var ai) && ai.Latitude == 47.6, 20000), "the AI aircraft did not move");
            // The latitude is set back for later tests.
            simulator.Edit(s => s["AI"][0]["Latitude"] = 47.45);
        }

        [Fact]
        public void FlightShareTrafficForAdminsSkipsOwnPilot()
        {
            // The registry pilot name marks the user's own FlightShare pilot, which the list must
            // leave out.
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\FlightShare"))
            {
                key.SetValue("FlightSharePilotName", "FS-Pilot-Bravo");
            }
            // FlightShare traffic is an admin option, switched on through the settings view like a
            // user would.
            program.Run(() => program.Form.User.IsAdmin = true);
            program.Call("btnSettings_Click", null, EventArgs.Empty);
            program.Run(() => Get<CheckBox>("chkShowFlightShareAircraft").Checked = true);
            program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
            try
            {
                // The list, not the worker's dictionary, which the worker changes while it is read.
                Assert.True(program.WaitUntil(() => Item("FS-PILOT-ALPHA", AircraftType.FlightShareAircraft) != null), "no FlightShare traffic");
                // Item ignores case, so the mixed-case registry name is matched against the
                // upper-case callsign.
                Assert.Null(Item("FS-PILOT-BRAVO", AircraftType.FlightShareAircraft));
            }
            finally
            {
                // Settings, the admin flag and the registry key are set back even when an assert
                // fails.
                program.Call("btnSettings_Click", null, EventArgs.Empty);
                program.Run(() => Get<CheckBox>("chkShowFlightShareAircraft").Checked = false);
                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                program.Run(() => program.Form.User.IsAdmin = false);
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\FlightShare");
            }
            Assert.True(program.WaitUntil(() => Item("FS-PILOT-ALPHA", AircraftType.FlightShareAircraft) == null), "FlightShare traffic not hidden");
        }

        [Fact]
        public void VatSimTrafficForAdminsSkipsOwnVatSimId()
        {
            program.Run(() => program.Form.User.IsAdmin = true);
            program.Call("btnSettings_Click", null, EventArgs.Empty);
            program.Run(() =>
            {
                Get<CheckBox>("chkShowVatSimAircraft").Checked = true;
                // The VATSIM ID 1234567 marks the user's own aircraft.
                Get<TextBox>("tbVatSimId").Text = "1234567";
            });
            // The ID box is enabled while VATSIM traffic is switched on.
            Assert.True(program.Run(() => Get<TextBox>("tbVatSimId").Enabled));
            program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
            try
            {
                Assert.True(program.WaitUntil(() => Item("N45GA", AircraftType.VatSimAircraft) != null), "no VATSIM traffic");
                // N45GA shows the feed is being listed, so the absence of ASA123 comes from the
                // own-ID skip and not from an empty list.
                Assert.Null(Item("ASA123", AircraftType.VatSimAircraft));
            }
            finally
            {
                program.Call("btnSettings_Click", null, EventArgs.Empty);
                program.Run(() =>
                {
                    Get<CheckBox>("chkShowVatSimAircraft").Checked = false;
                    // An ID pasted with its label is no number: it stores none and the save goes on.
                    Get<TextBox>("tbVatSimId").Text = "CID 1234567";
                });
                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                program.Run(() => program.Form.User.IsAdmin = false);
            }
            // With the option off the ID box is disabled, and the text that did not parse was
            // stored as 0.
            Assert.False(program.Run(() => Get<TextBox>("tbVatSimId").Enabled));
            Assert.Equal(0, program.Run(() => program.Form.Settings.VatSimID));
            // A newly built AppSettings also reads the option as off.
            Assert.False(new AppSettings(null).ShowVatSimAircraft);
        }

        [Fact]
        public void NewMessagesShowNewMailWhichOpensTheConversation()
        {
            // The backend holds two unread messages from N737SK to this user.
            var userId = program.Run(() => program.Form.Settings.UserId);
            // The backend holds the messages for this fixed user ID; the real ID is restored in
            // finally.
            program.Run(() => program.Form.Settings.UserId = new Guid("2c4e8a10-5b7d-4f21-9e3a-000000000002"));
            try
            {
                // Up to 30 s are allowed for the mail poll to show the button.
                Assert.True(program.WaitUntil(() => Get<Control>("btnMail").Visible, 30000), "New Mail not shown");
                program.Call("btnMail_Click", null, EventArgs.Empty);
                Assert.False(program.Run(() => Get<Control>("btnMail").Visible));
                // The newest entry in messageWindows is the window the click opened.
                var window = program.Run(() => Get<List<Messages>>("messageWindows").Last());
                Assert.Equal("Messages - N737SK", program.Run(() => window.Text));
                Assert.True(program.WaitUntil(() => ((ListBox)ProgramFixture.Get(window, "list")).Items.Cast<string>().Any(m => m.Contains("N737SK: Hello from N737SK"))));
                program.Run(() => window.Close());
            }
            finally
            {
                program.Run(() => program.Form.Settings.UserId = userId);
            }
        }

        [Fact]
        public void SimulatorIsFoundAndItsQuittingNoticed()
        {
            // The form must report the connection both in IsConnected and in the status label.
            Assert.True(program.WaitUntil(() => program.Form.IsConnected && Text("lblFlightSimStatus") == "Connected", 30000), "not connected");
            WaitForFlight();

            // Quitting the simulator is noticed; the program keeps looking and says it is not connected.
            simulator.Stop();
            // The label must change and checkMSFSTimer must stay enabled so that the program
            // reconnects.
            Assert.True(program.WaitUntil(() => !program.Form.IsConnected && Text("lblFlightSimStatus") == "Waiting To Connect..."), "quit not noticed");
            Assert.True(program.Run(() => Get<Timer>("checkMSFSTimer").Enabled));

            // Restarting leaves a running simulator and an active flight for the tests after this
            // one.
            simulator.Start();
            WaitForFlight();
        }

        [Fact]
        public void FlightIsLoggedAndEndsOnBatteryCrashAndQuit()
        {
            WaitForFlight();
            int flightId = program.Form.FlightId, connectionId = Get<int>("ConnectionId");
            // Each logged call holds its route and request body, so this finds the flights/add
            // sent for this connection with model C172.
            Assert.Contains(program.BackendCalls("flights/add"), c => c.Contains($"\"ConnectionId\":{connectionId}") && c.Contains("\"AtcModel\":\"C172\""));
            // The backend rewrites flights.json on every sample, so a read may catch it half written.
            Assert.True(program.WaitUntil(() =>
            {
                // A half-written file throws JsonException, which counts as not stored yet.
                try { return program.Data("flights").Any(f => (int)f["FlightId"] == flightId && f["FlightData"].Any(d => (double)d["Latitude"] == 47.3)); }
                catch (Newtonsoft.Json.JsonException) { return false; }
            }), "no flight data stored");

            // Battery off blanks the transponder readout, and battery on brings 1200 back.
            simulator.Edit(s => s["SimVars"]["ELECTRICAL MASTER BATTERY:1"] = 0);
            Assert.True(program.WaitUntil(() => !Get<bool>("BatteryMaster") && Text("lblXpdr") == "----"), "battery off not handled");
            simulator.Edit(s => s["SimVars"]["ELECTRICAL MASTER BATTERY:1"] = 1);
            Assert.True(program.WaitUntil(() => Get<bool>("BatteryMaster") && Text("lblXpdr") == "1200"), "battery on not handled");

            simulator.Edit(s => s["Crashed"] = true);
            // The crash must be both detected and handled, blanking the transponder readout.
            Assert.True(program.WaitUntil(() => Get<bool>("Crashed") && Get<bool>("CrashHandled") && Text("lblXpdr") == "----"), "crash not handled");

            // The flight ends when the simulator quits; the next connection starts a new one.
            simulator.Stop();
            // Crashed is cleared while the process is down, so the next start reads a scenario
            // that is not crashed.
            simulator.Edit(s => s["Crashed"] = false);
            Assert.True(program.WaitUntil(() => program.Form.FlightId == 0), "the flight did not end");
            simulator.Start();
            WaitForFlight();
            // A new connection starts a new flight with a different ID.
            Assert.NotEqual(flightId, program.Form.FlightId);
        }

        [Fact]
        public void CockpitReadoutFollowsTheScenario()
        {
            WaitForFlight();
            Assert.True(program.WaitUntil(() => Text("lblCom1") == "122.800" && Text("lblCom2") == "118.300" && Text("lblXpdr") == "1200"), "readout not shown");
            string altitude = Text("lblAltitude");

            simulator.Edit(s =>
            {
                // Frequencies are given in kHz and shown with three decimals, so 124350 reads
                // 124.350; transponder codes are written in hex so their digits are the shown
                // code, so 0x7000 shows 7000 and 4608 (0x1200) later restores 1200.
                s["SimVars"]["COM ACTIVE FREQUENCY:1"] = 124350;
                s["SimVars"]["TRANSPONDER CODE:1"] = 0x7000;
                s["SimVars"]["PLANE ALTITUDE"] = 4200;
            });
            try
            {
                // Altitude only has to differ from the value read before the edit.
                Assert.True(program.WaitUntil(() => Text("lblCom1") == "124.350" && Text("lblXpdr") == "7000" && Text("lblAltitude") != altitude), "readout did not follow");
            }
            finally
            {
                // The starting values are written back so later tests see the initial readout.
                simulator.Edit(s =>
                {
                    s["SimVars"]["COM ACTIVE FREQUENCY:1"] = 122800;
                    s["SimVars"]["TRANSPONDER CODE:1"] = 4608;
                    s["SimVars"]["PLANE ALTITUDE"] = 3500;
                });
            }
        }

        [Fact]
        public void UserIsLocatedAndRegisteredAtStart()
        {
            Assert.True(program.WaitUntil(() => Get<int>("ConnectionId") != 0 && program.Form.User != null), "not registered");
            // Logged calls include the reply, so this checks that the location reply carried
            // tailprefix N.
            Assert.Contains(program.BackendCalls("location"), c => c.Contains("\"tailprefix\":\"N\""));
            var userId = program.Run(() => program.Form.Settings.UserId.ToString());
            // The users/add entry must carry this user's ID and a Version, and its reply after
            // "->" is the ConnectionId the form holds.
            Assert.Contains(program.BackendCalls("users/add"), c => c.Contains(userId) && c.Contains("\"Version\":\"") && c.EndsWith($"-> {Get<int>("ConnectionId")}"));
        }

        [Fact]
        public void KeepAliveEveryFiveSeconds()
        {
            // Each logged keepalive reads route, request body and reply after "->"; only those for
            // this connection are counted.
            string call = $"users/keepalive {{\"ConnectionId\":{Get<int>("ConnectionId")}}} -> true";
            int before = program.BackendCalls("users/keepalive").Count(c => c == call);
            System.Threading.Thread.Sleep(11000);
            // Eleven seconds at a five-second interval hold 2 calls, or 3 when one falls just
            // after the first count.
            Assert.InRange(program.BackendCalls("users/keepalive").Count(c => c == call) - before, 2, 3);
        }

        [Fact]
        public void StartWhenMsfsStartsAddsAndRemovesTheAddOn()
        {
            // An installed Steam edition: its exe.xml lives in the application data folder.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft Flight Simulator");
            // Creating the folder makes the Steam edition appear installed; it is deleted in
            // finally.
            Directory.CreateDirectory(folder);
            try
            {
                program.Call("btnSettings_Click", null, EventArgs.Empty);
                program.Run(() => Get<CheckBox>("chkStartWithMSFS").Checked = true);
                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                // Single throws unless exactly one Launch.Addon element exists.
                var addon = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "exe.xml")).Root.Elements("Launch.Addon").Single();
                Assert.Equal("FSRadio", (string)addon.Element("Name"));

                program.Call("btnSettings_Click", null, EventArgs.Empty);
                // Reopening the settings shows the option as saved.
                Assert.True(program.Run(() => Get<CheckBox>("chkStartWithMSFS").Checked));
                program.Run(() => Get<CheckBox>("chkStartWithMSFS").Checked = false);
                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                Assert.Empty(System.Xml.Linq.XDocument.Load(Path.Combine(folder, "exe.xml")).Root.Elements("Launch.Addon"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
