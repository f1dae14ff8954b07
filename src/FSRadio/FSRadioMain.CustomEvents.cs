/*
 * Handles global keyboard hook events for the main form and turns them either into new key
 * bindings or into player, map and panel commands. While listenButton is set, a key-down is
 * captured as a keyboard JoystickBinding and stored in that button's Tag, after asking whether to
 * take the binding away from any other button that already holds it. Otherwise each key-down is
 * checked against up to three stored bindings per command in a fixed order, and the first match
 * runs its action and usually marks the event handled. The helpers below compare stored bindings
 * with keyboard and joystick events, clear a button's binding, and give a button's command a
 * readable name for the duplicate prompt. The shared state is listenButton, Settings, RadioStatus
 * and the Enabled and Checked states of the form's buttons.
 */
using System;
using System.Windows.Forms;
using LibVLCSharp.Shared;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Entry point for every key event from the global hook, in two modes: binding capture when
        /// listenButton is non-null, and hotkey dispatch otherwise. Returning without setting
        /// e.Handled lets the key reach other applications, so only matched or captured keys are
        /// swallowed.
        /// </summary>
        private void KeyboardHook_KeyboardPressed(object sender, GlobalKeyboardHookEventArgs e)
        {
            if (listenButton != null)//If we're listening for key I guess?
            {
                // Only key-down events are captured, plain or system (Alt-held), so the binding is
                // made on the press and not again on the release.
                if(e.KeyboardState == GlobalKeyboardHook.KeyboardState.KeyDown || e.KeyboardState == GlobalKeyboardHook.KeyboardState.SysKeyDown)
                {
                    e.Handled = true;//Mark event as handled so other apps don't get it.

                    // An axis slot cannot take a key: the press is still swallowed, but
                    // listenButton stays set, so capture goes on until a joystick axis arrives or
                    // capture is ended elsewhere.
                    if (!listenButton.ListenForAxis)
                    {
                        //Grab the binding information...
                        JoystickBinding binding = new JoystickBinding
                        {
                            DeviceType = BindingDeviceType.Keyboard,
                            ButtonOrKey = e.KeyboardData.VirtualCode,
                            LShift = (e.KeyboardData.Flags & 1) > 0,
                            LAlt = (e.KeyboardData.Flags & 16) > 0,
                            LControl = (e.KeyboardData.Flags & 4) > 0,
                            RShift = (e.KeyboardData.Flags & 2) > 0,
                            RAlt = (e.KeyboardData.Flags & 32) > 0,
                            RControl = (e.KeyboardData.Flags & 8) > 0                      
                        };

                        //Check to see if another button already has this binding...  Stop listening if we don't want to continue.
                        Button duplicate = IsAlreadyBound(binding);
                        // The listening button is saved before the modal prompt and put back
                        // below, so the new binding goes to the button that was listening when the
                        // key arrived, whatever listenButton holds after the dialog and
                        // ClearBinding.
                        ListenButton currentButton = listenButton;
                        // The prompt only appears when another button already holds an equal
                        // binding, and it names that button's command through GetButtonName.
                        if (duplicate != null && MessageBox.Show(this, "This command is already bound to " + GetButtonName(duplicate) + ". Do you want remove the binding from " + GetButtonName(duplicate) + "?", "Duplicate Binding", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            // Answering No leaves listenButton set and the new binding unsaved, so
                            // the user can press a different key. This key press was already
                            // marked handled above.
                            return;
                        }                           

                        //Clear any binding already on this item...  
                        if (duplicate != null)
                        {
                            // The other button loses its binding first, so the same binding never
                            // ends up stored on two buttons at once.
                            ClearBinding(duplicate);
                        }

                        listenButton = currentButton;
                        // The binding lives in the button's Tag, which is where
                        // IsJoystickButtonBound and ClearBinding look for it. The button text
                        // shows the binding's ToString form.
                        listenButton.SetButton.Tag = binding;
                        listenButton.SetButton.Text = binding.ToString();

                        // Capture ends here: the binding panel is sent behind the other controls
                        // and listenButton is cleared, so the next key goes through hotkey
                        // dispatch.
                        panelBinding.SendToBack();
                        listenButton = null;
                    }
                    return;
                }

                // Key-up events during capture are ignored and not marked handled, so releasing
                // the captured key has no effect.
                return;
            }

            // Dispatch checks each command in turn against its three binding slots, and the first
            // command that matches wins. A matched hotkey is marked handled even when its button
            // is disabled and nothing runs, so the key never leaks to other applications. Keys
            // that match nothing pass through.
            if (e.KeyboardState == GlobalKeyboardHook.KeyboardState.KeyDown || e.KeyboardState == GlobalKeyboardHook.KeyboardState.SysKeyDown)
            {
                // Play/Pause is one key for both players. It pauses whichever player is playing,
                // and the internet radio is checked first; if neither is playing, it resumes the
                // player that was used last.
                if (IsHotKey(Settings.PlayPauseBinding, e) ||
                    IsHotKey(Settings.PlayPauseBinding2, e) ||
                    IsHotKey(Settings.PlayPauseBinding3, e))
                {
                    // Each player counts as playing only when its matching play button is enabled,
                    // so a disabled control also turns off pausing by hotkey.
                    if (RadioStatus.radio != null && RadioStatus.radio.playstate == VLCState.Playing && btnPlayRadio.Enabled)
                    {
                        PauseInternetPlayer();
                    }
                    else if (RadioStatus.spotify != null && RadioStatus.spotify.playstate == SpotifyState.Playing && btnPlay.Enabled)
                    {
                        PauseSpotify();
                    }
                    else if (RadioStatus.spotify != null && RadioStatus.radio != null && RadioStatus.spotify.playstate != SpotifyState.Playing && RadioStatus.radio.playstate != VLCState.Playing && Settings.Power)
                    {
                        // Resume is allowed when there is no connection, or when there is a
                        // connection and BatteryMaster is set.
                        if ((BatteryMaster && IsConnected) || !IsConnected)
                        {
                            // Nothing resumes after a crash.
                            if (!Crashed)
                            {
                                // Spotify resumes only from its paused state and only if it was
                                // the last player used. A stopped Spotify is not restarted here.
                                if (RadioStatus.spotify != null && RadioStatus.spotify.playstate == SpotifyState.Paused && btnPlay.Enabled && LastPlayer == StationType.Spotify)
                                {
                                    StartSpotify(true);
                                }
                                else if (RadioStatus.radio != null && (IsPlayerPaused || RadioStatus.radio.playstate == VLCState.Paused || (RadioStatus.radio.playstate == VLCState.Stopped && RadioHasMedia())))
                                {
                                    if (btnPlayRadio.Enabled && LastPlayer == StationType.Internet)
                                    {
                                        StartInternetPlayer(true, false);
                                    }
                                }
                            }
                        }
                    }

                    // Marked handled whichever branch ran, including when none did.
                    e.Handled = true;
                    return;
                }

                if (IsHotKey(Settings.NextBinding, e) ||
                    IsHotKey(Settings.NextBinding2, e) ||
                    IsHotKey(Settings.NextBinding3, e))
                {
                    // Next goes straight to the Spotify Web API and has no internet-radio
                    // equivalent. It is skipped when the API object is missing or the button is
                    // disabled.
                    if (SpotifyAPI != null && btnNext.Enabled)
                    {
                        SpotifyAPI.SkipPlaybackToNext("");
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.PreviousBinding, e) ||
                    IsHotKey(Settings.PreviousBinding2, e) ||
                    IsHotKey(Settings.PreviousBinding3, e))
                {
                    // Previous mirrors Next: Spotify only, and gated on btnPrev being enabled.
                    if (SpotifyAPI != null && btnPrev.Enabled)
                    {
                        SpotifyAPI.SkipPlaybackToPrevious("");
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.RepeatBinding, e) ||
                    IsHotKey(Settings.RepeatBinding2, e) ||
                    IsHotKey(Settings.RepeatBinding3, e))
                {
                    if (RadioStatus.spotify != null && btnRepeat.Enabled)
                    {
                        // Repeat cycles off → context → track → off. Each target state's string
                        // comes from the attribute on the library's RepeatState enum. Any other
                        // repeat string matches no case and leaves the mode unchanged.
                        switch (RadioStatus.spotify.repeat)
                        {
                            case "track":
                                SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(global::SpotifyAPI.Web.Enums.RepeatState.Off, ""), true);
                                break;

                            case "context":
                                SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(global::SpotifyAPI.Web.Enums.RepeatState.Track, ""), true);
                                break;

                            case "off":
                                SetRepeatMode(global::SpotifyAPI.Web.Util.GetStringAttribute(global::SpotifyAPI.Web.Enums.RepeatState.Context, ""), true);
                                break;
                        }
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ShuffleBinding, e) ||
                    IsHotKey(Settings.ShuffleBinding2, e) ||
                    IsHotKey(Settings.ShuffleBinding3, e))
                {
                    if (RadioStatus.spotify != null && btnShuffle.Enabled)
                    {
                        // Shuffle flips the current Spotify shuffle flag; true is passed through
                        // as the second argument just as for the other Spotify setters.
                        SetShuffle(!RadioStatus.spotify.shuffle, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.VolumeUpBinding, e) ||
                    IsHotKey(Settings.VolumeUpBinding2, e) ||
                    IsHotKey(Settings.VolumeUpBinding3, e))
                {
                    // One volume setting serves both players, so the step runs if either volume
                    // control is enabled.
                    if (btnSpotifyVolume.Enabled || btnRadioVolume.Enabled)
                    {
                        // Steps are 5 and capped at 100; for example, 97 becomes min(100, 102) =
                        // 100 and 100 stays 100.
                        SetRadioVolume(Math.Min(100, Settings.Volume + 5), true, -1d);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.VolumeDownBinding, e) ||
                    IsHotKey(Settings.VolumeDownBinding2, e) ||
                    IsHotKey(Settings.VolumeDownBinding3, e))
                {
                    if (btnSpotifyVolume.Enabled || btnRadioVolume.Enabled)
                    {
                        // The floor is 0; for example, 3 becomes max(0, -2) = 0.
                        SetRadioVolume(Math.Max(0, Settings.Volume - 5), true, -1d);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ScaleUpBinding, e) ||
                    IsHotKey(Settings.ScaleUpBinding2, e) ||
                    IsHotKey(Settings.ScaleUpBinding3, e))
                {
                    // Scaling is not gated on any button, so it works in every mode and whatever
                    // the power state.
                    ScaleUp();
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ScaleDownBinding, e) ||
                    IsHotKey(Settings.ScaleDownBinding2, e) ||
                    IsHotKey(Settings.ScaleDownBinding3, e))
                {
                    ScaleDown();
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.TunerUpBinding, e) ||
                    IsHotKey(Settings.TunerUpBinding2, e) ||
                    IsHotKey(Settings.TunerUpBinding3, e))
                {
                    if (btnTune.Enabled)
                    {
                        // Tuning moves to the neighbouring station index from GetSelectedRadio. No
                        // range is checked here, so what happens past the first or last station is
                        // up to TuneRadio.
                        TuneRadio(GetSelectedRadio() + 1);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.TunerDownBinding, e) ||
                    IsHotKey(Settings.TunerDownBinding2, e) ||
                    IsHotKey(Settings.TunerDownBinding3, e))
                {
                    if (btnTune.Enabled)
                    {
                        TuneRadio(GetSelectedRadio() - 1);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.RangeUpBinding, e) ||
                    IsHotKey(Settings.RangeUpBinding2, e) ||
                    IsHotKey(Settings.RangeUpBinding3, e))
                {
                    if (btnRange.Enabled)
                    {
                        // Range moves in steps of 50 and is capped at 150; for example, 100
                        // becomes 150 and 150 stays 150.
                        SetRange(Math.Min(150, Settings.Range + 50), true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.RangeDownBinding, e) ||
                    IsHotKey(Settings.RangeDownBinding2, e) ||
                    IsHotKey(Settings.RangeDownBinding3, e))
                {
                    if (btnRange.Enabled)
                    {
                        // The floor is 50; for example, 100 becomes 50 and 75 also becomes 50.
                        SetRange(Math.Max(50, Settings.Range - 50), true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.LikeBinding, e) ||
                    IsHotKey(Settings.LikeBinding2, e) ||
                    IsHotKey(Settings.LikeBinding3, e))
                {
                    if (RadioStatus.spotify != null && btnLike.Enabled)
                    {
                        // Like flips the liked flag of the current Spotify track.
                        SetLiked(!RadioStatus.spotify.track.liked, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.FavoriteBinding, e) ||
                    IsHotKey(Settings.FavoriteBinding2, e) ||
                    IsHotKey(Settings.FavoriteBinding3, e))
                {
                    // Favorite applies to the current internet radio station, so it needs a
                    // non-null station as well as an enabled button.
                    if (RadioStatus.radio != null && RadioStatus.radio.station != null && btnFavorite.Enabled)
                    {
                        SetFavorite(!RadioStatus.radio.station.favorite, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.PowerBinding, e) ||
                    IsHotKey(Settings.PowerBinding2, e) ||
                    IsHotKey(Settings.PowerBinding3, e))
                {
                    // The power toggle runs if any one of the three modes' power buttons is
                    // enabled.
                    if (btnPowerSpotify.Enabled || btnPowerRadio.Enabled || btnPowerGps.Enabled)
                    {
                        TogglePower(true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleStationsBinding, e) ||
                    IsHotKey(Settings.ToggleStationsBinding2, e) ||
                    IsHotKey(Settings.ToggleStationsBinding3, e))
                {
                    // The stations toggle has no enabled check: it closes the favorites panel and
                    // always reports the press over the socket.
                    CloseFavorites();
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleStations, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleFavoritesBinding, e) ||
                    IsHotKey(Settings.ToggleFavoritesBinding2, e) ||
                    IsHotKey(Settings.ToggleFavoritesBinding3, e))
                {
                    // The panel toggles to the opposite of the button's Checked state in all
                    // cases, but the press is only reported over the socket when the button is
                    // enabled. The Search, Devices and Queue toggles below follow the same
                    // pattern.
                    ToggleFavorites(!btnFavorites.Checked);
                    if (btnFavorites.Enabled)
                    {
                        SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleFavorites, time = DateTime.UtcNow }, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleSearchBinding, e) ||
                    IsHotKey(Settings.ToggleSearchBinding2, e) ||
                    IsHotKey(Settings.ToggleSearchBinding3, e))
                {
                    ToggleSearch(!btnSearch.Checked);
                    if (btnSearch.Enabled)
                    {
                        SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleSearch, time = DateTime.UtcNow }, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleDevicesBinding, e) ||
                    IsHotKey(Settings.ToggleDevicesBinding2, e) ||
                    IsHotKey(Settings.ToggleDevicesBinding3, e))
                {
                    ToggleDevices(!btnDevices.Checked);
                    if (btnDevices.Enabled)
                    {
                        SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleDevices, time = DateTime.UtcNow }, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleQueueBinding, e) ||
                    IsHotKey(Settings.ToggleQueueBinding2, e) ||
                    IsHotKey(Settings.ToggleQueueBinding3, e))
                {
                    ToggleQueue(!btnQueue.Checked);
                    if (btnQueue.Enabled)
                    {
                        SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleQueue, time = DateTime.UtcNow }, true);
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleLibraryBinding, e) ||
                    IsHotKey(Settings.ToggleLibraryBinding2, e) ||
                    IsHotKey(Settings.ToggleLibraryBinding3, e))
                {
                    // The library key always opens the library view and always reports the press.
                    // It is not a true toggle, since ShowLibrary is called each time.
                    ShowLibrary();
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleLibrary, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleModeBinding, e) ||
                    IsHotKey(Settings.ToggleModeBinding2, e) ||
                    IsHotKey(Settings.ToggleModeBinding3, e))
                {
                    // Toggle Mode cycles Radio → Spotify → GPS → Radio. The else branch also
                    // covers the case where no panel is visible, which falls back to the radio.
                    if (pnlRadio.Visible)
                    {
                        ShowSpotify();
                    }
                    else if (pnlSpotify.Visible)
                    {
                        ShowGps();
                    }
                    else
                    {
                        ShowRadio();
                    }
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleMode, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ModeUpBinding, e) ||
                    IsHotKey(Settings.ModeUpBinding2, e) ||
                    IsHotKey(Settings.ModeUpBinding3, e))
                {
                    // Mode Up does not wrap: from GPS, or with no panel visible, nothing changes,
                    // yet the press is still reported.
                    if (pnlRadio.Visible)
                    {
                        ShowSpotify();
                    }
                    else if (pnlSpotify.Visible)
                    {
                        ShowGps();
                    }

                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ModeUp, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ModeDownBinding, e) ||
                    IsHotKey(Settings.ModeDownBinding2, e) ||
                    IsHotKey(Settings.ModeDownBinding3, e))
                {
                    // Mode Down is the mirror: GPS → Spotify → Radio, and it stays put once the
                    // radio, or nothing, is showing.
                    if (pnlGps.Visible)
                    {
                        ShowSpotify();
                    }
                    else if (pnlSpotify.Visible)
                    {
                        ShowRadio();
                    }

                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ModeDown, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleSearchGpsBinding, e) ||
                    IsHotKey(Settings.ToggleSearchGpsBinding2, e) ||
                    IsHotKey(Settings.ToggleSearchGpsBinding3, e))
                {
                    // The GPS search and weather toggles have no enabled check and always report
                    // the press over the socket.
                    ToggleGpsSearch();
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleSearchGps, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleWeatherBinding, e) ||
                    IsHotKey(Settings.ToggleWeatherBinding2, e) ||
                    IsHotKey(Settings.ToggleWeatherBinding3, e))
                {
                    ToggleWeather();
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleWeather, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ToggleActiveFlightsBinding, e) ||
                    IsHotKey(Settings.ToggleActiveFlightsBinding2, e) ||
                    IsHotKey(Settings.ToggleActiveFlightsBinding3, e))
                {
                    // Active Flights has no local action here; the only effect is the socket
                    // event.
                    SendSocketData(EventType.ButtonPress, new EventButton { name = EventButtonType.ToggleActiveFlights, time = DateTime.UtcNow }, true);
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.RecenterMapBinding, e) ||
                    IsHotKey(Settings.RecenterMapBinding2, e) ||
                    IsHotKey(Settings.RecenterMapBinding3, e))
                {
                    // Recentering follows the flight only when the follow button is enabled.
                    if (btnFollowFlight.Enabled)
                    {
                        FollowFlight();
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ZoomMapInBinding, e) ||
                    IsHotKey(Settings.ZoomMapInBinding2, e) ||
                    IsHotKey(Settings.ZoomMapInBinding3, e)
                    )
                {
                    // Map zoom is gated on the GPS power button rather than on a zoom control.
                    if (btnPowerGps.Enabled)
                    {
                        ZoomMapIn();
                    }
                    e.Handled = true;
                    return;
                }

                if (
                    IsHotKey(Settings.ZoomMapOutBinding, e) ||
                    IsHotKey(Settings.ZoomMapOutBinding2, e) ||
                    IsHotKey(Settings.ZoomMapOutBinding3, e)
                    )
                {
                    if (btnPowerGps.Enabled)
                    {
                        ZoomMapOut();
                    }
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// A keyboard binding matches only when the virtual key and all six modifier flags agree
        /// exactly. The flag bits are 1 = left shift, 2 = right shift, 4 = left control, 8 = right
        /// control, 16 = left alt, 32 = right alt, the same bits used when a binding is captured. A
        /// binding saved as left shift + K does not fire for left shift + right shift + K, and a
        /// binding with no modifiers does not fire while any tracked modifier is held. A null or
        /// non-keyboard binding never matches.
        /// </summary>
        private bool IsHotKey(JoystickBinding binding, GlobalKeyboardHookEventArgs e)
        {
            bool left_shift = (e.KeyboardData.Flags & 1) > 0;
            bool left_alt = (e.KeyboardData.Flags & 16) > 0;
            bool left_control = (e.KeyboardData.Flags & 4) > 0;
            bool right_shift = (e.KeyboardData.Flags & 2) > 0;
            bool right_alt = (e.KeyboardData.Flags & 32) > 0;
            bool right_control = (e.KeyboardData.Flags & 8) > 0;

            if (binding != null && binding.DeviceType == BindingDeviceType.Keyboard && binding.ButtonOrKey == e.KeyboardData.VirtualCode &&
                    binding.LAlt == left_alt && binding.LControl == left_control && binding.LShift == left_shift && binding.RAlt == right_alt && 
                    binding.RControl == right_control && binding.RShift == right_shift)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joystick buttons and POV hats share this check: the button or axis number, the device
        /// instance GUID and the direction must all be equal. A binding made on one physical device
        /// does not match the same button on another device.
        /// </summary>
        private bool IsJoystickButton(JoystickBinding binding, JoystickEventArgs e)
        {
            if (binding != null)
            {
                if (binding.DeviceType == BindingDeviceType.JoystickButton || binding.DeviceType == BindingDeviceType.JoystickPov)
                {
                    if (binding.ButtonOrKey == e.ButtonOrAxis && binding.JoystickGuid == e.Joystick.Information.InstanceGuid && binding.Direction == e.Direction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Axis matching compares only the axis number and the device instance GUID, with no
        /// direction, since the axis value is read separately.
        /// </summary>
        private bool IsJoystickAxis(JoystickBinding binding, JoystickEventArgs e)
        {
            if (binding != null)
            {
                if (binding.DeviceType == BindingDeviceType.JoystickAxis && 
                    binding.ButtonOrKey == e.ButtonOrAxis && binding.JoystickGuid == e.Joystick.Information.InstanceGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Tag must be exactly a JoystickBinding, since a derived type fails the GetType test.
        /// Equality is whatever JoystickBinding.Equals defines, and an empty Tag is never bound.
        /// </summary>
        private bool IsJoystickButtonBound(JoystickBinding binding, Button button)
        {
            if (button.Tag != null && button.Tag.GetType() == typeof(JoystickBinding))
            {
                if ((button.Tag as JoystickBinding).Equals(binding))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears a button's stored binding and puts back its prompt text. Axis buttons also
        /// refresh the reverse-axis checkboxes.
        /// </summary>
        private void ClearBinding(Button button)
        {
            button.Tag = null;
            if (button == btnSetVolumeAxis || button == btnSetVolumeAxis2 || button == btnSetVolumeAxis3 ||
                button == btnSetTunerAxis || button == btnSetTunerAxis2 || button == btnSetTunerAxis3 ||
                button == btnSetRangeAxis || button == btnSetRangeAxis2 || button == btnSetRangeAxis3 ||
                button == btnSetZoomAxis || button == btnSetZoomAxis2 || button == btnSetZoomAxis3)
            {
                // Each reverse-axis checkbox stays enabled while at least one of its three axis
                // slots still has a binding. This is worked out after the Tag is cleared, so
                // clearing the last remaining slot disables the checkbox.
                chkVolumeReverseAxis.Enabled = btnSetVolumeAxis.Tag != null || btnSetVolumeAxis2.Tag != null || btnSetVolumeAxis3.Tag != null;
                chkTunerReverseAxis.Enabled = btnSetTunerAxis.Tag != null || btnSetTunerAxis2.Tag != null || btnSetTunerAxis3.Tag != null;
                chkRangeReverseAxis.Enabled = btnSetRangeAxis.Tag != null || btnSetRangeAxis2.Tag != null || btnSetRangeAxis3.Tag != null;
                chkZoomReverseAxis.Enabled = btnSetZoomAxis.Tag != null || btnSetZoomAxis2.Tag != null || btnSetZoomAxis3.Tag != null;

                button.Text = SETNEWAXIS;
            }
            else
            {
                button.Text = SETNEWKEYORBUTTON;
            }
        }

        /// <summary>
        /// Maps any of a command's three binding buttons to the label shown in the
        /// duplicate-binding prompt. Some labels differ from the setting names, such as the library
        /// key shown as "Toggle Playlists".
        /// </summary>
        private string GetButtonName(Button button)
        {
            if (button == btnSetPlayPauseKey || button == btnSetPlayPauseKey2 || button == btnSetPlayPauseKey3)
            {
                return "Play/Pause";
            }
            else if (button == btnSetNextKey || button == btnSetNextKey2 || button == btnSetNextKey3)
            {
                return "Next";
            }
            else if (button == btnSetPreviousKey || button == btnSetPreviousKey2 || button == btnSetPreviousKey3)
            {
                return "Previous";
            }
            else if (button == btnSetRepeatKey || button == btnSetRepeatKey2 || button == btnSetRepeatKey3)
            {
                return "Repeat";
            }
            else if (button == btnSetShuffleKey || button == btnSetShuffleKey2 || button == btnSetShuffleKey3)
            {
                return "Shuffle";
            }
            else if(button == btnSetVolumeUpKey || button == btnSetVolumeUpKey2 || button == btnSetVolumeUpKey3)
            {
                return "Volume Up";
            }
            else if (button == btnSetVolumeDownKey || button == btnSetVolumeDownKey2 || button == btnSetVolumeDownKey3)
            {
                return "Volume Down";
            }
            else if (button == btnSetScaleUpKey || button == btnSetScaleUpKey2 || button == btnSetScaleUpKey3)
            {
                return "Scale Up";
            }
            else if (button == btnSetScaleDownKey || button == btnSetScaleDownKey2 || button == btnSetScaleDownKey3)
            {
                return "Scale Down";
            }
            else if (button == btnSetVolumeAxis || button == btnSetVolumeAxis2 || button == btnSetVolumeAxis3)
            {
                return "Volume Axis";
            }
            else if (button == btnSetTunerDownKey || button == btnSetTunerDownKey2 || button == btnSetTunerDownKey3)
            {
                return "Tuner Down";
            }
            else if (button == btnSetTunerUpKey || button == btnSetTunerUpKey2 || button == btnSetTunerUpKey3)
            {
                return "Tuner Up";
            }
            else if (button == btnSetTunerAxis || button == btnSetTunerAxis2 || button == btnSetTunerAxis3)
            {
                return "Tuner Axis";
            }
            else if (button == btnSetRangeDownKey || button == btnSetRangeDownKey2 || button == btnSetRangeDownKey3)
            {
                return "Range Down";
            }
            else if (button == btnSetRangeUpKey || button == btnSetRangeUpKey2 || button == btnSetRangeUpKey3)
            {
                return "Range Up";
            }
            else if (button == btnSetRangeAxis || button == btnSetRangeAxis2 || button == btnSetRangeAxis3)
            {
                return "Range Axis";
            }
            else if (button == btnSetLikeKey || button == btnSetLikeKey2 || button == btnSetLikeKey3)
            {
                return "Like";
            }
            else if (button == btnSetFavoriteKey || button == btnSetFavoriteKey2 || button == btnSetFavoriteKey3)
            {
                return "Favorite";
            }
            else if (button == btnSetPowerKey || button == btnSetPowerKey2 || button == btnSetPowerKey3)
            {
                return "Power";
            }
            else if (button == btnSetToggleStationsKey || button == btnSetToggleStationsKey2 || button == btnSetToggleStationsKey3)
            {
                return "Toggle Stations";
            }
            else if (button == btnSetToggleFavoritesKey || button == btnSetToggleFavoritesKey2 || button == btnSetToggleFavoritesKey3)
            {
                return "Toggle Favorites";
            }
            else if (button == btnSetToggleSearchKey || button == btnSetToggleSearchKey2 || button == btnSetToggleSearchKey3)
            {
                return "Toggle Search Spotify";
            }
            else if (button == btnSetToggleDevicesKey || button == btnSetToggleDevicesKey2 || button == btnSetToggleDevicesKey3)
            {
                return "Toggle Devices";
            }
            else if (button == btnSetToggleLibraryKey || button == btnSetToggleLibraryKey2 || button == btnSetToggleLibraryKey3)
            {
                return "Toggle Playlists";
            }
            else if (button == btnSetToggleQueueKey || button == btnSetToggleQueueKey2 || button == btnSetToggleQueueKey3)
            {
                return "Toggle Queue";
            }
            else if (button == btnSetToggleModeKey || button == btnSetToggleModeKey2 || button == btnSetToggleModeKey3)
            {
                return "Toggle Mode";
            }
            else if (button == btnSetModeUpKey || button == btnSetModeUpKey2 || button == btnSetModeUpKey3)
            {
                return "Mode Up";
            }
            else if (button == btnSetModeDownKey || button == btnSetModeDownKey2 || button == btnSetModeDownKey3)
            {
                return "Mode Down";
            }
            else if (button == btnSetToggleSearchGpsKey || button == btnSetToggleSearchGpsKey2 || button == btnSetToggleSearchGpsKey3)
            {
                return "Toggle Search GPS";
            }
            else if (button == btnSetToggleWeatherKey || button == btnSetToggleWeatherKey2 || button == btnSetToggleWeatherKey3)
            {
                return "Toggle Weather";
            }
            else if (button == btnSetToggleActiveFlightsKey || button == btnSetToggleActiveFlightsKey2 || button == btnSetToggleActiveFlightsKey3)
            {
                return "Toggle Active Flights";
            }
            else if (button == btnSetRecenterMapKey || button == btnSetRecenterMapKey2 || button == btnSetRecenterMapKey3)
            {
                return "Recenter Map";
            }
            else if (button == btnSetZoomMapInKey || button == btnSetZoomMapInKey2 || button == btnSetZoomMapInKey3)
            {
                return "Zoom Map In";
            }
            else if (button == btnSetZoomMapOutKey || button == btnSetZoomMapOutKey2 || button == btnSetZoomMapOutKey3)
            {
                return "Zoom Map Out";
            }
            else if (button == btnSetZoomAxis || button == btnSetZoomAxis2 || button == btnSetZoomAxis3)
            {
                return "Zoom Map Axis";
            }
            // A button outside every group gives an empty name, so the prompt would show a blank
            // where the command belongs.
            return string.Empty;
        }
    }
}
