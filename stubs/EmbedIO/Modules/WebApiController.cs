// Stand-in for EmbedIO: the base of a controller, made for one request, with the calls that write
// its response.
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Unosquare.Labs.EmbedIO.Modules
{
    public abstract class WebApiController
    {
        protected WebApiController(IHttpContext context)
        {
            HttpContext = context;
        }

        public IHttpContext HttpContext { get; }

        public HttpListenerRequest Request => HttpContext.Request;

        public HttpListenerResponse Response => HttpContext.Response;

        public Task<bool> StringResponseAsync(string content, string contentType = "application/json")
        {
            Response.ContentEncoding = Encoding.UTF8;
            ListenerContext.Send(Response, Encoding.UTF8.GetBytes(content), contentType);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Sends the whole stream, from its start, before returning, so the caller may dispose it
        /// at once. With useGzip the body is gzip-compressed when the client accepts that.
        /// </summary>
        public Task<bool> BinaryResponseAsync(Stream buffer, bool useGzip = true)
        {
            var body = new MemoryStream();
            if (buffer.CanSeek)
            {
                buffer.Position = 0;
            }
            // The type is told from the image's own signature: the controllers send PNG and JPEG.
            var head = new byte[2];
            var read = buffer.CanSeek ? buffer.Read(head, 0, 2) : 0;
            var contentType = read < 2 ? null : head[0] == 0x89 && head[1] == (byte)'P' ? "image/png" : head[0] == 0xFF && head[1] == 0xD8 ? "image/jpeg" : null;
            if (buffer.CanSeek)
            {
                buffer.Position = 0;
            }
            if (useGzip && (Request.Headers["Accept-Encoding"] ?? string.Empty).Contains("gzip"))
            {
                Response.AddHeader("Content-Encoding", "gzip");
                using (var gzip = new GZipStream(body, CompressionMode.Compress, true))
                {
                    buffer.CopyTo(gzip);
                }
            }
            else
            {
                buffer.CopyTo(body);
            }
            ListenerContext.Send(Response, body.ToArray(), contentType);
            return Task.FromResult(true);
        }
    }
}
