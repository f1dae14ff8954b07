using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace FSRadio
{
    /// <summary>
    /// A marker drawn at a fixed place on the map control, not at its position: the wind,
    /// temperature and scale indicators. Clicks go through it to the map.
    /// </summary>
    public abstract class GIndicatorMarker : GMapMarker
    {
        protected static readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        private static readonly Brush Background = new SolidBrush(Color.FromArgb(160, 32, 32, 32));

        protected GIndicatorMarker(PointLatLng position) : base(position)
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// A dark see-through box with the text at its bottom.
        /// </summary>
        protected static void DrawPanel(Graphics g, Rectangle box, string text)
        {
            g.FillRectangle(Background, box);
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far })
            {
                g.DrawString(text, TextFont, Brushes.White, new RectangleF(box.X, box.Y, box.Width, box.Height - 3), format);
            }
        }
    }
}
