// Stand-in for EmbedIO: answers GET requests from an assembly's embedded resources. The path
// /web/app.js is looked up as the resource "<resourcePath>.web.app.js".
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;

namespace Unosquare.Labs.EmbedIO.Modules
{
    public class ResourceFilesModule : IWebModule
    {
        private readonly Assembly assembly;
        private readonly string resourcePath;
        private readonly IDictionary<string, string> headers;

        public ResourceFilesModule(Assembly sourceAssembly, string resourcePath, IDictionary<string, string> headers = null)
        {
            assembly = sourceAssembly;
            this.resourcePath = resourcePath;
            this.headers = headers;
        }

        public Task<bool> HandleRequestAsync(IHttpContext context)
        {
            var path = context.Request.Url.AbsolutePath.TrimStart('/');
            if (context.Request.HttpMethod != "GET" || path.Length == 0)
            {
                return Task.FromResult(false);
            }
            using (var stream = assembly.GetManifestResourceStream(resourcePath + "." + path.Replace('/', '.')))
            {
                if (stream == null)
                {
                    return Task.FromResult(false);
                }
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    context.Response.AddHeader(header.Key, header.Value);
                }
                var body = new MemoryStream();
                stream.CopyTo(body);
                ListenerContext.Send(context.Response, body.ToArray(), MimeMapping.GetMimeMapping(path));
            }
            return Task.FromResult(true);
        }
    }
}
