using System;

namespace FSRadio
{
    /// <summary>
    /// A panel button pressed with a key or joystick, sent to the panels.
    /// </summary>
    public class EventButton
    {
        public EventButtonType name { get; set; }
        public DateTime time { get; set; }
    }
}
