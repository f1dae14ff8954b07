using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// A key with its modifiers, or a joystick button, POV direction or axis, bound to a panel
    /// function. ButtonOrKey is the virtual-key code or the zero-based button, POV or axis number;
    /// Direction is where a POV points in hundredths of a degree (0 up, 9000 right). Stored as JSON.
    /// </summary>
    public class JoystickBinding
    {
        public BindingDeviceType DeviceType { get; set; }
        public Guid JoystickGuid { get; set; }
        public string Name { get; set; }
        public int ButtonOrKey { get; set; }
        public int Direction { get; set; }
        public bool ReverseAxis { get; set; }
        public bool LShift { get; set; }
        public bool LAlt { get; set; }
        public bool LControl { get; set; }
        public bool RShift { get; set; }
        public bool RAlt { get; set; }
        public bool RControl { get; set; }

        /// <summary>
        /// The same input: device kind, joystick, number, POV direction and modifiers. The name
        /// and the axis reversal do not count.
        /// </summary>
        public bool Equals(JoystickBinding other)
        {
            return other != null && DeviceType == other.DeviceType && JoystickGuid == other.JoystickGuid && ButtonOrKey == other.ButtonOrKey &&
                Direction == other.Direction && LShift == other.LShift && LAlt == other.LAlt && LControl == other.LControl &&
                RShift == other.RShift && RAlt == other.RAlt && RControl == other.RControl;
        }

        /// <summary>
        /// The text shown on the binding's button, for example "LCtrl+LShift+F5", "Stick Button 3",
        /// "Stick POV 1 Up" or "Stick Axis 2 Reversed". Numbers are shown from 1.
        /// </summary>
        public override string ToString()
        {
            switch (DeviceType)
            {
                case BindingDeviceType.Keyboard:
                    var parts = new List<string>();
                    if (LControl) parts.Add("LCtrl");
                    if (RControl) parts.Add("RCtrl");
                    if (LAlt) parts.Add("LAlt");
                    if (RAlt) parts.Add("RAlt");
                    if (LShift) parts.Add("LShift");
                    if (RShift) parts.Add("RShift");
                    parts.Add(((Keys)ButtonOrKey).ToString());
                    return string.Join("+", parts);
                case BindingDeviceType.JoystickButton:
                    return $"{Name} Button {ButtonOrKey + 1}";
                case BindingDeviceType.JoystickPov:
                    return $"{Name} POV {ButtonOrKey + 1} {new[] { "Up", "Right", "Down", "Left" }[Direction / 9000 % 4]}";
                default:
                    return $"{Name} Axis {ButtonOrKey + 1}{(ReverseAxis ? " Reversed" : string.Empty)}";
            }
        }
    }
}
