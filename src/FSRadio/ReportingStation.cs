namespace FSRadio
{
    /// <summary>
    /// A weather station with a distance to the user
    /// </summary>
    public class ReportingStation
    {
        public Station station { get; set; }
        /// <summary>
        /// The four distance fields are set independently, and this class never derives one from
        /// another.
        /// </summary>
        public double coordinate_distance { get; set; }
        public double nautical_miles { get; set; }
        public double miles { get; set; }
        public double kilometers { get; set; }
    }
}
