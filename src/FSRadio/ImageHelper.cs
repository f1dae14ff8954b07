using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Svg;

namespace FSRadio
{
    public static class ImageHelper
    {
        private static readonly ConcurrentDictionary<string, Image> svgCache = new ConcurrentDictionary<string, Image>();

        /// <summary>
        /// A new image of exactly the given size. With keepAspect the picture is scaled to fit and
        /// centred on a transparent ground; otherwise it is stretched.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height, bool keepAspect)
        {
            var target = new Rectangle(0, 0, width, height);
            if (keepAspect)
            {
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
                target = new Rectangle((width - w) / 2, (height - h) / 2, w, h);
            }
            var result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, target);
            }
            return result;
        }

        /// <summary>
        /// A copy with every visible pixel in the colour, keeping its transparency: the way the
        /// one-colour icons take the button colour.
        /// </summary>
        public static Bitmap ChangeToColor(this Image image, Color color)
        {
            return ChangeToColor(image as Bitmap ?? new Bitmap(image), color, 255);
        }

        /// <summary>
        /// A copy in which only the light pixels take the colour, keeping their transparency: those
        /// whose brightest channel is at least 255 - tolerance. Darker pixels stay as they are.
        /// </summary>
        public static Bitmap ChangeToColor(Bitmap bitmap, Color color, int tolerance)
        {
            var result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    bool light = Math.Max(pixel.R, Math.Max(pixel.G, pixel.B)) >= 255 - tolerance;
                    result.SetPixel(x, y, pixel.A > 0 && light ? Color.FromArgb(pixel.A, color) : pixel);
                }
            }
            return result;
        }

        /// <summary>
        /// Draws the embedded icon "name.svg" in the colour on a square of size pixels filled with
        /// backColor. Without such an icon the square stays blank. With useCache, later calls with
        /// the same arguments return the same image, which must then not be disposed.
        /// </summary>
        public static Image SvgToPng(string name, Color color, Color backColor, int size, bool useCache = true)
        {
            string key = $"{name}|{color.ToArgb()}|{backColor.ToArgb()}|{size}";
            if (useCache && svgCache.TryGetValue(key, out Image cached))
                return cached;

            var image = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(image))
            using (Stream svg = Tools.FindEmbededResource(name + ".svg"))
            {
                g.Clear(backColor);
                if (svg != null)
                {
                    using (Bitmap drawn = SvgDocument.Open<SvgDocument>(svg).Draw(size, size))
                    using (Bitmap colored = ChangeToColor(drawn, color))
                    {
                        g.DrawImage(colored, 0, 0, size, size);
                    }
                }
            }
            if (useCache)
                svgCache[key] = image;
            return image;
        }

        /// <summary>
        /// The image as a PNG data URI ("data:image/png;base64,..."); null for no image, as ToBitmap
        /// gives for empty text.
        /// </summary>
        public static string ToBase64String(Image image)
        {
            if (image == null)
                return null;
            return new Base64Image { ContentType = "image/png", FileContents = ImageToByteArray(image) }.ToString();
        }

        /// <summary>
        /// The image as PNG file bytes.
        /// </summary>
        public static byte[] ImageToByteArray(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
