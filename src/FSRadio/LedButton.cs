using System;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// A panel button or knob drawn from the artwork named by Text (e.g. "play", "volumeknob") in
    /// LedColor, lit while Power is on. HasDownState draws it pressed while held or Checked,
    /// HasCheckedState makes a click toggle Checked (before MouseUp handlers run), and
    /// HasBackground draws the scale named by BackgroundText behind it, lit up to BackgroundIndex
    /// when that is above 0 (e.g. the volume scale at 56).
    /// </summary>
    public class LedButton : RotatablePictureBox
    {
        private bool power, isChecked, hasBackground, hasDownState, pressed, dirty = true;
        private int backgroundIndex;
        private string backgroundText;
        private Color ledColor = Color.Cyan;

        public bool Power { get => power; set => Set(ref power, value); }
        public bool Checked { get => isChecked; set => Set(ref isChecked, value); }
        public Color LedColor { get => ledColor; set => Set(ref ledColor, value); }
        public bool HasBackground { get => hasBackground; set => Set(ref hasBackground, value); }
        public bool HasDownState { get => hasDownState; set => Set(ref hasDownState, value); }
        public bool HasCheckedState { get; set; }
        public int BackgroundIndex { get => backgroundIndex; set => Set(ref backgroundIndex, value); }
        public string BackgroundText { get => backgroundText; set => Set(ref backgroundText, value); }

        private void Set<T>(ref T field, T value)
        {
            if (Equals(field, value)) return;
            field = value;
            dirty = true;
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            dirty = true;
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) Set(ref pressed, true);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Set(ref pressed, false);
            if (HasCheckedState && e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location)) Checked = !Checked;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The artwork is drawn again only when something it depends on has changed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (dirty && !string.IsNullOrEmpty(Text))
            {
                dirty = false;
                Image = HasDownState ? Tools.GetButton(Text, Power, pressed || Checked, LedColor) : Tools.GetButton(Text, Power, LedColor);
                if (HasBackground && !string.IsNullOrEmpty(BackgroundText))
                {
                    BackgroundImage = BackgroundIndex > 0 ? Tools.GetButton(BackgroundText, BackgroundIndex, Power, LedColor) : Tools.GetButton(BackgroundText, Power, LedColor);
                }
            }
            base.OnPaint(pe);
        }
    }
}
