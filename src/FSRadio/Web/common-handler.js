// The remote panel's shared part: the socket to the program, the theme and the button images.
var theme = '{Theme}';
var reverseTheme = '{ReverseTheme}';
var userId = '{UserId}';
var locks = {};

// Runs the callback after the ones queued before it under the same name.
function LockCallback(name, callback) {
	locks[name] = (locks[name] || Promise.resolve()).then(callback);
}

var commonHandler = {
	socket: null,
	status: null,
	volume: "{Volume}",
	scale: "{Scale}",

	// Every message both ways is {type: EventType number, data: JSON text}.
	connect: function () {
		var socket = new WebSocket('ws://' + location.hostname + ':2113/');
		socket.onopen = function () {
			document.getElementById('connection').textContent = 'Connected';
		};
		socket.onclose = function () {
			document.getElementById('connection').textContent = 'Disconnected';
			setTimeout(commonHandler.connect, 2000);
		};
		socket.onmessage = function (e) {
			commonHandler.receive(JSON.parse(e.data));
		};
		commonHandler.socket = socket;
	},

	send: function (type, data) {
		if (commonHandler.socket !== null && commonHandler.socket.readyState === WebSocket.OPEN) {
			commonHandler.socket.send(JSON.stringify({ type: type, data: JSON.stringify(data) }));
		}
	},

	// Posts to radio-control.html and hands the JSON answer to the callback.
	control: function (query, callback) {
		fetch('/radio-control.html?' + query, { method: 'POST' }).then(r => r.json()).then(callback);
	},

	// Applies a change the program sends to the last status and shows that status again.
	update: function (apply) {
		if (commonHandler.status !== null) {
			apply(commonHandler.status);
			commonHandler.receive({ type: 0, data: JSON.stringify(commonHandler.status) });
		}
	},

	receive: function (msg) {
		var data = msg.data === null || msg.data === undefined ? null : JSON.parse(msg.data);
		switch (msg.type) {
		case 0: // RadioStatus
			if (data !== null) {
				commonHandler.status = data;
				radioHandler.setStatus(data);
				spotifyHandler.setStatus(data.spotify);
			}
			break;
		case 1: // SetVolume
			commonHandler.volume = data;
			radioHandler.showVolume();
			break;
		case 2: // SetRange
			radioHandler.setRange(data);
			break;
		case 3: // TogglePower
			radioHandler.setPower(data);
			break;
		case 4: // ToggleBattery
			commonHandler.update(s => s.battery = data);
			break;
		case 6: // AddFavorite
		case 7: // RemoveFavorite
			commonHandler.update(s => s.radio.station.favorite = s.radio.station.stationuuid === data ? msg.type === 6 : s.radio.station.favorite);
			break;
		case 13: // SetSpotifyRepeat
			commonHandler.update(s => s.spotify.repeat = data);
			break;
		case 14: // SetSpotifyShuffle
			commonHandler.update(s => s.spotify.shuffle = data);
			break;
		case 15: // LikeSpotify
		case 16: // UnlikeSpotify
			commonHandler.update(s => s.spotify.track && (s.spotify.track.liked = msg.type === 15));
			break;
		case 27: // Weather
			radioHandler.showWeather(data);
			break;
		{Admin}
		default:
			gpsHandler.receive(msg.type, data);
			break;
		}
	},

	setChecked: function (id, checked) {
		var img = document.getElementById(id);
		if (img !== null) {
			img.setAttribute('data-checked', checked ? 'true' : 'false');
			img.src = commonIcons[checked ? 'checkbox_checked' : 'checkbox'];
		}
	},

	// Flips a checkbox image and sends the map options it belongs to.
	toggleCheckBox: function (id) {
		commonHandler.setChecked(id, document.getElementById(id).getAttribute('data-checked') !== 'true');
		gpsHandler.sendSettings();
	}
};

document.addEventListener('DOMContentLoaded', function () {
	{InitButtons}
	commonHandler.connect();
});
