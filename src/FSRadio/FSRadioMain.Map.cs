/*
 * Handles the flight map: clicks on aircraft and waypoint markers, the aircraft list, the play
 * context menu, and how recorded plays and flight samples are drawn on their overlays. Clicking a
 * flight marker or choosing a list entry sets FollowFlightType and FollowFlightId, centres the map
 * on that aircraft and sends a FollowFlight message tagged with its source. AddPlay and
 * AddFlightData drop a sample whose JSON matches the last accepted one, store new samples on
 * Flight, send them over the socket once FlightLoaded is set, and then update the markers, route
 * legs and tooltips. AddFlightData also keeps the first route leg pinned to the aircraft and
 * passes the bearing to the active waypoint to SetAPHeading.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static FSRadio.ExtensionMethods;
using Newtonsoft.Json;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        #region Map Events
        /// <summary>
        /// Dispatches on the exact runtime type of the marker's Tag, so a subclass of these types
        /// matches no branch. Only left clicks follow an aircraft; only ActiveFlight markers react
        /// to a right click; waypoint markers are deleted only while the eraser tool is checked and
        /// enabled.
        /// </summary>
        private void gMapControl1_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            // The isDragging check stops the mouse-up at the end of a map drag from counting as a
            // click on a flight marker.
            if (item.Tag != null && item.Tag.GetType() == typeof(ActiveFlight) && !isDragging)
            {
                var activeFlight = item.Tag as ActiveFlight;
                if (e.Button == MouseButtons.Left)
                {
                    // Your own flight is followed as Self with a null id, and any other flight as
                    // FSRadioAircraft with its numeric id as a string.
                    FollowFlightType = activeFlight.FlightId == FlightId ? AircraftType.Self : AircraftType.FSRadioAircraft;
                    FollowFlightId = activeFlight.FlightId == FlightId ? null : activeFlight.FlightId.ToString();
                    SetSelectedFlight(activeFlight, true);
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = activeFlight.FlightData.Latitude,
                        Lng = activeFlight.FlightData.Longitude,
                    }, true);
                    // The message is "self_" or "activeflight_" followed by the flight id, e.g.
                    // "activeflight_42", matching the prefixes sent from the aircraft list.
                    SendSocketData(EventType.FollowFlight, $"{(activeFlight.FlightId == FlightId ? "self" : "activeflight")}_{activeFlight.FlightId}", true);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The menu handlers below read the clicked ActiveFlight back from
                    // contextMenuStripMap.Tag, so the Tag must be set before the menu is shown.
                    contextMenuStripMap.Tag = item.Tag;
                    contextMenuStripMap.Show(Cursor.Position);
                }
            }
            else if (item.Tag != null && item.Tag.GetType() == typeof(AiAircraft))
            {
                if (e.Button == MouseButtons.Left)
                {
                    var aircraft = item.Tag as AiAircraft;
                    FollowFlightType = AircraftType.AiAircraft;
                    FollowFlightId = aircraft.Id;
                    SetSelectedAircraft(aircraft, true);
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = aircraft.Latitude,
                        Lng = aircraft.Longitude,
                    }, true);
                    SendSocketData(EventType.FollowFlight, $"aitraffic_{aircraft.Id}", true);
                }
            }
            else if (item.Tag != null && item.Tag.GetType() == typeof(FlightShareAircraft))
            {
                if (e.Button == MouseButtons.Left)
                {
                    var aircraft = item.Tag as FlightShareAircraft;
                    FollowFlightType = AircraftType.FlightShareAircraft;
                    FollowFlightId = aircraft.Id;
                    SetSelectedAircraft(aircraft, true);
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = aircraft.Latitude,
                        Lng = aircraft.Longitude,
                    }, true);
                    SendSocketData(EventType.FollowFlight, $"flightshare_{aircraft.Id}", true);
                }
            }
            else if (item.Tag != null && item.Tag.GetType() == typeof(VatSimAircraft))
            {
                if (e.Button == MouseButtons.Left)
                {
                    var aircraft = item.Tag as VatSimAircraft;
                    FollowFlightType = AircraftType.VatSimAircraft;
                    FollowFlightId = aircraft.Id;
                    SetSelectedAircraft(aircraft, true);
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = aircraft.Latitude,
                        Lng = aircraft.Longitude,
                    }, true);
                    SendSocketData(EventType.FollowFlight, $"vatsim_{aircraft.Id}", true);
                }
            }
            else if (item.Tag != null && item.Tag.GetType() == typeof(Waypoint) && e.Button == MouseButtons.Left && !isDragging && btnEraserTool.Checked && btnEraserTool.Enabled)
            {
                // Deleting a waypoint has to keep the drawn legs joined, the marker tooltips and
                // the stored route in step; afterwards the route is saved, sent and redrawn.
                var gpsRoute = Settings.GpsRoute;
                var waypoint = item.Tag as Waypoint;
                // The stored waypoint is matched by exact latitude and longitude equality with the
                // marker's waypoint, so any rounding difference leaves currentWaypoint null and
                // the stored list unchanged.
                var currentWaypoint = gpsRoute.Waypoints.Find(p => p.Latitude == waypoint.Latitude && p.Longitude == waypoint.Longitude);
                // Finds the leg that starts at the clicked waypoint, i.e. the leg leaving it.
                GMapRoute match = waypointsOverlay.Routes.FirstOrDefault(r => r.Points[0].Lat == item.Position.Lat && r.Points[0].Lng == item.Position.Lng);
                int index = 0;
                if (match != null)
                {
                    index = waypointsOverlay.Routes.IndexOf(match);
                    // For legs A→B and B→C, deleting B finds B→C at index 1, removes A→B and moves
                    // the start of B→C to A, leaving a single A→C leg.
                    if (index > 0)
                    {
                        var nextMatch = waypointsOverlay.Routes[index - 1];
                        waypointsOverlay.Routes.Remove(nextMatch);
                        match.Points[0] = nextMatch.Points[0];
                    }
                    else
                    {
                        // At index 0 nothing comes before the leg, so the leg leaving the waypoint
                        // is simply removed.
                        waypointsOverlay.Routes.Remove(match);
                    }

                    // When the deleted waypoint was active, the new first leg takes its colour from
                    // its Active flag, and the waypoint after the deleted one becomes active.
                    if (waypointsOverlay.Routes.Count > 0 && waypoint.Active)
                    {
                        waypointsOverlay.Routes[0].Stroke = new Pen(waypoint.Active ? Color.Magenta : Color.Gray, 2);

                        // Marks the waypoint after the deleted one in the stored list as active;
                        // when the deleted waypoint was the last one, no waypoint is marked.
                        if (currentWaypoint != null)
                        {
                            index = gpsRoute.Waypoints.IndexOf(currentWaypoint);
                            if (index < gpsRoute.Waypoints.Count - 1)
                            {
                                gpsRoute.Waypoints[index + 1].Active = true;
                            }
                        }
                    }
                }
                else
                {
                    // No leg starts at this waypoint, so it is the end of the route: for legs A→B
                    // and B→C, deleting C removes B→C.
                    match = waypointsOverlay.Routes.FirstOrDefault(r => r.Points[1].Lat == item.Position.Lat && r.Points[1].Lng == item.Position.Lng);
                    if (match != null)
                    {
                        waypointsOverlay.Routes.Remove(match);
                    }
                }
                // The index is read before removal, so after Remove it points at the marker that
                // followed the deleted one.
                index = waypointsOverlay.Markers.IndexOf(item);
                waypointsOverlay.Markers.Remove(item);
                if (index < waypointsOverlay.Markers.Count && waypointsOverlay.Markers[index].ToolTip != null)
                {
                    // When that marker becomes the first one, its tooltip is cleared;
                    // AddFlightData later creates a new tooltip for the first marker showing
                    // bearing and distance from the aircraft.
                    if (index == 0)
                    {
                        waypointsOverlay.Markers[index].ToolTip = null;
                    }
                    else
                    {
                        // Otherwise the following marker's heading and distance are recomputed
                        // from the marker now in front of it, rounded to whole degrees and
                        // nautical miles.
                        var lastPosition = waypointsOverlay.Markers[index - 1].Position;
                        var heading = Tools.DegreeBearing(lastPosition.Lat, lastPosition.Lng,
                            waypointsOverlay.Markers[index].Position.Lat, waypointsOverlay.Markers[index].Position.Lng);
                        var distance = Tools.DistanceBetween(lastPosition.Lat, lastPosition.Lng,
                            waypointsOverlay.Markers[index].Position.Lat, waypointsOverlay.Markers[index].Position.Lng, DistanceUnit.NauticalMiles);
                        waypointsOverlay.Markers[index].ToolTipText = $"Heading {Math.Round(heading):N0}°\nDistance: {distance:N0} NM";
                    }
                }
                if (currentWaypoint != null)
                {
                    gpsRoute.Waypoints.Remove(currentWaypoint);
                }
                // The route is written back to Settings before being sent and redrawn.
                Settings.GpsRoute = gpsRoute;
                SendSocketData(EventType.SetFlightPlan, gpsRoute, true);
                RefreshMap();
            }
        }

        /// <summary>
        /// Returns the projection's ground resolution at the given zoom, taken at the latitude of
        /// the current map centre, so the result changes as the map moves north or south.
        /// </summary>
        public double GetMapResolution(int zoom)
        {
            var mapResoluton = gMapControl1.MapProvider.Projection;
            return mapResoluton.GetGroundResolution(zoom, gMapControl1.Position.Lat);
        }

        private void gMapControl1_OnMapZoomChanged()
        {
            // Map zoom and pan events are forwarded to SetZoom and SetMapPosition with the same
            // true flag that the click handlers pass.
            SetZoom(gMapControl1.Zoom, true);
        }

        private void gMapControl1_OnPositionChanged(PointLatLng point)
        {
            SetMapPosition(point, true);
        }

        private void playToolStripMenuItem4_Click(object sender, EventArgs e)
        {
            // Relies on contextMenuStripMap.Tag holding the ActiveFlight stored on the right click
            // that opened the menu.
            var activeFlight = contextMenuStripMap.Tag as ActiveFlight;
            if (activeFlight.PlayHistory != null)
            {
                if (!string.IsNullOrEmpty(activeFlight.PlayHistory.Name) && !string.IsNullOrEmpty(activeFlight.PlayHistory.Id))
                {
                    // Spotify plays are replayed as a track by id; any other type is treated as a
                    // station id.
                    if (activeFlight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                    {
                        PlayTrack(activeFlight.PlayHistory.Id);
                    }
                    else
                    {
                        PlayStationByStationId(activeFlight.PlayHistory.Id);
                    }
                }
            }
        }

        private void viewToolStripMenuItem4_Click(object sender, EventArgs e)
        {
            var activeFlight = contextMenuStripMap.Tag as ActiveFlight;
            if (activeFlight.PlayHistory != null)
            {
                if (!string.IsNullOrEmpty(activeFlight.PlayHistory.Name))
                {
                    // A Spotify play opens the track page built from its id; for other types the
                    // station homepage is opened only when a station with a non-empty homepage is
                    // attached.
                    if (activeFlight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                    {
                        global::SpotifyAPI.Web.Auth.AuthUtil.OpenBrowser($"https://open.spotify.com/track/{activeFlight.PlayHistory.Id}");
                    }
                    else
                    {
                        if (activeFlight.PlayHistory.Station != null && !string.IsNullOrEmpty(activeFlight.PlayHistory.Station.homepage))
                        {
                            global::SpotifyAPI.Web.Auth.AuthUtil.OpenBrowser(activeFlight.PlayHistory.Station.homepage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides which menu entries are usable for the right-clicked flight's last play; both are
        /// disabled when there is no play or its name or id is empty.
        /// </summary>
        private void contextMenuStrip3_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var activeFlight = contextMenuStripMap.Tag as ActiveFlight;
            if (activeFlight.PlayHistory != null
                && !string.IsNullOrEmpty(activeFlight.PlayHistory.Name) && !string.IsNullOrEmpty(activeFlight.PlayHistory.Id))
            {
                // View is enabled for Spotify, or for "Internet" plays that have a station
                // homepage to open.
                viewToolStripMenuItem4.Enabled = (activeFlight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase) ||
                    (activeFlight.PlayHistory.Type.Equals("Internet", StringComparison.OrdinalIgnoreCase) && activeFlight.PlayHistory.Station != null && !string.IsNullOrEmpty(activeFlight.PlayHistory.Station.homepage)));

                // Play needs no homepage, so it is enabled for any Spotify or "Internet" play;
                // other types leave both entries disabled.
                playToolStripMenuItem4.Enabled = (activeFlight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase) ||
                    (activeFlight.PlayHistory.Type.Equals("Internet", StringComparison.OrdinalIgnoreCase)));
            }
            else
            {
                viewToolStripMenuItem4.Enabled = playToolStripMenuItem4.Enabled = false;
            }
        }

        /// <summary>
        /// Follows the aircraft picked in the list the same way a marker click does, using the
        /// item's AircraftType to choose which collection its Id is looked up in.
        /// </summary>
        private void lstActiveFlights_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = lstActiveFlights.SelectedItem;
            if (selectedItem != null)
            {
                if (selectedItem.AircraftType == AircraftType.FSRadioAircraft)
                {
                    // FSRadio list entries carry a numeric id; when it equals FlightId the entry
                    // is your own flight and is followed as Self.
                    if (Convert.ToInt32(selectedItem.Id) != FlightId)
                    {
                        var activeFlight = ActiveFlights[Convert.ToInt32(selectedItem.Id)];
                        FollowFlightId = activeFlight.FlightId.ToString();
                        FollowFlightType = AircraftType.FSRadioAircraft;
                        SendSocketData(EventType.FollowFlight, "activeflight_" + activeFlight.FlightId.ToString(), true);
                        // Another flight is centred on only once it has flight data, but it is
                        // followed either way.
                        if (activeFlight.FlightData != null)
                        {
                            SetMapPosition(new PointLatLng()
                            {
                                Lat = activeFlight.FlightData.Latitude,
                                Lng = activeFlight.FlightData.Longitude
                            }, true);
                        }
                    }
                    else
                    {
                        FollowFlightId = FlightId.ToString();
                        FollowFlightType = AircraftType.Self;
                        SendSocketData(EventType.FollowFlight, "self_" + FlightId.ToString(), true);
                        // The own-flight branch reads GeoLocation.Latitude.Value and
                        // Longitude.Value, so both must be set before your own entry is selected.
                        SetMapPosition(new PointLatLng()
                        {
                            Lat = GeoLocation.Latitude.Value,
                            Lng = GeoLocation.Longitude.Value
                        }, true);
                    }
                }
                else if (selectedItem.AircraftType == AircraftType.FlightShareAircraft)
                {
                    var flightShareAircraft = FlightShareAircraft[selectedItem.Id];
                    FollowFlightId = flightShareAircraft.Id;
                    FollowFlightType = AircraftType.FlightShareAircraft;
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = flightShareAircraft.Latitude,
                        Lng = flightShareAircraft.Longitude
                    }, true);
                    SendSocketData(EventType.FollowFlight, "flightshare_" + flightShareAircraft.Id, true);
                }
                else if (selectedItem.AircraftType == AircraftType.VatSimAircraft)
                {
                    var vatSimAircraft = VatSimAircraft[selectedItem.Id];
                    FollowFlightId = vatSimAircraft.Id;
                    FollowFlightType = AircraftType.VatSimAircraft;
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = vatSimAircraft.Latitude,
                        Lng = vatSimAircraft.Longitude
                    }, true);
                    SendSocketData(EventType.FollowFlight, "vatsim_" + vatSimAircraft.Id, true);
                }
                else if (selectedItem.AircraftType == AircraftType.AiAircraft)
                {
                    var aiflight = AiTraffic[selectedItem.Id];
                    FollowFlightId = aiflight.Id;
                    FollowFlightType = AircraftType.AiAircraft;
                    SetMapPosition(new PointLatLng()
                    {
                        Lat = aiflight.Latitude,
                        Lng = aiflight.Longitude
                    }, true);
                    SendSocketData(EventType.FollowFlight, "aitraffic_" + aiflight.Id, true);
                }
            }
        }
        #endregion

        #region ExtenalFunctionality
        /// <summary>
        /// Loads a flight on a background worker thread; fetchingFlight is true for the duration
        /// and FlightLoaded is cleared before loading starts.
        /// </summary>
        private void GetFlightBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            fetchingFlight = true;
            FlightLoaded = false;
            try
            {
                var settings = (Flight)e.Argument;
                LoadFlight2(settings);
                // If fetchingFlight is false once LoadFlight2 returns, the worker's result is
                // marked cancelled.
                if (!fetchingFlight) { e.Cancel = true; }
            }
            catch (Exception) { }
            // Any exception from the load is swallowed, and fetchingFlight is reset whether or not
            // the load succeeded.
            fetchingFlight = false;
        }
        #endregion
        #region Air
        /// <summary>
        /// Returns true only when add is true and the play is accepted as new. With add false, a
        /// stored play is drawn without being recorded or sent; force records a play even when it
        /// matches the last one.
        /// </summary>
        public bool AddPlay(Play play, bool add = true, bool force = false)
        {
            bool valid = false;
            // Images are created before the Flight check, so they are built even when no flight is
            // loaded.
            play.CreateImages(AppSettings.ButtonColor);
            if (Flight != null)
            {
                if (add)
                {
                    var json = JsonConvert.SerializeObject(play);
                    // The comparison uses the JSON of the last accepted play; Time is set after
                    // serialising, so this call's timestamp is not part of the comparison.
                    if (!json.Equals(playHistoryJson) | force)
                    {
                        playHistoryJson = json;
                        play.Time = DateTime.UtcNow;
                        Flight.PlayHistory.Add(play);
                        // New plays are always stored in PlayHistory, but are sent over the socket
                        // only after the flight has finished loading.
                        if (FlightLoaded)
                        {
                            SendSocketData(EventType.PlayData, play, true);
                        }
                        valid = true;
                    }
                }

                // Markers are drawn for accepted new plays and for every replayed play.
                if (!add || (add & valid))
                {
                    // Remove duplicates
                    if (playsOverlay.Markers.Count > 0)
                    {
                        // The last marker may hold something other than a Play, so a failed cast
                        // leaves the marker in place; a play within 10 feet of the previous one
                        // replaces its marker instead of stacking on it.
                        var lastPlay = playsOverlay.Markers[playsOverlay.Markers.Count - 1].Tag as Play;
                        if (lastPlay != null && Tools.DistanceBetween(lastPlay.Latitude, lastPlay.Longitude, play.Latitude, play.Longitude, DistanceUnit.Feet) < 10)
                        {
                            playsOverlay.Markers.RemoveAt(playsOverlay.Markers.Count - 1);
                        }
                    }

                    // Plays without both a name and an id are recorded but get no marker.
                    if (!string.IsNullOrEmpty(play.Name) && !string.IsNullOrEmpty(play.Id))
                    {
                        var marker = new GImageMarker(
                            new PointLatLng(play.Latitude, play.Longitude),
                            ImageHelper.SvgToPng(play.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase) ? SPOTIFY : RADIO,
                                AppSettings.ButtonColor, Color.Transparent, 16)
                            );

                        if (play.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                        {
                            // A Spotify name is split at the first " - ": "A - B - C" gives artist
                            // "A" and title "B - C"; the +3 skips the separator.
                            if (play.Name.IndexOf(" - ") != -1)
                            {
                                var artist = play.Name.Substring(0, play.Name.IndexOf(" - "));
                                var title = play.Name.Substring(play.Name.IndexOf(" - ") + 3);
                                marker.ToolTipText = "Listening To Spotify\nTitle: " + title + "\nArtist: " + artist;
                            }
                            else
                            {
                                marker.ToolTipText = "Listening To Spotify\n" + play.Name;
                            }
                        }
                        else
                        {
                            marker.ToolTipText = "Listening To Radio\n" + play.Name;

                            if (play.Station != null)
                            {
                                // Builds country, then " - city" and ", statecode" when a city is
                                // set, then ", state" when the state differs from the country and
                                // city or statecode is missing: "US", "Austin", "TX" gives "US -
                                // Austin, TX"; "US" with state "Texas" and no city gives "US,
                                // Texas".
                                var info = $"{play.Station.country}{(!string.IsNullOrEmpty(play.Station.city) ? " - " + play.Station.city + (!string.IsNullOrEmpty(play.Station.statecode) ? ", " + play.Station.statecode : string.Empty) : string.Empty)}{(!string.IsNullOrEmpty(play.Station.state) && !play.Station.state.Equals(play.Station.country) && (string.IsNullOrEmpty(play.Station.city) || string.IsNullOrEmpty(play.Station.statecode)) ? ", " + play.Station.state : string.Empty)}";
                                marker.ToolTipText += "\n" + info + "\n" + play.Station.language.ToCamelCase();
                            }
                        }

                        var toolTip = new GMapToolTip(marker)
                        {
                            Fill = new SolidBrush(AppSettings.ButtonColor),
                            Foreground = new SolidBrush(Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff)),
                            Stroke = new Pen(new SolidBrush(AppSettings.ButtonColor)),
                            Offset = new Point(20, -20)
                        };
                        marker.ToolTip = toolTip;
                        marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                        marker.Tag = play;
                        playsOverlay.Markers.Add(marker);
                        // While a flight is still loading, the aircraft tooltip is not rebuilt for
                        // each replayed play.
                        if (FlightLoaded)
                        {
                            UpdateAircraftToolTip();
                        }
                    }
                }

                if (add & valid)
                {
                    // Any exception thrown by UpdateFIP is caught and ignored, so it cannot stop
                    // the play from being recorded.
                    try { UpdateFIP(play); } catch (Exception) { }
                }
            }

            return valid;
        }

        /// <summary>
        /// Rebuilds the own-aircraft tooltip from scratch each call: identity and start time, then
        /// the latest flight sample, then the latest play.
        /// </summary>
        private void UpdateAircraftToolTip()
        {
            if (Flight != null)
            {
                airplaneMarker.ToolTipText = airplaneMarker.Aircraft.Callsign + "\n" +
                                    airplaneMarker.Aircraft.FriendlyName + "\n" +
                                    "Start: " + Flight.StartTime.ToZulu();
                if (Flight.FlightData != null && Flight.FlightData.Count > 0)
                {
                    var flightData = Flight.FlightData[Flight.FlightData.Count - 1];
                    airplaneMarker.ToolTipText += "\n" + "Altitude: ";
                    // When AltitudeScale is not "Feet", the altitude is divided by 3.28084 to give
                    // metres: 10,000 ft shows as 3,048 M.
                    airplaneMarker.ToolTipText += $"{Math.Round(AppSettings.AltitudeScale.Equals("Feet") ? flightData.Altitude : flightData.Altitude / 3.28084, 0):N0} {(AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M")}";
                    airplaneMarker.ToolTipText += "\n" + "Speed: ";
                    // Speed shows true airspeed rounded to whole knots.
                    airplaneMarker.ToolTipText += $"{Math.Round(flightData.AirspeedTrue, 0):N0} KTS";
                    airplaneMarker.ToolTipText += "\n" + "Heading: ";
                    airplaneMarker.ToolTipText += $"{Math.Round(flightData.Heading):N0}°";
                }

                if (Flight.PlayHistory.Count > 0)
                {
                    var play = Flight.PlayHistory[Flight.PlayHistory.Count - 1];
                    if (!string.IsNullOrEmpty(play.Name) && !string.IsNullOrEmpty(play.Id))
                    {
                        if (play.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                        {
                            if (play.Name.IndexOf(" - ") != -1)
                            {
                                var artist = play.Name.Substring(0, play.Name.IndexOf(" - "));
                                var title = play.Name.Substring(play.Name.IndexOf(" - ") + 3);
                                airplaneMarker.ToolTipText += "\n" + "Listening To Spotify\nTitle: " + title + "\nArtist: " + artist;
                            }
                            else
                            {
                                airplaneMarker.ToolTipText += "\n" + "Listening To Spotify\n" + play.Name;
                            }
                        }
                        else
                        {
                            airplaneMarker.ToolTipText += "\n" + "Listenting To Radio\n" + play.Name;
                            if (play.Station != null)
                            {
                                var info = $"{play.Station.country}{(!string.IsNullOrEmpty(play.Station.city) ? " - " + play.Station.city + (!string.IsNullOrEmpty(play.Station.statecode) ? ", " + play.Station.statecode : string.Empty) : string.Empty)}{(!string.IsNullOrEmpty(play.Station.state) && !play.Station.state.Equals(play.Station.country) && (string.IsNullOrEmpty(play.Station.city) || string.IsNullOrEmpty(play.Station.statecode)) ? ", " + play.Station.state : string.Empty)}";
                                airplaneMarker.ToolTipText += "\n" + info + "\n" + play.Station.language.ToCamelCase();
                            }
                        }
                        // The marker's Tag follows the latest play; it is cleared when that play
                        // lacks a name or id, and left as it was when there are no plays.
                        airplaneMarker.Tag = play;
                    }
                    else
                    {
                        airplaneMarker.Tag = null;
                    }
                }

                var toolTip = new GMapToolTip(airplaneMarker)
                {
                    Fill = new SolidBrush(AppSettings.ButtonColor),
                    Foreground = new SolidBrush(Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff)),
                    Stroke = new Pen(new SolidBrush(AppSettings.ButtonColor)),
                    Offset = new Point(20, -20)
                };
                airplaneMarker.ToolTip = toolTip;
                airplaneMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
            }
        }

        /// <summary>
        /// Returns true only when add is true and the sample is accepted as new. With add false, a
        /// stored sample moves the marker and map without being recorded or sent.
        /// </summary>
        public bool AddFlightData(FlightData data, bool add = true)
        {
            bool valid = false;
            if (Flight != null)
            {
                if (add)
                {
                    // Indicated airspeed is replaced by true airspeed just for serialising, so a
                    // sample that differs from the last one only in indicated airspeed counts as
                    // unchanged.
                    var currentAIS = data.AirspeedIndicated;
                    data.AirspeedIndicated = data.AirspeedTrue;
                    var json = JsonConvert.SerializeObject(data);
                    if (!json.Equals(flightDataJson))
                    {
                        flightDataJson = json;
                        data.Time = DateTime.UtcNow;
                        // The real indicated airspeed is put back before the sample is stored;
                        // Time is set after serialising, so it takes no part in the comparison.
                        data.AirspeedIndicated = currentAIS;
                        Flight.FlightData.Add(data);
                        // Each accepted sample also extends the drawn track of your own aircraft.
                        aircraftRoute.Points.Add(new PointLatLng(data.Latitude, data.Longitude));
                        if (FlightLoaded)
                        {
                            SendSocketData(EventType.FlightData, data, true);
                        }
                        valid = true;
                    }
                }

                // Same as the play logic: marker updates run for accepted new samples and for
                // every replayed sample.
                if ((add & valid) || (!add))
                {
                    airplaneMarker.IsRunning = IsRunning;
                    airplaneMarker.Aircraft.Latitude = data.Latitude;
                    airplaneMarker.Aircraft.Longitude = data.Longitude;
                    airplaneMarker.Aircraft.Heading = (int)data.Heading;
                    airplaneMarker.CurrentAltitude = airplaneMarker.Aircraft.Altitude = (int)data.Altitude;
                    airplaneMarker.Aircraft.AirspeedIndicated = (int)data.AirspeedIndicated;
                    airplaneMarker.Aircraft.AirspeedTrue = (int)data.AirspeedTrue;
                    airplaneMarker.Position = new PointLatLng(data.Latitude, data.Longitude);

                    // With a user-defined route, the first waypoint marker shows bearing, distance
                    // and ETA from the aircraft; this assumes the overlay holds a marker for each
                    // stored waypoint, so Markers[0] exists whenever the route has waypoints.
                    if (Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined)
                    {
                        if (string.IsNullOrEmpty(waypointsOverlay.Markers[0].ToolTipText) || waypointsOverlay.Markers[0].ToolTip == null)
                        {
                            var firstMarkerToolTip = new GMapToolTip(waypointsOverlay.Markers[0])
                            {
                                Fill = new SolidBrush(Color.FromArgb(255, 50, 50, 50)),
                                Foreground = Brushes.White,
                                Stroke = new Pen(new SolidBrush(Color.FromArgb(255, 50, 50, 50))),
                                Offset = new Point(20, -20)
                            };
                            waypointsOverlay.Markers[0].ToolTip = firstMarkerToolTip;
                        }
                        var heading = Tools.DegreeBearing(airplaneMarker.Position.Lat, airplaneMarker.Position.Lng,
                            waypointsOverlay.Markers[0].Position.Lat, waypointsOverlay.Markers[0].Position.Lng);
                        var distance = Tools.DistanceBetween(airplaneMarker.Position.Lat, airplaneMarker.Position.Lng,
                            waypointsOverlay.Markers[0].Position.Lat, waypointsOverlay.Markers[0].Position.Lng, DistanceUnit.NauticalMiles);
                        waypointsOverlay.Markers[0].ToolTipText = $"Heading {Math.Round(heading, 0):N0}°\nDistance: {distance:N0} NM\nETA: {Tools.GetEta(distance, airplaneMarker.Aircraft.AirspeedTrue)}";
                    }

                    // On the first update with a user-defined route, a leg "IFR0" from the
                    // aircraft to the first waypoint is inserted at index 0 and only the first
                    // waypoint is marked active; later updates only move that leg's start to the
                    // aircraft.
                    if (!flightPointAdded)
                    {
                        if (Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined)
                        {
                            flightPointAdded = true;
                            var firstRoute = new GMapRoute("IFR0");
                            firstRoute.Points.Add(airplaneMarker.Position);
                            firstRoute.Points.Add(new PointLatLng(Settings.GpsRoute.Waypoints[0].Latitude, Settings.GpsRoute.Waypoints[0].Longitude));
                            var waypoints = Settings.GpsRoute;
                            for (var i = 0; i < waypoints.Waypoints.Count; i++)
                            {
                                waypoints.Waypoints[i].Active = i == 0;
                            }
                            // The drawn leg is built from the points of the temporary route, drawn
                            // magenta as the active leg.
                            var calculatedFirstRoute = new GMapRoute(firstRoute.Points, "IFR0");
                            calculatedFirstRoute.Stroke = new Pen(Color.Magenta, 2);
                            waypointsOverlay.Routes.Insert(0, calculatedFirstRoute);
                        }
                    }
                    else
                    {
                        if (Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined)
                        {
                            if (waypointsOverlay.Routes.Count > 0)
                            {
                                waypointsOverlay.Routes[0].Points[0] = airplaneMarker.Position;
                            }
                        }
                    }

                    UpdateAircraftToolTip();
                    // The map follows your own aircraft only when no other flight is being
                    // followed and the follow type is Self.
                    if (string.IsNullOrEmpty(FollowFlightId) || (FollowFlightId == FlightId.ToString()))
                    {
                        if (FollowFlightType == AircraftType.Self)
                        {
                            SetMapPosition(airplaneMarker.Position, true);
                        }
                    }

                    // Passed waypoints are removed before picking the target, so the active
                    // waypoint is looked up in the route as it stands after removal.
                    RemovePassedWaypoints();
                    var gpsWaypoint = Settings.GpsRoute.Waypoints.Find(w => w.Active);
                    // When no waypoint is marked active, a user-defined route falls back to its
                    // first waypoint.
                    if (gpsWaypoint == null && Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined)
                    {
                        gpsWaypoint = Settings.GpsRoute.Waypoints[0];
                    }

                    if (gpsWaypoint != null)
                    {
                        // lastAPSet is stamped each time a heading is sent, and the bearing from
                        // the aircraft to the target waypoint is passed to SetAPHeading.
                        if (!lastAPSet.HasValue || (DateTime.Now - lastAPSet.Value).TotalMilliseconds >= 0D)
                        {
                            SetAPHeading(Tools.DegreeBearing(airplaneMarker.Position.Lat, airplaneMarker.Position.Lng, gpsWaypoint.Latitude, gpsWaypoint.Longitude), airplaneMarker.Position);
                            lastAPSet = DateTime.Now;
                        }
                    }

                    // The map is redrawn only when the aircraft lies inside the visible area.
                    if (gMapControl1.ViewArea.Contains(airplaneMarker.Position))
                    {
                        InvalidateMap();
                    }
                }

                if (add & valid)
                {
                    // Any exception thrown by UpdateFIP is caught and ignored, so it cannot stop
                    // the sample from being recorded.
                    try { UpdateFIP(data); } catch (Exception) { }
                }
            }
            return valid;
        }
        #endregion
    }
}
