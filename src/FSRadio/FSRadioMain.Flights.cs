/*
 * Polls the server about once a second for other users' active flights and reconciles the result
 * with three views: the `ActiveFlights` dictionary, the `lstActiveFlights` list box and the
 * markers on `aircraftOverlay`. Changed or new flights are pushed out through `SendSocketData`.
 * Because the loop runs off the UI thread, each change to a control goes through a small wrapper
 * that calls `Invoke`, and the matching method ending in "2" does the actual work on the UI
 * thread. The list box is kept in groups: FSRadio flights first, then FlightShare, then VatSim,
 * then AI aircraft. Two map handlers at the end reload tiles after a cache update and open a
 * context menu at a right-clicked point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        #region Main Form Methods
        #region Flights
        /// <summary>
        /// Runs until `fetchingFlights` becomes false. Each pass fetches flights, prunes the list
        /// and map, updates or adds each flight, then waits about one second. Exceptions inside a
        /// pass are swallowed so that one failed fetch or bad entry does not end the loop. Only an
        /// exception escaping the wait step reaches the outer catch, which rethrows it.
        /// </summary>
        private async Task RunGetFlightsLoopAsync()
        {
            try
            {
                while (fetchingFlights)
                {
                    try
                    {
                        // The result is keyed by flight id. A null result skips the whole pass,
                        // including both cleanup steps, so existing list items, markers and saved
                        // flights stay as they were.
                        Dictionary<int, ActiveFlight> flights = RestController.GetActiveFlightsForUser();

                        if (flights != null)
                        {
                            // Clean the active flights list first
                            try
                            {
                                // Selects FSRadio list items that are not the user's own flight
                                // and whose id is missing from the new result. The own-flight test
                                // runs first and short-circuits, so `Convert.ToInt32` only sees
                                // other ids. A non-numeric id throws, and the catch then skips
                                // list cleanup for this pass. `ToList` takes a snapshot so
                                // removals do not change the collection being enumerated.
                                var lstToRemove = lstActiveFlights.Items.Where(a => a.AircraftType == AircraftType.FSRadioAircraft && a.Id != FlightId.ToString() && !flights.ContainsKey(Convert.ToInt32(a.Id))).ToList();

                                if (lstToRemove != null)
                                {
                                    foreach (var item in lstToRemove)
                                    {
                                        RemoveActiveFlight(item, true);
                                    }
                                }
                            }
                            catch (Exception) { }

                            // Clean the map
                            try
                            {
                                // Collects FSRadio items to drop. An item is dropped when its id
                                // is absent from the result, or when its entry lacks `FlightData`,
                                // `Aircraft` or `User`, the same fields the processing step below
                                // requires. Removals happen after the loop so the enumerated
                                // collection is not changed mid-iteration.
                                List<ActiveFlightsListBoxItem> lstToRemove = new List<ActiveFlightsListBoxItem>();

                                foreach (var flight in GetFlightItems().Where(i => i.AircraftType == AircraftType.FSRadioAircraft))
                                {
                                    // The user's own flight is never pruned here.
                                    if (Convert.ToInt32(flight.Id) != FlightId)
                                    {
                                        if (flights.ContainsKey(Convert.ToInt32(flight.Id)))
                                        {
                                            var fsRadioFlight = flights[Convert.ToInt32(flight.Id)];

                                            if (fsRadioFlight == null || fsRadioFlight.FlightData == null || fsRadioFlight.Aircraft == null || fsRadioFlight.User == null)
                                            {
                                                lstToRemove.Add(flight);
                                            }
                                        }
                                        else
                                        {
                                            lstToRemove.Add(flight);
                                        }
                                    }
                                }

                                foreach (var flightToRemove in lstToRemove)
                                {
                                    RemoveActiveFlight(flightToRemove, true);
                                }
                            }
                            catch (Exception) { }

                            // Now process the flights
                            foreach (var flight in flights.Values.Where(a => a != null && a.FlightData != null).OrderBy(a => Tools.DistanceBetween(a.FlightData.Latitude, a.FlightData.Longitude, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles)))
                            {
                                // Flights are visited nearest first, by nautical-mile distance
                                // from `GeoLocation`. Each one has its own try, so a failure on
                                // one entry does not stop the rest.
                                try
                                {
                                    // Skips incomplete entries, the user's own flight by
                                    // `FlightId`, and any flight belonging to the user id in
                                    // `Settings`, so the user never appears as another aircraft.
                                    if (flight.FlightData != null && flight.Aircraft != null && flight.User != null && flight.FlightId != FlightId && flight.User.UserId != Settings.UserId)
                                    {
                                        // Set when the update differs enough from the saved copy
                                        // to be worth broadcasting.
                                        bool changed = false;

                                        // A known flight is updated in place, so the instance
                                        // stored in `ActiveFlights` stays the same object.
                                        if (ActiveFlights.ContainsKey(flight.FlightId))
                                        {
                                            var savedFlight = ActiveFlights[flight.FlightId];

                                            if (flight.FlightData != null)
                                            {
                                                if (savedFlight.FlightData != null)
                                                {
                                                    // Speed, altitude and heading count as changed only
                                                    // when their rounded values differ. For example,
                                                    // altitudes 1000.3 and 1000.4 both round to 1000 and
                                                    // do not count. Latitude and longitude are compared
                                                    // exactly, so any movement at all counts.
                                                    if (Math.Round(savedFlight.FlightData.AirspeedTrue) != Math.Round(flight.FlightData.AirspeedTrue) ||
                                                        Math.Round(savedFlight.FlightData.Altitude) != Math.Round(flight.FlightData.Altitude) ||
                                                        Math.Round(savedFlight.FlightData.Heading) != Math.Round(flight.FlightData.Heading) ||
                                                        savedFlight.FlightData.Latitude != flight.FlightData.Latitude ||
                                                        savedFlight.FlightData.Longitude != flight.FlightData.Longitude)
                                                    {
                                                        changed = true;
                                                    }
                                                }

                                                // Stores a new `FlightData` built from the fetched
                                                // one rather than the fetched instance itself.
                                                savedFlight.FlightData = new FlightData(flight.FlightData);
                                            }
                                            else
                                            {
                                                if (savedFlight.FlightData != null)
                                                {
                                                    changed = true;
                                                }
                                                savedFlight.FlightData = null;
                                            }

                                            // For play history, only a different `Id` or `Type`
                                            // from the saved value marks a change; a change in
                                            // `Name` alone does not.
                                            if (flight.PlayHistory != null)
                                            {
                                                if (savedFlight.PlayHistory != null)
                                                {
                                                    if (savedFlight.PlayHistory.Id != flight.PlayHistory.Id || savedFlight.PlayHistory.Type != flight.PlayHistory.Type)
                                                    {
                                                        changed = true;
                                                    }
                                                }

                                                savedFlight.PlayHistory = new Play(flight.PlayHistory);
                                                // Images are rebuilt in teal on every pass for a
                                                // known flight that has play history.
                                                savedFlight.PlayHistory.CreateImages(Color.Teal);
                                            }
                                            else
                                            {
                                                if (savedFlight.PlayHistory != null)
                                                {
                                                    changed = true;
                                                }
                                                savedFlight.PlayHistory = null;
                                            }

                                            if (changed)
                                            {
                                                // Only changed flights are rebroadcast, which keeps
                                                // socket traffic down when the other aircraft are
                                                // idle.
                                                SendSocketData(EventType.ActiveFlights, savedFlight, true);
                                            }
                                        }
                                        else
                                        {
                                            // A first-seen flight gets its images, is stored and
                                            // is broadcast straight away. The `Add` cannot hit a
                                            // duplicate key because this branch runs only when
                                            // `ContainsKey` was false.
                                            if (flight.PlayHistory != null)
                                            {
                                                flight.PlayHistory.CreateImages(Color.Teal);
                                            }
                                            ActiveFlights.Add(flight.FlightId, flight);
                                            SendSocketData(EventType.ActiveFlights, flight, true);
                                        }

                                        // Markers exist only for flights inside the visible map
                                        // area. A flight outside it has its marker removed below,
                                        // but it still gets a list item.
                                        if (gMapControl1.ViewArea.Contains(flight.FlightData.Latitude, flight.FlightData.Longitude))
                                        {
                                            // The marker is found by its type and the `FlightId`
                                            // of the `ActiveFlight` in its `Tag`. `Cast` needs
                                            // every overlay marker to be a `GAircraftMarker`; any
                                            // exception here is caught by the per-flight catch.
                                            var aircraft = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FSRadioAircraft && ((ActiveFlight)m.Tag).FlightId == flight.FlightId);
                                            if (aircraft == null)
                                            {
                                                // `CreateFSRadioAircraftMarker` switches to the UI
                                                // thread to build and add the marker.
                                                CreateFSRadioAircraftMarker(flight);
                                            }
                                            else
                                            {
                                                // Any flight that reaches this point has an id
                                                // different from `FlightId`, so this takes the
                                                // user's own `Altitude`, truncated to an int.
                                                aircraft.CurrentAltitude = (int)(flight.FlightId == FlightId ? flight.FlightData.Altitude : Altitude);
                                                aircraft.Aircraft.Latitude = flight.FlightData.Latitude;
                                                aircraft.Aircraft.Longitude = flight.FlightData.Longitude;
                                                aircraft.Aircraft.Heading = (int)flight.FlightData.Heading;
                                                aircraft.Aircraft.Altitude = (int)flight.FlightData.Altitude;
                                                aircraft.Aircraft.AirspeedIndicated = (int)flight.FlightData.AirspeedIndicated;
                                                aircraft.Aircraft.AirspeedTrue = (int)flight.FlightData.AirspeedTrue;
                                                aircraft.Position = new GMap.NET.PointLatLng(flight.FlightData.Latitude, flight.FlightData.Longitude);
                                                aircraft.CurrentAltitude = (int)Altitude;
                                                // The tooltip is rebuilt from scratch on each pass:
                                                // callsign, friendly name and start time in Zulu,
                                                // followed by flight data and play details.
                                                aircraft.ToolTipText = $@"{ aircraft.Aircraft.Callsign }
{ aircraft.Aircraft.FriendlyName }
Start: { flight.StartTime.ToZulu() }";

                                                if (flight.FlightData != null)
                                                {
                                                    aircraft.ToolTipText += $@"
Altitude: ";
                                                    // With any scale other than "Feet", the altitude is
                                                    // divided by 3.28084 to give metres. For example,
                                                    // 10000 ft becomes 3047.99…, which rounds to "3,048
                                                    // M". The N0 format adds digit grouping.
                                                    aircraft.ToolTipText += $@"{ string.Format("{0:N0} {1}", Math.Round((AppSettings.AltitudeScale.Equals("Feet") ? flight.FlightData.Altitude : flight.FlightData.Altitude / 3.28084), 0), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M") }
Speed: ";
                                                    // Speed shown is the true airspeed in knots, rounded
                                                    // to a whole number.
                                                    aircraft.ToolTipText += $@"{ string.Format("{0:N0} KTS", Math.Round(flight.FlightData.AirspeedTrue, 0)) }
Heading: ";
                                                    aircraft.ToolTipText += $@"{ string.Format("{0:N0}°", Math.Round(flight.FlightData.Heading)) }";
                                                }

                                                // Play details appear only when the history has both
                                                // a name and an id.
                                                if (flight.PlayHistory != null && !String.IsNullOrEmpty(flight.PlayHistory.Name) && !String.IsNullOrEmpty(flight.PlayHistory.Id))
                                                {
                                                    if (flight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        // Splits at the first " - ". For example, "Artist -
                                                        // Song - Remix" gives artist "Artist" and title
                                                        // "Song - Remix". A name without the separator is
                                                        // shown whole.
                                                        if (flight.PlayHistory.Name.IndexOf(" - ") != -1)
                                                        {
                                                            var artist = flight.PlayHistory.Name.Substring(0, flight.PlayHistory.Name.IndexOf(" - "));
                                                            var title = flight.PlayHistory.Name.Substring(flight.PlayHistory.Name.IndexOf(" - ") + 3);
                                                            aircraft.ToolTipText += $@"
Listening To Spotify
Title: { title }
Artist: { artist }";
                                                        }
                                                        else
                                                        {
                                                            aircraft.ToolTipText += $@"
Listening To Spotify
{ flight.PlayHistory.Name }";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        aircraft.ToolTipText += $@"
Listenting To Radio
{ flight.PlayHistory.Name }";

                                                        if (flight.PlayHistory.Station != null)
                                                        {
                                                            // Builds the location as country, then " - city"
                                                            // plus ", statecode" when a city exists, then ",
                                                            // state" when the state is non-empty, differs from
                                                            // the country, and either city or statecode is
                                                            // empty. For example, Canada, Toronto, ON, Ontario
                                                            // gives "Canada - Toronto, ON". With an empty
                                                            // statecode it gives "Canada - Toronto, Ontario".
                                                            var location = $"{ flight.PlayHistory.Station.country }{ (!string.IsNullOrEmpty(flight.PlayHistory.Station.city) ? $" - { flight.PlayHistory.Station.city}{ (!String.IsNullOrEmpty(flight.PlayHistory.Station.statecode) ? $", { flight.PlayHistory.Station.statecode }" : string.Empty) }" : string.Empty) }{(!string.IsNullOrEmpty(flight.PlayHistory.Station.state) && !flight.PlayHistory.Station.state.Equals(flight.PlayHistory.Station.country) && (string.IsNullOrEmpty(flight.PlayHistory.Station.city) || string.IsNullOrEmpty(flight.PlayHistory.Station.statecode)) ? $", { flight.PlayHistory.Station.state }" : string.Empty)}";
                                                            aircraft.ToolTipText += $@"
{ location }
{ flight.PlayHistory.Station.language.ToCamelCase("en-US") }";
                                                        }
                                                    }
                                                }

                                                // The `Tag` now holds the freshly fetched instance,
                                                // not the one stored in `ActiveFlights`. The marker
                                                // lookup above depends on this `Tag` being an
                                                // `ActiveFlight`.
                                                aircraft.Tag = flight;
                                            }

                                            // While following an FSRadio flight, the map recentres
                                            // on it every pass. The string `FollowFlightId` is
                                            // compared with the int id's text.
                                            if (!String.IsNullOrEmpty(FollowFlightId))
                                            {
                                                if (FollowFlightId == flight.FlightId.ToString() && FollowFlightType == AircraftType.FSRadioAircraft)
                                                {
                                                    SetMapPosition(new GMap.NET.PointLatLng(flight.FlightData.Latitude, flight.FlightData.Longitude), true);
                                                }
                                            }

                                        }
                                        else
                                        {
                                            var aircraft = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.FSRadioAircraft && ((ActiveFlight)m.Tag).FlightId == flight.FlightId);
                                            if (aircraft != null)
                                            {
                                                RemoveMarker(aircraft);
                                            }
                                        }
                                        // Added whether the flight is visible on the map or not;
                                        // `AddFlightItem2` ignores flights already listed.
                                        AddFlightItem(flight);
                                    }
                                }
                                catch (Exception) { }
                            }

                            // Serialises the saved flights nearest first. Every stored entry has
                            // non-null `FlightData`, because entries are added and updated only
                            // from flights that passed the check above. The stored JSON is
                            // replaced only when the text differs.
                            string newActiveFlightJson = JsonConvert.SerializeObject(ActiveFlights.Values.OrderBy(a => Tools.DistanceBetween(a.FlightData.Latitude, a.FlightData.Longitude, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles)));
                            if (!newActiveFlightJson.Equals(ActiveFlightsJson))
                            {
                                ActiveFlightsJson = newActiveFlightJson;
                            }

                            try
                            {
                                // Kept in its own try so that a failure here is contained, like
                                // the other steps of the pass.
                                UpdateFIPActiveFlights();
                            }
                            catch (Exception) { }
                        }
                    }
                    catch (Exception) { }

                    // Waits up to about one second in 100 ms steps, so setting `fetchingFlights`
                    // to false or closing the form takes effect within roughly 100 ms.
                    // `ConfigureAwait(false)` lets later passes resume off the UI context, which
                    // is why control updates go through `Invoke`.
                    var startTime = DateTime.UtcNow;

                    while ((DateTime.UtcNow - startTime).TotalMilliseconds < 1000 && fetchingFlights && !IsClosing)
                    {
                        await Task.Delay(100).ConfigureAwait(false);
                    }
                }
            }
            catch
            {
                // A bare `throw` keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Must run on the UI thread; `CreateFSRadioAircraftMarker` calls it through `Invoke`. It
        /// builds a marker whose tooltip shows on mouse-over, filled with the marker colour, in
        /// white text with a `ButtonColor` border, offset (20, -20). The tooltip text follows the
        /// same layout as the update path in the polling loop.
        /// </summary>
        private void CreateFSRadioAircraftMarker2(ActiveFlight flight)
        {
            var marker = new GAircraftMarker(new GMap.NET.PointLatLng(flight.FlightData.Latitude, flight.FlightData.Longitude), flight.Aircraft);

            GMapToolTip tip = new GMapToolTip(marker) { Fill = new SolidBrush(marker.Color), Foreground = Brushes.White, Stroke = new Pen(new SolidBrush(AppSettings.ButtonColor)), Offset = new Point(20, -20) };
            marker.ToolTip = tip;
            marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
            marker.AircraftType = AircraftType.FSRadioAircraft;
            // As in the loop, callers pass flights whose id differs from `FlightId`, so this takes
            // the user's own `Altitude`.
            marker.CurrentAltitude = (int)(flight.FlightId == FlightId ? flight.FlightData.Altitude : Altitude);
            marker.Aircraft.Latitude = flight.FlightData.Latitude;
            marker.Aircraft.Longitude = flight.FlightData.Longitude;
            marker.Aircraft.Heading = (int)flight.FlightData.Heading;
            marker.Aircraft.Altitude = (int)flight.FlightData.Altitude;
            marker.Aircraft.AirspeedIndicated = (int)flight.FlightData.AirspeedIndicated;
            marker.Aircraft.AirspeedTrue = (int)flight.FlightData.AirspeedTrue;
            marker.Position = new GMap.NET.PointLatLng(flight.FlightData.Latitude, flight.FlightData.Longitude);
            marker.CurrentAltitude = (int)Altitude;
            marker.ToolTipText = marker.Aircraft.Callsign + "\n" + marker.Aircraft.FriendlyName + "\nStart: " + flight.StartTime.ToZulu();

            if (flight.FlightData != null)
            {
                marker.ToolTipText += $@"
Altitude: ";
                // Same conversion as the update path: feet, or feet divided by 3.28084 to give
                // metres, rounded and grouped.
                marker.ToolTipText += $@"{String.Format("{0:N0} {1}", Math.Round((AppSettings.AltitudeScale.Equals("Feet") ? flight.FlightData.Altitude : flight.FlightData.Altitude / 3.28084), 0), AppSettings.AltitudeScale.Equals("Feet") ? "FT" : "M")}
Speed: ";
                marker.ToolTipText += $@"{String.Format("{0:N0} KTS", Math.Round(flight.FlightData.AirspeedTrue, 0))}
Heading: ";
                marker.ToolTipText += $@"{String.Format("{0:N0}°", Math.Round(flight.FlightData.Heading, 0))}";
            }

            if (flight.PlayHistory != null && !String.IsNullOrEmpty(flight.PlayHistory.Name) && !String.IsNullOrEmpty(flight.PlayHistory.Id))
            {
                if (flight.PlayHistory.Type.Equals(SPOTIFY, StringComparison.OrdinalIgnoreCase))
                {
                    if (flight.PlayHistory.Name.IndexOf(" - ") != -1)
                    {
                        // Artist is the text before the first " - ", and title is everything after
                        // it.
                        var artist = flight.PlayHistory.Name.Substring(0, flight.PlayHistory.Name.IndexOf(" - "));
                        var title = flight.PlayHistory.Name.Substring(flight.PlayHistory.Name.IndexOf(" - ") + 3);
                        marker.ToolTipText += $@"
Listening To Spotify
Title: { title }
Artist: { artist }";
                    }
                    else
                    {
                        marker.ToolTipText += $@"
Listening To Spotify
{ flight.PlayHistory.Name }";
                    }
                }
                else
                {
                    marker.ToolTipText += $@"
Listenting To Radio
{ flight.PlayHistory.Name }";

                    if (flight.PlayHistory.Station != null)
                    {
                        // Same location rule as the update path: country, optional city with
                        // statecode, and state only when it adds information.
                        var location = $"{ flight.PlayHistory.Station.country }{ (!string.IsNullOrEmpty(flight.PlayHistory.Station.city) ? $" - { flight.PlayHistory.Station.city}{ (!String.IsNullOrEmpty(flight.PlayHistory.Station.statecode) ? $", { flight.PlayHistory.Station.statecode }" : string.Empty) }" : string.Empty) }{(!string.IsNullOrEmpty(flight.PlayHistory.Station.state) && !flight.PlayHistory.Station.state.Equals(flight.PlayHistory.Station.country) && (string.IsNullOrEmpty(flight.PlayHistory.Station.city) || string.IsNullOrEmpty(flight.PlayHistory.Station.statecode)) ? $", { flight.PlayHistory.Station.state }" : string.Empty)}";
                        marker.ToolTipText += $@"
{ location }
{ flight.PlayHistory.Station.language.ToCamelCase("en-US") }";
                    }
                }
            }

            // The `Tag` must be set before the marker joins the overlay, because the polling loop
            // casts `Tag` to `ActiveFlight` when searching markers.
            marker.Tag = flight;
            aircraftOverlay.Markers.Add(marker);
        }

        /// <summary>
        /// `Invoke` blocks until the UI thread has added the marker. The catch wraps `Invoke`
        /// itself, so any exception is swallowed, including one from `Invoke` after the form's
        /// handle is gone.
        /// </summary>
        private void CreateFSRadioAircraftMarker(ActiveFlight flight)
        {
            try
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    CreateFSRadioAircraftMarker2(flight);
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Removes the marker on the UI thread. Failures, including those of `Invoke` itself, are
        /// swallowed.
        /// </summary>
        private void RemoveMarker(GMapMarker marker)
        {
            try
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    aircraftOverlay.Markers.Remove(marker);
                }));
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Does nothing if an FSRadio item with this id is already listed. Otherwise it inserts
        /// before the first non-FSRadio item, keeping FSRadio flights grouped at the top in arrival
        /// order. For example, [FSRadio A, VatSim X, AI Y] plus FSRadio B gives [A, B, X, Y].
        /// </summary>
        private void AddFlightItem2(ActiveFlight flight)
        {
            var existingItem = lstActiveFlights.Items.FirstOrDefault(a => a.Id == flight.FlightId.ToString() && a.AircraftType == AircraftType.FSRadioAircraft);
            if (existingItem == null)
            {
                ActiveFlightsListBoxItem listBoxItem = new ActiveFlightsListBoxItem() { Id = flight.FlightId.ToString(), Callsign = flight.Callsign, AircraftType = AircraftType.FSRadioAircraft };

                if (flight.FlightId == FlightId)
                {
                    // We always want to user to be at the top of the list
                    lstActiveFlights.Items.Insert(0, listBoxItem);
                }
                else
                {
                    for (int i = 0; i < lstActiveFlights.Items.Count; i++)
                    {
                        if (lstActiveFlights.Items[i].AircraftType != AircraftType.FSRadioAircraft)
                        {
                            lstActiveFlights.Items.Insert(i, listBoxItem);
                            return;
                        }
                    }
                    lstActiveFlights.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        /// The catch sits inside the delegate, so errors from `AddFlightItem2` are swallowed. An
        /// exception from `Invoke` itself reaches the caller, which for the polling loop is its
        /// per-flight catch.
        /// </summary>
        private void AddFlightItem(ActiveFlight flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    AddFlightItem2(flight);
                }
                catch (Exception) { }
            }));
        }
        /// <summary>
        /// Adds nothing while `ShowFlightShareAircraft` is off, and ignores ids already listed as
        /// FlightShare. The new item goes before the first VatSim or AI item, so it lands after the
        /// FSRadio group, or at the end if neither group exists.
        /// </summary>
        private void AddFlightShareItem2(FlightShareAircraft flight)
        {
            var existingItem = lstActiveFlights.Items.FirstOrDefault(a => a.Id == flight.Id && a.AircraftType == AircraftType.FlightShareAircraft);
            if (existingItem == null)
            {
                ActiveFlightsListBoxItem listBoxItem = new ActiveFlightsListBoxItem() { Id = flight.Id, Callsign = flight.Callsign, AircraftType = AircraftType.FlightShareAircraft };
                for (int i = 0; i < lstActiveFlights.Items.Count; i++)
                {
                    if (!Settings.ShowFlightShareAircraft)
                    {
                        return;
                    }
                    if (lstActiveFlights.Items[i].AircraftType == AircraftType.VatSimAircraft || lstActiveFlights.Items[i].AircraftType == AircraftType.AiAircraft)
                    {
                        if (Settings.ShowFlightShareAircraft)
                        {
                            lstActiveFlights.Items.Insert(i, listBoxItem);
                        }
                        return;
                    }
                }
                if (Settings.ShowFlightShareAircraft)
                {
                    lstActiveFlights.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        /// Runs `AddFlightShareItem2` on the UI thread and swallows its exceptions.
        /// </summary>
        private void AddFlightShareItem(FlightShareAircraft flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    AddFlightShareItem2(flight);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Removes this exact item instance on the UI thread.
        /// </summary>
        private void DeleteFlightItem(ActiveFlightsListBoxItem item)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    lstActiveFlights.Items.Remove(item);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Adds nothing while `ShowVatSimAircraft` is off, and ignores ids already listed as
        /// VatSim. The new item goes before the first AI item, otherwise at the end, keeping VatSim
        /// between FlightShare and AI.
        /// </summary>
        private void AddVatSimItem2(VatSimAircraft flight)
        {
            var existingItem = lstActiveFlights.Items.FirstOrDefault(a => a.Id == flight.Id && a.AircraftType == AircraftType.VatSimAircraft);
            if (existingItem == null)
            {
                ActiveFlightsListBoxItem listBoxItem = new ActiveFlightsListBoxItem() { Id = flight.Id, Callsign = flight.Callsign, AircraftType = AircraftType.VatSimAircraft };
                for (int i = 0; i < lstActiveFlights.Items.Count; i++)
                {
                    if (!Settings.ShowVatSimAircraft)
                    {
                        return;
                    }
                    if (lstActiveFlights.Items[i].AircraftType == AircraftType.AiAircraft)
                    {
                        if (Settings.ShowVatSimAircraft)
                        {
                            lstActiveFlights.Items.Insert(i, listBoxItem);
                        }
                        return;
                    }
                }
                if (Settings.ShowVatSimAircraft)
                {
                    lstActiveFlights.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        /// Runs `AddVatSimItem2` on the UI thread and swallows its exceptions.
        /// </summary>
        private void AddVatSimItem(VatSimAircraft flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    AddVatSimItem2(flight);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Removes the given list item instance on the UI thread.
        /// </summary>
        private void DeleteVatSimItem(ActiveFlightsListBoxItem flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    lstActiveFlights.Items.Remove(flight);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Removes the given list item instance on the UI thread.
        /// </summary>
        private void DeleteFlightShareItem(ActiveFlightsListBoxItem flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    lstActiveFlights.Items.Remove(flight);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// AI aircraft form the last group, so a new item is simply appended, and only while
        /// `ShowAiAircraft` is on.
        /// </summary>
        private void AddAiAircraftItem2(AiAircraft flight)
        {
            var existingItem = lstActiveFlights.Items.FirstOrDefault(a => a.Id == flight.Id && a.AircraftType == AircraftType.AiAircraft);
            if (existingItem == null)
            {
                ActiveFlightsListBoxItem listBoxItem = new ActiveFlightsListBoxItem() { Id = flight.Id, Callsign = flight.Callsign, AircraftType = AircraftType.AiAircraft };

                if (Settings.ShowAiAircraft)
                {
                    lstActiveFlights.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        /// Runs `AddAiAircraftItem2` on the UI thread and swallows its exceptions.
        /// </summary>
        private void AddAiAircraftItem(AiAircraft flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    AddAiAircraftItem2(flight);
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Receives an `AiAircraft` rather than a list item, so it finds the item by id and AI type
        /// before removing it. If no item matches, nothing happens.
        /// </summary>
        private void DeleteAiAircraftItem(AiAircraft flight)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    var item = lstActiveFlights.Items.FirstOrDefault(i => i.AircraftType == AircraftType.AiAircraft && i.Id == flight.Id);
                    if (item != null)
                    {
                        lstActiveFlights.Items.Remove(item);
                    }
                }
                catch (Exception) { }
            }));
        }
        /// <summary>
        /// Off the UI thread, it calls itself again through `Invoke` and returns what the UI thread
        /// produced. On the UI thread, it returns `lstActiveFlights.Items`. Any failure yields an
        /// empty collection, so the map cleanup in the loop simply finds nothing to remove.
        /// </summary>
        private ObservableRangeCollection<ActiveFlightsListBoxItem> GetFlightItems()
        {
            ObservableRangeCollection<ActiveFlightsListBoxItem> flights;

            if (lstActiveFlights.InvokeRequired)
            {
                try
                {
                    flights = (ObservableRangeCollection<ActiveFlightsListBoxItem>)Invoke(new GetFlightItemsDelegate(GetFlightItems));
                }
                catch (Exception)
                {
                    flights = new ObservableRangeCollection<ActiveFlightsListBoxItem>();
                }
            }
            else
            {
                try
                {
                    flights = lstActiveFlights.Items;
                }
                catch (Exception)
                {
                    flights = new ObservableRangeCollection<ActiveFlightsListBoxItem>();
                }
            }

            return flights;
        }
        /// <summary>
        /// Starts the worker only when it is idle, since `RunWorkerAsync` throws while a run is
        /// already in progress. A call made during a run is simply dropped.
        /// </summary>
        private void LoadFlights()
        {

            if (!getFlightsBackgroundWorker.IsBusy)
            {
                getFlightsBackgroundWorker.RunWorkerAsync();
            }
        }
        #endregion
        #region Map
        /// <summary>
        /// After the tile cache changes, it clears the in-memory tile cache when that cache is in
        /// use, so that `ReloadMap` fetches tiles again rather than showing stale copies held in
        /// memory. Errors are ignored.
        /// </summary>
        private void GMapControl1_OnCacheUpdated(GMap.NET.MapProviders.GMapProvider provider)
        {
            try
            {
                if (GMaps.Instance.UseMemoryCache)
                {
                    GMaps.Instance.MemoryCache.Clear();
                }

                gMapControl1.ReloadMap();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only a right click has any effect. The pixel position is converted to map coordinates
        /// and stored as a `LatLong` in the menu's `Tag`, where the menu's handlers can read it.
        /// The menu then opens at the cursor's screen position.
        /// </summary>
        private void GMapControl1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var latLng = gMapControl1.FromLocalToLatLng(e.X, e.Y);

                contextMenuStripMap2.Tag = new LatLong(latLng.Lat, latLng.Lng);
                contextMenuStripMap2.Show(Cursor.Position);
            }
        }
        #endregion
        #endregion
    }
}
