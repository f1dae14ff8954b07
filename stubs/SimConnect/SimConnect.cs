// Stand-in for the MSFS SDK's managed SimConnect client: talks to the stand-in simulator over loopback and, like the
// real one, tells the window it was given that a message waits; ReceiveMessage then raises the matching event.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FlightSimulatorStandIn;
using Newtonsoft.Json.Linq;

namespace Microsoft.FlightSimulator.SimConnect
{
    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = 0xFFFFFFFF;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;

        // Under Mono a window message is queued through System.Windows.Forms' internal XplatUI.
        static readonly MethodInfo postMessage = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI")
            .GetMethods(BindingFlags.NonPublic | BindingFlags.Static).First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);

        public event Action<SimConnect, SIMCONNECT_RECV_OPEN> OnRecvOpen;
        public event Action<SimConnect, SIMCONNECT_RECV> OnRecvQuit;
        public event Action<SimConnect, SIMCONNECT_RECV_EVENT> OnRecvEvent;
        public event Action<SimConnect, SIMCONNECT_RECV_SIMOBJECT_DATA> OnRecvSimobjectData;

        readonly SimLink link;
        readonly ConcurrentQueue<JObject> inbox = new ConcurrentQueue<JObject>();
        readonly Dictionary<string, uint> systemEvents = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<uint, string> clientEvents = new Dictionary<uint, string>();
        readonly Dictionary<uint, List<(string Name, SIMCONNECT_DATATYPE Type)>> definitions = new Dictionary<uint, List<(string, SIMCONNECT_DATATYPE)>>();
        readonly Dictionary<uint, Type> structs = new Dictionary<uint, Type>();
        bool disposed;

        /// <summary>Throws a COMException when no simulator is running.</summary>
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            // hEventHandle and ConfigIndex are ignored. In SimConnect the handle is signalled
            // whenever a message waits, and the index picks a configuration section from
            // SimConnect.cfg. Here the window message is the only notice the caller gets.
            try
            {
                link = SimLink.Connect();
            }
            catch (SocketException)
            {
                throw new COMException("Error HRESULT E_FAIL has been returned from a call to a COM component.", unchecked((int)0x80004005));
            }
            link.Send(new { Op = "Open", Name = szName });
            var message = Enum.ToObject(postMessage.GetParameters()[1].ParameterType, UserEventWin32);
            new Thread(() =>
            {
                try
                {
                    for (JObject received; (received = link.Receive()) != null;) Post(received);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                if (!disposed) Post(new JObject { ["Type"] = "Quit" });
            }) { IsBackground = true }.Start();

            void Post(JObject received)
            {
                inbox.Enqueue(received);
                postMessage.Invoke(null, new object[] { hWnd, message, IntPtr.Zero, IntPtr.Zero });
            }
        }

        static uint Id(Enum id) => Convert.ToUInt32(id);

        public void SubscribeToSystemEvent(Enum EventID, string SystemEventName) => systemEvents[SystemEventName] = Id(EventID);

        public void MapClientEventToSimEvent(Enum EventID, string EventName) => clientEvents[Id(EventID)] = EventName;

        // The stand-in simulator has only the user aircraft, so the object id is not sent.
        public void TransmitClientEvent(uint ObjectID, Enum EventID, uint dwData, Enum GroupID, SIMCONNECT_EVENT_FLAG Flags)
            => link.Send(new { Op = "Event", Name = clientEvents[Id(EventID)], Data = dwData });

        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID)
        {
            if (!definitions.TryGetValue(Id(DefineID), out var definition)) definitions[Id(DefineID)] = definition = new List<(string, SIMCONNECT_DATATYPE)>();
            definition.Add((DatumName, DatumType));
        }

        public void RegisterDataDefineStruct<T>(Enum dwID) => structs[Id(dwID)] = typeof(T);

        /// <summary>
        /// Only the period is passed on. ObjectID, Flags, origin, interval and limit are ignored,
        /// although in SimConnect they choose the object, whether data is sent only on change, and
        /// how many periods to skip, wait between or send.
        /// </summary>
        public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period, SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit)
            => link.Send(new { Op = "Request", Request = Id(RequestID), Define = Id(DefineID), Period = Period.ToString(), Vars = definitions[Id(DefineID)].Select(d => d.Name) });

        /// <summary>Raises the event for the next message the simulator sent.</summary>
        public void ReceiveMessage()
        {
            if (!inbox.TryDequeue(out var received)) return;
            switch ((string)received["Type"])
            {
                case "Open":
                    OnRecvOpen?.Invoke(this, new SIMCONNECT_RECV_OPEN());
                    break;
                case "Quit":
                    OnRecvQuit?.Invoke(this, new SIMCONNECT_RECV());
                    break;
                case "Event":
                    if (!systemEvents.TryGetValue((string)received["Name"], out var eventId)) break;
                    var file = (string)received["File"];
                    OnRecvEvent?.Invoke(this, file == null
                        ? new SIMCONNECT_RECV_EVENT { uEventID = eventId, dwData = (uint)received["Data"] }
                        : new SIMCONNECT_RECV_EVENT_FILENAME { uEventID = eventId, dwData = (uint)received["Data"], szFileName = file });
                    break;
                case "Data":
                    var define = (uint)received["Define"];
                    OnRecvSimobjectData?.Invoke(this, new SIMCONNECT_RECV_SIMOBJECT_DATA { dwRequestID = (uint)received["Request"], dwDefineID = define, dwData = new[] { ToStruct(define, (JArray)received["Values"]) } });
                    break;
            }
        }

        // Lays the values out as the definition's data types (INT32, FLOAT64, 256-byte string) and reads the
        // registered struct from those bytes.
        object ToStruct(uint define, JArray values)
        {
            var bytes = new MemoryStream();
            var writer = new BinaryWriter(bytes);
            foreach (var (field, value) in definitions[define].Zip(values, (field, value) => (field, value)))
            {
                switch (field.Type)
                {
                    case SIMCONNECT_DATATYPE.INT32:
                        writer.Write((int?)value ?? 0);
                        break;
                    case SIMCONNECT_DATATYPE.FLOAT64:
                        writer.Write((double?)value ?? 0);
                        break;
                    case SIMCONNECT_DATATYPE.STRING256:
                        var text = Encoding.Default.GetBytes((string)value ?? "");
                        Array.Resize(ref text, 256);
                        text[255] = 0;
                        writer.Write(text);
                        break;
                }
            }
            var handle = GCHandle.Alloc(bytes.ToArray(), GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), structs[define]);
            }
            finally
            {
                handle.Free();
            }
        }

        public void Dispose()
        {
            disposed = true;
            link.Dispose();
        }
    }
}
