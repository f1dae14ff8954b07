// Stand-in for an internet radio station: an endless audio stream for VLC, with an ICY
// "now playing" title for clients that ask for one (Icy-MetaData: 1). The icy-name header is
// always sent: it makes VLC 3 reopen the stream with its ICY-capable reader.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Backend
{
    internal static class RadioStream
    {
        private const int Rate = 22050;
        private const int MetaInt = 8192;

        /// <summary>
        /// Serves /stream/tone/HZ as a generated sine tone (16-bit mono WAV, paced to real time),
        /// or /stream/FILE as that file of the data folder repeated without end.
        /// </summary>
        public static void Serve(HttpListenerContext context, string name, string dataDir)
        {
            var response = context.Response;
            IEnumerable<byte[]> source;
            string title;
            if (name.StartsWith("tone/"))
            {
                double hz = double.Parse(name.Substring("tone/".Length), CultureInfo.InvariantCulture);
                title = $"Test Tone - {hz} Hz";
                response.ContentType = "audio/wav";
                source = Tone(hz);
            }
            else
            {
                string path = Path.Combine(dataDir, Path.GetFileName(name));
                if (!File.Exists(path))
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                title = Path.GetFileNameWithoutExtension(path);
                response.ContentType = path.EndsWith(".mp3") ? "audio/mpeg" : path.EndsWith(".ogg") ? "audio/ogg" : "audio/wav";
                source = Loop(File.ReadAllBytes(path));
            }
            var client = context.Request.RemoteEndPoint;
            bool icy = context.Request.Headers["Icy-MetaData"] == "1";
            response.Headers.Add("icy-name", name);
            if (icy)
                response.Headers.Add("icy-metaint", MetaInt.ToString());
            Console.WriteLine($"stream/{name} to {client}{(icy ? " with ICY title " + title : "")}");

            byte[] meta = Meta(title);
            var output = response.OutputStream;
            int untilMeta = MetaInt;
            try
            {
                foreach (var chunk in source)
                {
                    for (int offset = 0; offset < chunk.Length;)
                    {
                        int count = icy ? Math.Min(untilMeta, chunk.Length - offset) : chunk.Length - offset;
                        output.Write(chunk, offset, count);
                        offset += count;
                        untilMeta -= count;
                        if (icy && untilMeta == 0)
                        {
                            output.Write(meta, 0, meta.Length);
                            untilMeta = MetaInt;
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine($"stream/{name} to {client} closed");
            }
        }

        /// <summary>
        /// An ICY metadata block: its length in 16-byte units, then the padded text.
        /// </summary>
        private static byte[] Meta(string title)
        {
            var text = Encoding.UTF8.GetBytes($"StreamTitle='{title}';");
            var meta = new byte[1 + (text.Length + 15) / 16 * 16];
            meta[0] = (byte)((text.Length + 15) / 16);
            Array.Copy(text, 0, meta, 1, text.Length);
            return meta;
        }

        private static IEnumerable<byte[]> Loop(byte[] file)
        {
            while (true)
                yield return file;
        }

        /// <summary>
        /// A WAV header with the largest sizes (the stream has no end), then blocks of 0.1 s,
        /// kept at most one second ahead of real time.
        /// </summary>
        private static IEnumerable<byte[]> Tone(double hz)
        {
            var header = new MemoryStream();
            var writer = new BinaryWriter(header);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(uint.MaxValue);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(Rate);
            writer.Write(Rate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(uint.MaxValue - 36);
            yield return header.ToArray();

            var clock = Stopwatch.StartNew();
            int samples = Rate / 10;
            for (long block = 0; ; block++)
            {
                var bytes = new byte[samples * 2];
                for (int i = 0; i < samples; i++)
                {
                    short value = (short)(8000 * Math.Sin(2 * Math.PI * hz * (block * samples + i) / Rate));
                    bytes[2 * i] = (byte)value;
                    bytes[2 * i + 1] = (byte)(value >> 8);
                }
                while (clock.ElapsedMilliseconds < (block - 10) * 100)
                    Thread.Sleep(20);
                yield return bytes;
            }
        }
    }
}
