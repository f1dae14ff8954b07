/*
 * Copies the stored configuration into the settings panel's controls and then shows the panel, all
 * from the settings button's click handler. Values are read from the shared Settings, AppSettings
 * and User objects and from FIPEngine, and are written only to form controls; nothing is saved
 * back to settings here. Key and axis bindings are laid out as three parallel slots per action,
 * and each slot's button gets the binding as its Tag and a readable label or placeholder as its
 * Text. Per-device FIP checkboxes are then matched to stored FIPBinding entries by serial number.
 * The panel is made visible only after every control has been filled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FSRadio
{
	public partial class FSRadioMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Click handler for the settings button. It acts only when the panel is hidden. A click
        /// while the panel is already open changes nothing, so edits the user has made in the
        /// controls are not overwritten by a second click.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            // Guard: all of the population below runs only on the hidden-to-visible transition.
            // When the panel is already showing, the method falls through and returns.
            if (!pnlSettings.Visible)
            {
                SetCurrentMapSettings();
                // The VatSim ID box follows the checkbox's current Checked state, which this
                // method never sets. It therefore reflects whatever the checkbox held before the
                // panel was opened, not a value read from Settings.
                tbVatSimId.Enabled = chkShowVatSimAircraft.Checked;
                // These three indicator checkboxes mirror AppSettings rather than Settings. Most
                // options below come from Settings, so the source object matters when tracing
                // where a value is stored.
                chkWindIndicator.Checked = AppSettings.WindIndicatorVisible;
                chkTemperatureIndicator.Checked = AppSettings.TemperatureIndicatorVisible;
                chkScaleIndicator.Checked = AppSettings.ScaleVisible;
                // Scale is shown with two decimals in the current culture's format. For example,
                // 1.5 becomes "1.50", or "1,50" where the comma is the decimal separator. The
                // label is display only and is not parsed back in this method.
                lblScale.Text = $"{Settings.Scale:N2}";
                chkTextToSpeech.Checked = Settings.TextToSpeech;
                // API credentials and tokens are copied verbatim into text boxes. A null setting
                // shows as an empty box, because a WinForms control treats a null Text as an empty
                // string.
                txtOAIPClientID.Text = Settings.OpenAIPClientIDToken;
                chkOWM20.Checked = Settings.OpenWeatherMaps20;
                txtOWMAPIKey.Text = Settings.OpenWeatherAPIKey;
                txtAWXToken.Text = Settings.AviationWeatherAPIToken;

                // Traffic-sharing controls are shown only to admin users. Their values, including
                // the VatSim ID, are still filled in for every user, so hiding them does not
                // change what the panel holds.
                chkShowFlightShareAircraft.Visible = User.IsAdmin;
                chkShowVatSimAircraft.Visible = User.IsAdmin;
                tbVatSimId.Visible = User.IsAdmin;
                lblVatSimId.Visible = User.IsAdmin;
                linkFlightShare.Visible = User.IsAdmin;
                linkVatSim.Visible = User.IsAdmin;
                lblFlightShareTraffic.Visible = User.IsAdmin;
                lblVatSimTraffic.Visible = User.IsAdmin;

                // Resets the panel to its first tab on every opening, whichever tab was active
                // when it was last closed.
                tabControlSettings.SelectedIndex = 0;
                tbClientID.Text = Settings.ClientID;
                tbSecretID.Text = Settings.SecretID;
                chkShutDownWithMSFS.Checked = Settings.ShutDownWithMSFS;
                // "Start with MSFS" is checked only when each of the three editions passes: for
                // Microsoft 2020, Steam 2020 and Microsoft 2024, either the plugin is installed or
                // that edition is not installed. Example: plugin present for Microsoft 2020, Steam
                // 2020 absent, and Microsoft 2024 present without the plugin gives false. With no
                // edition installed at all, every test passes and the box is checked.
                // IsPluginInstalled can be called up to twice per edition, and && stops evaluating
                // at the first edition that fails.
                chkStartWithMSFS.Checked = (Tools.IsPluginInstalled(MSFSEdition.Microsoft2020) == PluginInstalled.PluginInstalled ||
                    Tools.IsPluginInstalled(MSFSEdition.Microsoft2020) == PluginInstalled.MSFSNotInstalled) &&
                    (Tools.IsPluginInstalled(MSFSEdition.Steam2020) == PluginInstalled.PluginInstalled ||
                    Tools.IsPluginInstalled(MSFSEdition.Steam2020) == PluginInstalled.MSFSNotInstalled) &&
                    (Tools.IsPluginInstalled(MSFSEdition.Microsoft2024) == PluginInstalled.PluginInstalled ||
                    Tools.IsPluginInstalled(MSFSEdition.Microsoft2024) == PluginInstalled.MSFSNotInstalled);
                // IndexOf returns -1 when the stored altitude scale is not among the list items.
                // SelectedIndex -1 leaves nothing selected instead of throwing.
                lstAltitude.SelectedIndex = lstAltitude.Items.IndexOf(AppSettings.AltitudeScale);
                tbVatSimId.Text = Settings.VatSimID.ToString();

                // Each of these checkboxes mirrors exactly one boolean in Settings. Checkbox and
                // property names do not always match (Kneedboard vs Kneeboard, WhenQuiting vs
                // OnQuit), so search by the property name when tracing a setting.
                chkPauseInMenus.Checked = Settings.PauseInMenus;
                chkCloseAirlandFSOnQuit.Checked = Settings.CloseAirlandFSOnQuit;
                chkCloseEFBConnectOnQuit.Checked = Settings.CloseEFBConnectOnQuit;
                chkCloseFlightShareOnQuit.Checked = Settings.CloseFlightShareOnQuit;
                chkCloseFSKneedboardOnQuit.Checked = Settings.CloseFSKneeboardOnQuit;
                chkCloseFSDesktopWhenQuiting.Checked = Settings.CloseFSDesktopOnQuit;
                chkCloseFsPanelServerOnQuit.Checked = Settings.CloseFSPanelServerOnQuit;
                chkCloseFSUIPC7OnQuit.Checked = Settings.CloseFSUIPC7OnQuit;
                chkCloseHypeOnQuit.Checked = Settings.CloseHypeOnQuit;
                chkCloseLilNavMapOnQuit.Checked = Settings.CloseLilNavMapOnQuit;
                chkCloseMiltechCarrierLauncherOnQuit.Checked = Settings.CloseMiltechCarrierLauncherOnQuit;
                chkClosePeixsoftConnectorOnQuit.Checked = Settings.ClosePeixsoftConnectorOnQuit;
                chkClosevPilotWhenQuiting.Checked = Settings.ClosevPilotWhenQuiting;
                // Spotify and radio start/stop options are independent booleans. The panel places
                // no constraint between them, so a start option and a stop option can both be
                // checked.
                chkStopSpotifyWhenFlightEnds.Checked = Settings.StopSpotifyWhenFlightEnds;
                chkStopRadioOnFlightEnd.Checked = Settings.StopRadioWhenFlightEnds;
                chkStartLastStationOnFlightStart.Checked = Settings.StartLastStationWhenFlightStarts;
                chkStartSpotifyWhenFlightStarts.Checked = Settings.StartSpotifyWhenFlightStarts;
                chkFeaturedPlaylists.Checked = Settings.FeaturedPlaylists;
                chkEnableRadioDistanceFailureEffect.Checked = Settings.EnableRadioDistanceFailureEffect;

                // The text colour is the button colour with its RGB bits inverted and its alpha
                // kept, because XOR with 0xffffff flips only the low 24 bits. Example: 0xFF336699
                // becomes 0xFFCC9966, since 0x33, 0x66 and 0x99 each flip to 0xCC, 0x99 and 0x66.
                btnColor.ForeColor = Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff);
                btnColor.BackColor = AppSettings.ButtonColor;

                // Callsign and email are shown as stored. No validation or formatting is applied
                // on the way into the boxes.
                tbCallsign.Text = Settings.Callsign;
                txtEmail.Text = Settings.Email;

                // Each binding button uses Text for display and Tag for the binding itself. When a
                // slot is empty, Text falls back to SETNEWKEYORBUTTON and Tag is set to null,
                // which clears any binding left on the button from an earlier opening. The same
                // pattern repeats for every key action below.
                btnSetPowerKey.Text = (Settings.PowerBinding != null) ? Settings.PowerBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetPowerKey.Tag = Settings.PowerBinding;
                btnSetPlayPauseKey.Text = (Settings.PlayPauseBinding != null) ? Settings.PlayPauseBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetPlayPauseKey.Tag = Settings.PlayPauseBinding;
                btnSetNextKey.Text = (Settings.NextBinding != null) ? Settings.NextBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetNextKey.Tag = Settings.NextBinding;
                btnSetPreviousKey.Text = (Settings.PreviousBinding != null) ? Settings.PreviousBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetPreviousKey.Tag = Settings.PreviousBinding;
                btnSetRepeatKey.Text = (Settings.RepeatBinding != null) ? Settings.RepeatBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetRepeatKey.Tag = Settings.RepeatBinding;
                btnSetShuffleKey.Text = (Settings.ShuffleBinding != null) ? Settings.ShuffleBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetShuffleKey.Tag = Settings.ShuffleBinding;
                btnSetVolumeUpKey.Text = (Settings.VolumeUpBinding != null) ? Settings.VolumeUpBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeUpKey.Tag = Settings.VolumeUpBinding;
                btnSetVolumeDownKey.Text = (Settings.VolumeDownBinding != null) ? Settings.VolumeDownBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeDownKey.Tag = Settings.VolumeDownBinding;
                btnSetTunerUpKey.Text = (Settings.TunerUpBinding != null) ? Settings.TunerUpBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerUpKey.Tag = Settings.TunerUpBinding;
                btnSetTunerDownKey.Text = (Settings.TunerDownBinding != null) ? Settings.TunerDownBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerDownKey.Tag = Settings.TunerDownBinding;
                btnSetRangeUpKey.Text = (Settings.RangeUpBinding != null) ? Settings.RangeUpBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeUpKey.Tag = Settings.RangeUpBinding;
                btnSetRangeDownKey.Text = (Settings.RangeDownBinding != null) ? Settings.RangeDownBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeDownKey.Tag = Settings.RangeDownBinding;
                btnSetScaleUpKey.Text = (Settings.ScaleUpBinding != null) ? Settings.ScaleUpBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleUpKey.Tag = Settings.ScaleUpBinding;
                btnSetScaleDownKey.Text = (Settings.ScaleDownBinding != null) ? Settings.ScaleDownBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleDownKey.Tag = Settings.ScaleDownBinding;
                btnSetLikeKey.Text = (Settings.LikeBinding != null) ? Settings.LikeBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetLikeKey.Tag = Settings.LikeBinding;
                btnSetFavoriteKey.Text = (Settings.FavoriteBinding != null) ? Settings.FavoriteBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetFavoriteKey.Tag = Settings.FavoriteBinding;
                // Axis slots follow the same Text/Tag pattern but show the SETNEWAXIS placeholder
                // when unbound.
                btnSetVolumeAxis.Text = (Settings.VolumeAxisBinding != null) ? Settings.VolumeAxisBinding.ToString() : SETNEWAXIS;
                btnSetVolumeAxis.Tag = Settings.VolumeAxisBinding;
                // There is one reverse-axis checkbox per axis action. It is enabled when any of
                // the three slots for that axis holds a binding.
                chkVolumeReverseAxis.Enabled = (Settings.VolumeAxisBinding != null || Settings.VolumeAxisBinding2 != null || Settings.VolumeAxisBinding3 != null);
                // The checked state comes only from the first slot's ReverseAxis. Example: with
                // only VolumeAxisBinding2 set, the box is enabled but unchecked. The &&
                // short-circuits on a null first slot, so ReverseAxis is never read from null.
                chkVolumeReverseAxis.Checked = (Settings.VolumeAxisBinding != null && Settings.VolumeAxisBinding.ReverseAxis);
                btnSetTunerAxis.Text = (Settings.TunerAxisBinding != null) ? Settings.TunerAxisBinding.ToString() : SETNEWAXIS;
                btnSetTunerAxis.Tag = Settings.TunerAxisBinding;
                chkTunerReverseAxis.Enabled = (Settings.TunerAxisBinding != null || Settings.TunerAxisBinding2 != null || Settings.TunerAxisBinding3 != null);
                chkTunerReverseAxis.Checked = (Settings.TunerAxisBinding != null && Settings.TunerAxisBinding.ReverseAxis);
                btnSetRangeAxis.Text = (Settings.RangeAxisBinding != null) ? Settings.RangeAxisBinding.ToString() : SETNEWAXIS;
                btnSetRangeAxis.Tag = Settings.RangeAxisBinding;
                chkRangeReverseAxis.Enabled = (Settings.RangeAxisBinding != null || Settings.RangeAxisBinding2 != null || Settings.RangeAxisBinding3 != null);
                chkRangeReverseAxis.Checked = (Settings.RangeAxisBinding != null && Settings.RangeAxisBinding.ReverseAxis);
                btnSetToggleStationsKey.Text = (Settings.ToggleStationsBinding != null) ? Settings.ToggleStationsBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleStationsKey.Tag = Settings.ToggleStationsBinding;
                btnSetToggleFavoritesKey.Text = (Settings.ToggleFavoritesBinding != null) ? Settings.ToggleFavoritesBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleFavoritesKey.Tag = Settings.ToggleFavoritesBinding;
                btnSetToggleSearchKey.Text = (Settings.ToggleSearchBinding != null) ? Settings.ToggleSearchBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchKey.Tag = Settings.ToggleSearchBinding;
                btnSetToggleDevicesKey.Text = (Settings.ToggleDevicesBinding != null) ? Settings.ToggleDevicesBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleDevicesKey.Tag = Settings.ToggleDevicesBinding;
                btnSetToggleLibraryKey.Text = (Settings.ToggleLibraryBinding != null) ? Settings.ToggleLibraryBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleLibraryKey.Tag = Settings.ToggleLibraryBinding;
                btnSetToggleQueueKey.Text = (Settings.ToggleQueueBinding != null) ? Settings.ToggleQueueBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleQueueKey.Tag = Settings.ToggleQueueBinding;
                btnSetToggleModeKey.Text = (Settings.ToggleModeBinding != null) ? Settings.ToggleModeBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleModeKey.Tag = Settings.ToggleModeBinding;
                btnSetModeUpKey.Text = (Settings.ModeUpBinding != null) ? Settings.ModeUpBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetModeUpKey.Tag = Settings.ModeUpBinding;
                btnSetModeDownKey.Text = (Settings.ModeDownBinding != null) ? Settings.ModeDownBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetModeDownKey.Tag = Settings.ModeDownBinding;
                btnSetToggleSearchGpsKey.Text = (Settings.ToggleSearchGpsBinding != null) ? Settings.ToggleSearchGpsBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchGpsKey.Tag = Settings.ToggleSearchGpsBinding;
                btnSetToggleWeatherKey.Text = (Settings.ToggleWeatherBinding != null) ? Settings.ToggleWeatherBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleWeatherKey.Tag = Settings.ToggleWeatherBinding;
                btnSetToggleActiveFlightsKey.Text = (Settings.ToggleActiveFlightsBinding != null) ? Settings.ToggleActiveFlightsBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleActiveFlightsKey.Tag = Settings.ToggleActiveFlightsBinding;
                btnSetRecenterMapKey.Text = (Settings.RecenterMapBinding != null) ? Settings.RecenterMapBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetRecenterMapKey.Tag = Settings.RecenterMapBinding;
                btnSetZoomMapInKey.Text = (Settings.ZoomMapInBinding != null) ? Settings.ZoomMapInBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapInKey.Tag = Settings.ZoomMapInBinding;
                btnSetZoomMapOutKey.Text = (Settings.ZoomMapOutBinding != null) ? Settings.ZoomMapOutBinding.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapOutKey.Tag = Settings.ZoomMapOutBinding;
                // The zoom axis follows the same three-slot rule as volume, tuner and range:
                // enabled if any slot is bound, checked only from the first slot.
                btnSetZoomAxis.Text = Settings.ZoomAxisBinding != null ? Settings.ZoomAxisBinding.ToString() : SETNEWAXIS;
                btnSetZoomAxis.Tag = Settings.ZoomAxisBinding;
                chkZoomReverseAxis.Enabled = Settings.ZoomAxisBinding != null || Settings.ZoomAxisBinding2 != null || Settings.ZoomAxisBinding3 != null;
                chkZoomReverseAxis.Checked = Settings.ZoomAxisBinding != null && Settings.ZoomAxisBinding.ReverseAxis;

                // Second slot for every action, filled with the same Text/Tag pattern. The
                // slot-two axis buttons have no reverse checkbox of their own; they share the
                // per-axis checkbox set above.
                btnSetPowerKey2.Text = (Settings.PowerBinding2 != null) ? Settings.PowerBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetPowerKey2.Tag = Settings.PowerBinding2;
                btnSetPlayPauseKey2.Text = (Settings.PlayPauseBinding2 != null) ? Settings.PlayPauseBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetPlayPauseKey2.Tag = Settings.PlayPauseBinding2;
                btnSetNextKey2.Text = (Settings.NextBinding2 != null) ? Settings.NextBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetNextKey2.Tag = Settings.NextBinding2;
                btnSetPreviousKey2.Text = (Settings.PreviousBinding2 != null) ? Settings.PreviousBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetPreviousKey2.Tag = Settings.PreviousBinding2;
                btnSetRepeatKey2.Text = (Settings.RepeatBinding2 != null) ? Settings.RepeatBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetRepeatKey2.Tag = Settings.RepeatBinding2;
                btnSetShuffleKey2.Text = (Settings.ShuffleBinding2 != null) ? Settings.ShuffleBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetShuffleKey2.Tag = Settings.ShuffleBinding2;
                btnSetVolumeUpKey2.Text = (Settings.VolumeUpBinding2 != null) ? Settings.VolumeUpBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeUpKey2.Tag = Settings.VolumeUpBinding2;
                btnSetVolumeDownKey2.Text = (Settings.VolumeDownBinding2 != null) ? Settings.VolumeDownBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeDownKey2.Tag = Settings.VolumeDownBinding2;
                btnSetTunerUpKey2.Text = (Settings.TunerUpBinding2 != null) ? Settings.TunerUpBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerUpKey2.Tag = Settings.TunerUpBinding2;
                btnSetTunerDownKey2.Text = (Settings.TunerDownBinding2 != null) ? Settings.TunerDownBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerDownKey2.Tag = Settings.TunerDownBinding2;
                btnSetRangeUpKey2.Text = (Settings.RangeUpBinding2 != null) ? Settings.RangeUpBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeUpKey2.Tag = Settings.RangeUpBinding2;
                btnSetRangeDownKey2.Text = (Settings.RangeDownBinding2 != null) ? Settings.RangeDownBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeDownKey2.Tag = Settings.RangeDownBinding2;
                btnSetScaleUpKey2.Text = (Settings.ScaleUpBinding2 != null) ? Settings.ScaleUpBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleUpKey2.Tag = Settings.ScaleUpBinding2;
                btnSetScaleDownKey2.Text = (Settings.ScaleDownBinding2 != null) ? Settings.ScaleDownBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleDownKey2.Tag = Settings.ScaleDownBinding2;
                btnSetLikeKey2.Text = (Settings.LikeBinding2 != null) ? Settings.LikeBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetLikeKey2.Tag = Settings.LikeBinding2;
                btnSetFavoriteKey2.Text = (Settings.FavoriteBinding2 != null) ? Settings.FavoriteBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetFavoriteKey2.Tag = Settings.FavoriteBinding2;
                btnSetVolumeAxis2.Text = (Settings.VolumeAxisBinding2 != null) ? Settings.VolumeAxisBinding2.ToString() : SETNEWAXIS;
                btnSetVolumeAxis2.Tag = Settings.VolumeAxisBinding2;
                btnSetTunerAxis2.Text = (Settings.TunerAxisBinding2 != null) ? Settings.TunerAxisBinding2.ToString() : SETNEWAXIS;
                btnSetTunerAxis2.Tag = Settings.TunerAxisBinding2;
                btnSetRangeAxis2.Text = (Settings.RangeAxisBinding2 != null) ? Settings.RangeAxisBinding2.ToString() : SETNEWAXIS;
                btnSetRangeAxis2.Tag = Settings.RangeAxisBinding2;
                btnSetToggleStationsKey2.Text = (Settings.ToggleStationsBinding2 != null) ? Settings.ToggleStationsBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleStationsKey2.Tag = Settings.ToggleStationsBinding2;
                btnSetToggleFavoritesKey2.Text = (Settings.ToggleFavoritesBinding2 != null) ? Settings.ToggleFavoritesBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleFavoritesKey2.Tag = Settings.ToggleFavoritesBinding2;
                btnSetToggleSearchKey2.Text = (Settings.ToggleSearchBinding2 != null) ? Settings.ToggleSearchBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchKey2.Tag = Settings.ToggleSearchBinding2;
                btnSetToggleDevicesKey2.Text = (Settings.ToggleDevicesBinding2 != null) ? Settings.ToggleDevicesBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleDevicesKey2.Tag = Settings.ToggleDevicesBinding2;
                btnSetToggleLibraryKey2.Text = (Settings.ToggleLibraryBinding2 != null) ? Settings.ToggleLibraryBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleLibraryKey2.Tag = Settings.ToggleLibraryBinding2;
                btnSetToggleQueueKey2.Text = (Settings.ToggleQueueBinding2 != null) ? Settings.ToggleQueueBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleQueueKey2.Tag = Settings.ToggleQueueBinding2;
                btnSetToggleModeKey2.Text = (Settings.ToggleModeBinding2 != null) ? Settings.ToggleModeBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleModeKey2.Tag = Settings.ToggleModeBinding2;
                btnSetModeUpKey2.Text = (Settings.ModeUpBinding2 != null) ? Settings.ModeUpBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetModeUpKey2.Tag = Settings.ModeUpBinding2;
                btnSetModeDownKey2.Text = (Settings.ModeDownBinding2 != null) ? Settings.ModeDownBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetModeDownKey2.Tag = Settings.ModeDownBinding2;
                btnSetToggleSearchGpsKey2.Text = (Settings.ToggleSearchGpsBinding2 != null) ? Settings.ToggleSearchGpsBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchGpsKey2.Tag = Settings.ToggleSearchGpsBinding2;
                btnSetToggleWeatherKey2.Text = (Settings.ToggleWeatherBinding2 != null) ? Settings.ToggleWeatherBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleWeatherKey2.Tag = Settings.ToggleWeatherBinding2;
                btnSetToggleActiveFlightsKey2.Text = (Settings.ToggleActiveFlightsBinding2 != null) ? Settings.ToggleActiveFlightsBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleActiveFlightsKey2.Tag = Settings.ToggleActiveFlightsBinding2;
                btnSetRecenterMapKey2.Text = (Settings.RecenterMapBinding2 != null) ? Settings.RecenterMapBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetRecenterMapKey2.Tag = Settings.RecenterMapBinding2;
                btnSetZoomMapInKey2.Text = (Settings.ZoomMapInBinding2 != null) ? Settings.ZoomMapInBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapInKey2.Tag = Settings.ZoomMapInBinding2;
                btnSetZoomMapOutKey2.Text = (Settings.ZoomMapOutBinding2 != null) ? Settings.ZoomMapOutBinding2.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapOutKey2.Tag = Settings.ZoomMapOutBinding2;
                btnSetZoomAxis2.Text = Settings.ZoomAxisBinding2 != null ? Settings.ZoomAxisBinding2.ToString() : SETNEWAXIS;
                btnSetZoomAxis2.Tag = Settings.ZoomAxisBinding2;

                // Third slot, identical in shape to the second. Each action has exactly these
                // three slots on the panel, with suffixes none, 2 and 3.
                btnSetPowerKey3.Text = (Settings.PowerBinding3 != null) ? Settings.PowerBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetPowerKey3.Tag = Settings.PowerBinding3;
                btnSetPlayPauseKey3.Text = (Settings.PlayPauseBinding3 != null) ? Settings.PlayPauseBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetPlayPauseKey3.Tag = Settings.PlayPauseBinding3;
                btnSetNextKey3.Text = (Settings.NextBinding3 != null) ? Settings.NextBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetNextKey3.Tag = Settings.NextBinding3;
                btnSetPreviousKey3.Text = (Settings.PreviousBinding3 != null) ? Settings.PreviousBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetPreviousKey3.Tag = Settings.PreviousBinding3;
                btnSetRepeatKey3.Text = (Settings.RepeatBinding3 != null) ? Settings.RepeatBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetRepeatKey3.Tag = Settings.RepeatBinding3;
                btnSetShuffleKey3.Text = (Settings.ShuffleBinding3 != null) ? Settings.ShuffleBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetShuffleKey3.Tag = Settings.ShuffleBinding3;
                btnSetVolumeUpKey3.Text = (Settings.VolumeUpBinding3 != null) ? Settings.VolumeUpBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeUpKey3.Tag = Settings.VolumeUpBinding3;
                btnSetVolumeDownKey3.Text = (Settings.VolumeDownBinding3 != null) ? Settings.VolumeDownBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetVolumeDownKey3.Tag = Settings.VolumeDownBinding3;
                btnSetTunerUpKey3.Text = (Settings.TunerUpBinding3 != null) ? Settings.TunerUpBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerUpKey3.Tag = Settings.TunerUpBinding3;
                btnSetTunerDownKey3.Text = (Settings.TunerDownBinding3 != null) ? Settings.TunerDownBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetTunerDownKey3.Tag = Settings.TunerDownBinding3;
                btnSetRangeUpKey3.Text = (Settings.RangeUpBinding3 != null) ? Settings.RangeUpBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeUpKey3.Tag = Settings.RangeUpBinding3;
                btnSetRangeDownKey3.Text = (Settings.RangeDownBinding3 != null) ? Settings.RangeDownBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetRangeDownKey3.Tag = Settings.RangeDownBinding3;
                btnSetScaleUpKey3.Text = (Settings.ScaleUpBinding3 != null) ? Settings.ScaleUpBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleUpKey3.Tag = Settings.ScaleUpBinding3;
                btnSetScaleDownKey3.Text = (Settings.ScaleDownBinding3 != null) ? Settings.ScaleDownBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetScaleDownKey3.Tag = Settings.ScaleDownBinding3;
                btnSetLikeKey3.Text = (Settings.LikeBinding3 != null) ? Settings.LikeBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetLikeKey3.Tag = Settings.LikeBinding3;
                btnSetFavoriteKey3.Text = (Settings.FavoriteBinding3 != null) ? Settings.FavoriteBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetFavoriteKey3.Tag = Settings.FavoriteBinding3;
                btnSetVolumeAxis3.Text = (Settings.VolumeAxisBinding3 != null) ? Settings.VolumeAxisBinding3.ToString() : SETNEWAXIS;
                btnSetVolumeAxis3.Tag = Settings.VolumeAxisBinding3;
                btnSetTunerAxis3.Text = (Settings.TunerAxisBinding3 != null) ? Settings.TunerAxisBinding3.ToString() : SETNEWAXIS;
                btnSetTunerAxis3.Tag = Settings.TunerAxisBinding3;
                btnSetRangeAxis3.Text = (Settings.RangeAxisBinding3 != null) ? Settings.RangeAxisBinding3.ToString() : SETNEWAXIS;
                btnSetRangeAxis3.Tag = Settings.RangeAxisBinding3;
                btnSetToggleStationsKey3.Text = (Settings.ToggleStationsBinding3 != null) ? Settings.ToggleStationsBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleStationsKey3.Tag = Settings.ToggleStationsBinding3;
                btnSetToggleFavoritesKey3.Text = (Settings.ToggleFavoritesBinding3 != null) ? Settings.ToggleFavoritesBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleFavoritesKey3.Tag = Settings.ToggleFavoritesBinding3;
                btnSetToggleSearchKey3.Text = (Settings.ToggleSearchBinding3 != null) ? Settings.ToggleSearchBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchKey3.Tag = Settings.ToggleSearchBinding3;
                btnSetToggleDevicesKey3.Text = (Settings.ToggleDevicesBinding3 != null) ? Settings.ToggleDevicesBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleDevicesKey3.Tag = Settings.ToggleDevicesBinding3;
                btnSetToggleLibraryKey3.Text = (Settings.ToggleLibraryBinding3 != null) ? Settings.ToggleLibraryBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleLibraryKey3.Tag = Settings.ToggleLibraryBinding3;
                btnSetToggleQueueKey3.Text = (Settings.ToggleQueueBinding3 != null) ? Settings.ToggleQueueBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleQueueKey3.Tag = Settings.ToggleQueueBinding3;
                btnSetToggleModeKey3.Text = (Settings.ToggleModeBinding3 != null) ? Settings.ToggleModeBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleModeKey3.Tag = Settings.ToggleModeBinding3;
                btnSetModeUpKey3.Text = (Settings.ModeUpBinding3 != null) ? Settings.ModeUpBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetModeUpKey3.Tag = Settings.ModeUpBinding3;
                btnSetModeDownKey3.Text = (Settings.ModeDownBinding3 != null) ? Settings.ModeDownBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetModeDownKey3.Tag = Settings.ModeDownBinding3;
                btnSetToggleSearchGpsKey3.Text = (Settings.ToggleSearchGpsBinding3 != null) ? Settings.ToggleSearchGpsBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleSearchGpsKey3.Tag = Settings.ToggleSearchGpsBinding3;
                btnSetToggleWeatherKey3.Text = (Settings.ToggleWeatherBinding3 != null) ? Settings.ToggleWeatherBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleWeatherKey3.Tag = Settings.ToggleWeatherBinding3;
                btnSetToggleActiveFlightsKey3.Text = (Settings.ToggleActiveFlightsBinding3 != null) ? Settings.ToggleActiveFlightsBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetToggleActiveFlightsKey3.Tag = Settings.ToggleActiveFlightsBinding3;
                btnSetRecenterMapKey3.Text = (Settings.RecenterMapBinding3 != null) ? Settings.RecenterMapBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetRecenterMapKey3.Tag = Settings.RecenterMapBinding3;
                btnSetZoomMapInKey3.Text = (Settings.ZoomMapInBinding3 != null) ? Settings.ZoomMapInBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapInKey3.Tag = Settings.ZoomMapInBinding3;
                btnSetZoomMapOutKey3.Text = (Settings.ZoomMapOutBinding3 != null) ? Settings.ZoomMapOutBinding3.ToString() : SETNEWKEYORBUTTON;
                btnSetZoomMapOutKey3.Tag = Settings.ZoomMapOutBinding3;
                btnSetZoomAxis3.Text = Settings.ZoomAxisBinding3 != null ? Settings.ZoomAxisBinding3.ToString() : SETNEWAXIS;
                btnSetZoomAxis3.Tag = Settings.ZoomAxisBinding3;

                // The whole FIP section is skipped when FIPEngine is null. In that case the device
                // checkboxes keep whatever values they already held.
                if (FIPEngine != null)
                {
                    // Each connected device is matched to its own panel by serial number.
                    // Per-device panels are named by that serial, and their checkboxes are named
                    // with the serial plus "_Radio", "_Spotify" or "_Gps".
                    foreach (FIPDevice device in FIPEngine.Devices)
                    {
                        // ContainsKey matches on the control's Name without regard to case. A
                        // device with no panel of that name is skipped without error.
                        if (pnlFIP.Controls.ContainsKey(device.SerialNumber))
                        {
                            // Passing false limits the search to direct children of pnlFIP, so
                            // device panels must sit directly inside it rather than in a nested
                            // container.
                            Control[] ctls = pnlFIP.Controls.Find(device.SerialNumber, false);
                            if (ctls.Length > 0)
                            {
                                // The [0] indexing throws if a named checkbox is absent, and the
                                // as-casts yield null if a match is not a Panel or CheckBox. Every
                                // device panel must therefore contain all three checkboxes with
                                // exactly these names.
                                Panel p = ctls[0] as Panel;
                                CheckBox chkRadio = p.Controls.Find(device.SerialNumber + "_Radio", false)[0] as CheckBox;
                                CheckBox chkSpotify = p.Controls.Find(device.SerialNumber + "_Spotify", false)[0] as CheckBox;
                                CheckBox chkGps = p.Controls.Find(device.SerialNumber + "_Gps", false)[0] as CheckBox;
                                // List Find returns the first stored entry with this serial
                                // number, or null when the device has no stored binding. Any later
                                // entries with the same serial are not consulted.
                                FIPBinding b = Settings.FIPBinding.Find(i => { return i.SerialNumber == device.SerialNumber; });
                                // A device with no stored binding gets all three boxes unchecked.
                                // This overwrites any state the checkboxes held from before.
                                chkRadio.Checked = (b != null) ? b.Radio : false;
                                chkSpotify.Checked = (b != null) ? b.Spotify : false;
                                chkGps.Checked = (b != null) ? b.Gps : false;
                            }
                        }
                    }
                }

                // The panel is shown only after all controls are filled. BringToFront raises it to
                // the top of its parent's z-order, so it covers any sibling controls that overlap
                // it.
                pnlSettings.Visible = true;
                pnlSettings.BringToFront();
                // Places keyboard focus in the client ID box. Focus succeeds only when the control
                // is visible and enabled, which is why this call comes after the panel is made
                // visible.
                tbClientID.Focus();
            }
        }
    }
}
