using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// TabControl whose tab headers are drawn flat in MyBackColor with the text in ForeColor; the
    /// selected tab is drawn a shade lighter.
    /// </summary>
    public class FlatTabControl : TabControl
    {
        public Color MyBackColor { get; set; } = Color.FromArgb(50, 50, 50);

        public FlatTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Color back = e.Index == SelectedIndex ? ControlPaint.Light(MyBackColor) : MyBackColor;
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            base.OnDrawItem(e);
        }
    }
}
