/*
 * Integration tests that drive the running program through its web panel and push socket, and
 * check the answers against the form's own state. Request makes a GET, or a POST with an empty
 * body, and returns the content type, the body as UTF-8 text and the raw bytes. Control builds on
 * Request to post radio-control actions and parse the JSON answer. The socket test opens two
 * clients. It uses Receive to skip ahead to an expected message and Send to wrap a payload in the
 * {type, data} envelope. Form state is read and set through program.Run, and each test puts back
 * the settings it changes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// The remote panel and its push socket, as the running program serves them on
    /// 127.0.0.1:2112 and ws://127.0.0.1:2113/.
    /// </summary>
    [Collection("Program")]
    public class WebPanelTests
    {
        private const string Panel = "http://127.0.0.1:2112";
        /// <summary>
        /// Matches a brace token that starts with an upper-case letter, such as {Volume} or
        /// {Map-Type}, but not "{ x" or "{a"; any match in served text fails the page test.
        /// </summary>
        private static readonly Regex Placeholder = new Regex(@"\{[A-Z][A-Za-z0-9-]*\}");
        private readonly ProgramFixture program;

        public WebPanelTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// WebClient throws WebException on an error status, which the error check in the
        /// controller test relies on. Text is decoded even for images, so image checks use Body
        /// instead.
        /// </summary>
        private static (string Type, string Text, byte[] Body) Request(string path, bool post = false)
        {
            using (var client = new WebClient())
            {
                var body = post ? client.UploadData(Panel + path, new byte[0]) : client.DownloadData(Panel + path);
                return (client.ResponseHeaders["Content-Type"], Encoding.UTF8.GetString(body), body);
            }
        }

        /// <summary>
        /// Returns a JToken rather than a JObject because some actions answer with an array and
        /// others with an object.
        /// </summary>
        private static JToken Control(string query) => JToken.Parse(Request("/radio-control.html?" + query, true).Text);

        [Fact]
        public void ThePanelPagesScriptsAndImagesAreServedFilledIn()
        {
            var index = Request("/index.html");
            Assert.StartsWith("text/html", index.Type);
            // The root path must serve exactly the same page as /index.html.
            Assert.Equal(index.Text, Request("/").Text);
            Assert.Contains("<script src=\"/common-handler.js\">", index.Text);
            Assert.Contains(".controls-left", index.Text);
            foreach (var (path, type) in new[] { ("/gps-handler.js", "text/javascript"), ("/radio-handler.js", "text/javascript"), ("/spotify-handler.js", "text/javascript"),
                ("/common-handler.js", "text/javascript"), ("/aircraft-icons.js", "text/javascript"), ("/styles.css", "text/css"), ("/gps.css", "text/css") })
            {
                var file = Request(path);
                Assert.StartsWith(type, file.Type);
                // The length floor catches an empty or stub body served under the right content
                // type.
                Assert.True(file.Text.Length > 100, path);
                // The failure message carries the path and the first leftover token, so a failure
                // names what was left unfilled.
                Assert.False(Placeholder.IsMatch(file.Text), path + ": " + Placeholder.Match(file.Text).Value);
            }
            Assert.False(Placeholder.IsMatch(index.Text), Placeholder.Match(index.Text).Value);
            int volume = program.Run(() => program.Form.GetRadioVolume());
            // The common script embeds the current volume as "volume: N,", so the value read from
            // the form must appear in it.
            Assert.Contains($"volume: {volume},", Request("/common-handler.js").Text);

            // Images, including the blank tile for a map type the proxy does not know.
            foreach (var path in new[] { "/getButton.html?name=power&on=true", "/getIcon.html?name=01d", "/getText.html?text=Hello&width=100",
                "/getDateText.html?text=2024-01-02T03:04:05", "/getMarker.html?name=pin", "/getTile.html?type=none&x=1&y=1&z=1" })
            {
                var image = Request(path);
                Assert.Equal("image/png", image.Type);
                // 0x89 is the first byte of the PNG file signature.
                Assert.Equal(0x89, image.Body[0]);
            }
            // %23 decodes to '#', so the colour sent is #00FFFF.
            var scale = Request("/getVolumeScale.html?color=%2300FFFF", true);
            Assert.StartsWith("application/json", scale.Type);
            // Exactly 26 entries must be PNG data URIs; any other entries are not counted.
            Assert.Equal(26, JArray.Parse(scale.Text).Count(i => ((string)i).StartsWith("data:image/png;base64,")));
        }

        [Fact]
        public void RadioControlActionsAnswerWithTheJsonTheControllerBuilds()
        {
            var stations = (JArray)Control("action=getstations");
            Assert.NotEmpty(stations);
            var known = program.Data("stations").Select(s => (string)s["stationuuid"]).ToList();
            // Every station id returned must be a stationuuid from the fixture's station data.
            Assert.All(stations, s => Assert.Contains((string)s["id"], known));
            var distances = stations.Select(s => (double)s["distance"]).ToList();
            // Comparing with a sorted copy proves the list already arrives in ascending distance
            // order.
            Assert.Equal(distances.OrderBy(d => d), distances);
            Assert.IsType<JArray>(Control("action=getfavorites&all=true"));

            var status = Control("action=refreshToken");
            Assert.Equal(program.Run(() => program.Form.Settings.UserId.ToString()), (string)status["userId"]);
            Assert.Equal(program.Run(() => program.Form.Settings.Power), (bool)status["power"]);
            Assert.NotNull(status["radio"]["station"]);

            var location = Control("action=location");
            Assert.Equal(program.Run(() => program.Form.PhysicalGeoLocation.Latitude.Value), (double)location["Latitude"]["Value"]);

            // A freshly generated sender id has no messages, so both message actions must answer
            // empty.
            Assert.Empty((JArray)Control("action=loadmessages&from=" + Guid.NewGuid())["Messages"]);
            Assert.Empty((JArray)Control("action=getnewmessagesfrom&from=" + Guid.NewGuid() + "&id=0"));

            // Without an OpenWeather key, and for an action the controller does not know, the answer is {}.
            program.Run(() => program.Form.Settings.OpenWeatherAPIKey = string.Empty);
            // Compact formatting turns an empty object into exactly "{}" for the string
            // comparison.
            Assert.Equal("{}", Control("action=weather&play=false").ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal("{}", Control("action=none").ToString(Newtonsoft.Json.Formatting.None));
            Assert.IsType<JObject>(Control("action=metar&lat=47.45&lng=-122.31&width=300&play=false"));

            // A message request without its sender is an error of the request.
            var error = Assert.Throws<WebException>(() => Control("action=loadmessages"));
            // A loadmessages call without "from" must surface as HTTP 500; the status comes from
            // the response attached to the exception.
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
        }

        [Fact]
        public void OnlyAnAdminGetsTheTrafficTogglesAndTheirScripts()
        {
            try
            {
                program.Run(() => program.Form.User.IsAdmin = true);
                Assert.Contains("id=\"chkShowVatSim\"", Request("/index.html").Text);
                Assert.Contains("case 31: // VATSIM Flights", Request("/common-handler.js").Text);
                Assert.Contains("processVatSimFlight", Request("/gps-handler.js").Text);
                Assert.Contains("vatsimIcons['jet']", Request("/aircraft-icons.js").Text);
                Assert.Contains(".vatsim {", Request("/styles.css").Text);

                // The same requests must drop the admin-only parts once the flag is cleared, so
                // the served text has to follow the flag on every request.
                program.Run(() => program.Form.User.IsAdmin = false);
                Assert.DoesNotContain("chkShowVatSim", Request("/index.html").Text);
                Assert.DoesNotContain("case 31", Request("/common-handler.js").Text);
                Assert.DoesNotContain("vatsimIcons", Request("/aircraft-icons.js").Text);
            }
            finally
            {
                // The finally block leaves the user as non-admin even when an assertion fails, so
                // the other tests in the collection see the default.
                program.Run(() => program.Form.User.IsAdmin = false);
            }
        }

        private static ClientWebSocket Connect()
        {
            var socket = new ClientWebSocket();
            // Waits at most 10 seconds for the handshake.
            socket.ConnectAsync(new Uri("ws://127.0.0.1:2113/"), CancellationToken.None).Wait(10000);
            return socket;
        }

        /// <summary>The next message of the given type (and data, when given), as {type, data}; earlier ones are skipped.</summary>
        private static JObject Receive(ClientWebSocket socket, int type, string data = null)
        {
            // One message may arrive in several frames; they are assembled into this 1 MiB buffer.
            var buffer = new byte[1 << 20];
            // An overall 20-second deadline applies across skipped messages, and each single read
            // is also limited to 20 seconds.
            var until = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < until)
            {
                int length = 0;
                WebSocketReceiveResult result;
                do
                {
                    // Each read writes after the bytes already held, so frames join in order until
                    // EndOfMessage.
                    var read = socket.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None);
                    Assert.True(read.Wait(20000), "no message of type " + type);
                    result = read.Result;
                    length += result.Count;
                }
                while (!result.EndOfMessage);
                var message = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, length));
                // Data is compared as a string. For example, Receive(other, SetVolume, "37") skips
                // SetVolume messages that carry any other value.
                if ((int)message["type"] == type && (data == null || (string)message["data"] == data))
                {
                    return message;
                }
            }
            throw new TimeoutException("no message of type " + type);
        }

        private static void Send(ClientWebSocket socket, EventType type, string json)
        {
            // The numeric enum value goes in "type", and the payload travels as a string in
            // "data", so JSON payloads are nested as text.
            var message = Encoding.UTF8.GetBytes(new JObject { ["type"] = (int)type, ["data"] = json }.ToString());
            socket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Text, true, CancellationToken.None).Wait(10000);
        }

        [Fact]
        public void ASocketClientGetsTheSnapshotAndItsMessagesChangeTheProgram()
        {
            using (var panel = Connect())
            using (var other = Connect())
            {
                bool power = program.Run(() => program.Form.Settings.Power);
                // On connect, the snapshot holds RadioStatus, the power state as a lower-case
                // "true" or "false", and the range.
                Assert.Equal((int)EventType.RadioStatus, (int)Receive(panel, (int)EventType.RadioStatus)["type"]);
                Assert.Equal(power.ToString().ToLower(), (string)Receive(panel, (int)EventType.TogglePower)["data"]);
                Receive(panel, (int)EventType.SetRange);
                // Broadcasts reach a client once the form has sent it the whole snapshot.
                var clients = (System.Collections.Generic.List<SocketListener>)ProgramFixture.Get(program.Get<SocketController>("SocketController"), "clients");
                Assert.True(program.WaitUntil(() => { lock (clients) return clients.Count == 2 && clients.All(c => c.InitialPacketsSent); }));

                // Volume from the panel: the program takes it and tells every panel.
                int before = program.Run(() => program.Form.GetRadioVolume());
                // Picks 37, or 38 when the volume is already 37, so the change can be observed.
                int volume = before == 37 ? 38 : 37;
                Send(panel, EventType.SetVolume, volume.ToString());
                Assert.True(program.WaitUntil(() => program.Form.Settings.Volume == volume));
                // The other client must receive the new value, showing the change was broadcast
                // rather than only applied.
                Receive(other, (int)EventType.SetVolume, volume.ToString());

                // Map options from the panel: the program takes them and every panel gets them back.
                var options = JObject.Parse((string)Receive(panel, (int)EventType.SetMapOptions)["data"]);
                options["mapType"] = (int)MapType.OpenTopoMap;
                Send(panel, EventType.SetMapOptions, options.ToString());
                Assert.True(program.WaitUntil(() => program.Form.Settings.MapType == MapType.OpenTopoMap));
                Assert.Equal((int)MapType.OpenTopoMap, (int)JObject.Parse((string)Receive(other, (int)EventType.SetMapOptions)["data"])["mapType"]);
                // Switches the map type on to OpenStreetMap so the program does not stay on the
                // topographic map.
                options["mapType"] = (int)MapType.OpenStreetMap;
                Send(panel, EventType.SetMapOptions, options.ToString());
                Assert.True(program.WaitUntil(() => program.Form.Settings.MapType == MapType.OpenStreetMap));

                // Power from the panel, and back.
                Send(panel, EventType.TogglePower, "true");
                Assert.True(program.WaitUntil(() => program.Form.Settings.Power == !power));
                Receive(other, (int)EventType.TogglePower, (!power).ToString().ToLower());
                Send(panel, EventType.TogglePower, "true");
                Assert.True(program.WaitUntil(() => program.Form.Settings.Power == power));

                // An event the form itself sends reaches every panel.
                int range = program.Run(() => program.Form.Settings.Range) == 150 ? 50 : 150;
                program.Run(() => program.Form.SetRange(range, true));
                Receive(panel, (int)EventType.SetRange, range.ToString());
                Receive(other, (int)EventType.SetRange, range.ToString());
                // Leaves the range at 100 and restores the volume that was read before the test.
                program.Run(() => program.Form.SetRange(100, true));
                program.Run(() => program.Form.SetRadioVolume(before, true));
            }
        }
    }
}
