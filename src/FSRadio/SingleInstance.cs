using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace FSRadio
{
    /// <summary>
    /// Holds a mutex named after the program and the user for as long as it lives, so a second
    /// start by the same user finds it taken.
    /// </summary>
    public class SingleInstance : IDisposable
    {
        private readonly Mutex mutex;

        /// <summary>
        /// False when another instance of the same user already holds the mutex.
        /// </summary>
        public bool IsSingleInstance { get; }

        public SingleInstance(string name)
        {
            mutex = new Mutex(true, name + "." + Environment.UserName, out bool createdNew);
            IsSingleInstance = createdNew;
        }

        /// <summary>
        /// Brings the window of another running copy of this program to the front. False when
        /// there is none with a window.
        /// </summary>
        public static bool ShowOtherInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process other = Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id && p.MainWindowHandle != IntPtr.Zero);
            return other != null && NativeMethods.BringToFront(other.MainWindowHandle);
        }

        public void Dispose()
        {
            if (IsSingleInstance)
                mutex.ReleaseMutex();
            mutex.Dispose();
        }
    }
}
