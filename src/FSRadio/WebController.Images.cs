/*
 * Serves the web UI's generated assets: a stylesheet with theme colors filled in, a JavaScript
 * file of marker icon tables, and PNG images for buttons, volume scales, weather icons and
 * downloaded artwork. Each handler reads its query string values and falls back to
 * AppSettings.ButtonColor when no usable color is given. It then renders through Tools or
 * ImageHelper and writes the result as the response body. The current user's admin flag adds both
 * extra CSS and two extra aircraft icon tables. Handlers share no state beyond app settings and
 * the current user, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.FlightSimulator.SimConnect;
using Newtonsoft.Json;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Constants = Unosquare.Labs.EmbedIO.Constants;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using MarkdownDeep;

namespace FSRadio
{
    internal partial class WebController : WebApiController
    {
        [WebApiHandler(Constants.HttpVerbs.Get, "/styles.css")]
        public Task<bool> GetStyles()
        {
            string css = Tools.GetEmbededWebResource("styles.css");
            // The {Admin} placeholder gets the SetStyleAdmin output for admins and is removed for
            // everyone else, so the template never reaches the browser with the raw token.
            css = css.Replace("{Admin}", FSRadioMain.Instance.User.IsAdmin ? SetStyleAdmin() : string.Empty);
            // The placeholder is matched together with its surrounding quotes, so the emitted
            // color value replaces the whole quoted string and appears unquoted.
            css = css.Replace("\"{Theme}\"", AppSettings.ButtonColor.ToHtml());
            // XOR with 0xffffff inverts only the red, green and blue bytes and leaves alpha alone;
            // for example 0xFF3366CC becomes 0xFFCC9933.
            css = css.Replace("\"{ReverseTheme}\"", Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff).ToHtml());
            return this.StringResponseAsync(css, "text/css");
        }

        [WebApiHandler(Constants.HttpVerbs.Get, "/aircraft-icons.js")]
        public Task<bool> GetAircraftIcons()
        {
            StringBuilder sb = new StringBuilder();

            // The Self, FSRadioAircraft and AiAircraft tables are always emitted; the two tables
            // below exist in the script only for admins, so client code must not assume they are
            // defined.
            sb.Append(GetAircraftIcons(AircraftType.Self));
            sb.Append(GetAircraftIcons(AircraftType.FSRadioAircraft));
            sb.Append(GetAircraftIcons(AircraftType.AiAircraft));

            if (FSRadioMain.Instance.User.IsAdmin)
            {
                sb.Append(GetAircraftIcons(AircraftType.FlightShareAircraft));
                sb.Append(GetAircraftIcons(AircraftType.VatSimAircraft));
            }

            // Common icons use AircraftType.None, so they get no aircraft-category styling from
            // GetMarker.
            sb.AppendLine("var commonIcons = [];");
            sb.AppendLine($"commonIcons['search'] = '{GetMarker("search", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['pin'] = '{GetMarker("pin", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['weather'] = '{GetMarker("weather", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['target'] = '{GetMarker("target", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['close'] = '{GetMarker("close", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['plus'] = '{GetMarker("plus", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['minus'] = '{GetMarker("minus", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['reset'] = '{GetMarker("reset", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['expand'] = '{GetMarker("expand", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['collapse'] = '{GetMarker("collapse", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['radiobutton'] = '{GetMarker("radiobutton", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['radiobutton_checked'] = '{GetMarker("radiobutton_checked", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['checkbox'] = '{GetMarker("checkbox", AircraftType.None)}';");
            sb.AppendLine($"commonIcons['checkbox_checked'] = '{GetMarker("checkbox_checked", AircraftType.None)}';");

            return this.StringResponseAsync(sb.ToString(), "text/javascript");
        }

        private string GetAircraftIcons(AircraftType aircraftType)
        {
            // The default name is the lowercased enum name, e.g. Self gives "self" and the table
            // selfIcons; the switch replaces it for the types whose client-side names differ.
            string variableName = aircraftType.ToString().ToLower();
            switch (aircraftType)
            {
                case AircraftType.AiAircraft:
                    variableName = "aitraffic";
                    break;
                case AircraftType.FlightShareAircraft:
                    variableName = "flightshare";
                    break;
                case AircraftType.FSRadioAircraft:
                    variableName = "activeflight";
                    break;
                case AircraftType.VatSimAircraft:
                    variableName = "vatsim";
                    break;
            }

            StringBuilder sb = new StringBuilder();
            // Each table is a JavaScript array used as a keyed map. Markers are embedded inside
            // single quotes, so GetMarker output must not contain an unescaped single quote or the
            // script breaks.
            sb.AppendLine($"var {variableName}Icons = [];");
            sb.AppendLine($"{variableName}Icons['heavy'] = '{GetMarker("heavy", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['jet'] = '{GetMarker("jet", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['small'] = '{GetMarker("small", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['balloon'] = '{GetMarker("balloon", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['boat'] = '{GetMarker("boat", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['car'] = '{GetMarker("car", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['helo'] = '{GetMarker("helo", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['rocket'] = '{GetMarker("rocket", aircraftType)}';");
            sb.AppendLine($"{variableName}Icons['glider'] = '{GetMarker("glider", aircraftType)}';");
            return sb.ToString();
        }

        [WebApiHandler(Constants.HttpVerbs.Post, "/getVolumeScale.html")]
        public Task<bool> GetVolumeScale()
        {
            Color? color = null;
            // An empty value or the literal text "undefined" is treated as no color, and the
            // button color from settings is used instead.
            if (!string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined")
            {
                color = ColorTranslator.FromHtml(Request.QueryString["color"]);
            }

            List<string> images = new List<string>();

            // Builds 26 images at levels index * 4, i.e. 0, 4, 8 … 100, so the client can pick the
            // nearest step for any percentage.
            for (int index = 0; index <= 25; index++)
            {
                Image image = Tools.GetButton("volumescale", index * 4, true, color ?? AppSettings.ButtonColor);
                Base64Image base64 = new Base64Image
                {
                    FileContents = ImageHelper.ImageToByteArray(image),
                    ContentType = "image/png"
                };

                images.Add(base64.ToString());
            }

            // The result is a JSON array of strings in level order; element n shows level n * 4.
            string json = JsonConvert.SerializeObject(images);
            return this.StringResponseAsync(json, "application/json");
        }

        [WebApiHandler(Constants.HttpVerbs.Get, "/getButton.html")]
        public Task<bool> GetButton()
        {
            // The name is not null-checked, and name.Equals below needs it, so a request without a
            // name fails.
            string name = Request.QueryString["name"];
            bool? on = null;
            bool? down = null;
            int? index = null;
            Color? color = null;

            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // for other text.
            if (Request.QueryString["on"] != null)
            {
                on = Convert.ToBoolean(Request.QueryString["on"]);
            }

            if (Request.QueryString["down"] != null)
            {
                down = Convert.ToBoolean(Request.QueryString["down"]);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined")
            {
                color = ColorTranslator.FromHtml(Request.QueryString["color"]);
            }

            if (Request.QueryString["index"] != null)
            {
                index = Convert.ToInt32(Request.QueryString["index"]);
            }

            // Branches are checked in order: close, then on with down, then on with or without
            // index, and finally a plain SVG render at 512 pixels. A down or index value sent
            // without on is ignored, and the request falls through to the SVG render.
            Image image;

            if (name.Equals("close"))
            {
                image = Tools.GetButton(name, color ?? AppSettings.ButtonColor);
            }
            else if (on.HasValue && down.HasValue)
            {
                image = Tools.GetButton(name, on.Value, down.Value, color ?? AppSettings.ButtonColor);
            }
            else if (on.HasValue)
            {
                if (index.HasValue)
                {
                    image = Tools.GetButton(name, index.Value, on.Value, color ?? AppSettings.ButtonColor);
                }
                else
                {
                    image = Tools.GetButton(name, on.Value, color ?? AppSettings.ButtonColor);
                }
            }
            else
            {
                image = ImageHelper.SvgToPng(name, color ?? AppSettings.ButtonColor, Color.Transparent, 512, false);
            }

            // Every source image is re-encoded as PNG, whatever branch produced it.
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return this.BinaryResponseAsync(stream, true);
            }
        }

        [WebApiHandler(Constants.HttpVerbs.Get, "/getIcon.html")]
        public Task<bool> GetIcon()
        {
            // The weather icon keeps its own colors unless a usable color is supplied, in which
            // case ImageHelper.ChangeToColor recolors it.
            Image image = Tools.GetWeatherIcon(Request.QueryString["name"]);
            if (!string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined")
            {
                Color color = ColorTranslator.FromHtml(Request.QueryString["color"]);
                image = ImageHelper.ChangeToColor(image, color);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return this.BinaryResponseAsync(stream, true);
            }
        }

        [WebApiHandler(Constants.HttpVerbs.Get, "/getImage.html")]
        public Task<bool> GetImage()
        {
            string url = Request.QueryString["url"];
            // A missing type gives Convert.ToInt32(null), which is 0. The cast does not check that
            // the number is a defined ArtworkType value.
            ArtworkType type = (ArtworkType)Convert.ToInt32(Request.QueryString["type"]);
            string uuid = Request.QueryString["uuid"];

            // When the download yields null, a placeholder is drawn from SVG: "radio" for
            // StationLogo and "spotify" for every other artwork type, both in the configured
            // button color.
            Image image = Tools.DownloadImageFromUrl(url, uuid, type) ?? ((type == ArtworkType.StationLogo) ? ImageHelper.SvgToPng("radio", AppSettings.ButtonColor, Color.Transparent, 512, false) : ImageHelper.SvgToPng("spotify", AppSettings.ButtonColor, Color.Transparent, 512, false));

            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return this.BinaryResponseAsync(stream, true);
            }
        }
    }
}
