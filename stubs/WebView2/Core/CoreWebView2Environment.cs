// Stand-in for Microsoft.Web.WebView2.Core: the browser environment a WebView2 control is started
// with; there is no browser runtime here, so it holds nothing.
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        private CoreWebView2Environment()
        {
        }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null)
        {
            return Task.FromResult(new CoreWebView2Environment());
        }
    }

    public class CoreWebView2InitializationCompletedEventArgs : System.EventArgs
    {
    }
}
