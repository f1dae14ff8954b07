/*
 * Keeps the GPS map's flight plan, flight track, followed flight and place search in step with the
 * aircraft and with whatever listens through SendSocketData. RemovePassedWaypoints moves the plan
 * on once the aircraft is within 1 NM of a waypoint marker. LoadFlight and LoadFlight2 replay a
 * fetched flight's track and plays and draw a leg from the aircraft to the first user waypoint.
 * FollowFlight and the delete methods change map state and send the change out. Place search runs
 * on a background worker: SearchGps starts it or parks the request on a timer, DoWork queries
 * OpenStreetMap and adds result controls through Invoke wrappers, and RunWorkerCompleted restores
 * the list or forwards the results. State shared across these includes flightPointAdded (route 0
 * is the aircraft-to-first-waypoint leg), IsSearchingGps and Settings.GpsRoute, which is read,
 * changed and written back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using Microsoft.VisualBasic;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Markers are scanned from last to first, so the first one found within 1 NM is the
        /// furthest waypoint along the route that the aircraft has reached, and every waypoint up
        /// to it counts as passed. Only that one match is handled per call, because each branch
        /// after the inner loop ends in a break.
        /// </summary>
        private void RemovePassedWaypoints()
        {
            for (var i = waypointsOverlay.Markers.Count - 1; i >= 0; i--)
            {
                var pointLatLng = waypointsOverlay.Markers[i].Position;
                var distanceToNextWaypoint = Tools.DistanceBetween(pointLatLng.Lat, pointLatLng.Lng,
                    airplaneMarker.Position.Lat, airplaneMarker.Position.Lng, DistanceUnit.NauticalMiles);

                // Written as a negated comparison, so a distance of NaN is also skipped, along
                // with anything over 1 NM.
                if (!(distanceToNextWaypoint <= 1)) continue;
                // Runs i+1 times. For example, with four markers and the aircraft within 1 NM of
                // marker 2, it runs for j = 0, 1, 2. User-defined routes drop one front waypoint
                // per pass, and other routes move the highlight one leg per pass.
                for (var j = 0; j <= i; j++)
                {
                    var route = Settings.GpsRoute;
                    if (route.UserDefined)
                    {
                        // Always index 0, not j, because each earlier pass has already shifted the
                        // remaining markers down.
                        waypointsOverlay.Markers.RemoveAt(0);
                        // When flightPointAdded is set, route 0 is the aircraft leg and must stay,
                        // so the leg to drop sits at index 1; otherwise it is at index 0. The
                        // Count check stops a removal past the end once the legs run out.
                        if (waypointsOverlay.Routes.Count > (flightPointAdded ? 1 : 0))
                            waypointsOverlay.Routes.RemoveAt(flightPointAdded ? 1 : 0);
                        route.Waypoints.RemoveAt(0);
                        // Only the new first waypoint is active. The bound is the marker count, so
                        // this relies on markers and waypoints staying the same length.
                        for (var w = 0; w < waypointsOverlay.Markers.Count; w++)
                        {
                            route.Waypoints[w].Active = w == 0;
                        }

                        Settings.GpsRoute = route;
                        SendSocketData(EventType.SetFlightPlan, route, true);
                        for (var l = 0; l < waypointsOverlay.Routes.Count; l++)
                        {
                            waypointsOverlay.Routes[l].Stroke =
                                new Pen(l == 0 ? System.Drawing.Color.Magenta : System.Drawing.Color.Gray, 2);
                        }

                        // If the aircraft leg still exists and a marker remains, the leg's end
                        // point moves to the new first marker. Otherwise every route is cleared
                        // and flightPointAdded is reset, so LoadFlight2 builds a fresh leg the
                        // next time it runs.
                        if (flightPointAdded && waypointsOverlay.Markers.Count > 0 && waypointsOverlay.Routes.Count > 0)
                        {
                            waypointsOverlay.Routes[0].Points[1] = waypointsOverlay.Markers[0].Position;
                        }
                        else
                        {
                            waypointsOverlay.Routes.Clear();
                            flightPointAdded = false;
                        }
                    }
                    else
                    {
                        // Routes that are not user-defined keep all waypoints and only move the
                        // highlight. Leg j becomes magenta and waypoint j active, while the leg
                        // before it turns gray and inactive. With i = 2, after the loop, waypoint
                        // 2 is the active one and waypoints 0 and 1 are inactive.
                        waypointsOverlay.Routes[j].Stroke = new Pen(System.Drawing.Color.Magenta, 2);
                        route.Waypoints[j].Active = true;
                        if (j > 0)
                        {
                            waypointsOverlay.Routes[j - 1].Stroke = new Pen(System.Drawing.Color.Gray, 2);
                            route.Waypoints[j - 1].Active = false;
                        }
                    }

                    // Written back and sent on every pass, so listeners receive i+1 SetFlightPlan
                    // updates for one call.
                    Settings.GpsRoute = route;
                    SendSocketData(EventType.SetFlightPlan, route, true);
                    try
                    {
                        // UpdateFIP errors are swallowed so they cannot stop the remaining passes.
                        UpdateFIP(route);
                    }
                    catch (Exception)
                    {
                    }
                }

                // A route that is not user-defined is finished here. A user-defined route gets its
                // active flags and leg colours applied once more below, then the map is redrawn.
                if (!Settings.GpsRoute.UserDefined) break;

                var route2 = Settings.GpsRoute;
                for (int k = 0; k < waypointsOverlay.Markers.Count; k++)
                {
                    route2.Waypoints[k].Active = k == 0;
                }

                Settings.GpsRoute = route2;
                SendSocketData(EventType.SetFlightPlan, route2, true);
                for (int j = 0; j < waypointsOverlay.Routes.Count; j++)
                {
                    waypointsOverlay.Routes[j].Stroke =
                        new Pen(j == 0 ? System.Drawing.Color.Magenta : System.Drawing.Color.Gray, 2);
                }

                RefreshMap();
                break;
            }
        }

        public void SetMapPosition(PointLatLng position, bool sendNotification = true)
        {
            // Invoke runs the delegate synchronously on the UI thread, so a caller on another
            // thread waits until the map and aircraft layers are updated.
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    // The position is assigned only when it differs from the current one, so an
                    // unchanged centre does not make the control move again.
                    if (gMapControl1.Position != position)
                    {
                        gMapControl1.Position = position;
                    }
                }
                catch (Exception)
                {
                }

                // Moving the centre redraws the aircraft layers. The FlightShare and VatSim layers
                // are drawn only for admin users.
                if (Settings.ShowAiAircraft)
                {
                    ShowAllAiAircraft(false);
                }

                if (Settings.ShowFlightShareAircraft && User.IsAdmin)
                {
                    ShowAllFlightShareAircraft();
                }

                if (Settings.ShowVatSimAircraft && User.IsAdmin)
                {
                    ShowAllVatSimAircraft();
                }

                ShowAllFSRadioAircraft();
                // FollowFlight passes false because it has already sent GeoLocationPosition and
                // RecenterMap, so no SetMapCenter message is sent as well.
                if (sendNotification)
                {
                    SendSocketData(EventType.SetMapCenter, new LatLng
                    {
                        Latitude = position.Lat,
                        Longitude = position.Lng
                    }, true);
                }

                try
                {
                    UpdateFIP(position);
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Applies a fetched flight to the map. Track points are always appended. Plays, the
        /// tooltip and the aircraft-to-waypoint leg are handled only while fetchingFlight is true.
        /// </summary>
        private void LoadFlight2(Flight flight)
        {
            if (flight != null)
            {
                airplaneMarker.Aircraft = flight.Aircraft;
                if (fetchingFlight)
                {
                    foreach (var play in flight.PlayHistory)
                    {
                        try
                        {
                            // The first play that throws stops the replay, so later plays are not
                            // added.
                            AddPlay(play, false, false);
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }

                    UpdateAircraftToolTip();
                }

                foreach (var t in flight.FlightData)
                {
                    // Points are appended, not replaced. LoadFlight clears the track before
                    // calling here, so repeat loads do not stack.
                    aircraftRoute.Points.Add(new PointLatLng(t.Latitude, t.Longitude));
                }

                if (flight.FlightData.Count > 0 && fetchingFlight)
                {
                    try
                    {
                        // The first call with user-defined waypoints builds the aircraft leg.
                        // Later calls only move that leg's start point to the aircraft.
                        if (!flightPointAdded)
                        {
                            if (Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined)
                            {
                                flightPointAdded = true;

                                // Gives the first waypoint marker a dark tooltip, offset from the
                                // marker, if it has no tooltip or no text yet.
                                if (String.IsNullOrEmpty(waypointsOverlay.Markers[0].ToolTipText) ||
                                    waypointsOverlay.Markers[0].ToolTip == null)
                                {
                                    GMapToolTip toolTip = new GMapToolTip(waypointsOverlay.Markers[0])
                                    {
                                        Fill = new SolidBrush(System.Drawing.Color.FromArgb(255, 50, 50, 50)),
                                        Foreground = System.Drawing.Brushes.White,
                                        Stroke = new Pen(new SolidBrush(System.Drawing.Color.FromArgb(255, 50, 50, 50))),
                                        Offset = new Point(20,-20)
                                    };
                                    waypointsOverlay.Markers[0].ToolTip = toolTip;
                                }

                                var bearing = Tools.DegreeBearing(airplaneMarker.Position.Lat,
                                    airplaneMarker.Position.Lng, waypointsOverlay.Markers[0].Position.Lat,
                                    waypointsOverlay.Markers[0].Position.Lng);

                                var distance = Tools.DistanceBetween(airplaneMarker.Position.Lat,
                                    airplaneMarker.Position.Lng, waypointsOverlay.Markers[0].Position.Lat,
                                    waypointsOverlay.Markers[0].Position.Lng, DistanceUnit.NauticalMiles);

                                // Heading is rounded and distance is shown as a whole number of
                                // NM. For example, a bearing of 87.6 shows as "Heading 88°". ETA
                                // comes from the distance and the aircraft's true airspeed.
                                waypointsOverlay.Markers[0].ToolTipText =
                                    string.Format("Heading {0:N0}°\nDistance: {1:N0} NM\nETA: {2}",
                                        Math.Round(bearing), distance,
                                        Tools.GetEta(distance, airplaneMarker.Aircraft.AirspeedTrue));

                                // Two points, aircraft first and then the first waypoint.
                                // Inserting at index 0 makes this route 0, the leg that
                                // RemovePassedWaypoints skips through its flightPointAdded offset
                                // and whose Points[0]/Points[1] other code overwrites.
                                var route = new MapRoute("IFR0");
                                route.Points.Add(airplaneMarker.Position);
                                route.Points.Add(new PointLatLng(Settings.GpsRoute.Waypoints[0].Latitude,
                                    Settings.GpsRoute.Waypoints[0].Longitude));

                                var gpsRoute = Settings.GpsRoute;
                                for (int i = 0; i < gpsRoute.Waypoints.Count; i++)
                                {
                                    gpsRoute.Waypoints[i].Active = i == 0;
                                }

                                var gRoute = new GMapRoute(route.Points, "IFR0")
                                {
                                    Stroke =
                                        new Pen(System.Drawing.Color.Magenta, 2)
                                };
                                waypointsOverlay.Routes.Insert(0, gRoute);
                            }
                        }
                        else
                        {
                            if (Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined &&
                                waypointsOverlay.Routes.Count > 0)
                            {
                                // Only the start point follows the aircraft, and the end stays on
                                // the first waypoint.
                                waypointsOverlay.Routes[0].Points[0] = airplaneMarker.Position;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // An entry is added to the active flights list only if no FSRadioAircraft entry
                // has this flight's id.
                if (lstActiveFlights.Items.FirstOrDefault(f =>
                    f.Id == flight.FlightId.ToString() && f.AircraftType == AircraftType.FSRadioAircraft) == null)
                {
                    var item = new ActiveFlight(flight);
                    RefreshMap();
                    AddFlightItem(item);
                }
            }
        }

        /// <summary>
        /// While the fetch worker is busy, the flight is parked in timerFlight.Tag and the timer
        /// retries it. fetchingFlight is cleared first, so the deferred LoadFlight2 call skips
        /// plays and the aircraft leg unless the flag is set true again before the tick.
        /// </summary>
        private void LoadFlight(Flight flight)
        {
            if (getFlightBackgroundWorker.IsBusy)
            {
                timerFlight.Tag = flight;
                fetchingFlight = false;
                timerFlight.Enabled = true;
            }
            else
            {
                // The track and play markers are cleared here because LoadFlight2 only adds to
                // them.
                aircraftRoute.Points.Clear();
                playsOverlay.Markers.Clear();
                LoadFlight2(flight);
            }
        }

        private void timerFlight_Tick(object sender, EventArgs e)
        {
            // The timer stays enabled and keeps polling until the worker is free, then turns
            // itself off before retrying.
            if (getFlightBackgroundWorker.IsBusy) return;
            timerFlight.Enabled = false;
            LoadFlight((Flight) timerFlight.Tag);
        }

        private void ClearTrack()
        {
            aircraftRoute.Points.Clear();
            playsOverlay.Markers.Clear();
        }

        private void btnFollowFlight_MouseUp(object sender, MouseEventArgs e)
        {
            FollowFlight();
        }

        /// <summary>
        /// Marshals itself onto the UI thread. A non-zero FlightId follows the user's own flight at
        /// GeoLocation. Zero stops following and centres on PhysicalGeoLocation.
        /// </summary>
        public void FollowFlight()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(FollowFlight));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    // The FIP calls are wrapped so a failure there does not stop the follow state
                    // from changing.
                    SetFIPFlightFollowing(FlightId != 0 ? Flight : null);
                    UpdateFIP(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
                }
                catch (Exception)
                {
                }

                if (FlightId != 0)
                {
                    FollowFlightId = FlightId.ToString();
                    FollowFlightType = AircraftType.Self;
                    SetSelectedFlight(Flight, true);
                    // The order is: send the position, ask listeners to recenter, then move the
                    // local map with sendNotification false so no extra SetMapCenter is sent.
                    SendSocketData(EventType.GeoLocationPosition, new LatLng
                    {
                        Latitude = GeoLocation.Latitude.Value,
                        Longitude = GeoLocation.Longitude.Value
                    }, true);
                    SendSocketData(EventType.RecenterMap, null, true);
                    SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), false);
                }
                else
                {
                    FollowFlightId = null;
                    FollowFlightType = AircraftType.None;
                    ClearSelectedFlight(true);
                    SendSocketData(EventType.GeoLocationPosition, new LatLng
                    {
                        Latitude = PhysicalGeoLocation.Latitude.Value,
                        Longitude = PhysicalGeoLocation.Longitude.Value
                    }, true);
                    SendSocketData(EventType.RecenterMap, null, true);
                    SetMapPosition(
                        new PointLatLng(PhysicalGeoLocation.Latitude.Value, PhysicalGeoLocation.Longitude.Value),
                        false);
                }
                // Sent once the flight followed is set, so the panel hears the new one.
                SendSocketData(EventType.FollowFlight, GetFlightFollowing(), true);
            }
        }

        private void btnDeleteAllWaypoints_MouseUp(object sender, MouseEventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you wish to remove all of your waypoints?", "FSRadio",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteAllWaypoints(true);
            }
        }

        /// <summary>
        /// Marshals onto the UI thread. All routes are removed, including the aircraft leg, so
        /// flightPointAdded must be reset or RemovePassedWaypoints and LoadFlight2 would treat a
        /// missing route 0 as that leg.
        /// </summary>
        public void DeleteAllWaypoints(bool sendNotification)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(DeleteAllWaypoints), sendNotification);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                flightPointAdded = false;
                waypointsOverlay.Routes.Clear();
                waypointsOverlay.Markers.Clear();
                var route = Settings.GpsRoute;
                route.Waypoints.Clear();
                // An emptied plan is marked user-defined, so waypoints added later follow the
                // user-defined rules in RemovePassedWaypoints and LoadFlight2.
                route.UserDefined = true;
                Settings.GpsRoute = route;
                // SetFlightPlan is always sent. The separate DeleteAllWaypoints message goes out
                // only when sendNotification is true.
                SendSocketData(EventType.SetFlightPlan, route, true);
                RefreshMap();
                if (sendNotification)
                {
                    SendSocketData(EventType.DeleteAllWaypoints, null, true);
                }
            }
        }

        private void btnDeleteTrack_MouseUp(object sender, MouseEventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you wish to remove your flight track?", "FSRadio",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteFlightTrack(true);
            }
        }

        /// <summary>
        /// Marshals onto the UI thread, clears the track and play markers, redraws, and sends
        /// DeleteFlightTrail only when sendNotification is true.
        /// </summary>
        public void DeleteFlightTrack(bool sendNotification)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new BooleanPropertySetDelegate(DeleteFlightTrack), sendNotification);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                ClearTrack();
                RefreshMap();
                if (sendNotification)
                {
                    SendSocketData(EventType.DeleteFlightTrail, null, true);
                }
            }
        }

        private void btnSearchGps_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleGpsSearch();
        }

        /// <summary>
        /// The waypoint and eraser tools exclude each other: pressing one unchecks the other.
        /// </summary>
        private void btnWaypointTool_MouseDown(object sender, MouseEventArgs e)
        {
            btnEraserTool.Checked = false;
        }

        private void btnEraserTool_MouseDown(object sender, MouseEventArgs e)
        {
            btnWaypointTool.Checked = false;
        }

        /// <summary>
        /// Opening resets the query and old results and puts the search panel in front of the GPS
        /// panel. Closing reverses the z-order and hides the search panel. pnlGps is made visible
        /// both ways, so only the z-order decides which panel shows.
        /// </summary>
        private void ToggleGpsSearch()
        {
            if (!pnlSearchGps.Visible)
            {
                tbSearchGps.Text = string.Empty;
                pnlSearchGpsItems.Controls.Clear();
                btnSearchGps.Checked = true;
                pnlSearchGps.Visible = true;
                pnlSearchGps.BringToFront();
                pnlGps.Visible = true;
                pnlGps.SendToBack();
                tbSearchGps.Focus();
            }
            else
            {
                btnSearchGps.Checked = false;
                pnlGps.Visible = true;
                pnlGps.BringToFront();
                pnlSearchGps.Visible = false;
                pnlSearchGps.SendToBack();
            }

            ShowNewMail();
        }

        /// <summary>
        /// Dragging the map by hand stops following any flight.
        /// </summary>
        private void gMapControl1_OnMapDrag()
        {
            FollowFlightId = null;
            FollowFlightType = AircraftType.None;
            ClearSelectedFlight(true);
        }
        
        /// <summary>
        /// Copies now-playing metadata from the Spotify or internet radio panel into the GPS panel,
        /// field by field, and sets change only when a field differs. UpdateFIP therefore runs only
        /// after a real change. Any other radio type clears the panel.
        /// </summary>
        private void SetMetaGps()
        {
            var change = false;
            if (RadioStatus.type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
            {
                if (pnlMetaGps.Artwork != pnlMetaSpotify.Artwork)
                {
                    pnlMetaGps.Artwork = pnlMetaSpotify.Artwork;
                    change = true;
                }

                if (pnlMetaGps.Title != pnlMetaSpotify.Title)
                {
                    pnlMetaGps.Title = pnlMetaSpotify.Title;
                    change = true;
                }

                if (pnlMetaGps.Description != pnlMetaSpotify.Description)
                {
                    pnlMetaGps.Description = pnlMetaSpotify.Description;
                    change = true;
                }

                if (pnlMetaGps.Tags != pnlMetaSpotify.Tags)
                {
                    pnlMetaGps.Tags = pnlMetaSpotify.Tags;
                    change = true;
                }
            }
            else if (RadioStatus.type.Equals("Internet", StringComparison.OrdinalIgnoreCase))
            {
                if (pnlMetaGps.Artwork != pnlMetaRadio.Artwork)
                {
                    pnlMetaGps.Artwork = pnlMetaRadio.Artwork;
                    change = true;
                }

                if (pnlMetaGps.Title != pnlMetaRadio.Title)
                {
                    pnlMetaGps.Title = pnlMetaRadio.Title;
                    change = true;
                }

                if (pnlMetaGps.Description != pnlMetaRadio.Description)
                {
                    pnlMetaGps.Description = pnlMetaRadio.Description;
                    change = true;
                }

                if (pnlMetaGps.Tags != pnlMetaRadio.Tags)
                {
                    pnlMetaGps.Tags = pnlMetaRadio.Tags;
                    change = true;
                }
            }
            else
            {
                // Clears only when some field still holds a value, so repeated calls with nothing
                // playing do not trigger UpdateFIP.
                if (pnlMetaGps.Artwork != null || pnlMetaGps.Title != string.Empty ||
                    pnlMetaGps.Description != string.Empty || pnlMetaGps.Tags != string.Empty)
                {
                    pnlMetaGps.Clear();
                    change = true;
                }
            }

            if (change)
            {
                try
                {
                    UpdateFIP();
                }
                catch (Exception)
                {
                }
            }
        }

        private void btnSearchGps2_Click(object sender, EventArgs e)
        {
            // searchItemsTimer is stopped before the search runs on the text now in the box.
            searchItemsTimer.Enabled = false;
            SearchGps(new GpsSearchRequest
            {
                Query = tbSearchGps.Text
            });
        }

        private void SearchGpsBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Reading Result from a cancelled or failed run throws, so such a run has no
                // response and only clears the loading state and shows the list again.
                var response = e.Cancelled || e.Error != null ? null : e.Result as GpsSearchResponse;
                // A local search, or a run with no response, only ends the loading state and shows
                // the list again. Invoke is used to marshal onto the UI thread. A notification
                // search never set the loading state, so it just forwards its results.
                if (response == null || !response.SendNotification)
                {
                    Invoke((MethodInvoker) delegate
                    {
                        SetLoading(false);
                        pnlSearchGpsItems.Visible = true;
                    });
                }
                else
                {
                    SendSocketData(EventType.SearchGps, response.Results, true);
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Called from DoWork on the worker thread, so it marshals onto the UI thread before
        /// touching the panel's controls.
        /// </summary>
        private void ClearGpsSearch()
        {
            if (pnlSearchGpsItems.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ClearGpsSearch));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                pnlSearchGpsItems.Controls.Clear();
            }
        }

        /// <summary>
        /// Marshals onto the UI thread for the same reason as ClearGpsSearch, and adds one result
        /// control per call.
        /// </summary>
        private void AddGpsSearchResult(Control control)
        {
            if (pnlSearchGpsItems.InvokeRequired)
            {
                try
                {
                    Invoke(new AddSearchResultDelegate(AddGpsSearchResult), new object[] {control});
                }
                catch (Exception)
                {
                }
            }
            else
            {
                pnlSearchGpsItems.Controls.Add(control);
            }
        }

        /// <summary>
        /// Runs on the worker thread. IsSearchingGps serves as a stop flag: SearchGps clears it
        /// when a newer request arrives, and this method checks it to stop adding rows and to
        /// report the run as cancelled.
        /// </summary>
        private void SearchGpsBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsSearchingGps = true;
            try
            {
                var request = e.Argument as GpsSearchRequest;
                ClearGpsSearch();
                // A null request throws here, and the catch below turns that into a cancelled run.
                var openStreetMapsSearchResults = RestController.SearchOpenStreetMaps(request.Query);
                if (!request.SendNotification)
                {
                    if (openStreetMapsSearchResults.Count > 0 && IsSearchingGps)
                    {
                        // Results without an address are dropped, and the rest are sorted nearest
                        // first by distance in NM from GeoLocation.
                        openStreetMapsSearchResults = openStreetMapsSearchResults.Where(a => a.address != null)
                            .OrderBy(a => Tools.DistanceBetween(a.lat, a.lon, GeoLocation.Latitude.Value,
                                GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles)).ToList();
                        // Each row is 32 pixels tall. When all rows together are taller than the
                        // panel, 24 pixels are taken off the width for the scrollbar. For example,
                        // 20 results need 640 pixels, so in a panel shorter than that each row is
                        // 602 wide instead of 626.
                        var scrollbarVisibleSize = openStreetMapsSearchResults.Count * 32;
                        var width = 626;
                        if (scrollbarVisibleSize > pnlSearchGpsItems.Height)
                        {
                            width -= 24;
                        }

                        foreach (var openStreetMapsSearchResult in openStreetMapsSearchResults)
                        {
                            var gpsSearchResult = new GpsSearchResult
                            {
                                SearchResult = openStreetMapsSearchResult,
                                ForeColor = AppSettings.ButtonColor,
                                Size = new Size(width, 32)
                            };
                            gpsSearchResult.PinClicked += SearchResult_PinClicked;
                            gpsSearchResult.GotoClicked += SearchResult_GotoClicked;
                            gpsSearchResult.WeatherClicked += SearchResult_WeatherClicked;
                            AddGpsSearchResult(gpsSearchResult);
                            // Checked after each row so a superseded search stops adding its rows
                            // at once.
                            if (!IsSearchingGps)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        var resultsLabel = new Label
                        {
                            ForeColor = AppSettings.ButtonColor,
                            Text = "No Results Found"
                        };
                        AddGpsSearchResult(resultsLabel);
                    }

                }

                // Set for both kinds of request. For a local search, Results holds the filtered
                // and sorted list.
                e.Result = new GpsSearchResponse
                {
                    SendNotification = request.SendNotification,
                    Results = openStreetMapsSearchResults
                };
            }
            catch (Exception)
            {
                e.Cancel = true;
            }

            // A run superseded while working is marked cancelled, so RunWorkerCompleted treats it
            // as having no response.
            if (!IsSearchingGps)
            {
                e.Cancel = true;
            }

            // Cleared at the end of every run, whether it was cancelled or not.
            IsSearchingGps = false;
        }
        
        private void SearchGps(GpsSearchRequest request)
        {
            if (!searchGpsBackgroundWorker.IsBusy)
            {
                // A request still queued on the timer is older than this one: it is dropped, or it
                // would run next and replace this one's results.
                timerSearchGps.Enabled = false;

                // Only local searches show the loading state and hide the list. Notification
                // searches leave the UI as it is.
                if (!request.SendNotification)
                {
                    SetLoading(true);
                    pnlSearchGpsItems.Visible = false;
                }

                searchGpsBackgroundWorker.RunWorkerAsync(request);
            }
            else
            {
                // Clearing the flag makes the running worker stop adding rows. The request is
                // parked on the timer's Tag, which overwrites any earlier parked request, so only
                // the latest one is kept.
                IsSearchingGps = false;
                timerSearchGps.Tag = request;
                timerSearchGps.Enabled = true;
            }
        }

        private void SearchResult_WeatherClicked(object sender, GpsSearchResultEventArgs e)
        {
            // Opens the weather for the clicked result's coordinates.
            ShowWeather(new LatLong(e.SearchResult.lat, e.SearchResult.lon));
        }

        private void SearchResult_GotoClicked(object sender, GpsSearchResultEventArgs e)
        {
            // Closes the search the same way ToggleGpsSearch does and empties the query and
            // results. It then stops following and centres the map on the result, sending
            // SetMapCenter to listeners.
            btnSearchGps.Checked = false;
            tbSearchGps.Text = string.Empty;
            pnlSearchGpsItems.Controls.Clear();
            pnlGps.Visible = true;
            pnlGps.BringToFront();
            pnlSearchGps.Visible = false;
            pnlSearchGps.SendToBack();
            FollowFlightId = null;
            FollowFlightType = AircraftType.None;
            ClearSelectedFlight(true);
            SetMapPosition(new PointLatLng(e.SearchResult.lat, e.SearchResult.lon), true);
            ShowNewMail();
        }
    }
}
