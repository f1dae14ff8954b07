/*
 * Metar holds one weather report as a tree of plain property classes that the caller fills, and
 * renders it as an HTML fragment through ToString. Each visible text, from the station name to the
 * raw report, becomes an img tag. Its src asks the local endpoint on FSRadioMain.ServerPort to
 * draw that text in AppSettings.ButtonColor, so the page shows pictures rather than HTML text. The
 * parameterless ToString passes fullHtml true and width 0. ValidRotation keeps the wind arrow
 * angle within one full turn before it goes into a CSS rotate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;

namespace FSRadio
{
    /// <summary>
    /// CheckWXAPI Metar class
    /// </summary>
    public class Metar
    {
        /// <summary>
        /// One cloud layer of the clouds list. ToString never reads it; cloud text reaches the page
        /// only through translate.clouds.
        /// </summary>
        public class Cloud
        {
            public string repr { get; set; }
            public string type { get; set; }
            public int altitude { get; set; }
            public string modifier { get; set; }
        }

        /// <summary>
        /// A pair of strings; RemarksInfo.codes holds a list of them.
        /// </summary>
        public class Code
        {
            public string repr { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// Station details attached to the report. ToString renders nothing unless this is set, and
        /// from it uses only name, as the bold title. runways uses the nested Metar.Runway, not
        /// Station.Runway.
        /// </summary>
        public class Info
        {
            public string city { get; set; }
            public string country { get; set; }
            public int elevation_ft { get; set; }
            public int elevation_m { get; set; }
            public string gps { get; set; }
            public string iata { get; set; }
            public string icao { get; set; }
            public double latitude { get; set; }
            public string local { get; set; }
            public double longitude { get; set; }
            public string name { get; set; }
            public string note { get; set; }
            public bool reporting { get; set; }
            public List<Runway> runways { get; set; }
            public string state { get; set; }
            public string type { get; set; }
            public string website { get; set; }
            public string wiki { get; set; }
        }

        /// <summary>
        /// Report metadata; ToString does not read it.
        /// </summary>
        public class Meta
        {
            public DateTime timestamp { get; set; }
            public string stations_updated { get; set; }
        }

        /// <summary>
        /// Shared shape of pressure_tendency and sea_level_pressure in RemarksInfo; change is a
        /// double, unlike the string fields beside it.
        /// </summary>
        public class Pressure
        {
            public string repr { get; set; }
            public string tendency { get; set; }
            public double change { get; set; }
        }

        /// <summary>
        /// Values taken from the remarks section, each held as a Value, a Pressure or a list of
        /// Code. None of them appear in the HTML that ToString builds.
        /// </summary>
        public class RemarksInfo
        {
            public Value maximum_temperature_6 { get; set; }
            public Value minimum_temperature_6 { get; set; }
            public Pressure pressure_tendency { get; set; }
            public Value precip_36_hours { get; set; }
            public Value precip_24_hours { get; set; }
            public Value sunshine_minutes { get; set; }
            public List<Code> codes { get; set; }
            public Value dewpoint_decimal { get; set; }
            public Value maximum_temperature_24 { get; set; }
            public Value minimum_temperature_24 { get; set; }
            public Value precip_hourly { get; set; }
            public Pressure sea_level_pressure { get; set; }
            public Value snow_depth { get; set; }
            public Value temperature_decimal { get; set; }
        }

        /// <summary>
        /// Runway entry of Info.runways. Besides lengths, widths and idents, it carries surface,
        /// lights and two bearings that Station.Runway lacks.
        /// </summary>
        public class Runway
        {
            public int length_ft { get; set; }
            public int width_ft { get; set; }
            public string surface { get; set; }
            public bool lights { get; set; }
            public string ident1 { get; set; }
            public string ident2 { get; set; }
            public double bearing1 { get; set; }
            public double bearing2 { get; set; }
        }

        /// <summary>
        /// ToString reads only dt, formats it as yyyy-MM-dd HH:mm and appends " Z". A dt of 18:05
        /// on 3 May 2024 shows as "2024-05-03 18:05 Z".
        /// </summary>
        public class Time
        {
            public string repr { get; set; }
            public DateTime dt { get; set; }
        }

        /// <summary>
        /// Readable text for each field. Every non-empty string among temperature, clouds,
        /// visibility, altimeter, dewpoint and wind becomes a row of the table; the remarks
        /// dictionary is not rendered.
        /// </summary>
        public class Translate
        {
            public string altimeter { get; set; }
            public string clouds { get; set; }
            public string wx_codes { get; set; }
            public string visibility { get; set; }
            public string dewpoint { get; set; }
            public Dictionary<string, string> remarks { get; set; }
            public string temperature { get; set; }
            public string wind { get; set; }
        }

        /// <summary>
        /// Only temperature is read. It is the unit suffix used when no translated temperature text
        /// exists.
        /// </summary>
        public class Units
        {
            public string accumulation { get; set; }
            public string altimeter { get; set; }
            public string altitude { get; set; }
            public string temperature { get; set; }
            public string visibility { get; set; }
            public string wind_speed { get; set; }
        }

        /// <summary>
        /// Numeric reading plus its text forms. value is a double: temperature.value is shown with
        /// N0 rounding, and wind_direction.value drives the wind arrow.
        /// </summary>
        public class Value
        {
            public string repr { get; set; }
            public double value { get; set; }
            public string spoken { get; set; }
        }

        public Meta meta { get; set; }
        public Value altimeter { get; set; }
        public List<Cloud> clouds { get; set; }
        public string flight_rules { get; set; }
        public List<string> other { get; set; }
        public Value visibility { get; set; }
        public Value wind_direction { get; set; }
        public Value wind_gust { get; set; }
        public Value wind_speed { get; set; }
        public List<string> wx_codes { get; set; }
        /// <summary>
        /// Rendered unchanged except for URL encoding, in the last row of the table.
        /// </summary>
        public string raw { get; set; } // 'CYYZ 032000Z 07013G20KT 8SM VCSH OVC040 06/02 A2998 RMK SC Sc1AcCi2AcCi3 SLP157 FZRAB18 P0000 T00610017'
        public string sanitized { get; set; }
        public string station { get; set; }
        public Time time { get; set; }
        public string remarks { get; set; }
        public Value dewpoint { get; set; }
        /// <summary>
        /// Read as a fraction and multiplied by 100 before N0 rounding: 0.757 gives "76%". The
        /// humidity row is always added, even when translate is null, so a zero value shows as
        /// "0%".
        /// </summary>
        public double relative_humidity { get; set; }
        public RemarksInfo remarks_info { get; set; }
        public List<Value> runway_visibility { get; set; }
        public Value temperature { get; set; }
        public List<Value> wind_variable_direction { get; set; }
        public int density_altitude { get; set; }
        public int pressure_altitude { get; set; }
        public Units units { get; set; }
        public string summary { get; set; }
        public string speech { get; set; }
        public Translate translate { get; set; }
        public Info info { get; set; }
        /// <summary>
        /// Icon name without extension. ToString appends ".png" and puts the name into the URL
        /// without encoding; a null or empty name drops the icon image.
        /// </summary>
        public string icon { get; set; }

        /// <summary>
        /// Wraps any angle into the range 0 to under 360 by repeated steps of 360: -110 becomes 250
        /// and 725 becomes 5. The number of loop passes grows with the size of the input, and NaN
        /// passes through unchanged because both comparisons are false.
        /// </summary>
        private double ValidRotation(double value)
        {
            while (value >= 360)
                value = value - 360;
            while (value < 0)
                value = value + 360;
            return value;
        }

        /// <summary>
        /// Because width is 0, no image URL gets a width parameter and each text is drawn at its
        /// natural size.
        /// </summary>
        public override string ToString()
        {
            return ToString(true, 0);
        }

        /// <summary>
        /// Builds an HTML table in which every text is drawn as an image by the local endpoint on
        /// port FSRadioMain.ServerPort, in AppSettings.ButtonColor. Returns an empty string when
        /// info is null. When width is above 0, the label and value rows get width 294 if fullHtml
        /// is set and width minus 294 otherwise (800 gives 506). The title, summary and raw rows
        /// always get the full width.
        /// </summary>
        public string ToString(bool fullHtml, int width)
        {
            // Stays empty when info is null, even if every other field is set.
            string output = string.Empty;

            if (this.info != null)
            {
                // Each text is URL-encoded so that spaces, ampersands and other reserved
                // characters stay inside the text parameter.
                output = string.Format("<table style=\"max-width: 100%;\"><tr><td colspan=\"2\" align=\"center\" style=\"text-align: center;\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=18pt&bold=true&center=true{3}\" /></td></tr>",
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(this.info.name),
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            width > 0 ? string.Format("&width={0}", width) : string.Empty);
                // Opens the second row, which holds the icon and temperature column and the label
                // and value column.
                output += "<tr>";

                // Column 1: icon and temperature
                output += "<td align=\"center\" style=\"width: 150px; font-size: 18pt;\">";
                // The icon image is fixed at 100 pixels wide and is followed by a line break, so
                // the temperature sits below it.
                if (!string.IsNullOrEmpty(this.icon))
                    output += string.Format("<img width=\"100\" src=\"http://127.0.0.1:{0}/getIcon.html?name={1}.png\" /><br />", FSRadioMain.ServerPort, this.icon);

                // The translated temperature text is used when present. Otherwise both temperature
                // and units must be set: 6.1 with unit C gives 6&deg;C, and the ampersand of the
                // entity is encoded along with the rest of the text.
                if (this.translate != null && !string.IsNullOrEmpty(this.translate.temperature))
                    output += string.Format("<img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=18pt\" />", FSRadioMain.ServerPort, HttpUtility.UrlEncode(this.translate.temperature), HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)));
                else if (this.temperature != null && this.units != null)
                    output += string.Format("<img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=18pt\" />", FSRadioMain.ServerPort, HttpUtility.UrlEncode(string.Format("{0:N0}&deg;{1}", this.temperature.value, this.units.temperature)), HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)));

                // Closes the first column whether or not an icon or temperature was written, so
                // the row keeps two cells.
                output += "</td>";

                // Column 2 start: text list
                output += "<td style=\"padding-left: 20px; width: calc(100% - 180px);\">";
                // Nested table: each row pairs a bold right-aligned label with its value.
                output += "<table>";

                // Column 2, row 1: time
                output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>", 
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(string.Format("{0} Z", this.time.dt.ToString("yyyy-MM-dd HH:mm"))),
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                            HttpUtility.UrlEncode("Time:"));

                // The four translated rows always appear in this order, clouds, visibility,
                // altimeter and dew point, and each one is skipped when its text is null or empty.
                if (this.translate != null)
                {
                    // In this format string {4} is the label and {1} the value, so the label
                    // argument comes last. The same placeholder layout repeats in the visibility,
                    // altimeter, dew point, time and humidity rows.
                    if (! string.IsNullOrEmpty(this.translate.clouds))
                        output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                                FSRadioMain.ServerPort,
                                                HttpUtility.UrlEncode(this.translate.clouds),
                                                HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                                width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                                HttpUtility.UrlEncode("Clouds:"));

                    // fullHtml is read only to pick this value width; it changes nothing else in
                    // the markup.
                    if (! string.IsNullOrEmpty(this.translate.visibility))
                        output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                                FSRadioMain.ServerPort,
                                                HttpUtility.UrlEncode(this.translate.visibility),
                                                HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                                width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                                HttpUtility.UrlEncode("Visibility:"));

                    if (! string.IsNullOrEmpty(this.translate.altimeter))
                        output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                                FSRadioMain.ServerPort,
                                                HttpUtility.UrlEncode(this.translate.altimeter),
                                                HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                                width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                                HttpUtility.UrlEncode("Altimeter:"));

                    if (!string.IsNullOrEmpty(this.translate.dewpoint))
                        output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                                FSRadioMain.ServerPort,
                                                HttpUtility.UrlEncode(this.translate.dewpoint),
                                                HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                                width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                                HttpUtility.UrlEncode("Dew Point:"));
                }

                // Column 2: humidity
                output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={4}&color={2}&size=12pt&bold=true\" /></td><td valign=\"top\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(string.Format("{0:N0}%", (this.relative_humidity * 100))),
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                            HttpUtility.UrlEncode("Relative Humidity:"));

                // The wind row uses different placeholders: {1} is the color, {2} the arrow angle,
                // {3} the text and {5} the label. The angle is the wind direction minus 180,
                // wrapped by ValidRotation: a direction of 70 gives -110, which becomes 250.
                if (this.translate != null && ! string.IsNullOrEmpty(this.translate.wind))
                    output += string.Format("<tr><td valign=\"top\" align=\"right\"><img src=\"http://127.0.0.1:{0}/getText.html?text={5}&color={1}&size=12pt&bold=true\" /></td><td valign=\"top\"><table cellpadding=\"0\" cellspacing=\"0\"><tr><td><img src=\"http://127.0.0.1:{0}/getIcon.html?name=arrow.png&color={1}\" style=\"transform: rotate({2}deg);\" /></td><td><img src=\"http://127.0.0.1:{0}/getText.html?text={3}&color={1}&size=12pt{4}\" /></td></tr></table></td></tr>",
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            this.ValidRotation(this.wind_direction.value - 180),
                                            HttpUtility.UrlEncode(this.translate.wind),
                                            width > 0 ? string.Format("&width={0}", (fullHtml ? 294 : (width - 294))) : string.Empty,
                                            HttpUtility.UrlEncode("Winds:"));

                // Ends the nested label and value table before the second column closes.
                output += "</table>";

                // Column 2 end: text list
                output += "</td></tr>";

                // Row 2: summary
                output += string.Format("<tr><td colspan=\"2\" style=\"width: 100%;\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(this.summary),
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            width > 0 ? string.Format("&width={0}", width) : string.Empty);

                // Row 3: Raw METAR
                output += string.Format("<tr><td colspan=\"2\" style=\"padding-top: 20px;\"><img src=\"http://127.0.0.1:{0}/getText.html?text={1}&color={2}&size=12pt{3}\" /></td></tr>",
                                            FSRadioMain.ServerPort,
                                            HttpUtility.UrlEncode(this.raw),
                                            HttpUtility.UrlEncode(ColorTranslator.ToHtml(AppSettings.ButtonColor)),
                                            width > 0 ? string.Format("&width={0}", width) : string.Empty);
                // Closes the outer table opened with the title row; the result has no html or body
                // wrapper.
                output += "</table>";
            }

            // Either the whole table or an empty string; a partial table is never returned.
            return output;
        }
    }
}
