// Stand-in for the FSUIPC client library (FSUIPCClient): reads offsets and AI traffic from the stand-in simulator over loopback.
using System;
using System.Collections.Generic;
using System.Linq;
using FlightSimulatorStandIn;
using Newtonsoft.Json.Linq;

namespace FSUIPC
{
    public static class FSUIPCConnection
    {
        static readonly List<(int Address, Action<long> Read)> offsets = new List<(int, Action<long>)>();
        static SimLink link;

        public static AITrafficServices AITrafficServices { get; } = new AITrafficServices();

        /// <summary>Throws when no simulator is running or the connection is already open.</summary>
        public static void Open()
        {
            if (link != null) throw new InvalidOperationException("The FSUIPC connection is already open.");
            link = SimLink.Connect();
        }

        public static void Close()
        {
            link?.Dispose();
            link = null;
        }

        /// <summary>Reads the value of every offset created so far from the simulator.</summary>
        public static void Process()
        {
            lock (offsets)
            {
                var values = (JArray)Ask(new { Op = "Offsets", Addresses = offsets.Select(o => o.Address) })["Values"];
                for (int i = 0; i < offsets.Count; i++) offsets[i].Read((long)values[i]);
            }
        }

        internal static void Add(int address, Action<long> read)
        {
            lock (offsets) offsets.Add((address, read));
        }

        internal static JObject Ask(object message) => (link ?? throw new InvalidOperationException("The FSUIPC connection is not open.")).Ask(message);
    }

    /// <summary>A value at an FSUIPC offset address; Process() reads it.</summary>
    public class Offset<T>
    {
        public Offset(int Address) => FSUIPCConnection.Add(Address, value => Value = (T)Convert.ChangeType(value, typeof(T)));

        public T Value { get; private set; }
    }
}
