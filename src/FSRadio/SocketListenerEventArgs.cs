/*
 * Event data that carries a settable SocketData payload.
 */
using System;

namespace FSRadio
{
    public class SocketListenerEventArgs : EventArgs
    {
        public SocketData Data { get; set; }
    }
}
