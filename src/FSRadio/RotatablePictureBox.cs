global using LibFSRadio;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace LibFSRadio
{
    /// <summary>
    /// A knob: the image is drawn turned by Rotation (0 = upright) and the user turns it by
    /// clicking, dragging or the mouse wheel, between MinDegreess and MaxDegrees in multiples of
    /// Step. A range of a full turn or more wraps around instead of stopping at the ends.
    /// </summary>
    public class RotatablePictureBox : PictureBox
    {
        public enum DirectionEnum { Clockwise, CounterClockwise }

        public delegate void OnRotationChangedHandler(RotatablePictureBoxEventArgs e);

        /// <summary>
        /// Raised when the user turns the knob or Rotation is set, and once more with Delta 0
        /// when a drag ends, so a listener can act on the final position only.
        /// </summary>
        public event OnRotationChangedHandler OnRotationChanged;

        private double rotation;
        private bool showThrough;
        private Point mouseDownLocation;

        public double MinDegreess { get; set; } = 0;
        public double MaxDegrees { get; set; } = 360;
        public double Step { get; set; } = 1;
        public double WheelStep { get; set; } = 1;
        public DirectionEnum Direction { get; set; } = DirectionEnum.Clockwise;
        /// <summary>
        /// Smallest change in degrees a drag must make before the knob follows.
        /// </summary>
        public int MinDelta { get; set; } = 1;
        /// <summary>
        /// Wheel notches needed for one WheelStep.
        /// </summary>
        public int MinWheelDelta { get; set; } = 1;
        /// <summary>
        /// Degrees added when drawing, for artwork whose pointer is not at the top.
        /// </summary>
        public int Offset { get; set; }
        public bool RotateOnMouseClick { get; set; }
        public bool RotateOnMouseDrag { get; set; }
        public bool RotateOnMouseWheel { get; set; }
        /// <summary>
        /// Pixels of this colour in the image are drawn transparent; Color.Empty keeps them.
        /// </summary>
        public Color TransparentColor { get; set; } = Color.Empty;
        public bool IsDragging { get; private set; }

        /// <summary>
        /// Lets the parent show through the parts the image does not cover.
        /// </summary>
        public bool ShowThrough
        {
            get => showThrough;
            set { showThrough = value; if (value) BackColor = Color.Transparent; }
        }

        public double Rotation
        {
            get => rotation;
            set => SetRotation(value, true);
        }

        public RotatablePictureBox()
        {
            DoubleBuffered = true;
            BackgroundImageLayout = ImageLayout.Zoom;
        }

        protected virtual Image DisplayImage => Image;

        public void SetRotationWithoutEvent(double value) => SetRotation(value, false);

        private void SetRotation(double value, bool raise)
        {
            double old = rotation;
            rotation = Limit(value);
            if (rotation == old) return;
            Invalidate();
            if (raise) OnRotationChanged?.Invoke(new RotatablePictureBoxEventArgs(rotation, Turned(old, rotation)));
        }

        private bool Wraps => MaxDegrees - MinDegreess >= 360;

        /// <summary>
        /// Wraps a full-turn knob into MinDegreess..MinDegreess+360, otherwise clamps into the
        /// range. Rotations set from code are kept as given within the range.
        /// </summary>
        private double Limit(double value)
        {
            if (Wraps)
            {
                return MinDegreess + ((value - MinDegreess) % 360 + 360) % 360;
            }
            return Math.Max(MinDegreess, Math.Min(MaxDegrees, value));
        }

        /// <summary>
        /// Where the user turned the knob to, in whole Steps: with steps of 60, 25 gives 0 and
        /// 170 gives 180, which the range may then limit to 60.
        /// </summary>
        private double Snap(double value) => Step > 0 ? Math.Round(value / Step) * Step : value;

        /// <summary>
        /// The turn from one rotation to another; on a wrapping knob the short way round, so 350
        /// to 10 is +20.
        /// </summary>
        private double Turned(double from, double to)
        {
            double delta = to - from;
            if (Wraps)
            {
                delta = ((delta + 180) % 360 + 360) % 360 - 180;
            }
            return delta;
        }

        /// <summary>
        /// The knob angle pointing at a point of the control: 0 at the top, growing in Direction.
        /// </summary>
        private double AngleAt(Point location)
        {
            double angle = Math.Atan2(location.X - Width / 2.0, Height / 2.0 - location.Y) * 180 / Math.PI;
            if (Direction == DirectionEnum.CounterClockwise) angle = -angle;
            if (!Wraps && angle < MinDegreess && angle + 360 <= MaxDegrees) angle += 360;
            return angle;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDownLocation = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (RotateOnMouseDrag && e.Button == MouseButtons.Left)
            {
                double target = Limit(Snap(AngleAt(e.Location)));
                if (Math.Abs(Turned(rotation, target)) >= MinDelta)
                {
                    IsDragging = true;
                    Rotation = target;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (IsDragging)
            {
                IsDragging = false;
                OnRotationChanged?.Invoke(new RotatablePictureBoxEventArgs(rotation, 0));
            }
            else if (RotateOnMouseClick && e.Button == MouseButtons.Left && e.Location == mouseDownLocation)
            {
                Rotation = Snap(AngleAt(e.Location));
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int notches = e.Delta / SystemInformation.MouseWheelScrollDelta;
            if (RotateOnMouseWheel && Math.Abs(notches) >= MinWheelDelta)
            {
                Rotation = rotation + Math.Sign(notches) * WheelStep;
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Draws the image fitted into the control and turned about its centre; the background
        /// (BackgroundImage, e.g. a scale) stays still.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Image image = DisplayImage;
            if (image == null) return;
            double scale = Math.Min((double)Width / image.Width, (double)Height / image.Height);
            float w = (float)(image.Width * scale), h = (float)(image.Height * scale);
            double angle = ((Direction == DirectionEnum.Clockwise ? rotation : -rotation) + Offset) * Math.PI / 180;
            PointF Corner(float x, float y) => new PointF((float)(Width / 2.0 + x * Math.Cos(angle) - y * Math.Sin(angle)), (float)(Height / 2.0 + x * Math.Sin(angle) + y * Math.Cos(angle)));
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            using (var attributes = new ImageAttributes())
            {
                if (TransparentColor != Color.Empty) attributes.SetColorKey(TransparentColor, TransparentColor);
                pe.Graphics.DrawImage(image, new[] { Corner(-w / 2, -h / 2), Corner(w / 2, -h / 2), Corner(-w / 2, h / 2) },
                    new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel, attributes);
            }
        }
    }

    public class RotatablePictureBoxEventArgs : EventArgs
    {
        public RotatablePictureBoxEventArgs(double rotation, double delta)
        {
            Rotation = rotation;
            Delta = delta;
            EventTime = DateTime.Now;
        }

        public double Rotation { get; private set; }
        /// <summary>
        /// The turn that led here; its sign is the direction, 0 when a drag ended.
        /// </summary>
        public double Delta { get; private set; }
        public DateTime EventTime { get; private set; }
    }
}
