// Stand-in for EmbedIO: one request and its response, as HttpListener gives them.
using System.Net;

namespace Unosquare.Labs.EmbedIO
{
    public interface IHttpContext
    {
        HttpListenerRequest Request { get; }

        HttpListenerResponse Response { get; }
    }

    internal class ListenerContext : IHttpContext
    {
        public ListenerContext(HttpListenerContext context)
        {
            Request = context.Request;
            Response = context.Response;
        }

        public HttpListenerRequest Request { get; }

        public HttpListenerResponse Response { get; }

        /// <summary>Writes the whole body; a null content type sends none.</summary>
        internal static void Send(HttpListenerResponse response, byte[] data, string contentType)
        {
            if (contentType != null)
            {
                response.ContentType = contentType;
            }
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
