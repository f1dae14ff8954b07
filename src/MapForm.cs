/*
 * Provides WinForms helpers: event data carrying a latitude and longitude, a text box that raises
 * ReturnPressed instead of handling Return itself, and a panel that requests the transparent
 * extended window style and skips background painting. The text box's key-down, key-press and
 * key-up overrides share one flag, so Return's character is swallowed between press and release.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Windows.Forms;

public class LatLngEventArgs : EventArgs
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class ReturnTextBox : System.Windows.Forms.TextBox
{
    public event KeyEventHandler ReturnPressed;

    private bool ReturnKeyPressed { get; set; }

    public ReturnTextBox()
    {
        this.AcceptsReturn = true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
            // Stays true until OnKeyUp clears it, and while set OnKeyPress marks every character
            // handled.
            this.ReturnKeyPressed = true;

            ReturnPressed?.Invoke(this, e);
        }
        else
        {
            base.OnKeyDown(e);
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
            this.ReturnKeyPressed = false;
        }
        else
        {
            base.OnKeyUp(e);
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        if (this.ReturnKeyPressed)
        {
            e.Handled = true;
        }
        else
        {
            base.OnKeyPress(e);
        }
    }
}

public class TransparentPanel : Panel
{
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
            return cp;
        }
    }

    /// <summary>
    /// Leaving this empty means the panel never fills its background with its back color.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // Don't paint background
    }
}
