// Stand-in for EmbedIO: marks a WebApiController method that answers one HTTP method on one path.
using System;
using Unosquare.Labs.EmbedIO.Constants;

namespace Unosquare.Labs.EmbedIO.Modules
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class WebApiHandlerAttribute : Attribute
    {
        public WebApiHandlerAttribute(HttpVerbs verb, string path)
        {
            Verb = verb;
            Path = path;
        }

        public HttpVerbs Verb { get; }

        public string Path { get; }
    }
}
