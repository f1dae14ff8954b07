// Stand-in for the outside map tile servers (OpenStreetMap, OpenTopoMap, Stadia/Stamen, Esri ArcGIS Online, USGS
// National Map, OpenAIP, OpenWeatherMap 1.0 and 2.0): answers each provider's own host names and paths over http
// and https (TLS with a local certificate) with PNG (or JPEG) tiles drawn on the fly, each showing its layer's name,
// z/x/y and the latitude and longitude of its corner. A layer that needs a key refuses a request without it:
// OpenAIP the x-openaip-api-key header, OpenWeatherMap the appid parameter.
// Usage: mono TileServer.exe [http port=80] [https port=443] [certificate .pfx=certs/tileserver.pfx beside the exe]
//        mono TileServer.exe --hosts      (the host names it answers, one a line; prepare-run.sh maps them here)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace TileServer
{
    internal static class Program
    {
        private static X509Certificate2 certificate;

        private static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--hosts")
            {
                foreach (var host in Layer.All.SelectMany(l => l.HostNames).Distinct())
                    Console.WriteLine(host);
                return;
            }
            int httpPort = args.Length > 0 ? int.Parse(args[0]) : 80;
            int httpsPort = args.Length > 1 ? int.Parse(args[1]) : 443;
            string pfx = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "certs", "tileserver.pfx");
            if (File.Exists(pfx))
            {
                certificate = new X509Certificate2(pfx, string.Empty, X509KeyStorageFlags.Exportable);
                Listen(httpsPort, true);
            }
            else
            {
                Console.WriteLine($"No certificate at {pfx} (stubs/TileServer/prepare-run.sh makes one): https is not served");
            }
            Listen(httpPort, false);
            Console.WriteLine($"Tile server on http port {httpPort}" + (certificate != null ? $" and https port {httpsPort}" : string.Empty));
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Listen(int port, bool tls)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client, tls));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Answers one request on the connection, then closes it.
        /// </summary>
        private static void Serve(TcpClient client, bool tls)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    if (tls)
                    {
                        var ssl = new SslStream(stream, false);
                        ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                        stream = ssl;
                    }
                    using (stream)
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
                        var request = reader.ReadLine()?.Split(' ');
                        if (request == null || request.Length < 3)
                            return;
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        {
                            int colon = line.IndexOf(':');
                            if (colon > 0)
                                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                        headers.TryGetValue("Host", out var host);
                        var url = new Uri((tls ? "https://" : "http://") + (host ?? "localhost") + request[1]);
                        var (status, type, body) = Answer(request[0], url, headers);
                        Console.WriteLine($"{request[0]} {url} -> {status}");
                        // Every answer closes the connection after one request, where the real
                        // servers keep HTTP/1.1 connections open. Every answer also carries
                        // max-age=3600, whatever cache time the provider itself would send.
                        var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\n" +
                            "Cache-Control: max-age=3600\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        if (request[0] != "HEAD")
                            stream.Write(body, 0, body.Length);
                        stream.Flush();
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is AuthenticationException || ex is SocketException || ex is ObjectDisposedException)
                {
                    Console.WriteLine($"connection dropped: {ex.Message}");
                }
            }
        }

        private static (string, string, byte[]) Text(string status, string type, string text) => (status, type, Encoding.UTF8.GetBytes(text));

        private static (string Status, string Type, byte[] Body) Answer(string method, Uri url, Dictionary<string, string> headers)
        {
            if (method != "GET" && method != "HEAD")
                return Text("405 Method Not Allowed", "text/plain", "Only GET\n");
            var layer = Layer.All.FirstOrDefault(l => l.Matches(url.Host, url.AbsolutePath));
            if (layer == null)
                return Text("404 Not Found", "text/plain", "No such tile\n");
            var query = HttpUtility.ParseQueryString(url.Query);
            // Any non-empty header value passes as a key here, while the real OpenAIP service
            // checks the key against its accounts.
            if (layer.Key == Key.OpenAIP && !(headers.TryGetValue("x-openaip-api-key", out var key) && key.Length > 0))
                return Text("401 Unauthorized", "application/json", "{\"statusCode\":401,\"message\":\"Missing API key: send it in the x-openaip-api-key header\"}");
            // Likewise any non-empty appid passes, where OpenWeatherMap also answers 401 to a key
            // it does not know.
            if (layer.Key == Key.OpenWeatherMap && string.IsNullOrEmpty(query["appid"]))
                return Text("401 Unauthorized", "application/json", "{\"cod\":401,\"message\":\"Invalid API key. Please see https://openweathermap.org/faq#error401 for more info.\"}");

            var match = layer.Path.Match(url.AbsolutePath);
            int z = int.Parse(match.Groups["z"].Value);
            long x = long.Parse(match.Groups["x"].Value), y = long.Parse(match.Groups["y"].Value);
            if (z > 22 || x >= 1L << z || y >= 1L << z)
                return Text("404 Not Found", "text/plain", "Tile out of range\n");
            int size = match.Groups["r"].Success ? 512 : 256;
            // libgdiplus draws text from one thread at a time.
            lock (Layer.All)
                return ("200 OK", layer.Jpeg ? "image/jpeg" : "image/png", Draw(layer, z, x, y, size, query["day"]));
        }

        /// <summary>
        /// A base map tile is filled with its layer's colour and crossed by a grid; an overlay tile is clear but for
        /// a frame, a mark and its label on its own row. Each shows the layer name and z/x/y (and a radar tile its
        /// time slot); a base tile also shows the latitude and longitude of its north-west corner.
        /// </summary>
        private static byte[] Draw(Layer layer, int z, long x, long y, int size, string day)
        {
            using (var bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, size / 256f * 8f, FontStyle.Bold, GraphicsUnit.Point))
            using (var data = new MemoryStream())
            {
                float scale = size / 256f;
                var ink = layer.Overlay ? layer.Colour : (layer.Colour.GetBrightness() < 0.5 ? Color.White : Color.Black);
                using (var pen = new Pen(Color.FromArgb(layer.Overlay ? 200 : 70, ink), scale))
                using (var brush = new SolidBrush(ink))
                {
                    g.Clear(layer.Overlay ? Color.Transparent : layer.Colour);
                    if (layer.Overlay)
                    {
                        g.DrawRectangle(pen, layer.Row * scale, layer.Row * scale, size - 1 - 2 * layer.Row * scale, size - 1 - 2 * layer.Row * scale);
                        using (var mark = new SolidBrush(Color.FromArgb(110, layer.Colour)))
                        using (var back = new SolidBrush(Color.FromArgb(170, Color.White)))
                        {
                            g.FillEllipse(mark, (40 + layer.Row * 14) * scale, 150 * scale, 18 * scale, 18 * scale);
                            string label = $"{layer.Name} {z}/{x}/{y}" + (day != null ? " " + day : string.Empty);
                            var at = new PointF(4 * scale, (4 + layer.Row * 10.5f) * scale);
                            g.FillRectangle(back, new RectangleF(at, g.MeasureString(label, font)));
                            g.DrawString(label, font, brush, at);
                        }
                    }
                    else
                    {
                        for (int i = 0; i <= 4; i++)
                        {
                            g.DrawLine(pen, i * size / 4f, 0, i * size / 4f, size);
                            g.DrawLine(pen, 0, i * size / 4f, size, i * size / 4f);
                        }
                        double n = Math.PI - 2 * Math.PI * y / (1L << z);
                        string corner = string.Format("{0:0.0000}, {1:0.0000}", 180 / Math.PI * Math.Atan(Math.Sinh(n)), x * 360.0 / (1L << z) - 180);
                        using (var big = new Font(font.FontFamily, font.Size * 1.5f, FontStyle.Bold))
                        {
                            g.DrawString(layer.Name, big, brush, 6 * scale, 180 * scale);
                            g.DrawString($"z{z} x{x} y{y}", big, brush, 6 * scale, 200 * scale);
                        }
                        g.DrawString(corner, font, brush, 6 * scale, 222 * scale);
                    }
                }
                bitmap.Save(data, layer.Jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
                return data.ToArray();
            }
        }
    }
}
