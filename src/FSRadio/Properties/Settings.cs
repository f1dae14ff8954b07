using System.Configuration;

namespace FSRadio.Properties
{
    /// <summary>
    /// The user's Spotify sign-in and the colour dialog's custom colours, kept in the user's
    /// configuration file; everything else is kept by AppSettings.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        public SpotifyAPI.Web.Models.Token Token
        {
            get => (SpotifyAPI.Web.Models.Token)this[nameof(Token)];
            set => this[nameof(Token)] = value;
        }

        [UserScopedSetting]
        public int[] CustomColors
        {
            get => (int[])this[nameof(CustomColors)];
            set => this[nameof(CustomColors)] = value;
        }
    }
}
