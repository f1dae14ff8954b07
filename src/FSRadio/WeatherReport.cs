/*
 * Models a current-conditions weather response whose lowercase property names match the JSON keys
 * it is read from, and renders it two ways. Speech builds a lowercase spoken sentence, while
 * ToString builds an HTML table in which every text and icon is an image served by the local
 * server. Both outputs choose unit labels from AppSettings.AltitudeScale, "Feet" meaning imperial,
 * while wind, temperature and precipitation numbers are shown as stored. Visibility is converted
 * from metres to statute miles and pressure from hPa to inHg inline.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;

namespace FSRadio
{
    public class WeatherReport
    {
        /// <summary>
        /// Stamps the report with the UTC time it was made; ToString shows this in the Time row
        /// with a Z suffix.
        /// </summary>
        public WeatherReport()
        {
            createTime = DateTime.UtcNow;
        }

        public Coord coord { get; set; }
        /// <summary>
        /// Only the first entry of this list is read, by both Speech and ToString.
        /// </summary>
        public List<Weather> weather { get; set; }
        public string @base { get; set; }
        public Main main { get; set; }
        /// <summary>
        /// Read as metres: both outputs divide by 1000 for kilometres and then by 1.609344 for
        /// statute miles.
        /// </summary>
        public int visibility { get; set; }
        public Wind wind { get; set; }
        public Rain rain { get; set; }
        public Snow snow { get; set; }
        public Clouds clouds { get; set; }
        public int dt { get; set; }
        public Sys sys { get; set; }
        public int timezone { get; set; }
        public int id { get; set; }
        public string name { get; set; }
        public int cod { get; set; }

        public DateTime createTime { get; set; }

        public class Coord
        {
            public double lon { get; set; }
            public double lat { get; set; }
        }

        /// <summary>
        /// Shares its name with FSRadio.Weather, so every unqualified Weather inside WeatherReport
        /// means this nested class.
        /// </summary>
        public class Weather
        {
            public int id { get; set; }
            public string main { get; set; }
            public string description { get; set; }
            public string icon { get; set; }
        }

        public class Main
        {
            public double temp { get; set; }
            public double feels_like { get; set; }
            public double temp_min { get; set; }
            public double temp_max { get; set; }
            /// <summary>
            /// Read as hPa; dividing by 33.86389 gives inHg, e.g. 1013 becomes about 29.91.
            /// </summary>
            public int pressure { get; set; }
            public int humidity { get; set; }
            public int sea_level { get; set; }
            public int grnd_level { get; set; }
        }

        public class Wind
        {
            public double speed { get; set; }
            public int deg { get; set; }
            public double gust { get; set; }
        }

        public class Rain
        {
            /// <summary>
            /// JsonProperty maps the JSON keys "1h" and "3h", which start with a digit and so
            /// cannot be C# identifiers, onto _1h and _3h.
            /// </summary>
            [JsonProperty("1h")]
            public double _1h { get; set; }

            [JsonProperty("3h")]
            public double _3h { get; set; }
        }

        public class Snow
        {
            /// <summary>
            /// Same key mapping as Rain.
            /// </summary>
            [JsonProperty("1h")]
            public double _1h { get; set; }

            [JsonProperty("3h")]
            public double _3h { get; set; }
        }

        public class Clouds
        {
            public int all { get; set; }
        }

        public class Sys
        {
            public int type { get; set; }
            public int id { get; set; }
            public string country { get; set; }
            public int sunrise { get; set; }
            public int sunset { get; set; }
        }

        /// <summary>
        /// Builds the spoken report in a fixed order: winds, visibility, temperature and altimeter,
        /// then description and clouds, each part added only when its source is present.
        /// </summary>
        public string Speech
        {
            get
            {
                var speech = string.Empty;
                Weather weather = null;
                if (this.weather != null && this.weather.Count > 0)
                {
                    weather = this.weather[0];
                }
                if (wind != null)
                {
                    // The unit words follow the altitude scale, and the gust clause appears only
                    // when gust is above zero, e.g. speed 10 and gust 18 under Feet give "at 10
                    // miles per hour gusting to 18 miles per hour".
                    speech += $"Winds, {Tools.ToSpeech(wind.deg, 0)} at {wind.speed:N0} {(AppSettings.AltitudeScale == "Feet" ? "miles per hour" : "meters per second")}{(wind.gust > 0 ? $" gusting to {wind.gust:N0} {(AppSettings.AltitudeScale == "Feet" ? "miles per hour" : "meters per second")}" : string.Empty)}. ";
                }
                // Visibility is always spoken, even when zero; visibility / 1000 is integer
                // division, so 10000 gives 10 km and then about 6.21 miles before ToSpeech rounds
                // it with 0 decimals.
                speech += $"Visibility {Tools.ToSpeech(visibility / 1000 / 1.609344, 0)} miles. ";
                if (main != null)
                {
                    speech += $"Temperature {Tools.ToSpeech(main.temp, 0)} degrees {(AppSettings.AltitudeScale == "Feet" ? "Fahrenheit" : "Celsius")}. ";
                    // Uses the same hPa to inHg conversion as the table, rounded to 2 decimals by
                    // ToSpeech.
                    speech += $"Altimeter {Tools.ToSpeech(main.pressure / 33.86389, 2)}. ";
                }
                if (weather != null)
                {
                    // The description follows the previous ". " directly, with no separator of its
                    // own.
                    speech += weather.description;
                }
                if (clouds != null)
                {
                    // If the description already names clouds, only a comma is added so "broken
                    // clouds" with all 75 ends "broken clouds, 75% cloudiness"; otherwise the word
                    // is added, as in "clear sky, clouds 0% cloudiness".
                    if ((weather != null && !weather.description.Contains("clouds")) || weather == null)
                    {
                        if (!string.IsNullOrEmpty(speech)) { speech += ", "; }
                        speech += "clouds";
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(speech)) { speech += ","; }
                    }
                    if (!string.IsNullOrEmpty(speech)) { speech += " "; }
                    speech += $"{clouds.all}% Cloudiness";
                }
                // Trim drops the trailing space left when clouds is null, and ToLower lowercases
                // the whole sentence, including "Winds" and "Cloudiness".
                return speech.Trim().ToLower();
            }
        }

        /// <summary>
        /// Folds any angle into the range 0 to below 360 by steps of 360, e.g. -90 becomes 270 and
        /// 450 becomes 90.
        /// </summary>
        private double ValidRotation(double value)
        {
            while (value >= 360)
                value -= 360;
            while (value < 0)
                value += 360;
            return value;
        }

        /// <summary>
        /// Full-page mode with width 0, so no width parameter is put in any image query.
        /// </summary>
        public override string ToString()
        {
            return ToString(true, 0);
        }

        /// <summary>
        /// Builds a title row with the station name across both columns, a middle row with icon and
        /// temperature on the left and a label/value table on the right, optional Rain and Snow
        /// rows, and a closing summary row. Clouds, Altimeter, Humidity and Winds rows are left out
        /// when their parts are null, while Time and Visibility always appear. fullHtml only picks
        /// value-cell widths here; WeatherResult.ToString adds the page or div wrapper.
        /// </summary>
        public string ToString(bool fullHtml, int width)
        {
            var _return = string.Empty;
            Weather weather = null;
            if (this.weather != null && this.weather.Count > 0)
            {
                weather = this.weather[0];
            }
            // The button colour is turned into an HTML colour string and URL-encoded once, then
            // reused by most image queries below.
            var color = HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor));
            // All text is drawn as images by the local server on FSRadioMain.ServerPort. Each value
            // therefore goes into a getText.html query and must be URL-encoded.
            _return = $"<table style=\"max-width: 100%;\">" +
                        $"<tr>" +
                        $"<td colspan=\"2\" align=\"center\" style=\"text-align: center;\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode(name)}&color={color}&size=18pt&bold=true&center=true{(width > 0 ? "&width=" + width.ToString() : string.Empty)}\" /></td>" +
                        $"</tr>";
            _return += $"<tr>";
            _return += $"<td align=\"center\" style=\"width: 150px; font-size: 18pt;\">";
            // The icon is shown only when the first weather entry has a non-empty icon name, which
            // gets ".png" appended.
            if (weather != null && !string.IsNullOrEmpty(weather.icon))
            {
                _return += $"<img width=\"100\" src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getIcon.html?name={weather.icon}.png\" /><br />";
            }
            if (main != null)
            {
                // The &deg; entity is URL-encoded along with the rest of the text, and the unit
                // letter follows the altitude scale while main.temp is shown as stored.
                _return += $"<img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{main.temp:N0}&deg;{(AppSettings.AltitudeScale == "Feet" ? "F" : "C")}")}&color={HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor))}&size=18pt\" />";
            }
            _return += $"</td>";
            _return += $"<td style=\"padding-left: 20px; width: calc(100% - 180px);\">";
            _return += $"<table>";
            // Value cells carry a width only when width > 0: 294 in full-page mode, otherwise
            // width minus 294, e.g. width 600 gives 306. Label cells never get one, and every
            // later value cell in this table follows the same rule.
            _return = _return + $"<tr>" +
                    $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Time:")}&color={color}&size=12pt&bold=true\" /></td>" +
                    $"<td valign=\"top\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{createTime.ToString("yyyy-MM-dd HH:mm")} Z")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                    $"</tr>";
            if (clouds != null)
            {
                _return = _return + $"<tr>" +
                        $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Clouds:")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td valign=\"top\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{clouds.all}%")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                        $"</tr>";
            }
            if (main != null)
            {
                // Shows both forms of the pressure, inHg to 2 decimals and the raw hPa value; the
                // humidity row below shares this null check on main.
                _return = _return + $"<tr>" +
                        $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Altimeter:")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td valign=\"top\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{main.pressure / 33.86389:N2} inHg ({main.pressure} hPa)")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                        $"</tr>";
                _return = _return + $"<tr>" +
                        $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Relative Humidity:")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td valign=\"top\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{main.humidity}%")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                        $"</tr>";
            }
            // The kilometre figure also uses integer division, so 10000 shows as "6sm (10km)".
            _return = _return + $"<tr>" +
                        $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Visibility:")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td valign=\"top\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{visibility / 1000 / 1.609344:N0}sm ({visibility / 1000:N0}km)")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                        $"</tr>";
            if (wind != null)
            {
                // The arrow is rotated by the wind direction minus 180, normalised by
                // ValidRotation, e.g. 90 becomes 270; the text joins Tools.GetHeadingText with the
                // raw degrees, speed and optional gust.
                _return = _return + $"<tr>" +
                            $"<td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Winds:")}&color={color}&size=12pt&bold=true\" /></td>" +
                            $"<td valign=\"top\">" +
                                $"<table>" +
                                    $"<tr>" +
                                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getIcon.html?name=arrow.png&color={color}\" style=\"transform: rotate({ValidRotation(wind.deg - 180)}deg);\" /></td>" +
                                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{Tools.GetHeadingText(wind.deg)}-{wind.deg} at {wind.speed:N0}{(AppSettings.AltitudeScale == "Feet" ? "mph" : "m/s")}{(wind.gust > 0 ? $" gusting to {wind.gust:N0}{(AppSettings.AltitudeScale == "Feet" ? "mph" : "m/s")}" : string.Empty)}")}&color={color}&size=12pt{(width > 0 ? $"&width={(fullHtml ? 294 : width - 294)}" : string.Empty)}\" /></td>" +
                                    $"</tr>" +
                                $"</table>" +
                            $"</td>" +
                        $"</tr>";
            }
            // Closes the label/value table, its cell and the middle row that held the icon and
            // temperature.
            _return += $"</table>";
            _return += $"</td>";
            _return += $"</tr>";
            // The Rain header appears whenever rain is present, even if both amounts are zero,
            // which leaves its amounts table empty; each amount row is added only when above zero,
            // and these value cells never get a width.
            if (rain != null)
            {
                _return += $"<tr>" +
                    $"<td colspan=\"2\" style=\"padding-left: 20px\"><table><tr><td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Rain:")}&color={color}&size=12pt&bold=true\" /></td><td><table>";
                if (rain._1h > 0)
                {
                    _return = _return + $"<tr>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("1H")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{rain._1h:N1}{(AppSettings.AltitudeScale == "Feet" ? "in" : "cm")}")}&color={color}&size=12pt\" /></td>" +
                        $"</tr>";
                }
                if (rain._3h > 0)
                {
                    _return = _return + $"<tr>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("3H")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{rain._3h:N1}{(AppSettings.AltitudeScale == "Feet" ? "in" : "cm")}")}&color={color}&size=12pt\" /></td>" +
                        $"</tr>";
                }
                // Closes, innermost first, the amounts table, its cell, the row, the section
                // table, the spanning cell and the outer row opened with the Rain label, so both
                // strings must change together.
                _return += $"</table></td></tr></table></td></tr>";
            }
            // Same layout and rules as the Rain section.
            if (snow != null)
            {
                _return += $"<tr>" +
                    $"<td colspan=\"2\" style=\"padding-left: 20px\"><table><tr><td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("Snow:")}&color={color}&size=12pt&bold=true\" /></td><td><table>";
                if (snow._1h > 0)
                {
                    _return = _return + $"<tr>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("1H")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{snow._1h:N1}{(AppSettings.AltitudeScale == "Feet" ? "in" : "cm")}")}&color={color}&size=12pt\" /></td>" +
                        $"</tr>";
                }
                if (snow._3h > 0)
                {
                    _return = _return + $"<tr>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode("3H")}&color={color}&size=12pt&bold=true\" /></td>" +
                        $"<td><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode($"{snow._3h:N1}{(AppSettings.AltitudeScale == "Feet" ? "in" : "cm")}")}&color={color}&size=12pt\" /></td>" +
                        $"</tr>";
                }
                _return += $"</table></td></tr></table></td></tr>";
            }

            // Abbreviated one-line summary for the bottom row. It keeps its case, uses the &deg;
            // entity, and uses the same cloud wording rule as Speech.
            var speech = string.Empty;
            if (wind != null)
            {
                speech += $"Winds {Tools.GetHeadingText(wind.deg)}-{wind.deg} at {wind.speed:N0}{(AppSettings.AltitudeScale == "Feet" ? "mph" : "m/s")}{(wind.gust > 0 ? $" gusting to {wind.gust:N0}{(AppSettings.AltitudeScale == "Feet" ? "mph" : "m/s")}" : string.Empty)}";
            }
            // With wind null, speech is still empty here, so "Vis" starts the summary with no
            // leading comma.
            if (!string.IsNullOrEmpty(speech)) { speech += ", "; }
            speech += $"Vis {visibility / 1000 / 1.609344:N0}sm";
            // From here on speech is never empty, because the Vis part is always added, so each
            // later check always adds its separator.
            if (main != null)
            {
                if (!string.IsNullOrEmpty(speech)) { speech += ", "; }
                speech += $"Temp {main.temp:N0}&deg;{(AppSettings.AltitudeScale == "Feet" ? "F" : "C")}";
                speech += ", ";
                speech += $"Alt {main.pressure / 33.86389:N2} inHg";
            }
            if (weather != null)
            {
                if (!string.IsNullOrEmpty(speech)) { speech += ", "; }
                speech += weather.description;
            }
            if (clouds != null)
            {
                // For example, description "overcast clouds" with all 90 ends the summary
                // "overcast clouds, 90% Cloudiness".
                if ((weather != null && !weather.description.Contains("clouds")) || weather == null)
                {
                    if (!string.IsNullOrEmpty(speech)) { speech += ", "; }
                    speech += "clouds";
                }
                else
                {
                    if (!string.IsNullOrEmpty(speech)) { speech += ","; }
                }
                if (!string.IsNullOrEmpty(speech)) { speech += " "; }
                speech += $"{clouds.all}% Cloudiness";
            }
            // The summary spans both columns and gets the full width, not width minus 294, when
            // width > 0.
            _return += $"<tr>" +
                        $"<td colspan=\"2\" style=\"width: 100%;\"><img src=\"http://127.0.0.1:{FSRadioMain.ServerPort}/getText.html?text={HttpUtility.UrlEncode(speech)}&color={HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor))}&size=12pt{(width > 0 ? "&width=" + width.ToString() : string.Empty)}\" /></td>" +
                        $"</tr>";
            // Closes the outer table opened with the title row.
            _return += $"</table>";
            return _return;
        }
    }
}
