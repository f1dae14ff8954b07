using System.Drawing;

namespace FSRadio
{
    /// <summary>
    /// A LedButton that shows ImageInactive while it is not checked.
    /// </summary>
    public class ToggleButton : LedButton
    {
        private Image imageInactive;

        public Image ImageInactive { get => imageInactive; set { imageInactive = value; Invalidate(); } }

        protected override Image DisplayImage => Checked || ImageInactive == null ? Image : ImageInactive;
    }
}
