/*
 * Keeps a value from 0 to Maximum and maps it to pixels in both directions: painting scales Value
 * to a filled width, and the mouse handlers scale an x position back into Value. During a drag,
 * Value and the bar update live, but ValueChanged waits for the button to be released. IsDragging
 * is public so callers can tell when a drag is in progress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Track-position bar: the part up to Value is filled in ForeColor. The user clicks or drags
    /// to a position; ValueChanged is raised once, when the mouse is released, and never when
    /// Value is set from code.
    /// </summary>
    public class MyScrollBar : Control
    {
        private int value, maximum = 100;

        public event EventHandler ValueChanged;

        public bool IsDragging { get; private set; }
        public Color BorderColor { get; set; } = Color.Black;
        /// <summary>
        /// Maximum is clamped at zero, and the current Value is then pulled into the new range.
        /// </summary>
        public int Maximum { get => maximum; set { maximum = Math.Max(0, value); Value = Math.Min(Value, maximum); Invalidate(); } }
        /// <summary>
        /// Values are clamped to 0..Maximum, so setting one out of range never throws.
        /// </summary>
        public int Value { get => value; set { this.value = Math.Max(0, Math.Min(maximum, value)); Invalidate(); } }

        public MyScrollBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// x is clamped to the width, so dragging past either end gives 0 or Maximum: at width 200
        /// and Maximum 300, x = 50 gives 75. The long product avoids overflow, and Math.Max(1,
        /// Width) avoids dividing by zero at zero width.
        /// </summary>
        private void SetFromMouse(int x) => Value = (int)((long)maximum * Math.Max(0, Math.Min(x, Width)) / Math.Max(1, Width));

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button starts a drag.
            if (e.Button == MouseButtons.Left)
            {
                IsDragging = true;
                SetFromMouse(e.X);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsDragging) SetFromMouse(e.X);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (IsDragging)
            {
                // The release position is applied before the event, so handlers read the final
                // Value.
                SetFromMouse(e.X);
                IsDragging = false;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            using (var brush = new SolidBrush(Enabled ? ForeColor : ControlPaint.Dark(ForeColor)))
            {
                // The filled width is Width * Value / Maximum in long arithmetic; a zero Maximum
                // fills nothing instead of dividing by zero.
                e.Graphics.FillRectangle(brush, 0, 0, maximum == 0 ? 0 : (int)((long)Width * value / maximum), Height);
            }
            using (var pen = new Pen(BorderColor))
            {
                // Width - 1 and Height - 1 keep the border's right and bottom edges inside the
                // control.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            base.OnPaint(e);
        }
    }
}
