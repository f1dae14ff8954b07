// Stand-in for SpotifyAPI.Web: Util.GetStringAttribute, the text the Web API uses for an enum value.
using System;

namespace SpotifyAPI.Web
{
    public static class Util
    {
        /// <summary>
        /// The lower-case name of the value, e.g. RepeatState.Context gives "context"; the flags of
        /// a combined value are joined with separator.
        /// </summary>
        public static string GetStringAttribute<T>(this T en, string separator = "") where T : struct, IConvertible
        {
            return string.Join(separator, en.ToString().ToLower().Split(new[] { ", " }, StringSplitOptions.None));
        }
    }
}
