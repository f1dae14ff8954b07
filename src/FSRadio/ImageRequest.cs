/*
 * Identifies an image by Uuid, artwork type and source URL.
 */
using System;

namespace FSRadio
{
    public class ImageRequest
    {
        public string Uuid { get; set; }
        public ArtworkType Type { get; set; }
        public String Url { get; set; }
    }
}
