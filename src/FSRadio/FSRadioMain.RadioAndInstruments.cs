/*
 * Keeps the form's radio player, favourites and cockpit instrument labels in step with values
 * passed in by callers. Most methods check InvokeRequired and, when called off the UI thread,
 * re-run themselves through Invoke with a matching delegate, discarding any exception. On the UI
 * thread they update shared fields and controls directly. Instrument setters store a value and
 * redraw its label, showing dashes unless the sim is running, the battery is on and there is no
 * crash; some labels also need the avionics bus or an Ok COM status. Playback methods share
 * _playerVLC, _media, RadioStatus and Settings, and mute internet stations whose distance exceeds
 * 1.2 times line of sight.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;
using FSUIPC;
using LibVLCSharp.Shared;
using Svg;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    { 
        /// <summary>
        /// Clamps the requested volume and records it in the shared volumeRequest. It then sets the
        /// radio, Spotify and GPS volume knobs to the same angle and artwork and hands
        /// volumeRequest to SetPlayerVolume. A rotation of -1 means the angle is derived from the
        /// volume with GetVolumeRotation; any other value is used as the knob angle unchanged.
        /// </summary>
        public void SetRadioVolume(int newVolume, bool sendNotification = true, double rotation = -1)
        {
            // Off the UI thread the call is re-run on it through Invoke with the same three
            // arguments. Anything thrown during that marshalled call is discarded, so a failed
            // volume change is silent.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new SetVolumePropertySetDelegate(SetRadioVolume), new object[] { newVolume, sendNotification, rotation });
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    // Out-of-range input is pinned to 0–100: 130 becomes 100 and -5 becomes 0, so
                    // the knob index and player volume below never see other values.
                    newVolume = Math.Max(0, Math.Min(newVolume, 100));

                    // volumeRequest is a form-level object that is later handed to
                    // SetPlayerVolume. Both fields are overwritten on every call, so only the
                    // latest request is passed on.
                    volumeRequest.Volume = newVolume;
                    volumeRequest.SendNotification = sendNotification;

                    // Integer division rounds down to a multiple of 4 to pick the knob background.
                    // For example, 57 gives 14*4 = 56, 3 gives 0, and 100 stays 100.
                    int index = (newVolume / 4) * 4;

                    // Each knob is compared before it is changed, so a knob already at the target
                    // angle or image is not touched again. The same comparison is repeated for all
                    // three knobs.
                    if (btnRadioVolume.Rotation != (rotation != -1 ? rotation : GetVolumeRotation(newVolume)))
                    {
                        btnRadioVolume.SetRotationWithoutEvent(rotation != -1 ? rotation : GetVolumeRotation(newVolume));
                    }
                    if (btnRadioVolume.BackgroundIndex != index)
                    {
                        btnRadioVolume.BackgroundIndex = index;
                    }

                    // The Spotify and GPS knobs receive exactly the same angle and background
                    // index as the radio knob, so after this call all three show one shared
                    // volume.
                    if (btnSpotifyVolume.Rotation != (rotation != -1 ? rotation : GetVolumeRotation(newVolume)))
                    {
                        btnSpotifyVolume.SetRotationWithoutEvent(rotation != -1 ? rotation : GetVolumeRotation(newVolume));
                    }
                    if (btnSpotifyVolume.BackgroundIndex != index)
                    {
                        btnSpotifyVolume.BackgroundIndex = index;
                    }

                    if (btnGpsVolume.Rotation != (rotation != -1 ? rotation : GetVolumeRotation(newVolume)))
                    {
                        btnGpsVolume.SetRotationWithoutEvent(rotation != -1 ? rotation : GetVolumeRotation(newVolume));
                    }
                    if (btnGpsVolume.BackgroundIndex != index)
                    {
                        btnGpsVolume.BackgroundIndex = index;
                    }

                    // The player volume is applied last, after all three knobs are updated. An
                    // exception anywhere in this block is swallowed and skips the remaining steps.
                    SetPlayerVolume(volumeRequest);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Mutes or unmutes the VLC player, and may force a mute when the current internet station
        /// is out of simulated radio range. The actual change is handed to MutePlayer, which runs
        /// on the thread pool, so the player may not yet be muted when this method returns.
        /// ignorePlaying lets the change go through even when the player is not in the Playing
        /// state.
        /// </summary>
        public void SetRadioMute(bool mute, bool ignorePlaying = false)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new SetRadioMuteDelegate(SetRadioMute), new object[] { mute, ignorePlaying });
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    // The distance effect applies only when four things hold: the setting is on,
                    // VLC reports Playing, the current status is an internet station, and the
                    // station uuid is not empty. Spotify and other station types go straight to
                    // the mute check below.
                    if (Settings.EnableRadioDistanceFailureEffect && GetPlayerStatus() == VLCState.Playing && RadioStatus != null && GetStationTypeFromString(RadioStatus.type) == StationType.Internet && RadioStatus.radio != null && RadioStatus.radio.station != null && !string.IsNullOrEmpty(RadioStatus.radio.station.stationuuid))
                    {
                        // The distance in nautical miles from the aircraft's GeoLocation is
                        // written back onto the current station object. Other code that reads
                        // RadioStatus then sees the latest distance.
                        RadioStatus.radio.station.distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);
                        // Muted when the station is farther than 1.2 times the line-of-sight
                        // range; Math.Max(1d, 1.2) is always 1.2. For example, a line of sight of
                        // 100 nautical miles mutes beyond 120. A mute requested by the caller is
                        // kept.
                        mute = mute || RadioStatus.radio.station.distance > Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude) * Math.Max(1d, 1.2);
                    }

                    // MutePlayer is queued only when the form is not closing, the player exists,
                    // its Mute flag differs from the wanted value, it is playing (or ignorePlaying
                    // is set) and it is not buffering. Otherwise the request is dropped, not
                    // retried.
                    if (!IsClosing && _playerVLC != null && (_playerVLC.Mute != mute && (_playerVLC.State == VLCState.Playing || ignorePlaying) && !IsBuffering))
                    {
                        MutePlayer(mute);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Applies a mute change on a thread-pool thread. It then marshals back to the UI thread to
        /// publish the radio status and refresh the station description and GPS metadata. Callers
        /// return at once. Each half has its own try, so a failure to set Mute still lets the UI
        /// refresh run.
        /// </summary>
        private void MutePlayer(bool mute)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            { 
                try
                {
                    // The conditions are checked again because the form or player state may have
                    // changed between queuing this work item and its running.
                    if (!IsClosing && _playerVLC != null && _playerVLC.Mute != mute)
                    {
                        _playerVLC.Mute = mute;
                    }
                }
                catch (Exception) { }

                try
                {
                    // Invoke blocks this pool thread until the UI thread has finished the
                    // delegate. Any exception there is swallowed.
                    this.Invoke((MethodInvoker)delegate 
                    {
                        SendRadioStatus();
                        // While buffering, the description is left as it was.
                        if (!IsBuffering)
                        {
                            // A mute while not paused is shown as NOSIGNAL. A mute that comes from
                            // pausing, with IsPlayerPaused already true, keeps the station's
                            // location text instead.
                            if (mute && !IsPlayerPaused)
                            {
                                pnlMetaRadio.Description = NOSIGNAL;
                            }
                            else
                            {
                                // Builds "country[ - city[, statecode]][, state]". The state is
                                // added only when it differs from the country and either the city
                                // or the statecode is missing. For country France, city Paris,
                                // empty statecode and state Île-de-France this gives "France -
                                // Paris, Île-de-France"; with statecode IDF it gives "France -
                                // Paris, IDF". With no current station the description is empty.
                                pnlMetaRadio.Description = RadioStatus.radio.station != null ? string.Format("{0}{1}{2}", RadioStatus.radio.station.country, !string.IsNullOrEmpty(RadioStatus.radio.station.city) ? " - " + RadioStatus.radio.station.city + (!string.IsNullOrEmpty(RadioStatus.radio.station.statecode) ? ", " + RadioStatus.radio.station.statecode : string.Empty) : string.Empty, !string.IsNullOrEmpty(RadioStatus.radio.station.state) && !RadioStatus.radio.station.state.Equals(RadioStatus.radio.station.country) && (string.IsNullOrEmpty(RadioStatus.radio.station.city) || string.IsNullOrEmpty(RadioStatus.radio.station.statecode)) ? ", " + RadioStatus.radio.station.state : string.Empty) : string.Empty;
                            }
                        }

                        // The GPS metadata is refreshed in every case, buffering or not.
                        SetMetaGps();
                    });
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Reads the VLC volume. It falls back to 50 when the form is closing, the player is
        /// absent, or the read or the marshalled call throws.
        /// </summary>
        public int GetPlayerVolume()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (int)Invoke(new IntPropertyGetDelegate(GetPlayerVolume), new object[] { });
                }
                catch (Exception) { return 50; }
            }
            else
            {
                try
                {
                    return !IsClosing && _playerVLC != null ? _playerVLC.Volume : 50;
                }
                catch (Exception) { return 50; }
            }
        }

        /// <summary>
        /// Reports the volume of whichever source is active: the spotifyVolume field when the
        /// status type is Spotify, otherwise the VLC volume. 50 is returned when neither applies or
        /// anything throws.
        /// </summary>
        public int GetRadioVolume()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (int)Invoke(new IntPropertyGetDelegate(GetRadioVolume), new object[] { });
                }
                catch (Exception) { return 50; }
            }
            else
            {
                try
                {
                    if (RadioStatus != null)
                    {
                        // RadioStatus.type is held as a lower-case string, so the enum name is
                        // lower-cased before comparing. A value with different casing falls
                        // through to the VLC volume.
                        if (RadioStatus.type == StationType.Spotify.ToString().ToLower())
                        {
                            return spotifyVolume;
                        }
                    }
                    if (!IsClosing && _playerVLC != null)
                    {
                        return _playerVLC.Volume;
                    }
                }
                catch (Exception) { }

                return 50;
            }
        }

        /// <summary>
        /// Selects a range setting, stores it in Settings.Range and refilters the station list.
        /// Other clients are told through SendSocketData unless sendNotification is false. range is
        /// used as an index into radioRanges to turn the range knob, so it must be a valid index
        /// there.
        /// </summary>
        public void SetRange(int range, bool sendNotification = true)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new IntBoolPropertySetDelegate(SetRange), new object[] { range, sendNotification });
                }
                catch (Exception) { }
            }
            else
            {
                // The knob is set before Settings.Range is written, and this branch has no try. An
                // index outside radioRanges therefore throws to the caller and leaves the stored
                // range, the filter and the notification untouched.
                btnRange.Rotation = radioRanges[range];
                Settings.Range = range;
                // The station list is refiltered only after Settings.Range holds the new value.
                FilterStations(true);
                if (sendNotification)
                {
                    SendSocketData(EventType.SetRange, range);
                }
            }
        }
        
        /// <summary>
        /// Applies favorite to the current station through the overload below. With no current
        /// station nothing happens.
        /// </summary>
        public void SetFavorite(bool favorite, bool sendNotification = true)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanBooleanPropertySetDelegate(SetFavorite), new object[] { favorite, sendNotification });
                }
                catch (Exception) { }
            }
            else if (RadioStatus.radio.station != null)
            {
                SetFavorite(RadioStatus.radio.station, favorite, sendNotification);
            }
        }

        /// <summary>
        /// Marks a station as favorite or not in up to three places. The first list item with the
        /// same stationuuid is always updated. If it is the current station, RadioStatus, the
        /// favorite button, a notification and the FIP are updated too. Finally the choice is saved
        /// through RestController.SaveFavorite. A null station does nothing.
        /// </summary>
        public void SetFavorite(RadioStation station, bool favorite, bool sendNotification = true)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new SetFavoriteDelegate(SetFavorite), new object[] { station, favorite, sendNotification });
                }
                catch (Exception) { }
            }
            else if (station != null)
            {
                foreach (RadioListViewItem item in lstRadio.Items)
                {
                    // Stations are matched by stationuuid, not by reference, so a different
                    // RadioStation object for the same station still updates the list entry.
                    if (item.RadioStation.stationuuid.Equals(station.stationuuid))
                    {
                        item.RadioStation.favorite = favorite;
                        // Only the first matching item is changed.
                        break;
                    } 
                }

                // The button, status, socket notification and FIP update happen only for the
                // current station. Favoriting any other station updates just the list entry and
                // the saved value.
                if (RadioStatus.radio.station != null && RadioStatus.radio.station.stationuuid.Equals(station.stationuuid))
                {
                    // The favorite button lights only if it is enabled, so a disabled button stays
                    // dark even for a favorite.
                    btnFavorite.Power = btnFavorite.Enabled && favorite;
                    RadioStatus.radio.station.favorite = favorite;

                    if (sendNotification)
                    {
                        // The event type follows the new value: AddFavorite for true,
                        // RemoveFavorite for false, with the station uuid as payload.
                        SendSocketData(favorite ? EventType.AddFavorite : EventType.RemoveFavorite, station.stationuuid);
                    }

                    try
                    {
                        // A failure in UpdateFIP is swallowed, so it cannot stop the save below.
                        UpdateFIP();
                    }
                    catch (Exception) { }
                }

                // Saved for every non-null station, whether or not it is current and whether or
                // not it was found in the list.
                RestController.SaveFavorite(station.stationuuid, favorite);
            }
        }

        public void SetCom1Transmit(bool value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetCom1Transmit), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Only the flag changes here. The lblTXCom1 and lblCom1 colours that depend on it
                // are recomputed by SetCom1Status, SetCom1 and SetFlightSimStatus.
                Com1Transmit = value;
            }
        }

        /// <summary>
        /// Set COM2 Transmit
        /// </summary>
        public void SetCom2Transmit(bool value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetCom2Transmit), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Only the flag changes. lblTXCom2 and lblCom2 take it up through SetCom2Status,
                // SetCom2 and SetFlightSimStatus.
                Com2Transmit = value;
            }
        }

        /// <summary>
        /// Set COM1 Receive
        /// </summary>
        public void SetCom1Receive(bool value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetCom1Receive), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Only the flag changes. lblRXCom1 takes it up on the next SetCom1Status or
                // SetFlightSimStatus call.
                Com1Receive = value;
            }
        }

        /// <summary>
        /// Set COM2 Receive
        /// </summary>
        public void SetCom2Receive(bool value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetCom2Receive), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Only the flag changes. lblRXCom2 takes it up on the next SetCom2Status or
                // SetFlightSimStatus call.
                Com2Receive = value;
            }
        }
        
        /// <summary>
        /// Set COM1 Status
        /// </summary>
        public void SetCom1Status(ComStatus value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new ComStatusPropertySetDelegate(SetCom1Status), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // The status is stored first, so later SetCom1 and SetFlightSimStatus calls use
                // it. Both indicators need the sim running, the battery on, no crash and status
                // Ok. TX also needs Com1Transmit and RX also needs Com1Receive; the avionics bus
                // is not part of the test.
                Com1Status = value;
                lblTXCom1.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      value == ComStatus.Ok &&
                                      Com1Transmit ?
                                            AppSettings.ButtonColor : Color.Gray;
                lblRXCom1.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      value == ComStatus.Ok &&
                                      Com1Receive ?
                                            AppSettings.ButtonColor : Color.Gray;
            }
        }

        /// <summary>
        /// Set COM2 Status
        /// </summary>
        public void SetCom2Status(ComStatus value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new ComStatusPropertySetDelegate(SetCom2Status), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Same rules as COM1, using Com2Transmit and Com2Receive.
                Com2Status = value;
                lblTXCom2.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      value == ComStatus.Ok &&
                                      Com2Transmit ?
                                            AppSettings.ButtonColor : Color.Gray;
                lblRXCom2.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      value == ComStatus.Ok &&
                                      Com2Receive ?
                                            AppSettings.ButtonColor : Color.Gray;
            }
        }

        /// <summary>
        /// Set COM1 Value
        /// </summary>
        public void SetCom1(uint value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new UintPropertySetDelegate(SetCom1), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // The frequency is stored even when the label hides it, so it reappears once power
                // and status allow.
                Com1 = value;
                // The value is split at the thousands: 118250 gives 118 and 250 and shows
                // "118.250", while 9500 shows "009.500". With no power, a crash or a status other
                // than Ok the label shows "---.---".
                lblCom1.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed &&
                               Com1Status == ComStatus.Ok ?
                                    string.Format("{0:000}.{1:000}", (int)(value / 1000), (value % 1000)) : "---.---";
                // Here the inactive colour is White, while SetFlightSimStatus uses Gray for the
                // same label.
                lblCom1.ForeColor = IsRunning &&
                                    BatteryMaster &&
                                    !Crashed &&
                                    Com1Status == ComStatus.Ok &&
                                    Com1Transmit ?
                                        AppSettings.ButtonColor : Color.White;
            }
        }

        /// <summary>
        /// Set COM2 Value
        /// </summary>
        public void SetCom2(uint value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new UintPropertySetDelegate(SetCom2), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                Com2 = value;
                // Formatted like COM1, so 121500 shows "121.500". The inactive colour below is
                // White here and Gray in SetFlightSimStatus.
                lblCom2.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed &&
                               Com2Status == ComStatus.Ok ? 
                                    string.Format("{0:000}.{1:000}", (int)(value / 1000), (value % 1000)) : "---.---";
                lblCom2.ForeColor = IsRunning &&
                                    BatteryMaster &&
                                    !Crashed &&
                                    Com2Status == ComStatus.Ok &&
                                    Com2Transmit ? 
                                        AppSettings.ButtonColor : Color.White;
            }
        }

        /// <summary>
        /// Set Transponder Value
        /// </summary>
        public void SetXpdr(uint value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new UintPropertySetDelegate(SetXpdr), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // The code is stored as received and converted with Tools.Bcd2Dec only for
                // display, so a converted value of 7 prints "0007". The transponder needs only the
                // sim running, the battery on and no crash, not the avionics bus.
                XpdrCode = value;
                lblXpdr.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed ? 
                                    string.Format("{0:0000}", Tools.Bcd2Dec(XpdrCode)) : "----";
            }
        }

        /// <summary>
        /// Set Aircraft Altitude
        /// </summary>
        public void SetAltitude(double value) 
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new DoublePropertySetDelegate(SetAltitude), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Stored before the label is drawn. SetRadioMute and PlayStationByStationId read
                // Altitude for the line-of-sight range, and the division by 3.28084 below treats
                // it as feet.
                Altitude = value;
                // The threshold chooses five digits at 10000 and above and four below, and it is
                // tested on the feet value even when metres are shown. For example, 12000 ft in
                // metres is 12000 / 3.28084 = 3657.6, which truncates to 3657 and prints "03657
                // M"; 850 ft shown in feet prints "0850 FT".
                if (Altitude >= 10000)
                {
                    lblAltitude.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ?
                                            string.Format("{0:00000} {1}", AppSettings.AltitudeScale.Equals("Feet") ? (int)(Altitude) : (int)((double)Altitude / 3.28084), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M") : "-----";
                }
                else
                {
                    lblAltitude.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ?
                                            string.Format("{0:0000} {1}", AppSettings.AltitudeScale.Equals("Feet") ? (int)(Altitude) : (int)((double)Altitude / 3.28084), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M") : "-----";
                }
            }
        }

        /// <summary>
        /// Set Indicated Airspeed
        /// </summary>
        public void SetAirspeedIndicated(double value) 
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new DoublePropertySetDelegate(SetAirspeedIndicated), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                AirspeedIndicated = value;
                // Truncated, not rounded, and padded to four digits, so 142.9 knots prints "0142
                // KTS".
                lblAirspeedIndicated.Text = IsRunning &&
                                            AvionicsMaster &&
                                            BatteryMaster &&
                                            !Crashed ? 
                                                        string.Format("{0:0000} KTS", (int)AirspeedIndicated) : "-----";
            }
        }

        /// <summary>
        /// Set True Airspeed
        /// </summary>
        public void SetAirspeedTrue(double value, double groundspeed, bool onground) 
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new AirspeedTruePropertySetDelegate(SetAirspeedTrue), new object[] { value, groundspeed, onground });
                }
                catch (Exception) { }
            }
            else
            {
                // Formatted like indicated airspeed, so 455.6 prints "0455 KTS".
                AirspeedTrue = value;
                lblAirspeedTrue.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ? 
                                                string.Format("{0:0000} KTS", (int)AirspeedTrue) : "-----";
            }
        }
        
        public void SetHeadingMagnetic(double value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new DoublePropertySetDelegate(SetHeadingMagnetic), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                HeadingMagnetic = value;
                // Truncated with no padding: 359.7 shows "359°" and 5.2 shows "5°".
                lblMagneticHeading.Text = IsRunning &&
                                          AvionicsMaster &&
                                          BatteryMaster &&
                                          !Crashed ?
                                               string.Format("{0}°", (int)HeadingMagnetic) : "---";
            }
        }

        public void SetHeadingTrue(double value)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new DoublePropertySetDelegate(SetHeadingTrue), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                HeadingTrue = value;
                // Same truncation and format as the magnetic heading.
                lblTrueHeading.Text = IsRunning &&
                                      AvionicsMaster &&
                                      BatteryMaster &&
                                      !Crashed ?
                                           string.Format("{0}°", (int)HeadingTrue) : "---";
            }
        }
        
        /// <summary>
        /// Set Battery Bus
        /// </summary>
        public void SetBatteryMaster(bool value) 
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetBatteryMaster), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Here the battery label needs only the sim running and the battery on. In
                // SetFlightSimStatus it also requires no crash.
                BatteryMaster = value;
                lblBattery.ForeColor = IsRunning &&
                                       BatteryMaster ? AppSettings.ButtonColor : Color.Gray;

                // The radio metadata and Spotify buttons are refreshed from the current status
                // after every battery change. The instrument labels are not redrawn here; they
                // keep their old text until their own setters or SetFlightSimStatus run.
                SetMetaRadio(RadioStatus.radio.station);
                SetSpotifyButtons(RadioStatus);
            }
        }

        /// <summary>
        /// Set Avionics Bus
        /// </summary>
        public void SetAvionicsMaster(bool value) 
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(SetAvionicsMaster), new object[] { value });
                }
                catch (Exception) { }
            }
            else
            {
                // Only the avionics label is recoloured. The altitude, airspeed and heading
                // labels, whose text depends on this flag, update on their next setter call or in
                // SetFlightSimStatus.
                AvionicsMaster = value;
                lblAvionics.ForeColor = IsRunning &&
                                        AvionicsMaster &&
                                        !Crashed ? AppSettings.ButtonColor : Color.Gray;
            }
        }

        /// <summary>
        /// Returns Settings.Range, or 100 if reading it or the marshalled call fails.
        /// </summary>
        public int GetRange()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (int)Invoke(new IntPropertyGetDelegate(GetRange), new object[] { });
                }
                catch (Exception) { return 100; }
            }
            else
            {
                try
                {
                    return Settings.Range;
                }
                catch (Exception) { return 100; }
            }
        }

        /// <summary>
        /// Redraws the connection status and every instrument label from the values the individual
        /// setters stored. This brings the whole panel in line after IsRunning, IsConnected,
        /// BatteryMaster, AvionicsMaster or Crashed change, without needing new instrument values.
        /// </summary>
        private void SetFlightSimStatus()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(SetFlightSimStatus), new object[] { });
                }
                catch (Exception) { }
            }
            else
            {
                // When connected, the text shows in the button colour; otherwise it reads "Waiting
                // To Connect..." in red.
                lblFlightSimStatus.Text = IsConnected ? "Connected" : "Waiting To Connect...";
                lblFlightSimStatus.ForeColor = IsConnected ? AppSettings.ButtonColor : Color.Red;

                lblXpdr.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed ?
                                    string.Format("{0:0000}", Tools.Bcd2Dec(XpdrCode)) : "----";
                // The transponder colour is keyed to the COM1 status and COM1 transmit flag, not
                // to anything of the transponder itself.
                lblXpdr.ForeColor = IsRunning &&
                                    BatteryMaster &&
                                    !Crashed &&
                                    Com1Status == ComStatus.Ok &&
                                    Com1Transmit ?
                                            AppSettings.ButtonColor : Color.Gray;

                // Same thousands split as SetCom1 and SetCom2, using the stored Com1 and Com2.
                lblCom1.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed &&
                               Com1Status == ComStatus.Ok ?
                                    string.Format("{0:000}.{1:000}", (int)(Com1 / 1000), (Com1 % 1000)) : "---.---";
                lblCom2.Text = IsRunning &&
                               BatteryMaster &&
                               !Crashed &&
                               Com2Status == ComStatus.Ok ?
                                    string.Format("{0:000}.{1:000}", (int)(Com2 / 1000), (Com2 % 1000)) : "---.---";
                // Inactive COM frequency labels turn Gray here, where SetCom1 and SetCom2 use
                // White.
                lblCom1.ForeColor = IsRunning &&
                                    BatteryMaster &&
                                    !Crashed &&
                                    Com1Status == ComStatus.Ok &&
                                    Com1Transmit ?
                                        AppSettings.ButtonColor : Color.Gray;
                lblCom2.ForeColor = IsRunning &&
                                    BatteryMaster &&
                                    !Crashed &&
                                    Com2Status == ComStatus.Ok &&
                                    Com2Transmit ?
                                        AppSettings.ButtonColor : Color.Gray;

                lblTXCom1.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      Com1Status == ComStatus.Ok &&
                                      Com1Transmit ?
                                            AppSettings.ButtonColor : Color.Gray;
                lblRXCom1.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      Com1Status == ComStatus.Ok &&
                                      Com1Receive ?
                                            AppSettings.ButtonColor : Color.Gray;

                lblTXCom2.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      Com2Status == ComStatus.Ok &&
                                      Com2Transmit ?
                                            AppSettings.ButtonColor : Color.Gray;
                lblRXCom2.ForeColor = IsRunning &&
                                      BatteryMaster &&
                                      !Crashed &&
                                      Com2Status == ComStatus.Ok &&
                                      Com2Receive ?
                                            AppSettings.ButtonColor : Color.Gray;

                // Same 10000 threshold and feet-to-metres conversion as SetAltitude.
                if (Altitude >= 10000)
                {
                    lblAltitude.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ?
                                            string.Format("{0:00000} {1}", AppSettings.AltitudeScale.Equals("Feet") ? (int)(Altitude) : (int)((double)Altitude / 3.28084), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M") : "-----";
                }
                else
                {
                    lblAltitude.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ?
                                            string.Format("{0:0000} {1}", AppSettings.AltitudeScale.Equals("Feet") ? (int)(Altitude) : (int)((double)Altitude / 3.28084), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M") : "-----";
                }
                // The colours of the altitude, airspeed and heading labels ignore AvionicsMaster.
                // With the battery on and avionics off, they show dashes in the button colour.
                lblAltitude.ForeColor = IsRunning &&
                                        BatteryMaster &&
                                        !Crashed ? AppSettings.ButtonColor : Color.Gray;

                lblAirspeedTrue.Text = IsRunning &&
                                       AvionicsMaster &&
                                       BatteryMaster &&
                                       !Crashed ?
                                                string.Format("{0:0000} KTS", (int)AirspeedTrue) : "-----";
                lblAirspeedTrue.ForeColor = IsRunning &&
                                            BatteryMaster &&
                                            !Crashed ? AppSettings.ButtonColor : Color.Gray;

                lblAirspeedIndicated.Text = IsRunning &&
                                            AvionicsMaster &&
                                            BatteryMaster &&
                                            !Crashed ?
                                                        string.Format("{0:0000} KTS", (int)AirspeedIndicated) : "-----";
                lblAirspeedIndicated.ForeColor = IsRunning &&
                                                 BatteryMaster &&
                                                 !Crashed ? AppSettings.ButtonColor : Color.Gray;

                lblMagneticHeading.Text = IsRunning &&
                                          AvionicsMaster &&
                                          BatteryMaster &&
                                          !Crashed ?
                                               string.Format("{0}°", (int)HeadingMagnetic) : "---";
                lblMagneticHeading.ForeColor = IsRunning &&
                                               BatteryMaster &&
                                               !Crashed ? AppSettings.ButtonColor : Color.Gray;

                lblTrueHeading.Text = IsRunning &&
                                      AvionicsMaster &&
                                      BatteryMaster &&
                                      !Crashed ?
                                           string.Format("{0}°", (int)HeadingTrue) : "---";
                lblTrueHeading.ForeColor = IsRunning &&
                                           BatteryMaster &&
                                           !Crashed ? AppSettings.ButtonColor : Color.Gray;

                // Here the battery label also turns Gray after a crash.
                lblBattery.ForeColor = IsRunning &&
                                       BatteryMaster &&
                                       !Crashed ? AppSettings.ButtonColor : Color.Gray;

                lblAvionics.ForeColor = IsRunning &&
                                        AvionicsMaster &&
                                        !Crashed ? AppSettings.ButtonColor : Color.Gray;
            }
        }

        private void ShowLocation()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ShowLocation), new object[] { });
                }
                catch (Exception) { }
            }
            else
            {
                // lblLocation shows GeoLocation's own string form.
                lblLocation.Text = GeoLocation.ToString();
            }
        }

        /// <summary>
        /// Starts or resumes the VLC media already loaded. It acts only when the player is not
        /// playing or is marked paused. The station is looked up again from the media's MRL, and
        /// addPlay and force go on to RadioStateChanged.
        /// </summary>
        public void StartInternetPlayer(bool addPlay = true, bool force = false)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new StartInternetPlayerDelegate(StartInternetPlayer), new object[] { addPlay, force });
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    if (!IsClosing && _playerVLC != null)
                    {
                        if (_playerVLC.State != VLCState.Playing || IsPlayerPaused)
                        {
                            // The button text and LastPlayer change before the station lookup.
                            // They are therefore set even when no station matches the MRL and
                            // nothing plays.
                            LastPlayer = StationType.None;

                            btnPlayRadio.Text = "pause";

                            RadioStation station = RestController.GetRadioStationByUrl(_playerVLC.Media.Mrl);

                            if (station != null)
                            {
                                // play is false when resuming a paused internet stream, and
                                // whenever addPlay is false. Paused with type "internet" gives
                                // false; paused while the type was something else, or not paused
                                // at all, gives addPlay.
                                bool play = addPlay && (!IsPlayerPaused || RadioStatus.type != StationType.Internet.ToString().ToLower());

                                Settings.LastStation = station.stationuuid;
                                Settings.LastPlayedStationType = StationType.Internet;

                                // Spotify is paused before VLC starts.
                                PauseSpotify();

                                _playerVLC.Play();

                                // The paused flag is cleared before SetRadioMute. A mute chosen
                                // there by distance therefore shows NOSIGNAL rather than the
                                // location text.
                                IsPlayerPaused = false;
                                RadioStatus.type = StationType.Internet.ToString().ToLower();

                                // trigger state change actions
                                SetRadioMute(false);
                                // Unmuting is requested first, but SetRadioMute still applies the
                                // distance check, so an out-of-range station stays muted.
                                // RadioStateChanged then receives Playing together with the play
                                // and force flags.
                                RadioStateChanged(VLCState.Playing, play, force);

                                SendRadioStatus();
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Acts only when VLC is playing. The button returns to "play", LastPlayer records
        /// Internet, and Stop is handed to a thread-pool thread. The current station is cleared at
        /// once, without waiting for the stop to finish.
        /// </summary>
        public void StopInternetPlayer()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(StopInternetPlayer), new object[] { });
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    if (!IsClosing && _playerVLC != null && _playerVLC.State == VLCState.Playing)
                    {
                        btnPlayRadio.Text = "play";

                        LastPlayer = StationType.Internet;

                        if (_playerVLC.State != VLCState.Stopped && _playerVLC.State != VLCState.NothingSpecial)
                        {
                            // Stop runs on the thread pool, so this method returns before playback
                            // has actually ended.
                            ThreadPool.QueueUserWorkItem(_ => {
                                _playerVLC.Stop();
                            });
                        }

                        SetCurrentStation(null);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Marks internet playback as paused: IsPlayerPaused is set, RadioStateChanged receives
        /// Paused, and the audio is muted. No Pause call is made on _playerVLC in this method.
        /// </summary>
        public void PauseInternetPlayer()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(PauseInternetPlayer), new object[] { });
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    if (!IsClosing && _playerVLC != null && _playerVLC.State == VLCState.Playing && !IsPlayerPaused)
                    {
                        btnPlayRadio.Text = "play";

                        LastPlayer = StationType.Internet;

                        // Set before SetRadioMute(true), so MutePlayer sees the pause and shows
                        // the station location instead of NOSIGNAL.
                        IsPlayerPaused = true;

                        // trigger state change actions
                        RadioStateChanged(VLCState.Paused, true);

                        SetRadioMute(true);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Tunes to a station by uuid and returns RadioStatus. A different uuid loads the station
        /// from RestController, replaces the VLC media, and updates the status, settings, mute and
        /// tuner knob. The same uuid, a closing form or a missing player fall back to
        /// StartInternetPlayer. If the lookup returns null, nothing changes. A failed marshalled
        /// call returns RadioStatus as it stands.
        /// </summary>
        public RadioStatus PlayStationByStationId(string stationuuid, bool addPlay = true, bool ignoreStop = false, bool force = false)
        {
            if (InvokeRequired)
            {
                try
                {
                    return (RadioStatus)Invoke(new PlayStationByStationIdDelegate(PlayStationByStationId), new object[] { stationuuid, addPlay, ignoreStop, force });
                }
                catch (Exception) { return RadioStatus; }
            }
            else
            {
                if (!IsClosing && _playerVLC != null) {

                    // With no current station, any uuid counts as new. A uuid that matches the
                    // current station resumes the current media instead of reloading it.
                    if (RadioStatus.radio.station == null || !RadioStatus.radio.station.stationuuid.Equals(stationuuid))
                    {
                        RadioStation station = RestController.GetRadioStation(stationuuid);
                        if (station != null)
                        {
                            try
                            {
                                // When Spotify is playing or paused and the favourites panel is
                                // hidden, the Spotify panel is hidden and the radio list is shown
                                // and focused. If the favourites toggle is checked, the favourites
                                // panel goes on top instead. With the favourites panel already
                                // visible, the panels are left alone.
                                if (RadioStatus.spotify.playstate == SpotifyState.Playing || RadioStatus.spotify.playstate == SpotifyState.Paused)
                                {
                                    if (!pnlFavorites.Visible)
                                    {
                                        pnlSpotify.Visible = false;
                                        pnlSpotify.SendToBack();
                                        pnlRadio.Visible = true;
                                        pnlRadio.BringToFront();
                                        lstRadio.Focus();
                                        if (btnFavorites.Checked)
                                        {
                                            pnlFavorites.Visible = true;
                                            pnlFavorites.BringToFront();
                                            lstFavorites.Focus();
                                        }

                                        ShowNewMail();
                                    }
                                }

                                // PauseSpotify is called whatever the Spotify state was.
                                PauseSpotify();

                                LastPlayer = StationType.None;

                                // destroy media as it is being replaced
                                _media?.Dispose();

                                // create new media
                                _media = new Media(_libVLC, station.url, FromType.FromLocation);
                                // The metadata handler is attached to each new media. nowPlaying
                                // is cleared, so no track text from the previous station remains
                                // in the status.
                                _media.MetaChanged += Media_MetaChanged;
                                RadioStatus.radio.nowPlaying = string.Empty;

                                // set current station
                                SetCurrentStation(station, addPlay);

                                // Settings record this station as the last one played, with type
                                // Internet.
                                Settings.LastStation = station != null ? station.stationuuid : string.Empty;
                                Settings.LastPlayedStationType = StationType.Internet;

                                // With the pause flag cleared here, the mute below depends only on
                                // the setting and the distance. For example, a line of sight of 80
                                // nautical miles gives a limit of 96, which mutes a station 100
                                // away but not one 90 away.
                                IsPlayerPaused = false;

                                // Skipped while buffering. SetRadioMute also runs its own distance
                                // check on the current station.
                                if (!IsBuffering)
                                {
                                    // determine if the station is too far away to hear it
                                    double distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);

                                    SetRadioMute(!IsPlayerPaused && Settings.EnableRadioDistanceFailureEffect && distance > Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude) * Math.Max(1d, 1.2));
                                }

                                try
                                {
                                    // Errors while creating the player are swallowed separately,
                                    // so the knob and status updates below still run.
                                    CreateMediaPlayer(_media);
                                }
                                catch (Exception) { }

                                // update knob position
                                int radioId = GetSelectedRadio();
                                // GetSelectedRadio returns -1 when nothing is selected, and the
                                // tuner knob is then left where it is.
                                if (radioId != -1)
                                {
                                    btnTune.SetRotationWithoutEvent(GetTunerRotation(radioId));
                                }

                                // Other clients hear of the new station only after the media, mute
                                // and knob have been set.
                                SendRadioStatus();
                            }
                            catch (Exception) { }
                        }
                    }
                    else 
                    { 
                        // The same station was requested again, so it is resumed rather than
                        // reloaded.
                        StartInternetPlayer(addPlay, force); 
                    }
                }
                else 
                { 
                    StartInternetPlayer(addPlay, force); 
                }

                // Returns the shared RadioStatus object itself, whichever branch ran.
                return RadioStatus;
            }
        }
    }
}
