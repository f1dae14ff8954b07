using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace FSRadio
{
    /// <summary>
    /// One remote panel connected to the SocketController. Every message, both ways, is a
    /// SocketData envelope in JSON: {"type": EventType number, "data": JSON text}.
    /// </summary>
    public class SocketListener
    {
        private readonly WebSocket socket;
        private readonly object sendLock = new object();
        private Task sending = Task.CompletedTask;

        internal SocketListener(WebSocket socket)
        {
            this.socket = socket;
        }

        public event EventHandler<SocketListenerEventArgs> OnDataReceived;

        /// <summary>
        /// Set once the state a new client needs has been sent; until then the controller's
        /// broadcasts skip this client, so they cannot arrive in the middle of that state.
        /// </summary>
        public bool InitialPacketsSent { get; set; }

        /// <summary>
        /// With encode the data is serialised to JSON; without, it is already JSON text and is
        /// sent as it is.
        /// </summary>
        public void SendData(EventType type, object data, bool encode)
        {
            Send(Envelope(type, data, encode));
        }

        public void SendJson(EventType type, string json)
        {
            SendData(type, json, false);
        }

        internal static string Envelope(EventType type, object data, bool encode)
        {
            return JsonConvert.SerializeObject(new SocketData { Type = type, Json = encode ? JsonConvert.SerializeObject(data) : data?.ToString() });
        }

        /// <summary>
        /// Queues the message behind the ones before it and returns at once; a WebSocket takes one
        /// send at a time.
        /// </summary>
        internal void Send(string message)
        {
            var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
            lock (sendLock)
            {
                sending = sending.ContinueWith(_ => socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None), TaskScheduler.Default).Unwrap();
            }
        }

        /// <summary>Raises OnDataReceived for each message until the client closes or is lost.</summary>
        internal async Task ReceiveAsync()
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    var data = JsonConvert.DeserializeObject<SocketData>(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                    OnDataReceived?.Invoke(this, new SocketListenerEventArgs { Data = data });
                }
            }
        }

        internal void Abort()
        {
            socket.Abort();
        }
    }
}
