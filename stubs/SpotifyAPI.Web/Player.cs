// Stand-in for SpotifyAPI.Web: the service's one player (device, context, track, position, play
// state, shuffle, repeat, volume). The position moves on with the clock while playing.
using System;
using System.Collections.Generic;
using System.Linq;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;

namespace SpotifyAPI.Web
{
    internal class Player
    {
        public static readonly Player Current = new Player();

        List<FullTrack> tracks = new List<FullTrack>();
        string contextUri;
        int index, position;
        DateTime since = DateTime.UtcNow;
        bool playing, shuffle;
        RepeatState repeat = RepeatState.Off;
        readonly Random random = new Random();

        static Catalogue Catalogue => Catalogue.Current;
        static Device Active => Catalogue.Devices.FirstOrDefault(d => d.IsActive);
        FullTrack Track => index < tracks.Count ? tracks[index] : null;

        public PlaybackContext State()
        {
            Advance();
            return new PlaybackContext
            {
                Device = Catalogue.As<Device>(Active),
                Context = contextUri == null ? null : new Context { Uri = contextUri, Type = Catalogue.ContextType(contextUri) },
                Item = Catalogue.As<FullTrack>(Track),
                ProgressMs = position,
                IsPlaying = playing,
                ShuffleState = shuffle,
                RepeatState = repeat
            };
        }

        /// <summary>
        /// Plays on deviceId (or the active device): a context from the track offsetUri or number
        /// offsetIndex, else the uris, else the single track offsetUri, at positionMs; with none
        /// of them it resumes where it was.
        /// </summary>
        public Error Play(string deviceId, string contextUri, List<string> uris, string offsetUri, int offsetIndex, int positionMs)
        {
            if (!string.IsNullOrEmpty(deviceId))
            {
                var error = Transfer(deviceId, false);
                if (error != null)
                    return error;
            }
            return Command(() =>
            {
                var list = !string.IsNullOrEmpty(contextUri) ? Catalogue.ContextTracks(contextUri)
                    : uris != null ? Catalogue.TracksOf(uris)
                    : !string.IsNullOrEmpty(offsetUri) ? Catalogue.TracksOf(new[] { offsetUri })
                    : null;
                if (list != null)
                {
                    if (list.Count == 0)
                        return new Error { Message = "Context not found" };
                    int start = string.IsNullOrEmpty(offsetUri) ? offsetIndex : list.FindIndex(t => t.Uri == offsetUri);
                    tracks = list;
                    this.contextUri = string.IsNullOrEmpty(contextUri) ? null : contextUri;
                    index = Math.Max(0, Math.Min(start, list.Count - 1));
                    position = positionMs;
                }
                playing = Track != null;
                return null;
            });
        }

        public Error Pause() => Command(() => { playing = false; return null; });

        /// <summary>+1 for the next track, -1 for the previous one.</summary>
        public Error Skip(int delta) => Command(() => { Step(delta); position = 0; return null; });

        public Error SetShuffle(bool state) => Command(() => { shuffle = state; return null; });

        public Error SetRepeat(RepeatState state) => Command(() => { repeat = state; return null; });

        public Error SetVolume(int volumePercent) => Command(() => { Active.VolumePercent = volumePercent; return null; });

        public Error Transfer(string deviceId, bool play)
        {
            var device = Catalogue.Devices.FirstOrDefault(d => d.Id == deviceId);
            if (device == null)
                return new Error { Message = "Device not found" };
            Advance();
            Catalogue.Devices.ForEach(d => d.IsActive = d == device);
            if (play)
                playing = Track != null;
            return null;
        }

        /// <summary>Runs a player command once the position is brought up to now; it needs an active device.</summary>
        Error Command(Func<Error> command)
        {
            if (Active == null)
                return new Error { Message = "Player command failed: No active device found" };
            Advance();
            return command();
        }

        /// <summary>Moves the position on by the time since the last look, through the following tracks.</summary>
        void Advance()
        {
            var now = DateTime.UtcNow;
            if (playing)
                position += (int)(now - since).TotalMilliseconds;
            since = now;
            while (playing && Track != null && Track.DurationMs > 0 && position >= Track.DurationMs)
            {
                position -= Track.DurationMs;
                if (repeat != RepeatState.Track)
                {
                    Step(1);
                    if (!playing)
                        position = 0;
                }
            }
        }

        /// <summary>
        /// Goes to another track of the context (a random one going forward with shuffle on). Past
        /// the last one it goes back to the first, and stops unless repeat is Context.
        /// </summary>
        void Step(int delta)
        {
            if (tracks.Count == 0)
                return;
            int next = shuffle && delta > 0 && tracks.Count > 1 ? (index + random.Next(1, tracks.Count)) % tracks.Count : index + delta;
            if (next >= tracks.Count)
            {
                next = 0;
                playing &= repeat == RepeatState.Context;
            }
            index = Math.Max(0, next);
        }
    }
}
