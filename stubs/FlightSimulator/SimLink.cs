// Stand-in for the simulator's own client link: one JSON object per line, both ways, over loopback.
// Compiled into the stand-in simulator and into the SimConnect and FSUIPC stand-ins.
using System;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FlightSimulatorStandIn
{
    internal sealed class SimLink : IDisposable
    {
        // The port is set by the FLIGHTSIM_PORT environment variable, both for the simulator and for its clients.
        public static int Port => int.TryParse(Environment.GetEnvironmentVariable("FLIGHTSIM_PORT"), out var port) ? port : 5757;

        readonly TcpClient tcp;
        readonly StreamReader reader;
        readonly StreamWriter writer;

        public SimLink(TcpClient tcp)
        {
            this.tcp = tcp;
            reader = new StreamReader(tcp.GetStream());
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        }

        public static SimLink Connect() => new SimLink(new TcpClient("127.0.0.1", Port));

        public void Send(object message)
        {
            lock (writer) writer.WriteLine(JsonConvert.SerializeObject(message));
        }

        // Null once the other side has closed the link.
        public JObject Receive()
        {
            var line = reader.ReadLine();
            return line == null ? null : JObject.Parse(line);
        }

        // A request that the simulator answers with one line.
        public JObject Ask(object message)
        {
            lock (reader)
            {
                Send(message);
                return Receive() ?? throw new IOException("The simulator closed the connection.");
            }
        }

        public void Dispose() => tcp.Close();
    }
}
