/*
 * Tests drive the running program through ProgramFixture: Get and Call reach its private members
 * and handlers by name, Run executes a delegate for it and returns the result (controls are only
 * read and changed inside it), and WaitUntil polls, since the program notices devices and files in
 * the background. A device is plugged in by creating a folder under the DirectOutput root or a
 * text file under the DirectInput root, and each test removes what it made in a finally block. All
 * tests in the "Program" collection share one program and one AppSettings, so bindings a test sets
 * are cleared again before it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FSRadio.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// Flight Instrument Panels, X56 lights, key and joystick bindings, through the device stand-ins: a FIP is a
    /// folder under $DIRECTOUTPUT_VIRTUAL_DIR, a joystick a file under $DIRECTINPUT_VIRTUAL_DIR.
    /// </summary>
    [Collection("Program")]
    public class DeviceTests
    {
        /// <summary>
        /// Both variables must be set: a null root makes Directory.CreateDirectory in the
        /// constructor throw, so every test fails before it starts.
        /// </summary>
        private static readonly string FipRoot = Environment.GetEnvironmentVariable("DIRECTOUTPUT_VIRTUAL_DIR");
        private static readonly string JoystickRoot = Environment.GetEnvironmentVariable("DIRECTINPUT_VIRTUAL_DIR");
        private readonly ProgramFixture program;

        /// <summary>
        /// xUnit builds a new instance for each test; CreateDirectory does nothing when the folder
        /// already exists.
        /// </summary>
        public DeviceTests(ProgramFixture program)
        {
            this.program = program;
            Directory.CreateDirectory(FipRoot);
            Directory.CreateDirectory(JoystickRoot);
        }

        /// <summary>
        /// Takes eight hex digits of a new GUID, so "FIP" gives a name like "FIP3f2a9c01" and each
        /// test gets a serial or joystick name no earlier device used.
        /// </summary>
        private static string NewName(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Reads a named member of the main form and casts it; a member of another type throws
        /// InvalidCastException.
        /// </summary>
        private T Control<T>(string name) => (T)ProgramFixture.Get(program.Form, name);

        /// <summary>A key pressed in the program's window, as the keyboard hook receives it.</summary>
        private void Press(Keys key)
        {
            program.Run(() =>
            {
                // The key code goes in WParam with LParam zero, and the message is handed straight
                // to the hook's filter inside Run, so no real keyboard event is needed.
                var message = System.Windows.Forms.Message.Create(program.Form.Handle, (int)GlobalKeyboardHook.KeyboardState.KeyDown, (IntPtr)key, IntPtr.Zero);
                ((GlobalKeyboardHook)ProgramFixture.Get(program.Form, "keyboardHook")).PreFilterMessage(ref message);
            });
        }

        /// <summary>A virtual joystick whose state is the given lines; the program finds a new one within two seconds.</summary>
        private static void SetJoystick(string name, params string[] lines) => File.WriteAllLines(Path.Combine(JoystickRoot, name + ".txt"), lines);

        /// <summary>
        /// A read that collides with the program writing the file throws IOException, which counts
        /// as not yet, so WaitUntil tries again.
        /// </summary>
        private bool WaitFile(Func<bool> condition) => program.WaitUntil(() =>
        {
            try { return condition(); } catch (IOException) { return false; }
        });

        [Fact]
        public void AFipGetsAPageWithItsFipTabModesItsSoftButtonsActAndUnpluggedItIsDropped()
        {
            string serial = NewName("FIP");
            var settings = program.Get<AppSettings>("Settings");
            // The binding is set before the folder exists, so the FIP is created with the Radio
            // and Gps modes from the start, Radio first.
            settings.FIPBinding = new List<FIPBinding> { new FIPBinding { SerialNumber = serial, Radio = true, Gps = true } };
            var engine = program.Get<FIPEngine>("FIPEngine");
            string folder = Path.Combine(FipRoot, serial), image = Path.Combine(folder, "page0.png");
            // Creating the folder plugs the FIP in; page0.png is where its page's image is
            // written.
            Directory.CreateDirectory(folder);
            try
            {
                Assert.True(program.WaitUntil(() => engine.Devices.Any(d => d.SerialNumber == serial && d.Pages.Count == 1) && File.Exists(image)), "the FIP got no page");
                var page = engine.Devices.First(d => d.SerialNumber == serial).Pages[0];
                Assert.Equal(FIPRadioMode.Radio | FIPRadioMode.Gps, page.Modes);
                Assert.Equal(FIPRadioMode.Radio, page.Mode);
                Assert.True(program.Run(() => Control<Panel>("pnlFIP").Controls.ContainsKey(serial) && Control<TabControl>("tabControlSettings").TabPages.Contains(Control<TabPage>("tabFIP"))), "no FIP tab row");
                // These bytes are kept so that a redraw can be told from the radio page by
                // comparing bytes.
                var radioPage = File.ReadAllBytes(image);

                // S1 steps to the next mode the FIP tab allows and draws the map; the right knob sets the volume.
                File.WriteAllText(Path.Combine(folder, "buttons.txt"), "S1\n");
                Assert.True(WaitFile(() => page.Mode == FIPRadioMode.Gps && !File.ReadAllBytes(image).SequenceEqual(radioPage)), "S1 did not show the map");
                // The volume starts from a known 40, so one clockwise step of the right knob shows
                // as 44.
                program.Call("SetRadioVolume", 40, true, -1d);
                File.WriteAllText(Path.Combine(folder, "buttons.txt"), "RightKnobClockwise\n");
                Assert.True(program.WaitUntil(() => settings.Volume == 44), "the right knob did not set the volume");

                // The map page shows the wind and temperature boxes in its top right corner while the map shows them.
                program.Run(() => page.UpdatePage());
                // The page is redrawn just before and the PNG is read back, so the check sees the
                // current indicator settings.
                using (var drawn = new Bitmap(new MemoryStream(File.ReadAllBytes(image))))
                {
                    // The pixel at (230, 20) is not black exactly when either indicator is shown,
                    // so the assertion holds for both settings.
                    Assert.Equal(AppSettings.WindIndicatorVisible || AppSettings.TemperatureIndicatorVisible, drawn.GetPixel(230, 20).ToArgb() != Color.Black.ToArgb());
                }
            }
            finally
            {
                // Deleting the folder unplugs the FIP even when an assertion failed; the check
                // after finally expects both the device and its row to be gone.
                Directory.Delete(folder, true);
            }
            Assert.True(program.WaitUntil(() => !engine.Devices.Any(d => d.SerialNumber == serial) && !Control<Panel>("pnlFIP").Controls.ContainsKey(serial)), "the unplugged FIP was kept");
        }

        [Fact]
        public void AnX56StickAndThrottleAreLitInTheThemeColour()
        {
            var engine = program.Get<FIPEngine>("FIPEngine");
            // The LED file holds the colour without alpha: 0xFF3399CC gives 0x3399CC, which is
            // 3381708.
            int colour = AppSettings.ButtonColor.ToArgb() & 0xFFFFFF;
            var folders = new[] { ("X56Stick", DeviceType.X56RhinoStick), ("X56Throttle", DeviceType.X56RhinoThrottle) }.Select(device =>
            {
                string serial = NewName("X56"), staged = Path.Combine(Path.GetTempPath(), serial), folder = Path.Combine(FipRoot, serial);
                // Each folder is built under the temp path and moved in whole, so the program
                // never sees it without type.txt. Directory.Move throws across volumes, so the
                // temp path and FipRoot must be on one volume.
                Directory.CreateDirectory(staged);
                File.WriteAllText(Path.Combine(staged, "type.txt"), device.Item1);
                Directory.Move(staged, folder);
                return (folder, serial, device.Item2);
            }).ToList();
            try
            {
                foreach (var (folder, serial, type) in folders)
                {
                    Assert.True(WaitFile(() => File.Exists(Path.Combine(folder, "leds.txt")) && File.ReadAllText(Path.Combine(folder, "leds.txt")).Trim() == $"0 0 {colour}"));
                    Assert.Equal(type, engine.Devices.First(d => d.SerialNumber == serial).DeviceType);
                    // An X56 is lit but gets no row in the FIP tab.
                    Assert.False(program.Run(() => Control<Panel>("pnlFIP").Controls.ContainsKey(serial)));
                }
            }
            finally
            {
                folders.ForEach(f => Directory.Delete(f.folder, true));
            }
        }

        [Fact]
        public void KeysAndAxesAreBoundThroughTheBindingsMenuADuplicateKeyIsRefusedAndTheBindingsAreSaved()
        {
            string stick = NewName("Stick");
            // 32768 is the middle of the 0 to 65535 range, so the stick starts at rest.
            SetJoystick(stick, "X=32768");
            var settings = program.Get<AppSettings>("Settings");
            program.Call("btnSettings_Click", null, EventArgs.Empty);
            var menu = Control<ContextMenuStrip>("contextMenuStripBindings");
            // The slot's click handler opens the bindings menu for that slot; the menu is then
            // closed and its items' handlers are called directly.
            void Open(string slot)
            {
                program.Call(slot + "_Click", null, EventArgs.Empty);
                program.Run(() => menu.Close());
            }
            bool ClearOffered() => program.Run(() => Control<ToolStripMenuItem>("clearBindingToolStripMenuItem").Enabled);
            try
            {
                // A free slot offers Add only; Add waits for the next key, which becomes the slot's binding.
                Open("btnSetVolumeUpKey3");
                Assert.False(ClearOffered());
                program.Call("addBindingToolStripMenuItem_Click", null, EventArgs.Empty);
                Press(Keys.F8);
                Assert.Equal("F8", program.Run(() => Control<Button>("btnSetVolumeUpKey3").Text));
                // A null listenButton means listening ended once the key was taken.
                Assert.Null(program.Get<ListenButton>("listenButton"));

                // The same key for another command: the program asks, and No leaves that slot free and still listening.
                Open("btnSetVolumeDownKey3");
                program.Call("addBindingToolStripMenuItem_Click", null, EventArgs.Empty);
                bool asked = false;
                // The box is modal, so it is answered from a task started before the key is
                // pressed. The task looks every 100 ms for up to 20 seconds and sets DialogResult,
                // which closes the box.
                var answer = Task.Run(() =>
                {
                    for (var end = DateTime.Now.AddSeconds(20); !asked && DateTime.Now < end; Thread.Sleep(100))
                    {
                        var box = program.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Duplicate Binding"));
                        if (box == null) continue;
                        program.Run(() => box.DialogResult = DialogResult.No);
                        asked = true;
                    }
                });
                Press(Keys.F8);
                answer.Wait();
                Assert.True(asked, "the duplicate was not asked about");
                // No left the slot unbound: its Tag, which holds a slot's binding, is still null.
                Assert.Null(program.Run(() => Control<Button>("btnSetVolumeDownKey3").Tag));
                Assert.NotNull(program.Get<ListenButton>("listenButton"));
                program.Call("btnCancelBinding_Click", null, EventArgs.Empty);
                Assert.Null(program.Get<ListenButton>("listenButton"));

                // An axis slot takes the next axis pushed to an end; Reverse then applies to it.
                Open("btnSetVolumeAxis3");
                program.Call("addBindingToolStripMenuItem_Click", null, EventArgs.Empty);
                // Waits past the two seconds the program needs to find the new stick, so its
                // centred state is known before the axis moves.
                Thread.Sleep(2500);
                // Moving X from the centre to the end of its range is what the listening axis slot
                // takes.
                SetJoystick(stick, "X=65535");
                Assert.True(program.WaitUntil(() => Control<Button>("btnSetVolumeAxis3").Tag is JoystickBinding b && b.DeviceType == BindingDeviceType.JoystickAxis && b.Name == stick), "the axis was not bound");
                Assert.True(program.Run(() => Control<CheckBox>("chkVolumeReverseAxis").Enabled), "Reverse is not offered");
                program.Run(() => Control<CheckBox>("chkVolumeReverseAxis").Checked = true);

                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                // ButtonOrKey holds the key code for a key and the axis number for an axis: X is 0
                // here, and Y is 1 in the next test.
                Assert.Equal((int)Keys.F8, settings.VolumeUpBinding3.ButtonOrKey);
                Assert.Null(settings.VolumeDownBinding3);
                Assert.True(settings.VolumeAxisBinding3.ReverseAxis, "Reverse not saved");
                Assert.Equal(0, settings.VolumeAxisBinding3.ButtonOrKey);

                // Clear is offered on a bound slot and frees it.
                program.Call("btnSettings_Click", null, EventArgs.Empty);
                Open("btnSetVolumeUpKey3");
                Assert.True(ClearOffered(), "Clear not offered");
                program.Call("clearBindingToolStripMenuItem_Click", null, EventArgs.Empty);
                Open("btnSetVolumeAxis3");
                program.Call("clearBindingToolStripMenuItem_Click", null, EventArgs.Empty);
                program.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                Assert.Null(settings.VolumeUpBinding3);
                Assert.Null(settings.VolumeAxisBinding3);
            }
            finally
            {
                // Deleting the file unplugs the stick whether or not the test passed.
                File.Delete(Path.Combine(JoystickRoot, stick + ".txt"));
            }
        }

        [Fact]
        public void ABoundKeyButtonAndAxisRunTheirCommandsAndThePanelHearsTheButtonPress()
        {
            string stick = NewName("Stick");
            SetJoystick(stick, "Y=32768");
            // The DirectInput device listed under the file's name gives the GUID that the bindings
            // below refer to.
            var guid = new SharpDX.DirectInput.DirectInput().GetDevices().First(d => d.InstanceName == stick).InstanceGuid;
            var settings = program.Get<AppSettings>("Settings");
            // Bindings are set on the settings directly, without the menu, in slots 2 and 3.
            settings.VolumeUpBinding2 = new JoystickBinding { DeviceType = BindingDeviceType.Keyboard, ButtonOrKey = (int)Keys.F9 };
            settings.ToggleModeBinding3 = new JoystickBinding { DeviceType = BindingDeviceType.JoystickButton, JoystickGuid = guid, Name = stick, ButtonOrKey = 7, Direction = -1 };
            settings.VolumeAxisBinding2 = new JoystickBinding { DeviceType = BindingDeviceType.JoystickAxis, JoystickGuid = guid, Name = stick, ButtonOrKey = 1, ReverseAxis = true };
            var socket = new ClientWebSocket();
            try
            {
                // The socket is joined before anything happens, so the button press event sent
                // later reaches it.
                socket.ConnectAsync(new Uri($"ws://127.0.0.1:{FSRadioMain.SocketPort}/"), CancellationToken.None).Wait(10000);
                program.Call("SetRadioVolume", 50, true, -1d);
                Assert.True(program.WaitUntil(() => settings.Volume == 50), "volume not set");
                // F9 raises the volume by 5, from 50 to 55.
                Press(Keys.F9);
                Assert.True(program.WaitUntil(() => settings.Volume == 55), "the bound key did not raise the volume");

                // Toggle Mode goes radio, Spotify, GPS, radio.
                string[] panels = { "pnlRadio", "pnlSpotify", "pnlGps" };
                // This is the index of the visible panel; the next one is (shown + 1) % 3, so from
                // GPS (2) it wraps to radio (0).
                int shown = program.Run(() => Array.FindIndex(panels, p => Control<Panel>(p).Visible));
                // This is the same wait as for the axis binding, so the program sees the button go
                // down rather than finding it pressed from the start.
                Thread.Sleep(2500);
                SetJoystick(stick, "Y=32768", "Button7=1");
                Assert.True(program.WaitUntil(() => Control<Panel>(panels[(shown + 1) % 3]).Visible), "the bound button did not toggle the mode");
                var buffer = new byte[65536];
                var text = new MemoryStream();
                JObject press = null;
                // A message may come in several frames: bytes gather in text until EndOfMessage,
                // then the JSON is read and other event types are skipped. If no press arrives
                // within 20 seconds, press stays null and the indexer below throws, failing the
                // test.
                for (var end = DateTime.Now.AddSeconds(20); press == null && DateTime.Now < end;)
                {
                    var received = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (!received.Wait(20000)) break;
                    text.Write(buffer, 0, received.Result.Count);
                    if (!received.Result.EndOfMessage) continue;
                    var message = JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
                    text.SetLength(0);
                    // data holds JSON as a string, so it is parsed a second time.
                    if ((int)message["type"] == (int)EventType.ButtonPress) press = JObject.Parse((string)message["data"]);
                }
                Assert.Equal((int)EventButtonType.ToggleMode, (int)press["name"]);

                // The axis in the second slot, reversed: pulled fully back is full volume.
                SetJoystick(stick, "Y=0");
                // Reversed, Y at 0 counts as the top of the range, which gives volume 100.
                Assert.True(program.WaitUntil(() => settings.Volume == 100), "the bound axis did not set the volume");
            }
            finally
            {
                socket.Dispose();
                File.Delete(Path.Combine(JoystickRoot, stick + ".txt"));
                // The settings object is shared with the other tests in the collection, so these
                // bindings are removed.
                settings.VolumeUpBinding2 = settings.ToggleModeBinding3 = settings.VolumeAxisBinding2 = null;
            }
        }
    }
}
