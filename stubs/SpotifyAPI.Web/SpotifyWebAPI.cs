// Stand-in for SpotifyAPI.Web: the Web API client. Each call goes to the in-memory service
// (Catalogue, Player) with the access token, and a missing or expired token answers an Error.
// Like the service, it limits the calls in each 30 s window, to $SPOTIFY_RATE_LIMIT calls (no
// limit when unset).
using System;
using System.Collections.Generic;
using System.Linq;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;

namespace SpotifyAPI.Web
{
    public class SpotifyWebAPI
    {
        public string AccessToken { get; set; }
        public string TokenType { get; set; }

        static Catalogue Catalogue => Catalogue.Current;
        static Player Player => Player.Current;

        static readonly int RateLimit = int.TryParse(Environment.GetEnvironmentVariable("SPOTIFY_RATE_LIMIT"), out int limit) ? limit : int.MaxValue;
        static readonly TimeSpan RateWindow = TimeSpan.FromSeconds(30);
        static DateTime windowStart;
        static int windowCalls;

        /// <summary>
        /// The reply to a call: the Error for a bad token, "API rate limit exceeded" past the rate
        /// limit (a playback reply also carries the seconds to wait), or what the service makes of
        /// it ("Not found" when it finds nothing).
        /// </summary>
        T Call<T>(Func<T> call) where T : BasicModel, new()
        {
            var error = SignIn.Check(AccessToken);
            if (error != null)
                return new T { Error = error };
            lock (Catalogue)
            {
                int wait = RetryAfter();
                if (wait > 0)
                {
                    var limited = new T { Error = new Error { Message = "API rate limit exceeded" } };
                    if (limited is PlaybackContext playback)
                        playback.RetryAfter = wait;
                    return limited;
                }
                return call() ?? new T { Error = new Error { Message = "Not found" } };
            }
        }

        /// <summary>Whole seconds until the next window when this one is used up; 0 counts this call in.</summary>
        static int RetryAfter()
        {
            var now = DateTime.UtcNow;
            if (now - windowStart >= RateWindow)
            {
                windowStart = now;
                windowCalls = 0;
            }
            if (windowCalls >= RateLimit)
                return Math.Max(1, (int)Math.Ceiling((windowStart + RateWindow - now).TotalSeconds));
            windowCalls++;
            return 0;
        }

        BasicModel Command(Func<Error> command) => Call(() => new BasicModel { Error = command() });

        // Profile and library

        public PrivateProfile GetPrivateProfile() => Call(() => Catalogue.As<PrivateProfile>(Catalogue.Profile));

        public Paging<T> GetNextPage<T>(Paging<T> paging) => Call(() => Paging<T>.Of(paging.All, paging.Offset + paging.Limit, paging.Limit));

        /// <summary>The playlists the user owns, and for the signed-in user also those followed.</summary>
        public Paging<SimplePlaylist> GetUserPlaylists(string userId, int limit = 20, int offset = 0) => Call(() =>
            Paging<SimplePlaylist>.Of(Catalogue.Playlists
                .Where(p => p.Owner.Id == userId || (userId == Catalogue.Profile.Id && Catalogue.FollowedPlaylists.Contains(p.Id)))
                .Select(Catalogue.SimplePlaylistOf).ToList(), offset, limit));

        public FeaturedPlaylists GetFeaturedPlaylists(string locale = "", string country = "", DateTime timestamp = default(DateTime), int limit = 20, int offset = 0) => Call(() =>
            new FeaturedPlaylists { Playlists = Paging<SimplePlaylist>.Of(Catalogue.Playlists.Where(p => p.Featured).Select(Catalogue.SimplePlaylistOf).ToList(), offset, limit) });

        public Paging<SavedTrack> GetSavedTracks(int limit = 20, int offset = 0, string market = "") => Call(() =>
            Paging<SavedTrack>.Of(Catalogue.TracksOf(Catalogue.SavedTracks).Select(t => new SavedTrack { Track = Catalogue.As<FullTrack>(t) }).ToList(), offset, limit));

        public Paging<SavedAlbum> GetSavedAlbums(int limit = 20, int offset = 0, string market = "") => Call(() =>
            Paging<SavedAlbum>.Of(Catalogue.SavedAlbums.Select(Catalogue.Album).Where(a => a != null).Select(a => new SavedAlbum { Album = a }).ToList(), offset, limit));

        public ListResponse<bool> CheckSavedTracks(List<string> ids) => Call(() => Contains(Catalogue.SavedTracks, ids));

        public ListResponse<bool> CheckSavedAlbums(List<string> ids) => Call(() => Contains(Catalogue.SavedAlbums, ids));

