// The Spotify part of the remote panel: the playing track, like, shuffle and repeat.
var spotifyHandler = {
	accessToken: '{Access-Token}',
	expires: '{Expires-In}',
	featured: "{Featured}",
	configured: "{IsConfigured}",
	status: null,
	liked: false,

	setStatus: function (spotify) {
		if (!spotify) {
			return;
		}
		spotifyHandler.status = spotify;
		spotifyHandler.accessToken = spotify.accesstoken;
		spotifyHandler.expires = spotify.expires;
		var track = spotify.track || {};
		spotifyHandler.liked = track.liked === true;
		document.getElementById('trackTitle').textContent = track.title ? track.title + ' - ' + track.artist : '';
		document.getElementById('spotifyStatus').textContent = spotifyHandler.configured ? 'Spotify ' + spotify.status + ', shuffle ' + (spotify.shuffle ? 'on' : 'off') + ', repeat ' + spotify.repeat + (spotifyHandler.liked ? ', liked' : '') : 'Spotify not set up';
		if (track.favicon) {
			document.getElementById('trackImage').src = '/getImage.html?type=0&url=' + encodeURIComponent(track.favicon) + '&uuid=' + track.id;
		}
	},

	toggleLike: function () {
		spotifyHandler.liked = !spotifyHandler.liked;
		commonHandler.send(spotifyHandler.liked ? 15 : 16, spotifyHandler.liked);
	},

	toggleShuffle: function () {
		commonHandler.send(14, !(spotifyHandler.status && spotifyHandler.status.shuffle));
	},

	// Repeat goes off, context, track and round again.
	nextRepeat: function () {
		var modes = ['off', 'context', 'track'];
		var current = spotifyHandler.status ? modes.indexOf(spotifyHandler.status.repeat) : 0;
		commonHandler.send(13, modes[(current + 1) % modes.length]);
	}
};
