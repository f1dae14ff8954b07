using System;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// One row of the Spotify device list: the device's icon and its name (Text). DeviceId and
    /// DeviceType identify the device for a transfer of playback.
    /// </summary>
    public class DeviceItem : UserControl
    {
        private Image deviceImage;

        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public Image DeviceImage { get => deviceImage; set { deviceImage = value; Invalidate(); } }

        public DeviceItem()
        {
            DoubleBuffered = true;
            Height = 40;
            Cursor = Cursors.Hand;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = ClientSize.Height - 8;
            if (DeviceImage != null) e.Graphics.DrawImage(DeviceImage, 4, 4, size, size);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(size + 12, 0, ClientSize.Width - size - 12, ClientSize.Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
