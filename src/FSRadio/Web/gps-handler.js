// The map part of the remote panel: tiles from getTile.html, the own position, traffic, route,
// zoom, map options and following.
var mapTypes = ['osm', 'otm', 'esri-delorme', 'esri-topo', 'esri-natgeo', 'esri-imagery', 'esri-street', 'esri-terrain', 'stamen-terrain', 'stamen-toner', 'stamen-tonerlite', 'stamen-watercolor', 'stamen-outdoors', 'usgs-topo', 'usgs-imagery'];

// Just enough of a map library for the traffic code: a point.
var L = {
	latLng: function (lat, lng) { return { lat: lat, lng: lng }; }
};

// One aircraft on the map, an icon of its kind turned to its heading.
function FlightMarker(aircraft, color, type) {
	this.type = type;
	this.img = document.createElement('img');
	this.img.className = 'marker';
	this.img.style.borderBottom = '2px solid ' + color;
	this.img.onclick = () => gpsHandler.follow(type + '_' + aircraft.Id);
	gpsHandler.dom.map.appendChild(this.img);
	this.updateAircraft(aircraft);
}

FlightMarker.prototype.updateAircraft = function (aircraft) {
	this.aircraft = aircraft;
	var icons = window[this.type + 'Icons'] || selfIcons;
	this.img.src = icons[aircraft.Helo ? 'helo' : aircraft.Heavy ? 'heavy' : aircraft.EngineType === 1 ? 'jet' : 'small'];
	this.img.title = aircraft.FriendlyName || '';
	this.img.style.transform = 'rotate(' + Math.round(aircraft.Heading) + 'deg)';
	this.place();
	var details = document.querySelector("div[data-uid='" + this.type + '_' + aircraft.Id + "']");
	if (details !== null) {
		details.innerHTML = gpsHandler.getAircraftDetails(aircraft, this.type, false);
	}
};

FlightMarker.prototype.place = function () {
	var point = gpsHandler.toView(this.aircraft.Latitude, this.aircraft.Longitude);
	this.img.style.left = (point.x - 12) + 'px';
	this.img.style.top = (point.y - 12) + 'px';
};

FlightMarker.prototype.remove = function () {
	this.img.remove();
};

