// Stand-in for SharpDX.DirectInput: every file <name>.txt under the virtual-device root is one
// attached joystick, and its lines (X=65535, Button3=1, Pov0=9000, ...) are its current state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SharpDX.DirectInput
{
    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
        public string InstanceName { get; internal set; }
    }

    /// <summary>
    /// The virtual joysticks live under $DIRECTINPUT_VIRTUAL_DIR (default:
    /// &lt;temp&gt;/VirtualJoystick). A joystick's name is its file name and its instance GUID
    /// is made from the name, so it stays the same from run to run.
    /// </summary>
    public class DirectInput : IDisposable
    {
        internal static readonly string Root = Environment.GetEnvironmentVariable("DIRECTINPUT_VIRTUAL_DIR") ?? Path.Combine(Path.GetTempPath(), "VirtualJoystick");

        public IList<DeviceInstance> GetDevices()
        {
            if (!Directory.Exists(Root)) return new List<DeviceInstance>();
            using (var md5 = MD5.Create())
            {
                return Directory.GetFiles(Root, "*.txt").Select(f => Path.GetFileNameWithoutExtension(f))
                    .Select(name => new DeviceInstance { InstanceName = name, InstanceGuid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name))) }).ToList();
            }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Axes run 0..65535, a point-of-view hat is -1 when centred or its angle in hundredths of a
    /// degree (0 up, 9000 right, ...). Anything not in the file is 0, released or centred.
    /// </summary>
    public class JoystickState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public int Z { get; internal set; }
        public int RotationX { get; internal set; }
        public int RotationY { get; internal set; }
        public int RotationZ { get; internal set; }
        public int[] Sliders { get; } = new int[2];
        public bool[] Buttons { get; } = new bool[128];
        public int[] PointOfViewControllers { get; } = { -1, -1, -1, -1 };
    }

    public class Joystick : IDisposable
    {
        public Joystick(DirectInput directInput, Guid instanceGuid)
        {
            Information = directInput.GetDevices().FirstOrDefault(d => d.InstanceGuid == instanceGuid) ?? throw new ArgumentException("No such device: " + instanceGuid);
        }

        public DeviceInstance Information { get; }

        public void Acquire() { }

        public void Unacquire() { }

        /// <summary>
        /// Reads the device's file; a file that is gone means the device was unplugged.
        /// </summary>
        public JoystickState GetCurrentState()
        {
            var state = new JoystickState();
            foreach (var line in File.ReadAllLines(Path.Combine(DirectInput.Root, Information.InstanceName + ".txt")))
            {
                var parts = line.Split('=');
                if (parts.Length != 2 || !int.TryParse(parts[1].Trim(), out int value)) continue;
                string key = parts[0].Trim();
                switch (key)
                {
                    case "X": state.X = value; break;
                    case "Y": state.Y = value; break;
                    case "Z": state.Z = value; break;
                    case "RotationX": state.RotationX = value; break;
                    case "RotationY": state.RotationY = value; break;
                    case "RotationZ": state.RotationZ = value; break;
                    default:
                        if (key.StartsWith("Button") && int.TryParse(key.Substring(6), out int button) && button < state.Buttons.Length) state.Buttons[button] = value != 0;
                        else if (key.StartsWith("Pov") && int.TryParse(key.Substring(3), out int pov) && pov < state.PointOfViewControllers.Length) state.PointOfViewControllers[pov] = value;
                        else if (key.StartsWith("Slider") && int.TryParse(key.Substring(6), out int slider) && slider < state.Sliders.Length) state.Sliders[slider] = value;
                        break;
                }
            }
            return state;
        }

        public void Dispose() { }
    }
}
