// Stand-in for Microsoft.Web.WebView2.Core: the core of a WebView2 control; the page it is given is
// shown by its control (no browser engine here).
namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 view;

        internal CoreWebView2(WinForms.WebView2 view)
        {
            this.view = view;
        }

        public void NavigateToString(string htmlContent)
        {
            view.Display(null, htmlContent);
        }
    }
}
