// The radio part of the remote panel: status, power, volume, range, favourite and station lists.
var radioHandler = {
	status: null,
	range: 0,
	volumeImages: [],
	// Distance in nautical miles the position must move before the shown list is fetched again.
	maxFilterDistance: "{MaxFilterDistance}",
	listAction: null,
	listPosition: null,

	setStatus: function (status) {
		radioHandler.status = status;
		var station = status.radio.station;
		document.getElementById('stationName').textContent = (station.name || '') + (station.favorite ? ' (favourite)' : '');
		document.getElementById('radioStatus').textContent = status.radio.status + (station.name ? ' (' + Math.round(station.distance) + ' NM)' : '');
		document.getElementById('stationLogo').src = '/getImage.html?type=4&url=' + encodeURIComponent(station.favicon) + '&uuid=' + station.stationuuid;
		document.getElementById('simStatus').textContent = (status.flightSimConnected ? 'Simulator connected' : 'No simulator') + ', battery ' + (status.battery ? 'on' : 'off');
		radioHandler.setPower(status.power);
	},

	setPower: function (power) {
		document.getElementById('power').textContent = 'Power ' + (power ? 'on' : 'off');
	},

	togglePower: function () {
		commonHandler.send(3, true);
	},

	showVolume: function () {
		document.getElementById('volume').textContent = 'Volume ' + commonHandler.volume;
		var image = radioHandler.volumeImages[Math.round(commonHandler.volume / 4)];
		if (image !== undefined) {
			document.getElementById('volumeScale').src = image;
		}
	},

	changeVolume: function (step) {
		commonHandler.send(1, Math.max(0, Math.min(100, commonHandler.volume + step)));
	},

	setRange: function (range) {
		radioHandler.range = range;
		document.getElementById('range').textContent = range + ' NM';
	},

	// The program knows the ranges 50, 100 and 150 NM.
	changeRange: function (step) {
		commonHandler.send(2, Math.max(50, Math.min(150, radioHandler.range + step)));
	},

	toggleFavorite: function () {
		var favorite = radioHandler.status !== null && radioHandler.status.radio.station.favorite;
		commonHandler.send(favorite ? 7 : 6, true);
	},

	playWeather: function () {
		commonHandler.control('action=weather&play=true', radioHandler.showWeather);
	},

	showWeather: function (weather) {
		document.getElementById('weather').textContent = weather && weather.Speech ? weather.Speech : '';
	},

	// action is getstations or getfavorites.
	loadStations: function (action) {
		radioHandler.listAction = action;
		radioHandler.listPosition = gpsHandler.position;
		commonHandler.control('action=' + action, function (stations) {
			var list = document.getElementById('stations');
			list.innerHTML = '';
			(Array.isArray(stations) ? stations : []).forEach(function (station) {
				var item = document.createElement('li');
				item.textContent = station.name + ' - ' + station.city + ' ' + station.country + ' (' + Math.round(station.distance) + ' NM)';
				list.appendChild(item);
			});
		});
	},

	// Fetches the shown list again once the position has moved far enough.
	positionChanged: function (position) {
		if (radioHandler.listAction !== null && radioHandler.listPosition !== null && gpsHandler.distance(position, radioHandler.listPosition) > radioHandler.maxFilterDistance) {
			radioHandler.loadStations(radioHandler.listAction);
		}
	}
};

fetch('/getVolumeScale.html?color=' + encodeURIComponent(theme), { method: 'POST' }).then(r => r.json()).then(function (images) {
	radioHandler.volumeImages = images;
	radioHandler.showVolume();
});
