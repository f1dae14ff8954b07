using Microsoft.FlightSimulator.SimConnect;
using Newtonsoft.Json;
using RestSharp;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Models;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Policy;
using System.Web.UI;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Can be called when no dialog is open, since hiding a panel that is already hidden
        /// changes nothing.
        /// </summary>
        private void CloseAllDialogs()
        {
            // Clearing listenButton means later calls skip the binding panel until it is set
            // again.
            if (listenButton != null)
            {
                panelBinding.SendToBack();
                listenButton = null;
            }
            pnlSettings.Visible = false;
            pnlSettings.SendToBack();
            pnlReadMe.Visible = false;
            pnlReadMe.SendToBack();
            pnlLicense.Visible = false;
            pnlLicense.SendToBack();
            pnlAbout.Visible = false;
            pnlAbout.SendToBack();
            pnlUpdate.Visible = false;
            pnlUpdate.SendToBack();
            pnlDownloading.Visible = false;
            pnlDownloading.SendToBack();
        }

        // Simconnect client will send a win32 message when there is 
        // a packet to process. ReceiveMessage must be called to 
        // trigger the events. This model keeps simconnect processing on the main thread.
        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            // The SimConnect message is consumed here and never passed to base; every other
            // message falls through.
            if (m.Msg == WM_USER_SIMCONNECT)
            {
                try
                {
                    if (MicrosoftSimConnect != null)
                    {
                        // ReceiveMessage is called only while connected, so messages arriving
                        // before connect or after disconnect are dropped.
                        if (IsConnected)
                        {
                            try
                            {
                                MicrosoftSimConnect.ReceiveMessage();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                base.DefWndProc(ref m);
            }
        }

        // Off Windows, Mono's X11 driver follows the window manager's SC_CLOSE with a WM_CLOSE, and
        // it hides a window that a window manager minimised only once that window is restored.
        private bool closeHidden;
        private bool hideRestored;

        /// <summary>
        /// Close and minimize only hide the form, so the window is never destroyed or shown
        /// minimized.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x0010 && closeHidden)
            { // WM_CLOSE of a close that was hidden
                closeHidden = false;
                return;
            }
            if (m.Msg == 0x0112)
            { // WM_SYSCOMMAND
                if (m.WParam.ToInt32() == 0xF060)
                { // SC_CLOSE
                    // A zero result marks the command handled, and returning before base.WndProc
                    // keeps the default close from running.
                    m.Result = IntPtr.Zero;
                    Hide();
                    closeHidden = Environment.OSVersion.Platform != PlatformID.Win32NT;
                    return;
                }
                else if (m.WParam.ToInt32() == 0xF020)
                { // SC_MINIMIZE
                    m.Result = IntPtr.Zero;
                    Hide();
                    return;
                }
            }
            base.WndProc(ref m);
            if (m.Msg == 0x0047 && Environment.OSVersion.Platform != PlatformID.Win32NT)
            { // WM_WINDOWPOSCHANGED: a window manager minimised the window without SC_MINIMIZE
                if (WindowState == FormWindowState.Minimized && !hideRestored)
                {
                    hideRestored = true;
                    WindowState = FormWindowState.Normal;
                }
                else if (WindowState == FormWindowState.Normal && hideRestored)
                {
                    hideRestored = false;
                    Hide();
                }
            }
        }

        public bool IsConfigured
        {
            get
            {
                // A whitespace-only ID still counts as configured, since only null or empty is
                // rejected.
                return !string.IsNullOrEmpty(Settings.ClientID) &&
                    !string.IsNullOrEmpty(Settings.SecretID);
            }
        }


        protected bool IsAuthorized
        {
            get
            {
                return Token != null && !string.IsNullOrEmpty(Token.AccessToken) && !Token.IsExpired();
            }
        }
    }
}
