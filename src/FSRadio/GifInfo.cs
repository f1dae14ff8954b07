using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FSRadio
{
    /// <summary>
    /// The frames of a GIF, each as its own bitmap with its delay in milliseconds.
    /// </summary>
    public class GifInfo : IDisposable
    {
        private const int PropertyTagFrameDelay = 0x5100;

        public class Frame
        {
            public Image Image { get; set; }
            public int Delay { get; set; }
        }

        public List<Frame> Frames { get; } = new List<Frame>();

        /// <summary>
        /// True when the GIF has more than one frame.
        /// </summary>
        public bool Animated { get; private set; }

        public GifInfo(string path) : this(File.OpenRead(path), true) { }

        public GifInfo(Stream stream) : this(stream, false) { }

        private GifInfo(Stream stream, bool closeStream)
        {
            try
            {
                using (var gif = Image.FromStream(stream))
                {
                    var dimension = new FrameDimension(gif.FrameDimensionsList[0]);
                    int count = gif.GetFrameCount(dimension);
                    // The delays come as one 4-byte value per frame, in hundredths of a second.
                    byte[] delays = Array.IndexOf(gif.PropertyIdList, PropertyTagFrameDelay) >= 0 ? gif.GetPropertyItem(PropertyTagFrameDelay).Value : null;
                    for (int i = 0; i < count; i++)
                    {
                        gif.SelectActiveFrame(dimension, i);
                        int delay = delays != null && delays.Length >= (i + 1) * 4 ? BitConverter.ToInt32(delays, i * 4) * 10 : 0;
                        Frames.Add(new Frame { Image = new Bitmap(gif), Delay = delay });
                    }
                    Animated = count > 1;
                }
            }
            finally
            {
                if (closeStream) stream.Dispose();
            }
        }

        public void Dispose()
        {
            foreach (var frame in Frames) frame.Image.Dispose();
            Frames.Clear();
        }
    }
}
