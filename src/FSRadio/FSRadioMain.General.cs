/*
 * Connects to the flight simulator through SimConnect and turns each aircraft data sample into
 * application state. SimConnect() rebuilds the connection and subscribes the handlers. The data
 * handler accepts only one define/request pair, passes the sample to ProcessFlightData, and then
 * stores the sample and its time in prevUpdate. Under a lock, ProcessFlightData decides whether a
 * flight is starting, ending or running. It mirrors radio, avionics and speed values into the UI,
 * posts track points and plays to RestController, and pushes weather to socket clients. Fields
 * such as IsConnected, IsRunning, BatteryMaster, Crashed, CrashHandled, GeoLocation and
 * weatherJson carry state from one sample to the next.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio {
	public partial class FSRadioMain  {

		/// <summary>
		/// Drops any existing connection before opening a new one, so calling it again works as a
		/// reconnect. Every exception is swallowed: if the constructor throws, for example when no
		/// simulator is reachable, IsConnected and the button updates further down are skipped.
		/// </summary>
		public void SimConnect() {
			try {
				// A closing form does not reconnect.
				if (IsClosing) {
					return;
				}
				if (MicrosoftSimConnect != null) {
					MicrosoftSimConnect.Dispose();
					MicrosoftSimConnect = null;
					// When a live connection is being replaced, the position, the player state and
					// the power buttons are reset as if the simulator had gone away.
					if (IsConnected) {
						IsConnected = false;
						GetLocalPosition(false, false);
						Shutdown(false);
						btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = Settings.Power;
						SetPower(Settings.Power, false, true);
					}

					// Applies the user's "stop when flight ends" settings to the flight that was
					// running on the old connection.
					if (IsRunning) {
						if (Settings.StopRadioWhenFlightEnds) {
							StopInternetPlayer();
						}
						if (Settings.StopSpotifyWhenFlightEnds) {
							PauseSpotify();
						}
						GetLocalPosition(false, false);
					}
				}
				// Passes the form's window handle and WM_USER_SIMCONNECT so that SimConnect
				// signals this window with that message id.
				MicrosoftSimConnect = new SimConnect("FSRadio", Handle, WM_USER_SIMCONNECT, null, 0);
				MicrosoftSimConnect.OnRecvOpen += MicrosoftSimConnect_OnRecvOpen;
				MicrosoftSimConnect.OnRecvQuit += MicrosoftSimConnect_OnRecvQuit;
				MicrosoftSimConnect.OnRecvEvent += MicrosoftSimConnect_OnRecvEvent;
				MicrosoftSimConnect.OnRecvSimobjectData += MicrosoftSimConnect_OnRecvSimobjectData;
				// BatteryMaster starts as true so that the first sample with a valid position
				// enters the branch in ProcessFlightData that sets it to false and re-evaluates
				// power. Crash flags are cleared for the new session.
				IsConnected = true;
				Crashed = false;
				CrashHandled = false;
				BatteryMaster = true;

				btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = Settings.Power;
				SetPower(Settings.Power, false, true);
				SendSocketData(EventType.ToggleBattery, BatteryMaster, true);
				SetFlightSimStatus();
				SendRadioStatus();
			} catch (Exception) {
				
			}
		}

		/// <summary>
		/// Rounds the heading to whole degrees, so 271.6 becomes 272, and sends HEADING_BUG_SET for
		/// the user aircraft at highest group priority. Nothing is sent without a connection, and
		/// send failures are ignored.
		/// </summary>
		public void SetAPHeading(double heading, PointLatLng position) {
			if (MicrosoftSimConnect != null) {
				try {
					MicrosoftSimConnect.TransmitClientEvent(Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,
						EVENT_ID.HEADING_BUG_SET, (uint)Math.Round(heading, 0),
						SIMCONNECT_GROUP_PRIORITY.HIGHEST, SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);
				} catch (Exception) {

				}
			}
		}

		private void MicrosoftSimConnect_OnRecvSimobjectData(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data) {
			try {
				// Only the sample registered as define 0, request 1 is handled; any other
				// SimObject data is ignored.
				if (data.dwDefineID == 0 && data.dwRequestID == 1) {
					FLIGHT_DATA flightData = (FLIGHT_DATA)data.dwData[0];
					ProcessFlightData(flightData);
					// prevUpdate is written after ProcessFlightData returns, so during processing
					// it still holds the previous sample's time. The speed check there depends on
					// that.
					prevUpdate = new SimConnectFlightData {
						Data = flightData,
						UpdateTime = DateTime.UtcNow
					};
					SetFlightSimStatus();
				}

			} catch (Exception) {
				// Any failure while reading or processing a sample closes the SimConnect
				// connection.
				CloseSimConnect();
			}


		}

		/// <summary>
		/// Holds the last weather JSON sent to socket clients. It is compared against new JSON to
		/// suppress identical sends, and it is reset to an empty Weather when the aircraft leaves
		/// the scenario.
		/// </summary>
		private string weatherJson { get; set; }

		private void ProcessFlightData(FLIGHT_DATA flightData) {

			// All processing of one sample runs while holding the lock on _flightData, so it
			// cannot interleave with other code locking the same object.
			lock (_flightData) {
				// Nautical miles between the stored GeoLocation and the new position, divided by
				// the seconds since the previous sample. For example, a jump of 0.5 NM in 0.25 s
				// gives 2, which is at or above the threshold of 1 used below. Before the first
				// sample the value is 0.
				var elapsed = prevUpdate == null ? 0 : Tools.DistanceBetween(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE,GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles) / (DateTime.UtcNow - prevUpdate.UpdateTime).TotalSeconds;
				AtcType = flightData.ATC_TYPE;
				AtcModel = flightData.ATC_MODEL;
				EngineType = (EngineType) (int) flightData.ENGINE_TYPE;
				// True when the simulator position differs from the stored GeoLocation. It decides
				// whether the running-flight block refreshes the location and station distances.
				var hasGeoLocation = GeoLocation.Latitude.Value != flightData.PLANE_LATITUDE || GeoLocation.Longitude.Value != flightData.PLANE_LONGITUDE;
				LatLong location = new LatLong(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE);
				// The flight state is cleared only when a flight was running, a crash was flagged,
				// or the position jumped fast enough. A single empty sample while idle leaves
				// things alone.
				if (location.IsEmpty()) {
					// aircraft is no longer in scenario, clear data
					// or if we restart flying

					if (IsRunning || Crashed || elapsed >= 1) {
						// Clients receive a serialized default Weather so their display blanks.
						// The temperature marker resets to the freezing point in its own scale, 0
						// °C or 32 °F.
						Flight = null;
						Weather emptyWeatherData = new Weather();
						weatherJson = JsonConvert.SerializeObject(emptyWeatherData);
						SendSocketData(EventType.Weather, weatherJson, false);
						windMarker.Heading = 0;
						windMarker.Velocity = 0;
						windMarker.Direction = 0;
						temperatureMarker.Temperature = temperatureMarker.TemperatureScale == TemperatureScale.Celcius ? 0 : 32;
						InvalidateMap();

					}
				}
				if (!location.IsEmpty()) {
					// The start-of-flight block runs on every sample until Flight is assigned.
					// When ConnectionId is 0, or the backend returns null, it repeats each time,
					// clearing aircraftRoute and resetting the crash flags again.
					if (!IsRunning || Flight == null) {
						// flight started, update current position
					
						GeoLocation.Latitude.Value = flightData.PLANE_LATITUDE;
						GeoLocation.Longitude.Value = flightData.PLANE_LONGITUDE;
						airplaneMarker.Position = new PointLatLng(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE);
						CrashHandled = false;
						Crashed = false;
						aircraftRoute.Points.Clear();
						// Power buttons are usable when the battery is on, a flight is running and
						// there is no crash, or whenever the app is not connected, which allows
						// standalone use.
						var enableButton = btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = (Convert.ToBoolean(flightData.BATTERY_MASTER) && IsRunning && !Crashed) || !IsConnected;
						// Draws the leg to the first waypoint only once, because flightPointAdded
						// is latched here. It requires a user-defined route with at least one
						// waypoint.
						if (!flightPointAdded && Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined) {
							flightPointAdded = true;
							// Gives the first waypoint marker a dark tooltip if it has no text or
							// no tooltip object.
							if (string.IsNullOrEmpty(waypointsOverlay.Markers[0].ToolTipText) || waypointsOverlay.Markers[0].ToolTip == null) {
								GMapToolTip tooltip = new GMapToolTip(waypointsOverlay.Markers[0]) {
									Fill = new SolidBrush(Color.FromArgb(255, 50, 50, 50)),
									Foreground = Brushes.White,
									Stroke = new Pen(new SolidBrush(Color.FromArgb(255, 50, 50, 50))),
									Offset = new Point(20, -20)
								};
								waypointsOverlay.Markers[0].ToolTip = tooltip;
							}
							double heading;
							// True bearing and distance in nautical miles from the aircraft to the
							// first waypoint marker. These feed the tooltip, and the ETA is
							// derived from the distance and the true airspeed.
							heading = Tools.DegreeBearing(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE, waypointsOverlay.Markers[0].Position.Lat, waypointsOverlay.Markers[0].Position.Lng);

							double distance;
							
							distance = Tools.DistanceBetween(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE, waypointsOverlay.Markers[0].Position.Lat, waypointsOverlay.Markers[0].Position.Lng, DistanceUnit.NauticalMiles);
							
							waypointsOverlay.Markers[0].ToolTipText =  string.Format("Heading {0:N0}°\nDistance: {1:N0} NM\nETA: {2}", Math.Round(heading, 0), distance, Tools.GetEta(distance, flightData.AIRSPEED_TRUE));
							// Builds a two-point leg from the aircraft to waypoint 0. Only that
							// waypoint is marked active, the existing routes are greyed, and the
							// leg is inserted first in magenta.
							var navigationLegRoute = new GMapRoute("IFR0");
							navigationLegRoute.Points.Add(new PointLatLng(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE));
							navigationLegRoute.Points.Add(new PointLatLng(Settings.GpsRoute.Waypoints[0].Latitude, Settings.GpsRoute.Waypoints[0].Longitude));
							var gpsRoute = Settings.GpsRoute;
							for (int i = 0; i < gpsRoute.Waypoints.Count; i++) {
								gpsRoute.Waypoints[i].Active = i == 0;

							}
							foreach (var route in waypointsOverlay.Routes) {
								route.Stroke = new Pen(Color.Gray, 2);
							}
							Settings.GpsRoute = gpsRoute;
							var r = new GMapRoute(navigationLegRoute.Points, "IFR0");
							r.Stroke = new Pen(Color.Magenta, 2);
							waypointsOverlay.Routes.Insert(0, r);
							RefreshMap();
						}
						
						// Flipping BatteryMaster to false and recomputing power lets the later
						// battery comparisons pick up the simulator's real switch state.
						if (BatteryMaster) {
							// if flight simulator was started after FSRadio
							BatteryMaster = false;
							SendSocketData(EventType.ToggleBattery, BatteryMaster, true);
							SetPower(Settings.Power && btnPowerSpotify.Enabled, true, true);
						}
						
						// A flight is registered with the backend only when a connection id
						// exists. A null result leaves Flight unset, so this block retries on the
						// next sample.
						if (ConnectionId != 0) {
							var flight = RestController.AddFlightWithAircraft(ConnectionId, AtcModel, AtcType);
							if (flight != null) {
								Flight = flight;
								FollowFlightType = AircraftType.Self;
								FollowFlightId = FlightId.ToString();
								// If the backend's aircraft record has no engine type, the type
								// read from the simulator fills it in.
								if (flight.Aircraft.EngineType == EngineType.Unknown && EngineType != EngineType.Unknown) {
									flight.Aircraft.EngineType = EngineType;
								}
								Flight.FlightData = new List<FlightData>();
								// The starting point is posted to the backend only when
								// AddFlightData returns true. The speed sent is ground speed while
								// on the ground and true airspeed in the air.
								if (AddFlightData(new FlightData {
									    AirspeedIndicated = flightData.AIRSPEED_INDICATED,
									    AirspeedTrue = flightData.AIRSPEED_TRUE,
									    Altitude = flightData.PLANE_ALTITUDE,
									    FlightId = FlightId,
									    Heading = flightData.PLANE_HEADING_DEGREES_TRUE,
									    Latitude = flightData.PLANE_LATITUDE,
									    Longitude = flightData.PLANE_LONGITUDE
								    }, true)) {
									RestController.AddFlightData(ConnectionId, FlightId, flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE, flightData.PLANE_ALTITUDE, flightData.ONGROUND != 0 ? flightData.GROUNDSPEED : flightData.AIRSPEED_TRUE, flightData.AIRSPEED_INDICATED, flightData.PLANE_HEADING_DEGREES_TRUE, AtcModel, AtcType);
								}
								Flight.PlayHistory = new List<Play>();
								// Music is started or logged only when the simulated battery is on
								// and the app's power setting is on.
								if (Convert.ToBoolean(flightData.BATTERY_MASTER) && Settings.Power) {
									playHistoryJson = string.Empty;
									// There are three cases. The first replays the last internet
									// station. The second starts Spotify. Otherwise, whatever is
									// already playing is recorded as a play of the new flight.
									if (Settings.StartLastStationWhenFlightStarts && !string.IsNullOrEmpty(Settings.LastStation) && Settings.LastPlayedStationType == StationType.Internet) {
										// The station is (re)started when nothing is loaded, a
										// different station is loaded, or the player is stopped or
										// paused. GeoLocation is set first so the call sees the
										// aircraft position. If the right station is already
										// playing, only a play record is added.
										if (RadioStatus.radio.station == null || !RadioStatus.radio.station.stationuuid.Equals(Settings.LastStation) || GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Stopped || GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Paused) {
											GeoLocation.Latitude.Value = flightData.PLANE_LATITUDE;
											GeoLocation.Longitude.Value = flightData.PLANE_LONGITUDE;
											PlayStationByStationId(Settings.LastStation, true, false, true);
										} else {
											if (AddPlay(new Play {
											    FlightId = FlightId,
											    Id = RadioStatus.radio.station.stationuuid,
											    Latitude = flightData.PLANE_LATITUDE,
											    Longitude = flightData.PLANE_LONGITUDE,
											    Name = RadioStatus.radio.station.name,
											    Station = RadioStatus.radio.station,
											    Type = RadioStatus.type
										    }, true, true)) {
												RestController.AddPlay(ConnectionId, FlightId, RadioStatus.radio.station.name, RadioStatus.radio.station.stationuuid, GetStationTypeFromString(RadioStatus.type), new LatLong(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE));
											}

										}

									} else if (Settings.StartSpotifyWhenFlightStarts && Settings.LastPlayedStationType == StationType.Spotify) {
										// Spotify is started only if it is not already playing.
										// Otherwise the current track, if any, is logged as
										// "artist - title".
										if (RadioStatus.spotify.playstate != SpotifyState.Playing) {
											GeoLocation.Latitude.Value = flightData.PLANE_LATITUDE;
											GeoLocation.Longitude.Value = flightData.PLANE_LONGITUDE;
											StartSpotify(true);
										} else {
											if (RadioStatus.spotify.track != null) {
												if (AddPlay(new Play {
												    FlightId = FlightId,
												    Id = RadioStatus.spotify.track.uri,
												    Latitude = flightData.PLANE_LATITUDE,
												    Longitude = flightData.PLANE_LONGITUDE,
												    Name = $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}",
												    Type = RadioStatus.type
											    }, true, true)) {
													RestController.AddPlay(ConnectionId, FlightId, $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", RadioStatus.spotify.track.uri, GetStationTypeFromString(RadioStatus.type), new LatLong(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE));
												}
											}
										}
									} else {
										if (RadioStatus.radio.station != null) {
											// RadioStatus.type holds the lower-case enum name, for
											// example "internet". A play is logged only with a
											// known connection and flight id.
											if (RadioStatus.type == StationType.Internet.ToString().ToLower() && ConnectionId != 0 && FlightId != 0) {
												if (GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Playing) {
													if (AddPlay(new Play {
													    FlightId = FlightId,
													    Id = RadioStatus.radio.station.stationuuid,
													    Latitude = flightData.PLANE_LATITUDE,
													    Longitude = flightData.PLANE_LONGITUDE,
													    Name = RadioStatus.radio.station.name,
													    Station = RadioStatus.radio.station,
													    Type = RadioStatus.type
												    }, true, true)) {
														RestController.AddPlay(ConnectionId, FlightId, RadioStatus.radio.station.name, RadioStatus.radio.station.stationuuid, GetStationTypeFromString(RadioStatus.type), new LatLong(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE));
													}
												}
											}
										}
										if (RadioStatus.spotify.track != null) {
											if (RadioStatus.type == StationType.Spotify.ToString().ToLower() && ConnectionId != 0 && FlightId != 0) {
												if (RadioStatus.spotify.playstate == SpotifyState.Playing) {
													if (AddPlay(new Play {
													    FlightId = FlightId,
													    Id = RadioStatus.spotify.track.uri,
													    Latitude = flightData.PLANE_LATITUDE,
													    Longitude = flightData.PLANE_LONGITUDE,
													    Name = $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}",
													    Type = RadioStatus.type
												    }, true, true)) {
														RestController.AddPlay(ConnectionId, FlightId, $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", RadioStatus.spotify.track.uri, GetStationTypeFromString(RadioStatus.type), new LatLong(flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE));
													}
												}
											}
										}
									}
								}
								// Once the flight exists, it is added to the flight list, the
								// history and flight plan go to socket clients, the flight is
								// selected, the map centres on it, and FlightLoaded is set.
								AddFlightItem(new ActiveFlight(flight));
								SendSocketData(EventType.FlightHistory, Flight, true);
								SendSocketData(EventType.SetFlightPlan, Settings.GpsRoute, true);
								SetSelectedFlight(Flight, false);
								SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
								SendRadioStatus();
								FlightLoaded = true;
							}
						}
					}
				}
				// && binds tighter than ||, so any one of three conditions ends the flight. The
				// first is the battery switching off during a running flight. The second is an
				// unhandled crash. The third is the app's power setting being off, which makes
				// this block run on every sample while power is off.
				if (BatteryMaster && !Convert.ToBoolean(flightData.BATTERY_MASTER) && IsRunning || (Crashed && !CrashHandled) || !Settings.Power) {
					// flight ended
					if (Settings.StopRadioWhenFlightEnds) {
						StopInternetPlayer();
					}

					if (Settings.StopSpotifyWhenFlightEnds) {
						PauseSpotify();
					}
					AvionicsMaster = false;
					// Latches CrashHandled so that a crash triggers this block only once.
					CrashHandled = Crashed || CrashHandled;
					// GeoLocation follows the aircraft only while running, but the marker is
					// always placed at GeoLocation.
					if (IsRunning) {
						GeoLocation.Latitude.Value = flightData.PLANE_LATITUDE;
						GeoLocation.Longitude.Value = flightData.PLANE_LONGITUDE;
					}
					airplaneMarker.Position = new PointLatLng(GeoLocation.Latitude.Value,GeoLocation.Longitude.Value);
					var enableButton = btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = (Convert.ToBoolean(flightData.BATTERY_MASTER) && IsRunning && !Crashed) || !IsConnected;
					// Syncs the stored battery state with the sample and notifies clients. Power
					// is recomputed here only when the app's power setting is off.
					if (BatteryMaster != Convert.ToBoolean(flightData.BATTERY_MASTER)) {
						BatteryMaster = Convert.ToBoolean(flightData.BATTERY_MASTER);
						SendSocketData(EventType.ToggleBattery, BatteryMaster, true);
						if (!Settings.Power) {
							SetPower(Settings.Power && btnPowerSpotify.Enabled, true, true);
						}
					}
				}
				// While a flight runs, each instrument value is pushed to its setter only when it
				// differs from the stored value.
				if (IsRunning) {
					if (hasGeoLocation) {
						GeoLocation.Latitude.Value = flightData.PLANE_LATITUDE;
						GeoLocation.Longitude.Value = flightData.PLANE_LONGITUDE;
						// Stations are re-filtered and OldGeoLocation reset only after moving at
						// least 5 NM. A 3 NM move just recalculates distances, while 5.2 NM
						// triggers FilterStations.
						if (Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, OldGeoLocation.Latitude.Value, OldGeoLocation.Longitude.Value, DistanceUnit.NauticalMiles) >= 5) {
							OldGeoLocation.Latitude.Value = GeoLocation.Latitude.Value;
							OldGeoLocation.Longitude.Value = GeoLocation.Longitude.Value;
							FilterStations(false);
						} else {
							UpdateDistances();
						}
						ShowLocation();

					}
					if (AvionicsMaster != Convert.ToBoolean(flightData.AVIONICS_MASTER)) {
						SetAvionicsMaster(Convert.ToBoolean(flightData.AVIONICS_MASTER));
					}

					// Handles the battery being switched during flight. The buttons, the clients,
					// the power and the radio status are all refreshed together.
					if (BatteryMaster != Convert.ToBoolean(flightData.BATTERY_MASTER)) {
						
						SetBatteryMaster(Convert.ToBoolean(flightData.BATTERY_MASTER));
						 var enableButton = btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = (Convert.ToBoolean(flightData.BATTERY_MASTER) && IsRunning && !Crashed)|| !IsConnected;
						SendSocketData(EventType.ToggleBattery, BatteryMaster, true);
						SetPower(Settings.Power && btnPowerSpotify.Enabled, true, true);
						SendRadioStatus();
					}

					if (XpdrCode != flightData.XPDR_CODE) {
						SetXpdr(flightData.XPDR_CODE);
					}

					// A change in transmit state also refreshes receive, status and frequency for
					// that radio, so the UI shows a consistent set.
					if (Com1Transmit != Convert.ToBoolean(flightData.COM1_TRANSMIT)) {
						SetCom1Transmit(Convert.ToBoolean(flightData.COM1_TRANSMIT));
						SetCom1Receive(Convert.ToBoolean(flightData.COM1_RECEIVE));
						SetCom1Status((ComStatus)flightData.COM1_STATUS);
						SetCom1(flightData.COM1_FREQUENCY);
					}

					if (Com2Transmit != Convert.ToBoolean(flightData.COM2_TRANSMIT)) {
						SetCom2Transmit(Convert.ToBoolean(flightData.COM2_TRANSMIT));
						SetCom2Receive(Convert.ToBoolean(flightData.COM2_RECEIVE));
						SetCom2Status((ComStatus)flightData.COM2_STATUS);
						SetCom2(flightData.COM2_FREQUENCY);
					}

					if (Com1Receive != Convert.ToBoolean(flightData.COM1_RECEIVE)) {
						SetCom1Receive(Convert.ToBoolean(flightData.COM1_RECEIVE));
						SetCom1Status((ComStatus)flightData.COM1_STATUS);
					}

					if (Com2Receive != Convert.ToBoolean(flightData.COM2_RECEIVE)) {
						SetCom2Receive(Convert.ToBoolean(flightData.COM2_RECEIVE));
						SetCom2Status((ComStatus)flightData.COM2_STATUS);
					}

					// A status change also re-applies the frequency.
					if (Com1Status != (ComStatus)flightData.COM1_STATUS) {
						SetCom1Status((ComStatus)flightData.COM1_STATUS);
						SetCom1(flightData.COM1_FREQUENCY);
					}

					if (Com2Status != (ComStatus)flightData.COM2_STATUS) {
						SetCom2Status((ComStatus)flightData.COM2_STATUS);
						SetCom2(flightData.COM2_FREQUENCY);
					}

					if (Com1 != flightData.COM1_FREQUENCY) {
						SetCom1(flightData.COM1_FREQUENCY);
					}

					if (Com2 != flightData.COM2_FREQUENCY) {
						SetCom2(flightData.COM2_FREQUENCY);
					}


					if (AirspeedIndicated != flightData.AIRSPEED_INDICATED) {
						SetAirspeedIndicated(flightData.AIRSPEED_INDICATED);
					}

					if (AirspeedTrue != flightData.AIRSPEED_TRUE) {
						SetAirspeedTrue(flightData.AIRSPEED_TRUE, flightData.GROUNDSPEED, Convert.ToBoolean(flightData.ONGROUND));
					}

					// Ground speed and on-ground are stored directly, without a setter.
					// SetAirspeedTrue receives both from the sample.
					if (GroundSpeed != flightData.GROUNDSPEED) {
						GroundSpeed = flightData.GROUNDSPEED;
					}

					if (OnGround != Convert.ToBoolean(flightData.ONGROUND)) {
						OnGround = Convert.ToBoolean(flightData.ONGROUND);
					}

					if (HeadingMagnetic != flightData.PLANE_HEADING_DEGREES_MAGNETIC) {
						SetHeadingMagnetic(flightData.PLANE_HEADING_DEGREES_MAGNETIC);
					}

					if (HeadingTrue != flightData.PLANE_HEADING_DEGREES_TRUE) {
						SetHeadingTrue(flightData.PLANE_HEADING_DEGREES_TRUE);
					}
					if (Altitude != flightData.PLANE_ALTITUDE) {
						SetAltitude(flightData.PLANE_ALTITUDE);
					}
				}
				// Track points are only recorded for a known flight with a non-empty location.
				if (FlightId > 0 && IsRunning && !GeoLocation.IsEmpty()) {
					if (ConnectionId != 0) {
						// Posts to the backend when AddFlightData accepts the point, or when at
						// least 5000 ms have passed since the last post. For example, after 4 s
						// with a rejected point nothing is sent, and at 5 s a post goes out anyway
						// and lastCheck restarts.
						if (AddFlightData(new FlightData {
							AirspeedIndicated = flightData.AIRSPEED_INDICATED,
							AirspeedTrue = flightData.AIRSPEED_TRUE,
							Altitude = flightData.PLANE_ALTITUDE,
							FlightId = FlightId,
							Heading = flightData.PLANE_HEADING_DEGREES_TRUE,
							Latitude = flightData.PLANE_LATITUDE,
							Longitude = flightData.PLANE_LONGITUDE
						}, true) || !lastCheck.HasValue || (DateTime.Now - lastCheck.Value).TotalMilliseconds >= 5000) {
							RestController.AddFlightData(ConnectionId, FlightId, flightData.PLANE_LATITUDE, flightData.PLANE_LONGITUDE, flightData.PLANE_ALTITUDE, flightData.ONGROUND != 0 ? flightData.GROUNDSPEED : flightData.AIRSPEED_TRUE, flightData.AIRSPEED_INDICATED, flightData.PLANE_HEADING_DEGREES_TRUE, AtcModel, AtcType);
							lastCheck = DateTime.Now;	
						}
					}
					
				}
				if (FlightId > 0) {
					var updated = false;
					Weather weatherData = new Weather();
					// Fahrenheit is Celsius × 1.8 + 32, so 20 °C becomes 68 °F. The scale comes
					// from a fresh Weather's TemperatureScale.
					weatherData.Temperature = weatherData.TemperatureScale == "C" ? flightData.AMBIENT_TEMPERATURE : (flightData.AMBIENT_TEMPERATURE * 1.8) +32;
					weatherData.WindDirection = flightData.AMBIENT_WIND_DIRECTION;
					weatherData.WindSpeed = flightData.AMBIENT_WIND_VELOCITY;
					string json = JsonConvert.SerializeObject(weatherData);
					// The markers are updated and the weather is resent only when the serialized
					// JSON differs from the last one sent, or when none has been sent yet.
					if (string.IsNullOrEmpty(weatherJson) || !json.Equals(weatherJson)) {
						windMarker.Velocity = (int)flightData.AMBIENT_WIND_VELOCITY;
						windMarker.Direction = flightData.AMBIENT_WIND_DIRECTION;
						temperatureMarker.Temperature = temperatureMarker.TemperatureScale == TemperatureScale.Celcius ? flightData.AMBIENT_TEMPERATURE : flightData.AMBIENT_TEMPERATURE * 1.8 + 32;
						weatherJson = json;
						SendSocketData(EventType.Weather, json, false);
						updated = true;
					}
					// The wind marker is drawn relative to the aircraft's true heading. The map is
					// redrawn only if the weather or the heading changed.
					if (windMarker.Heading != flightData.PLANE_HEADING_DEGREES_TRUE) {
						windMarker.Heading = flightData.PLANE_HEADING_DEGREES_TRUE;
						updated = true;
					}
					if (updated) {
						InvalidateMap();
					}
					
				}
				// Final button state uses the stored BatteryMaster rather than the sample. A
				// button shows power only when the power setting is on and the button is enabled.
				var enablePower = btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = (BatteryMaster && IsRunning && !Crashed) || !IsConnected;
				btnPowerSpotify.Power = Settings.Power && btnPowerSpotify.Enabled;
				btnPowerRadio.Power = Settings.Power && btnPowerRadio.Enabled;
				// GPS power is changed only while its button is enabled and out of step with the
				// setting, so disabling the button does not switch its power display off here.
				// SetGpsButtons receives the radio button's power.
				if (btnPowerGps.Power != Settings.Power && btnPowerGps.Enabled) {
					btnPowerGps.Power = Settings.Power && btnPowerGps.Enabled;
					SetGpsButtons(btnPowerRadio.Power);
				}
				// GPS select is also disabled while webView21 is visible. The volume button
				// follows the same power rule without that condition.
				btnGpsSelect.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && !webView21.Visible;
				btnGpsSelect.Power = Settings.Power && btnGpsSelect.Enabled;
				btnGpsVolume.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
				btnGpsVolume.Power = Settings.Power && btnGpsVolume.Enabled;
			}
		}
	}
}
