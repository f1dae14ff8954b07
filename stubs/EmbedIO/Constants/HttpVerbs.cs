// Stand-in for EmbedIO: the HTTP methods a WebApiHandler answers.
namespace Unosquare.Labs.EmbedIO.Constants
{
    public enum HttpVerbs
    {
        Get,
        Post
    }
}
