/*
 * Applies the settings panel to the running app when the save button is clicked. Each control is
 * compared with the stored value in Settings or AppSettings, and mostly only a changed value
 * triggers its side effects: Spotify credential reset, plugin install or removal, REST updates,
 * map layer toggles and socket messages. Joystick bindings are copied from the Tag of each capture
 * button into three parallel binding sets, and FIP panel checkboxes become FIPBinding entries that
 * add, update or remove the FIPRadio page on each device. Map and weather changes set two flags
 * acted on near the end, after the OpenAIP and OpenWeatherMap options in RadioStatus.gps are
 * rebuilt. The panel is hidden last and ConfigureSpotifyAuthentication runs on every save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Click handler that runs the whole save in one pass on the UI thread. The order of
        /// sections matters where a later step reads a value written earlier: the OpenAIP and
        /// OpenWeatherMap options read the token and key stored just before them, btnWeather reads
        /// both weather keys, and the final Spotify call sees the token cleared at the start.
        /// </summary>
        private void btnSaveSettings_Click(System.Object sender, System.EventArgs e)
        {
            // A stored ClientID of null is compared as an empty string, so an empty box over a
            // null ClientID is not a change. SecretID is compared as stored, and a null SecretID
            // never equals the box text, so that case always counts as a change.
            if (!tbClientID.Text.Equals(Settings.ClientID ?? "") || !tbSecretID.Text.Equals(Settings.SecretID))
            {
                // New credentials invalidate the current session. The check flag, timer, token and
                // authenticating flag are all cleared, so the ConfigureSpotifyAuthentication call
                // at the end of the method runs with no token from the old credentials.
                IsCheckingSpotify = false;

                Settings.ClientID = tbClientID.Text;
                Settings.SecretID = tbSecretID.Text;

                timerSpotify.Enabled = false;
                Token         = null;
                isAuthenticating = false;
            }
            // Read after the credentials above are stored, so the status reflects the values just
            // saved.
            RadioStatus.spotify.configured = IsConfigured;

            // Only turning the option on sets WaitForFlightSim; turning it off leaves that flag as
            // it is and just stores the setting.
            if (Settings.ShutDownWithMSFS != chkShutDownWithMSFS.Checked)
            {
                if (chkShutDownWithMSFS.Checked)
                {
                    WaitForFlightSim = true;
                }

                Settings.ShutDownWithMSFS = chkShutDownWithMSFS.Checked;
            }

            // The three editions are checked separately. Checked: InstallToMSFS runs if any
            // edition reports NotInstalled. Unchecked: UninstallFromMSFS runs if any edition
            // reports PluginInstalled. The check runs on every save, not only when the box
            // changes, so a plugin removed by hand is put back on the next save while the box
            // stays checked.
            if (chkStartWithMSFS.Checked)
            {
                if (Tools.IsPluginInstalled(MSFSEdition.Microsoft2020) == PluginInstalled.NotInstalled ||
                    Tools.IsPluginInstalled(MSFSEdition.Steam2020) == PluginInstalled.NotInstalled ||
                    Tools.IsPluginInstalled(MSFSEdition.Microsoft2024) == PluginInstalled.NotInstalled)
                {
                    Tools.InstallToMSFS();
                }
            }
            else
            {
                if (Tools.IsPluginInstalled(MSFSEdition.Microsoft2020) == PluginInstalled.PluginInstalled || Tools.IsPluginInstalled(MSFSEdition.Steam2020) == PluginInstalled.PluginInstalled || Tools.IsPluginInstalled(MSFSEdition.Microsoft2024) == PluginInstalled.PluginInstalled)
                {
                    Tools.UninstallFromMSFS();
                }
            }

            // The callsign is stored upper-cased and compared in that form, so "ab123" over a
            // stored "AB123" is no change and sends nothing. Only a real change is pushed through
            // RestController.UpdateCallsign.
            if (Settings.Callsign != tbCallsign.Text.ToUpper())
            {
                Settings.Callsign = tbCallsign.Text.ToUpper();
                RestController.UpdateCallsign(Settings.Callsign);
            }

            // Email is handled like the callsign but lower-cased: "Pilot@Mail" over a stored
            // "pilot@mail" counts as unchanged and no update is sent.
            if (Settings.Email != txtEmail.Text.ToLower())
            {
                Settings.Email = txtEmail.Text.ToLower();
                RestController.UpdateEmail(Settings.Email);
            }

            // Turning the effect on starts radioDistanceEffectBackgroundWorker; RunWorkerAsync
            // throws InvalidOperationException if that worker is still busy. Turning it off calls
            // SetRadioMute with both arguments false. FilterStations(true) runs in both cases, so
            // the station list follows the new setting.
            if (Settings.EnableRadioDistanceFailureEffect != chkEnableRadioDistanceFailureEffect.Checked)
            {
                Settings.EnableRadioDistanceFailureEffect = chkEnableRadioDistanceFailureEffect.Checked;
                if (Settings.EnableRadioDistanceFailureEffect)
                {
                    radioDistanceEffectBackgroundWorker.RunWorkerAsync(null);
                }
                else
                {
                    SetRadioMute(false, false);
                }
                FilterStations(true);
            }

            // The setting is copied into RadioStatus.gps so the socket status matches it. Off
            // removes every AI aircraft marker; on first sends the cached AiTrafficJson over the
            // socket, then shows the aircraft on the map.
            if (Settings.ShowAiAircraft != chkShowAiAircraft.Checked)
            {
                Settings.ShowAiAircraft = chkShowAiAircraft.Checked;
                RadioStatus.gps.showAiTraffic = Settings.ShowAiAircraft;

                if (!Settings.ShowAiAircraft)
                {
                    RemoveAllAiAircraft(false);
                }
                else
                {
                    SendSocketData(EventType.AIFlights, AiTrafficJson, false);
                    ShowAllAiAircraft(true);
                }
            }

            // FlightShare and VATSIM options and the VATSIM ID are read and saved only for admin
            // users; for others these controls leave the stored values untouched.
            if (User.IsAdmin)
            {
                // Empty text, or text that is not an Int32, stores 0.
                Settings.VatSimID = int.TryParse(tbVatSimId.Text, out int vatSimId) ? vatSimId : 0;

                // Turning FlightShare off clears IsFetchingFlightShare before the aircraft are
                // removed. Turning it on sends the cached FlightShareJson, then calls
                // LoadFlightShare and ShowAllFlightShareAircraft in that order.
                if (Settings.ShowFlightShareAircraft != chkShowFlightShareAircraft.Checked)
                {
                    Settings.ShowFlightShareAircraft = chkShowFlightShareAircraft.Checked;
                    RadioStatus.gps.showFlightShare = Settings.ShowFlightShareAircraft;

                    if (!Settings.ShowFlightShareAircraft)
                    {
                        IsFetchingFlightShare = false;
                        RemoveAllFlightShareAircraft();
                    }
                    else
                    {
                        SendSocketData(EventType.FlightShareFlights, FlightShareJson, false);
                        LoadFlightShare();
                        ShowAllFlightShareAircraft();
                    }
                }

                // Same sequence as FlightShare: off clears IsFetchingVatSim and removes the
                // aircraft; on sends the cached VatSimJson, then loads and shows VATSIM traffic.
                if (Settings.ShowVatSimAircraft != chkShowVatSimAircraft.Checked)
                {
                    Settings.ShowVatSimAircraft = chkShowVatSimAircraft.Checked;
                    RadioStatus.gps.showVatSim = Settings.ShowVatSimAircraft;

                    if (!Settings.ShowVatSimAircraft)
                    {
                        IsFetchingVatSim = false;
                        RemoveAllVatSimAircraft();
                    }
                    else
                    {
                        SendSocketData(EventType.VATSIMFlights, VatSimJson, false);
                        LoadVatSim();
                        ShowAllVatSimAircraft();
                    }
                }
            }

            // These flags are copied on every save without a change check; nothing else here
            // reacts to them, so no side effect is triggered.
            Settings.CloseLilNavMapOnQuit              = chkCloseLilNavMapOnQuit.Checked;
            Settings.CloseHypeOnQuit                   = chkCloseHypeOnQuit.Checked;
            Settings.CloseEFBConnectOnQuit             = chkCloseEFBConnectOnQuit.Checked;
            Settings.CloseMiltechCarrierLauncherOnQuit = chkCloseMiltechCarrierLauncherOnQuit.Checked;
            Settings.CloseFSUIPC7OnQuit                = chkCloseFSUIPC7OnQuit.Checked;
            Settings.CloseFlightShareOnQuit            = chkCloseFlightShareOnQuit.Checked;
            Settings.CloseAirlandFSOnQuit              = chkCloseAirlandFSOnQuit.Checked;
            Settings.CloseFSKneeboardOnQuit            = chkCloseFSKneedboardOnQuit.Checked;
            Settings.CloseFSDesktopOnQuit              = chkCloseFSDesktopWhenQuiting.Checked;
            Settings.CloseFSPanelServerOnQuit          = chkCloseFsPanelServerOnQuit.Checked;
            Settings.ClosePeixsoftConnectorOnQuit      = chkClosePeixsoftConnectorOnQuit.Checked;
            Settings.ClosevPilotWhenQuiting            = chkClosevPilotWhenQuiting.Checked;
            Settings.StopRadioWhenFlightEnds           = chkStopRadioOnFlightEnd.Checked;
            Settings.StopSpotifyWhenFlightEnds         = chkStopSpotifyWhenFlightEnds.Checked;
            Settings.StartLastStationWhenFlightStarts  = chkStartLastStationOnFlightStart.Checked;
            Settings.StartSpotifyWhenFlightStarts      = chkStartSpotifyWhenFlightStarts.Checked;

            Settings.PauseInMenus = chkPauseInMenus.Checked;

            // A new button colour is stored and pushed to RadioStatus together with its inverse.
            // XOR with 0xffffff flips the red, green and blue bits and keeps alpha, so 0xFF336699
            // becomes 0xFFCC9966. Both values go through ToHtml. The three list boxes are
            // invalidated so they repaint with the new colour.
            if (AppSettings.ButtonColor != btnColor.BackColor)
            {
                AppSettings.ButtonColor  = btnColor.BackColor;
                RadioStatus.color        = AppSettings.ButtonColor.ToHtml();
                RadioStatus.inverseColor = System.Drawing.Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff).ToHtml();

                SetButtonColors(false);

                lstRadio    .Invalidate();
                lstFavorites.Invalidate();
                lstPlaylists.Invalidate();
            }

            // Changing the featured playlists option reloads the playlist list through
            // LoadPlayists.
            if (Settings.FeaturedPlaylists != chkFeaturedPlaylists.Checked)
            {
                Settings.FeaturedPlaylists = chkFeaturedPlaylists.Checked;
                LoadPlayists();
            }

            // Each capture button holds its JoystickBinding in Tag, or null when unbound; a null
            // Tag clears the setting. The cast throws InvalidCastException if a Tag holds any
            // other type. This is the first of three parallel binding sets.
            Settings.PowerBinding         = btnSetPowerKey        .Tag != null ? (JoystickBinding)btnSetPowerKey        .Tag : null;
            Settings.PlayPauseBinding     = btnSetPlayPauseKey    .Tag != null ? (JoystickBinding)btnSetPlayPauseKey    .Tag : null;
            Settings.NextBinding          = btnSetNextKey         .Tag != null ? (JoystickBinding)btnSetNextKey         .Tag : null;
            Settings.PreviousBinding      = btnSetPreviousKey     .Tag != null ? (JoystickBinding)btnSetPreviousKey     .Tag : null;
            Settings.RepeatBinding        = btnSetRepeatKey       .Tag != null ? (JoystickBinding)btnSetRepeatKey       .Tag : null;
            Settings.ShuffleBinding       = btnSetShuffleKey      .Tag != null ? (JoystickBinding)btnSetShuffleKey      .Tag : null;
            Settings.VolumeUpBinding      = btnSetVolumeUpKey     .Tag != null ? (JoystickBinding)btnSetVolumeUpKey     .Tag : null;
            Settings.VolumeDownBinding    = btnSetVolumeDownKey   .Tag != null ? (JoystickBinding)btnSetVolumeDownKey   .Tag : null;
            Settings.TunerUpBinding       = btnSetTunerUpKey      .Tag != null ? (JoystickBinding)btnSetTunerUpKey      .Tag : null;
            Settings.TunerDownBinding     = btnSetTunerDownKey    .Tag != null ? (JoystickBinding)btnSetTunerDownKey    .Tag : null;
            Settings.RangeUpBinding       = btnSetRangeUpKey      .Tag != null ? (JoystickBinding)btnSetRangeUpKey      .Tag : null;
            Settings.RangeDownBinding     = btnSetRangeDownKey    .Tag != null ? (JoystickBinding)btnSetRangeDownKey    .Tag : null;
            Settings.LikeBinding          = btnSetLikeKey         .Tag != null ? (JoystickBinding)btnSetLikeKey         .Tag : null;
            Settings.FavoriteBinding      = btnSetFavoriteKey     .Tag != null ? (JoystickBinding)btnSetFavoriteKey     .Tag : null;

            // Axis bindings take a reverse flag from the matching checkbox after they are
            // assigned; an unbound axis stays null and its checkbox is ignored.
            Settings.VolumeAxisBinding      = btnSetVolumeAxis    .Tag != null ? (JoystickBinding)btnSetVolumeAxis    .Tag : null;
            Settings.TunerAxisBinding       = btnSetTunerAxis     .Tag != null ? (JoystickBinding)btnSetTunerAxis     .Tag : null;
            Settings.RangeAxisBinding       = btnSetRangeAxis     .Tag != null ? (JoystickBinding)btnSetRangeAxis     .Tag : null;
            // The binding is read into jb, changed and assigned back through the setting, so the
            // stored value carries the ReverseAxis flag whatever the setting property does on get
            // and set.
            if (Settings.VolumeAxisBinding != null)
            {
                var jb = Settings.VolumeAxisBinding;
                jb.ReverseAxis = chkVolumeReverseAxis.Checked;
                Settings.VolumeAxisBinding = jb;
            }
            if (Settings.TunerAxisBinding != null)
            {
                var jb = Settings.TunerAxisBinding;
                jb.ReverseAxis = chkTunerReverseAxis.Checked;
                Settings.TunerAxisBinding = jb;
            }
            if (Settings.RangeAxisBinding != null)
            {
                var jb = Settings.RangeAxisBinding;
                jb.ReverseAxis = chkRangeReverseAxis.Checked;
                Settings.RangeAxisBinding = jb;
            }

            // Panel toggles, mode stepping, scale and map navigation bindings for the first set,
            // with the zoom axis taking its reverse flag from chkZoomReverseAxis.
            Settings.ToggleStationsBinding  = btnSetToggleStationsKey .Tag != null ? (JoystickBinding)btnSetToggleStationsKey .Tag : null;
            Settings.ToggleFavoritesBinding = btnSetToggleFavoritesKey.Tag != null ? (JoystickBinding)btnSetToggleFavoritesKey.Tag : null;
            Settings.ToggleSearchBinding    = btnSetToggleSearchKey   .Tag != null ? (JoystickBinding)btnSetToggleSearchKey   .Tag : null;
            Settings.ToggleDevicesBinding   = btnSetToggleDevicesKey  .Tag != null ? (JoystickBinding)btnSetToggleDevicesKey  .Tag : null;
            Settings.ToggleLibraryBinding   = btnSetToggleLibraryKey  .Tag != null ? (JoystickBinding)btnSetToggleLibraryKey  .Tag : null;
            Settings.ToggleQueueBinding     = btnSetToggleQueueKey    .Tag != null ? (JoystickBinding)btnSetToggleQueueKey    .Tag : null;
            Settings.ToggleModeBinding      = btnSetToggleModeKey     .Tag != null ? (JoystickBinding)btnSetToggleModeKey     .Tag : null;
            Settings.ModeUpBinding          = btnSetModeUpKey         .Tag != null ? (JoystickBinding)btnSetModeUpKey         .Tag : null;
            Settings.ModeDownBinding        = btnSetModeDownKey       .Tag != null ? (JoystickBinding)btnSetModeDownKey       .Tag : null;
            Settings.ToggleSearchGpsBinding = btnSetToggleSearchGpsKey.Tag != null ? (JoystickBinding)btnSetToggleSearchGpsKey.Tag : null;
            Settings.ToggleWeatherBinding   = btnSetToggleWeatherKey  .Tag != null ? (JoystickBinding)btnSetToggleWeatherKey  .Tag : null;
            Settings.ToggleActiveFlightsBinding = btnSetToggleActiveFlightsKey.Tag != null ? (JoystickBinding)btnSetToggleActiveFlightsKey .Tag : null;
            Settings.ScaleUpBinding         = btnSetScaleUpKey        .Tag != null ? (JoystickBinding)btnSetScaleUpKey        .Tag : null;
            Settings.ScaleDownBinding       = btnSetScaleDownKey      .Tag != null ? (JoystickBinding)btnSetScaleDownKey      .Tag : null;
            Settings.RecenterMapBinding     = btnSetRecenterMapKey    .Tag != null ? (JoystickBinding)btnSetRecenterMapKey    .Tag : null;
            Settings.ZoomMapInBinding       = btnSetZoomMapInKey      .Tag != null ? (JoystickBinding)btnSetZoomMapInKey      .Tag : null;
            Settings.ZoomMapOutBinding      = btnSetZoomMapOutKey     .Tag != null ? (JoystickBinding)btnSetZoomMapOutKey     .Tag : null;
            Settings.ZoomAxisBinding        = btnSetZoomAxis.Tag      != null  ? (JoystickBinding)btnSetZoomAxis         .Tag : null;
            if (Settings.ZoomAxisBinding != null)
            {
                var jb = Settings.ZoomAxisBinding;
                jb.ReverseAxis = chkZoomReverseAxis.Checked;
                Settings.ZoomAxisBinding = jb;
            }

            // Second binding set, read from the buttons with suffix 2. It uses the same reverse
            // checkboxes as the first set, so reversing an axis applies to every set that binds
            // it.
            Settings.PowerBinding2         = btnSetPowerKey2        .Tag != null ? (JoystickBinding)btnSetPowerKey2        .Tag : null;
            Settings.PlayPauseBinding2     = btnSetPlayPauseKey2    .Tag != null ? (JoystickBinding)btnSetPlayPauseKey2    .Tag : null;
            Settings.NextBinding2          = btnSetNextKey2         .Tag != null ? (JoystickBinding)btnSetNextKey2         .Tag : null;
            Settings.PreviousBinding2      = btnSetPreviousKey2     .Tag != null ? (JoystickBinding)btnSetPreviousKey2     .Tag : null;
            Settings.RepeatBinding2        = btnSetRepeatKey2       .Tag != null ? (JoystickBinding)btnSetRepeatKey2       .Tag : null;
            Settings.ShuffleBinding2       = btnSetShuffleKey2      .Tag != null ? (JoystickBinding)btnSetShuffleKey2      .Tag : null;
            Settings.VolumeUpBinding2      = btnSetVolumeUpKey2     .Tag != null ? (JoystickBinding)btnSetVolumeUpKey2     .Tag : null;
            Settings.VolumeDownBinding2    = btnSetVolumeDownKey2   .Tag != null ? (JoystickBinding)btnSetVolumeDownKey2   .Tag : null;
            Settings.TunerUpBinding2       = btnSetTunerUpKey2      .Tag != null ? (JoystickBinding)btnSetTunerUpKey2      .Tag : null;
            Settings.TunerDownBinding2     = btnSetTunerDownKey2    .Tag != null ? (JoystickBinding)btnSetTunerDownKey2    .Tag : null;
            Settings.RangeUpBinding2       = btnSetRangeUpKey2      .Tag != null ? (JoystickBinding)btnSetRangeUpKey2      .Tag : null;
            Settings.RangeDownBinding2     = btnSetRangeDownKey2    .Tag != null ? (JoystickBinding)btnSetRangeDownKey2    .Tag : null;
            Settings.LikeBinding2          = btnSetLikeKey2         .Tag != null ? (JoystickBinding)btnSetLikeKey2         .Tag : null;
            Settings.FavoriteBinding2      = btnSetFavoriteKey2     .Tag != null ? (JoystickBinding)btnSetFavoriteKey2     .Tag : null;

            Settings.VolumeAxisBinding2      = btnSetVolumeAxis2    .Tag != null ? (JoystickBinding)btnSetVolumeAxis2    .Tag : null;
            Settings.TunerAxisBinding2       = btnSetTunerAxis2     .Tag != null ? (JoystickBinding)btnSetTunerAxis2     .Tag : null;
            Settings.RangeAxisBinding2       = btnSetRangeAxis2     .Tag != null ? (JoystickBinding)btnSetRangeAxis2     .Tag : null;
            // Same reverse handling as the first set, reading chkVolumeReverseAxis,
            // chkTunerReverseAxis and chkRangeReverseAxis.
            if (Settings.VolumeAxisBinding2 != null)
            {
                var jb = Settings.VolumeAxisBinding2;
                jb.ReverseAxis = chkVolumeReverseAxis.Checked;
                Settings.VolumeAxisBinding2 = jb;
            }
            if (Settings.TunerAxisBinding2 != null)
            {
                var jb = Settings.TunerAxisBinding2;
                jb.ReverseAxis = chkTunerReverseAxis.Checked;
                Settings.TunerAxisBinding2 = jb;
            }
            if (Settings.RangeAxisBinding2 != null)
            {
                var jb = Settings.RangeAxisBinding2;
                jb.ReverseAxis = chkRangeReverseAxis.Checked;
                Settings.RangeAxisBinding2 = jb;
            }

            Settings.ToggleStationsBinding2  = btnSetToggleStationsKey2 .Tag != null ? (JoystickBinding)btnSetToggleStationsKey2 .Tag : null;
            Settings.ToggleFavoritesBinding2 = btnSetToggleFavoritesKey2.Tag != null ? (JoystickBinding)btnSetToggleFavoritesKey2.Tag : null;
            Settings.ToggleSearchBinding2    = btnSetToggleSearchKey2   .Tag != null ? (JoystickBinding)btnSetToggleSearchKey2   .Tag : null;
            Settings.ToggleDevicesBinding2   = btnSetToggleDevicesKey2  .Tag != null ? (JoystickBinding)btnSetToggleDevicesKey2  .Tag : null;
            Settings.ToggleLibraryBinding2   = btnSetToggleLibraryKey2  .Tag != null ? (JoystickBinding)btnSetToggleLibraryKey2  .Tag : null;
            Settings.ToggleQueueBinding2     = btnSetToggleQueueKey2    .Tag != null ? (JoystickBinding)btnSetToggleQueueKey2    .Tag : null;
            Settings.ToggleModeBinding2      = btnSetToggleModeKey2     .Tag != null ? (JoystickBinding)btnSetToggleModeKey2     .Tag : null;
            Settings.ModeUpBinding2          = btnSetModeUpKey2         .Tag != null ? (JoystickBinding)btnSetModeUpKey2         .Tag : null;
            Settings.ModeDownBinding2        = btnSetModeDownKey2       .Tag != null ? (JoystickBinding)btnSetModeDownKey2       .Tag : null;
            Settings.ToggleSearchGpsBinding2 = btnSetToggleSearchGpsKey2.Tag != null ? (JoystickBinding)btnSetToggleSearchGpsKey2.Tag : null;
            Settings.ToggleWeatherBinding2   = btnSetToggleWeatherKey2  .Tag != null ? (JoystickBinding)btnSetToggleWeatherKey2  .Tag : null;
            Settings.ToggleActiveFlightsBinding2 = btnSetToggleActiveFlightsKey2.Tag != null ? (JoystickBinding)btnSetToggleActiveFlightsKey2 .Tag : null;
            Settings.ScaleUpBinding2         = btnSetScaleUpKey2        .Tag != null ? (JoystickBinding)btnSetScaleUpKey2        .Tag : null;
            Settings.ScaleDownBinding2       = btnSetScaleDownKey2      .Tag != null ? (JoystickBinding)btnSetScaleDownKey2      .Tag : null;
            Settings.RecenterMapBinding2     = btnSetRecenterMapKey2    .Tag != null ? (JoystickBinding)btnSetRecenterMapKey2    .Tag : null;
            Settings.ZoomMapInBinding2       = btnSetZoomMapInKey2      .Tag != null ? (JoystickBinding)btnSetZoomMapInKey2      .Tag : null;
            Settings.ZoomMapOutBinding2      = btnSetZoomMapOutKey2     .Tag != null ? (JoystickBinding)btnSetZoomMapOutKey2     .Tag : null;
            Settings.ZoomAxisBinding2        = btnSetZoomAxis2.Tag      != null ? (JoystickBinding)btnSetZoomAxis2         .Tag : null;
            // The zoom axis of the second set also reads the shared chkZoomReverseAxis.
            if (Settings.ZoomAxisBinding2 != null)
            {
                var jb = Settings.ZoomAxisBinding2;
                jb.ReverseAxis = chkZoomReverseAxis.Checked;
                Settings.ZoomAxisBinding2 = jb;
            }

            // Third binding set, read from the buttons with suffix 3; it follows the same rules as
            // the first two, including the shared reverse checkboxes.
            Settings.PowerBinding3         = btnSetPowerKey3        .Tag != null ? (JoystickBinding)btnSetPowerKey3        .Tag : null;
            Settings.PlayPauseBinding3     = btnSetPlayPauseKey3    .Tag != null ? (JoystickBinding)btnSetPlayPauseKey3    .Tag : null;
            Settings.NextBinding3          = btnSetNextKey3         .Tag != null ? (JoystickBinding)btnSetNextKey3         .Tag : null;
            Settings.PreviousBinding3      = btnSetPreviousKey3     .Tag != null ? (JoystickBinding)btnSetPreviousKey3     .Tag : null;
            Settings.RepeatBinding3        = btnSetRepeatKey3       .Tag != null ? (JoystickBinding)btnSetRepeatKey3       .Tag : null;
            Settings.ShuffleBinding3       = btnSetShuffleKey3      .Tag != null ? (JoystickBinding)btnSetShuffleKey3      .Tag : null;
            Settings.VolumeUpBinding3      = btnSetVolumeUpKey3     .Tag != null ? (JoystickBinding)btnSetVolumeUpKey3     .Tag : null;
            Settings.VolumeDownBinding3    = btnSetVolumeDownKey3   .Tag != null ? (JoystickBinding)btnSetVolumeDownKey3   .Tag : null;
            Settings.TunerUpBinding3       = btnSetTunerUpKey3      .Tag != null ? (JoystickBinding)btnSetTunerUpKey3      .Tag : null;
            Settings.TunerDownBinding3     = btnSetTunerDownKey3    .Tag != null ? (JoystickBinding)btnSetTunerDownKey3    .Tag : null;
            Settings.RangeUpBinding3       = btnSetRangeUpKey3      .Tag != null ? (JoystickBinding)btnSetRangeUpKey3      .Tag : null;
            Settings.RangeDownBinding3     = btnSetRangeDownKey3    .Tag != null ? (JoystickBinding)btnSetRangeDownKey3    .Tag : null;
            Settings.LikeBinding3          = btnSetLikeKey3         .Tag != null ? (JoystickBinding)btnSetLikeKey3         .Tag : null;
            Settings.FavoriteBinding3      = btnSetFavoriteKey3     .Tag != null ? (JoystickBinding)btnSetFavoriteKey3     .Tag : null;

            Settings.VolumeAxisBinding3      = btnSetVolumeAxis3    .Tag != null ? (JoystickBinding)btnSetVolumeAxis3    .Tag : null;
            Settings.TunerAxisBinding3       = btnSetTunerAxis3     .Tag != null ? (JoystickBinding)btnSetTunerAxis3     .Tag : null;
            Settings.RangeAxisBinding3       = btnSetRangeAxis3     .Tag != null ? (JoystickBinding)btnSetRangeAxis3     .Tag : null;
            if (Settings.VolumeAxisBinding3 != null)
            {
                var jb = Settings.VolumeAxisBinding3;
                jb.ReverseAxis = chkVolumeReverseAxis.Checked;
                Settings.VolumeAxisBinding3 = jb;
            }
            if (Settings.TunerAxisBinding3 != null)
            {
                var jb = Settings.TunerAxisBinding3;
                jb.ReverseAxis = chkTunerReverseAxis.Checked;
                Settings.TunerAxisBinding3 = jb;
            }
            if (Settings.RangeAxisBinding3 != null)
            {
                var jb = Settings.RangeAxisBinding3;
                jb.ReverseAxis = chkRangeReverseAxis.Checked;
                Settings.RangeAxisBinding3 = jb;
            }

            Settings.ToggleStationsBinding3  = btnSetToggleStationsKey3 .Tag != null ? (JoystickBinding)btnSetToggleStationsKey3 .Tag : null;
            Settings.ToggleFavoritesBinding3 = btnSetToggleFavoritesKey3.Tag != null ? (JoystickBinding)btnSetToggleFavoritesKey3.Tag : null;
            Settings.ToggleSearchBinding3    = btnSetToggleSearchKey3   .Tag != null ? (JoystickBinding)btnSetToggleSearchKey3   .Tag : null;
            Settings.ToggleDevicesBinding3   = btnSetToggleDevicesKey3  .Tag != null ? (JoystickBinding)btnSetToggleDevicesKey3  .Tag : null;
            Settings.ToggleLibraryBinding3   = btnSetToggleLibraryKey3  .Tag != null ? (JoystickBinding)btnSetToggleLibraryKey3  .Tag : null;
            Settings.ToggleQueueBinding3     = btnSetToggleQueueKey3    .Tag != null ? (JoystickBinding)btnSetToggleQueueKey3    .Tag : null;
            Settings.ToggleModeBinding3      = btnSetToggleModeKey3     .Tag != null ? (JoystickBinding)btnSetToggleModeKey3     .Tag : null;
            Settings.ModeUpBinding3          = btnSetModeUpKey3         .Tag != null ? (JoystickBinding)btnSetModeUpKey3         .Tag : null;
            Settings.ModeDownBinding3        = btnSetModeDownKey3       .Tag != null ? (JoystickBinding)btnSetModeDownKey3       .Tag : null;
            Settings.ToggleSearchGpsBinding3 = btnSetToggleSearchGpsKey3.Tag != null ? (JoystickBinding)btnSetToggleSearchGpsKey3.Tag : null;
            Settings.ToggleWeatherBinding3   = btnSetToggleWeatherKey3  .Tag != null ? (JoystickBinding)btnSetToggleWeatherKey3  .Tag : null;
            Settings.ToggleActiveFlightsBinding3 = btnSetToggleActiveFlightsKey3.Tag != null ? (JoystickBinding)btnSetToggleActiveFlightsKey3 .Tag : null;
            Settings.ScaleUpBinding3         = btnSetScaleUpKey3        .Tag != null ? (JoystickBinding)btnSetScaleUpKey3        .Tag : null;
            Settings.ScaleDownBinding3       = btnSetScaleDownKey3      .Tag != null ? (JoystickBinding)btnSetScaleDownKey3      .Tag : null;
            Settings.RecenterMapBinding3     = btnSetRecenterMapKey3    .Tag != null ? (JoystickBinding)btnSetRecenterMapKey3    .Tag : null;
            Settings.ZoomMapInBinding3       = btnSetZoomMapInKey3      .Tag != null ? (JoystickBinding)btnSetZoomMapInKey3      .Tag : null;
            Settings.ZoomMapOutBinding3      = btnSetZoomMapOutKey3     .Tag != null ? (JoystickBinding)btnSetZoomMapOutKey3    .Tag : null;
            Settings.ZoomAxisBinding3        = btnSetZoomAxis3     .Tag != null ?  (JoystickBinding)btnSetZoomAxis3 .Tag : null;
            // The zoom axis of the third set also reads chkZoomReverseAxis.
            if (Settings.ZoomAxisBinding3 != null)
            {
                var jb = Settings.ZoomAxisBinding3;
                jb.ReverseAxis = chkZoomReverseAxis.Checked;
                Settings.ZoomAxisBinding3 = jb;
            }

            // A key capture still pending when saving is dropped: the capture panel goes behind
            // the other controls and listenButton is cleared. This runs after all Tags are read,
            // so only bindings already stored in a Tag are saved.
            if (listenButton != null)
            {
                panelBinding.SendToBack();
                listenButton = null;
            }

            // One FIPBinding is built for each panel in pnlFIP, whose Name is the device serial
            // number. The foreach casts each child control to Panel, so pnlFIP must contain panels
            // only.
            var panelBindings = new List<Data.FIPBinding>();
            foreach (Panel pnl in pnlFIP.Controls)
            {
                // Each panel must have the three checkboxes named after it as direct children;
                // Find with false does not search deeper, and [0] throws IndexOutOfRangeException
                // when a name is missing.
                var chkRadio   = pnl.Controls.Find($"{pnl.Name}_Radio",   false)[0] as CheckBox;
                var chkSpotify = pnl.Controls.Find($"{pnl.Name}_Spotify", false)[0] as CheckBox;
                var chkGps     = pnl.Controls.Find($"{pnl.Name}_Gps",     false)[0] as CheckBox;

                // List.Find returns null when no saved binding matches this serial, which is the
                // case for a panel that is new since the last save.
                var binding = Settings.FIPBinding
                    .Find(b => b.SerialNumber == pnl.Name);

                var newBinding = new Data.FIPBinding
                {
                    SerialNumber = pnl.Name,
                    Radio = chkRadio.Checked,
                    Spotify = chkSpotify.Checked,
                    Gps = chkGps.Checked
                };

                // Only the checkboxes come from the form; the current Mode of an existing binding
                // is kept, while a new panel keeps the default Mode of FIPBinding.
                if (binding != null)
                {
                    newBinding.Mode = binding.Mode;
                }

                panelBindings.Add(newBinding);
            }

            // The rebuilt list is stored and applied only while FIPEngine exists; without it,
            // Settings.FIPBinding keeps its previous value.
            if (FIPEngine != null)
            {
                Settings.FIPBinding = panelBindings;
                foreach (var device in FIPEngine.Devices)
                {
                    // The first page of each device is taken as its FIPRadio page; with no pages
                    // it is null and a new one may be added below.
                    var page = device.Pages.Cast<FIPRadio>().FirstOrDefault();
                    // This local shadows the panelBinding control used earlier in the method. It
                    // is looked up by the device serial number, matching the panel Name used when
                    // the list was built.
                    var panelBinding = Settings.FIPBinding
                        .Find(b => b.SerialNumber == device.SerialNumber);
                    // A device gets a radio page only when its binding has at least one mode
                    // checked; with no binding or no mode, an existing page is removed.
                    if (panelBinding != null && (panelBinding.Radio || panelBinding.Spotify || panelBinding.Gps))
                    {
                        // The checked boxes combine into a flags value, so Radio and Gps checked
                        // gives Radio | Gps with Spotify left out.
                        FIPRadioMode modes = FIPRadioMode.None;
                        if (panelBinding.Radio)
                            modes |= FIPRadioMode.Radio;
                        if (panelBinding.Spotify)
                            modes |= FIPRadioMode.Spotify;
                        if (panelBinding.Gps)
                            modes |= FIPRadioMode.Gps;
                        if (page != null)
                        {
                            page.Modes = modes;
                            // If the page's current Mode is not among the allowed Modes, the AND
                            // is zero and the page moves on. With Modes = Radio | Gps and Mode =
                            // Spotify, the result is 0, so SetNextMode runs before UpdatePage
                            // redraws.
                            if ((page.Modes & page.Mode) == 0)
                            {
                                page.SetNextMode();
                            }

                            page.UpdatePage();
                        }
                        else
                        {
                            // A device without a page gets a new FIPRadio that starts in the Mode
                            // saved for its binding.
                            device.AddPage(new FIPRadio
                            {
                                Modes = modes,
                                Mode = panelBinding.Mode
                            }, false, true);
                        }
                    }
                    else if (page != null)
                    {
                        device.RemovePage(page, true);
                    }
                }
            }

            // These flags gather changes from the sections below so that the weather refresh and
            // the FIP map update each run at most once.
            var updateFipMap       = false;
            var updateWeather = false;

            // Adding and removing are guarded by Contains, so the scale marker is never added
            // twice or removed when absent. Exceptions from UpdateFIPScaleOverlay are caught and
            // dropped so the rest of the save still runs. The new visibility is sent over the
            // socket with its last argument true.
            if (chkScaleIndicator.Checked != AppSettings.ScaleVisible)
            {
                if (!chkScaleIndicator.Checked && scaleOverlay.Markers.Contains(scaleMarker))
                {
                    scaleOverlay.Markers.Remove(scaleMarker);
                }
                else if (chkScaleIndicator.Checked && !scaleOverlay.Markers.Contains(scaleMarker))
                {
                    scaleOverlay.Markers.Add(scaleMarker);
                }
                AppSettings.ScaleVisible = chkScaleIndicator.Checked;
                try
                {
                    UpdateFIPScaleOverlay();
                }
                catch (Exception)
                {
                }
                updateFipMap = true;
                SendSocketData(EventType.ShowScale, AppSettings.ScaleVisible, true);
            }

            // Hiding or showing the temperature marker follows the same Contains guards and
            // requests both a weather refresh and an FIP map update.
            if (chkTemperatureIndicator.Checked != AppSettings.TemperatureIndicatorVisible)
            {
                if (!chkTemperatureIndicator.Checked && weatherOverlay.Markers.Contains(temperatureMarker))
                {
                    weatherOverlay.Markers.Remove(temperatureMarker);
                }
                else if (chkTemperatureIndicator.Checked && !weatherOverlay.Markers.Contains(temperatureMarker))
                {
                    weatherOverlay.Markers.Add(temperatureMarker);
                }
                AppSettings.TemperatureIndicatorVisible = chkTemperatureIndicator.Checked;
                updateWeather = true;
                updateFipMap = true;
            }

            // The wind marker is handled like the temperature marker and sets the same two flags.
            if (chkWindIndicator.Checked != AppSettings.WindIndicatorVisible)
            {
                if (!chkWindIndicator.Checked && weatherOverlay.Markers.Contains(windMarker))
                {
                    weatherOverlay.Markers.Remove(windMarker);
                }
                else if (chkWindIndicator.Checked && !weatherOverlay.Markers.Contains(windMarker))
                {
                    weatherOverlay.Markers.Add(windMarker);
                }
                AppSettings.WindIndicatorVisible = chkWindIndicator.Checked;
                updateWeather = true;
                updateFipMap = true;
            }

            // An item must be selected in lstAltitude, since ToString is called on the selection.
            // The string "Feet" is the one value matched later to pick Fahrenheit.
            var updateAltitudeScale = !AppSettings.AltitudeScale.Equals(lstAltitude.SelectedItem.ToString());
            if (updateAltitudeScale)
            {
                AppSettings.AltitudeScale = lstAltitude.SelectedItem.ToString();
                RadioStatus.altitudeScale = AppSettings.AltitudeScale;
                // The marker temperature is converted from its current scale to the other, then
                // the scale is set from the altitude unit. Celsius 20 becomes 20 × 1.8 + 32 = 68,
                // and Fahrenheit 68 becomes (68 − 32) / 1.8 = 20. SetFlightSimStatus and
                // InvalidateMap then redraw with the new unit.
                temperatureMarker.Temperature = temperatureMarker.TemperatureScale == TemperatureScale.Celcius ? temperatureMarker.Temperature * 1.8 + 32 : (temperatureMarker.Temperature - 32) / 1.8;
                temperatureMarker.TemperatureScale = AppSettings.AltitudeScale.Equals("Feet") ? TemperatureScale.Fahrenheit : TemperatureScale.Celcius;
                SetFlightSimStatus();
                InvalidateMap();
                updateWeather = true;
            }

            // The FIP weather overlay is refreshed with its exceptions dropped, then the cached
            // weather JSON is rewritten and sent over the socket.
            if (updateWeather)
            {
                try
                {
                    UpdateFIPWeatherOverlay();
                }
                catch (Exception)
                {
                }

                // With no cached weatherJson, a default Weather object is serialized, sent and
                // kept as the new cache.
                var weather = new Weather();
                if (weatherJson != null)
                {
                    weather = Newtonsoft.Json.JsonConvert.DeserializeObject<Weather>(weatherJson);
                    if (updateAltitudeScale)
                    {
                        // The cached temperature is converted only when the unit changed in this
                        // save: "C" 25 becomes 77 with scale "F", and "F" 77 becomes 25 with scale
                        // "C". The indicator flags are copied in every time.
                        weather.Temperature = weather.TemperatureScale == "C" ? weather.Temperature * 1.8 + 32 : (weather.Temperature - 32) / 1.8;
                        weather.TemperatureScale = AppSettings.AltitudeScale.Equals("Feet") ? "F" : "C";
                    }
                    weather.TemperatureIndicatorVisible = AppSettings.TemperatureIndicatorVisible;
                    weather.WindIndicatorVisible = AppSettings.WindIndicatorVisible;
                }
                weatherJson = Newtonsoft.Json.JsonConvert.SerializeObject(weather);
                SendSocketData(EventType.Weather, weatherJson, false);
            }

            // Each OpenAIP layer checkbox that changed is stored and its layer shown or hidden at
            // once, and the FIP map is flagged for an update.
            if (Settings.OpenAIPAirports != chkOAIPAirports.Checked)
            {

                Settings.OpenAIPAirports = chkOAIPAirports.Checked;
                ShowOpenAIPAirports(Settings.OpenAIPAirports);
                updateFipMap = true;
            }

            if (Settings.OpenAIPAirspaces != chkOAIPAirspaces.Checked)
            {

                Settings.OpenAIPAirspaces = chkOAIPAirspaces.Checked;
                ShowOpenAIPAirspaces(Settings.OpenAIPAirspaces);
                updateFipMap = true;
            }

            if (Settings.OpenAIPHangGlidings != chkOAIPHangGlidings.Checked)
            {

                Settings.OpenAIPHangGlidings = chkOAIPHangGlidings.Checked;
                ShowOpenAIPHangGlidings(Settings.OpenAIPHangGlidings);
                updateFipMap = true;
            }

            if (Settings.OpenAIPHotspots != chkOAIPHotspots.Checked)
            {
                Settings.OpenAIPHotspots = chkOAIPHotspots.Checked;
                ShowOpenAIPHotspots(Settings.OpenAIPHotspots);
                updateFipMap = true;
            }

            if (Settings.OpenAIPNavaids != chkOAIPNavaids.Checked)
            {

                Settings.OpenAIPNavaids = chkOAIPNavaids.Checked;
                ShowOpenAIPNavaids(Settings.OpenAIPNavaids);
                updateFipMap = true;
            }

            if (Settings.OpenAIPObstacles != chkOAIPObstacles.Checked)
            {

                Settings.OpenAIPObstacles = chkOAIPObstacles.Checked;
                ShowOpenAIPObstacles(Settings.OpenAIPObstacles);
                updateFipMap = true;
            }

            if (Settings.OpenAIPReportingPoints != chkOAIPReportingPoints.Checked)
            {

                Settings.OpenAIPReportingPoints = chkOAIPReportingPoints.Checked;
                ShowOpenAIPReportingPoints(Settings.OpenAIPReportingPoints);
                updateFipMap = true;
            }

            // A changed OpenAIP token is written to each of the eight OpenAIP provider singletons
            // so every layer requests tiles with it.
            if (Settings.OpenAIPClientIDToken != txtOAIPClientID.Text)
            {

                Settings.OpenAIPClientIDToken = txtOAIPClientID.Text;

                GMap.NET.MapProviders.OpenAIP_All_MapProvider    .Instance.OpenAIPClientIDToken                 = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken                = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken               = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken            = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken                = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken                 = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken               = Settings.OpenAIPClientIDToken;
                GMap.NET.MapProviders.OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken         = Settings.OpenAIPClientIDToken;
                // The layers chosen above are shown only once their providers have the token.
                RefreshMapLayers();

                updateFipMap = true;
            }

            // The Aviation Weather token is stored on every save; it is read below for btnWeather
            // and avwxAvailable.
            Settings.AviationWeatherAPIToken = txtAWXToken.Text;

            // The OpenWeatherMap layers follow the same pattern as OpenAIP: store the changed
            // checkbox, show or hide the layer and flag the FIP map.
            if (Settings.OpenWeatherClouds != chkOWMClouds.Checked)
            {
                Settings.OpenWeatherClouds = chkOWMClouds.Checked;
                ShowOpenWeatherClouds(Settings.OpenWeatherClouds);
                updateFipMap = true;
            }

            if (Settings.OpenWeatherPressure != chkOWMPressure.Checked)
            {
                Settings.OpenWeatherPressure = chkOWMPressure.Checked;
                ShowOpenWeatherPressure(Settings.OpenWeatherPressure);
                updateFipMap = true;
            }

            if (Settings.OpenWeatherRadar != chkOWMRadar.Checked)
            {
                Settings.OpenWeatherRadar = chkOWMRadar.Checked;
                ShowOpenWeatherRadar(Settings.OpenWeatherRadar);
                updateFipMap = true;
            }

            if (Settings.OpenWeatherWind != chkOWMWind.Checked)
            {
                Settings.OpenWeatherWind = chkOWMWind.Checked;
                ShowOpenWeatherWind(Settings.OpenWeatherWind);
                updateFipMap = true;
            }

            if (Settings.OpenWeatherTemperature != chkOWMTemp.Checked)
            {
                Settings.OpenWeatherTemperature = chkOWMTemp.Checked;
                ShowOpenWeatherTemperature(Settings.OpenWeatherTemperature);
                updateFipMap = true;
            }

            if (Settings.OpenWeatherPrecipitation != chkOWMPrecip.Checked)
            {
                Settings.OpenWeatherPrecipitation = chkOWMPrecip.Checked;
                ShowOpenWeatherPrecipitation(Settings.OpenWeatherPrecipitation);
                updateFipMap = true;
            }

            // A changed OpenWeatherMap key is written to each of the six weather provider
            // singletons before RefreshMapLayers reloads the layers.
            if (Settings.OpenWeatherAPIKey != txtOWMAPIKey.Text)
            {

                Settings.OpenWeatherAPIKey = txtOWMAPIKey.Text;

                GMap.NET.MapProviders.OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey             = Settings.OpenWeatherAPIKey;
                GMap.NET.MapProviders.OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey            = Settings.OpenWeatherAPIKey;
                GMap.NET.MapProviders.OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey         = Settings.OpenWeatherAPIKey;
                GMap.NET.MapProviders.OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey       = Settings.OpenWeatherAPIKey;
                GMap.NET.MapProviders.OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey                = Settings.OpenWeatherAPIKey;
                GMap.NET.MapProviders.OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey               = Settings.OpenWeatherAPIKey;
                RefreshMapLayers();

                updateFipMap = true;
            }

            // Each OpenAIP layer is reported as on only when it is checked and a token is set, so
            // a checked layer with an empty token reports false; available alone reflects whether
            // a token exists.
            RadioStatus.gps.oaip = new OpenAIPOptions
            {
                airports = Settings.OpenAIPAirports && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                airspaces = Settings.OpenAIPAirspaces && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                reportingPoints = Settings.OpenAIPReportingPoints && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                navaids = Settings.OpenAIPNavaids && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                obstacles = Settings.OpenAIPObstacles && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                hangGlidings = Settings.OpenAIPHangGlidings && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                hotspots = Settings.OpenAIPHotspots && !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken),
                available = !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken)
            };

            // Built like the OpenAIP options, with the OpenWeatherMap key deciding both available
            // and whether a checked layer is reported as on.
            RadioStatus.gps.owm = new OpenWeatherMapOptions
            {
                clouds = Settings.OpenWeatherClouds && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                pressure = Settings.OpenWeatherPressure && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                wind = Settings.OpenWeatherWind && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                temperature = Settings.OpenWeatherTemperature && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                precipitation = Settings.OpenWeatherPrecipitation && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                radar = Settings.OpenWeatherRadar && !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey),
                available = !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey)
            };

            // A different selected map type only flags the FIP map; Settings.MapType itself is not
            // assigned in this method.
            if (Settings.MapType != GetSelectedMapType())
            {
                updateFipMap = true;
            }

            // && binds tighter than ||, so the button is enabled with power on and either a
            // running, uncrashed aircraft with battery master on, or no sim connection. It then
            // also needs at least one weather key: with power on, no connection, an empty OWM key
            // and a non-empty AWX token, it stays enabled.
            btnWeather.Enabled = Settings.Power && (BatteryMaster && IsRunning && !Crashed ||
                                 !IsConnected);
            if (btnWeather.Enabled)
            {
                btnWeather.Enabled = !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey) || !string.IsNullOrEmpty(Settings.AviationWeatherAPIToken);
            }
            // The button is shown as powered only when power is on and the button ended up enabled
            // above.
            btnWeather.Power = Settings.Power && btnWeather.Enabled;

            Settings.TextToSpeech = chkTextToSpeech.Checked;

            RadioStatus.gps.avwxAvailable = !string.IsNullOrEmpty(Settings.AviationWeatherAPIToken);

            // Switching maps 2.0 is pushed to the six weather providers. Cached tiles for five of
            // them, those cached before this moment, are deleted from the GMap.NET tile database
            // under LocalApplicationData/GMap.NET/TileDBv5/<LanguageStr>/Data.gmdb, opened with a
            // 32768 page size. The memory cache is cleared when in use so no tile from the old
            // hosts is served from memory.
            if (Settings.OpenWeatherMaps20 != chkOWM20.Checked)
            {
                Settings.OpenWeatherMaps20 = chkOWM20.Checked;

                GMap.NET.MapProviders.OpenWeather_Clouds_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                GMap.NET.MapProviders.OpenWeather_Pressure_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                GMap.NET.MapProviders.OpenWeather_Temperature_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                GMap.NET.MapProviders.OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                GMap.NET.MapProviders.OpenWeather_Wind_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                GMap.NET.MapProviders.OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
                updateFipMap = true;

                var baseDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + System.IO.Path.DirectorySeparatorChar + $"GMap.NET" + System.IO.Path.DirectorySeparatorChar + $"TileDBv5" + System.IO.Path.DirectorySeparatorChar + GMap.NET.MapProviders.GMapProvider.LanguageStr + System.IO.Path.DirectorySeparatorChar + $"Data.gmdb";
                var connectionString = string.Format("Data Source=\"{0}\";Page Size={1};Pooling=True", baseDir, 32768);
                Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, GMap.NET.MapProviders.OpenWeather_Clouds_MapProvider.Instance.DbId);
                Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, GMap.NET.MapProviders.OpenWeather_Precipitation_MapProvider.Instance.DbId);
                Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, GMap.NET.MapProviders.OpenWeather_Pressure_MapProvider.Instance.DbId);
                Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, GMap.NET.MapProviders.OpenWeather_Temperature_MapProvider.Instance.DbId);
                Tools.DeleteTilesOlderThan(connectionString, DateTime.Now, GMap.NET.MapProviders.OpenWeather_Wind_MapProvider.Instance.DbId);
                if (GMap.NET.GMaps.Instance.UseMemoryCache)
                {
                    GMap.NET.GMaps.Instance.MemoryCache.Clear();
                }
                // Radar is shown only with maps 2.0, and the other layers come from the new hosts.
                RefreshMapLayers();
            }
            // All flagged map changes reach the FIP map in one call, with RadioStatus.gps carrying
            // the OpenAIP and OpenWeatherMap options built above and the map type set here.
            if (updateFipMap)
            {
                RadioStatus.gps.mapType = GetSelectedMapType();
                UpdateMapSettings(RadioStatus.gps, false);
            }

            // Closing the panel comes after all values are applied, so a failure above leaves the
            // panel open.
            pnlSettings.Visible = false;
            pnlSettings.SendToBack();

            // Runs on every save, whether or not the credentials changed; after a change it finds
            // the token already cleared at the start of the method.
            ConfigureSpotifyAuthentication();
        }
    }
}
