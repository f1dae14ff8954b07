/*
 * Chooses between metar and weatherReport for both spoken and HTML output, trying metar first and
 * falling back to weatherReport.
 */
using System.Drawing;

namespace FSRadio
{
    public class WeatherResult
    {
        public WeatherReport weatherReport { get; set; }
        public ReportingStation reportingStation { get; set; }
        public Metar metar { get; set; }

        public string Speech
        {
            get
            {
                if (metar != null && !string.IsNullOrEmpty(metar.speech))
                {
                    // Lowercases the METAR speech and turns every "winds" into "winds,", which
                    // matches the comma WeatherReport.Speech puts after winds.
                    return metar.speech.ToLower().Replace("winds", "winds,");
                }
                if (weatherReport != null)
                {
                    return weatherReport.Speech;
                }
                return string.Empty;
            }
        }

        public override string ToString()
        {
            return ToString(true, 0);
        }

        public string ToString(bool fullHtml, int width)
        {
            // The error text remains only when a key is set but neither metar nor weatherReport is
            // present; with both API settings empty, the setup message wins even when data exists.
            var _return = "Error Retrieving Weather Report";
            if (string.IsNullOrEmpty(FSRadioMain.Instance.Settings.OpenWeatherAPIKey)
                && string.IsNullOrEmpty(FSRadioMain.Instance.Settings.AviationWeatherAPIToken))
            {
                _return = "Setup Open Weather Maps API or Aviation Weather API in the FSRadio Settings";
            }
            else
            {
                if (metar != null)
                {
                    _return = metar.ToString(fullHtml, width);
                }
                else if (weatherReport != null)
                {
                    _return = weatherReport.ToString(fullHtml, width);
                }
            }
            // Fragment mode wraps the HTML in a left-aligned div; full mode builds a whole page
            // with a black background and the button colour for text and links.
            if (!fullHtml)
            {
                return $"<div style='text-align: left; font: 12pt Microsoft Sans Serif;'>{_return}</div>";
            }
            return $"<html><head><title>Weather</title><style>body {{ margin: 5px; background-color: black; font: 12pt Microsoft Sans Serif; color: {ColorTranslator.ToHtml(AppSettings.ButtonColor)}; }} a {{ color: {ColorTranslator.ToHtml(AppSettings.ButtonColor)}; }}</style></head><body>{_return}</body></html>";
        }
    }
}
