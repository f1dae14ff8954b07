/*
 * Holds the details of one playing item and paints them itself. Every displayed property calls
 * Invalidate in its setter, so any change repaints, while the identifying ids are plain properties
 * that never do. Clear empties the content; Power only hides it without clearing it. MetaPanel2
 * reuses the same painting with a fixed height and a smaller title font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Now-playing display: artwork on the left, then Title, Description and Tags one line each
    /// in ForeColor, a heart when Favorite. Blank while Power is off. KeyId, Uri, ContextUri,
    /// OwnerId and SpotifyItemType identify the item shown.
    /// </summary>
    public class MetaPanel : UserControl
    {
        private Image artwork;
        /// <summary>
        /// The text fields are never null: their setters turn null into an empty string, which lets
        /// Clear assign null.
        /// </summary>
        private string title = string.Empty, description = string.Empty, tags = string.Empty;
        private Font titleFont = new Font("Microsoft Sans Serif", 11f, FontStyle.Bold);
        private Font descriptionFont = new Font("Microsoft Sans Serif", 8.25f);
        private Font tagsFont = new Font("Microsoft Sans Serif", 8.25f);
        private bool favorite, power = true;

        public Image Artwork { get => artwork; set { artwork = value; Invalidate(); } }
        public string Title { get => title; set { title = value ?? string.Empty; Invalidate(); } }
        public string Description { get => description; set { description = value ?? string.Empty; Invalidate(); } }
        public string Tags { get => tags; set { tags = value ?? string.Empty; Invalidate(); } }
        public Font TitleFont { get => titleFont; set { titleFont = value; Invalidate(); } }
        public Font DescriptionFont { get => descriptionFont; set { descriptionFont = value; Invalidate(); } }
        public Font TagsFont { get => tagsFont; set { tagsFont = value; Invalidate(); } }
        public bool Favorite { get => favorite; set { favorite = value; Invalidate(); } }
        public bool Power { get => power; set { power = value; Invalidate(); } }
        public string KeyId { get; set; }
        public string Uri { get; set; }
        public string ContextUri { get; set; }
        public string OwnerId { get; set; }
        public SpotifyItemType SpotifyItemType { get; set; }

        public MetaPanel()
        {
            DoubleBuffered = true;
            // ResizeRedraw repaints the whole panel on resize, because the artwork size and the
            // text widths both depend on ClientSize.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public void Clear()
        {
            // SpotifyItemType and Power are left as they are by Clear.
            KeyId = Uri = ContextUri = OwnerId = null;
            Title = Description = Tags = null;
            Artwork = null;
            Favorite = false;
        }

        public void SetToolTip(ToolTip toolTip, string text) => toolTip.SetToolTip(this, text);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Power) return;
            // The artwork is a square as tall as the panel less 2 px top and bottom: a 50 px panel
            // gives 46 by 46 artwork, and the text then starts at x = 2 + 46 + 6 = 54.
            int size = ClientSize.Height - 4, x = 2;
            if (Artwork != null)
            {
                e.Graphics.DrawImage(Artwork, 2, 2, size, size);
                x += size + 6;
            }
            // Keeps 20 px on the right for the heart when Favorite is set, otherwise a 2 px
            // margin.
            var bounds = new Rectangle(x, 2, ClientSize.Width - x - (Favorite ? 20 : 2), ClientSize.Height - 4);
            var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            foreach (var (text, font) in new[] { (Title, TitleFont), (Description, DescriptionFont), (Tags, TagsFont) })
            {
                TextRenderer.DrawText(e.Graphics, text, font, bounds, ForeColor, flags);
                // Each line moves down by its own font's height and the box shrinks by the same
                // amount. A line that is too wide ends in an ellipsis, and lines past the bottom
                // are clipped.
                bounds.Y += font.Height;
                bounds.Height -= font.Height;
            }
            if (Favorite)
            {
                // The heart is drawn in the title font at the top of the 20 px kept free on the
                // right.
                TextRenderer.DrawText(e.Graphics, "\u2665", TitleFont, new Point(ClientSize.Width - 20, 2), ForeColor);
            }
        }
    }

    /// <summary>
    /// A MetaPanel sized as a row of the queue and search lists.
    /// </summary>
    public class MetaPanel2 : MetaPanel
    {
        public MetaPanel2()
        {
            Height = 50;
            TitleFont = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold);
        }
    }
}