        public BasicModel SaveTrack(string id) => Command(() => Add(Catalogue.SavedTracks, id));

        public BasicModel RemoveSavedTrack(string id) => Command(() => Remove(Catalogue.SavedTracks, new List<string> { id }));

        public BasicModel SaveAlbum(string id) => Command(() => Add(Catalogue.SavedAlbums, id));

        public BasicModel RemoveSavedAlbums(List<string> ids) => Command(() => Remove(Catalogue.SavedAlbums, ids));

        public BasicModel Follow(FollowType followType, string id) => Command(() => Add(Catalogue.FollowedArtists, id));

        public BasicModel Unfollow(FollowType followType, string id) => Command(() => Remove(Catalogue.FollowedArtists, new List<string> { id }));

        public ListResponse<bool> IsFollowing(FollowType followType, List<string> ids) => Call(() => Contains(Catalogue.FollowedArtists, ids));

        public BasicModel FollowPlaylist(string playlistId, bool showPublic = true) => Command(() => Add(Catalogue.FollowedPlaylists, playlistId));

        public BasicModel UnfollowPlaylist(string playlistId) => Command(() => Remove(Catalogue.FollowedPlaylists, new List<string> { playlistId }));

        /// <summary>For each user id, whether that user follows the playlist; only the signed-in user follows any.</summary>
        public ListResponse<bool> IsFollowingPlaylist(string playlistId, List<string> ids) => Call(() =>
            new ListResponse<bool> { List = ids.Select(id => id == Catalogue.Profile.Id && Catalogue.FollowedPlaylists.Contains(playlistId)).ToList() });

        // Catalogue

        public FullTrack GetTrack(string id, string market = "") => Call(() => Catalogue.As<FullTrack>(Catalogue.Track(id)));

        public FullAlbum GetAlbum(string id, string market = "") => Call(() => Catalogue.Album(id));

        public FullArtist GetArtist(string id) => Call(() => Catalogue.Artist(id));

        public SeveralTracks GetArtistsTopTracks(string id, string country) => Call(() =>
            new SeveralTracks { Tracks = Catalogue.TopTracks(id).Select(Catalogue.As<FullTrack>).ToList() });

        public FullPlaylist GetPlaylist(string playlistId, string fields = "", string market = "") => Call(() => Catalogue.Playlist(playlistId, fields));

        public SearchItem SearchItems(string q, SearchType type, int limit = 20, int offset = 0, string market = "") => Call(() => Catalogue.Search(q, limit, offset));

        // Player

        public AvailabeDevices GetDevices() => Call(() => new AvailabeDevices { Devices = Catalogue.As<List<Device>>(Catalogue.Devices) });

        public PlaybackContext GetPlayback(string market = "") => Call(() => Player.State());

        /// <summary>offset is the uri of the track to start at.</summary>
        public BasicModel ResumePlayback(string deviceId = "", string contextUri = "", List<string> uris = null, string offset = "", int positionMs = 0) =>
            Command(() => Player.Play(deviceId, contextUri, uris, offset, 0, positionMs));

        /// <summary>offset is the number of the track to start at.</summary>
        public BasicModel ResumePlayback(string deviceId, string contextUri, List<string> uris, int? offset, int positionMs = 0) =>
            Command(() => Player.Play(deviceId, contextUri, uris, null, offset ?? 0, positionMs));

        public BasicModel PausePlayback(string deviceId = "") => Command(() => Player.Pause());

        public BasicModel SkipPlaybackToNext(string deviceId = "") => Command(() => Player.Skip(1));

        public BasicModel SkipPlaybackToPrevious(string deviceId = "") => Command(() => Player.Skip(-1));

        public BasicModel SetShuffle(bool shuffle, string deviceId = "") => Command(() => Player.SetShuffle(shuffle));

        public BasicModel SetRepeatMode(RepeatState state, string deviceId = "") => Command(() => Player.SetRepeat(state));

        public BasicModel SetVolume(int volumePercent, string deviceId = "") => Command(() => Player.SetVolume(volumePercent));

        public BasicModel TransferPlayback(string deviceId, bool play = false) => Command(() => Player.Transfer(deviceId, play));

        static ListResponse<bool> Contains(List<string> saved, List<string> ids) => new ListResponse<bool> { List = ids.Select(saved.Contains).ToList() };

        /// <summary>Puts id first, as the most recently added.</summary>
        static Error Add(List<string> saved, string id)
        {
            saved.Remove(id);
            saved.Insert(0, id);
            return null;
        }

        static Error Remove(List<string> saved, List<string> ids)
        {
            saved.RemoveAll(ids.Contains);
            return null;
        }
    }
}
