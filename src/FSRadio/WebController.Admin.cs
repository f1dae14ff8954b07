/*
 * Builds CSS and JavaScript text for two extra aircraft layers, "vatsim" and "flightshare", and
 * serves three embedded web resources with their placeholder tokens filled in at request time. The
 * JavaScript fragments are not complete scripts. Some open with "else if", some are object
 * properties ending in commas, and all rely on a shared gpsHandler object holding markers,
 * aircraft arrays and loading flags, so each must be spliced into a matching spot in a larger
 * script. Every fragment keys markers as type + "_" + Id, which is what ties display, loading and
 * detail updates to the same marker. Admin status is read on the server while the text is built,
 * so admins and other users are sent different scripts.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace FSRadio
{
    partial class WebController : WebApiController
    {
        /// <summary>
        /// Returns CSS for both layers. The two rule sets differ only in colour: vatsim text is
        /// green #008000 and flightshare text is red #FF0000, the same colours the FlightMarker
        /// calls below use. The td rules come last so that inside table cells the 10px bottom
        /// padding shrinks to 2px.
        /// </summary>
        private string SetStyleAdmin()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(".vatsim a,");
            builder.AppendLine(".vatsim a:link,");
            builder.AppendLine(".vatsim a:visited {");
            builder.AppendLine("\tcolor: #008000;");
            builder.AppendLine("\tfont-weight: bold;");
            builder.AppendLine("}");
            builder.AppendLine(".vatsim a:hover {");
            builder.AppendLine("\ttext-decoration: underline;");
            builder.AppendLine("}");
            builder.AppendLine(".vatsim a:active {");
            builder.AppendLine("\tborder: none !important;");
            builder.AppendLine("}");
            builder.AppendLine(".vatsim {");
            builder.AppendLine("\tfont-size: 12pt;");
            builder.AppendLine("\tline-height: initial;");
            builder.AppendLine("\tpadding: 2px 2px 10px 2px;");
            builder.AppendLine("\ttext-transform: uppercase;");
            builder.AppendLine("\tcolor: #008000;");
            builder.AppendLine("\tmin-width: 202px;");
            builder.AppendLine("\tmax-width: 232px;");
            builder.AppendLine("}");
            builder.AppendLine(".vatsim img {");
            builder.AppendLine("\tmax-width: 230px;");
            builder.AppendLine("\toverflow: hidden;");
            builder.AppendLine("\tvertical-align: middle;");
            builder.AppendLine("}");
            builder.AppendLine("td.vatsim,");
            builder.AppendLine("td .vatsim {");
            builder.AppendLine("\tpadding: 2px 2px 2px 2px;");
            builder.AppendLine("}");
            builder.AppendLine(".flightshare a,");
            builder.AppendLine(".flightshare a:link,");
            builder.AppendLine(".flightshare a:visited {");
            builder.AppendLine("\tcolor: #FF0000;");
            builder.AppendLine("\tfont-weight: bold;");
            builder.AppendLine("}");
            builder.AppendLine(".flightshare a:hover {");
            builder.AppendLine("\ttext-decoration: underline;");
            builder.AppendLine("}");
            builder.AppendLine(".flightshare a:active {");
            builder.AppendLine("\tborder: none !important;");
            builder.AppendLine("}");
            builder.AppendLine(".flightshare {");
            builder.AppendLine("\tfont-size: 12pt;");
            builder.AppendLine("\tline-height: initial;");
            builder.AppendLine("\tpadding: 2px 2px 10px 2px;");
            builder.AppendLine("\ttext-transform: uppercase;");
            builder.AppendLine("\tcolor: #FF0000;");
            builder.AppendLine("\tmin-width: 202px;");
            builder.AppendLine("\tmax-width: 232px;");
            builder.AppendLine("}");
            builder.AppendLine(".flightshare img {");
            builder.AppendLine("\tmax-width: 230px;");
            builder.AppendLine("\toverflow: hidden;");
            builder.AppendLine("\tvertical-align: middle;");
            builder.AppendLine("}");
            builder.AppendLine("td.flightshare,");
            builder.AppendLine("td .flightshare {");
            builder.AppendLine("\tpadding: 2px 2px 2px 2px;");
            builder.AppendLine("}");
            return builder.ToString();
        }

        /// <summary>
        /// Emits property lines for an object literal, each ending in a comma. The two show flags
        /// come from settings, and bool.ToString() gives "True" or "False", so ToLower turns them
        /// into JavaScript literals. The aircraft lists start as null, meaning nothing is loaded
        /// yet, and the per-flight functions in LoadAdmin replace null with an array on first use.
        /// </summary>
        private string InitAdmin()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("\tshowFlightShare: {0},", FSRadioMain.Instance.Settings.ShowFlightShareAircraft.ToString().ToLower()));
            builder.AppendLine(string.Format("\tshowVatSim: {0},", FSRadioMain.Instance.Settings.ShowVatSimAircraft.ToString().ToLower()));
            builder.AppendLine("\tflightShareAircraft: null,");
            builder.AppendLine("\tvatSimAircraft: null,");
            builder.AppendLine("\tloadingFlightShare: false,");
            builder.AppendLine("\tloadingVatSim: false,");
            return builder.ToString();
        }

        private string ShowAdmin()
        {
            StringBuilder builder = new StringBuilder();
            // This text opens with "else if", so it only parses when appended directly after an if
            // block that tests flightId.
            builder.AppendLine("else if (flightId.startsWith('vatsim')) {");
            // substring(7) removes the 7-character prefix "vatsim_", so "vatsim_123" becomes id
            // "123".
            builder.AppendLine("\tvar id = flightId.substring(7);");
            builder.AppendLine("\tvar aircraft = gpsHandler.getAircraft(id, gpsHandler.vatSimAircraft);");
            builder.AppendLine("\tif (aircraft !== undefined && aircraft !== null) {");
            builder.AppendLine("\t\tgpsHandler.markers[flightId] = new FlightMarker(aircraft, '#008000', 'vatsim');");
            builder.AppendLine("\t}");
            builder.AppendLine("}");
            builder.AppendLine("else if (flightId.startsWith('flightshare')) {");
            // substring(12) removes the 12-character prefix "flightshare_".
            builder.AppendLine("\tlet id = flightId.substring(12);");
            builder.AppendLine("\tlet aircraft = gpsHandler.getAircraft(id, gpsHandler.flightShareAircraft);");
            builder.AppendLine("\tif (aircraft !== undefined && aircraft !== null) {");
            builder.AppendLine("\t\tgpsHandler.markers[flightId] = new FlightMarker(aircraft, '#FF0000', 'flightshare');");
            builder.AppendLine("\t}");
            builder.AppendLine("}");
            return builder.ToString();
        }

        /// <summary>
        /// When a layer is shown and a refresh is running, this re-runs the loader over the cached
        /// aircraft list. The loading flag is cleared first because processVatSim and
        /// processFlightShare ignore any call made while their flag is set. Passing setActive false
        /// skips re-showing the selected marker.
        /// </summary>
        private string RefreshAdmin()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("if (gpsHandler.showVatSim && gpsHandler.refreshing) {");
            builder.AppendLine("\tgpsHandler.loadingVatSim = false;");
            builder.AppendLine("\tgpsHandler.processVatSim(gpsHandler.vatSimAircraft, false);");
            builder.AppendLine("}");
            builder.AppendLine("if (gpsHandler.showFlightShare && gpsHandler.refreshing) {");
            builder.AppendLine("\tgpsHandler.loadingFlightShare = false;");
            builder.AppendLine("\tgpsHandler.processFlightShare(gpsHandler.flightShareAircraft, false);");
            builder.AppendLine("}");
            return builder.ToString();
        }

        /// <summary>
        /// Emits four gpsHandler methods, a batch loader and a per-flight handler for each layer;
        /// the two pairs differ only in names, prefix and colour. A batch loader handles one flight
        /// per setTimeout(0) and awaits it, giving control back to the browser between flights.
        /// That pause lets the loop see, at each step, whether loading or display has been switched
        /// off, and stop early.
        /// </summary>
        private string LoadAdmin()
        {
            StringBuilder builder = new StringBuilder();
            // A call is skipped when flights is null or a run is already in progress, as shown by
            // loadingVatSim.
            builder.AppendLine("processVatSim: async function(flights, setActive = true) {");
            builder.AppendLine("\tif (flights !== null) {");
            builder.AppendLine("\t\tif (!gpsHandler.loadingVatSim) {");
            builder.AppendLine("\t\t\tgpsHandler.loadingVatSim = true;");
            builder.AppendLine("\t\t\tfor (let i = 0; i < flights.length; i++) {");
            builder.AppendLine("\t\t\t\tconst promise = new Promise((resolve, _reject) => {");
            builder.AppendLine("\t\t\t\t\tsetTimeout(() => {");
            // addUpdate is false here so that processing does not write into vatSimAircraft, which
            // may be the very array being iterated during a refresh.
            builder.AppendLine("\t\t\t\t\t\tgpsHandler.processVatSimFlight(flights[i], false, setActive);");
            builder.AppendLine("\t\t\t\t\t\tresolve();");
            builder.AppendLine("\t\t\t\t\t}, 0);");
            builder.AppendLine("\t\t\t\t});");
            builder.AppendLine("\t\t\t\tawait promise;");
            builder.AppendLine("\t\t\t\tif (!gpsHandler.loadingVatSim || !gpsHandler.showVatSim) {");
            builder.AppendLine("\t\t\t\t\tbreak;");
            builder.AppendLine("\t\t\t\t}");
            builder.AppendLine("\t\t\t}");
            builder.AppendLine("\t\t\tgpsHandler.loadingVatSim = false;");
            // If the layer was hidden during the run, its markers and cached list are dropped once
            // the loop ends.
            builder.AppendLine("\t\t\tif (!gpsHandler.showVatSim) {");
            builder.AppendLine("\t\t\t\tgpsHandler.clearMarkers('vatsim');");
            builder.AppendLine("\t\t\t\tgpsHandler.vatSimAircraft = null;");
            builder.AppendLine("\t\t\t}");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t}");
            builder.AppendLine("},");
            builder.AppendLine("processVatSimFlight: function(aircraft, addUpdate = true, setActive = true) {");
            // A marker is created only when none exists under the key. Otherwise the existing
            // marker is updated in place.
            builder.AppendLine("\tif (gpsHandler.markers['vatsim_' + aircraft.Id] === undefined || gpsHandler.markers['vatsim_' + aircraft.Id] === null) {");
            builder.AppendLine("	//if (!gpsHandler.markers.hasOwnProperty('vatsim_' + aircraft.Id)) {");
            builder.AppendLine("\t\tvar position = L.latLng(aircraft.Latitude, aircraft.Longitude);");
            builder.AppendLine("\t\tvar bounds = gpsHandler.map.getBounds();");
            // New markers appear only if the aircraft lies inside the current map bounds. The
            // aircraft is still passed to addActiveFlight whatever its position.
            builder.AppendLine("\t\tif (bounds !== undefined && bounds.contains(position)) {");
            builder.AppendLine("\t\t\tgpsHandler.markers['vatsim_' + aircraft.Id] = new FlightMarker(aircraft, '#008000', 'vatsim');");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t\tgpsHandler.addActiveFlight('vatsim', aircraft);");
            builder.AppendLine("\t} else {");
            builder.AppendLine("\t\tgpsHandler.markers['vatsim_' + aircraft.Id].updateAircraft(aircraft);");
            builder.AppendLine("\t}");
            // The selected flight is re-shown only when setActive is true; the batch loaders pass
            // false during refreshes.
            builder.AppendLine("\tif (gpsHandler.selectedFlight !== null && gpsHandler.selectedFlight === 'vatsim_' + aircraft.Id && setActive) {");
            builder.AppendLine("\t\tgpsHandler.showMarker('vatsim_' + aircraft.Id, false, false, true);");
            builder.AppendLine("\t}");
            builder.AppendLine(" if (addUpdate) {");
            builder.AppendLine("\t\tif (gpsHandler.vatSimAircraft === null) {");
            builder.AppendLine("\t\t\tgpsHandler.vatSimAircraft = new Array();");
            builder.AppendLine("\t\t}");
            // Upserts by Id: if getAircraftIndex finds the aircraft, that entry is replaced; if it
            // returns -1, the aircraft is appended, so an Id is never listed twice.
            builder.AppendLine("\t\tvar index = gpsHandler.getAircraftIndex(aircraft.Id, gpsHandler.vatSimAircraft);");
            builder.AppendLine("\t\tif (index !== -1) {");
            builder.AppendLine("\t\t\tgpsHandler.vatSimAircraft[index] = aircraft;");
            builder.AppendLine("\t\t} else {");
            builder.AppendLine("\t\t\tgpsHandler.vatSimAircraft.push(aircraft);");
            builder.AppendLine("\t\t}");
            builder.AppendLine(" }");
            builder.AppendLine("},");
            // Mirror of processVatSim for the flightshare layer, guarded by loadingFlightShare and
            // showFlightShare.
            builder.AppendLine("processFlightShare: async function(flights, setActive = true) {");
            builder.AppendLine("\tif (flights !== null) {");
            builder.AppendLine("\t\tif (!gpsHandler.loadingFlightShare) {");
            builder.AppendLine("\t\t\tgpsHandler.loadingFlightShare = true;");
            builder.AppendLine("\t\t\tfor (let i = 0; i < flights.length; i++) {");
            builder.AppendLine("\t\t\t\tconst promise = new Promise((resolve, _reject) => {");
            builder.AppendLine("\t\t\t\t\tsetTimeout(() => {");
            builder.AppendLine("\t\t\t\t\t\tgpsHandler.processFlightShareFlight(flights[i], false, setActive);");
            builder.AppendLine("\t\t\t\t\t\tresolve();");
            builder.AppendLine("\t\t\t\t\t}, 0);");
            builder.AppendLine("\t\t\t\t});");
            builder.AppendLine("\t\t\t\tawait promise;");
            builder.AppendLine("\t\t\t\tif (!gpsHandler.loadingFlightShare || !gpsHandler.showFlightShare) {");
            builder.AppendLine("\t\t\t\t\tbreak;");
            builder.AppendLine("\t\t\t\t}");
            builder.AppendLine("\t\t\t}");
            builder.AppendLine("\t\t\tgpsHandler.loadingFlightShare = false;");
            builder.AppendLine("\t\t\tif (!gpsHandler.showFlightShare) {");
            builder.AppendLine("\t\t\t\tgpsHandler.clearMarkers('flightshare');");
            builder.AppendLine("\t\t\t\tgpsHandler.flightShareAircraft = null;");
            builder.AppendLine("\t\t\t}");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t}");
            builder.AppendLine("},");
            // Mirror of processVatSimFlight, using the "flightshare_" key prefix and red markers.
            builder.AppendLine("processFlightShareFlight: function(aircraft, addUpdate = true, setActive = true) {");
            builder.AppendLine("\tif (gpsHandler.markers['flightshare_' + aircraft.Id] === undefined || gpsHandler.markers['flightshare_' + aircraft.Id] === null) {");
            builder.AppendLine("	//if (!gpsHandler.markers.hasOwnProperty('flightshare_' + aircraft.Id)) {");
            builder.AppendLine("\t\tvar position = L.latLng(aircraft.Latitude, aircraft.Longitude);");
            builder.AppendLine("\t\tvar bounds = gpsHandler.map.getBounds();");
            builder.AppendLine("\t\tif (bounds !== undefined && bounds.contains(position)) {");
            builder.AppendLine("\t\t\tgpsHandler.markers['flightshare_' + aircraft.Id] = new FlightMarker(aircraft, '#FF0000', 'flightshare');");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t\tgpsHandler.addActiveFlight('flightshare', aircraft);");
            builder.AppendLine("\t} else {");
            builder.AppendLine("\t\tgpsHandler.markers['flightshare_' + aircraft.Id].updateAircraft(aircraft);");
            builder.AppendLine("\t}");
            builder.AppendLine("\tif (gpsHandler.selectedFlight !== null && gpsHandler.selectedFlight === 'flightshare_' + aircraft.Id && setActive) {");
            builder.AppendLine("\t\tgpsHandler.showMarker('flightshare_' + aircraft.Id, false, false, true);");
            builder.AppendLine("\t}");
            builder.AppendLine(" if (addUpdate) {");
            builder.AppendLine("\t\tif (gpsHandler.flightShareAircraft === null) {");
            builder.AppendLine("\t\t\tgpsHandler.flightShareAircraft = new Array();");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t\tvar index = gpsHandler.getAircraftIndex(aircraft.Id, gpsHandler.flightShareAircraft);");
            builder.AppendLine("\t\tif (index !== -1) {");
            builder.AppendLine("\t\t\tgpsHandler.flightShareAircraft[index] = aircraft;");
            builder.AppendLine("\t\t} else {");
            builder.AppendLine("\t\t\tgpsHandler.flightShareAircraft.push(aircraft);");
            builder.AppendLine("\t\t}");
            builder.AppendLine(" }");
            builder.AppendLine("},");
            return builder.ToString();
        }

        /// <summary>
        /// Emits updateAircraftData, which patches the text of an existing details panel found by
        /// its data-uid, and getAircraftDetails, which builds that panel's HTML. For admins, the
        /// IsAdmin blocks wrap the altitude and airspeed parts in if (type !== 'flightshare'), so
        /// flightshare panels show only the heading. Each opening brace added under IsAdmin has a
        /// matching closing brace added under the same test further down, and the two must stay
        /// paired or the script will not parse.
        /// </summary>
        private string AircraftDetails()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("updateAircraftData: function(aircraft, type) {");
            builder.AppendLine("\tvar details = $(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"']\");");
            builder.AppendLine("\tif (details !== null)");
            builder.AppendLine("\t{");
            builder.AppendLine("\t\tvar heading = $(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .heading\").html();");
            // The new value includes the same <sup>o</sup> markup the panel is built with, so that
            // an unchanged heading compares equal and the DOM is not rewritten.
            builder.AppendLine("\t\tvar newHeading = Math.round(aircraft.Heading) + \"<sup>o</sup>\";");
            builder.AppendLine("\t\tif (heading !== newHeading)");
            builder.AppendLine("\t\t{");
            builder.AppendLine("\t\t\t$(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .heading\").html(newHeading);");
            builder.AppendLine("\t\t}");
            if (FSRadioMain.Instance.User.IsAdmin)
            {
                builder.AppendLine("\t\tif (type !== 'flightshare') {");
            }
            builder.AppendLine("\t\tvar altitude = $(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .altitude\").text();");
            // In feet the raw altitude is shown unrounded. Otherwise it is divided by 3.28084 and
            // rounded, so 10000 becomes "3048 M".
            builder.AppendLine("\t\tvar newAltitude = (gpsHandler.altitudeScale === \"Feet\" ? aircraft.Altitude : Math.round(aircraft.Altitude / 3.28084)) + (gpsHandler.altitudeScale === \"Feet\" ? \" FT\" : \" M\");");
            builder.AppendLine("\t\tif (altitude !== newAltitude)");
            builder.AppendLine("\t\t{");
            builder.AppendLine("\t\t\t$(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .altitude\").text(newAltitude);");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t\tvar airspeed = $(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .airspeed\").text();");
            builder.AppendLine("\t\tvar newAirspeed = aircraft.AirspeedTrue + \" KTS\";");
            builder.AppendLine("\t\tif (airspeed !== newAirspeed)");
            builder.AppendLine("\t\t{");
            builder.AppendLine("\t\t\t$(\"div[data-uid='\" + type + \"_\" + aircraft.Id + \"'] .airspeed\").text(newAirspeed);");
            builder.AppendLine("\t\t}");
            if (FSRadioMain.Instance.User.IsAdmin)
            {
                builder.AppendLine("\t}");
            }
            builder.AppendLine("\t}");
            builder.AppendLine("},");
            builder.AppendLine("getAircraftDetails: function (aircraft, type, link) {");
            builder.AppendLine("\tvar html = '<div>';");
            if (FSRadioMain.Instance.User.IsAdmin)
            {
                builder.AppendLine("\tif (type !== 'flightshare') {");
            }
            builder.AppendLine("\t\tif (aircraft.FriendlyName !== null && aircraft.FriendlyName !== '') {");
            // & is replaced before < and > so that the &lt; and &gt; entities added afterwards are
            // not themselves escaped again.
            builder.AppendLine("\t\t\thtml += \"<span class='aircraftName'>\" + (aircraft.FriendlyName !== null ? aircraft.FriendlyName : '').toUpperCase().replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;') + \"</span>\" +");
            builder.AppendLine("\t\t\t'<br>';");
            builder.AppendLine("\t\t}");
            builder.AppendLine("\t\tvar altitude = (gpsHandler.altitudeScale === \"Feet\" ? aircraft.Altitude : Math.round(aircraft.Altitude / 3.28084)) + (gpsHandler.altitudeScale === \"Feet\" ? \" FT\" : \" M\");");
            builder.AppendLine("\t\tvar airspeed = aircraft.AirspeedTrue + \" KTS\";");
            builder.AppendLine("\t\thtml += \"<span>ALTITUDE: </span>\" +");
            builder.AppendLine("\t\t\"<span class='altitude'>\" + altitude + \"</span>\" +");
            builder.AppendLine("\t\t'<br>' +");
            builder.AppendLine("\t\t\"<span>AIRSPEED: </span>\" +");
            builder.AppendLine("\t\t\"<span class='airspeed'>\" + airspeed + \"</span>\" +");
            builder.AppendLine("\t\t'<br>';");
            if (FSRadioMain.Instance.User.IsAdmin)
            {
                builder.AppendLine("\t}");
            }
            // The heading is added for every type, outside any admin block.
            builder.AppendLine("	var heading = Math.round(aircraft.Heading);");
            builder.AppendLine("\thtml += \"<span>HEADING: </span>\" +");
            builder.AppendLine("\t\"<span class='heading'>\" + heading + \"<sup>o</sup></span>\" +");
            builder.AppendLine("\t'</div>';");
            builder.AppendLine("\treturn html;");
            builder.AppendLine("},");
            return builder.ToString();
        }
        #region | GET method handlers |

        /// <summary>
        /// Replacing the quoted token "{Theme}", quotes included, leaves the colour unquoted in the
        /// CSS.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/gps.css")]
        public Task<bool> GetGpsStyles()
        {
            string data = Tools.GetEmbededWebResource("gps.css");
            data = data.Replace("\"{Theme}\"", AppSettings.ButtonColor.ToHtml());
            // XOR with 0xffffff flips the red, green and blue bytes and leaves alpha untouched.
            // For example, #336699 becomes #CC9966.
            data = data.Replace("\"{ReverseTheme}\"", Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff).ToHtml());
            return this.StringResponseAsync(data, "text/css");
        }

        [WebApiHandler(HttpVerbs.Get, "/spotify-handler.js")]
        public Task<bool> GetSpotifyHandler()
        {
            string data = Tools.GetEmbededWebResource("spotify-handler.js");
            // Without a token, both token placeholders still get filled: the access token with an
            // empty string and the expiry with the current time.
            data = data.Replace("{Access-Token}", $"{(FSRadioMain.Instance.Token != null ? FSRadioMain.Instance.Token.AccessToken : string.Empty)}");
            // The expiry is the token's creation time plus ExpiresIn seconds, formatted with
            // DateTime.ToString(). A token created at 10:00:00 with ExpiresIn 3600 gives 11:00:00.
            data = data.Replace("{Expires-In}", $"{(FSRadioMain.Instance.Token != null ? FSRadioMain.Instance.Token.CreateDate.Add(TimeSpan.FromSeconds(FSRadioMain.Instance.Token.ExpiresIn)).ToString() : System.DateTime.Now.ToString())}");
            // The quoted tokens are replaced together with their quotes, so the lowered bool lands
            // as a bare true or false literal.
            data = data.Replace("\"{Featured}\"", FSRadioMain.Instance.Settings.FeaturedPlaylists.ToString().ToLower());
            data = data.Replace("\"{IsConfigured}\"", FSRadioMain.Instance.IsConfigured.ToString().ToLower());
            return this.StringResponseAsync(data, "text/javascript");
        }

        [WebApiHandler(HttpVerbs.Get, "/common-handler.js")]
        public Task<bool> GetCommonHandler()
        {
            string data = Tools.GetEmbededWebResource("common-handler.js");
            data = data.Replace("\"{Volume}\"", FSRadioMain.Instance.GetRadioVolume().ToString());
            // Unlike in gps.css, the bare token is replaced here, so any quotes around it in the
            // template stay.
            data = data.Replace("{Theme}", AppSettings.ButtonColor.ToHtml());
            data = data.Replace("{ReverseTheme}", Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff).ToHtml());
            data = data.Replace("{UserId}", FSRadioMain.Instance.Settings.UserId.ToString());
            data = data.Replace("\"{Scale}\"", FSRadioMain.Instance.Settings.Scale.ToString());
            // Only admins get the admin script; for other users the token is replaced by an empty
            // string, so it never reaches the page.
            data = data.Replace("{Admin}", FSRadioMain.Instance.User.IsAdmin ? GetCommonAdminScript() : string.Empty);
            data = data.Replace("{InitButtons}", GetInitButtonScript());
            return this.StringResponseAsync(data, "text/javascript");
        }

        /// <summary>
        /// Draws every button image of the page that names its button in data-button, in the
        /// theme colour, from getButton.html.
        /// </summary>
        private string GetInitButtonScript()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("document.querySelectorAll('img[data-button]').forEach(function (img) {");
            // dataset.on is compared with 'true', so a missing or different value sends false.
            // encodeURIComponent is needed because a colour such as "#008000" would otherwise
            // begin a URL fragment and be cut off from the query.
            builder.AppendLine("	img.src = '/getButton.html?name=' + img.dataset.button + '&on=' + (img.dataset.on === 'true') + '&color=' + encodeURIComponent(theme);");
            builder.AppendLine("});");
            return builder.ToString();
        }
        #endregion
    }
}
