/*
 * Accepts TCP connections in a background loop and upgrades each one to a WebSocket with a
 * hand-written HTTP handshake. Each client is then served on its own task until its receive loop
 * ends. The clients list is shared between those tasks, SendData and Dispose, so every access
 * locks it. A client joins the list before OnConnect and leaves it before OnDisconnect. Broadcasts
 * therefore reach only connected clients, and only those whose InitialPacketsSent is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FSRadio
{
    /// <summary>
    /// The push socket: a WebSocket server on 127.0.0.1 at FSRadioMain.SocketPort. Each remote
    /// panel that connects gets a SocketListener, which is the sender of OnConnect, OnDisconnect
    /// and OnDataReceived.
    /// </summary>
    public class SocketController : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, FSRadioMain.SocketPort);
        private readonly List<SocketListener> clients = new List<SocketListener>();

        /// <summary>Starts listening; a port already taken throws here.</summary>
        public SocketController()
        {
            listener.Start();
            // The accept loop runs on the thread pool, so the constructor returns at once.
            Task.Run(AcceptAsync);
        }

        public event EventHandler<SocketListenerEventArgs> OnDataReceived;

        public event EventHandler OnConnect;

        public event EventHandler OnDisconnect;

        /// <summary>Sends to every client whose initial packets have been sent.</summary>
        public void SendData(EventType type, object data, bool encode)
        {
            // The envelope is built once and the same message goes to every client.
            var message = SocketListener.Envelope(type, data, encode);
            lock (clients)
            {
                foreach (var client in clients.Where(c => c.InitialPacketsSent))
                {
                    client.Send(message);
                }
            }
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient connection;
                try
                {
                    connection = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    // The listener was stopped by Dispose.
                    return;
                }
                // Each connection is served on its own task without being awaited, so a slow
                // handshake does not hold up further accepts.
                _ = Task.Run(() => ServeAsync(connection));
            }
        }

        private async Task ServeAsync(TcpClient connection)
        {
            // Disposing the TcpClient closes its stream once the client's loop ends or the
            // handshake fails.
            using (connection)
            {
                var socket = Handshake(connection.GetStream());
                if (socket == null)
                {
                    return;
                }
                var client = new SocketListener(socket);
                // Re-raised with the SocketListener as sender, so subscribers can tell clients
                // apart.
                client.OnDataReceived += (sender, e) => OnDataReceived?.Invoke(sender, e);
                lock (clients)
                {
                    clients.Add(client);
                }
                try
                {
                    OnConnect?.Invoke(client, EventArgs.Empty);
                    // The finally below runs when ReceiveAsync completes or throws.
                    await client.ReceiveAsync();
                }
                finally
                {
                    lock (clients)
                    {
                        clients.Remove(client);
                    }
                    OnDisconnect?.Invoke(client, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Answers the opening handshake of RFC 6455 and returns the server end of the WebSocket;
        /// any other request gets 400 and null.
        /// </summary>
        private static WebSocket Handshake(NetworkStream stream)
        {
            var request = new StringBuilder();
            // Reads one byte at a time up to the blank line that ends the HTTP headers, so none of
            // the WebSocket frame bytes that follow are taken from the stream.
            while (request.Length < 4 || request.ToString(request.Length - 4, 4) != "\r\n\r\n")
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                request.Append((char)b);
            }
            // Multiline makes ^ match at the start of each header line. \S+ takes the key up to
            // the first whitespace, which leaves out the trailing \r.
            var key = Regex.Match(request.ToString(), @"^Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase | RegexOptions.Multiline).Groups[1].Value;
            if (key.Length == 0)
            {
                var refusal = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n");
                stream.Write(refusal, 0, refusal.Length);
                return null;
            }
            using (var sha1 = SHA1.Create())
            {
                // The accept value is Base64 of the SHA-1 of the key joined with the fixed GUID
                // that RFC 6455 defines; the client checks it against its own key.
                var accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                var response = Encoding.ASCII.GetBytes($"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n");
                stream.Write(response, 0, response.Length);
            }
            // true makes this end the server side of the WebSocket connection.
            return WebSocketProtocol.CreateFromStream(stream, true, null, WebSocket.DefaultKeepAliveInterval);
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending accept throw, which ends AcceptAsync.
            // Aborting each client ends its receive loop, whose finally then removes it from the
            // list.
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Abort());
            }
        }
    }
}
