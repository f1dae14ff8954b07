using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SharpDX.DirectInput;

namespace FSRadio
{
    /// <summary>
    /// Watches every attached DirectInput joystick and raises JoystickEvent for each button
    /// pressed (ButtonDown), hat pushed (PovUp/PovRight/PovDown/PovLeft) and axis moved
    /// (AxisChange, Value 0..65535). Releases are not reported. Axes are numbered X, Y, Z,
    /// RotationX, RotationY, RotationZ, Slider 0, Slider 1. Joysticks plugged in later are
    /// picked up within two seconds. Events come from a worker thread.
    /// </summary>
    public class Joysticks : IDisposable
    {
        private const int PollMilliseconds = 50, PollsPerScan = 40;

        private readonly DirectInput directInput = new DirectInput();
        private readonly Dictionary<Guid, (Joystick Joystick, JoystickState State)> joysticks = new Dictionary<Guid, (Joystick, JoystickState)>();
        private volatile bool disposed;

        public event EventHandler<JoystickEventArgs> JoystickEvent;

        public Joysticks()
        {
            new Thread(Run) { IsBackground = true, Name = "Joysticks" }.Start();
        }

        private void Run()
        {
            for (int poll = 0; !disposed; poll++)
            {
                if (poll % PollsPerScan == 0) Scan();
                foreach (var guid in joysticks.Keys.ToList()) Poll(guid);
                Thread.Sleep(PollMilliseconds);
            }
            foreach (var entry in joysticks.Values) entry.Joystick.Dispose();
            directInput.Dispose();
        }

        private void Scan()
        {
            foreach (var device in directInput.GetDevices().Where(d => !joysticks.ContainsKey(d.InstanceGuid)))
            {
                try
                {
                    var joystick = new Joystick(directInput, device.InstanceGuid);
                    joystick.Acquire();
                    joysticks[device.InstanceGuid] = (joystick, joystick.GetCurrentState());
                }
                catch (Exception)
                {
                    // Gone again before it could be opened; tried on the next scan.
                }
            }
        }

        /// <summary>
        /// Compares the joystick's state with the last one; a joystick that can no longer be read
        /// is dropped until it shows up again.
        /// </summary>
        private void Poll(Guid guid)
        {
            var (joystick, old) = joysticks[guid];
            JoystickState state;
            try
            {
                state = joystick.GetCurrentState();
            }
            catch (Exception)
            {
                joystick.Dispose();
                joysticks.Remove(guid);
                return;
            }
            joysticks[guid] = (joystick, state);

            for (int i = 0; i < state.Buttons.Length; i++)
            {
                if (state.Buttons[i] && !old.Buttons[i]) Raise(JoystickEventType.ButtonDown, joystick, i, -1, 0);
            }
            for (int i = 0; i < state.PointOfViewControllers.Length; i++)
            {
                int pov = state.PointOfViewControllers[i];
                if (pov >= 0 && pov != old.PointOfViewControllers[i])
                {
                    // Snapped to the nearest of up, right, down and left; 4500 (up-right) counts as right.
                    int direction = (pov + 4500) / 9000 % 4;
                    var type = new[] { JoystickEventType.PovUp, JoystickEventType.PovRight, JoystickEventType.PovDown, JoystickEventType.PovLeft }[direction];
                    Raise(type, joystick, i, direction * 9000, 0);
                }
            }
            int[] axes = Axes(state), oldAxes = Axes(old);
            for (int i = 0; i < axes.Length; i++)
            {
                if (axes[i] != oldAxes[i]) Raise(JoystickEventType.AxisChange, joystick, i, -1, axes[i]);
            }
        }

        private static int[] Axes(JoystickState s) => new[] { s.X, s.Y, s.Z, s.RotationX, s.RotationY, s.RotationZ, s.Sliders[0], s.Sliders[1] };

        private void Raise(JoystickEventType type, Joystick joystick, int buttonOrAxis, int direction, int value)
        {
            JoystickEvent?.Invoke(this, new JoystickEventArgs(type, joystick, buttonOrAxis, direction, value));
        }

        /// <summary>
        /// The worker stops after its current pass and releases the devices itself.
        /// </summary>
        public void Dispose() => disposed = true;
    }

    public class JoystickEventArgs : EventArgs
    {
        public JoystickEventArgs(JoystickEventType eventType, Joystick joystick, int buttonOrAxis, int direction, int value)
        {
            EventType = eventType;
            Joystick = joystick;
            ButtonOrAxis = buttonOrAxis;
            Direction = direction;
            Value = value;
        }

        public JoystickEventType EventType { get; private set; }
        public Joystick Joystick { get; private set; }
        /// <summary>
        /// The button, hat or axis number.
        /// </summary>
        public int ButtonOrAxis { get; private set; }
        /// <summary>
        /// For a hat, where it points in hundredths of a degree (0 up, 9000 right, 18000 down,
        /// 27000 left); otherwise -1.
        /// </summary>
        public int Direction { get; private set; }
        public int Value { get; private set; }
    }
}
