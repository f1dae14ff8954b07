using System;

namespace FSRadio
{
    /// <summary>
    /// A user of the server, as it returns them for a connection.
    /// </summary>
    public class User
    {
        public Guid UserId { get; set; }
        public string Callsign { get; set; }
        public DateTime ConnectTime { get; set; }
        public TimeSpan ConnectionLength { get; set; }
        public string IPAddress { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsAdmin { get; set; }
    }
}
