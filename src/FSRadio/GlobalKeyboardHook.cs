using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Reports the keys pressed and released in this program's windows, before the window with
    /// the focus sees them; setting Handled keeps a key from that window. (A hook on the whole
    /// system is Windows-only.) The modifier flags cannot tell left from right here, so Shift,
    /// Ctrl and Alt are reported as the left keys.
    /// </summary>
    public class GlobalKeyboardHook : IMessageFilter, IDisposable
    {
        public enum KeyboardState
        {
            KeyDown = 0x0100,
            KeyUp = 0x0101,
            SysKeyDown = 0x0104,
            SysKeyUp = 0x0105
        }

        public event EventHandler<GlobalKeyboardHookEventArgs> KeyboardPressed;

        public GlobalKeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            if (!Enum.IsDefined(typeof(KeyboardState), m.Msg) || KeyboardPressed == null) return false;
            Keys modifiers = Control.ModifierKeys;
            var data = new GlobalKeyboardHookEventArgs.LowLevelKeyboardData
            {
                VirtualCode = (int)m.WParam.ToInt64(),
                Flags = (modifiers.HasFlag(Keys.Shift) ? 1 : 0) | (modifiers.HasFlag(Keys.Control) ? 4 : 0) | (modifiers.HasFlag(Keys.Alt) ? 16 : 0)
            };
            var e = new GlobalKeyboardHookEventArgs(data, (KeyboardState)m.Msg);
            KeyboardPressed(this, e);
            return e.Handled;
        }

        public void Dispose() => Application.RemoveMessageFilter(this);
    }

    public class GlobalKeyboardHookEventArgs : HandledEventArgs
    {
        /// <summary>
        /// The key's virtual-key code, and Flags: 1 left Shift, 2 right Shift, 4 left Ctrl, 8
        /// right Ctrl, 16 left Alt, 32 right Alt.
        /// </summary>
        public struct LowLevelKeyboardData
        {
            public int VirtualCode;
            public int Flags;
        }

        public GlobalKeyboardHookEventArgs(LowLevelKeyboardData keyboardData, GlobalKeyboardHook.KeyboardState keyboardState)
        {
            KeyboardData = keyboardData;
            KeyboardState = keyboardState;
        }

        public LowLevelKeyboardData KeyboardData { get; private set; }
        public GlobalKeyboardHook.KeyboardState KeyboardState { get; private set; }
    }
}
