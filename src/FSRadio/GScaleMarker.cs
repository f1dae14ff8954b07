/*
 * Picks the longest round distance in Steps whose bar fits within 100 pixels at the current Zoom,
 * then draws it as a labelled bracket on a panel through DrawPanel. Metres per pixel come from
 * FSRadioMain.GetMapResolution, and 1852 converts nautical miles to metres.
 */
using System;
using System.Drawing;
using System.Linq;
using GMap.NET;

namespace FSRadio
{
    /// <summary>
    /// The map's scale in its bottom-left corner: a bar of a round number of nautical miles, at
    /// most 100 pixels long, measured at the map's centre.
    /// </summary>
    public class GScaleMarker : GIndicatorMarker
    {
        private static readonly double[] Steps = { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000 };

        public GScaleMarker(PointLatLng position) : base(position)
        {
        }

        public double Zoom { get; set; }

        public override void OnRender(Graphics g)
        {
            var map = Overlay?.Control;
            if (map?.MapProvider == null)
            {
                return;
            }
            double metresPerPixel = FSRadioMain.Instance.GetMapResolution((int)Zoom);
            // Steps is ascending, so the last one that fits is the longest. At 100 m/px, 5 NM is
            // 92.6 px and fits, while 10 NM is 185.2 px and does not, so 5 is chosen.
            double miles = Steps.LastOrDefault(s => s * 1852 / metresPerPixel <= 100);
            // If even 0.01 NM is over 100 px, the smallest step is used anyway and the bar runs
            // longer than 100 px.
            if (miles == 0)
            {
                miles = Steps[0];
            }
            int length = (int)Math.Round(miles * 1852 / metresPerPixel);

            // The panel is at least 60 px of bar plus 8 px padding on each side, so the label
            // fits. Its top sits 42 px above the bottom, which with a height of 32 leaves a 10 px
            // margin.
            var box = new Rectangle(10, map.ClientSize.Height - 42, Math.Max(length, 60) + 16, 32);
            DrawPanel(g, box, string.Format("{0} NM", miles));
            using (var pen = new Pen(Color.White, 2))
            {
                g.DrawLines(pen, new[] { new Point(box.X + 8, box.Y + 4), new Point(box.X + 8, box.Y + 10), new Point(box.X + 8 + length, box.Y + 10), new Point(box.X + 8 + length, box.Y + 4) });
            }
        }
    }
}
