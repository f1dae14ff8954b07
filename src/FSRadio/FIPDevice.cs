using System;
using System.Collections.Generic;
using System.Drawing;
using DirectOutput;

namespace FSRadio
{
    /// <summary>
    /// One DirectOutput device and the pages shown on it. Soft buttons go to the active page,
    /// which is the page last added with setActive, or the first one left after a removal.
    /// </summary>
    public class FIPDevice
    {
        private readonly DirectOutputClient client;
        private int nextPageId;

        internal FIPDevice(DirectOutputClient client, IntPtr handle, DeviceType deviceType)
        {
            this.client = client;
            Handle = handle;
            DeviceType = deviceType;
            SerialNumber = client.GetSerialNumber(handle);
        }

        internal IntPtr Handle { get; }
        internal FIPRadio ActivePage { get; private set; }

        public DeviceType DeviceType { get; }
        public string SerialNumber { get; }
        public List<FIPRadio> Pages { get; } = new List<FIPRadio>();

        /// <summary>
        /// With update the page is drawn straight away.
        /// </summary>
        public void AddPage(FIPRadio page, bool setActive, bool update)
        {
            page.Device = this;
            page.PageId = nextPageId++;
            client.AddPage(Handle, page.PageId, setActive || ActivePage == null);
            Pages.Add(page);
            if (setActive || ActivePage == null) ActivePage = page;
            if (update) page.UpdatePage();
        }

        /// <summary>
        /// With update the page that becomes active is drawn again.
        /// </summary>
        public void RemovePage(FIPRadio page, bool update)
        {
            client.RemovePage(Handle, page.PageId);
            Pages.Remove(page);
            page.Device = null;
            if (ActivePage == page)
            {
                ActivePage = Pages.Count > 0 ? Pages[0] : null;
                if (update) ActivePage?.UpdatePage();
            }
        }

        /// <summary>
        /// Lights the LEDs of the active page's soft buttons in the colour, dimmed to the
        /// brightness (0..100). An X56 stick or throttle has one light, LED 0 of page 0.
        /// </summary>
        public void SetLedColor(Color color, int brightness)
        {
            int value = Color.FromArgb(color.R * brightness / 100, color.G * brightness / 100, color.B * brightness / 100).ToArgb() & 0xFFFFFF;
            if (DeviceType != DeviceType.Fip) client.SetLed(Handle, 0, 0, value);
            if (ActivePage == null) return;
            for (int led = 1; led <= 6; led++) client.SetLed(Handle, ActivePage.PageId, led, value);
        }

        internal void ShowImage(FIPRadio page, Bitmap image) => client.SetImage(Handle, page.PageId, image);

        internal void SoftButtonsChanged(SoftButtons buttons) => ActivePage?.SoftButtonPressed(buttons);
    }
}
