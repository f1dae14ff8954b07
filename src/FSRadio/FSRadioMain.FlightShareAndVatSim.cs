/*
 * Polls two traffic feeds, FlightShare every five seconds and VATSIM every sixty, and mirrors each
 * into three places: a shared dictionary guarded by flightShareLock or vatSimLock, markers on the
 * GMap aircraftOverlay, and items in lstActiveFlights. Adds and changes are pushed out through
 * SendSocketData, and a distance-sorted JSON snapshot is kept for each feed. Each loop keeps going
 * only while its fetching flag, its show setting and User.IsAdmin all hold, and it cuts a pass or
 * a wait short when one of them changes. Marker creation and bulk removal go through Invoke, so
 * they run on the UI thread whichever thread the loop is on. Smaller helpers start the workers,
 * keep the map on a followed flight, filter the VATSIM id box and remove one active flight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.Versioning;
using System.Reflection;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web;



using System.Speech.Synthesis;

using GMap.NET;
using GMap.NET.ObjectModel;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using Svg;

namespace FSRadio
{
    public partial class FSRadioMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs pass after pass until IsFetchingFlightShare, the show setting or admin rights turn
        /// off. Each pass fetches all FlightShare traffic, merges it into the FlightShareAircraft
        /// dictionary, syncs map markers and list items, rebuilds FlightShareJson and then waits up
        /// to five seconds. An exception in a pass goes to ShowError, and the loop carries on with
        /// the next pass.
        /// </summary>
        private async Task RunGetFlightShareAircraftLoopAsync()
        {
            int deleteAllCount = 0;

            while (IsFetchingFlightShare && Settings.ShowFlightShareAircraft && User.IsAdmin)
            {
                try
                {
                    // Snapshot of the setting taken at the start of the pass. The per-aircraft
                    // loop and the wait both compare against it, so a toggle in the options ends
                    // the pass at once.
                    bool showFlightShareAircraft = Settings.ShowFlightShareAircraft;
                    Dictionary<string, FlightShareAircraft> traffic = RestController.GetFlightShareTraffic();

                    // A null fetch result is not treated as empty traffic; it sends control to the
                    // else branch, which hides every FlightShare aircraft.
                    if (traffic != null)
                    {
                        // Aircraft are processed nearest first, by distance from own GeoLocation
                        // in nautical miles. If the pass is cut short by a toggle, the closest
                        // aircraft have already been handled.
                        foreach (FlightShareAircraft flightShareAircraft in traffic.Values.OrderBy(a => Tools.DistanceBetween(a.Latitude, a.Longitude, (double)GeoLocation.Latitude, (double)GeoLocation.Longitude, DistanceUnit.NauticalMiles)))
                        {
                            try
                            {
                                if (!IsFetchingFlightShare || Settings.ShowFlightShareAircraft != showFlightShareAircraft)
                                {
                                    break;
                                }

                                // Own aircraft is skipped by matching its callsign to
                                // FlightSharePilotName, ignoring case. While FlightSharePilotName
                                // is null, no aircraft passes this test, so nothing is added or
                                // updated.
                                if (flightShareAircraft != null && FlightSharePilotName != null && flightShareAircraft.Callsign != null && !flightShareAircraft.Callsign.Equals(FlightSharePilotName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Every FlightShare aircraft is flagged heavy and jet,
                                    // whatever the feed says.
                                    flightShareAircraft.Heavy = true;
                                    flightShareAircraft.EngineType = EngineType.Jet;

                                    // The dictionary is keyed by callsign, so feed entries with
                                    // the same callsign share one stored entry. A new callsign is
                                    // wrapped in FlightShareAircraft2 and announced to socket
                                    // clients once, at insertion.
                                    if (FlightShareAircraft.ContainsKey(flightShareAircraft.Callsign) == false)
                                    {
                                        lock (flightShareLock)
                                        {
                                            FlightShareAircraft2 addFlightShareAircraft = new FlightShareAircraft2(flightShareAircraft);
                                            FlightShareAircraft.Add(flightShareAircraft.Callsign, addFlightShareAircraft);

                                            if (Settings.ShowFlightShareAircraft)
                                            {
                                                SendSocketData(EventType.FlightShareFlights, addFlightShareAircraft, true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For a known callsign, only heading, latitude and
                                        // longitude are compared and copied into the stored entry.
                                        // A socket update goes out only when at least one of them
                                        // differs, so a stationary aircraft sends nothing; the
                                        // stored entry's other fields keep their first values.
                                        bool changed = false;

                                        if (FlightShareAircraft[flightShareAircraft.Callsign].Heading != flightShareAircraft.Heading)
                                        {
                                            FlightShareAircraft[flightShareAircraft.Callsign].Heading = flightShareAircraft.Heading;
                                            changed = true;
                                        }

                                        if (FlightShareAircraft[flightShareAircraft.Callsign].Latitude != flightShareAircraft.Latitude)
                                        {
                                            FlightShareAircraft[flightShareAircraft.Callsign].Latitude = flightShareAircraft.Latitude;
                                            changed = true;
                                        }

                                        if (FlightShareAircraft[flightShareAircraft.Callsign].Longitude != flightShareAircraft.Longitude)
                                        {
                                            FlightShareAircraft[flightShareAircraft.Callsign].Longitude = flightShareAircraft.Longitude;
                                            changed = true;
                                        }

                                        if (changed && Settings.ShowFlightShareAircraft)
                                        {
                                            SendSocketData(EventType.FlightShareFlights, FlightShareAircraft[flightShareAircraft.Callsign], true);
                                        }
                                    }

                                    try
                                    {
                                        // The live setting and admin flag are checked again here,
                                        // because either may have changed since the pass began.
                                        if (Settings.ShowFlightShareAircraft && User.IsAdmin)
                                        {
                                            // Markers exist only for aircraft inside the visible
                                            // map area. An aircraft outside it has its marker
                                            // removed, which keeps the overlay small when the map
                                            // is zoomed in.
                                            if (gMapControl1.ViewArea.Contains(flightShareAircraft.Latitude, flightShareAircraft.Longitude))
                                            {
                                                GAircraftMarker o = null;
                                                // Markers are matched on type and Aircraft.Id, not
                                                // on callsign.
                                                o = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FlightShareAircraft && m.Aircraft.Id == flightShareAircraft.Id);

                                                if (o == null)
                                                {
                                                    // This call goes through Invoke, so the loop blocks
                                                    // until the UI thread has added the marker.
                                                    CreateFlightShareAircraftMarker(flightShareAircraft);
                                                }
                                                else
                                                {
                                                    // An existing marker is edited in place: position
                                                    // and its aircraft copy are updated, and
                                                    // CurrentAltitude is refreshed from own Altitude.
                                                    o.Position = new PointLatLng(flightShareAircraft.Latitude, flightShareAircraft.Longitude);
                                                    o.Aircraft.Latitude = flightShareAircraft.Latitude;
                                                    o.Aircraft.Longitude = flightShareAircraft.Longitude;
                                                    o.Aircraft.Heading = flightShareAircraft.Heading;
                                                    o.Tag = flightShareAircraft;
                                                    o.CurrentAltitude = (int)Altitude;

                                                    string newToolTipText = string.Format("{0}\nHeading: {1}°", flightShareAircraft.Callsign.ToUpper(), Math.Round(flightShareAircraft.Heading, 0));

                                                    // The tooltip is reassigned only when its text has
                                                    // changed.
                                                    if (newToolTipText != o.ToolTipText)
                                                    {
                                                        o.ToolTipText = newToolTipText;
                                                    }
                                                }

                                                // When this aircraft is the followed flight, matched
                                                // here by callsign, the map is recentered on its new
                                                // position each pass.
                                                if (!string.IsNullOrEmpty(FollowFlightId) && flightShareAircraft.Callsign == FollowFlightId && FollowFlightType == AircraftType.FlightShareAircraft)
                                                {
                                                    SetMapPosition(new PointLatLng(flightShareAircraft.Latitude, flightShareAircraft.Longitude), true);
                                                }
                                            }
                                            else
                                            {
                                                GAircraftMarker o = null;
                                                o = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FlightShareAircraft && m.Aircraft.Id == flightShareAircraft.Id);

                                                if (o != null)
                                                {
                                                    RemoveMarker(o);
                                                }
                                            }

                                            // AddFlightShareItem is called whether or not the
                                            // aircraft is in view. The list therefore covers all
                                            // processed FlightShare traffic, while the map shows
                                            // only the visible part.
                                            AddFlightShareItem(flightShareAircraft);
                                        }
                                    }
                                    catch (Exception) 
                                    { 

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex);
                            }
                        }

                        // If the setting was switched off during the pass, everything is hidden
                        // now rather than on the next check of the outer loop.
                        if (!Settings.ShowFlightShareAircraft)
                        { 
                            RemoveAllFlightShareAircraft(); 
                        }
                        else
                        {
                            try
                            {
                                // In the usual case this selects FlightShare list items whose
                                // callsign is missing from the fetched traffic, so aircraft that
                                // left the feed are removed from the list.
                                List<ActiveFlightsListBoxItem> listDelete = null;
                                // When deleteAllCount has reached 5, every FlightShare item is
                                // selected instead, and the counter is set back to 0 after the
                                // removals.
                                if (deleteAllCount >= 5)
                                    listDelete = lstActiveFlights.Items.Where(a => a.AircraftType == AircraftType.FlightShareAircraft).ToList();
                                else
                                    listDelete = lstActiveFlights.Items.Where(a => a.AircraftType == AircraftType.FlightShareAircraft && !traffic.ContainsKey(a.Callsign)).ToList();

                                if (listDelete != null)
                                {
                                    foreach (ActiveFlightsListBoxItem flightToDelete in listDelete)
                                    {
                                        RemoveFlightShareAircraft(flightToDelete, true);
                                    }

                                    if (deleteAllCount >= 5)
                                    {
                                        deleteAllCount = 0;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex);
                            }
                        }
                        
                        // The JSON snapshot is built under flightShareLock, so it does not run
                        // alongside the inserts that also take that lock. It is ordered by
                        // distance like the fetch loop, and the field is reassigned only when the
                        // text differs.
                        if (Settings.ShowFlightShareAircraft)
                        {
                            lock (flightShareLock)
                            {
                                string newJson = JsonConvert.SerializeObject(FlightShareAircraft.Values.OrderBy(a => Tools.DistanceBetween( a.Latitude, a.Longitude, (double)GeoLocation.Latitude, (double)GeoLocation.Longitude, DistanceUnit.NauticalMiles)));
                                if (!newJson.Equals(FlightShareJson))
                                {
                                    FlightShareJson = newJson;
                                }
                                
                            }
                        }

                        try
                        {
                            // UpdateFIPFlightShare runs once the pass's state is updated. Its
                            // errors are reported but do not stop the loop.
                            UpdateFIPFlightShare();
                        }
                        catch(Exception ex)
                        {
                            ShowError(ex);
                        }
                    }
                    else
                    {
                        // A null fetch result hides all FlightShare aircraft; the loop then waits
                        // and tries again.
                        RemoveAllFlightShareAircraft();
                    }

                    // Waits up to 5000 ms in 100 ms steps, so a toggle, loss of admin, a stop
                    // request or form closing ends the wait within about 100 ms.
                    // ConfigureAwait(false) lets the loop resume on a thread-pool thread rather
                    // than the UI thread.
                    DateTime startTime = DateTime.UtcNow;

                    while (((DateTime.UtcNow - startTime).TotalMilliseconds < 5000) && IsFetchingFlightShare && !IsClosing)
                    {
                        // Breaking hands control back to the outer while, which exits if the
                        // setting is now off or admin rights are gone.
                        if (showFlightShareAircraft != Settings.ShowFlightShareAircraft || !User.IsAdmin)
                        {
                            break;
                        }

                        await Task.Delay(100).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    ShowError(ex);
                }
            }
        }

        /// <summary>
        /// Builds a FlightShare marker whose hover tooltip shows the upper-cased callsign and the
        /// heading rounded to whole degrees. For example, 271.6 shows as 272°, and 270.5 shows as
        /// 270° because Math.Round rounds halves to even. It adds to the overlay directly, so it
        /// must run on the UI thread; CreateFlightShareAircraftMarker makes sure of that.
        /// </summary>
        private void CreateFlightShareAircraftMarker2(FlightShareAircraft flightShareAircraft)
        {
            GAircraftMarker marker = new GAircraftMarker(new PointLatLng(flightShareAircraft.Latitude, flightShareAircraft.Longitude), flightShareAircraft);
            marker.AircraftType = AircraftType.FlightShareAircraft;
            marker.ToolTipText = string.Format("{0}\nHeading: {1}°", flightShareAircraft.Callsign.ToUpper(), Math.Round(flightShareAircraft.Heading, 0));
            GMapToolTip tt = new GMapToolTip(marker);
            // The tooltip background takes the marker's own color, with white text and border, and
            // it is drawn 20 px right of and 20 px above the marker point.
            tt.Fill = new SolidBrush(marker.Color);
            tt.Foreground = Brushes.White;
            tt.Stroke = new Pen(Brushes.White);
            tt.Offset = new Point(20, -20);
            marker.ToolTip = tt;
            marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;

            // CurrentAltitude holds own aircraft altitude truncated to an int, not the FlightShare
            // aircraft's altitude.
            marker.CurrentAltitude = (int)Altitude;

            // Tag keeps the FlightShareAircraft; the update path in the loop overwrites it each
            // pass.
            marker.Tag = flightShareAircraft;
            aircraftOverlay.Markers.Add(marker);
        }

        private void CreateFlightShareAircraftMarker(FlightShareAircraft flightShareAircraft)
        {
            // Control.Invoke is synchronous: the calling thread waits until the UI thread has run
            // the delegate, and an exception thrown inside it surfaces to the caller.
            this.Invoke((MethodInvoker)delegate
            {
                CreateFlightShareAircraftMarker2(flightShareAircraft);
            });

            return;
        }

        /// <summary>
        /// Hides all FlightShare aircraft. On the UI thread, it starts
        /// hideFlightShareAircraftBackgroundWorker unless that worker is already running, and it
        /// tells socket clients to hide their FlightShare flights either way. Any exception,
        /// including one from Invoke itself, is swallowed, so callers never see a failure.
        /// </summary>
        private void RemoveAllFlightShareAircraft()
        {
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        if (!hideFlightShareAircraftBackgroundWorker.IsBusy)
                        {
                            // SuspendLayout is called only together with starting the worker, so
                            // calls made while the worker is busy add no further suspension.
                            lstActiveFlights.SuspendLayout();
                            hideFlightShareAircraftBackgroundWorker.RunWorkerAsync();
                        }

                        SendSocketData(EventType.HideFlightShareFlights, null, true);
                    }
                    catch (Exception ex)
                    { 
                        
                    }
                });
            }
            catch (Exception ex)
            { 
                
            }
        }

        /// <summary>
        /// Starts the FlightShare worker only when no fetch is running, the worker is idle, and the
        /// setting and admin rights allow it. Repeated calls therefore do not start a second run
        /// while one is active.
        /// </summary>
        private void LoadFlightShare()
        {
            if (!IsFetchingFlightShare && !getFlightShareAircraftBackgroundWorker.IsBusy && Settings.ShowFlightShareAircraft && User.IsAdmin)
            {
                getFlightShareAircraftBackgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Same guard for the VATSIM worker; its DoWork sets IsFetchingVatSim itself once it
        /// starts.
        /// </summary>
        private void LoadVatSim()
        {
            if (!IsFetchingVatSim && !getVatSimAircraftBackgroundWorker.IsBusy && Settings.ShowVatSimAircraft && User.IsAdmin)
            {
                getVatSimAircraftBackgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Recenters the map on the followed flight, re-invoking itself on the UI thread when
        /// called from another thread. Self uses own GeoLocation; other types look up a marker of
        /// that type whose Aircraft.Id equals FollowFlightId. The loops remove markers outside the
        /// view area, so a followed aircraft that has left the view has no marker, and the map does
        /// not move. Types without a case, such as None, do nothing.
        /// </summary>
        private void RecenterMapOnFlight()
        {
            if (gMapControl1.InvokeRequired)
            {
                try
                {
                    this.Invoke(new VoidDelegate(RecenterMapOnFlight));
                }
                catch (Exception ex)
                { 

                }
            }
            else
            {
                // A null or empty FollowFlightId means nothing is followed.
                if (!string.IsNullOrEmpty(FollowFlightId))
                {
                    switch (FollowFlightType)
                    {
                        case AircraftType.Self:
                            SetMapPosition(new PointLatLng((double)GeoLocation.Latitude, (double)GeoLocation.Longitude), true);
                            break;

                        case AircraftType.FSRadioAircraft:
                            GAircraftMarker sim = null;
                            sim = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FSRadioAircraft && m.Aircraft.Id == FollowFlightId);

                            if (sim != null)
                            {
                                SetMapPosition(sim.Position, true);
                            }
                            break;

                        case AircraftType.FlightShareAircraft:
                            GAircraftMarker flightshare = null;
                            flightshare = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FlightShareAircraft && m.Aircraft.Id == FollowFlightId);

                            if (flightshare != null)
                            {
                                SetMapPosition(flightshare.Position, true);
                            }
                            break;

                        case AircraftType.VatSimAircraft:
                            GAircraftMarker vatsam = null;
                            vatsam = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.VatSimAircraft && m.Aircraft.Id == FollowFlightId);

                            if (vatsam != null)
                            {
                                SetMapPosition(vatsam.Position, true);
                            }
                            break;

                        case AircraftType.AiAircraft:
                            GAircraftMarker ai = null;
                            ai = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.AiAircraft && m.Aircraft.Id == FollowFlightId);

                            if (ai != null)
                            {
                                SetMapPosition(ai.Position, true);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Worker body for VATSIM: it sets IsFetchingVatSim, then blocks this worker thread on the
        /// async loop until the loop ends. GetAwaiter().GetResult() rethrows the loop's exception
        /// directly rather than wrapped in an AggregateException.
        /// </summary>
        private void GetVatSimAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsFetchingVatSim = true;

            try
            {
                RunGetVatSimAircraftLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // A failed loop is reported as cancelled through e.Cancel, not as a worker error.
                e.Cancel = true;
            }

            // If IsFetchingVatSim was cleared elsewhere, a stop was requested, and that is also
            // reported as cancellation.
            if (!IsFetchingVatSim)
            { 
                e.Cancel = true;
            }

            // Cleanup runs however the loop ended: the flag is cleared, the JSON becomes an empty
            // array, the display is hidden and the dictionary is emptied, so a later LoadVatSim
            // starts fresh.
            IsFetchingVatSim = false;
            VatSimJson = "[]";
            RemoveAllVatSimAircraft();
            VatSimAircraft.Clear(); 
        }

        /// <summary>
        /// Each pass fetches VATSIM traffic, merges it into VatSimAircraft, syncs markers and list
        /// items, rebuilds VatSimJson and then waits up to 60 seconds. Unlike the FlightShare loop,
        /// errors inside a pass are dropped silently. The catch around the whole loop rethrows, so
        /// only a failure outside the inner handlers, such as one in GetRange or the wait, reaches
        /// DoWork.
        /// </summary>
        private async Task RunGetVatSimAircraftLoopAsync()
        {
            try
            {
                while (IsFetchingVatSim && Settings.ShowVatSimAircraft && User.IsAdmin)
                {
                    bool showVatSimTraffic = Settings.ShowVatSimAircraft;
                    // The range is captured here so the wait below can end early once
                    // Settings.Range no longer equals it.
                    int maxRange = GetRange();

                    try
                    {
                        Dictionary<string, VatSimAircraft> aircraft = RestController.GetVatSimTraffic();

                        if (aircraft != null)
                        {
                            foreach (VatSimAircraft vatSimAircraft in aircraft.Values.OrderBy(a => Tools.DistanceBetween(a.Latitude, a.Longitude, (double)GeoLocation.Latitude, (double)GeoLocation.Longitude, DistanceUnit.NauticalMiles)))
                            {
                                if (!IsFetchingVatSim || Settings.ShowVatSimAircraft != showVatSimTraffic)
                                {
                                    break;
                                }

                                try
                                {
                                    // Own aircraft is skipped by comparing ClientId with
                                    // Settings.VatSimID.
                                    if (vatSimAircraft.ClientId != Settings.VatSimID)
                                    {
                                        // Each entry is normalized before use: it is flagged jet
                                        // and heavy, both airspeeds are set to its ground speed,
                                        // and AircraftId is copied from ClientId. The KTS value in
                                        // the tooltip is therefore ground speed.
                                        vatSimAircraft.EngineType = EngineType.Jet;
                                        vatSimAircraft.Heavy = true;
                                        vatSimAircraft.AirspeedIndicated = vatSimAircraft.GroundSpeed;
                                        vatSimAircraft.AirspeedTrue = vatSimAircraft.GroundSpeed;
                                        vatSimAircraft.AircraftId = vatSimAircraft.ClientId;

                                        if (VatSimAircraft.ContainsKey(vatSimAircraft.ClientId.ToString()) == false)
                                        {
                                            lock (vatSimLock)
                                            {
                                                // A new entry is wrapped in VatSimAircraft2, stored
                                                // under Id and announced to socket clients once.
                                                VatSimAircraft2 addVatSimAircraft = new VatSimAircraft2(vatSimAircraft);
                                                VatSimAircraft.Add(vatSimAircraft.Id, addVatSimAircraft);

                                                if (Settings.ShowVatSimAircraft)
                                                {
                                                    SendSocketData(EventType.VATSIMFlights, addVatSimAircraft, true);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For a known entry, eight fields are compared and
                                            // copied: latitude, longitude, altitude, friendly
                                            // name, heading, ground speed and both airspeeds. A
                                            // single socket update is sent only if any of them
                                            // differed.
                                            bool changed = false;

                                            if (VatSimAircraft[vatSimAircraft.Id].Latitude != vatSimAircraft.Latitude)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].Latitude = vatSimAircraft.Latitude;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].Longitude != vatSimAircraft.Longitude)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].Longitude = vatSimAircraft.Longitude;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].Altitude != vatSimAircraft.Altitude)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].Altitude = vatSimAircraft.Altitude;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].FriendlyName != vatSimAircraft.FriendlyName)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].FriendlyName = vatSimAircraft.FriendlyName;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].Heading != vatSimAircraft.Heading)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].Heading = vatSimAircraft.Heading;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].GroundSpeed != vatSimAircraft.GroundSpeed)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].GroundSpeed = vatSimAircraft.GroundSpeed;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].AirspeedIndicated != vatSimAircraft.AirspeedIndicated)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].AirspeedIndicated = vatSimAircraft.AirspeedIndicated;
                                                changed = true;
                                            }

                                            if (VatSimAircraft[vatSimAircraft.Id].AirspeedTrue != vatSimAircraft.AirspeedTrue)
                                            {
                                                VatSimAircraft[vatSimAircraft.Id].AirspeedTrue = vatSimAircraft.AirspeedTrue;
                                                changed = true;
                                            }

                                            if (changed && Settings.ShowVatSimAircraft)
                                            {
                                                SendSocketData(EventType.VATSIMFlights, VatSimAircraft[vatSimAircraft.Id], true);
                                            }
                                        }

                                        try
                                        {
                                            // The live setting and admin flag are checked again
                                            // before touching markers, as in the FlightShare loop.
                                            if (Settings.ShowVatSimAircraft && User.IsAdmin)
                                            {
                                                if (gMapControl1.ViewArea.Contains(vatSimAircraft.Latitude, vatSimAircraft.Longitude))
                                                {
                                                    GAircraftMarker o = null;
                                                    // VATSIM markers are matched on UserId, through a
                                                    // cast of the marker's Aircraft to VatSimAircraft.
                                                    o = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.VatSimAircraft && ((VatSimAircraft)m.Aircraft).UserId == vatSimAircraft.UserId);

                                                    if (o == null)
                                                    {
                                                        CreateVatSimAircraftMarker(vatSimAircraft);
                                                    }
                                                    else
                                                    {
                                                        // Unlike the FlightShare path, the marker's Aircraft
                                                        // is replaced by the freshly fetched object rather
                                                        // than edited.
                                                        o.Aircraft = vatSimAircraft;
                                                        o.Position = new PointLatLng(vatSimAircraft.Latitude, vatSimAircraft.Longitude);
                                                        o.CurrentAltitude = (int)Altitude;
                                                        o.Tag = vatSimAircraft;

                                                        // This is the same text layout that
                                                        // CreateVatSimAircraftMarker2 builds, so the
                                                        // comparison below reassigns only when the data
                                                        // changed. When AltitudeScale is not "Feet", feet
                                                        // are divided by 3.28084: 35000 ft shows as 10668M.
                                                        string newToolTipText = string.Format(
                                                            "{0}\n{1}\nAltitude: {2}{3}\nSpeed: {4} KTS\nHeading: {5}°",
                                                            vatSimAircraft.Callsign,
                                                            o.Aircraft.FriendlyName,
                                                            Math.Round(AppSettings.AltitudeScale.Equals("Feet") ? vatSimAircraft.Altitude : vatSimAircraft.Altitude / 3.28084, 0),
                                                            AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M",
                                                            vatSimAircraft.AirspeedTrue,
                                                            Math.Round(vatSimAircraft.Heading, 0));

                                                        if (newToolTipText != o.ToolTipText)
                                                        {
                                                            o.ToolTipText = newToolTipText;
                                                        }
                                                    }

                                                    // A followed VATSIM flight is matched on Id, and the
                                                    // map follows it each pass while it is in view.
                                                    if (vatSimAircraft.Id == FollowFlightId && FollowFlightType == AircraftType.VatSimAircraft)
                                                    {
                                                        SetMapPosition(new PointLatLng(vatSimAircraft.Latitude, vatSimAircraft.Longitude), true);
                                                    }
                                                }
                                                else
                                                {
                                                    GAircraftMarker o = null;
                                                    o = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.VatSimAircraft && ((VatSimAircraft)m.Aircraft).UserId == vatSimAircraft.UserId);

                                                    if (o != null)
                                                    {
                                                        RemoveMarker(o);
                                                    }
                                                }

                                                // The list item is handled whether or not the
                                                // aircraft is in view, as in the FlightShare loop.
                                                AddVatSimItem(vatSimAircraft);
                                            }
                                        }
                                        catch (Exception) 
                                        { 

                                        }
                                    }
                                }
                                catch (Exception) 
                                { 

                                }
                            }
                        }

                        // A setting switched off during the pass hides everything right away.
                        if (!Settings.ShowVatSimAircraft)
                        {
                            RemoveAllVatSimAircraft();
                        }
                        else
                        {
                            try
                            {
                                // List items whose Id is not a key of the fetched dictionary are
                                // removed, which drops pilots that left the feed.
                                List<ActiveFlightsListBoxItem> listDelete = lstActiveFlights.Items.Where(a => a.AircraftType == AircraftType.VatSimAircraft && !aircraft.ContainsKey(a.Id)).ToList();

                                if (listDelete != null)
                                {
                                    foreach (ActiveFlightsListBoxItem flightToDelete in listDelete)
                                    {
                                        RemoveVatSimAircraft(flightToDelete, true);
                                    }
                                }
                            }
                            catch (Exception) 
                            { 

                            }
                        }

                        if (Settings.ShowVatSimAircraft)
                        {
                            // The snapshot is serialized under vatSimLock, ordered by distance,
                            // and stored only when the text changed.
                            lock (vatSimLock)
                            {
                                string newJson = JsonConvert.SerializeObject(VatSimAircraft.Values.OrderBy(a => Tools.DistanceBetween(a.Latitude, a.Longitude, (double)GeoLocation.Latitude, (double)GeoLocation.Longitude, DistanceUnit.NauticalMiles)));
                                if (!newJson.Equals(VatSimJson))
                                {
                                    VatSimJson = newJson;
                                }
                            }
                        }

                        try
                        {
                            // UpdateFIPVatSim runs after the state is updated; its errors are
                            // ignored.
                            UpdateFIPVatSim();
                        }
                        catch (Exception) 
                        {
                        }
                    }
                    catch (Exception) 
                    { 

                    }

                    // The setting is re-read just before waiting, so the wait reacts only to a
                    // toggle made from here on.
                    showVatSimTraffic = Settings.ShowVatSimAircraft;

                    DateTime startTime = DateTime.UtcNow;

                    // Waits up to 60000 ms in 100 ms steps. It also ends early on a toggle, loss
                    // of admin, closing, or a change to the range setting, so a new range takes
                    // effect on the next pass without a full minute's delay.
                    while (((DateTime.UtcNow - startTime).TotalMilliseconds < 60000) && IsFetchingVatSim && !IsClosing)
                    {
                        if (showVatSimTraffic != Settings.ShowVatSimAircraft || !User.IsAdmin || maxRange != Settings.Range)
                        {
                            break;
                        }

                        await Task.Delay(100).ConfigureAwait(false);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a VATSIM marker whose tooltip lists callsign, friendly name, altitude in the
        /// chosen scale, speed and heading. It adds to the overlay directly, so it must run on the
        /// UI thread; CreateVatSimAircraftMarker makes sure of that.
        /// </summary>
        private void CreateVatSimAircraftMarker2(VatSimAircraft vatSimAircraft)
        {
            GAircraftMarker marker = new GAircraftMarker(new PointLatLng(vatSimAircraft.Latitude, vatSimAircraft.Longitude), vatSimAircraft);
            marker.AircraftType = AircraftType.VatSimAircraft;
            
            marker.ToolTipText = vatSimAircraft.Callsign + "\n" + vatSimAircraft.FriendlyName + "\nAltitude: ";
            // Altitude is rounded to whole units after conversion: 1000 ft in metres is 1000 /
            // 3.28084 = 304.8, shown as 305M.
            marker.ToolTipText += Math.Round(AppSettings.AltitudeScale.Equals("Feet") ? vatSimAircraft.Altitude : vatSimAircraft.Altitude / 3.28084, 0).ToString();
            marker.ToolTipText += AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M";
            marker.ToolTipText += string.Format("\nSpeed: {0} KTS\nHeading: {1}°", vatSimAircraft.AirspeedTrue, Math.Round(vatSimAircraft.Heading, 0));
            GMapToolTip tt = new GMapToolTip(marker);
            // Tooltip styling matches the FlightShare markers: marker-colored fill, white text and
            // border, offset 20 px right and 20 px up.
            tt.Fill = new SolidBrush(marker.Color);
            tt.Foreground = Brushes.White;
            tt.Stroke = new Pen(Brushes.White);
            tt.Offset = new Point(20, -20);
            marker.ToolTip = tt;
            marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;

            // CurrentAltitude is own aircraft altitude truncated to an int, not the VATSIM
            // aircraft's altitude.
            marker.CurrentAltitude = (int)Altitude;

            marker.Tag = vatSimAircraft;
            aircraftOverlay.Markers.Add(marker);
        }

        private void CreateVatSimAircraftMarker(VatSimAircraft vatSimAircraft)
        {
            // Blocking hand-off to the UI thread, as in CreateFlightShareAircraftMarker; the
            // caller waits for the marker to be added.
            this.Invoke((MethodInvoker)delegate
            {
                CreateVatSimAircraftMarker2(vatSimAircraft);
            });

            return;
        }

        /// <summary>
        /// Mirror of RemoveAllFlightShareAircraft for VATSIM: on the UI thread, it starts
        /// hideVatSimAircraftBackgroundWorker if that worker is idle, sends HideVATSIMFlights, and
        /// swallows all errors.
        /// </summary>
        private void RemoveAllVatSimAircraft()
        {
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        if (!hideVatSimAircraftBackgroundWorker.IsBusy)
                        {
                            lstActiveFlights.SuspendLayout();
                            hideVatSimAircraftBackgroundWorker.RunWorkerAsync();
                        }

                        SendSocketData(EventType.HideVATSIMFlights, null, true);
                    }
                    catch (Exception ex)
                    { 
                        
                    }
                });
            }
            catch (Exception ex)
            { 
                
            }
        }


        /// <summary>
        /// Keeps typed input in the VATSIM id box numeric. Digits and control keys such as
        /// Backspace go through; any other character is marked handled and is not inserted.
        /// </summary>
        private void tbVatSimId_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes one active flight on the UI thread. It drops the flight from ActiveFlights,
        /// optionally deletes its list item, removes its map marker, and, if that marker was the
        /// followed flight, moves following back to own flight or clears it. flight.Id must parse
        /// as an int: a failing Convert.ToInt32 throws inside the delegate, reaches this method
        /// through Invoke and is swallowed, leaving the later steps undone.
        /// </summary>
        private void RemoveActiveFlight(ActiveFlightsListBoxItem flight, bool removeFromList)
        {
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    // ActiveFlights is keyed by the numeric id, so the string Id is converted for
                    // both lookup and removal. The HideActiveFlight socket event goes out only
                    // when the flight was present.
                    if (ActiveFlights.ContainsKey(Convert.ToInt32(flight.Id)))
                    {
                        SendSocketData(EventType.HideActiveFlight, flight.Id, true);
                        ActiveFlights.Remove(Convert.ToInt32(flight.Id));
                    }

                    if (removeFromList)
                    {
                        DeleteFlightItem(flight);
                    }

                    GAircraftMarker r = null;
                    // Markers are matched through their Tag cast to ActiveFlight, so the Tag of
                    // each FSRadioAircraft marker checked must be an ActiveFlight, or the cast
                    // throws.
                    r = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FSRadioAircraft && ((ActiveFlight)m.Tag).FlightId == Convert.ToInt32(flight.Id));

                    if (r != null)
                    {
                        RemoveMarker(r);

                        // Runs only when the removed marker was the followed flight. If own
                        // FlightId is non-zero, following switches to Self and clients get "self_"
                        // plus that id, so FlightId 42 sends "self_42"; if FlightId is 0,
                        // following is cleared and clients get null.
                        if ((string)((ActiveFlight)r.Tag).FlightId.ToString() == FollowFlightId && FollowFlightType == AircraftType.FSRadioAircraft)
                        {
                            if (FlightId != 0)
                            {
                                FollowFlightId = FlightId.ToString();
                                FollowFlightType = AircraftType.Self;
                                SetSelectedFlight(Flight, true);
                                SendSocketData(EventType.FollowFlight, "self_" + FlightId.ToString(), true);
                            }
                            else
                            {
                                FollowFlightId = null;
                                FollowFlightType = AircraftType.None;
                                ClearSelectedFlight(true);
                                SendSocketData(EventType.FollowFlight, null, true);
                            }

                            // In both cases the map recenters on own GeoLocation.
                            SetMapPosition(new PointLatLng((double)GeoLocation.Latitude, (double)GeoLocation.Longitude), true);
                        }
                    }
                });
            }
            catch (Exception ex)
            { 
                
            }
        }
    }
}
