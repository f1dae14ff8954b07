using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DirectOutput;

namespace FSRadio
{
    /// <summary>
    /// Keeps the list of plugged-in DirectOutput devices (Flight Instrument Panels) and reports
    /// each one arriving or leaving. Devices already plugged in are reported shortly after
    /// construction, so the handlers can be attached first. Events come from a worker thread.
    /// </summary>
    public class FIPEngine : IDisposable
    {
        private readonly DirectOutputClient client = new DirectOutputClient();
        private readonly List<FIPDevice> devices = new List<FIPDevice>();

        public event EventHandler<FIPEngineEventArgs> OnDeviceAdded;
        public event EventHandler<FIPEngineEventArgs> OnDeviceRemoved;

        public FIPEngine()
        {
            client.DeviceAdded += Client_DeviceAdded;
            client.DeviceRemoved += Client_DeviceRemoved;
            client.SoftButtonsChanged += (handle, buttons) => Find(handle)?.SoftButtonsChanged(buttons);
        }

        /// <summary>
        /// A copy, so it can be walked while devices come and go.
        /// </summary>
        public IEnumerable<FIPDevice> Devices
        {
            get { lock (devices) return devices.ToList(); }
        }

        public int DeviceCount
        {
            get { lock (devices) return devices.Count; }
        }

        public void SetLedColor(Color color, uint brightness)
        {
            foreach (var device in Devices) device.SetLedColor(color, (int)brightness);
        }

        private FIPDevice Find(IntPtr handle)
        {
            lock (devices) return devices.FirstOrDefault(d => d.Handle == handle);
        }

        private void Client_DeviceAdded(IntPtr handle)
        {
            var type = client.GetDeviceType(handle);
            var device = new FIPDevice(client, handle, type == DirectOutputClient.DeviceTypeX56Stick ? DeviceType.X56RhinoStick : type == DirectOutputClient.DeviceTypeX56Throttle ? DeviceType.X56RhinoThrottle : DeviceType.Fip);
            lock (devices) devices.Add(device);
            OnDeviceAdded?.Invoke(this, new FIPEngineEventArgs(device));
        }

        private void Client_DeviceRemoved(IntPtr handle)
        {
            var device = Find(handle);
            if (device == null) return;
            lock (devices) devices.Remove(device);
            OnDeviceRemoved?.Invoke(this, new FIPEngineEventArgs(device));
        }

        public void Dispose() => client.Dispose();
    }

    public class FIPEngineEventArgs : EventArgs
    {
        public FIPEngineEventArgs(FIPDevice device) => Device = device;

        public FIPDevice Device { get; private set; }
    }
}
