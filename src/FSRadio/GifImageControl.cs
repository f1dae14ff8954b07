/*
 * Shows a GIF, loaded from an embedded resource or a file, scaled to fit the control and
 * recolored, and plays its frames on a background worker. Each frame is rendered once at the
 * control's size into a per-index bitmap cache that GetFrame fills and ClearCache disposes;
 * resizing or loading another image clears it. The worker's async loop picks the next cached
 * frame, stores it in CurrentFrame, paints it through BeginInvoke on the UI thread and waits out
 * the frame's delay. The stopAnimation flag, shared by both threads, ends the loop; StartAnimation
 * clears it or restarts the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FSRadio
{
    public class GifImageControl : Control
    {
        /// <summary>
        /// Decoded frames and per-frame delays; null when no image is loaded, which also ends the
        /// animation loop.
        /// </summary>
        GifInfo gifInfo;
        AbortableBackgroundWorker AnimationBackgroundWorker { get; set; }
        Bitmap CurrentFrame { get; set; }
        /// <summary>
        /// Set by StopAnimation, Dispose and unloading an image; the loop checks it before each
        /// frame and before each wait, so stopping takes effect at the next check rather than
        /// immediately.
        /// </summary>
        bool stopAnimation { get; set; }

        public bool AutoStartAnimation { get; set; }
        /// <summary>
        /// Lets the image setters auto-start animation; set in the constructor before any property
        /// can be assigned.
        /// </summary>
        bool _isInitialized;

        public string GifResource
        {
            get => _resourceName;
            // Only acts when the name changes. The name is prefixed with the assembly name and
            // gets .gif appended unless it already ends with it in any case, so Images.spin in
            // assembly FSRadio resolves to FSRadio.Images.spin.gif. An empty value stops the loop
            // and releases the GIF and cached frames.
            set { if(!(value ?? string.Empty).Equals(_resourceName)) { _resourceName = value ?? string.Empty; if(!string.IsNullOrEmpty(_resourceName)) { Assembly executingAssembly = Assembly.GetExecutingAssembly(); { string assemblyName = executingAssembly.GetName().Name; using(Stream resourceStream = executingAssembly.GetManifestResourceStream(string.Format("{0}.{1}{2}", assemblyName, _resourceName, _resourceName.ToLower().EndsWith(".gif") ? string.Empty : ".gif"))) { gifInfo = new GifInfo(resourceStream); ClearCache(); CurrentFrame = GetFrame(0); if(_isInitialized && gifInfo.Frames.Count > 0 && AutoStartAnimation)
                                            StartAnimation(); } } } else { if(gifInfo != null) { stopAnimation = true; gifInfo.Dispose(); gifInfo = null; ClearCache(); } } } }
        }

        public string Gif
        {
            get => _gif;
            // Same flow as GifResource but for a file path; a path that does not exist is treated
            // like an empty value and unloads the current GIF.
            set { if(!(value ?? string.Empty).Equals(_gif)) { _gif = value ?? string.Empty; if(!string.IsNullOrEmpty(_gif) && File.Exists(_gif)) { gifInfo = new GifInfo(_gif); ClearCache(); CurrentFrame = GetFrame(0); if(_isInitialized && gifInfo.Frames.Count > 0 && AutoStartAnimation)
                                        StartAnimation(); } else { if(gifInfo != null) { stopAnimation = true; gifInfo.Dispose(); gifInfo = null; ClearCache(); } } } }
        }

        private string _resourceName = string.Empty;
        private string _gif = string.Empty;

        public GifImageControl()
        {
            DoubleBuffered = true;
            _isInitialized = true;
            if(gifInfo != null && gifInfo.Frames.Count > 0 && AutoStartAnimation)
                StartAnimation();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // CurrentFrame belongs to the cache and ClearCache may dispose it, so drawing failures
            // are ignored instead of escaping the paint.
            if(CurrentFrame != null)
            {
                try
                {
                    e.Graphics.DrawImage(CurrentFrame, 0, 0);
                }
                catch(Exception)
                {

                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            catch(Exception)
            {


            }

            // Signal the animation loop to stop
            stopAnimation = true;

            if(gifInfo != null)
            {
                gifInfo.Dispose();
                gifInfo = null;
            }

            ClearCache();
        }

        /// <summary>
        /// Only raises the flag and always returns true; the worker keeps running until the loop
        /// next checks it.
        /// </summary>
        public bool StopAnimation()
        {
            if(!stopAnimation)
            {
                stopAnimation = true;
            }
            return stopAnimation;
        }

        public bool StartAnimation()
        {
            if(gifInfo != null)
            {
                if(gifInfo.Animated && gifInfo.Frames.Count > 1)
                {
                    // The worker is created once and reused. If it is still busy, the loop has not
                    // exited yet, so clearing the flag keeps it running instead of starting a
                    // second one.
                    if(AnimationBackgroundWorker == null)
                    {
                        AnimationBackgroundWorker = new AbortableBackgroundWorker();
                        AnimationBackgroundWorker.DoWork += new DoWorkEventHandler(AnimationBackgroundWorker_DoWork);
                        AnimationBackgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        if(!AnimationBackgroundWorker.IsBusy)
                            AnimationBackgroundWorker.RunWorkerAsync();
                        else
                            stopAnimation = false;
                    }

                    // True means animation was requested, not that a new worker started; a static
                    // or single-frame GIF returns false.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rendered frames keyed by frame index, all at the current control size; locked for every
        /// access because the UI and animation threads both use it.
        /// </summary>
        Dictionary<int, Bitmap> cache = new Dictionary<int, Bitmap>();
        private Bitmap GetFrame(int index)
        {
            lock(cache)
            {
                // A zero-sized control has nothing to render into, so no frame is cached and
                // callers get null.
                if(Size.Width <= 0 || Size.Height <= 0)
                    return null;
                if(!cache.ContainsKey(index))
                {
                    Bitmap bmp = new Bitmap(Size.Width, Size.Height, PixelFormat.Format32bppArgb);

                    using(Graphics gfx = Graphics.FromImage(bmp))
                    {
                        using(var brush = new SolidBrush(this.BackColor))
                        {
                            gfx.FillRectangle(brush, 0, 0, Size.Width, Size.Height);
                            Image activeFrameImage = gifInfo.Frames[index].Image;

                            var wRatio = (double)bmp.Width / (double)activeFrameImage.Width;
                            var hRatio = (double)bmp.Height / (double)activeFrameImage.Height;

                            // The smaller ratio makes the whole frame fit: a 40x40 frame in a
                            // 100x50 control gets ratios 2.5 and 1.25, is drawn at 50x50 and
                            // centered at x 25, y 0.
                            var ratio = Math.Min(wRatio, hRatio);

                            int width = (int)(activeFrameImage.Width * ratio);
                            int height = (int)(activeFrameImage.Height * ratio);

                            // SourceCopy replaces destination pixels, alpha included, rather than
                            // blending them.
                            gfx.CompositingMode = CompositingMode.SourceCopy;
                            gfx.CompositingQuality = CompositingQuality.HighQuality;
                            gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            gfx.SmoothingMode = SmoothingMode.HighQuality;
                            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

                            using(var wrapMode = new ImageAttributes())
                            {
                                // Mirrored tiling gives bicubic sampling real pixels past the
                                // frame edges, avoiding a faint border around the scaled image.
                                wrapMode.SetWrapMode(WrapMode.TileFlipXY);

                                gfx.DrawImage(activeFrameImage, new Rectangle((Size.Width - width) / 2, (Size.Height - height) / 2, width, height),
                                          0, 0, activeFrameImage.Width, activeFrameImage.Height, GraphicsUnit.Pixel, wrapMode);
                            }
                        }
                    }

                    // The recolored bitmap is what gets cached and returned.
                    bmp = ImageHelper.ChangeToColor(bmp, AppSettings.ButtonColor, 160);
                    cache.Add(index, bmp);
                    return bmp;
                }

                return cache[index];
            }
        }

        private void AnimationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared at the start of each run so a restart after StopAnimation plays again.
            stopAnimation = false;

            // The worker thread blocks on the async loop until it ends, so IsBusy stays true while
            // frames are playing.
            try
            {
                // Run async version
                RunAnimationLoopAsync().GetAwaiter().GetResult();
            }
            catch(Exception)
            {
                // swallow - animation failures should not crash the app
            }
        }

        // Async animation loop that uses the gif's per-frame delay for frame timing
        private async Task RunAnimationLoopAsync()
        {
            int frame = 0;
            // simple loop: iterate frames in sequence until stopAnimation is true
            while(!stopAnimation && gifInfo != null && gifInfo.Frames != null && gifInfo.Frames.Count > 0)
            {
                // Capture frame-grab start to compute exact processing time
                DateTime frameStart = DateTime.UtcNow;

                // Re-clamps the index because the frame count can change when another GIF is
                // loaded while the loop runs.
                if(frame < 0) frame = 0;
                if(frame >= gifInfo.Frames.Count) frame = 0;

                Bitmap frameImage = null;
                try
                {
                    frameImage = GetFrame(frame);
                }
                catch(Exception)
                {
                    // ignore frame grab errors and just skip painting
                }

                if(frameImage != null)
                {
                    // swap current frame atomically; frames are owned and disposed by the cache
                    lock(this)
                    {
                        CurrentFrame = frameImage;
                    }

                    // Draw on UI thread without blocking the background loop:
                    try
                    {
                        if(!this.IsDisposed)
                        {
                            // BeginInvoke queues the paint on the UI thread; the delegate reads
                            // CurrentFrame when it runs, which may already be a later frame.
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    using(Graphics g = this.CreateGraphics())
                                    {
                                        g.DrawImage(CurrentFrame, 0, 0);
                                    }
                                }
                                catch(Exception)
                                {
                                    // swallow any paint errors
                                }
                            }));
                        }
                    }
                    catch(Exception)
                    {
                        // ignore if can't invoke
                    }
                } // end if frameImage

                // compute how long the processing of THIS frame took
                DateTime frameEnd = DateTime.UtcNow;
                // The frame's own delay, used as milliseconds; if it cannot be read the loop moves
                // straight to the next frame.
                int processingMs = 0;
                try
                {
                    // Use the gif's per-frame delay
                    processingMs = gifInfo.Frames[frame].Delay;
                }
                catch(Exception)
                {
                    processingMs = 0;
                }

                // Subtracts the time spent rendering and posting, so a 100 ms delay with 30 ms of
                // work waits 70 ms, and 120 ms of work waits 0.
                int actualProcessingMs = (int)(frameEnd - frameStart).TotalMilliseconds;

                // Wait for the frame delay minus the processing time
                int waitMs = Math.Max(0, processingMs - actualProcessingMs);

                try
                {
                    if(waitMs > 0 && !stopAnimation)
                    {
                        // await without blocking a threadpool thread
                        await Task.Delay(waitMs).ConfigureAwait(false);
                    }
                }
                catch(TaskCanceledException)
                {
                    // canceled - exit loop
                }

                // advance frame
                frame++;
                // gifInfo may have been cleared during the wait; the while condition then ends the
                // loop.
                if(gifInfo != null && frame >= gifInfo.Frames.Count)
                    frame = 0;
            }
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // Cached bitmaps match the old size, so they are discarded and frame 0 is re-rendered
            // at the new size before repainting.
            ClearCache();
            CurrentFrame = gifInfo != null ? GetFrame(0) : null;
            Invalidate();
        }

        private void ClearCache()
        {
            // Dispose and clear cached bitmaps
            lock(cache)
            {
                // Disposes every cached bitmap, including the one CurrentFrame may still point to
                // until the next frame or resize replaces it.
                foreach(var kv in cache)
                {
                    kv.Value.Dispose();
                }
                cache.Clear();
            }
        }
    } // end class GifImageControl
} // end namespace FSRadio
