using System;

namespace FSRadio
{
    /// <summary>
    /// The Spotify track playing, as sent to the panels. progressms was read at checkTime (UTC).
    /// </summary>
    public class SpotifyTrack
    {
        public string id { get; set; }
        /// <summary>Empty, not null, on a new track: the playback check compares it with the playing one.</summary>
        public string uri { get; set; } = string.Empty;
        public string title { get; set; }
        public string artist { get; set; }
        public string album { get; set; }
        public string date { get; set; }
        public string favicon { get; set; }
        public bool liked { get; set; }
        public int durationms { get; set; }
        public int progressms { get; set; }
        public DateTime? checkTime { get; set; }

        public SpotifyTrack()
        {
        }

        /// <summary>
        /// A null parent leaves every property at its default.
        /// </summary>
        public SpotifyTrack(SpotifyTrack parent)
        {
            if (parent != null)
                PropertyCopier<SpotifyTrack, SpotifyTrack>.Copy(parent, this);
        }

        /// <summary>
        /// The same track: id and uri match, whatever the position or liked state.
        /// </summary>
        public bool Equals(SpotifyTrack other)
        {
            return other != null && id == other.id && uri == other.uri;
        }
    }
}
