using System;
using System.Runtime.InteropServices;

namespace FSRadio
{
    /// <summary>
    /// The user aircraft's flight data. The fields follow, in order and type, the AddToDataDefinition calls in
    /// MicrosoftSimConnect_OnRecvOpen: STRING256 as 256 ANSI characters, FLOAT64 as double, INT32 as int or uint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct FLIGHT_DATA
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string TITLE, ATC_AIRLINE, ATC_FLIGHT_NUMBER, ATC_MODEL, ATC_TYPE, ATC_ID, CATEGORY;
        public double ENGINE_TYPE, PLANE_LATITUDE, PLANE_LONGITUDE, PLANE_ALTITUDE, AIRSPEED_INDICATED, AIRSPEED_TRUE, GROUNDSPEED;
        public int ONGROUND;
        public double PLANE_HEADING_DEGREES_MAGNETIC, PLANE_HEADING_DEGREES_TRUE, PLANE_PITCH_DEGREES, PLANE_BANK_DEGREES, VERTICAL_SPEED;
        public uint COM1_FREQUENCY, COM2_FREQUENCY;
        public int COM1_TRANSMIT, COM2_TRANSMIT, COM1_STATUS, COM2_STATUS, COM1_RECEIVE, COM2_RECEIVE;
        public uint XPDR_CODE;
        public int BATTERY_MASTER, AVIONICS_MASTER;
        public double AMBIENT_WIND_VELOCITY, AMBIENT_WIND_DIRECTION, AMBIENT_TEMPERATURE;
    }

    // MicrosoftSimConnect_OnRecvSimobjectData accepts definition 0 with request 1 only.
    public enum DATA_DEFINE_ID { FLIGHTDATA = 0 }

    public enum DATA_REQUEST_ID { SUBSCRIBE_REQ = 1 }

    public enum EVENT_ID { SIM, CRASHED, PAUSE, FLIGHTLOADED, FLIGHTPLANACTIVATED, FLIGHTPLANDEACTIVATED, OBJECTADDED, OBJECTREMOVED, HEADING_BUG_SET }

    /// <summary>The last flight data sample and when it arrived.</summary>
    public class SimConnectFlightData
    {
        public FLIGHT_DATA Data { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
