// Stand-in for the FSUIPC client library (FSUIPCClient): the AI traffic the stand-in simulator reports.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FSUIPC
{
    public class AITrafficServices
    {
        bool modelAndLivery, type;

        public List<AIPlaneInfo> AllTraffic { get; private set; } = new List<AIPlaneInfo>();

        public void RefreshAITrafficInformation()
        {
            AllTraffic = FSUIPCConnection.Ask(new { Op = "Traffic" })["AI"].ToObject<List<AIPlaneInfo>>();
            foreach (var plane in AllTraffic)
            {
                if (!modelAndLivery) plane.AircraftModel = "";
                if (!type) plane.AircraftType = "";
            }
        }

        /// <summary>Chooses the extended identifiers the next refreshes fill in; only model and type are kept apart here.</summary>
        public void UpdateExtendedPlaneIndentifiers(bool ModelAndLivery, bool Type, bool TypeIndex, bool RegN)
        {
            modelAndLivery = ModelAndLivery;
            type = Type;
        }
    }

    public class AIPlaneInfo
    {
        [JsonConstructor]
        internal AIPlaneInfo(double latitude, double longitude) => Location = new FsLatLonPoint(latitude, longitude);

        public int ID { get; set; }
        public bool IsOnGround { get; set; }
        public bool IsOnRunway { get; set; }
        public string AircraftModel { get; set; }
        public string AircraftTitle { get; set; }
        public string AircraftType { get; set; }
        public string ATCIdentifier { get; set; }
        public double AltitudeFeet { get; set; }
        public int GroundSpeed { get; set; }
        public double HeadingDegrees { get; set; }
        public FsLatLonPoint Location { get; }
    }

    public class FsLatLonPoint
    {
        internal FsLatLonPoint(double latitude, double longitude)
        {
            Latitude = new FsLatitude(latitude);
            Longitude = new FsLongitude(longitude);
        }

        public FsLatitude Latitude { get; }
        public FsLongitude Longitude { get; }
    }

    public struct FsLatitude
    {
        internal FsLatitude(double degrees) => DecimalDegrees = degrees;
        public double DecimalDegrees { get; }
    }

    public struct FsLongitude
    {
        internal FsLongitude(double degrees) => DecimalDegrees = degrees;
        public double DecimalDegrees { get; }
    }
}
