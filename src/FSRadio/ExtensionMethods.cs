using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Net;
using System.Text.RegularExpressions;

namespace FSRadio
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// One process-wide cookie store, shared by every request that binds it and every response
        /// that collects into it.
        /// </summary>
        public static NameValueCollection _cookies = new NameValueCollection();

        /// <summary>
        /// Replaces the request's cookie container and sends every stored cookie, each scoped to
        /// this request's own host.
        /// </summary>
        public static void Bind(this NameValueCollection cookies, HttpWebRequest request)
        {
            request.CookieContainer = new CookieContainer();

            foreach (string cookie in cookies.AllKeys)
            {
                Cookie aCookie = new Cookie(cookie, cookies[cookie]);
                aCookie.Domain = request.RequestUri.Host;
                request.CookieContainer.Add(aCookie);
            }
        }

        /// <summary>
        /// Merges Set-Cookie pairs into the store. A later value for an existing name overwrites
        /// the earlier one. A null response or a missing header leaves the store unchanged.
        /// </summary>
        public static void Collect(this NameValueCollection cookies, HttpWebResponse response)
        {
            if (response == null)
                return;

            String cookieString = response.Headers["Set-Cookie"];

            if (cookieString != null)
            {
                // Each match is the leading name=value pair of one cookie, at the start or after
                // a comma, with no commas, semicolons or spaces inside either part.
                Match match = Regex.Match(cookieString, @"(?:^|,)\s*([^,; =]+)=([^,; ]*)");

                while (match.Success)
                {
                    if (match.Groups.Count < 3)
                        break;

                    var name = match.Groups[1].ToString().Trim();
                    var value = match.Groups[2].ToString().Trim();

                    if (cookies[name] == null)
                        cookies.Add(name, value);
                    else
                        cookies[name] = value;

                    match = match.NextMatch();
                }
            }
        }

        private static List<PropertyInfo> objectProperties = new List<PropertyInfo>();

        /// <summary>
        /// Loads the active image from the resource name and the inactive image from the same name
        /// plus "_inactive". A missing resource leaves that image null. Rotation changes only when
        /// a value is given.
        /// </summary>
        public static void Init(this ToggleButton button, string image, double? rotation = null, bool check = false)
        {
            button.Image = global::FSRadio.Properties.Resources.ResourceManager.GetObject(image) as Image;
            button.ImageInactive = global::FSRadio.Properties.Resources.ResourceManager.GetObject(image + "_inactive") as Image;
            if (rotation.HasValue)
            {
                button.Rotation = rotation.Value;
            }
            button.Checked = check;
        }

        /// <summary>
        /// Index of the first selected item, or -1 when nothing is selected.
        /// </summary>
        public static int SelectedIndex(this ListView lstView)
        {
            for (int i = 0; i < lstView.Items.Count; i++)
            {
                if (lstView.Items[i].Selected)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Unlike SelectedIndex, this falls back to the first item when nothing is selected. It
        /// returns null only for an empty list.
        /// </summary>
        public static ListViewItem SelectedItem(this ListView lstView)
        {
            for (int i = 0; i < lstView.Items.Count; i++)
            {
                if (lstView.Items[i].Selected)
                    return lstView.Items[i];
            }

            if (lstView.Items.Count > 0)
            {
                return lstView.Items[0];
            }

            return null;
        }

        /// <summary>
        /// "#RRGGBB", which ColorTranslator.FromHtml reads back; alpha is dropped.
        /// </summary>
        public static string ToHtml(this Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// The time in UTC as "yyyy-MM-dd HH:mm Z". A time of unspecified kind counts as local.
        /// </summary>
        public static string ToZulu(this DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " Z";
        }

        /// <summary>
        /// Each word capitalised and the rest lower case, by the rules of the language code (for
        /// example "en-US"), else of the current culture; an unknown code uses the invariant rules.
        /// </summary>
        public static string ToCamelCase(this string text, string languageCode = null)
        {
            CultureInfo culture;
            try
            {
                culture = languageCode == null ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(languageCode);
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }
            return culture.TextInfo.ToTitleCase(text.ToLower(culture));
        }

        /// <summary>
        /// Reads a simulator coordinate such as N47° 26' 56.00" into degrees; south and west are
        /// negative. Other text throws FormatException.
        /// </summary>
        public static double LatLongToDouble(this string text)
        {
            Match match = Regex.Match(text, @"([NSEW])\s*(\d+)\u00b0\s*(\d+)'\s*([\d.]+)");
            double degrees = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)
                + double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) / 60
                + double.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture) / 3600;
            return match.Groups[1].Value == "S" || match.Groups[1].Value == "W" ? -degrees : degrees;
        }

        /// <summary>
        /// Held while a text picture is made: libgdiplus (Mono) crashes when text is measured or
        /// drawn on two threads at once, as the web server's parallel requests do.
        /// </summary>
        private static readonly object textLock = new object();

        /// <summary>
        /// The text drawn in a sans-serif font of size points on backColor (transparent by
        /// default). With a width above 0 the picture is that wide and the text wraps in it;
        /// otherwise it is as wide as the text. Null for empty text.
        /// </summary>
        public static Bitmap ToBitmap(this string text, Color color, float size, bool bold, bool center, int width, Color backColor = default)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            lock (textLock)
            using (var font = new Font(FontFamily.GenericSansSerif, size, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point))
            using (var format = new StringFormat { Alignment = center ? StringAlignment.Center : StringAlignment.Near })
            {
                SizeF measured;
                using (var probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                {
                    measured = width > 0 ? g.MeasureString(text, font, width, format) : g.MeasureString(text, font);
                }

                var bitmap = new Bitmap(width > 0 ? width : Math.Max(1, (int)Math.Ceiling(measured.Width)), Math.Max(1, (int)Math.Ceiling(measured.Height)));
                using (Graphics g = Graphics.FromImage(bitmap))
                using (var brush = new SolidBrush(color))
                {
                    g.Clear(backColor);
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(text, font, brush, new RectangleF(0, 0, bitmap.Width, bitmap.Height), format);
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Sets the control's protected DoubleBuffered property.
        /// </summary>
        public static void DoubleBuffered(this Control control, bool enabled)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, enabled, null);
        }

        /// <summary>
        /// A byte count for people, in the largest unit that keeps it at 1 or more: "512 bytes",
        /// "1.5 KB", "10.25 MB".
        /// </summary>
        public static string GetBytesReadable(this long bytes)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return $"{value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.CurrentCulture)} {units[unit]}";
        }
    }
}
