// Stand-in for the Saitek/Logitech DirectOutput SDK: each folder under the virtual-device root
// is one plugged-in Flight Instrument Panel; page images go there as PNGs and soft-button
// presses come from a text file in it. A type.txt in the folder can make it an X56 stick or throttle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

namespace DirectOutput
{
    /// <summary>
    /// The buttons and knobs of a Flight Instrument Panel, as a pressed-state mask.
    /// </summary>
    [Flags]
    public enum SoftButtons
    {
        None = 0,
        RightKnobClockwise = 0x2,
        RightKnobCounterClockwise = 0x4,
        LeftKnobClockwise = 0x8,
        LeftKnobCounterClockwise = 0x10,
        S1 = 0x20,
        S2 = 0x40,
        S3 = 0x80,
        S4 = 0x100,
        S5 = 0x200,
        S6 = 0x400
    }

    /// <summary>
    /// The virtual devices live under $DIRECTOUTPUT_VIRTUAL_DIR (default: &lt;temp&gt;/VirtualFIP);
    /// a folder made there is a FIP plugged in, with the folder name as its serial number, and
    /// removing it unplugs it. Every 500 ms the root is scanned, and each device's buttons.txt,
    /// one button name per line (S1..S6, RightKnobClockwise, ...), is read, deleted and reported
    /// as a press followed by a release. Events are raised on a worker thread. A folder with a
    /// type.txt saying X56Stick or X56Throttle is that device instead of a FIP.
    /// </summary>
    public class DirectOutputClient : IDisposable
    {
        public static readonly Guid DeviceTypeFip = new Guid("f1b00000-0000-4000-8000-000000000001");
        public static readonly Guid DeviceTypeX56Stick = new Guid("f1b00000-0000-4000-8000-000000000002");
        public static readonly Guid DeviceTypeX56Throttle = new Guid("f1b00000-0000-4000-8000-000000000003");

        public event Action<IntPtr> DeviceAdded;
        public event Action<IntPtr> DeviceRemoved;
        public event Action<IntPtr, SoftButtons> SoftButtonsChanged;

        private readonly string root = Environment.GetEnvironmentVariable("DIRECTOUTPUT_VIRTUAL_DIR") ?? Path.Combine(Path.GetTempPath(), "VirtualFIP");
        private readonly Dictionary<IntPtr, string> devices = new Dictionary<IntPtr, string>();
        private readonly Dictionary<IntPtr, HashSet<int>> pages = new Dictionary<IntPtr, HashSet<int>>();
        private readonly Timer timer;
        private int nextHandle;
        private bool disposed;

        /// <summary>
        /// The first scan runs half a second after construction, so handlers attached right
        /// after it see the devices already plugged in.
        /// </summary>
        public DirectOutputClient()
        {
            timer = new Timer(Poll, null, 500, Timeout.Infinite);
        }

        public Guid GetDeviceType(IntPtr device)
        {
            string file = Path.Combine(Folder(device), "type.txt");
            string type = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            return type == "X56Stick" ? DeviceTypeX56Stick : type == "X56Throttle" ? DeviceTypeX56Throttle : DeviceTypeFip;
        }

        public string GetSerialNumber(IntPtr device) => Path.GetFileName(Folder(device));

        public void AddPage(IntPtr device, int page, bool setActive)
        {
            lock (pages) pages[device].Add(page);
        }

        public void RemovePage(IntPtr device, int page)
        {
            lock (pages) pages[device].Remove(page);
            File.Delete(Path.Combine(Folder(device), $"page{page}.png"));
        }

        /// <summary>
        /// Shows a 320x240 image on a page: written to page&lt;page&gt;.png in the device folder.
        /// </summary>
        public void SetImage(IntPtr device, int page, Bitmap image)
        {
            lock (pages) if (!pages[device].Contains(page)) throw new ArgumentException("No such page: " + page);
            string file = Path.Combine(Folder(device), $"page{page}.png");
            image.Save(file + ".tmp", ImageFormat.Png);
            File.Copy(file + ".tmp", file, true);
            File.Delete(file + ".tmp");
        }

        /// <summary>
        /// Sets an LED of a page; the device's leds.txt lists "page index value" for each one set.
        /// </summary>
        public void SetLed(IntPtr device, int page, int index, int value)
        {
            string file = Path.Combine(Folder(device), "leds.txt");
            var lines = (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l => !l.StartsWith($"{page} {index} "));
            File.WriteAllLines(file, lines.Concat(new[] { $"{page} {index} {value}" }));
        }

        private string Folder(IntPtr device)
        {
            lock (devices) return devices[device];
        }

        private void Poll(object state)
        {
            try
            {
                Scan();
            }
            catch (IOException)
            {
                // A file still being written is read on the next scan.
            }
            finally
            {
                lock (timer) if (!disposed) timer.Change(500, Timeout.Infinite);
            }
        }

        private void Scan()
        {
            var folders = Directory.Exists(root) ? Directory.GetDirectories(root) : new string[0];
            List<KeyValuePair<IntPtr, string>> gone;
            var added = new List<IntPtr>();
            lock (devices)
            {
                gone = devices.Where(d => !folders.Contains(d.Value)).ToList();
                foreach (var device in gone) devices.Remove(device.Key);
                foreach (var folder in folders.Where(f => !devices.ContainsValue(f)))
                {
                    var handle = new IntPtr(++nextHandle);
                    devices.Add(handle, folder);
                    lock (pages) pages[handle] = new HashSet<int>();
                    added.Add(handle);
                }
            }
            foreach (var device in gone) DeviceRemoved?.Invoke(device.Key);
            foreach (var device in added) DeviceAdded?.Invoke(device);
            List<IntPtr> present;
            lock (devices) present = devices.Keys.ToList();
            foreach (var device in present) ReadButtons(device);
        }

        private void ReadButtons(IntPtr device)
        {
            string file = Path.Combine(Folder(device), "buttons.txt");
            if (!File.Exists(file)) return;
            var lines = File.ReadAllLines(file);
            File.Delete(file);
            foreach (var line in lines.Where(l => !string.IsNullOrWhiteSpace(l)))
            {
                if (Enum.TryParse(line.Trim(), true, out SoftButtons button))
                {
                    SoftButtonsChanged?.Invoke(device, button);
                    SoftButtonsChanged?.Invoke(device, SoftButtons.None);
                }
            }
        }

        public void Dispose()
        {
            lock (timer)
            {
                disposed = true;
                timer.Dispose();
            }
        }
    }
}
