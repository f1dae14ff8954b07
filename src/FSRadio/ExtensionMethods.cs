using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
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
                // Each match is one name=value pair ending in a semicolon, with no commas,
                // semicolons or spaces inside either part.
                Match match = Regex.Match(cookieString, @"([^,; ]+?)=([^,; ]+?);");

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
            button.Image = global::FSRadio.Resources.ResourceManager.GetObject(image) as Image;
            button.ImageInactive = global::FSRadio.Resources.ResourceManager.GetObject(image + "_inactive") as Image;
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
    }
}
