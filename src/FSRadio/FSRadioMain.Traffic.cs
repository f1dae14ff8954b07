/*
 * Keeps traffic from several sources (AI, VatSim, FlightShare and FSRadio flights) in step across
 * three views: the per-source dictionaries, the lstActiveFlights list and the markers in
 * aircraftOverlay. It also tracks which aircraft the map follows and pushes changes out to FIP
 * device pages. Work that touches controls is marshalled to the form's thread with Invoke.
 * Dictionary removals also take that source's lock and send a hide message through SendSocketData.
 * When a followed aircraft is removed, following falls back to the user's own flight, or to
 * nothing, and the map recenters. Bulk show and hide work is handed to BackgroundWorkers, and a
 * request made while the matching worker is busy is dropped. The marker helpers ending in 2 do no
 * marshalling of their own, so they must already be running on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using SpotifyAPI.Web.Auth;

namespace FSRadio
{
    /// <summary>
    /// Windows form for main window of FSRadio
    /// </summary>
    public partial class FSRadioMain : Form
    {
#pragma warning disable CS0169, IDE0051
        private void RemoveAiTraffic(AiAircraft aircraft, bool removeFromDictionary, bool removeFromList)
        {
            try
            {
                // Invoke is synchronous, so the calling thread waits until the whole removal,
                // including any follow fallback, has finished on the UI thread.
                Invoke(new MethodInvoker(() =>
                {
                    // The hide message goes out only when the Id is actually in the dictionary, so
                    // a second call for the same aircraft sends nothing to the socket.
                    if (removeFromDictionary && AiTraffic.ContainsKey(aircraft.Id))
                    {
                        lock (aiTrafficLock)
                        {
                            // The hide notification is sent before the entry is removed, and both
                            // happen while aiTrafficLock is held.
                            SendSocketData(EventType.HideAIFlights, aircraft.Id, true);
                            AiTraffic.Remove(aircraft.Id);
                        }
                    }

                    if (removeFromList)
                    {
                        DeleteAiAircraftItem(aircraft);
                    }

                    // Filtering on AircraftType as well as Id stops this from removing a marker
                    // that belongs to another source but has the same Id. Only the first match is
                    // removed.
                    GAircraftMarker marker = null;

                    marker = (from GAircraftMarker m in aircraftOverlay.Markers
                              where (m.AircraftType == AircraftType.AiAircraft) && (m.Aircraft.Id == aircraft.Id)
                              select m).FirstOrDefault();

                    if (marker != null)
                    {
                        RemoveMarker(marker);

                        // If the removed marker was the followed aircraft, following moves to the
                        // user's own flight when FlightId is nonzero. For example, FlightId 42
                        // sets FollowFlightId to "42", selects Flight and sends "self_42". When
                        // FlightId is zero, following is cleared, the selection is dropped and a
                        // null follow id is sent.
                        if (marker.Aircraft.Id == FollowFlightId && FollowFlightType == AircraftType.AiAircraft)
                        {
                            if (FlightId != 0)
                            {
                                FollowFlightId = FlightId.ToString();
                                FollowFlightType = AircraftType.Self;
                                SetSelectedFlight(Flight);
                                SendSocketData(EventType.FollowFlight, "self_" + FlightId, true);
                            }
                            else
                            {
                                FollowFlightId = null;
                                FollowFlightType = AircraftType.None;
                                ClearSelectedFlight();
                                SendSocketData(EventType.FollowFlight, null, true);
                            }

                            // Both fallback branches recenter on GeoLocation through .Value, so
                            // Latitude and Longitude must both have values. Otherwise the
                            // exception escapes Invoke and is swallowed by the outer catch, after
                            // the follow state has already changed.
                            SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
                        }
                    }
                }));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Follows the same path as RemoveAiTraffic for VatSim traffic, with one difference: no
        /// flag controls the dictionary. The entry is removed whenever its Id is present, under
        /// vatSimLock.
        /// </summary>
        private void RemoveVatSimAircraft(ActiveFlightsListBoxItem aircraft, bool removeFromList)
        {
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    // The presence check here decides whether the hide message is sent at all; an
                    // aircraft already gone from VatSimAircraft triggers no socket traffic.
                    if (VatSimAircraft.ContainsKey(aircraft.Id))
                    {
                        lock (vatSimLock)
                        {
                            SendSocketData(EventType.HideVATSIMFlights, aircraft.Id, true);
                            VatSimAircraft.Remove(aircraft.Id);
                        }
                    }

                    if (removeFromList)
                    {
                        DeleteVatSimItem(aircraft);
                    }

                    GAircraftMarker marker = null;

                    marker = (from GAircraftMarker m in aircraftOverlay.Markers
                              where (m.AircraftType == AircraftType.VatSimAircraft) && (m.Aircraft.Id == aircraft.Id)
                              select m).FirstOrDefault();

                    if (marker != null)
                    {
                        RemoveMarker(marker);

                        if (marker.Aircraft.Id == FollowFlightId && FollowFlightType == AircraftType.VatSimAircraft)
                        {
                            if (FlightId != 0)
                            {
                                FollowFlightId = FlightId.ToString();
                                FollowFlightType = AircraftType.Self;
                                SetSelectedFlight(Flight);
                                SendSocketData(EventType.FollowFlight, "self_" + FlightId, true);
                            }
                            else
                            {
                                FollowFlightId = null;
                                FollowFlightType = AircraftType.None;
                                ClearSelectedFlight();
                                SendSocketData(EventType.FollowFlight, null, true);
                            }

                            SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
                        }
                    }
                }));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Follows the same path as RemoveAiTraffic for FlightShare traffic, but uses two different
        /// keys. The dictionary check, the hide message and the removal use aircraft.Callsign. The
        /// marker lookup and the follow comparison use aircraft.Id. removeFromList defaults to
        /// true.
        /// </summary>
        private void RemoveFlightShareAircraft(ActiveFlightsListBoxItem aircraft, bool removeFromList = true)
        {
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    // FlightShareAircraft is keyed by callsign, not Id, so an item whose Callsign
                    // does not match its dictionary key leaves the entry in place while its marker
                    // is still removed.
                    if (FlightShareAircraft.ContainsKey(aircraft.Callsign))
                    {
                        lock (flightShareLock)
                        {
                            SendSocketData(EventType.HideFlightShareFlights, aircraft.Callsign, true);
                            FlightShareAircraft.Remove(aircraft.Callsign);
                        }
                    }

                    if (removeFromList)
                    {
                        DeleteFlightShareItem(aircraft);
                    }

                    GAircraftMarker marker = null;

                    marker = (from GAircraftMarker m in aircraftOverlay.Markers
                              where (m.AircraftType == AircraftType.FlightShareAircraft) && (m.Aircraft.Id == aircraft.Id)
                              select m).FirstOrDefault();

                    if (marker != null)
                    {
                        RemoveMarker(marker);

                        // The followed id is compared with the marker's Aircraft.Id, so following
                        // is released only when FollowFlightId holds the Id form of this aircraft.
                        if (marker.Aircraft.Id == FollowFlightId && FollowFlightType == AircraftType.FlightShareAircraft)
                        {
                            if (FlightId != 0)
                            {
                                FollowFlightId = FlightId.ToString();
                                FollowFlightType = AircraftType.Self;
                                SetSelectedFlight(Flight);
                                SendSocketData(EventType.FollowFlight, "self_" + FlightId, true);
                            }
                            else
                            {
                                FollowFlightId = null;
                                FollowFlightType = AircraftType.None;
                                ClearSelectedFlight();
                                SendSocketData(EventType.FollowFlight, null, true);
                            }

                            SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
                        }
                    }
                }));
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Runs on the UI thread and keeps an AI marker in step with the aircraft's position. If no
        /// marker exists, one is created, but only when the position lies inside
        /// gMapControl1.ViewArea. If a marker exists, it is refreshed while the aircraft is in view
        /// or being followed, and removed otherwise. A followed aircraft therefore keeps its marker
        /// even off screen.
        /// </summary>
        private void UpdateAiTraffic2(AiAircraft aircraft, bool reposition)
        {
            GAircraftMarker marker = null;
            marker = (from GAircraftMarker m in aircraftOverlay.Markers
                      where (m.AircraftType == AircraftType.AiAircraft) && (m.Aircraft.Id == aircraft.Id)
                      select m).FirstOrDefault();

            if (marker == null)
            {
                // Calling CreateAiAircraftMarker from here is safe, because Control.Invoke made
                // from the UI thread runs its delegate directly rather than queueing it.
                if (gMapControl1.ViewArea.Contains(aircraft.Latitude, aircraft.Longitude))
                {
                    CreateAiAircraftMarker(aircraft);
                }
            }
            else
            {
                // Following overrides the view-area test, so the camera can track an aircraft
                // whose marker would otherwise be removed for leaving the visible area.
                if (gMapControl1.ViewArea.Contains(aircraft.Latitude, aircraft.Longitude) || ((aircraft.Id == FollowFlightId) && (FollowFlightType == AircraftType.AiAircraft)))
                {
                    marker.Position = new PointLatLng(aircraft.Latitude, aircraft.Longitude);
                    // CurrentAltitude is set from the form's own Altitude, truncated to int, not
                    // from the AI aircraft. The aircraft's own altitude is copied into
                    // marker.Aircraft.Altitude just below.
                    marker.CurrentAltitude = (int)Altitude;
                    marker.Aircraft.Heading = aircraft.Heading;
                    marker.Aircraft.AirspeedTrue = aircraft.AirspeedTrue;
                    marker.Aircraft.Altitude = aircraft.Altitude;
                    // Tag is replaced with the latest AiAircraft object on every update, so later
                    // reads of the Tag see the newest sample.
                    marker.Tag = aircraft;

                    // This tooltip text must stay character-for-character the same as the one
                    // built in CreateAiAircraftMarker2. Otherwise the comparison below would see a
                    // change on the first update of every marker.
                    string toolTipText = aircraft.Callsign + "\n" +
                        marker.Aircraft.FriendlyName +
                        "\nAltitude: ";

                    // Only the exact setting "Feet" shows the raw altitude with an FT suffix. Any
                    // other value divides by 3.28084 and shows metres, rounded to whole units. For
                    // example, 10000 becomes 3048 M.
                    toolTipText += Math.Round(AppSettings.AltitudeScale.Equals("Feet") ? aircraft.Altitude : (aircraft.Altitude / 3.28084), 0).ToString() +
                        (AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M");

                    // Speed is shown as stored, labelled KTS, and heading is rounded to a whole
                    // degree.
                    toolTipText += string.Format("\nSpeed: {0} KTS\nHeading: {1}°",
                    aircraft.AirspeedTrue,
                    Math.Round(aircraft.Heading, 0));

                    // The tooltip is reassigned only when its text differs, so unchanged updates
                    // leave the existing text object alone.
                    if (toolTipText != marker.ToolTipText)
                    {
                        marker.ToolTipText = toolTipText;
                    }

                    // The map recenters only when this aircraft is followed and the caller asked
                    // for repositioning. Passing reposition false updates the marker without
                    // moving the view.
                    if (aircraft.Id == FollowFlightId && FollowFlightType == AircraftType.AiAircraft && reposition)
                    {
                        SetMapPosition(new PointLatLng(aircraft.Latitude, aircraft.Longitude), true);
                    }
                }
                else
                {
                    // A marker that leaves the view while not followed is removed. It is recreated
                    // by the branch above once the aircraft comes back inside the view area.
                    RemoveMarker(marker);
                }
            }
        }

        /// <summary>
        /// Marshals one AI update onto the UI thread. It first updates or creates the marker, then
        /// adds a list item if none with AiAircraft type and this Id exists. An existing list item
        /// is not changed here.
        /// </summary>
        private void UpdateAiTraffic(AiAircraft aircraft, bool reposition)
        {
            Invoke(new MethodInvoker(() =>
            {
                UpdateAiTraffic2(aircraft, reposition);

                // The list is scanned linearly on every update, so cost grows with the number of
                // list items.
                if ((from f in lstActiveFlights.Items.Cast<ActiveFlightsListBoxItem>() where f.AircraftType == AircraftType.AiAircraft && f.Id == aircraft.Id select f).FirstOrDefault() == null)
                {
                    AddAiAircraftItem(aircraft);
                }
            }));
        }

        /// <summary>
        /// Builds and adds a new AI marker without checking for an existing one. UpdateAiTraffic2
        /// calls it only after its own lookup found nothing. ShowActiveFlightMarker calls it
        /// directly.
        /// </summary>
        private void CreateAiAircraftMarker2(AiAircraft aircraft)
        {
            GAircraftMarker marker = new GAircraftMarker(new PointLatLng(aircraft.Latitude, aircraft.Longitude), aircraft);
            marker.AircraftType = AircraftType.AiAircraft;

            // Same tooltip layout and unit rule as UpdateAiTraffic2; change both together.
            marker.ToolTipText = aircraft.Callsign + "\n" +
                aircraft.FriendlyName +
                "\nAltitude: ";

            marker.ToolTipText += Math.Round(AppSettings.AltitudeScale.Equals("Feet") ? aircraft.Altitude : (aircraft.Altitude / 3.28084), 0).ToString() +
                (AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M");

            marker.ToolTipText += string.Format("\nSpeed: {0} KTS\nHeading: {1}°",
            aircraft.AirspeedTrue,
            Math.Round(aircraft.Heading, 0));

            // The tooltip fill is taken from marker.Color at the moment of creation. It is drawn
            // 20 pixels right of and 20 pixels above the marker point, with white text and
            // outline.
            GMapToolTip toolTip = new GMapToolTip(marker)
            {
                Fill = new SolidBrush(marker.Color),
                Foreground = Brushes.White,
                Stroke = new Pen(Brushes.White),
                Offset = new Point(20, -20),
            };

            marker.ToolTip = toolTip;

            // The tooltip shows only while the mouse is over the marker.
            marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
            marker.CurrentAltitude = (int)Altitude;
            marker.Tag = aircraft;
            // Adding to aircraftOverlay.Markers is what puts the marker on the map and makes it
            // visible to the lookups in the remove and update methods.
            aircraftOverlay.Markers.Add(marker);
        }

        private void CreateAiAircraftMarker(AiAircraft aircraft)
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    CreateAiAircraftMarker2(aircraft);
                }));
        }

        /// <summary>
        /// Starts hideAITrafficBackgroundWorker with removeFromDictionary as its argument, unless
        /// the worker is already running. In that case the new request, including its
        /// removeFromDictionary value, is dropped. Exceptions are swallowed at two levels: inside
        /// the UI-thread delegate and around Invoke itself.
        /// </summary>
        private void RemoveAllAiAircraft(bool removeFromDictionary = false)
        {
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        if (!hideAITrafficBackgroundWorker.IsBusy)
                        {
                            // The list's layout is suspended just before the worker starts, and
                            // only when a new run actually begins.
                            lstActiveFlights.SuspendLayout();
                            hideAITrafficBackgroundWorker.RunWorkerAsync(removeFromDictionary);
                        }

                        // The hide-all socket message, with a null id, is sent on every call, even
                        // when the worker was busy and no new run started.
                        SendSocketData(EventType.HideAIFlights, null, true);
                    }
                    catch (Exception)
                    {

                    }
                }));
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Runs on the UI thread and removes the first marker whose type and Aircraft.Id both
        /// match. If nothing matches, it does nothing.
        /// </summary>
        private void RemoveAircraftMarker2(Aircraft aircraft, AircraftType aircraftType)
        {
            var marker = (from GAircraftMarker m in aircraftOverlay.Markers
                          where (m.AircraftType == aircraftType) && (m.Aircraft.Id == aircraft.Id)
                          select m).FirstOrDefault();

            if (marker != null)
            {
                RemoveMarker(marker);
            }
        }

        /// <summary>
        /// Marshals RemoveAircraftMarker2 onto the UI thread and waits for it to finish.
        /// </summary>
        private void RemoveAircraftMarker(Aircraft aircraft, AircraftType aircraftType)
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    RemoveAircraftMarker2(aircraft, aircraftType);
                }));
        }

        /// <summary>
        /// FSRadio markers are matched by casting the Tag to ActiveFlight and comparing FlightId,
        /// not by Aircraft.Id. Because &amp;&amp; short-circuits, the cast only happens for
        /// FSRadioAircraft markers, so every marker of that type must carry an ActiveFlight Tag.
        /// </summary>
        private void RemoveAircraftMarker2(ActiveFlight flight)
        {
            var marker = (from GAircraftMarker m in aircraftOverlay.Markers
                          where (m.AircraftType == AircraftType.FSRadioAircraft) && (((ActiveFlight)m.Tag).FlightId == flight.FlightId)
                          select m).FirstOrDefault();

            if (marker != null)
            {
                RemoveMarker(marker);
            }
        }

        /// <summary>
        /// UI-thread wrapper for the ActiveFlight overload; it blocks until the marker is gone.
        /// </summary>
        private void RemoveAircraftMarker(ActiveFlight flight)
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    RemoveAircraftMarker2(flight);
                }));
        }


        /// <summary>
        /// Starts showAITrafficBackgroundWorker with the reposition flag as its argument. A call
        /// made while the worker is still running is ignored, so the flag from that call is lost.
        /// </summary>
        private void ShowAllAiAircraft(bool reposition = true)
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    if (!showAITrafficBackgroundWorker.IsBusy)
                    {
                        lstActiveFlights.SuspendLayout();
                        showAITrafficBackgroundWorker.RunWorkerAsync(reposition);
                    }
                }));
        }

        /// <summary>
        /// Same guard for FlightShare; this worker is started with a null argument.
        /// </summary>
        private void ShowAllFlightShareAircraft()
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    if (!showFlightShareAircraftBackgroundWorker.IsBusy)
                    {
                        lstActiveFlights.SuspendLayout();
                        showFlightShareAircraftBackgroundWorker.RunWorkerAsync(null);
                    }
                }));
        }

        /// <summary>
        /// Same guard for VatSim, also started with a null argument.
        /// </summary>
        private void ShowAllVatSimAircraft()
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    if (!showVatSimAircraftBackgroundWorker.IsBusy)
                    {
                        lstActiveFlights.SuspendLayout();
                        showVatSimAircraftBackgroundWorker.RunWorkerAsync(null);
                    }
                }));
        }

        /// <summary>
        /// Starts the FSRadio worker unless it is busy. The list layout is suspended only when a
        /// run actually starts.
        /// </summary>
        private void ShowAllFSRadioAircraft2()
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    if (!showFSRadioAircraftBackgroundWorker.IsBusy)
                    {
                        lstActiveFlights.SuspendLayout();
                        showFSRadioAircraftBackgroundWorker.RunWorkerAsync(null);
                    }
                }));
        }

        /// <summary>
        /// Adds a second guard on top of the worker's IsBusy check: nothing happens while
        /// isUpdatingFSRadioAircraft is true. The inner Invoke in ShowAllFSRadioAircraft2 runs
        /// directly, since this code is already on the UI thread.
        /// </summary>
        private void ShowAllFSRadioAircraft()
        {
            Invoke(new MethodInvoker(
                () =>
                {
                    if (!isUpdatingFSRadioAircraft)
                    {
                        ShowAllFSRadioAircraft2();
                    }
                }));
        }


        /// <summary>
        /// Clears the list selection and returns true only when something was selected. The lambda
        /// writes ret before Invoke returns, which works because Invoke waits for the delegate.
        /// report is passed through to SetSelectedItem unchanged.
        /// </summary>
        private bool ClearSelectedFlight(bool report = true)
        {
            bool ret = false;

            Invoke(new MethodInvoker(
                () =>
                {
                    if (lstActiveFlights.SelectedItem != null)
                    {
                        lstActiveFlights.SetSelectedItem(null, report);
                        ret = true;
                    }
                }));


            return ret;
        }


        /// <summary>
        /// Selects the FSRadioAircraft list item whose Id string equals the flight's FlightId. For
        /// example, FlightId 42 matches an item with Id "42". It returns true only when the
        /// selection actually changed. A null flight clears any selection. A flight with no list
        /// item leaves the selection alone and returns false.
        /// </summary>
        private bool SetSelectedFlight(Flight flight, bool report = true)
        {
            bool ret = false;
            Invoke(new MethodInvoker(
                () =>
                {
                    if (flight != null)
                    {
                        ActiveFlightsListBoxItem match = null;

                        match = (from ActiveFlightsListBoxItem i in lstActiveFlights.Items
                                 where i.AircraftType == AircraftType.FSRadioAircraft && i.Id == flight.FlightId.ToString()
                                 select i).FirstOrDefault();

                        if (match != null)
                        {
                            // ReferenceEquals skips reselecting the item that is already selected,
                            // so SetSelectedItem, and any report it makes, runs only on a real
                            // change.
                            if (!ReferenceEquals(lstActiveFlights.SelectedItem, match))
                            {
                                lstActiveFlights.SetSelectedItem(match, report);
                                ret = true;
                            }
                        }
                    }
                    else if (lstActiveFlights.SelectedItem != null)
                    {
                        lstActiveFlights.SetSelectedItem(null, report);
                        ret = true;
                    }
                }));

            return ret;
        }

        /// <summary>
        /// Same matching and return rules as the Flight overload, applied to an ActiveFlight.
        /// </summary>
        private bool SetSelectedFlight(ActiveFlight flight, bool report = true)
        {
            bool ret = false;
            Invoke(new MethodInvoker(
                () =>
                {
                    if (flight != null)
                    {
                        ActiveFlightsListBoxItem match = null;

                        match = (from ActiveFlightsListBoxItem i in lstActiveFlights.Items
                                 where i.AircraftType == AircraftType.FSRadioAircraft && i.Id == flight.FlightId.ToString()
                                 select i).FirstOrDefault();

                        if (match != null)
                        {
                            if (!ReferenceEquals(lstActiveFlights.SelectedItem, match))
                            {
                                lstActiveFlights.SetSelectedItem(match, report);
                                ret = true;
                            }
                        }
                    }
                    else if (lstActiveFlights.SelectedItem != null)
                    {
                        lstActiveFlights.SetSelectedItem(null, report);
                        ret = true;
                    }
                }));

            return ret;
        }

        /// <summary>
        /// Finds the aircraft's list item by matching both source type and Id, and selects it. The
        /// source type comes from the exact runtime type, compared with ==, so a subclass of any
        /// listed type is not recognised. An unrecognised type stays None and can only match list
        /// items whose type is None.
        /// </summary>
        private bool SetSelectedAircraft(Aircraft aircraft, bool report = true)
        {
            bool ret = false;
            Invoke(new MethodInvoker(
                () =>
                {
                    if (aircraft != null)
                    {
                        AircraftType type = AircraftType.None;
                        if (aircraft.GetType() == typeof(ActiveFlight))
                        {
                            type = AircraftType.FSRadioAircraft;
                        }
                        else if (aircraft.GetType() == typeof(FlightShareAircraft) || aircraft.GetType() == typeof(FlightShareAircraft2))
                        {
                            type = AircraftType.FlightShareAircraft;
                        }
                        else if (aircraft.GetType() == typeof(VatSimAircraft) || aircraft.GetType() == typeof(VatSimAircraft2))
                        {
                            type = AircraftType.VatSimAircraft;
                        }
                        else if (aircraft.GetType() == typeof(AiAircraft))
                        {
                            type = AircraftType.AiAircraft;
                        }

                        ActiveFlightsListBoxItem match = null;

                        match = (from ActiveFlightsListBoxItem i in lstActiveFlights.Items
                                 where i.AircraftType == type && i.Id == aircraft.Id
                                 select i).FirstOrDefault();

                        if (match != null)
                        {
                            if (!ReferenceEquals(lstActiveFlights.SelectedItem, match))
                            {
                                lstActiveFlights.SetSelectedItem(match, report);
                                ret = true;
                            }
                        }
                    }
                    else if (lstActiveFlights.SelectedItem != null)
                    {
                        lstActiveFlights.SetSelectedItem(null, report);
                        ret = true;
                    }
                }));

            return ret;
        }

        /// <summary>
        /// Must run on the UI thread; it recreates the marker for the followed aircraft by looking
        /// up FollowFlightId in the collection for FollowFlightType. For FSRadio traffic the id
        /// must parse as an int. FlightShare and VatSim entries are cast to Aircraft and wrapped in
        /// new FlightShareAircraft or VatSimAircraft objects before the marker is built. Self, and
        /// any type without a case such as None, creates nothing.
        /// </summary>
        private void ShowActiveFlightMarker()
        {
            switch (FollowFlightType)
            {
                case AircraftType.FSRadioAircraft:
                    CreateFSRadioAircraftMarker2(ActiveFlights[Convert.ToInt32(FollowFlightId)]);
                    break;
                case AircraftType.FlightShareAircraft:
                    CreateFlightShareAircraftMarker2(new FlightShareAircraft((Aircraft)FlightShareAircraft[FollowFlightId]));
                    break;
                case AircraftType.VatSimAircraft:
                    CreateVatSimAircraftMarker2(new VatSimAircraft((Aircraft)VatSimAircraft[FollowFlightId]));
                    break;
                case AircraftType.AiAircraft:
                    CreateAiAircraftMarker2(AiTraffic[FollowFlightId]);
                    break;
                case AircraftType.Self:
                    break;
            }
        }

        /// <summary>
        /// Each link handler below opens a fixed web page in the default browser through
        /// AuthUtil.OpenBrowser from the SpotifyAPI auth library. They ignore the event arguments.
        /// </summary>
        private void linkFSUIPC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("http://www.fsuipc.com/");
        }

        private void linkFlightShare_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.flightshareapp.com/");
        }

        private void linkVatSim_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://vatsim.net/");
        }

        private void linkFIP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.logitechg.com/en-us/products/flight/flight-simulator-instrument-panel.945-000027.html");
        }

        private void linkFSKneedboard_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://fskneeboard.com/");
        }

        private void linkFSDesktop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://fsdesktop.com/");
        }

        private void linkvPilot_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://vpilot.example/");
        }

        private void linkLilNavMap_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://navmap.example/");
        }

        private void linkAirlandFS_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.airlandsim.com/");
        }

        private void linkFsPanelServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("http://panelserver.example/android/");
        }

        private void linkPeixsoft_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.peixsoft.com/");
        }

        private void linkHypePerformanceGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.hypeperformancegroup.com/");
        }

        private void linkMiltech_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.miltechsimulations.com/");
        }

        private void linkEFBConnect_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://efbconnect.example/");
        }

#pragma warning restore CS0169, IDE0051

        /// <summary>
        /// Sets the follow target from a prefixed id. "aitraffic_", "flightshare_", "vatsim_" and
        /// "activeflight_" are followed by a key into that source's collection, and "self_" ignores
        /// its remainder. A bare number means the user's own flight when it is 0 or FlightId, and
        /// otherwise an ActiveFlights key. An empty id clears following. When a key is not found,
        /// the follow state is left unchanged. Selection calls pass report false.
        /// </summary>
        public void SetFlightFollowing(string id)
        {
            if (id.StartsWith("aitraffic_"))
            {
                // The key is the text after the prefix; for example, "aitraffic_ABC12" gives
                // "ABC12".
                string key = id.Substring("aitraffic_".Length);
                if (AiTraffic.Keys.Contains(key))
                {
                    FollowFlightType = AircraftType.AiAircraft;
                    FollowFlightId = key;

                    SetSelectedAircraft(AiTraffic[FollowFlightId], false);
                    SetMapPosition(new PointLatLng(AiTraffic[FollowFlightId].Latitude, AiTraffic[FollowFlightId].Longitude), true);
                }
            }
            else if (id.StartsWith("flightshare_"))
            {
                string key = id.Substring("flightshare_".Length);
                if (FlightShareAircraft.Keys.Contains(key))
                {
                    FollowFlightType = AircraftType.FlightShareAircraft;
                    FollowFlightId = key;

                    SetSelectedAircraft(FlightShareAircraft[FollowFlightId], false);
                    SetMapPosition(new PointLatLng(FlightShareAircraft[FollowFlightId].Latitude, FlightShareAircraft[FollowFlightId].Longitude), true);
                }
            }
            else if (id.StartsWith("vatsim_"))
            {
                string key = id.Substring("vatsim_".Length);
                if (VatSimAircraft.Keys.Contains(key))
                {
                    FollowFlightType = AircraftType.VatSimAircraft;
                    FollowFlightId = key;

                    // The VatSim entry is wrapped in a new VatSimAircraft before selection.
                    // Because SetSelectedAircraft compares exact runtime types, this makes the
                    // wrapper resolve to the VatSim list type whatever the stored entry's own type
                    // is.
                    SetSelectedAircraft(new VatSimAircraft((Aircraft)VatSimAircraft[FollowFlightId]), false);
                    SetMapPosition(new PointLatLng(VatSimAircraft[FollowFlightId].Latitude, VatSimAircraft[FollowFlightId].Longitude), true);
                }
            }
            else if (id.StartsWith("self_"))
            {
                FollowFlightType = AircraftType.Self;
                FollowFlightId = FlightId.ToString();
                SetSelectedFlight(Flight, false);
                // Self following recenters on GeoLocation through .Value, so both coordinates must
                // have values at this point.
                SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
            }
            else if (id.StartsWith("activeflight_"))
            {
                // The remainder must be numeric, since Convert.ToInt32 throws on text like
                // "activeflight_x". For example, "activeflight_17" follows ActiveFlights[17].
                int key = Convert.ToInt32(id.Substring("activeflight_".Length));
                if (ActiveFlights.Keys.Contains(key))
                {
                    FollowFlightType = AircraftType.FSRadioAircraft;
                    FollowFlightId = key.ToString();

                    SetSelectedFlight(ActiveFlights[key], false);
                    SetMapPosition(new PointLatLng(ActiveFlights[key].FlightData.Latitude, ActiveFlights[key].FlightData.Longitude), true);
                }
            }
            else if (!string.IsNullOrEmpty(id))
            {
                // A bare id must also be numeric. For example, "0" or the current FlightId selects
                // self, while "17" follows ActiveFlights[17] if that key exists.
                int key = Convert.ToInt32(id);
                if (key == 0 || key == FlightId)
                {
                    FollowFlightType = AircraftType.Self;
                    FollowFlightId = FlightId.ToString();
                    SetSelectedFlight(Flight, false);
                    SetMapPosition(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), true);
                }
                else
                {
                    if (ActiveFlights.Keys.Contains(key))
                    {
                        FollowFlightType = AircraftType.FSRadioAircraft;
                        FollowFlightId = key.ToString();

                        SetSelectedFlight(ActiveFlights[key], false);
                        SetMapPosition(new PointLatLng(ActiveFlights[key].FlightData.Latitude, ActiveFlights[key].FlightData.Longitude), true);
                    }
                }
            }
            else
            {
                // Reached by an empty string. Following is cleared and the selection dropped
                // without reporting.
                FollowFlightId = null;
                FollowFlightType = AircraftType.None;
                ClearSelectedFlight(false);
            }
        }

        /// <summary>
        /// Tells every FIP page to refresh its active-flight data and redraws its GPS view only
        /// when the page reports a change. Each FIP fan-out below walks every page of every device.
        /// Cast requires every page to be an FIPRadio and throws on any other page type. When
        /// FIPEngine is null, the call does nothing.
        /// </summary>
        private void UpdateFIPActiveFlights()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        if (page.UpdateActiveFlights())
                        {
                            page.UpdateGps();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same fan-out for AI traffic; GPS is redrawn only on pages whose UpdateAITraffic returned
        /// true.
        /// </summary>
        private void UpdateFIPAiTraffic()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        if (page.UpdateAITraffic())
                        {
                            page.UpdateGps();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same fan-out for FlightShare data, with the same change-gated GPS redraw.
        /// </summary>
        private void UpdateFIPFlightShare()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        if (page.UpdateFlightShare())
                        {
                            page.UpdateGps();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same fan-out for VatSim data, with the same change-gated GPS redraw.
        /// </summary>
        private void UpdateFIPVatSim()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        if (page.UpdateVatSim())
                        {
                            page.UpdateGps();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads Settings.GpsRoute into every page. Unlike UpdateFIP(GpsRoute), the route comes
        /// from settings rather than from the caller.
        /// </summary>
        private void UpdateFIPFlightPlan()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.LoadFlightPlan(Settings.GpsRoute);
                    }
                }
            }
        }

        /// <summary>
        /// The wind and temperature indicators shown on the map, which the FIP maps draw too.
        /// </summary>
        internal IEnumerable<GMapMarker> FIPWeatherMarkers => weatherOverlay.Markers.ToList();

        /// <summary>
        /// Asks every page to redraw its weather overlay, which reads FIPWeatherMarkers. That
        /// property returns a ToList copy of weatherOverlay's markers, so a page enumerates a
        /// snapshot rather than the live collection.
        /// </summary>
        private void UpdateFIPWeatherOverlay()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.UpdateWeatherOverlay();
                    }
                }
            }
        }

        /// <summary>
        /// Asks every page to redraw its scale overlay, with no change check.
        /// </summary>
        private void UpdateFIPScaleOverlay()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.UpdateScaleOverlay();
                    }
                }
            }
        }

        /// <summary>
        /// Full page redraw on every page of every device.
        /// </summary>
        private void UpdateFIP()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.UpdatePage();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the same zoom value to every page, so all FIP maps share one zoom level.
        /// </summary>
        private void UpdateFIPZoom(double zoom)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.SetZoom(zoom);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the given route into every page.
        /// </summary>
        private void UpdateFIP(GpsRoute route)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.LoadFlightPlan(route);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the same Flight object to every page; DeleteFIPFlight below undoes this by
        /// setting it to null.
        /// </summary>
        private void UpdateFIP(Flight flight)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.Flight = flight;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flight on every page.
        /// </summary>
        private void DeleteFIPFlight()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.Flight = null;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the play to every page, always passing true as the second argument.
        /// </summary>
        private void UpdateFIP(Play play)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.AddPlay(play, true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the flight data sample to every page, always passing true as the second argument.
        /// </summary>
        private void UpdateFIP(FlightData data)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.AddFlightData(data, true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves every page's GPS view to the given position; unlike the traffic methods, it does
        /// not depend on a change flag.
        /// </summary>
        private void UpdateFIP(PointLatLng position)
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.UpdateGps(position);
                    }
                }
            }
        }
    }
}
