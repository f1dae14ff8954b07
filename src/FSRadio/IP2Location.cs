namespace FSRadio
{
    /// <summary>
    /// Where the server places an IP address: degrees, elevation in feet, and the tail-number
    /// prefix of its country.
    /// </summary>
    public class IP2Location
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double elevation { get; set; }
        public string tailprefix { get; set; }
    }
}
