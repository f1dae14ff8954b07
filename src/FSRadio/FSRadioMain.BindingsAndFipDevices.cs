/*
 * Looks up which binding button already holds a joystick binding, reacts to FIP and X56 devices
 * arriving and leaving, switches the main view between radio, Spotify and GPS, and runs the
 * flight-fetch worker. Device events can arrive on another thread, so the device handlers
 * re-invoke themselves through Invoke before touching controls. When a FIP is added, a row of
 * checkboxes named after its serial number goes into pnlFIP, and a saved FIPBinding for that
 * serial decides whether an FIPRadio page is attached. Removal finds that row by the same
 * serial-number key. The flight worker shares the fetchingFlights flag and ActiveFlightsJson with
 * the rest of the form.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace FSRadio
{
	public partial class FSRadioMain : Form
	{
		/// <summary>
		/// Returns the first binding button whose stored binding matches, via
		/// IsJoystickButtonBound, or null when none does. Each action has three slots, checked in
		/// order: base button, then 2, then 3. Axis buttons are checked the same way. The chain
		/// stops at the first match, so if one binding sat on two buttons, only the one earlier in
		/// this order would be returned.
		/// </summary>
		private Button IsAlreadyBound(JoystickBinding binding)
		{
			if (IsJoystickButtonBound(binding, btnSetPlayPauseKey))
				return btnSetPlayPauseKey;
			else if (IsJoystickButtonBound(binding, btnSetPlayPauseKey2))
				return btnSetPlayPauseKey2;
			else if (IsJoystickButtonBound(binding, btnSetPlayPauseKey3))
				return btnSetPlayPauseKey3;
			else if (IsJoystickButtonBound(binding, btnSetNextKey))
				return btnSetNextKey;
			else if (IsJoystickButtonBound(binding, btnSetNextKey2))
				return btnSetNextKey2;
			else if (IsJoystickButtonBound(binding, btnSetNextKey3))
				return btnSetNextKey3;
			else if (IsJoystickButtonBound(binding, btnSetPreviousKey))
				return btnSetPreviousKey;
			else if (IsJoystickButtonBound(binding, btnSetPreviousKey2))
				return btnSetPreviousKey2;
			else if (IsJoystickButtonBound(binding, btnSetPreviousKey3))
				return btnSetPreviousKey3;
			else if (IsJoystickButtonBound(binding, btnSetRepeatKey))
				return btnSetRepeatKey;
			else if (IsJoystickButtonBound(binding, btnSetRepeatKey2))
				return btnSetRepeatKey2;
			else if (IsJoystickButtonBound(binding, btnSetRepeatKey3))
				return btnSetRepeatKey3;
			else if (IsJoystickButtonBound(binding, btnSetShuffleKey))
				return btnSetShuffleKey;
			else if (IsJoystickButtonBound(binding, btnSetShuffleKey2))
				return btnSetShuffleKey2;
			else if (IsJoystickButtonBound(binding, btnSetShuffleKey3))
				return btnSetShuffleKey3;
			else if (IsJoystickButtonBound(binding, btnSetVolumeUpKey))
				return btnSetVolumeUpKey;
			else if (IsJoystickButtonBound(binding, btnSetVolumeUpKey2))
				return btnSetVolumeUpKey2;
			else if (IsJoystickButtonBound(binding, btnSetVolumeUpKey3))
				return btnSetVolumeUpKey3;
			else if (IsJoystickButtonBound(binding, btnSetVolumeDownKey))
				return btnSetVolumeDownKey;
			else if (IsJoystickButtonBound(binding, btnSetVolumeDownKey2))
				return btnSetVolumeDownKey2;
			else if (IsJoystickButtonBound(binding, btnSetVolumeDownKey3))
				return btnSetVolumeDownKey3;
			else if (IsJoystickButtonBound(binding, btnSetScaleUpKey))
				return btnSetScaleUpKey;
			else if (IsJoystickButtonBound(binding, btnSetScaleUpKey2))
				return btnSetScaleUpKey2;
			else if (IsJoystickButtonBound(binding, btnSetScaleUpKey3))
				return btnSetScaleUpKey3;
			else if (IsJoystickButtonBound(binding, btnSetScaleDownKey))
				return btnSetScaleDownKey;
			else if (IsJoystickButtonBound(binding, btnSetScaleDownKey2))
				return btnSetScaleDownKey2;
			else if (IsJoystickButtonBound(binding, btnSetScaleDownKey3))
				return btnSetScaleDownKey3;
			else if (IsJoystickButtonBound(binding, btnSetVolumeAxis))
				return btnSetVolumeAxis;
			else if (IsJoystickButtonBound(binding, btnSetVolumeAxis2))
				return btnSetVolumeAxis2;
			else if (IsJoystickButtonBound(binding, btnSetVolumeAxis3))
				return btnSetVolumeAxis3;
			else if (IsJoystickButtonBound(binding, btnSetTunerDownKey))
				return btnSetTunerDownKey;
			else if (IsJoystickButtonBound(binding, btnSetTunerDownKey2))
				return btnSetTunerDownKey2;
			else if (IsJoystickButtonBound(binding, btnSetTunerDownKey3))
				return btnSetTunerDownKey3;
			else if (IsJoystickButtonBound(binding, btnSetTunerUpKey))
				return btnSetTunerUpKey;
			else if (IsJoystickButtonBound(binding, btnSetTunerUpKey2))
				return btnSetTunerUpKey2;
			else if (IsJoystickButtonBound(binding, btnSetTunerUpKey3))
				return btnSetTunerUpKey3;
			else if (IsJoystickButtonBound(binding, btnSetTunerAxis))
				return btnSetTunerAxis;
			else if (IsJoystickButtonBound(binding, btnSetTunerAxis2))
				return btnSetTunerAxis2;
			else if (IsJoystickButtonBound(binding, btnSetTunerAxis3))
				return btnSetTunerAxis3;
			else if (IsJoystickButtonBound(binding, btnSetRangeDownKey))
				return btnSetRangeDownKey;
			else if (IsJoystickButtonBound(binding, btnSetRangeDownKey2))
				return btnSetRangeDownKey2;
			else if (IsJoystickButtonBound(binding, btnSetRangeDownKey3))
				return btnSetRangeDownKey3;
			else if (IsJoystickButtonBound(binding, btnSetRangeUpKey))
				return btnSetRangeUpKey;
			else if (IsJoystickButtonBound(binding, btnSetRangeUpKey2))
				return btnSetRangeUpKey2;
			else if (IsJoystickButtonBound(binding, btnSetRangeUpKey3))
				return btnSetRangeUpKey3;
			else if (IsJoystickButtonBound(binding, btnSetRangeAxis))
				return btnSetRangeAxis;
			else if (IsJoystickButtonBound(binding, btnSetRangeAxis2))
				return btnSetRangeAxis2;
			else if (IsJoystickButtonBound(binding, btnSetRangeAxis3))
				return btnSetRangeAxis3;
			else if (IsJoystickButtonBound(binding, btnSetLikeKey))
				return btnSetLikeKey;
			else if (IsJoystickButtonBound(binding, btnSetLikeKey2))
				return btnSetLikeKey2;
			else if (IsJoystickButtonBound(binding, btnSetLikeKey3))
				return btnSetLikeKey3;
			else if (IsJoystickButtonBound(binding, btnSetFavoriteKey))
				return btnSetFavoriteKey;
			else if (IsJoystickButtonBound(binding, btnSetFavoriteKey2))
				return btnSetFavoriteKey2;
			else if (IsJoystickButtonBound(binding, btnSetFavoriteKey3))
				return btnSetFavoriteKey3;
			else if (IsJoystickButtonBound(binding, btnSetPowerKey))
				return btnSetPowerKey;
			else if (IsJoystickButtonBound(binding, btnSetPowerKey2))
				return btnSetPowerKey2;
			else if (IsJoystickButtonBound(binding, btnSetPowerKey3))
				return btnSetPowerKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleStationsKey))
				return btnSetToggleStationsKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleStationsKey2))
				return btnSetToggleStationsKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleStationsKey3))
				return btnSetToggleStationsKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleFavoritesKey))
				return btnSetToggleFavoritesKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleFavoritesKey2))
				return btnSetToggleFavoritesKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleFavoritesKey3))
				return btnSetToggleFavoritesKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchKey))
				return btnSetToggleSearchKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchKey2))
				return btnSetToggleSearchKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchKey3))
				return btnSetToggleSearchKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleDevicesKey))
				return btnSetToggleDevicesKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleDevicesKey2))
				return btnSetToggleDevicesKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleDevicesKey3))
				return btnSetToggleDevicesKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleLibraryKey))
				return btnSetToggleLibraryKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleLibraryKey2))
				return btnSetToggleLibraryKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleLibraryKey3))
				return btnSetToggleLibraryKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleQueueKey))
				return btnSetToggleQueueKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleQueueKey2))
				return btnSetToggleQueueKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleQueueKey3))
				return btnSetToggleQueueKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleModeKey))
				return btnSetToggleModeKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleModeKey2))
				return btnSetToggleModeKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleModeKey3))
				return btnSetToggleModeKey3;
			else if (IsJoystickButtonBound(binding, btnSetModeUpKey))
				return btnSetModeUpKey;
			else if (IsJoystickButtonBound(binding, btnSetModeUpKey2))
				return btnSetModeUpKey2;
			else if (IsJoystickButtonBound(binding, btnSetModeUpKey3))
				return btnSetModeUpKey3;
			else if (IsJoystickButtonBound(binding, btnSetModeDownKey))
				return btnSetModeDownKey;
			else if (IsJoystickButtonBound(binding, btnSetModeDownKey2))
				return btnSetModeDownKey2;
			else if (IsJoystickButtonBound(binding, btnSetModeDownKey3))
				return btnSetModeDownKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchGpsKey))
				return btnSetToggleSearchGpsKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchGpsKey2))
				return btnSetToggleSearchGpsKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleSearchGpsKey3))
				return btnSetToggleSearchGpsKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleWeatherKey))
				return btnSetToggleWeatherKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleWeatherKey2))
				return btnSetToggleWeatherKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleWeatherKey3))
				return btnSetToggleWeatherKey3;
			else if (IsJoystickButtonBound(binding, btnSetToggleActiveFlightsKey))
				return btnSetToggleActiveFlightsKey;
			else if (IsJoystickButtonBound(binding, btnSetToggleActiveFlightsKey2))
				return btnSetToggleActiveFlightsKey2;
			else if (IsJoystickButtonBound(binding, btnSetToggleActiveFlightsKey3))
				return btnSetToggleActiveFlightsKey3;
			else if (IsJoystickButtonBound(binding, btnSetRecenterMapKey))
				return btnSetRecenterMapKey;
			else if (IsJoystickButtonBound(binding, btnSetRecenterMapKey2))
				return btnSetRecenterMapKey2;
			else if (IsJoystickButtonBound(binding, btnSetRecenterMapKey3))
				return btnSetRecenterMapKey3;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapInKey))
				return btnSetZoomMapInKey;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapInKey2))
				return btnSetZoomMapInKey2;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapInKey3))
				return btnSetZoomMapInKey3;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapOutKey))
				return btnSetZoomMapOutKey;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapOutKey2))
				return btnSetZoomMapOutKey2;
			else if (IsJoystickButtonBound(binding, btnSetZoomMapOutKey3))
				return btnSetZoomMapOutKey3;
			else if (IsJoystickButtonBound(binding, btnSetZoomAxis))
				return btnSetZoomAxis;
			else if (IsJoystickButtonBound(binding, btnSetZoomAxis2))
				return btnSetZoomAxis2;
			else if (IsJoystickButtonBound(binding, btnSetZoomAxis3))
				return btnSetZoomAxis3;
			else
				return null;
		}

		/// <summary>
		/// Changing tabs drops any binding capture in progress: the capture panel goes behind the
		/// other controls and listenButton is cleared.
		/// </summary>
		private void tabControlSettings_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only acts while a capture is pending, which a non-null listenButton marks here.
			if (listenButton != null)
			{
				panelBinding.SendToBack();
				listenButton = null;
			}
		}

		/// <summary>
		/// Undoes OnDeviceAdded for FIP devices by removing the device's row from pnlFIP, then
		/// drops the FIP tab once the engine has no devices left.
		/// </summary>
		private void FIPEngine_OnDeviceRemoved(object sender, FIPEngineEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// Re-runs this handler on the form's thread; the control changes below happen in
				// that call.
				this.Invoke(new FIPEngineEventDelegate(FIPEngine_OnDeviceRemoved), sender, e);
			}
			else if (e.Device.DeviceType == DeviceType.Fip && pnlFIP.Controls.ContainsKey(e.Device.SerialNumber))
			{
				// RemoveByKey matches the row panel's Name, which OnDeviceAdded sets to the serial
				// number.
				pnlFIP.Controls.RemoveByKey(e.Device.SerialNumber);
			}
			// This check is outside the if/else chain, so it runs for every device type. The tab
			// goes only when FIPEngine.DeviceCount is zero, whatever type the removed device was.
			if (this.tabControlSettings.TabPages.Contains(this.tabFIP) && this.FIPEngine.DeviceCount == 0)
			{
				tabControlSettings.TabPages.Remove(this.tabFIP);
			}
		}

		/// <summary>
		/// For a FIP, makes sure it has a settings row and attaches an FIPRadio page if its saved
		/// binding enables a mode. For an X56 stick or throttle, sets the LED colour. Any FIP
		/// arrival also makes sure the FIP tab is shown.
		/// </summary>
		private void FIPEngine_OnDeviceAdded(object sender, FIPEngineEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new FIPEngineEventDelegate(FIPEngine_OnDeviceAdded), sender, e);
			}
			else if (e.Device.DeviceType == DeviceType.Fip) {
				// The ContainsKey guard stops a device that is reported again from getting a
				// second row.
				if (!pnlFIP.Controls.ContainsKey(e.Device.SerialNumber)) {
					var panel = new Panel();
					panel.Name = e.Device.SerialNumber;
					// Rows stack 25 pixels apart by the current row count: with two rows present,
					// the new one goes at y = 50.
					panel.Location = new System.Drawing.Point(0, pnlFIP.Controls.Count * 25);
					panel.Size = new System.Drawing.Size(400, 25);

					var label = new Label();
					label.Text = e.Device.SerialNumber + ":";
					label.AutoSize = true;
					// Child names are the serial number plus a suffix, so each device's controls
					// have distinct names.
					label.Name = e.Device.SerialNumber + "_Label";
					label.Location = new System.Drawing.Point(0, 7);

					panel.Controls.Add(label);

					// The three checkboxes sit at x = 85, 145 and 208, each 60 pixels wide, inside
					// the 400-pixel row.
					var radio = new CheckBox();
					radio.Text = "Radio";
					radio.Name = e.Device.SerialNumber + "_Radio";
					radio.Location = new System.Drawing.Point(85, 0);
					radio.Size = new System.Drawing.Size(60, 25);

					panel.Controls.Add(radio);

					var sp = new CheckBox();
					sp.Text = "Spotify";
					sp.Name = e.Device.SerialNumber + "_Spotify";
					sp.Location = new System.Drawing.Point(145, 0);
					sp.Size = new System.Drawing.Size(60, 25);

					panel.Controls.Add(sp);

					var gps = new CheckBox();
					gps.Text = "GPS";
					gps.Name = e.Device.SerialNumber + "_Gps";
					gps.Location = new System.Drawing.Point(208, 0);
					gps.Size = new System.Drawing.Size(60, 25);

					panel.Controls.Add(gps);

					pnlFIP.Controls.Add(panel);
				}

				// Looks up the saved settings for this serial. With no match, binding is null and
				// no page is added.
				var binding = Settings.FIPBinding.Find(b => b.SerialNumber == e.Device.SerialNumber);
				// A page is attached only if at least one of the three modes is enabled.
				if (binding != null && (binding.Radio || binding.Spotify || binding.Gps)) {
					// The enabled modes are ORed into one flags value: Radio and Gps enabled gives
					// Radio | Gps.
					var modes = FIPRadioMode.None;
					if (binding.Radio)
						modes |= FIPRadioMode.Radio;
					if (binding.Spotify)
						modes |= FIPRadioMode.Spotify;
					if (binding.Gps)
						modes |= FIPRadioMode.Gps;

					// The page gets the enabled set and the saved current Mode.
					var fipRadio = new FIPRadio() { Modes = modes, Mode = binding.Mode };
					e.Device.AddPage(fipRadio, true, true);
				}
			}
			else if (e.Device.DeviceType == DeviceType.X56RhinoStick || e.Device.DeviceType == DeviceType.X56RhinoThrottle) {
				// X56 devices get no panel row; only their LED colour is set from
				// AppSettings.ButtonColor.
				e.Device.SetLedColor(AppSettings.ButtonColor, 100);
			}

			// The FIP tab goes back at index 5 only if it is missing, so repeated FIP arrivals
			// don't insert it twice.
			if (e.Device.DeviceType == DeviceType.Fip && !tabControlSettings.TabPages.Contains(this.tabFIP))
				tabControlSettings.TabPages.Insert(5, this.tabFIP);
		}

		private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			// Closes the form through Invoke. Any exception thrown by Close is caught and ignored,
			// so the menu click never surfaces it.
			this.Invoke((MethodInvoker)delegate
			{
				try
				{
					this.Close();
				}
				catch (Exception)
				{ }
			});
		}

		/// <summary>
		/// Switches to the GPS view on the UI thread. Aircraft layers are drawn first: AI aircraft
		/// per setting, FlightShare and VatSim only for admins, FSRadio aircraft always. Then the
		/// GPS panel is shown and the Spotify and radio panels hidden.
		/// </summary>
		private void ShowGps()
		{
			this.Invoke((MethodInvoker)delegate
			{
				if (Settings.ShowAiAircraft)
					ShowAllAiAircraft(true);
				if (Settings.ShowFlightShareAircraft && User.IsAdmin)
					ShowAllFlightShareAircraft();
				if (Settings.ShowVatSimAircraft && User.IsAdmin)
					ShowAllVatSimAircraft();
				ShowAllFSRadioAircraft();

				// 60 is the rotation that btnRadioSelect_OnRotationChanged maps to the GPS view.
				btnGpsSelect.Rotation = 60;
				pnlGps.Visible = true;
				pnlGps.BringToFront();

				pnlSpotify.Visible = false;
				pnlSpotify.SendToBack();

				pnlRadio.Visible = false;
				pnlRadio.SendToBack();

				// Search takes precedence over weather: if both buttons were checked, only the
				// search panel is brought forward.
				if (btnSearchGps.Checked)
				{
					pnlSearchGps.Visible = true;
					pnlSearchGps.BringToFront();
				}
				else if (btnWeather.Checked)
				{
					pnlWeather.Visible = true;
					pnlWeather.BringToFront();
				}

				// Runs last, after the panels are arranged.
				ShowNewMail();
			});
		}

		/// <summary>
		/// Maps the selector knob's three positions to views: -60 radio, 0 Spotify, 60 GPS. Any
		/// other rotation does nothing.
		/// </summary>
		private void btnRadioSelect_OnRotationChanged(RotatablePictureBoxEventArgs e)
		{
			switch (e.Rotation)
			{
				case -60: ShowRadio(); break;
				case 0: ShowSpotify(); break;
				case 60: ShowGps(); break;
			}
		}

		private void btnGpsVolume_OnRotationChanged(RotatablePictureBoxEventArgs e)
		{
			// The event time is stored even when the volume ends up unchanged.
			mouseEventTime = e.EventTime;
			// Calls SetRadioVolume only when the rotation maps to a volume different from the
			// saved one. The rotation is passed along with the new value.
			if (Settings.Volume != GetVolumeFromRotation(e.Rotation))
			{
				int volume = GetVolumeFromRotation(e.Rotation);
				SetRadioVolume(volume, true, e.Rotation);
			}
		}

		/// <summary>
		/// Runs on the worker thread and blocks on the async flight loop until it ends.
		/// </summary>
		private void GetFlightsBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Set before the loop starts. If fetchingFlights is cleared while the loop runs, the
			// finally block reports the work as cancelled.
			fetchingFlights = true;

			try
			{
				RunGetFlightsLoopAsync().GetAwaiter().GetResult();
			}
			catch (Exception)
			{
				// A failure in the loop is reported as cancellation rather than rethrown, so the
				// worker's completion sees Cancel set instead of an error.
				e.Cancel = true;
			}
			finally
			{
				// Runs after both normal completion and an exception. A flag already cleared
				// elsewhere turns a normal finish into a cancelled one.
				if (!fetchingFlights)
					e.Cancel = true;
			}

			// On every exit the flag is cleared and ActiveFlightsJson is reset to an empty JSON
			// array, so earlier flight data doesn't remain after the worker stops.
			fetchingFlights = false;
			ActiveFlightsJson = "[]";
		}
	}
}
