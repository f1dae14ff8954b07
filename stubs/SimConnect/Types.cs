// Stand-in for the MSFS SDK's managed SimConnect client: the enums and received-data classes the program uses.
namespace Microsoft.FlightSimulator.SimConnect
{
    public enum SIMCONNECT_DATATYPE { INT32, FLOAT64, STRING256 }

    public enum SIMCONNECT_PERIOD { NEVER, SECOND }

    public enum SIMCONNECT_DATA_REQUEST_FLAG { DEFAULT }

    public enum SIMCONNECT_GROUP_PRIORITY : uint { HIGHEST = 1 }

    public enum SIMCONNECT_EVENT_FLAG { GROUPID_IS_PRIORITY = 0x10 }

    /// <summary>
    /// Has none of SimConnect's header fields dwSize, dwVersion and dwID.
    /// </summary>
    public class SIMCONNECT_RECV { }

    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV { }

    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV
    {
        public uint uEventID;
        public uint dwData;
    }

    public class SIMCONNECT_RECV_EVENT_FILENAME : SIMCONNECT_RECV_EVENT
    {
        public string szFileName;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
    {
        public uint dwRequestID;
        public uint dwDefineID;
        public object[] dwData;
    }
}
