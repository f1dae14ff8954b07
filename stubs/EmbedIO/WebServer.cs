// Stand-in for EmbedIO: a web server on HttpListener that hands each request to its modules in turn;
// a request that no module answers gets 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Unosquare.Labs.EmbedIO
{
    public class WebServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<IWebModule> modules = new List<IWebModule>();

        public WebServer(string urlPrefix)
        {
            listener.Prefixes.Add(urlPrefix.EndsWith("/") ? urlPrefix : urlPrefix + "/");
        }

        public static WebServer Create(string urlPrefix)
        {
            return new WebServer(urlPrefix);
        }

        public void RegisterModule(IWebModule module)
        {
            modules.Add(module);
        }

        public T Module<T>() where T : class, IWebModule
        {
            return modules.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Starts listening before it returns, so a port that cannot be had throws to the caller;
        /// the returned task serves requests until the token is cancelled.
        /// </summary>
        public Task RunAsync(CancellationToken ct = default)
        {
            listener.Start();
            ct.Register(listener.Stop);
            return Task.Run(async () =>
            {
                while (!ct.IsCancellationRequested)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (ct.IsCancellationRequested || !listener.IsListening)
                    {
                        return;
                    }
                    _ = Task.Run(() => HandleAsync(context));
                }
            });
        }

        private async Task HandleAsync(HttpListenerContext listenerContext)
        {
            var context = new ListenerContext(listenerContext);
            try
            {
                foreach (var module in modules)
                {
                    if (await module.HandleRequestAsync(context))
                    {
                        return;
                    }
                }
                context.Response.StatusCode = 404;
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
