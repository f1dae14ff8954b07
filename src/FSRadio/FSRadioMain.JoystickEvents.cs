/*
 * Turns raw joystick events into either a new input binding or a player, tuner, map or mode action
 * on the form. Events raised off the UI thread are re-sent to the UI thread through Invoke, and
 * the rest of the method runs there. While listenButton is set, the form is capturing a binding: a
 * button, POV direction or fully deflected axis is stored on that control and capture ends.
 * Otherwise the event is matched against the three binding slots each function has in Settings.
 * Many actions also send a button-press event through SendSocketData.
 */
using LibVLCSharp.Shared;
using MarkdownDeep;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.VisualBasic;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using RestSharp;
using Screen = System.Windows.Forms.Screen;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Windows.Forms;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        // Windows Form Fields
        private ListenButton listenButton;
        private Panel pnlSpotify;
        private Panel pnlRadio;
        private LedButton btnShuffle;
        private LedButton btnRepeat;
        private LedButton btnPrev;
        private LedButton btnNext;
        private LedButton btnPlay;
        private LedButton btnLike;
        private LedButton btnSpotifyVolume;
        private LedButton btnFavorite;
        private LedButton btnRadioVolume;
        private ListView lstRadio;
        private LedButton btnPlayRadio;
        private LedButton btnFavorites;
        private LedButton btnRange;
        private LedButton btnTune;
        private LedButton btnQueue;
        private LedButton btnDevices;
        private LedButton btnSearch;
        private LedButton btnPowerSpotify;
        private LedButton btnPowerRadio;
        private Panel pnlGps;
        private LedButton btnPowerGps;
        private LedButton btnFollowFlight;
        /// <summary>
        /// Overlay shown while a binding is being captured; it is sent to the back when capture
        /// finishes.
        /// </summary>
        private TransparentPanel panelBinding;
        /// <summary>
        /// Dispatches a joystick event. ButtonDown, AxisChange and the four POV events are handled;
        /// other event types are ignored. The non-null state of listenButton chooses between
        /// capture mode and action mode, so a press made while capturing is never also run as an
        /// action.
        /// </summary>
        private void Joysticks_JoystickEvent(object sender, JoystickEventArgs e)
        {
            // Re-enters this same method on the UI thread so the controls are touched only there.
            // Any exception thrown by Invoke is discarded, including one raised by the handler
            // while it runs on the UI thread.
            if (InvokeRequired)
            {
                try 
                { 
                    Invoke(new JoystickEventDelegate(Joysticks_JoystickEvent), sender, e); 
                } 
                catch (Exception) 
                { 
                    // do nothing 
                }
            }
            else if (e.EventType == JoystickEventType.ButtonDown || e.EventType == JoystickEventType.AxisChange || e.EventType == JoystickEventType.PovDown || e.EventType == JoystickEventType.PovLeft || e.EventType == JoystickEventType.PovRight || e.EventType == JoystickEventType.PovUp)
            {
                // A non-null listenButton means the user is assigning an input; this branch
                // records the input and runs no action.
                if (listenButton != null)
                {
                    if (e.EventType == JoystickEventType.ButtonDown || e.EventType == JoystickEventType.PovDown || e.EventType == JoystickEventType.PovLeft || e.EventType == JoystickEventType.PovRight || e.EventType == JoystickEventType.PovUp)
                    {
                        // A button or POV press is captured only when the control is not waiting
                        // for an axis; otherwise the press is ignored and capture stays open.
                        if (!listenButton.ListenForAxis)
                        {
                            // DeviceType separates a plain button from a POV hat, and Direction
                            // keeps which way the hat was pushed, so each direction of one hat can
                            // be bound on its own.
                            JoystickBinding binding = new JoystickBinding()
                            {
                                DeviceType = (e.EventType == JoystickEventType.ButtonDown ? BindingDeviceType.JoystickButton : BindingDeviceType.JoystickPov),
                                JoystickGuid = e.Joystick.Information.InstanceGuid,
                                ButtonOrKey = e.ButtonOrAxis,
                                Name = e.Joystick.Information.InstanceName,
                                Direction = e.Direction
                            };
                            // Returns the control that already holds an equal binding, or null
                            // when the input is free.
                            var foundButton = IsAlreadyBound(binding);
                            // The modal message box runs a message loop, and further joystick
                            // events can be handled inside it. Such an event could finish a
                            // capture and set listenButton to null. Keeping the target here and
                            // restoring it below keeps the binding going to the control the user
                            // chose.
                            var tempListen = listenButton;
                            if (foundButton != null)
                            {
                                // Answering No returns with listenButton still set and the overlay
                                // still shown, so the user can press another input. Yes first
                                // removes the old binding so one input drives one function.
                                if (MessageBox.Show(this, string.Format("This button is already bound to {0}. Do you want remove the binding from {0}?", GetButtonName(foundButton)), "Duplicate Binding", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                                else ClearBinding(foundButton);
                            }
                            listenButton = tempListen;
                            // Tag holds the binding object itself and Text shows its readable
                            // form.
                            listenButton.SetButton.Tag = binding;
                            listenButton.SetButton.Text = binding.ToString();
                            // Ends capture: the overlay goes behind the form and listenButton is
                            // cleared, so later events go to the action branch.
                            panelBinding.SendToBack();
                            listenButton = null;
                        }
                    }
                    else if (e.EventType == JoystickEventType.AxisChange && listenButton.ListenForAxis && (e.Value == 0 || e.Value == ushort.MaxValue))
                    {
                        // An axis binds only when the event value is exactly 0 or 65535, so the
                        // user must move the axis fully and small drift cannot bind it. The
                        // Reverse box state is copied into the binding at this moment.
                        JoystickBinding binding = new JoystickBinding() { DeviceType = BindingDeviceType.JoystickAxis, JoystickGuid = e.Joystick.Information.InstanceGuid, ButtonOrKey = e.ButtonOrAxis, Name = e.Joystick.Information.InstanceName, ReverseAxis = listenButton.ReverseButton.Checked };
                        var foundButton = IsAlreadyBound(binding);
                        var tempListen = listenButton;
                        if (foundButton != null)
                        {
                            if (MessageBox.Show(this, string.Format("This axis is already bound to {0}. Do you want remove the binding from {0}?", GetButtonName(foundButton)), "Duplicate Binding", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                            else ClearBinding(foundButton);
                        }
                        listenButton = tempListen;
                        listenButton.SetButton.Tag = binding;
                        listenButton.SetButton.Text = binding.ToString();
                        // Reverse is enabled once an axis binding exists, because a button binding
                        // has no direction to reverse.
                        listenButton.ReverseButton.Enabled = true;
                        panelBinding.SendToBack();
                        listenButton = null;
                    }
                }
                else if (e.EventType == JoystickEventType.ButtonDown || e.EventType == JoystickEventType.PovDown || e.EventType == JoystickEventType.PovLeft || e.EventType == JoystickEventType.PovRight || e.EventType == JoystickEventType.PovUp)
                {
                    // Play/pause tries these in order: pause radio if it is playing, else pause
                    // Spotify if it is playing, else resume. Resuming needs both status objects
                    // present, neither source playing, power on, not crashed, and the battery
                    // master on when a sim connection exists. With no connection the battery test
                    // is skipped.
                    if (IsJoystickButton(Settings.PlayPauseBinding, e) || IsJoystickButton(Settings.PlayPauseBinding2, e) || IsJoystickButton(Settings.PlayPauseBinding3, e))
                    {
                        if (RadioStatus.radio != null && RadioStatus.radio.playstate == LibVLCSharp.Shared.VLCState.Playing && btnPlayRadio.Enabled)
                        {
                            PauseInternetPlayer();
                        }
                        else if (RadioStatus.spotify != null && RadioStatus.spotify.playstate == SpotifyState.Playing && btnPlay.Enabled)
                        {
                            PauseSpotify();
                        }
                        else if (RadioStatus.spotify != null && RadioStatus.radio != null && RadioStatus.spotify.playstate != SpotifyState.Playing && RadioStatus.radio.playstate != LibVLCSharp.Shared.VLCState.Playing && Settings.Power && ((BatteryMaster && IsConnected) || !IsConnected) && !Crashed)
                        {
                            // LastPlayer decides which source resumes. Spotify resumes only when
                            // it is paused. Radio resumes when it is paused or when it is stopped
                            // but still has media loaded.
                            if (RadioStatus.spotify != null && RadioStatus.spotify.playstate == SpotifyState.Paused && btnPlay.Enabled && LastPlayer == StationType.Spotify) StartSpotify(true);
                            else if (RadioStatus.radio != null && (IsPlayerPaused || RadioStatus.radio.playstate == VLCState.Paused || (RadioStatus.radio.playstate == VLCState.Stopped && RadioHasMedia())) && btnPlayRadio.Enabled && LastPlayer == StationType.Internet) StartInternetPlayer(true, false);
                        }
                    }
                    else if (IsJoystickButton(Settings.NextBinding, e) || IsJoystickButton(Settings.NextBinding2, e) || IsJoystickButton(Settings.NextBinding3, e))
                    {
                        // Next and previous act only on Spotify; the radio uses the tuner
                        // bindings.
                        if (SpotifyAPI != null && btnNext.Enabled)
                        {
                            SpotifyAPI.SkipPlaybackToNext();
                        }
                    }
                    else if (IsJoystickButton(Settings.PreviousBinding, e) || IsJoystickButton(Settings.PreviousBinding2, e) || IsJoystickButton(Settings.PreviousBinding3, e))
                    {
                        if (SpotifyAPI != null && btnPrev.Enabled)
                        {
                            SpotifyAPI.SkipPlaybackToPrevious();
                        }
                    }
                    else if (IsJoystickButton(Settings.RepeatBinding, e) || IsJoystickButton(Settings.RepeatBinding2, e) || IsJoystickButton(Settings.RepeatBinding3, e))
                    {
                        if (RadioStatus.spotify != null && btnRepeat.Enabled)
                        {
                            // Cycles repeat off to context, context to track, and track back to
                            // off. Any other repeat string leaves the mode unchanged.
                            switch (RadioStatus.spotify.repeat)
                            {
                                case "track":
                                    SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(RepeatState.Off), true);
                                    break;
                                case "context":
                                    SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(RepeatState.Track), true);
                                    break;
                                case "off":
                                    SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(RepeatState.Context), true);
                                    break;
                            }
                        }
                    }
                    else if (IsJoystickButton(Settings.ShuffleBinding, e) || IsJoystickButton(Settings.ShuffleBinding2, e) || IsJoystickButton(Settings.ShuffleBinding3, e))
                    {
                        if (RadioStatus.spotify != null && btnShuffle.Enabled)
                        {
                            SetShuffle(!RadioStatus.spotify.shuffle, true);
                        }
                    }
                    else if (IsJoystickButton(Settings.VolumeUpBinding, e) || IsJoystickButton(Settings.VolumeUpBinding2, e) || IsJoystickButton(Settings.VolumeUpBinding3, e))
                    {
                        // Volume steps by 5 within 0 to 100, so 98 becomes 100 and 100 stays 100.
                        // Either source's volume control being enabled is enough.
                        if (btnSpotifyVolume.Enabled || btnRadioVolume.Enabled) SetRadioVolume(Math.Min(100, Settings.Volume + 5), true);
                    }
                    else if (IsJoystickButton(Settings.VolumeDownBinding, e) || IsJoystickButton(Settings.VolumeDownBinding2, e) || IsJoystickButton(Settings.VolumeDownBinding3, e))
                    {
                        if (btnSpotifyVolume.Enabled || btnRadioVolume.Enabled) SetRadioVolume(Math.Max(0, Settings.Volume - 5), true);
                    }
                    else if (IsJoystickButton(Settings.ScaleUpBinding, e) || IsJoystickButton(Settings.ScaleUpBinding2, e) || IsJoystickButton(Settings.ScaleUpBinding3, e))
                    {
                        ScaleUp();
                    }
                    else if (IsJoystickButton(Settings.ScaleDownBinding, e) || IsJoystickButton(Settings.ScaleDownBinding2, e) || IsJoystickButton(Settings.ScaleDownBinding3, e))
                    {
                        ScaleDown();
                    }
                    else if (IsJoystickButton(Settings.TunerUpBinding, e) || IsJoystickButton(Settings.TunerUpBinding2, e) || IsJoystickButton(Settings.TunerUpBinding3, e))
                    {
                        // Tuning moves one entry up or down from the entry GetSelectedRadio
                        // returns.
                        if (btnTune.Enabled) TuneRadio(GetSelectedRadio() + 1);
                    }
                    else if (IsJoystickButton(Settings.TunerDownBinding, e) || IsJoystickButton(Settings.TunerDownBinding2, e) || IsJoystickButton(Settings.TunerDownBinding3, e))
                    {
                        if (btnTune.Enabled) TuneRadio(GetSelectedRadio() - 1);
                    }
                    else if (IsJoystickButton(Settings.RangeUpBinding, e) || IsJoystickButton(Settings.RangeUpBinding2, e) || IsJoystickButton(Settings.RangeUpBinding3, e))
                    {
                        // Range moves in steps of 50 within 50 to 150: 100 becomes 150, and 150
                        // stays 150.
                        if (btnRange.Enabled) SetRange(Math.Min(150, Settings.Range + 50), true);
                    }
                    else if (IsJoystickButton(Settings.RangeDownBinding, e) || IsJoystickButton(Settings.RangeDownBinding2, e) || IsJoystickButton(Settings.RangeDownBinding3, e))
                    {
                        if (btnRange.Enabled) SetRange(Math.Max(50, Settings.Range - 50), true);
                    }
                    else if (IsJoystickButton(Settings.LikeBinding, e) || IsJoystickButton(Settings.LikeBinding2, e) || IsJoystickButton(Settings.LikeBinding3, e))
                    {
                        if (RadioStatus.spotify != null && btnLike.Enabled)
                        {
                            // Like is flipped from the liked flag of the current track.
                            SetLiked(!RadioStatus.spotify.track.liked, true);
                        }
                    }
                    else if (IsJoystickButton(Settings.FavoriteBinding, e) || IsJoystickButton(Settings.FavoriteBinding2, e) || IsJoystickButton(Settings.FavoriteBinding3, e))
                    {
                        if (RadioStatus.radio != null && RadioStatus.radio.station != null && btnFavorite.Enabled) 
                        {
                            SetFavorite(!RadioStatus.radio.station.favorite, true);
                        }
                    }
                    else if (IsJoystickButton(Settings.PowerBinding, e) || IsJoystickButton(Settings.PowerBinding2, e) || IsJoystickButton(Settings.PowerBinding3, e))
                    {
                        // One power binding serves all three panels, so it acts when any of their
                        // power buttons is enabled.
                        if (btnPowerSpotify.Enabled || btnPowerRadio.Enabled || btnPowerGps.Enabled) TogglePower(true);
                    }
                    else if (IsJoystickButton(Settings.ToggleStationsBinding, e) || IsJoystickButton(Settings.ToggleStationsBinding2, e) || IsJoystickButton(Settings.ToggleStationsBinding3, e))
                    {
                        // Closes the favorites list locally and always notifies socket clients,
                        // which handle the station toggle themselves.
                        CloseFavorites();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleStations, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleFavoritesBinding, e) || IsJoystickButton(Settings.ToggleFavoritesBinding2, e) || IsJoystickButton(Settings.ToggleFavoritesBinding3, e))
                    {
                        // The panel toggles to the opposite of the button's checked state even
                        // when the button is disabled; only the socket notification depends on
                        // Enabled. The search, devices and queue bindings below follow the same
                        // pattern.
                        ToggleFavorites(!btnFavorites.Checked);
                        if (btnFavorites.Enabled) SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleFavorites, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleSearchBinding, e) || IsJoystickButton(Settings.ToggleSearchBinding2, e) || IsJoystickButton(Settings.ToggleSearchBinding3, e))
                    {
                        ToggleSearch(!btnSearch.Checked);
                        if (btnSearch.Enabled) SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleSearch, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleDevicesBinding, e) || IsJoystickButton(Settings.ToggleDevicesBinding2, e) || IsJoystickButton(Settings.ToggleDevicesBinding3, e))
                    {
                        ToggleDevices(!btnDevices.Checked);
                        if (btnDevices.Enabled) SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleDevices, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleQueueBinding, e) || IsJoystickButton(Settings.ToggleQueueBinding2, e) || IsJoystickButton(Settings.ToggleQueueBinding3, e))
                    {
                        ToggleQueue(!btnQueue.Checked);
                        if (btnQueue.Enabled) SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleQueue, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleLibraryBinding, e) || IsJoystickButton(Settings.ToggleLibraryBinding2, e) || IsJoystickButton(Settings.ToggleLibraryBinding3, e))
                    {
                        ShowLibrary();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleLibrary, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleModeBinding, e) || IsJoystickButton(Settings.ToggleModeBinding2, e) || IsJoystickButton(Settings.ToggleModeBinding3, e))
                    {
                        // Cycles the visible panel from Radio to Spotify to GPS and back to Radio.
                        // When no panel is visible, Radio is shown.
                        if (pnlRadio.Visible) ShowSpotify();
                        else if (pnlSpotify.Visible) ShowGps();
                        else ShowRadio();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleMode, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ModeUpBinding, e) || IsJoystickButton(Settings.ModeUpBinding2, e) || IsJoystickButton(Settings.ModeUpBinding3, e))
                    {
                        // Mode up moves Radio to Spotify to GPS and stops at GPS without wrapping.
                        // The event is still sent when nothing changes.
                        if (pnlRadio.Visible) ShowSpotify();
                        else if (pnlSpotify.Visible) ShowGps();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ModeUp, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ModeDownBinding, e) || IsJoystickButton(Settings.ModeDownBinding2, e) || IsJoystickButton(Settings.ModeDownBinding3, e))
                    {
                        // Mode down mirrors mode up and stops at Radio.
                        if (pnlGps.Visible) ShowSpotify();
                        else if (pnlSpotify.Visible) ShowRadio();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ModeDown, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleSearchGpsBinding, e) || IsJoystickButton(Settings.ToggleSearchGpsBinding2, e) || IsJoystickButton(Settings.ToggleSearchGpsBinding3, e))
                    {
                        ToggleGpsSearch();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleSearchGps, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleWeatherBinding, e) || IsJoystickButton(Settings.ToggleWeatherBinding2, e) || IsJoystickButton(Settings.ToggleWeatherBinding3, e))
                    {
                        ToggleWeather();
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleWeather, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.ToggleActiveFlightsBinding, e) || IsJoystickButton(Settings.ToggleActiveFlightsBinding2, e) || IsJoystickButton(Settings.ToggleActiveFlightsBinding3, e))
                    {
                        // Active flights has no local action; only socket clients are told.
                        SendSocketData(EventType.ButtonPress, new EventButton() { name = EventButtonType.ToggleActiveFlights, time = DateTime.UtcNow });
                    }
                    else if (IsJoystickButton(Settings.RecenterMapBinding, e) || IsJoystickButton(Settings.RecenterMapBinding2, e) || IsJoystickButton(Settings.RecenterMapBinding3, e))
                    {
                        // Recentering is allowed only while the follow-flight control is enabled.
                        if (btnFollowFlight.Enabled)
                        {
                            FollowFlight();
                        }
                    }
                    else if (IsJoystickButton(Settings.ZoomMapInBinding, e) || IsJoystickButton(Settings.ZoomMapInBinding2, e) || IsJoystickButton(Settings.ZoomMapInBinding3, e))
                    {
                        // Zoom steps are gated on the GPS power button being enabled, which the
                        // zoom axis below also uses.
                        if (btnPowerGps.Enabled)
                        {
                            ZoomMapIn();
                        }
                    }
                    else if (IsJoystickButton(Settings.ZoomMapOutBinding, e) || IsJoystickButton(Settings.ZoomMapOutBinding2, e) || IsJoystickButton(Settings.ZoomMapOutBinding3, e))
                    {
                        if (btnPowerGps.Enabled)
                        {
                            ZoomMapOut();
                        }
                    }
                }
                else if (e.EventType == JoystickEventType.AxisChange)
                {
                    // Axis handlers are separate ifs, not else-if, so one physical axis bound to
                    // several functions drives all of them on each move. The three slots of a
                    // function share one Reverse box, so the first bound slot tells the direction.
                    if (IsJoystickAxis(Settings.VolumeAxisBinding, e) || IsJoystickAxis(Settings.VolumeAxisBinding2, e) || IsJoystickAxis(Settings.VolumeAxisBinding3, e))
                    {
                        if (btnSpotifyVolume.Enabled || btnRadioVolume.Enabled)
                        {
                            // Maps 0..65535 linearly to 0..100, truncating the result. A value of
                            // 32768 gives 50; reversed, (65535 - 32768) gives 49.
                            int value = (int)((e.Value * 100.0) / ushort.MaxValue);
                            if ((Settings.VolumeAxisBinding ?? Settings.VolumeAxisBinding2 ?? Settings.VolumeAxisBinding3).ReverseAxis) value = (int)(((ushort.MaxValue - e.Value) * 100.0) / ushort.MaxValue);
                            SetRadioVolume(value, true);
                        }
                    }
                    if (IsJoystickAxis(Settings.TunerAxisBinding, e) || IsJoystickAxis(Settings.TunerAxisBinding2, e) || IsJoystickAxis(Settings.TunerAxisBinding3, e))
                    {
                        if (btnTune.Enabled && lstRadio.Items.Count > 0)
                        {
                            // Splits the axis into equal integer bands, one for each station. With
                            // 10 stations each band is 6553, so 30000 gives index 4 and 65535
                            // gives 10. The check above keeps the division from being by zero.
                            var range = ushort.MaxValue / lstRadio.Items.Count;
                            var index = e.Value / range;
                            if ((Settings.TunerAxisBinding ?? Settings.TunerAxisBinding2 ?? Settings.TunerAxisBinding3).ReverseAxis) index = (ushort.MaxValue - e.Value) / range;
                            // The last band can give an index equal to the station count, as in
                            // the 10-station example, so the index is clamped to the last station.
                            TuneRadio(Math.Min(index, lstRadio.Items.Count - 1));
                        }
                    }
                    if (IsJoystickAxis(Settings.RangeAxisBinding, e) || IsJoystickAxis(Settings.RangeAxisBinding2, e) || IsJoystickAxis(Settings.RangeAxisBinding3, e))
                    {
                        if (btnRange.Enabled)
                        {
                            // Splits the axis into three bands of 21845 mapped to 50, 100 and 150.
                            // A value of 0 gives 50, 21845 gives 100, and 43690 gives 150. 65535
                            // gives index 3, which Math.Min caps so the result stays at 150.
                            var range = ushort.MaxValue / 3;
                            var index = e.Value / range;
                            if ((Settings.RangeAxisBinding ?? Settings.RangeAxisBinding2 ?? Settings.RangeAxisBinding3).ReverseAxis) index = (ushort.MaxValue - e.Value) / range;
                            var newRange = Math.Min(index + 1, 3) * 50;
                            SetRange(newRange, true);
                        }
                    }
                    if (IsJoystickAxis(Settings.ZoomAxisBinding, e) || IsJoystickAxis(Settings.ZoomAxisBinding2, e) || IsJoystickAxis(Settings.ZoomAxisBinding3, e))
                    {
                        if (btnPowerGps.Enabled)
                        {
                            // Maps the axis linearly onto the zoom limits: zoom equals minimum
                            // plus value times (max - min) / 65535. With limits 2 and 18, a value
                            // of 32768 gives about 10.0. If the limits are equal, zoomValue
                            // becomes infinity in double arithmetic and the result is the minimum.
                            double zoomRange = GetMaxZoom() - GetMinZoom();
                            double zoomValue = ushort.MaxValue / zoomRange;
                            double newZoomValue = e.Value / zoomValue;
                            if ((Settings.ZoomAxisBinding ?? Settings.ZoomAxisBinding2 ?? Settings.ZoomAxisBinding3).ReverseAxis) newZoomValue = (ushort.MaxValue - e.Value) / zoomValue;
                            double newZoom = newZoomValue + GetMinZoom();
                            SetZoom(newZoom, true);
                        }
                    }
                }
            }
        }
    }
}
