// Stand-in for EmbedIO: a module the WebServer offers each request to, in the order registered.
using System.Threading.Tasks;

namespace Unosquare.Labs.EmbedIO
{
    public interface IWebModule
    {
        /// <summary>Answers the request and returns true, or returns false to leave it to the next module.</summary>
        Task<bool> HandleRequestAsync(IHttpContext context);
    }
}
