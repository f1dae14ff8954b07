// Stand-in for Microsoft.Web.WebView2.WinForms: reads a page into words, images and line breaks and
// paints them in rows, in the body's colours (a browser engine is not rebuilt).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.WinForms
{
    internal class HtmlLayout
    {
        private const int Margin = 5;
        private static readonly string[] LineTags = { "br", "p", "div", "tr", "table", "li", "h1", "h2", "h3", "h4", "h5", "h6" };
        private readonly List<Item> items = new List<Item>();

        public Color? BackColor { get; private set; }

        public Color? ForeColor { get; private set; }

        public IEnumerable<string> ImageSources => items.Where(i => i.Source != null).Select(i => i.Source);

        public static HtmlLayout Parse(string html)
        {
            var layout = new HtmlLayout();
            var bodyStyle = Regex.Match(html, @"body\s*\{([^}]*)\}", RegexOptions.IgnoreCase).Groups[1].Value;
            layout.BackColor = StyleColor(bodyStyle, "background-color");
            layout.ForeColor = StyleColor(bodyStyle, "color");
            // Scripts are removed and never run, unlike WebView2, which runs a page's JavaScript,
            // so a page that builds its content in script shows here only what its markup holds.
            html = Regex.Replace(html, @"<(head|style|script|title)\b.*?</\1\s*>|<!--.*?-->", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in Regex.Matches(html, @"<(/?)(\w+)([^>]*)>|([^<]+)"))
            {
                var tag = m.Groups[2].Value.ToLowerInvariant();
                if (m.Groups[4].Success)
                {
                    foreach (var word in WebUtility.HtmlDecode(m.Groups[4].Value).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    {
                        layout.items.Add(new Item { Text = word });
                    }
                }
                else if (tag == "img")
                {
                    int.TryParse(Attribute(m.Groups[3].Value, "width"), out var width);
                    layout.items.Add(new Item { Source = Attribute(m.Groups[3].Value, "src"), Text = Attribute(m.Groups[3].Value, "alt") ?? string.Empty, Width = width });
                }
                else if (LineTags.Contains(tag) && layout.items.Count > 0 && !layout.items.Last().Break)
                {
                    layout.items.Add(new Item { Break = true });
                }
            }
            return layout;
        }

        /// <summary>Words and images flow left to right and wrap at the right edge; an image not (yet) loaded shows its alt text.</summary>
        public void Paint(Graphics g, Rectangle bounds, Font font, Color color, Func<string, Image> image)
        {
            int left = bounds.Left + Margin, x = left, y = bounds.Top + Margin, lineHeight = 0, gap = font.Height / 3;
            foreach (var item in items)
            {
                if (item.Break)
                {
                    x = left;
                    y += Math.Max(lineHeight, font.Height);
                    lineHeight = 0;
                    continue;
                }
                var picture = item.Source != null ? image(item.Source) : null;
                var size = picture == null ? TextRenderer.MeasureText(g, item.Text, font, Size.Empty, TextFormatFlags.NoPadding)
                    : item.Width > 0 ? new Size(item.Width, picture.Height * item.Width / picture.Width) : picture.Size;
                if (x > left && x + size.Width > bounds.Right - Margin)
                {
                    x = left;
                    y += lineHeight;
                    lineHeight = 0;
                }
                if (picture == null)
                {
                    TextRenderer.DrawText(g, item.Text, font, new Point(x, y), color, TextFormatFlags.NoPadding);
                }
                else
                {
                    g.DrawImage(picture, x, y, size.Width, size.Height);
                }
                x += size.Width + gap;
                lineHeight = Math.Max(lineHeight, size.Height);
            }
        }

        private static string Attribute(string attributes, string name)
        {
            var m = Regex.Match(attributes, $@"\b{name}\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
        }

        /// <summary>A colour the page's body style names; null when it names none this can read.</summary>
        private static Color? StyleColor(string style, string property)
        {
            var m = Regex.Match(style, $@"(?<![\w-]){property}\s*:\s*([^;]+)", RegexOptions.IgnoreCase);
            try
            {
                return m.Success ? ColorTranslator.FromHtml(m.Groups[1].Value.Trim()) : (Color?)null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private class Item
        {
            public string Text;
            public string Source;
            public int Width;
            public bool Break;
        }
    }
}
