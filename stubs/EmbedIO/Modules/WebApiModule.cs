// Stand-in for EmbedIO: routes a request to the [WebApiHandler] method registered for its HTTP method
// and path, on a new controller made for that request.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Unosquare.Labs.EmbedIO.Modules
{
    public class WebApiModule : IWebModule
    {
        private readonly Dictionary<string, (Type Controller, MethodInfo Method)> handlers = new Dictionary<string, (Type, MethodInfo)>();

        public void RegisterController<T>() where T : WebApiController
        {
            foreach (var method in typeof(T).GetMethods())
            {
                foreach (var attribute in method.GetCustomAttributes<WebApiHandlerAttribute>())
                {
                    handlers[Key(attribute.Verb.ToString(), attribute.Path)] = (typeof(T), method);
                }
            }
        }

        public Task<bool> HandleRequestAsync(IHttpContext context)
        {
            // Matches the exact method and path only, unlike EmbedIO's WebApiModule, which also
            // matches routes with parameters such as {id}.
            if (!handlers.TryGetValue(Key(context.Request.HttpMethod, context.Request.Url.AbsolutePath), out var handler))
            {
                return Task.FromResult(false);
            }
            return (Task<bool>)handler.Method.Invoke(Activator.CreateInstance(handler.Controller, context), null);
        }

        private static string Key(string verb, string path)
        {
            return verb.ToUpperInvariant() + " " + path;
        }
    }
}
