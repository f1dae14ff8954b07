/*
 * Holds the status snapshot that the app serializes with Newtonsoft.Json: RadioStatus gathers
 * general flags plus a RadioInfo, a SpotifyInfo and a GpsInfo. Each class has a default
 * constructor that sets starting values. Each also has a copy constructor that first applies the
 * same defaults and then, when the parent is not null, copies its values. The copy builds new
 * nested station, track and gps objects through their own copy constructors, so it can be changed
 * without touching the nested objects of its source.
 */
using System;
using Newtonsoft.Json;

using SpotifyAPI.Web;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using LibVLCSharp.Shared;

namespace FSRadio
{
    public class RadioInfo
    {
        /// <summary>
        /// Starts with an empty station, status undefined, nothing playing and maxFilterDistance 5;
        /// maxrange is not set and stays 0.
        /// </summary>
        public RadioInfo()
        {
            this.station = new RadioStation();
            this.status = "undefined";
            this.playstate = VLCState.NothingSpecial;
            this.nowPlaying = String.Empty;
            this.maxFilterDistance = 5;
        }

        /// <summary>
        /// A null parent gives the same values as the default constructor.
        /// </summary>
        public RadioInfo(RadioInfo parent)
        {
            this.station = new RadioStation();
            this.status = "undefined";
            this.playstate = VLCState.NothingSpecial;
            this.nowPlaying = String.Empty;
            this.maxFilterDistance = 5;
            if (parent != null)
            {
                this.maxFilterDistance = parent.maxFilterDistance;
                this.maxrange = parent.maxrange;
                this.status = parent.status;
                this.playstate = parent.playstate;
                this.nowPlaying = parent.nowPlaying;
                // A new RadioStation is built from the parent's, so the two RadioInfo objects do
                // not share one station.
                this.station = new RadioStation(parent.station);
            }
        }
        public RadioStation station { get; set; }
        public double maxrange { get; set; }
        public string status { get; set; }
        public string nowPlaying { get; set; }
        public VLCState playstate { get; set; }
        public int maxFilterDistance { get; set; }

    }
    public class SpotifyInfo
    {
        /// <summary>
        /// Starts with an empty track, the player closed and empty context and token strings;
        /// deviceid, contextid and expires are not set and stay null.
        /// </summary>
        public SpotifyInfo()
        {
            this.track = new SpotifyTrack();
            this.playstate = SpotifyState.Closed;
            // repeat holds the string attribute of a RepeatState value, not the enum itself,
            // starting from Off.
            this.repeat = Util.GetStringAttribute(RepeatState.Off);
            this.contexttype = String.Empty;
            this.contextname = String.Empty;
            this.contexturi = String.Empty;
            this.accesstoken = String.Empty;
            this.status = "closed";
        }
        /// <summary>
        /// Applies the same defaults as the parameterless constructor, then copies every property
        /// of a non-null parent; the track is rebuilt from the parent's track instead of shared.
        /// </summary>
        public SpotifyInfo(SpotifyInfo parent)
        {
            this.track = new SpotifyTrack();
            this.playstate = SpotifyState.Closed;
            this.repeat = Util.GetStringAttribute(RepeatState.Off);
            this.contexttype = String.Empty;
            this.contextname = String.Empty;
            this.contexturi = String.Empty;
            this.accesstoken = String.Empty;
            this.status = "closed";
            if(parent != null)
            {
                this.track = new SpotifyTrack(parent.track);
                this.playstate = parent.playstate;
                this.featured = parent.featured;                
                this.status = parent.status;
                this.deviceid = parent.deviceid;
                this.devicetype = parent.devicetype;
                this.shuffle = parent.shuffle;
                this.repeat = parent.repeat;
                this.contexttype = parent.contexttype;
                this.contextname = parent.contextname;
                this.contexturi = parent.contexturi;
                this.contextid = parent.contextid;
                this.accesstoken = parent.accesstoken;
                this.expires = parent.expires;
                this.configured = parent.configured;
            }
        }
        public SpotifyTrack track { get; set; }

        /// <summary>
        /// The enum is written under the key playstatenum so that the key playstate can carry the
        /// text form from playstateValue.
        /// </summary>
        [JsonProperty(PropertyName = "playstatenum")]
        public SpotifyState playstate { get; set; }

        /// <summary>
        /// Read-only text form of playstate, built from the lower-cased enum name, so
        /// SpotifyState.Closed is written as closed.
        /// </summary>
        [JsonProperty(PropertyName = "playstate")]
        public string playstateValue
        {
            get
            {
                return playstate.ToString().ToLower();
            }
        }
        
        public bool featured { get; set; }
        public string status { get; set; }
        public string deviceid { get; set; }
        public string devicetype { get; set; }
        public bool shuffle { get; set; }
        public string repeat { get; set; }
        public string contexttype { get; set; }
        public string contextname { get; set; }
        public string contexturi { get; set; }
        public string contextid { get; set; }
        public string accesstoken { get; set; }
        public string expires { get; set; }
        public bool configured { get; set; }
    }
 
    /// <summary>
    /// A list view row that carries the RadioStation it shows, along with an IgnoreCache flag.
    /// </summary>
    public class RadioListViewItem : System.Windows.Forms.ListViewItem
    {
        public RadioStation RadioStation { get; set; }

        public bool IgnoreCache { get; set; }
    }
    public class RadioStatus
    {
        public RadioStatus()
        {
            // type likewise stores the string attribute of StationType.None rather than the enum.
            this.type = Util.GetStringAttribute(StationType.None);
            this.radio = new RadioInfo();
            this.spotify = new SpotifyInfo();
            this.gps = new GpsInfo();
            this.status = string.Empty;
            this.altitudeScale = "Feet";
            this.userId = string.Empty;
            this.scale = 1.0;
        }

        /// <summary>
        /// Copies every property of a non-null parent except crashed and running, which keep their
        /// default of false; radio, spotify and gps are rebuilt through their own copy
        /// constructors.
        /// </summary>
        public RadioStatus(RadioStatus parent)
        {
            this.type = Util.GetStringAttribute(StationType.None);
            this.radio = new RadioInfo();
            this.spotify = new SpotifyInfo();
            this.gps = new GpsInfo();
            this.status = string.Empty;
            this.altitudeScale = "Feet";
            this.userId = string.Empty;
            this.scale = 1.0;
            if(parent != null)
            {
                this.type = parent.type;
                this.status = parent.status;
                this.flightSimConnected = parent.flightSimConnected;
                this.battery = parent.battery;
                this.power = parent.power;
                this.color = parent.color;
                this.inverseColor = parent.inverseColor;
                this.altitudeScale = parent.altitudeScale;
                this.userId = parent.userId;
                this.radio = new RadioInfo(parent.radio);
                this.spotify = new SpotifyInfo(parent.spotify);
                this.gps = new GpsInfo(parent.gps);
                this.scale = parent.scale;
            }
        }
        public RadioInfo radio { get; set; }
        public SpotifyInfo spotify { get; set; }
        public GpsInfo gps { get; set; }
        public string type { get; set; }
        public string status { get; set;  }
        public bool flightSimConnected { get; set; }
        public bool battery { get; set; }
        public bool power { get; set; }
        public string color { get; set; }
        public string inverseColor { get; set; }
        public string altitudeScale { get; set; }
        public bool crashed { get; set; }
        public bool running { get; set; }
        public string userId { get; set; }
        public double scale { get; set; }
    }

}
