using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Coordinate box. Pasting text that holds a pair such as "51.47, -0.45" raises OnPaste with
    /// the text instead of pasting it, so the handler can fill in both boxes; any other paste is
    /// an ordinary one.
    /// </summary>
    public class LatLngEditControl : NumericUpDown
    {
        public delegate void LatLngEditEventHandler(object sender, string text);

        public event LatLngEditEventHandler OnPaste;

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if ((keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)) && OnPaste != null && Clipboard.ContainsText())
            {
                string text = Clipboard.GetText();
                if (text.Contains(","))
                {
                    OnPaste(this, text);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
