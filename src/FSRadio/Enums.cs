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
}
