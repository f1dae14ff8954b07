/*
 * Starts the WinForms application behind a SingleInstance guard keyed by the product name. If this
 * process is the only instance, or AppSettings reports a restart, it installs handlers that write
 * unhandled exceptions to log files and then runs the main form. Otherwise it asks the running
 * instance to come forward, and shows an error box only if that fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace FSRadio
{
    /// <summary>
    /// Holds a rectangle as four edge coordinates rather than as a position and a size.
    /// </summary>
    public struct Rect
    {
        public int left, top, right, bottom;
        public Size Size
        {
            get
            {
                // Size is the edge difference on each axis, e.g. left 10 and right
                // 110 give a width of 100.
                return new Size(right - left, bottom - top);
            }
        }
    }
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {        	   
            using (SingleInstance si = new SingleInstance(Application.ProductName))
            {
                // The Restarting flag lets a new process run even while another instance still
                // holds the guard.
                if(si.IsSingleInstance || AppSettings.Restarting)
                {                
                    AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                    {
                        File.WriteAllText("fatal.log", e.ExceptionObject.ToString());
                    };
                    // Exceptions on the UI thread then go to the ThreadException handler below
                    // instead of ending the process; this call has to come before any form is
                    // created.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    Application.ThreadException += (s, e) =>
                    {
                        string message = e.Exception.ToString();
                        File.WriteAllText("thread.log", message);
                        MessageBox.Show("A fatal error occurred. See thread.log.");
                    };
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new FSRadioMain());
                }
                else {
                    // there is another instance running. show it.
                    if (!SingleInstance.ShowOtherInstance())
                    {
                        MessageBox.Show("Another instance of " + Application.ProductName + " was found running.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }
    }
}
