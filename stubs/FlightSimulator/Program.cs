// Stand-in for the flight simulator host program: holds the state of a scenario file, serves it over loopback
// to the SimConnect and FSUIPC stand-ins, applies the events they send, and rereads the file when it changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FlightSimulatorStandIn
{
    class Scenario
    {
        public bool Paused, Crashed;
        // Path of an MSFS .PLN file, relative to the scenario file; empty when no flight plan is active.
        public string FlightPlan;
        // Simulation variables of the user aircraft by name, in the units the client asks for.
        public Dictionary<string, JToken> SimVars = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
        // FSUIPC offsets by hexadecimal address ("0x060C").
        public Dictionary<string, long> Offsets = new Dictionary<string, long>();
        public JArray AI = new JArray();
    }

    class Client
    {
        public SimLink Link;
        public Dictionary<int, JObject> Requests = new Dictionary<int, JObject>();
    }

    static class Program
    {
        // Sim events the stand-in applies: event name to the simulation variable it sets.
        static readonly Dictionary<string, string> events = new Dictionary<string, string> { ["HEADING_BUG_SET"] = "AUTOPILOT HEADING LOCK DIR" };
        static readonly object gate = new object();
        static readonly List<Client> clients = new List<Client>();
        static Scenario scenario = new Scenario();
        static string path;
        static DateTime stamp;
        static Timer timer; // kept in a field so that it is not collected

        static void Main(string[] args)
        {
            path = Path.GetFullPath(args[0]);
            Reload();
            var listener = new TcpListener(IPAddress.Loopback, SimLink.Port);
            listener.Start();
            Console.WriteLine($"Serving on 127.0.0.1:{SimLink.Port}");
            timer = new Timer(_ => Tick(), null, 1000, 1000);
            while (true)
            {
                var link = new SimLink(listener.AcceptTcpClient());
                new Thread(() => Serve(link)) { IsBackground = true }.Start();
            }
        }

        static void Serve(SimLink link)
        {
            var client = new Client { Link = link };
            try
            {
                for (JObject message; (message = link.Receive()) != null;)
                {
                    lock (gate) Handle(client, message);
                }
            }
            catch (IOException) { }
            lock (gate) clients.Remove(client);
            link.Dispose();
        }

        static void Handle(Client client, JObject message)
        {
            switch ((string)message["Op"])
            {
                case "Open":
                    clients.Add(client);
                    client.Link.Send(new { Type = "Open" });
                    Event(client, "Sim", 1);
                    SendEvents(client, new Scenario(), scenario);
                    break;
                case "Request":
                    if ((string)message["Period"] == "NEVER") client.Requests.Remove((int)message["Request"]);
                    else client.Requests[(int)message["Request"]] = message;
                    break;
                case "Event":
                    Console.WriteLine($"{message["Name"]} {message["Data"]}");
                    if (events.TryGetValue((string)message["Name"], out var simVar)) scenario.SimVars[simVar] = message["Data"];
                    break;
                case "Offsets":
                    client.Link.Send(new { Values = message["Addresses"].Select(address => scenario.Offsets.FirstOrDefault(o => Convert.ToInt32(o.Key, 16) == (int)address).Value) });
                    break;
                case "Traffic":
                    client.Link.Send(new { scenario.AI });
                    break;
            }
        }

        // Every second: rereads the scenario file if it changed and sends the data each client requested.
        static void Tick()
        {
            lock (gate)
            {
                if (File.GetLastWriteTimeUtc(path) != stamp) Reload();
                Broadcast(client =>
                {
                    foreach (var request in client.Requests.Values)
                    {
                        client.Link.Send(new { Type = "Data", Request = request["Request"], Define = request["Define"], Values = request["Vars"].Select(name => scenario.SimVars.TryGetValue((string)name, out var value) ? value : null) });
                    }
                });
            }
        }

        static void Reload()
        {
            stamp = File.GetLastWriteTimeUtc(path);
            Scenario next;
            try
            {
                next = JsonConvert.DeserializeObject<Scenario>(File.ReadAllText(path)) ?? throw new JsonException("The scenario file is empty.");
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                Console.WriteLine(e.Message);
                return;
            }
            next.FlightPlan = string.IsNullOrEmpty(next.FlightPlan) ? null : Path.Combine(Path.GetDirectoryName(path), next.FlightPlan);
            var from = scenario;
            scenario = next;
            Broadcast(client => SendEvents(client, from, next));
            Console.WriteLine($"Loaded {path}");
        }

        // A client whose link broke is left out; its own thread removes it.
        static void Broadcast(Action<Client> send)
        {
            foreach (var client in clients)
            {
                try { send(client); } catch (IOException) { }
            }
        }

        // The system events that take a client from one scenario state to the next.
        static void SendEvents(Client client, Scenario from, Scenario to)
        {
            if (from.Paused != to.Paused) Event(client, "Pause", to.Paused ? 1u : 0u);
            if (!from.Crashed && to.Crashed) Event(client, "Crashed", 0);
            if (from.FlightPlan != to.FlightPlan) Event(client, to.FlightPlan == null ? "FlightPlanDeactivated" : "FlightPlanActivated", 0, to.FlightPlan);
        }

        static void Event(Client client, string name, uint data, string file = null) => client.Link.Send(new { Type = "Event", Name = name, Data = data, File = file });
    }
}
