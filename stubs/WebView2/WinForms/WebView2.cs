// Stand-in for Microsoft.Web.WebView2.WinForms: a plain control that keeps the page or address it is
// given and paints the page's text and images (no browser engine here).
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        private readonly ConcurrentDictionary<string, Image> images = new ConcurrentDictionary<string, Image>();
        private HtmlLayout page = HtmlLayout.Parse(string.Empty);
        private Uri source;

        public WebView2()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        public bool AllowExternalDrop { get; set; }

        public CoreWebView2CreationProperties CreationProperties { get; set; }

        public Color DefaultBackgroundColor { get; set; } = Color.White;

        public double ZoomFactor { get; set; } = 1;

        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>The address shown; the page itself cannot be loaded here, so its address is painted.</summary>
        public Uri Source
        {
            get => source;
            set => Display(value, WebUtility.HtmlEncode(value.ToString()));
        }

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2(this);
                CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs());
            }
            return Task.CompletedTask;
        }

        /// <summary>Like the real control, this needs EnsureCoreWebView2Async to have run.</summary>
        public void NavigateToString(string htmlContent)
        {
            CoreWebView2.NavigateToString(htmlContent);
        }

        /// <summary>Keeps the page, starts loading the images it names and repaints.</summary>
        internal void Display(Uri address, string html)
        {
            source = address ?? new Uri("about:blank");
            page = HtmlLayout.Parse(html);
            foreach (var src in page.ImageSources)
            {
                if (!images.ContainsKey(src) && (src.StartsWith("http://") || src.StartsWith("https://")))
                {
                    _ = LoadImage(src);
                }
            }
            Invalidate();
        }

        private async Task LoadImage(string src)
        {
            using (var client = new WebClient())
            {
                images[src] = Image.FromStream(new MemoryStream(await client.DownloadDataTaskAsync(src)));
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(page.BackColor ?? DefaultBackgroundColor);
            page.Paint(e.Graphics, ClientRectangle, Font, page.ForeColor ?? ForeColor, src => images.TryGetValue(src, out var image) ? image : null);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
