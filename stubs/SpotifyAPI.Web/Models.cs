// Stand-in for SpotifyAPI.Web: the models (replies of the Web API) that the program reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpotifyAPI.Web.Models
{
    public class Error
    {
        /// <summary>
        /// Message only; the library's Error also carries the HTTP status.
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>Every reply; a failed call leaves the data empty and sets Error.</summary>
    public class BasicModel
    {
        public Error Error { get; set; }

        public bool HasError() => Error != null;
    }

    public class ListResponse<T> : BasicModel
    {
        public List<T> List { get; set; }
    }

    public class Paging<T> : BasicModel
    {
        public List<T> Items { get; set; }
        public int Total { get; set; }

        // The whole list this page was cut from and its place in it, for GetNextPage.
        internal List<T> All;
        internal int Offset, Limit;

        public bool HasNextPage() => Offset + Limit < Total;

        internal static Paging<T> Of(List<T> all, int offset, int limit) =>
            new Paging<T> { Items = all.Skip(offset).Take(limit).ToList(), Total = all.Count, All = all, Offset = offset, Limit = limit };
    }

    /// <summary>An image of an album, artist or playlist (named so it does not clash with System.Drawing.Image).</summary>
    public class SpotifyImage
    {
        /// <summary>
        /// Url only, without the Width and Height that the library's image model has.
        /// </summary>
        public string Url { get; set; }
    }

    public class PublicProfile
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }

    public class PrivateProfile : BasicModel
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }

    public class SimpleArtist
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class FullArtist : BasicModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        /// <summary>
        /// One string, where the library's FullArtist has a list of Genres.
        /// </summary>
        public string Genre { get; set; }
        public List<SpotifyImage> Images { get; set; }
    }

    public class SimpleAlbum
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public string ReleaseDate { get; set; }
        public List<SimpleArtist> Artists { get; set; }
        public List<SpotifyImage> Images { get; set; }
    }

    public class FullAlbum : BasicModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public string ReleaseDate { get; set; }
        public List<SimpleArtist> Artists { get; set; }
        public List<SpotifyImage> Images { get; set; }
        public Paging<SimpleTrack> Tracks { get; set; }
    }

    public class SimpleTrack
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public int DurationMs { get; set; }
        public List<SimpleArtist> Artists { get; set; }
    }

    public class FullTrack : BasicModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public int DurationMs { get; set; }
        public bool? IsPlayable { get; set; }
        public List<SimpleArtist> Artists { get; set; }
        public SimpleAlbum Album { get; set; }
    }

    public class SeveralTracks : BasicModel
    {
        public List<FullTrack> Tracks { get; set; }
    }

    public class SavedTrack
    {
        public FullTrack Track { get; set; }
    }

    public class SavedAlbum
    {
        public FullAlbum Album { get; set; }
    }

    public class PlaylistTrack
    {
        public FullTrack Track { get; set; }
    }

    public class PlaylistTrackCollection
    {
        public int Total { get; set; }
    }

    public class SimplePlaylist
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public PublicProfile Owner { get; set; }
        public List<SpotifyImage> Images { get; set; }
        public PlaylistTrackCollection Tracks { get; set; }
    }

    public class FullPlaylist : BasicModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Uri { get; set; }
        public PublicProfile Owner { get; set; }
        public List<SpotifyImage> Images { get; set; }
        public Paging<PlaylistTrack> Tracks { get; set; }
    }

    public class FeaturedPlaylists : BasicModel
    {
        public Paging<SimplePlaylist> Playlists { get; set; }
    }

    public class SearchItem : BasicModel
    {
        public Paging<FullTrack> Tracks { get; set; }
        public Paging<SimpleAlbum> Albums { get; set; }
        public Paging<FullArtist> Artists { get; set; }
        public Paging<SimplePlaylist> Playlists { get; set; }
    }

    public class Device
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsActive { get; set; }
        public int VolumePercent { get; set; }
    }

    public class AvailabeDevices : BasicModel
    {
        public List<Device> Devices { get; set; }
    }

    public class Context
    {
        public string Type { get; set; }
        public string Uri { get; set; }
    }

    public class PlaybackContext : BasicModel
    {
        public Device Device { get; set; }
        public Context Context { get; set; }
        public FullTrack Item { get; set; }
        public int ProgressMs { get; set; }
        public bool IsPlaying { get; set; }
        public bool ShuffleState { get; set; }
        public Enums.RepeatState RepeatState { get; set; }
        /// <summary>Seconds to wait after a rate-limited reply; 0 otherwise.</summary>
        public int RetryAfter { get; set; }
    }

    public class Token
    {
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public double ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
        public DateTime CreateDate { get; set; }

        public bool IsExpired() => CreateDate.AddSeconds(ExpiresIn) <= DateTime.Now;
    }
}
