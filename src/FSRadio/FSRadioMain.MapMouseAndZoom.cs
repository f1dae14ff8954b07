/*
 * Handles the map's mouse and zoom input: adding waypoints from a GPS search pin or a
 * waypoint-tool click, dragging waypoint markers, opening the map context menu, and changing zoom.
 * Every waypoint change keeps three things in step: the markers and route segments in
 * waypointsOverlay, Settings.GpsRoute, and a SetFlightPlan message sent through SendSocketData.
 * Dragging spans three handlers in order: MouseDown stores the hit marker's index in markerDrag,
 * MouseMove moves that marker and the ends of its neighbouring segments, and MouseUp writes the
 * final position into the saved route and resets markerDrag to -1. Methods that touch gMapControl1
 * re-run themselves on the UI thread through Invoke when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using Newtonsoft.Json;
using GMap.NET;
using GMap.NET.ObjectModel;
using GMap.NET.WindowsForms;
using FSRadio;
using RestSharp;
using Unosquare.Labs.EmbedIO;
using System.Media;
using FSRadio.Properties;
using Svg;
using MarkdownDeep;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using LibVLCSharp.Shared;
using System.Data.Common;
using System.Xml.Serialization;
using static FSRadio.FSRadioMain;
using System.Speech.Synthesis;
using System.Net.WebSockets;

namespace FSRadio {
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Closes the search panel, drops any followed or selected flight and centres the map on
        /// the chosen result before trying to add it as a waypoint.
        /// </summary>
        private void SearchResult_PinClicked(object sender, GpsSearchResultEventArgs e)
        {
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

            // Duplicates are found by exact coordinate equality against both the overlay markers
            // and the saved route. If either already holds the point, no waypoint is added, but
            // the map is still centred and ShowNewMail still runs.
            var existingMarker = waypointsOverlay.Markers.FirstOrDefault(m => m.Position.Lat == e.SearchResult.lat && m.Position.Lng == e.SearchResult.lon);
            if (existingMarker == null && Settings.GpsRoute.Waypoints.Find(p => p.Latitude == e.SearchResult.lat && p.Longitude == e.SearchResult.lon) == null)
            {
                // The new waypoint is active only while the overlay has no route segments yet,
                // which decides between the magenta and gray stroke below.
                var wp = new Waypoint() { Latitude = e.SearchResult.lat, Longitude = e.SearchResult.lon, Active = waypointsOverlay.Routes.Count == 0 };
                existingMarker = new GImageMarker(new PointLatLng(e.SearchResult.lat, e.SearchResult.lon), FSRadio.Properties.Resources.pin.ChangeToColor(Color.Magenta));
                existingMarker.Offset = new System.Drawing.Point(-8, -16);
                // A heading and distance tooltip is built only when there is a point to measure
                // from: the last saved waypoint, or otherwise the aircraft position when a flight
                // is running and the route is user defined.
                if (Settings.GpsRoute.Waypoints.Count > 0 || (FlightId != 0 && Settings.GpsRoute.UserDefined == true))
                {
                    double heading = 0;
                    double distance = 0; 
                    if (Settings.GpsRoute.Waypoints.Count > 0)
                    {
                        Waypoint lastWaypoint = Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1];
                        heading = Tools.DegreeBearing(lastWaypoint.Latitude, lastWaypoint.Longitude, wp.Latitude, wp.Longitude);
                        distance = Tools.DistanceBetween(lastWaypoint.Latitude, lastWaypoint.Longitude, wp.Latitude, wp.Longitude, DistanceUnit.NauticalMiles);
                    }
                    else if (FlightId != 0 && Settings.GpsRoute.UserDefined == true)
                    {
                        // Reading .Value requires GeoLocation to hold both coordinates when this
                        // branch runs.
                        heading = Tools.DegreeBearing(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, wp.Latitude, wp.Longitude);
                        distance = Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, wp.Latitude, wp.Longitude, DistanceUnit.NauticalMiles);
                    }
                    // Heading is rounded before formatting and distance is formatted with N0, so a
                    // bearing of 87.6 and a distance of 12.4 show as "Heading 88°" and "Distance:
                    // 12 NM".
                    existingMarker.ToolTipText = string.Format("Heading {0:N0}°\nDistance: {1:N0} NM", Math.Round(heading, 0), distance);
                    GMapToolTip ToolTip = new GMapToolTip(existingMarker)
                    {
                        Fill = new SolidBrush(Color.FromArgb(255, 50, 50, 50)),
                        Foreground = Brushes.White,
                        Stroke = new Pen(new SolidBrush(Color.FromArgb(255, 50, 50, 50))),
                        Offset = new System.Drawing.Point(20, -20)
                    };
                    existingMarker.ToolTip = ToolTip;
                    existingMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                }
                existingMarker.Tag = wp;
                // A segment is drawn only when the overlay already has a marker or segment to
                // connect from. It starts at the last saved waypoint, or, when the saved route is
                // empty, at the end point of the last overlay segment.
                if (waypointsOverlay.Routes.Count > 0 || waypointsOverlay.Markers.Count > 0)
                {
                    if (FlightId != 0)
                    {
                        // Records that the first segment starts at the aircraft rather than at a
                        // waypoint. MouseMove uses this flag to shift route indices by one when
                        // moving segment ends.
                        flightPointAdded = true;
                    }

                    // Only the Points of the inner MapRoute are used; the drawn GMapRoute takes
                    // the second name. With two existing segments and flightPointAdded false it is
                    // named "IFR3".
                    var route = new GMapRoute(new MapRoute(string.Format("IFR{0}", waypointsOverlay.Routes.Count))
                    {
                        Points = 
                        { 
                            Settings.GpsRoute.Waypoints.Count == 0 ? waypointsOverlay.Routes[waypointsOverlay.Routes.Count - 1].Points[1] : new PointLatLng(Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1].Latitude, Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1].Longitude),
                            new PointLatLng(e.SearchResult.lat, e.SearchResult.lon) 
                        }
                    }.Points, string.Format("IFR{0}", waypointsOverlay.Routes.Count + (flightPointAdded ? 0 : 1)));
                    route.Stroke = wp.Active ? new Pen(Color.Magenta, 2) : new Pen(Color.Gray, 2);
                    waypointsOverlay.Routes.Add(route);
                }
                // The marker is appended in the same order as the waypoint below, so marker index
                // j and waypoint index j refer to the same point; MouseUp depends on this.
                waypointsOverlay.Markers.Add(existingMarker);
                // The route is edited through a local copy and assigned back to Settings so the
                // property setter receives the updated route; the full plan is then sent and the
                // map redrawn.
                var route2 = Settings.GpsRoute;
                route2.UserDefined = true;
                route2.Waypoints.Add(wp);
                Settings.GpsRoute = route2;
                SendSocketData(EventType.SetFlightPlan, route2);
                RefreshMap();
            }
            ShowNewMail();
        }

        /// <summary>
        /// Enter searches at once and disables the typing timer so the same query is not run again
        /// when it fires.
        /// </summary>
        private void tbSearchGps_ReturnPressed(object sender, KeyEventArgs e)
        {
            searchItemsTimer.Enabled = false;
            SearchGps(new GpsSearchRequest() { Query = tbSearchGps.Text });
        }

        /// <summary>
        /// Left clicks add waypoints only while the waypoint tool is both checked and enabled;
        /// right clicks open the map context menu.
        /// </summary>
        private void gMapControl1_OnMapClick(PointLatLng pointClick, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (btnWaypointTool.Checked && btnWaypointTool.Enabled)
                {
                    var existingMarker = waypointsOverlay.Markers.FirstOrDefault(m => m.Position.Lat == pointClick.Lat && m.Position.Lng == pointClick.Lng);
                    if (existingMarker == null && Settings.GpsRoute.Waypoints.Find(p => p.Latitude == pointClick.Lat && p.Longitude == pointClick.Lng) == null)
                    {
                        // Same steps as the search-pin handler, except that a segment is drawn
                        // only when the saved route already has a waypoint, so it never starts
                        // from the aircraft.
                        var wp = new Waypoint() { Latitude = pointClick.Lat, Longitude = pointClick.Lng, Active = waypointsOverlay.Routes.Count == 0 };
                        existingMarker = new GImageMarker(pointClick, FSRadio.Properties.Resources.pin.ChangeToColor(Color.Magenta));
                        if (Settings.GpsRoute.Waypoints.Count > 0 || (FlightId != 0 && Settings.GpsRoute.UserDefined == true))
                        {
                            double heading = 0;
                            double distance = 0;
                            if (Settings.GpsRoute.Waypoints.Count > 0)
                            {
                                Waypoint lastWaypoint = Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1];
                                heading = Tools.DegreeBearing(lastWaypoint.Latitude, lastWaypoint.Longitude, wp.Latitude, wp.Longitude);
                                distance = Tools.DistanceBetween(lastWaypoint.Latitude, lastWaypoint.Longitude, wp.Latitude, wp.Longitude, DistanceUnit.NauticalMiles);
                            }
                            else if (FlightId != 0 && Settings.GpsRoute.UserDefined == true)
                            {
                                heading = Tools.DegreeBearing(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, wp.Latitude, wp.Longitude);
                                distance = Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, wp.Latitude, wp.Longitude, DistanceUnit.NauticalMiles);
                            }
                            existingMarker.ToolTipText = string.Format("Heading {0:N0}°\nDistance: {1:N0} NM", Math.Round(heading, 0), distance);
                            GMapToolTip ToolTip = new GMapToolTip(existingMarker)
                            {
                                Fill = new SolidBrush(Color.FromArgb(255, 50, 50, 50)),
                                Foreground = Brushes.White,
                                Stroke = new Pen(new SolidBrush(Color.FromArgb(255, 50, 50, 50))),
                                Offset = new System.Drawing.Point(20, -20)
                            };
                            existingMarker.ToolTip = ToolTip;
                            existingMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                        }
                        existingMarker.Offset = new System.Drawing.Point(-8, -16);
                        existingMarker.Tag = wp;
                        // The first waypoint gets no segment even during a flight, although its
                        // tooltip can still measure from the aircraft position.
                        if (Settings.GpsRoute.Waypoints.Count > 0)
                        {
                            var route = new GMapRoute(new MapRoute(string.Format("IFR{0}", waypointsOverlay.Routes.Count + 1))
                            {
                                Points =
                                {
                             new PointLatLng(Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1].Latitude, Settings.GpsRoute.Waypoints[Settings.GpsRoute.Waypoints.Count - 1].Longitude),
                             pointClick
                                }
                            }.Points, string.Format("IFR{0}", waypointsOverlay.Routes.Count + 1));
                            route.Stroke = wp.Active ? new Pen(Color.Magenta, 2) : new Pen(Color.Gray, 2);
                            waypointsOverlay.Routes.Add(route);
                        }
                        waypointsOverlay.Markers.Add(existingMarker);
                        var route2 = Settings.GpsRoute;
                        route2.UserDefined = true;
                        route2.Waypoints.Add(wp);
                        Settings.GpsRoute = route2;
                        SendSocketData(EventType.SetFlightPlan, route2);
                        RefreshMap();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The clicked coordinates ride on the menu's Tag so its items can act on that
                // point; the menu opens at the screen cursor position.
                contextMenuStripMap2.Tag = new LatLong(pointClick.Lat, pointClick.Lng);
                contextMenuStripMap2.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Callers on other threads are sent through Invoke. The two Bearing assignments end at
        /// zero so the map stays unrotated, while the tiny intermediate value makes the control see
        /// a bearing change.
        /// </summary>
        private void RefreshMap()
        {
            if (gMapControl1.InvokeRequired)
            {
                Invoke(new VoidDelegate(RefreshMap));
                return;
            }
            gMapControl1.Bearing = 0.0000000000001F;
            gMapControl1.Bearing = 0F;
        }

        /// <summary>
        /// Lighter than RefreshMap: it only marks the control for repainting, marshalled to the UI
        /// thread when needed.
        /// </summary>
        private void InvalidateMap()
        {
            if (gMapControl1.InvokeRequired)
            {
                Invoke(new VoidDelegate(InvalidateMap));
                return;
            }
            gMapControl1.Invalidate();
        }

        /// <summary>
        /// Acts only while MouseDown has set markerDrag. Map panning is turned off so the mouse
        /// moves the marker instead of the map.
        /// </summary>
        private void gMapControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (markerDrag != -1)
            {
                isDragging = true;
                gMapControl1.CanDragMap = false;
                waypointsOverlay.Markers[markerDrag].Position = gMapControl1.FromLocalToLatLng(e.X, e.Y);
                // The dragged marker's tooltip is measured from the previous marker, and the next
                // marker's tooltip from the dragged one, so both legs touching the marker stay
                // current. The first marker has no previous one and is skipped.
                if (waypointsOverlay.Markers[markerDrag].ToolTip != null && markerDrag > 0)
                {
                    var position0 = waypointsOverlay.Markers[markerDrag - 1].Position;
                    var heading = Tools.DegreeBearing(position0.Lat, position0.Lng, waypointsOverlay.Markers[markerDrag].Position.Lat, waypointsOverlay.Markers[markerDrag].Position.Lng);
                    var distance = Tools.DistanceBetween(position0.Lat, position0.Lng, waypointsOverlay.Markers[markerDrag].Position.Lat, waypointsOverlay.Markers[markerDrag].Position.Lng, DistanceUnit.NauticalMiles);
                    waypointsOverlay.Markers[markerDrag].ToolTipText = string.Format("Heading {0:N0}°\nDistance: {1:N0} NM", Math.Round(heading, 0), distance);
                    if (markerDrag < waypointsOverlay.Markers.Count - 1)
                    {
                        var nextMarker = waypointsOverlay.Markers[markerDrag + 1];
                        if (nextMarker.ToolTip != null)
                        {
                            var position1 = nextMarker.Position;
                            heading = Tools.DegreeBearing(waypointsOverlay.Markers[markerDrag].Position.Lat, waypointsOverlay.Markers[markerDrag].Position.Lng, position1.Lat, position1.Lng);
                            distance = Tools.DistanceBetween(waypointsOverlay.Markers[markerDrag].Position.Lat, waypointsOverlay.Markers[markerDrag].Position.Lng, position1.Lat, position1.Lng, DistanceUnit.NauticalMiles);
                            nextMarker.ToolTipText = string.Format("Heading {0:N0}°\nDistance: {1:N0} NM", Math.Round(heading, 0), distance);
                        }
                    }
                }
                // Without a flight point, segment k runs from marker k to marker k+1; with one,
                // segment 0 runs from the aircraft to marker 0 and segment k+1 starts at marker k.
                // Example without a flight and markers 0–2: dragging marker 1 moves the start of
                // segment 1 and the end of segment 0; dragging marker 2 moves only the end of
                // segment 1.
                if (markerDrag < waypointsOverlay.Routes.Count - (flightPointAdded ? 1 : 0))
                {
                    waypointsOverlay.Routes[markerDrag + (flightPointAdded ? 1 : 0)].Points[0] = gMapControl1.FromLocalToLatLng(e.X, e.Y);
                }
                if (markerDrag > 0 || flightPointAdded)
                {
                    waypointsOverlay.Routes[markerDrag - (flightPointAdded ? 0 : 1)].Points[1] = gMapControl1.FromLocalToLatLng(e.X, e.Y);
                }
                RefreshMap();
            }
        }

        /// <summary>
        /// A plain click without movement leaves isDragging false, so nothing is saved or sent and
        /// only markerDrag is reset.
        /// </summary>
        private void gMapControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (isDragging)
                {
                    var route = Settings.GpsRoute;
                    // Writes back by index, relying on marker order matching waypoint order in
                    // Settings.GpsRoute.
                    route.Waypoints[markerDrag].Latitude = waypointsOverlay.Markers[markerDrag].Position.Lat;
                    route.Waypoints[markerDrag].Longitude = waypointsOverlay.Markers[markerDrag].Position.Lng;
                    // The marker keeps the moved waypoint, so the eraser finds it in the route.
                    waypointsOverlay.Markers[markerDrag].Tag = route.Waypoints[markerDrag];
                    // The updated route is stored and broadcast, then map panning is restored for
                    // normal use.
                    Settings.GpsRoute = route;
                    SendSocketData(EventType.SetFlightPlan, route);
                    isDragging = false;
                    gMapControl1.CanDragMap = true;
                }
                // Reset in every left-button release so later mouse moves do not drag a marker.
                markerDrag = -1;
            }
        }

        /// <summary>
        /// Hit-tests markers in overlay order and starts a drag on the first one under the cursor.
        /// The rectangle is the marker's local pixel position shifted by its Offset: for a 16×16
        /// pin at local (100, 200) with Offset (-8, -16), it covers x 92–107 and y 184–199.
        /// </summary>
        private void gMapControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (btnWaypointTool.Checked && btnWaypointTool.Enabled)
                {
                    for (var j = 0; j < waypointsOverlay.Markers.Count; j++)
                    {
                        var existingMarker = waypointsOverlay.Markers[j];
                        if (existingMarker.IsVisible && existingMarker.IsHitTestVisible)
                        {
                            var p = gMapControl1.FromLatLngToLocal(existingMarker.Position);

                            var rect = new Rectangle((int)(p.X + existingMarker.Offset.X), (int)(p.Y + existingMarker.Offset.Y), existingMarker.Size.Width, existingMarker.Size.Height);
                            if (rect.Contains(e.X, e.Y))
                            {
                                markerDrag = j;
                                return;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Each keystroke records the time and re-enables searchItemsTimer, pointing its Tag at the
        /// search box so the timer can run the search after typing.
        /// </summary>
        private void tbSearchGps_KeyDown(object sender, KeyEventArgs e)
        {
            searchItemsTimer.Tag = tbSearchGps;
            textChangeTime = DateTime.Now;
            searchItemsTimer.Enabled = true;
        }

        /// <summary>
        /// Control.Invoke runs the delegate directly when already on the UI thread, so this works
        /// from any thread and returns after the loader's visibility has changed.
        /// </summary>
        private void SetLoading(bool displayLoader)
        {
            if (displayLoader)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    picLoader.Visible = true;
                }));
            }
            else
            {
                this.Invoke(new MethodInvoker(delegate
                {

                    picLoader.Visible = false;
                }));
            }
        }

        /// <summary>
        /// While the background search worker is busy, the timer stays enabled and the check
        /// repeats on the next tick. Once idle, the timer stops and a search runs only if Tag holds
        /// exactly a GpsSearchRequest; GetType equality does not match subclasses.
        /// </summary>
        private void timerSearchGps_Tick(object sender, EventArgs e)
        {
            if (!searchGpsBackgroundWorker.IsBusy)
            {
                timerSearchGps.Enabled = false;
                if (timerSearchGps.Tag != null)
                {
                    if (timerSearchGps.Tag.GetType() == typeof(GpsSearchRequest))
                    {
                        SearchGps(timerSearchGps.Tag as GpsSearchRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Zooms in one level, capped at MaxZoom: from 17 with a maximum of 18 it goes to 18, and
        /// at 18 it stays there. Any exception from the marshalled call is discarded.
        /// </summary>
        private void ZoomMapIn()
        {
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ZoomMapIn));
                }
                catch (Exception ex)
                {
                }
                return;
            }

            SetZoom(Math.Min(gMapControl1.MaxZoom, gMapControl1.Zoom + 1), true);
        }

        /// <summary>
        /// Zooms out one level, floored at MinZoom, with the same marshalling and discarded
        /// exceptions as ZoomMapIn.
        /// </summary>
        private void ZoomMapOut()
        {
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ZoomMapOut));
                }
                catch (Exception ex)
                {
                }
                return;
            }
            SetZoom(Math.Max(gMapControl1.MinZoom, gMapControl1.Zoom - 1), true);
        }

        /// <summary>
        /// Only the control's zoom is clamped; scaleMarker, Settings.GpsZoom and the notification
        /// get the value as passed. Asking for 20 with a maximum of 18 sets the map to 18 but
        /// stores and sends 20.
        /// </summary>
        public void SetZoom(double zoom, bool sendNotification)
        {
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    Invoke(new DoubleBoolPropertySetDelegate(SetZoom), new object[] { zoom, sendNotification });
                }
                catch (Exception ex)
                {
                }
                return;
            }
            gMapControl1.Zoom = Math.Max(gMapControl1.MinZoom, Math.Min(gMapControl1.MaxZoom, zoom));
            scaleMarker.Zoom = zoom;
            Settings.GpsZoom = zoom;
            try
            {
                // A failure in UpdateFIPZoom is ignored so the notification, recentring and
                // aircraft redraws below still run.
                UpdateFIPZoom(gMapControl1.Zoom);
            }
            catch (Exception ex)
            {
            }
            if (sendNotification)
            {
                SendSocketData(EventType.SetZoomLevel, zoom, true);
            }
            // After the zoom change the map recentres on the flight and redraws the aircraft
            // layers. The FlightShare and VatSim layers are redrawn only for admin users with
            // those layers switched on.
            RecenterMapOnFlight();
            if (Settings.ShowAiAircraft) ShowAllAiAircraft(false);
            if (Settings.ShowFlightShareAircraft && User.IsAdmin) ShowAllFlightShareAircraft();
            if (Settings.ShowVatSimAircraft && User.IsAdmin) ShowAllVatSimAircraft();
            ShowAllFSRadioAircraft();
        }

        /// <summary>
        /// On another thread it calls itself through Invoke to read the control on the UI thread,
        /// and returns 2 if that call fails.
        /// </summary>
        public int GetMinZoom()
        {
            int minZoom = 0;
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    minZoom = (int)Invoke(new IntPropertyGetDelegate(GetMinZoom));
                }
                catch (Exception ex)
                {
                    minZoom = 2;
                }
                return minZoom;
            }
            else
            {
                return gMapControl1.MinZoom;
            }
        }

        /// <summary>
        /// Same pattern as GetMinZoom, returning 18 when the marshalled call fails.
        /// </summary>
        public int GetMaxZoom()
        {
            int maxZoom = 0;
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    maxZoom = (int)Invoke(new IntPropertyGetDelegate(GetMaxZoom));
                }
                catch (Exception ex)
                {
                    maxZoom = 18;
                }
                return maxZoom;
            }
            else
            {
                return gMapControl1.MaxZoom;
            }
        }

        /// <summary>
        /// Blocks the worker thread on the async loop until it ends. Whether it ends normally or by
        /// an error shown through ShowError, the finally block clears the fetching flag, resets
        /// FlightShareJson to an empty array and removes every FlightShare aircraft from the map
        /// and the collection.
        /// </summary>
        private void GetFlightShareAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsFetchingFlightShare = true;
            try
            {
                RunGetFlightShareAircraftLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            finally
            {
                IsFetchingFlightShare = false;
                FlightShareJson = "[]";
                RemoveAllFlightShareAircraft();
                FlightShareAircraft.Clear();
            }
        }
    }
}
