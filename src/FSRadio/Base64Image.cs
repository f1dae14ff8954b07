/*
 * Splits a data URI such as "data:image/png;base64,AAAA" into a content type and decoded bytes,
 * and ToString rebuilds the same URI form from those two properties.
 */
using System;
using System.Linq;

namespace FSRadio
{
    public class Base64Image
    {
        public static Base64Image Parse(string base64Content)
        {
            if (string.IsNullOrEmpty(base64Content))
            {
                throw new ArgumentNullException(nameof(base64Content));
            }

            var indexOfSemiColon = base64Content.IndexOf(";", StringComparison.OrdinalIgnoreCase);

            // The content type is the text after the last colon before the first semicolon, here
            // "image/png"; adding 7, the length of "base64,", starts decoding right after the
            // comma.
            var dataLabel = base64Content.Substring(0, indexOfSemiColon);

            var contentType = dataLabel.Split(':').Last();

            var startIndex = base64Content.IndexOf("base64,", StringComparison.OrdinalIgnoreCase) + 7;

            var fileContents = Convert.FromBase64String(base64Content.Substring(startIndex));

            return new Base64Image { ContentType = contentType, FileContents = fileContents };
        }

        public string ContentType { get; set; }

        public byte[] FileContents { get; set; }

        public override string ToString()
        {
            return "data:" + ContentType + ";base64," +
                Convert.ToBase64String(FileContents);
        }
    }
}
