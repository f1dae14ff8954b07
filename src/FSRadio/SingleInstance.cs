using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace FSRadio
{
    /// <summary>
    /// Keeps its process id in a file named after the program in the user's local application
    /// data for as long as it lives, so a second start by the same user finds it taken (Mono's
    /// named mutexes do not reach other processes). A file left by a process that has ended does
    /// not count.
    /// </summary>
    public class SingleInstance : IDisposable
    {
        private readonly string pidFile;

        /// <summary>
        /// False when another instance of the same user already holds the file.
        /// </summary>
        public bool IsSingleInstance { get; }

        public SingleInstance(string name)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            // Mono does not create the folder for SpecialFolderOption.Create.
            Directory.CreateDirectory(folder);
            pidFile = Path.Combine(folder, name + ".pid");
            IsSingleInstance = !(File.Exists(pidFile) && int.TryParse(File.ReadAllText(pidFile), out int pid) && IsRunning(pid));
            if (IsSingleInstance)
                File.WriteAllText(pidFile, Process.GetCurrentProcess().Id.ToString());
        }

        private static bool IsRunning(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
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
                File.Delete(pidFile);
        }
    }
}
