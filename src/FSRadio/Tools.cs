using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace FSRadio
{
    public static partial class Tools
    {
        private const double EarthRadiusNauticalMiles = 3440.065;
        private const double FeetPerNauticalMile = 6076.11549;
        private static readonly Random random = new Random();
        private static readonly string[] spokenDigits = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "niner" };
        private static readonly string[] compassPoints = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };

        /// <summary>
        /// Downloaded artwork is kept as PNG files in a folder per ArtworkType below this one.
        /// </summary>
        private static string ArtworkCacheDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FSRadio", "Artwork");

        /// <summary>
        /// The namespace the web panel's files are embedded under, e.g. "FSRadio.Web.index.html".
        /// </summary>
        public static string GetEmbededResourcePath => typeof(Tools).Namespace + ".Web";

        public static string GetExecutingFile()
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        public static string GetExecutingDirectory()
        {
            return Path.GetDirectoryName(GetExecutingFile());
        }

        /// <summary>
        /// Upper-case letters and digits.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            lock (random)
            {
                return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
            }
        }

        /// <summary>
        /// A random callsign after the country's tail-number prefix, "N" when there is none.
        /// </summary>
        public static string CreateCallsign(string prefix)
        {
            return (string.IsNullOrEmpty(prefix) ? "N" : prefix) + RandomString(5);
        }

        /// <summary>
        /// The artwork at the url, from the cache unless ignoreCache. When the url gives nothing,
        /// the favicon of the homepage's site is tried. Downloads are cached under the type and id.
        /// Null when no image could be had.
        /// </summary>
        public static Image DownloadImageFromUrl(string url, string id, ArtworkType type, string homepage = null, bool ignoreCache = false)
        {
            string file = string.IsNullOrEmpty(id) ? null : ArtworkFile(type, id);
            if (file != null && !ignoreCache && File.Exists(file))
                return LoadImage(File.ReadAllBytes(file));

            Image image = LoadImage(Download(url)) ?? (string.IsNullOrEmpty(homepage) ? null : LoadImage(Download("/favicon.ico", homepage)));
            if (image != null && file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                image.Save(file, ImageFormat.Png);
            }
            return image;
        }

        public static void DeleteImageFromCache(ArtworkType type, string id)
        {
            string file = ArtworkFile(type, id);
            if (File.Exists(file))
                File.Delete(file);
        }

        /// <summary>
        /// Deletes all cached artwork.
        /// </summary>
        public static void DeleteImageCache()
        {
            if (Directory.Exists(ArtworkCacheDirectory))
                Directory.Delete(ArtworkCacheDirectory, true);
        }

        private static string ArtworkFile(ArtworkType type, string id)
        {
            return Path.Combine(ArtworkCacheDirectory, type.ToString(), Path.GetFileName(id) + ".png");
        }

        /// <summary>
        /// The bytes at the url, resolved against baseUrl when given; null on any failure.
        /// </summary>
        private static byte[] Download(string url, string baseUrl = null)
        {
            try
            {
                using (var client = new WebClient())
                {
                    return client.DownloadData(baseUrl == null ? new Uri(url) : new Uri(new Uri(baseUrl), url));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null for no data or data that is not an image.
        /// </summary>
        private static Image LoadImage(byte[] data)
        {
            if (data == null)
                return null;
            try
            {
                using (var stream = new MemoryStream(data))
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Great-circle distance between two points in degrees.
        /// </summary>
        public static double DistanceBetween(double latitude1, double longitude1, double latitude2, double longitude2, DistanceUnit unit)
        {
            double dLat = ToRadians(latitude2 - latitude1);
            double dLon = ToRadians(longitude2 - longitude1);
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(ToRadians(latitude1)) * Math.Cos(ToRadians(latitude2)) * Math.Pow(Math.Sin(dLon / 2), 2);
            double nauticalMiles = 2 * EarthRadiusNauticalMiles * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return unit == DistanceUnit.Feet ? nauticalMiles * FeetPerNauticalMile : nauticalMiles;
        }

        /// <summary>
        /// Initial true bearing from the first point to the second, 0 to 360 degrees.
        /// </summary>
        public static double DegreeBearing(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double lat1 = ToRadians(latitude1), lat2 = ToRadians(latitude2), dLon = ToRadians(longitude2 - longitude1);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        /// <summary>
        /// Radio horizon in nautical miles between a station and an aircraft, both heights in feet
        /// above sea level: 1.23 × (√station + √aircraft).
        /// </summary>
        public static double LineofSight(double stationElevation, double altitude)
        {
            return 1.23 * (Math.Sqrt(Math.Max(0, stationElevation)) + Math.Sqrt(Math.Max(0, altitude)));
        }

        /// <summary>
        /// Time to fly the nautical miles at the knots, as "h:mm"; "--:--" when not moving.
        /// </summary>
        public static string GetEta(double distance, double speed)
        {
            if (speed <= 0)
                return "--:--";
            TimeSpan time = TimeSpan.FromHours(distance / speed);
            return $"{(int)time.TotalHours}:{time.Minutes:00}";
        }

        /// <summary>
        /// This machine's first IPv4 address that is not loopback, else 127.0.0.1.
        /// </summary>
        public static string GetIPAddress()
        {
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            return (address ?? IPAddress.Loopback).ToString();
        }

        /// <summary>
        /// Reads binary-coded decimal, four bits a digit: 0x1200 gives 1200.
        /// </summary>
        public static uint Bcd2Dec(uint bcd)
        {
            uint result = 0;
            for (uint factor = 1; bcd > 0; bcd >>= 4, factor *= 10)
                result += (bcd & 0xF) * factor;
            return result;
        }

        /// <summary>
        /// The text of the embedded file named "assemblyName.fileName"; empty when there is none.
        /// </summary>
        public static string GetEmbededResource(string assemblyName, string fileName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName + "." + fileName))
            {
                if (stream == null)
                    return string.Empty;
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// The text of a web panel file; empty when it is not embedded.
        /// </summary>
        public static string GetEmbededWebResource(string fileName)
        {
            return GetEmbededResource(GetEmbededResourcePath, fileName);
        }

        /// <summary>
        /// The embedded file whose name ends in "." + fileName, whatever folder it is under; null
        /// when there is none.
        /// </summary>
        internal static Stream FindEmbededResource(string fileName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : assembly.GetManifestResourceStream(name);
        }

        /// <summary>
        /// Button, knob and scale artwork: the embedded image name[index]_on|_off[_down].png (just
        /// name.png for the close button) in the colour; blank when it is not embedded.
        /// </summary>
        public static Image GetButton(string name, Color color)
        {
            return GetEmbededImage(name + ".png", color);
        }

        public static Image GetButton(string name, bool on, Color color)
        {
            return GetEmbededImage($"{name}_{(on ? "on" : "off")}.png", color);
        }

        public static Image GetButton(string name, bool on, bool down, Color color)
        {
            return GetEmbededImage($"{name}_{(on ? "on" : "off")}{(down ? "_down" : string.Empty)}.png", color);
        }

        public static Image GetButton(string name, int index, bool on, Color color)
        {
            return GetEmbededImage($"{name}{index}_{(on ? "on" : "off")}.png", color);
        }

        /// <summary>
        /// A weather icon by file name, e.g. "01d.png" or "arrow.png"; blank when not embedded.
        /// </summary>
        public static Image GetWeatherIcon(string name)
        {
            return GetEmbededImage(name, null);
        }

        /// <summary>
        /// Recoloured when a colour is given; a blank 16 × 16 image when the file is not embedded.
        /// </summary>
        private static Image GetEmbededImage(string fileName, Color? color)
        {
            using (Stream stream = FindEmbededResource(fileName))
            {
                if (stream == null)
                    return new Bitmap(16, 16);
                using (Image image = Image.FromStream(stream))
                {
                    return color.HasValue ? image.ChangeToColor(color.Value) : new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// Compass point of a heading in degrees, one of 16: 0 gives "N", 315 gives "NW".
        /// </summary>
        public static string GetHeadingText(int degrees)
        {
            return compassPoints[(int)Math.Round(((degrees % 360 + 360) % 360) / 22.5) % 16];
        }

        /// <summary>
        /// The number rounded to the decimals and read out digit by digit for text to speech,
        /// "niner" for 9: 29.92 gives "two niner point niner two".
        /// </summary>
        public static string ToSpeech(double number, int decimals)
        {
            string digits = Math.Round(number, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture);
            return string.Join(" ", digits.Select(c => char.IsDigit(c) ? spokenDigits[c - '0'] : c == '.' ? "point" : "minus"));
        }
    }
}