var gpsHandler = {
	flightId: "{FlightId}",
	showAiTraffic: "{ShowAiTraffic}",
	center: { lat: "{Latitude}", lng: "{Longitude}" },
	position: null,
	zoom: "{Zoom}",
	altitudeScale: '{AltitudeScale}',
	gps: {
		minZoom: "{MinZoom}",
		maxZoom: "{MaxZoom}",
		strokeWidth: "{StrokeWidth}",
		mapType: "{MapType}",
		showAiTraffic: "{ShowAiTraffic}",
		showFlightShare: "{ShowFlightShare}",
		showVatSim: "{ShowVatSim}",
		avwxAvailable: "{AvwxAvailable}",
		oaip: { airports: "{OaipAirports}", airspaces: "{OaipAirspaces}", navaids: "{OaipNavaids}", reportingPoints: "{OaipReportingPoints}", obstacles: "{OaipObstacles}", hangGlidings: "{OaipHangGlidings}", hotspots: "{OaipHotspots}", all: "{OaipAll}", available: "{OaipAvailable}" },
		owm: { clouds: "{OwmClouds}", pressure: "{OwmPressure}", wind: "{OwmWind}", temperature: "{OwmTemperature}", precipitation: "{OwmPrecipitation}", radar: "{OwmRadar}", available: "{OwmAvailable}" }
	},
{InitAdmin}
	aiAircraft: null,
	activeAircraft: null,
	markers: {},
	selectedFlight: null,
	refreshing: false,
	route: null,
	dom: {},
	map: {
		// The part of the world the map shows now.
		getBounds: function () {
			var topLeft = gpsHandler.toLatLng(0, 0);
			var bottomRight = gpsHandler.toLatLng(gpsHandler.dom.map.clientWidth, gpsHandler.dom.map.clientHeight);
			return {
				contains: p => p.lat <= topLeft.lat && p.lat >= bottomRight.lat && p.lng >= topLeft.lng && p.lng <= bottomRight.lng
			};
		}
	},

	load: function () {
		gpsHandler.dom.map = document.getElementById('map');
		gpsHandler.dom.flights = document.getElementById('flights');
		gpsHandler.dom.chkShowAiTraffic = document.getElementById('chkShowAiTrafficImg');
		commonHandler.setChecked('chkShowAiTrafficImg', gpsHandler.showAiTraffic);
		{SetAdmin5}
		var select = document.getElementById('mapType');
		mapTypes.forEach(function (type, i) {
			select.add(new Option(type, i));
		});
		select.value = gpsHandler.gps.mapType;
		gpsHandler.refreshCheckBoxes();
		gpsHandler.refreshMap(true);
	},

	receive: function (type, data) {
		switch (type) {
		case 17: // GeoLocationPosition
			gpsHandler.position = data;
			radioHandler.positionChanged(data);
			gpsHandler.refreshMap(false);
			break;
		case 18: // SetMapCenter
			gpsHandler.center = data;
			gpsHandler.refreshing = true;
			gpsHandler.refreshMap(true);
			break;
		case 20: // SetZoomLevel
			gpsHandler.zoom = Math.round(data);
			gpsHandler.refreshing = true;
			gpsHandler.refreshMap(true);
			break;
		case 21: // SetMapOptions
			gpsHandler.setGps(data);
			break;
		case 23: // SetFlightPlan
			gpsHandler.route = data;
			gpsHandler.refreshMap(false);
			break;
		case 28: // FollowFlight
			gpsHandler.selectedFlight = data;
			if (data !== null) {
				gpsHandler.showMarker(data, true, false, true);
			}
			break;
		case 35: // ActiveFlights
			gpsHandler.processFlights('activeflight', data);
			break;
		case 36: // ToggleActiveFlights
			gpsHandler.dom.flights.style.display = data ? '' : 'none';
			break;
		case 37: // HideActiveFlight
			gpsHandler.removeMarker('activeflight_' + data);
			break;
		case 38: // AIFlights
		case 39: // AIFlightUpdate
			if (gpsHandler.showAiTraffic) {
				gpsHandler.processFlights('aitraffic', data);
			}
			break;
		case 42: // HideAIFlights
			if (data === null) {
				gpsHandler.clearMarkers('aitraffic');
				gpsHandler.aiAircraft = null;
			} else {
				gpsHandler.removeMarker('aitraffic_' + data);
			}
			break;
		}
	},

	// An array replaces the list of that kind, a single flight is added or updated.
	processFlights: function (type, flights) {
		var key = type === 'aitraffic' ? 'aiAircraft' : 'activeAircraft';
		if (Array.isArray(flights)) {
			gpsHandler.clearMarkers(type);
			gpsHandler[key] = flights;
			flights.forEach(aircraft => gpsHandler.processFlight(type, aircraft));
		} else if (flights !== null) {
			gpsHandler[key] = gpsHandler[key] || [];
			var index = gpsHandler.getAircraftIndex(flights.Id, gpsHandler[key]);
			if (index !== -1) {
				gpsHandler[key][index] = flights;
			} else {
				gpsHandler[key].push(flights);
			}
			gpsHandler.processFlight(type, flights);
		}
	},

	processFlight: function (type, aircraft) {
		var marker = gpsHandler.markers[type + '_' + aircraft.Id];
		if (marker === undefined || marker === null) {
			gpsHandler.markers[type + '_' + aircraft.Id] = new FlightMarker(aircraft, gpsHandler.getMarkerColor(type), type);
			gpsHandler.addActiveFlight(type, aircraft);
		} else {
			marker.updateAircraft(aircraft);
		}
	},

{LoadAdmin}
{AircraftDetails}

	getAircraftIndex: function (id, list) {
		return list === null ? -1 : list.findIndex(a => String(a.Id) === String(id));
	},

	getAircraft: function (id, list) {
		var index = gpsHandler.getAircraftIndex(id, list);
		return index === -1 ? null : list[index];
	},

	getMarkerColor: function (type) {
		switch (type) {
		{SetAdmin6}
		case 'activeflight':
			return '#008080';
		case 'aitraffic':
			return '#808080';
		}
		return theme;
	},

	// The row a flight of this kind goes before: FSRadio flights first, AI traffic last.
	getRowIndex: function (type) {
		var rows = gpsHandler.dom.flights.rows;
		for (var i = 0; i < rows.length; i++) {
			var row = rows[i];
			switch (type) {
			{SetAdmin2}
			case 'activeflight':
				if (row.getAttribute("data-type") !== 'activeflight') {
					return i;
				}
				break;
			}
		}
		return -1;
	},

	addActiveFlight: function (type, aircraft) {
		if (document.querySelector("div[data-uid='" + type + '_' + aircraft.Id + "']") !== null) {
			return;
		}
		var row = gpsHandler.dom.flights.insertRow(gpsHandler.getRowIndex(type));
		row.setAttribute('data-type', type);
		row.className = type;
		row.style.color = gpsHandler.getMarkerColor(type);
		row.onclick = () => gpsHandler.follow(type + '_' + aircraft.Id);
		row.insertCell().innerHTML = "<div data-uid='" + type + '_' + aircraft.Id + "'>" + gpsHandler.getAircraftDetails(aircraft, type, false) + '</div>';
	},

	// Makes the marker of a flight, from the stored lists when there is none yet, and centres or
	// selects it.
	showMarker: function (flightId, center, zoom, select) {
		if (gpsHandler.markers[flightId] === undefined || gpsHandler.markers[flightId] === null) {
			if (flightId.startsWith('aitraffic')) {
				var aircraft = gpsHandler.getAircraft(flightId.substring(10), gpsHandler.aiAircraft);
				if (aircraft !== null) {
					gpsHandler.markers[flightId] = new FlightMarker(aircraft, '#808080', 'aitraffic');
				}
			} else if (flightId.startsWith('activeflight')) {
				var flight = gpsHandler.getAircraft(flightId.substring(13), gpsHandler.activeAircraft);
				if (flight !== null) {
					gpsHandler.markers[flightId] = new FlightMarker(flight, '#008080', 'activeflight');
				}
			}
			{ShowAdmin}
		}
		var marker = gpsHandler.markers[flightId];
		if (marker !== undefined && marker !== null) {
			if (select) {
				Object.values(gpsHandler.markers).forEach(m => m.img.classList.remove('selected'));
				marker.img.classList.add('selected');
			}
			if (center) {
				gpsHandler.center = { lat: marker.aircraft.Latitude, lng: marker.aircraft.Longitude };
				gpsHandler.refreshMap(true);
			}
		}
	},

	removeMarker: function (key) {
		var type = null;
		var id = null;
		if (key.startsWith("aitraffic") && gpsHandler.aiAircraft !== null) {
			type = "aitraffic";
			id = key.substring(10);
			var pos = gpsHandler.getAircraftIndex(id, gpsHandler.aiAircraft);
			if (pos !== -1) {
				gpsHandler.aiAircraft.splice(pos, 1);
			}
		} else if (key.startsWith("activeflight") && gpsHandler.activeAircraft !== null) {
			type = "activeflight";
			id = key.substring(13);
			var pos = gpsHandler.getAircraftIndex(id, gpsHandler.activeAircraft);
			if (pos !== -1) {
				gpsHandler.activeAircraft.splice(pos, 1);
			}
		}
		{SetAdmin7}
		if (gpsHandler.markers[key]) {
			gpsHandler.markers[key].remove();
			delete gpsHandler.markers[key];
		}
		var details = document.querySelector("div[data-uid='" + key + "']");
		if (details !== null) {
			details.closest('tr').remove();
		}
	},

	clearMarkers: function (type) {
		Object.keys(gpsHandler.markers).filter(key => key.startsWith(type + '_')).forEach(function (key) {
			gpsHandler.markers[key].remove();
			delete gpsHandler.markers[key];
		});
		document.querySelectorAll("tr[data-type='" + type + "']").forEach(row => row.remove());
	},

	setGps: function (gps) {
		gpsHandler.gps = gps;
		if (gpsHandler.showAiTraffic !== gps.showAiTraffic) {
			gpsHandler.showAiTraffic = gps.showAiTraffic;
			if (!gpsHandler.showAiTraffic) {
				gpsHandler.clearMarkers('aitraffic');
				gpsHandler.aiAircraft = null;
			}
		}
		{SetAdmin3}
		commonHandler.setChecked('chkShowAiTrafficImg', gpsHandler.showAiTraffic);
		{SetAdmin1}
		document.getElementById('mapType').value = gps.mapType;
		gpsHandler.refreshMap(true);
	},

	sendSettings: function () {
		var gps = gpsHandler.gps;
		commonHandler.send(21, {
			showFlightShare: gps.showFlightShare,
			showVatSim: gps.showVatSim,
			{SetAdmin4}
			showAiTraffic: (gpsHandler.dom.chkShowAiTraffic.getAttribute('data-checked') === 'true' ? true : false),
			mapType: Number(document.getElementById('mapType').value),
			minZoom: gps.minZoom,
			maxZoom: gps.maxZoom,
			strokeWidth: gps.strokeWidth,
			avwxAvailable: gps.avwxAvailable,
			oaip: gps.oaip,
			owm: gps.owm
		});
	},

	refreshCheckBoxes: function () {
		if (gpsHandler.dom.chkShowAiTraffic.getAttribute('data-checked') !== 'true') {
			gpsHandler.dom.chkShowAiTraffic.src = commonIcons['checkbox'];
		}
		{SetAdmin8}
		if (gpsHandler.dom.chkShowAiTraffic.getAttribute('data-checked') === 'true') {
			gpsHandler.dom.chkShowAiTraffic.src = commonIcons['checkbox_checked'];
		}
		{SetAdmin9}
	},

	changeZoom: function (step) {
		commonHandler.send(20, Math.max(gpsHandler.gps.minZoom, Math.min(gpsHandler.gps.maxZoom, gpsHandler.zoom + step)));
	},

	recenter: function () {
		commonHandler.send(19, true);
	},

	// An empty id stops following.
	follow: function (id) {
		commonHandler.send(28, id);
	},

	search: function () {
		commonHandler.send(26, { Query: document.getElementById('searchText').value, SendNotification: true });
	},

	// World pixel of a point at the current zoom (Web Mercator, 256-pixel tiles).
	toWorld: function (lat, lng) {
		var size = 256 * Math.pow(2, gpsHandler.zoom);
		var sin = Math.sin(lat * Math.PI / 180);
		return { x: (lng + 180) / 360 * size, y: (0.5 - Math.log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size };
	},

	toView: function (lat, lng) {
		var c = gpsHandler.toWorld(gpsHandler.center.lat, gpsHandler.center.lng);
		var p = gpsHandler.toWorld(lat, lng);
		return { x: p.x - c.x + gpsHandler.dom.map.clientWidth / 2, y: p.y - c.y + gpsHandler.dom.map.clientHeight / 2 };
	},

	toLatLng: function (x, y) {
		var size = 256 * Math.pow(2, gpsHandler.zoom);
		var c = gpsHandler.toWorld(gpsHandler.center.lat, gpsHandler.center.lng);
		var wx = c.x + x - gpsHandler.dom.map.clientWidth / 2;
		var wy = c.y + y - gpsHandler.dom.map.clientHeight / 2;
		return { lat: Math.atan(Math.sinh(Math.PI * (1 - 2 * wy / size))) * 180 / Math.PI, lng: wx / size * 360 - 180 };
	},

	// Nautical miles between two points.
	distance: function (a, b) {
		var rad = Math.PI / 180;
		var h = Math.pow(Math.sin((b.lat - a.lat) * rad / 2), 2) + Math.cos(a.lat * rad) * Math.cos(b.lat * rad) * Math.pow(Math.sin((b.lng - a.lng) * rad / 2), 2);
		return 2 * 3440.065 * Math.asin(Math.sqrt(h));
	},

	// The tile layers: the base map, then each OpenAIP and OpenWeather layer switched on.
	layers: function () {
		var gps = gpsHandler.gps;
		var layers = [mapTypes[gps.mapType]];
		if (gps.oaip.available) {
			if (gps.oaip.all) {
				layers.push('oaip-all');
			} else {
				['airports', 'airspaces', 'navaids', 'reportingPoints', 'obstacles', 'hangGlidings', 'hotspots'].filter(k => gps.oaip[k]).forEach(k => layers.push('oaip-' + k.toLowerCase()));
			}
		}
		if (gps.owm.available) {
			['clouds', 'pressure', 'wind', 'temperature', 'precipitation', 'radar'].filter(k => gps.owm[k]).forEach(k => layers.push('owm-' + k));
		}
		return layers;
	},

	// Draws the tiles when full, then places every marker, the own position and the route.
	refreshMap: function (full) {
		var map = gpsHandler.dom.map;
		if (map === undefined) {
			return;
		}
		if (full) {
			map.querySelectorAll('.tile').forEach(tile => tile.remove());
			var c = gpsHandler.toWorld(gpsHandler.center.lat, gpsHandler.center.lng);
			var left = c.x - map.clientWidth / 2;
			var top = c.y - map.clientHeight / 2;
			var count = Math.pow(2, gpsHandler.zoom);
			gpsHandler.layers().forEach(function (layer) {
				for (var x = Math.floor(left / 256); x <= Math.floor((left + map.clientWidth) / 256); x++) {
					for (var y = Math.max(0, Math.floor(top / 256)); y <= Math.min(count - 1, Math.floor((top + map.clientHeight) / 256)); y++) {
						var tile = document.createElement('img');
						tile.className = 'tile';
						tile.src = '/getTile.html?type=' + layer + '&x=' + ((x % count) + count) % count + '&y=' + y + '&z=' + gpsHandler.zoom + '&s=a';
						tile.style.left = (x * 256 - left) + 'px';
						tile.style.top = (y * 256 - top) + 'px';
						map.insertBefore(tile, map.firstChild);
					}
				}
			});
		}
		Object.values(gpsHandler.markers).forEach(m => m.place());
		map.querySelectorAll('.pin').forEach(pin => pin.remove());
		var pins = (gpsHandler.route && gpsHandler.route.Waypoints ? gpsHandler.route.Waypoints : []).map(w => ({ lat: w.Latitude, lng: w.Longitude, icon: 'pin' }));
		if (gpsHandler.position !== null) {
			pins.push({ lat: gpsHandler.position.lat, lng: gpsHandler.position.lng, icon: 'target' });
		}
		pins.forEach(function (p) {
			var point = gpsHandler.toView(p.lat, p.lng);
			var pin = document.createElement('img');
			pin.className = 'pin marker';
			pin.src = commonIcons[p.icon];
			pin.style.left = (point.x - 12) + 'px';
			pin.style.top = (point.y - 12) + 'px';
			map.appendChild(pin);
		});
		document.getElementById('position').textContent = 'Zoom ' + gpsHandler.zoom + (gpsHandler.position !== null ? ', position ' + gpsHandler.position.lat.toFixed(4) + ' ' + gpsHandler.position.lng.toFixed(4) : '') + (gpsHandler.selectedFlight ? ', following ' + gpsHandler.selectedFlight : '');
		if (gpsHandler.showAiTraffic && gpsHandler.refreshing && gpsHandler.aiAircraft !== null) {
			gpsHandler.aiAircraft.forEach(aircraft => gpsHandler.processFlight('aitraffic', aircraft));
		}
		{RefreshAdmin}
		gpsHandler.refreshing = false;
	}
};

document.addEventListener('DOMContentLoaded', gpsHandler.load);
