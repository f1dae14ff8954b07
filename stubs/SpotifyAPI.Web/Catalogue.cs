// Stand-in for SpotifyAPI.Web: the service's catalogue and the user's library, kept in memory from
// catalogue.json beside this assembly. Saves and follows change it for the rest of the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SpotifyAPI.Web.Models;

namespace SpotifyAPI.Web
{
    internal class Catalogue
    {
        public static readonly Catalogue Current = Load();

        public PrivateProfile Profile { get; set; }
        public List<Device> Devices { get; set; }
        public List<FullArtist> Artists { get; set; }
        public List<CatalogueAlbum> Albums { get; set; }
        public List<CataloguePlaylist> Playlists { get; set; }
        public List<string> SavedTracks { get; set; }
        public List<string> SavedAlbums { get; set; }
        public List<string> FollowedPlaylists { get; set; }
        public List<string> FollowedArtists { get; set; }

        /// <summary>Every album's tracks, with their artists and album filled in.</summary>
        [JsonIgnore] public List<FullTrack> Tracks = new List<FullTrack>();

        static Catalogue Load()
        {
            // Beside the assembly where it was built to, also when the runner runs a shadow copy of it.
            var file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Catalogue).Assembly.CodeBase).LocalPath), "catalogue.json");
            var catalogue = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(file));
            catalogue.Artists.ForEach(a => a.Uri = "spotify:artist:" + a.Id);
            foreach (var album in catalogue.Albums)
            {
                album.Simple = new SimpleAlbum
                {
                    Id = album.Id,
                    Name = album.Name,
                    Uri = "spotify:album:" + album.Id,
                    ReleaseDate = album.ReleaseDate,
                    Artists = catalogue.ArtistsOf(album.ArtistIds),
                    Images = album.Images
                };
                catalogue.Tracks.AddRange(album.Tracks.Select(t => new FullTrack
                {
                    Id = t.Id,
                    Name = t.Name,
                    Uri = "spotify:track:" + t.Id,
                    DurationMs = t.DurationMs,
                    Artists = catalogue.ArtistsOf(t.ArtistIds ?? album.ArtistIds),
                    Album = album.Simple
                }));
            }
            return catalogue;
        }

        /// <summary>A copy, as a reply read off the wire would be; also turns a Full model into its Simple one.</summary>
        public static T As<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        List<SimpleArtist> ArtistsOf(List<string> ids) =>
            ids.Select(id => new SimpleArtist { Id = id, Name = Artists.First(a => a.Id == id).Name }).ToList();

        public FullTrack Track(string uriOrId) => Tracks.FirstOrDefault(t => t.Id == LastPart(uriOrId));

        /// <summary>The known tracks among the given ids or uris.</summary>
        public List<FullTrack> TracksOf(IEnumerable<string> ids) => ids.Select(Track).Where(t => t != null).ToList();

        public FullArtist Artist(string id) => As<FullArtist>(Artists.FirstOrDefault(a => a.Id == id));

        public FullAlbum Album(string id)
        {
            var album = Albums.FirstOrDefault(a => a.Id == id);
            if (album == null)
                return null;
            var full = As<FullAlbum>(album.Simple);
            full.Tracks = Paging<SimpleTrack>.Of(Tracks.Where(t => t.Album.Id == id).Select(As<SimpleTrack>).ToList(), 0, 50);
            return full;
        }

        public SimplePlaylist SimplePlaylistOf(CataloguePlaylist playlist)
        {
            var simple = As<SimplePlaylist>(playlist);
            simple.Tracks = new PlaylistTrackCollection { Total = playlist.TrackIds.Count };
            return simple;
        }

        /// <summary>The playlist; its tracks are left out when fields names others only (e.g. "name,id").</summary>
        public FullPlaylist Playlist(string id, string fields)
        {
            var playlist = Playlists.FirstOrDefault(p => p.Id == id);
            if (playlist == null)
                return null;
            var full = As<FullPlaylist>(playlist);
            // Every other field comes back whatever fields names, whereas the Web API returns only
            // the fields listed.
            if (string.IsNullOrEmpty(fields) || fields.Contains("tracks"))
                full.Tracks = Paging<PlaylistTrack>.Of(TracksOf(playlist.TrackIds).Select(t => new PlaylistTrack { Track = As<FullTrack>(t) }).ToList(), 0, 100);
            return full;
        }

        /// <summary>
        /// Takes the first ten in catalogue order, where the Web API ranks an artist's top tracks
        /// by popularity.
        /// </summary>
        public List<FullTrack> TopTracks(string artistId) => Tracks.Where(t => t.Artists.Any(a => a.Id == artistId)).Take(10).ToList();

        public static string LastPart(string uri) => uri.Substring(uri.LastIndexOf(':') + 1);

        /// <summary>"album", "artist", "playlist", or "collection" for the user's saved tracks (spotify:user:ID:collection).</summary>
        public static string ContextType(string uri)
        {
            var parts = uri.Split(':');
            return LastPart(uri) == "collection" ? "collection" : parts[parts.Length - 2];
        }

        /// <summary>The tracks a context plays, in order; empty for an unknown one.</summary>
        public List<FullTrack> ContextTracks(string uri)
        {
            string id = LastPart(uri);
            switch (ContextType(uri))
            {
                case "album": return Tracks.Where(t => t.Album.Id == id).ToList();
                case "artist": return TopTracks(id);
                case "playlist": return TracksOf(Playlists.Where(p => p.Id == id).SelectMany(p => p.TrackIds));
                case "collection": return TracksOf(SavedTracks);
            }
            return new List<FullTrack>();
        }

        public SearchItem Search(string q, int limit, int offset)
        {
            // A plain case-insensitive substring match on the name. The Spotify Web API also
            // searches other fields and reads filters such as artist: or year: inside the query.
            bool match(string name) => name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
            return new SearchItem
            {
                Tracks = Paging<FullTrack>.Of(Tracks.Where(t => match(t.Name)).Select(As<FullTrack>).ToList(), offset, limit),
                Albums = Paging<SimpleAlbum>.Of(Albums.Where(a => match(a.Name)).Select(a => As<SimpleAlbum>(a.Simple)).ToList(), offset, limit),
                Artists = Paging<FullArtist>.Of(Artists.Where(a => match(a.Name)).Select(As<FullArtist>).ToList(), offset, limit),
                Playlists = Paging<SimplePlaylist>.Of(Playlists.Where(p => match(p.Name)).Select(SimplePlaylistOf).ToList(), offset, limit)
            };
        }
    }

    internal class CatalogueAlbum
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ReleaseDate { get; set; }
        public List<string> ArtistIds { get; set; }
        public List<SpotifyImage> Images { get; set; }
        public List<CatalogueTrack> Tracks { get; set; }
        [JsonIgnore] public SimpleAlbum Simple;
    }

    internal class CatalogueTrack
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int DurationMs { get; set; }
        /// <summary>When missing, the album's artists.</summary>
        public List<string> ArtistIds { get; set; }
    }

    internal class CataloguePlaylist
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public PublicProfile Owner { get; set; }
        public List<SpotifyImage> Images { get; set; }
        public List<string> TrackIds { get; set; }
        public bool Featured { get; set; }
        public string Uri => "spotify:playlist:" + Id;
    }
}
