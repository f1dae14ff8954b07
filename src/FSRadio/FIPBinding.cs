global using FSRadio.Data;

namespace FSRadio.Data
{
    /// <summary>
    /// Which screens a Flight Instrument Panel offers, and the one it shows, by serial number.
    /// </summary>
    public class FIPBinding
    {
        public string SerialNumber { get; set; }
        public bool Radio { get; set; }
        public bool Spotify { get; set; }
        public bool Gps { get; set; }
        public FIPRadioMode Mode { get; set; }
    }
}
