namespace FSRadio
{
    /// <summary>
    /// Members take implicit values counting from zero in declaration order, so reordering any of
    /// these enums changes every stored or compared numeric value.
    /// </summary>
    public enum ChannelActionType
    {
        Change, Add, Remove
    }

    public enum AutopilotMode
    {
        VS, ALT, FPA
    }

    public enum FlapsMode
    {
        Take_Off, Up, Landing
    }

    public enum FlapsDirection
    {
        None, Down, Up
    }

    public enum SFCCMode
    {
        Knobs, Sliders, Levers
    }

    public enum SelectEditPosition
    {
        Left, Right
    }

    public enum NavInputMode
    {
        Frequency, Name, ICAO
    }

    public enum GNSInputMode
    {
        VH, VOR, FRQ, NAV, APT
    }

    public enum FullscreenMode
    {
        HIDE, NONE, FORCE
    }

    public enum FullscreenPosition
    {
        TOP, BOTTOM, LEFT, RIGHT
    }

    public enum SystemCommand
    {
        User,
        VolumeUp,
        VolumeDown,
        Mute,
        UnMute
    }

    public enum CoordinatesValueType
    {
        Number,
        SecondsMinutesAndDegree,
        Longitude
    }

    public enum AircraftType
    {
        None, Self, FSRadioAircraft, AiAircraft, FlightShareAircraft, VatSimAircraft
    }

    public enum ArtworkType
    {
        Album, Artist, Playlist, RadioStation, StationLogo
    }

    public enum BindingDeviceType
    {
        Keyboard, JoystickButton, JoystickPov, JoystickAxis
    }

    /// <summary>
    /// Cast from the simulator's COM STATUS, where 0 is a working radio; its other values stay
    /// unnamed.
    /// </summary>
    public enum ComStatus
    {
        Ok = 0
    }

    /// <summary>
    /// Cast from the simulator's ENGINE TYPE, so these keep its numbers. Unknown is none of them.
    /// </summary>
    public enum EngineType
    {
        Piston = 0, Jet = 1, Turboprop = 5, Unknown = -1
    }

    public enum EventButtonType
    {
        ToggleStations, ToggleFavorites, ToggleSearch, ToggleDevices, ToggleQueue, ToggleLibrary,
        ToggleMode, ModeUp, ModeDown, ToggleSearchGps, ToggleWeather, ToggleActiveFlights
    }

    /// <summary>
    /// The type of a socket message, sent as its number.
    /// </summary>
    public enum EventType
    {
        RadioStatus, SetVolume, SetRange, TogglePower, ToggleBattery, SetFailureEffect,
        AddFavorite, RemoveFavorite, ButtonPress, ButtonImage, AircraftIcon, CommonIcon,
        SpotifyTrackPosition, SetSpotifyRepeat, SetSpotifyShuffle, LikeSpotify, UnlikeSpotify,
        GeoLocationPosition, SetMapCenter, RecenterMap, SetZoomLevel, SetMapOptions, ShowScale,
        SetFlightPlan, DeleteAllWaypoints, DeleteFlightTrail, SearchGps, Weather,
        FollowFlight, FlightData, FlightShareFlights = 30, VATSIMFlights = 31,
        PlayData, FlightHistory, FlightEnd, ActiveFlights, ToggleActiveFlights, HideActiveFlight, AIFlights, AIFlightUpdate,
        HideFlightShareFlights = 40, HideVATSIMFlights = 41, HideAIFlights, ReceiveMessage
    }

    public enum SpotifyState
    {
        None, Unknown, Playing, Paused, Closed, Error, Disabled, UNSET
    }

    /// <summary>
    /// Stored by name and compared with "internet" and "spotify" in lower case.
    /// </summary>
    public enum StationType
    {
        None, Internet, Spotify
    }

    public enum TemperatureScale
    {
        Celcius, Fahrenheit
    }

    public enum DistanceUnit
    {
        NauticalMiles, Feet
    }

    public enum MSFSEdition
    {
        Microsoft2020, Steam2020, Microsoft2024
    }

    public enum PluginInstalled
    {
        PluginInstalled, NotInstalled, MSFSNotInstalled
    }

    public enum UpdateMode
    {
        Download, Install
    }

    /// <summary>
    /// The base maps; stored by name.
    /// </summary>
    public enum MapType
    {
        OpenStreetMap, OpenTopoMap, EsriDeLorme, EsriTopo, EsriNatGeo, EsriImagery, EsriStreet, EsriTerrain,
        StamenTerrain, StamenToner, StamenTonerLite, StamenWatercolor, StamenOutdoors, UsgsTopo, UsgsImagery
    }

    [System.Flags]
    public enum FIPRadioMode
    {
        None = 0, Radio = 1, Spotify = 2, Gps = 4
    }

    public enum DeviceType
    {
        Fip, X56RhinoStick, X56RhinoThrottle
    }

    /// <summary>
    /// The controls of a Flight Instrument Panel: six soft buttons and two knobs turned either way.
    /// </summary>
    public enum FIPButton
    {
        S1, S2, S3, S4, S5, S6,
        LeftKnobClockwise, LeftKnobCounterClockwise, RightKnobClockwise, RightKnobCounterClockwise
    }

    /// <summary>
    /// A POV hat reports its direction as one of the Pov values.
    /// </summary>
    public enum JoystickEventType
    {
        ButtonDown, AxisChange, PovUp, PovDown, PovLeft, PovRight
    }
}

namespace LibFSRadio
{
    public enum SpotifyItemType
    {
        Track, Album, Artist, Playlist, DJ, Liked, Collection
    }
}
