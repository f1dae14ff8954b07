using System.Drawing;
using System.Windows.Forms;
using FSRadio;


/// <summary>
/// Flat progress bar that paints its own track in BackColor and its fill in ForeColor instead of
/// the system theme.
/// </summary>
public class NewProgressBar : ProgressBar
{
    public NewProgressBar()
    {
        // Without UserPaint the OnPaint override is not called and the themed bar is drawn
        // instead.
        SetStyle(ControlStyles.UserPaint, true);
        //you may want to change the initial Style
        Style = ProgressBarStyle.Continuous;
        ExtensionMethods.DoubleBuffered(this, true);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        using (Image offScreenImage = new Bitmap(Width, Height))
        {
            using (Graphics offScreen = Graphics.FromImage(offScreenImage))
            {
                Rectangle rect = new Rectangle(0, 0, Width, Height);

                // As we doing this ourselves we can't use Application Styles
                if (ProgressBarRenderer.IsSupported)
                {
                    ProgressBarRenderer.DrawHorizontalBar(offScreen, rect);
                }

                rect.Inflate(new Size(-2, -2)); // We need to restore some border

                // Calculate area for drawing the progress.
                using (Brush brush = new SolidBrush(BackColor))
                {
                    offScreen.FillRectangle(brush, rect);
                }
                // Fill width scales with Value/Maximum, e.g. inner width 96 at Value 25 of 100
                // gives 24.
                rect.Width = (int)(rect.Width * ((double)Value / Maximum));
                if (rect.Width == 0) { rect.Width = 1; } // Can't draw rec with width of 0.
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    // Starts at 2,2 to sit inside the two-pixel border left by the Inflate above.
                    offScreen.FillRectangle(brush, 2, 2, rect.Width, rect.Height);
                }



                // Now render this offscreen image to the real Graphics object.
                e.Graphics.DrawImage(offScreenImage, 0, 0);
            }


        }
    }

}
