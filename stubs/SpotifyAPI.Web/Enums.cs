// Stand-in for SpotifyAPI.Web: the enums the program passes to the Web API and the sign-in.
using System;

namespace SpotifyAPI.Web.Enums
{
    public enum RepeatState
    {
        Track,
        Context,
        Off
    }

    public enum FollowType
    {
        Artist
    }

    public enum SearchType
    {
        All
    }

    [Flags]
    public enum Scope
    {
        PlaylistReadPrivate = 1,
        PlaylistReadCollaborative = 2,
        PlaylistModifyPublic = 4,
        PlaylistModifyPrivate = 8,
        UserReadPrivate = 16,
        UserLibraryRead = 32,
        UserLibraryModify = 64,
        UserFollowRead = 128,
        UserFollowModify = 256,
        UserTopRead = 512,
        UserReadPlaybackState = 1024,
        UserModifyPlaybackState = 2048,
        UserReadCurrentlyPlaying = 4096
    }
}
