using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace FSRadio
{
    /// <summary>
    /// An aircraft on the map: its type's icon in its colour, turned to its heading. Other traffic
    /// also shows its height against the own aircraft in hundreds of feet, e.g. "+12" or "-05".
    /// </summary>
    public class GAircraftMarker : GMapMarker
    {
        private static readonly Font AltitudeFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold);

        private Color? color;
        private Image icon;
        private (string Kind, Color Color) iconKey;

        public GAircraftMarker(PointLatLng position, Aircraft aircraft) : base(position)
        {
            Aircraft = aircraft ?? new Aircraft();
        }

        public Aircraft Aircraft { get; set; }

        public AircraftType AircraftType { get; set; }

        /// <summary>
        /// The own aircraft's altitude in feet, which this aircraft's height is shown against.
        /// </summary>
        public int CurrentAltitude { get; set; }

        /// <summary>
        /// Whether the simulator runs; the own aircraft shows grey while it does not.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// The colour set, or else the colour of the aircraft type as the web map uses it.
        /// </summary>
        public Color Color
        {
            get
            {
                if (color.HasValue)
                {
                    return color.Value;
                }
                switch (AircraftType)
                {
                    case AircraftType.FSRadioAircraft:
                        return Color.Teal;
                    case AircraftType.AiAircraft:
                        return Color.Gray;
                    case AircraftType.VatSimAircraft:
                        return Color.Green;
                    case AircraftType.FlightShareAircraft:
                        return Color.Red;
                    default:
                        return AppSettings.ButtonColor;
                }
            }
            set => color = value;
        }

        public override void OnRender(Graphics g)
        {
            // The aircraft's point on the map, taken before a new icon changes the Offset.
            var point = new PointF(LocalPosition.X - Offset.X, LocalPosition.Y - Offset.Y);
            string kind = Aircraft.Helo ? "helo" : Aircraft.Heavy ? "heavy" : Aircraft.EngineType == EngineType.Jet ? "jet" : "small";
            var key = (Kind: kind, Color: AircraftType == AircraftType.Self && !IsRunning ? Color.Gray : Color);
            if (icon == null || iconKey != key)
            {
                icon?.Dispose();
                using (var source = kind == "helo" ? Properties.Resources.helocopter
                    : kind == "heavy" ? Properties.Resources.airplane_heavy
                    : kind == "jet" ? Properties.Resources.airplane_jet
                    : Properties.Resources.airplane_sm)
                {
                    icon = ImageHelper.ChangeToColor(source, key.Color);
                }
                iconKey = key;
                Size = icon.Size;
                Offset = new Point(-icon.Width / 2, -icon.Height / 2);
            }

            var state = g.Save();
            g.TranslateTransform(point.X, point.Y);
            g.RotateTransform((float)Aircraft.Heading);
            g.DrawImage(icon, -icon.Width / 2f, -icon.Height / 2f, icon.Width, icon.Height);
            g.Restore(state);

            if (AircraftType != AircraftType.Self)
            {
                int hundreds = (Aircraft.Altitude - CurrentAltitude) / 100;
                using (var brush = new SolidBrush(key.Color))
                {
                    g.DrawString(hundreds.ToString("+00;-00"), AltitudeFont, brush, point.X - icon.Width / 2f, point.Y + icon.Height / 2f);
                }
            }
        }
    }
}
