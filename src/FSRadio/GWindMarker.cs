using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;

namespace FSRadio
{
    /// <summary>
    /// The wind at the aircraft, in the map's top-left corner: an arrow showing where the wind
    /// blows with the aircraft's nose up, and where it comes from in degrees with its speed.
    /// </summary>
    public class GWindMarker : GIndicatorMarker
    {
        public GWindMarker(PointLatLng position) : base(position)
        {
        }

        /// <summary>
        /// The aircraft's true heading in degrees.
        /// </summary>
        public double Heading { get; set; }

        /// <summary>
        /// Where the wind comes from, in degrees true.
        /// </summary>
        public double Direction { get; set; }

        /// <summary>
        /// Knots.
        /// </summary>
        public int Velocity { get; set; }

        public override void OnRender(Graphics g)
        {
            var box = new Rectangle(10, 10, 80, 80);
            DrawPanel(g, box, string.Format("{0:000}° {1} KT", Direction, Velocity));

            var state = g.Save();
            g.TranslateTransform(box.X + box.Width / 2f, box.Y + 32);
            g.RotateTransform((float)(Direction + 180 - Heading));
            using (var pen = new Pen(Color.White, 3) { EndCap = LineCap.ArrowAnchor })
            {
                g.DrawLine(pen, 0, 20, 0, -20);
            }
            g.Restore(state);
        }
    }
}
