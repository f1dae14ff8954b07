// Stand-in for Microsoft.Web.WebView2.WinForms: the designer's creation settings of a WebView2 control.
namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties
    {
    }
}
