// Stand-in for the FSRadio backend server: answers the client's RestController calls from the JSON
// files in a data folder and serves a test radio stream, on 127.0.0.1 only.
// Usage: mono Backend.exe [port=5090] [data folder=data beside the exe] [process id: it ends when that process does]
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Backend
{
    internal static partial class Program
    {
        private static string dataDir;

        /// <summary>
        /// Every *.json file of the data folder by name without extension, e.g. data["stations"].
        /// </summary>
        private static readonly Dictionary<string, JToken> data = new Dictionary<string, JToken>();

        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5090;
            dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(dataDir, "*.json"))
                data[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Backend listening on http://127.0.0.1:{port}/ with data from {dataDir}");
            if (args.Length > 2)
            {
                var owner = Process.GetProcessById(int.Parse(args[2]));
                Task.Run(() => { while (!owner.HasExited) Thread.Sleep(1000); Environment.Exit(0); });
            }
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            try
            {
                if (path.StartsWith("stream/"))
                {
                    RadioStream.Serve(context, path.Substring("stream/".Length), dataDir);
                    return;
                }
                if (path.StartsWith("files/"))
                {
                    // The downloads versions.json offers (Url, UpdateUrl): a file of the data folder.
                    var file = File.ReadAllBytes(Path.Combine(dataDir, Path.GetFileName(path)));
                    context.Response.ContentLength64 = file.Length;
                    context.Response.OutputStream.Write(file, 0, file.Length);
                    context.Response.Close();
                    return;
                }
                if (!Routes.TryGetValue(path, out var route))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var args = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                string json;
                lock (data)
                    json = JsonConvert.SerializeObject(route(args));
                Console.WriteLine($"{path} {body} -> {(json.Length > 200 ? json.Substring(0, 200) + "..." : json)}");
                var bytes = Encoding.UTF8.GetBytes(json);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"{path}: {ex.Message}");
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The array held in data[name], created empty when the folder has no such file.
        /// </summary>
        private static JArray List(string name)
        {
            if (!data.ContainsKey(name))
                data[name] = new JArray();
            return (JArray)data[name];
        }

        private static void Save(string name)
        {
            File.WriteAllText(Path.Combine(dataDir, name + ".json"), data[name].ToString(Formatting.Indented));
        }

        /// <summary>
        /// Great-circle distance in nautical miles.
        /// </summary>
        private static double Nm(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
            return 2 * 3440.065 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static bool Same(JToken a, JToken b)
        {
            return string.Equals((string)a, (string)b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
