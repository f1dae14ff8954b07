// Stand-in for GMap.NET: what the map draws over its tiles: overlays with routes and markers, and
// the markers' tooltips.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.ObjectModel;

namespace GMap.NET.WindowsForms
{
    public delegate void MapClick(PointLatLng pointClick, MouseEventArgs e);

    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);

    /// <summary>
    /// A tooltip shows while the mouse is over its marker.
    /// </summary>
    public enum MarkerTooltipMode
    {
        OnMouseOver
    }

    public enum HelperLineOptions
    {
        DontShow
    }

    /// <summary>
    /// The map zooms in whole levels.
    /// </summary>
    public enum ScaleModes
    {
        Integer
    }

    public class GMapOverlay
    {
        public readonly string Id;

        public readonly ObservableCollectionThreadSafe<GMapMarker> Markers = new ObservableCollectionThreadSafe<GMapMarker>();

        public readonly ObservableCollectionThreadSafe<GMapRoute> Routes = new ObservableCollectionThreadSafe<GMapRoute>();

        /// <summary>
        /// The map the overlay was added to.
        /// </summary>
        public GMapControl Control { get; internal set; }

        public GMapOverlay(string id)
        {
            Id = id;
            Markers.CollectionChanged += (sender, e) =>
            {
                foreach (GMapMarker marker in e.NewItems ?? new GMapMarker[0])
                {
                    marker.Overlay = this;
                }
                Control?.Redraw();
            };
            Routes.CollectionChanged += (sender, e) => Control?.Redraw();
        }
    }

    public abstract class GMapMarker
    {
        private PointLatLng position;

        public string ToolTipText;

        public GMapToolTip ToolTip;

        public MarkerTooltipMode ToolTipMode = MarkerTooltipMode.OnMouseOver;

        public object Tag;

        public bool IsHitTestVisible = true;

        protected GMapMarker(PointLatLng position)
        {
            this.position = position;
        }

        public PointLatLng Position
        {
            get => position;
            set
            {
                position = value;
                Overlay?.Control?.Redraw();
            }
        }

        /// <summary>
        /// Where the marker's top-left corner is drawn, relative to its position.
        /// </summary>
        public Point Offset { get; set; }

        public Size Size { get; set; }

        public bool IsVisible { get; set; } = true;

        public GMapOverlay Overlay { get; internal set; }

        /// <summary>
        /// The marker's top-left corner on the map control, set each time the map draws.
        /// </summary>
        public Point LocalPosition { get; internal set; }

        public Rectangle LocalArea => new Rectangle(LocalPosition, Size);

        /// <summary>
        /// Draws the marker at LocalPosition.
        /// </summary>
        public abstract void OnRender(Graphics g);
    }

    public class GMapRoute : MapRoute
    {
        public Pen Stroke = new Pen(Color.FromArgb(144, Color.MidnightBlue), 5);

        public GMapRoute(string name) : base(name)
        {
        }

        public GMapRoute(IEnumerable<PointLatLng> points, string name) : base(name)
        {
            Points.AddRange(points);
        }
    }

    public class GMapToolTip
    {
        static readonly Font Font = new Font(FontFamily.GenericSansSerif, 8);

        public readonly GMapMarker Marker;

        public Brush Fill = Brushes.White;

        public Brush Foreground = Brushes.Black;

        public Pen Stroke = Pens.Gray;

        /// <summary>
        /// Where the box's lower-left corner is, relative to the marker's point.
        /// </summary>
        public Point Offset = new Point(14, -44);

        public GMapToolTip(GMapMarker marker)
        {
            Marker = marker;
        }

        /// <summary>
        /// Draws the text in a box joined by a line to the marker's point on the map.
        /// </summary>
        internal void OnRender(Graphics g, Point point, string text)
        {
            SizeF size = g.MeasureString(text, Font);
            var box = new Rectangle(point.X + Offset.X, point.Y + Offset.Y - (int)size.Height - 8, (int)size.Width + 8, (int)size.Height + 8);
            g.DrawLine(Stroke, point, new Point(box.Left, box.Bottom));
            g.FillRectangle(Fill, box);
            g.DrawRectangle(Stroke, box);
            g.DrawString(text, Font, Foreground, box.Left + 4, box.Top + 4);
        }
    }
}
