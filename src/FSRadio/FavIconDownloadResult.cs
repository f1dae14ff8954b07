using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// A downloaded artwork and the list item (radio or Spotify) it belongs to.
    /// </summary>
    public class FavIconDownloadResult
    {
        public ListViewItem item { get; set; }
        public Image image { get; set; }
    }
}
