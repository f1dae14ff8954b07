/*
 * Wraps a Spotify Web API model object in a list view row so the row can report that object's Id
 * and Name. SpotifyItemType picks which pair of simple and full model classes to test, and the
 * stored object's exact runtime class then picks the cast. Id and Title walk the same branches and
 * differ only in the property they read. Both are computed on every get from whatever SpotifyItem
 * holds at that moment, so nothing is cached.
 */
using SpotifyAPI.Web.Models;
using System.Windows.Forms;

public class SpotifyListViewItem : ListViewItem
{
    /// <summary>
    /// Id and Title return a non-empty result only if this is one of the simple or full model
    /// classes that match SpotifyItemType. It must not be null while SpotifyItemType is Track,
    /// Playlist, Artist or Album, because GetType is called on it in those cases.
    /// </summary>
    public object SpotifyItem { get; set; }
    public SpotifyItemType SpotifyItemType { get; set; }

    public int ItemIndex
    {
        get; set;
    }

    public string Id
    {
        get {
            // The check uses exact GetType equality, so a subclass of any listed model class falls
            // through to the break and yields an empty string. For example, a FullTrack stored
            // under Playlist matches neither playlist class and also returns empty.
            switch (this.SpotifyItemType)
            {
                case SpotifyItemType.Track:
                    if (SpotifyItem.GetType() == typeof(SimpleTrack))
                    {
                        return ((SimpleTrack)SpotifyItem).Id;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullTrack))
                    {
                        return ((FullTrack)SpotifyItem).Id;
                    }
                    break;
                case SpotifyItemType.Playlist:
                    if (SpotifyItem.GetType() == typeof(SimplePlaylist))
                    {
                        return ((SimplePlaylist)SpotifyItem).Id;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullPlaylist))
                    {
                        return ((FullPlaylist)SpotifyItem).Id;
                    }
                    break;
                case SpotifyItemType.Artist:
                    if (SpotifyItem.GetType() == typeof(SimpleArtist))
                    {
                        return ((SimpleArtist)SpotifyItem).Id;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullArtist))
                    {
                        return ((FullArtist)SpotifyItem).Id;
                    }
                    break;
                case SpotifyItemType.Album:
                    if (SpotifyItem.GetType() == typeof(SimpleAlbum))
                    {
                        return ((SimpleAlbum)SpotifyItem).Id;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullAlbum))
                    {
                        return ((FullAlbum)SpotifyItem).Id;
                    }
                    break;
            }

            // Reached when the stored class does not match its case, or when SpotifyItemType has a
            // value with no case here.
            return string.Empty;
        }
    }

    public string Title
    {
        get
        {
            // Uses the same branching as Id but reads Name, and returns an empty string under the
            // same mismatch conditions.
            switch (this.SpotifyItemType)
            {
                case SpotifyItemType.Track:
                    if (SpotifyItem.GetType() == typeof(SimpleTrack))
                    {
                        return ((SimpleTrack)SpotifyItem).Name;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullTrack))
                    {
                        return ((FullTrack)SpotifyItem).Name;
                    }
                    break;
                case SpotifyItemType.Playlist:
                    if (SpotifyItem.GetType() == typeof(SimplePlaylist))
                    {
                        return ((SimplePlaylist)SpotifyItem).Name;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullPlaylist))
                    {
                        return ((FullPlaylist)SpotifyItem).Name;
                    }
                    break;
                case SpotifyItemType.Artist:
                    if (SpotifyItem.GetType() == typeof(SimpleArtist))
                    {
                        return ((SimpleArtist)SpotifyItem).Name;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullArtist))
                    {
                        return ((FullArtist)SpotifyItem).Name;
                    }
                    break;
                case SpotifyItemType.Album:
                    if (SpotifyItem.GetType() == typeof(SimpleAlbum))
                    {
                        return ((SimpleAlbum)SpotifyItem).Name;
                    }
                    else if (SpotifyItem.GetType() == typeof(FullAlbum))
                    {
                        return ((FullAlbum)SpotifyItem).Name;
                    }
                    break;
            }

            return string.Empty;
        }
    }
}
