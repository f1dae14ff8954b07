using System.Globalization;

namespace FSRadio
{
    /// <summary>
    /// A position in degrees whose two coordinates can be changed in place.
    /// </summary>
    public class LatLong
    {
        public class Coordinate
        {
            public double Value { get; set; }

            public static explicit operator double(Coordinate coordinate) => coordinate.Value;

            public override string ToString() => Value.ToString("0.0000", CultureInfo.InvariantCulture);
        }

        public Coordinate Latitude { get; } = new Coordinate();
        public Coordinate Longitude { get; } = new Coordinate();

        public LatLong(double latitude, double longitude)
        {
            Latitude.Value = latitude;
            Longitude.Value = longitude;
        }

        /// <summary>
        /// 0, 0 is what the simulator reports when there is no aircraft.
        /// </summary>
        public bool IsEmpty() => Latitude.Value == 0 && Longitude.Value == 0;

        public bool Equals(LatLong other) => other != null && Latitude.Value == other.Latitude.Value && Longitude.Value == other.Longitude.Value;

        /// <summary>
        /// For example "47.4489, -122.3092".
        /// </summary>
        public override string ToString() => $"{Latitude}, {Longitude}";
    }
}
