/*
 * Keeps the Spotify and power controls in step with the current radio status, maps the volume
 * knob's rotation to a 0–100 volume, runs the help panels and the read-me viewer, downloads and
 * installs updates, draws the radio list, and forwards shuffle, skip and play/pause commands to
 * SpotifyAPI. An update starts in btnYes_Click, which hands AppVersion to updateBackgroundWorker.
 * DoWork downloads the file to the temp folder and, for a .cab, extracts it through ExtractCab.
 * Progress reports reach UpdateBackgroundWorker_ProgressChanged, and RunWorkerCompleted then
 * either launches the installer or restarts the application. IsDownloading and Cab are shared
 * between the worker thread and btnCancelDownload_Click, which is how a running download or
 * extraction is stopped.
 */
namespace FSRadio
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.Remoting.Channels;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Xml.Serialization;
    using FSRadio.Properties;
    using GMap.NET;
    using GMap.NET.ObjectModel;
    using GMap.NET.WindowsForms;
    using LibVLCSharp.Shared;
    using Microsoft.FlightSimulator.SimConnect;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.WinForms;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Svg;
    using SpotifyAPI.Web;
    using SpotifyAPI.Web.Auth;
    using SpotifyAPI.Web.Enums;
    using SpotifyAPI.Web.Models;
    using Unosquare.Labs.EmbedIO;
    using Microsoft.VisualBasic;
    using System.Windows.Forms.Design;
    using static FSRadio.ExtensionMethods;
    using Label = System.Windows.Forms.Label;
    using PlaybackContext = SpotifyAPI.Web.Models.PlaybackContext;
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    using Size = System.Drawing.Size;
    using System.Speech.Synthesis;

    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Recomputes the Enabled, Power, Visible and Text state of every Spotify, GPS and power
        /// control from status and the form's flags. Most properties are compared before they are
        /// assigned, so updateFIP records whether a change happened that UpdateFIP must mirror.
        /// </summary>
        private void SetSpotifyButtons(RadioStatus status)
        {
            // Calls from other threads are re-run on the UI thread through Invoke. Any exception
            // from that marshalled call is dropped, and the method returns without updating
            // anything.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new RadioStatusDelegate(SetSpotifyButtons), new object[] { status });
                }
                catch (Exception ex)
                {
                }
                return;
            }
            bool updateFIP = false;
            // The transport condition is true only when all of these hold: Spotify is configured,
            // a status with a track exists, playstate is neither Unknown nor Error, and power is
            // on. The radio must also be available, meaning battery master on, running and not
            // crashed, or no connection at all. For example, with no connection, power on and a
            // track loaded, the button is enabled even though BatteryMaster is false.
            if (btnPlay.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnPlay.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                // Play, like, repeat and shuffle changes set updateFIP. The next, previous, search
                // and position-bar changes below do not.
                updateFIP = true;
            }
            if (btnNext.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnNext.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
            }
            if (btnPrev.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnPrev.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
            }
            if (btnLike.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnLike.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                updateFIP = true;
            }
            if (btnRepeat.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnRepeat.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                updateFIP = true;
            }
            if (btnShuffle.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnShuffle.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                updateFIP = true;
            }
            // The volume knob is only assigned while the radio is available. When it is not, the
            // knob keeps whatever Enabled state it already had.
            if (btnSpotifyVolume.Enabled != Settings.Power)
            {
                if ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)
                {
                    btnSpotifyVolume.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                }
            }
            if (btnPowerSpotify.Enabled != ((BatteryMaster && IsRunning && !Crashed) || !IsConnected))
            {
                // The radio, GPS and Spotify power buttons share one availability value.
                // btnPowerSpotify is the one compared, so all three are expected to hold the same
                // Enabled state.
                btnPowerRadio.Enabled = btnPowerGps.Enabled = btnPowerSpotify.Enabled = ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                updateFIP = true;
            }
            if (btnGpsVolume.Enabled != Settings.Power)
            {
                if ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)
                {
                    btnGpsVolume.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                }
            }
            if (btnRefreshPlaylists.Enabled != IsConfigured && Settings.Power)
            {
                if ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)
                {
                    btnRefreshPlaylists.Enabled = IsConfigured && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                }
            }
            if (btnSpotifySelect.Enabled != Settings.Power)
            {
                if ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)
                {
                    // Spotify selection stays disabled while webView21 is shown, so a visible
                    // webView21 blocks enabling but never disables the button here.
                    if (!webView21.Visible)
                        btnSpotifySelect.Enabled = Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && !webView21.Visible;
                }
            }
            // Unlike the transport buttons, the queue button needs a non-empty SpotifyQueue
            // instead of a loaded track.
            if (btnQueue.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && SpotifyQueue.Count > 0 && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnQueue.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && SpotifyQueue.Count > 0 && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                updateFIP = true;
            }
            if (btnDevices.Enabled != IsConfigured && Settings.Power)
            {
                if ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)
                {
                    btnDevices.Enabled = IsConfigured && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
                    updateFIP = true;
                }
            }
            // Search needs a known, non-error play state but no current track.
            if (btnSearch.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                btnSearch.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
            }
            if (scrollPosition.Enabled != (IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected)))
            {
                scrollPosition.Enabled = IsConfigured && status != null && status.spotify.playstate != SpotifyState.Unknown && status.spotify.playstate != SpotifyState.Error && status != null && status.spotify.track != null && Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected);
            }
            if (lblSpotifyNotConfigured.Visible != !IsConfigured)
            {
                lblSpotifyNotConfigured.Visible = !IsConfigured;
            }
            if (panel2.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                panel2.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (panel12.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                panel12.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (webWeather.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                webWeather.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (panel11.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                panel11.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (panel10.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                panel10.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (panel8.Visible != Settings.Power && btnPowerSpotify.Enabled)
            {
                panel8.Visible = Settings.Power && btnPowerSpotify.Enabled;
            }
            if (lstPlaylists.Visible != Settings.Power && btnPowerSpotify.Enabled && !IsFetchingPlaylists && IsConfigured)
            {
                lstPlaylists.Visible = Settings.Power && btnPowerSpotify.Enabled && !IsFetchingPlaylists && IsConfigured;
            }
            // Power properties are applied after all Enabled values are final, because several of
            // them read Enabled back, for example btnSpotifyVolume.Power is just its Enabled
            // state.
            pnlMetaSpotify.Power = Settings.Power && btnPowerSpotify.Enabled;
            pnlMetaGps.Power = Settings.Power && btnPowerGps.Enabled;
            btnSpotifyVolume.Power = btnSpotifyVolume.Enabled;
            btnGpsVolume.Power = Settings.Power && btnGpsVolume.Enabled;
            // The label reads "pause" only while the state is Playing. A null status or any other
            // state shows "play".
            if (btnPlay.Text != (status == null || status.spotify.playstate != SpotifyState.Playing ? "play" : "pause"))
            {
                btnPlay.Text = status == null || status.spotify.playstate != SpotifyState.Playing ? "play" : "pause";
            }
            btnPlay.Power = btnPlay.Enabled;
            btnNext.Power = btnNext.Enabled;
            btnPrev.Power = btnPrev.Enabled;
            // The like highlight reads status.spotify.track.liked only after btnLike.Enabled is
            // true, and that already required a non-null track, so the && chain short-circuits
            // before a null track is dereferenced.
            btnLike.Power = btnLike.Enabled && status != null && status.spotify.track.liked;
            btnQueue.Power = btnQueue.Enabled;
            btnDevices.Power = btnDevices.Enabled;
            btnSearch.Power = btnSearch.Enabled;
            // Repeat shows "repeatone" only when repeat is "track". Its highlight below is on for
            // any value other than "off", so "context" gives a lit "repeat" icon.
            if (btnRepeat.Text != (status != null && status.spotify.repeat == "track" ? "repeatone" : "repeat"))
            {
                btnRepeat.Text = status != null && status.spotify.repeat == "track" ? "repeatone" : "repeat";
                updateFIP = true;
            }
            if (btnRepeat.Power != (btnRepeat.Enabled && btnRepeat.Enabled && status != null && status.spotify.repeat != "off"))
            {
                btnRepeat.Power = btnRepeat.Enabled && btnRepeat.Enabled && status != null && status.spotify.repeat != "off";
                updateFIP = true;
            }
            if (btnShuffle.Power != (btnShuffle.Enabled && status != null && status.spotify.shuffle))
            {
                btnShuffle.Power = btnShuffle.Enabled && status != null && status.spotify.shuffle;
                updateFIP = true;
            }
            btnSpotifySelect.Power = btnSpotifySelect.Enabled;
            btnPowerSpotify.Power = Settings.Power && btnPowerSpotify.Enabled;
            btnPowerRadio.Power = Settings.Power && btnPowerRadio.Enabled;
            if (btnPowerGps.Power != Settings.Power && btnPowerGps.Enabled)
            {
                btnPowerGps.Power = Settings.Power && btnPowerGps.Enabled;
                // The GPS buttons are refreshed with the radio power button's Power value whenever
                // the GPS power state is reassigned here.
                SetGpsButtons(btnPowerRadio.Power);
            }
            // The external panel is refreshed only when a flagged control changed, and a failure
            // there is dropped so the button update itself still completes.
            if (updateFIP)
            {
                try
                {
                    UpdateFIP();
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Maps volume 0..100 linearly onto -MaxDegrees..+MaxDegrees, with 50 at zero rotation.
        /// With MaxDegrees 135, for example, volume 75 gives (25 * 135) / 50 = 67.5 degrees.
        /// </summary>
        double GetVolumeRotation(int volume)
        {
            return (volume - 50) * btnSpotifyVolume.MaxDegrees / 50d;
        }

        /// <summary>
        /// Inverse of GetVolumeRotation. Rotation arrives as 0..360, so values above 180 are turned
        /// into negative angles first. With MaxDegrees 135, a rotation of 315 becomes -45, and 50 *
        /// -45 / 135 = -16.67, which truncates toward zero to -16, giving volume 34. The result is
        /// not clamped here.
        /// </summary>
        int GetVolumeFromRotation(double rotation)
        {
            double rot = rotation;
            if (rot > 180)
            {
                rot = rotation - 360;
            }
            return (int)(50d * rot / btnSpotifyVolume.MaxDegrees) + 50;
        }

        public void SetSpotifyPlaying(string itemid)
        {
            // Does nothing until a Spotify client exists and the current play state is usable,
            // that is, neither Error nor Unknown.
            if (SpotifyAPI != null && RadioStatus.spotify.playstate != SpotifyState.Error && RadioStatus.spotify.playstate != SpotifyState.Unknown)
            {
                // The track is only fetched when it differs from the one already shown, so
                // repeated calls with the same id cause no API request.
                if (RadioStatus.spotify.track == null || RadioStatus.spotify.track.id == null || RadioStatus.spotify.track.id != itemid)
                {
                    FullTrack track = SpotifyAPI.GetTrack(itemid);
                    if (track != null)
                    {
                        // The fetched track is wrapped in a bare PlaybackContext so the
                        // PlaybackContext overload of SetSpotifyPlaying can display it.
                        PlaybackContext pc = new PlaybackContext();
                        pc.Item = track;
                        SetSpotifyPlaying(pc);
                    }
                }
            }
        }

        private void viewToolStripMenuItem2_DropDownOpening(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Renders the embedded README.md as HTML inside webReadMe, after closing any other help
        /// panel.
        /// </summary>
        private void readMeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseHelpPanels();
            string readme = Tools.GetEmbededResource(Assembly.GetExecutingAssembly().GetName().Name, "README.md");
            var md = new MarkdownDeep.Markdown();
            string md_output = md.Transform(readme);
            // Doubled braces are literal CSS braces for string.Format. {0} is the dark grey
            // background, {1} the button colour used for text and links, and {2} the converted
            // markdown body.
            var html = "<html>" +
                "<head><title>FSRadio Read Me</title>" +
                "<style>" +
                    "body {{ background-color: {0}; font: 8.25pt Microsoft Sans Serif; color: {1}; }} " +
                    "a {{ color: {1}; }}" +
                "</style></head>" +
                "<body>{2}</body></html>";
            var str = string.Format(html, ExtensionMethods.ToHtml(Color.FromArgb(255, 50, 50, 50)), ColorTranslator.ToHtml(AppSettings.ButtonColor), md_output);
            // Assigning DocumentText loads the page as about:blank, which webReadMe_Navigating
            // lets through.
            webReadMe.DocumentText = str;
            pnlReadMe.Visible = true;
            pnlReadMe.BringToFront();
        }

        /// <summary>
        /// Hides and sends back all four help panels. Each menu handler calls this first, so at
        /// most one help panel is shown at a time.
        /// </summary>
        private void CloseHelpPanels()
        {
            this.pnlReadMe.Visible = false;
            this.pnlReadMe.SendToBack();
            this.pnlLicense.Visible = false;
            this.pnlLicense.SendToBack();
            this.pnlAbout.Visible = false;
            this.pnlAbout.SendToBack();
            this.pnlUpdate.Visible = false;
            this.pnlUpdate.SendToBack();
        }

        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseHelpPanels();
            this.pnlLicense.Visible = true;
            this.pnlLicense.BringToFront();
        }

        private void checkForNewVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseHelpPanels();
            // Passes false to CheckVersion, so the check runs from the menu rather than from a
            // background check.
            CheckVersion(false);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseHelpPanels();
            this.pnlAbout.Visible = true;
            this.pnlAbout.BringToFront();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            CloseHelpPanels();
        }

        /// <summary>
        /// Starts the update download. The progress panel is reset and shown, and
        /// Application.DoEvents lets it paint before the worker begins.
        /// </summary>
        private void btnYes_Click(object sender, EventArgs e)
        {
            this.pnlUpdate.Visible = false;
            this.pnlUpdate.SendToBack();
            progressBarDownload.Value = 0;
            // AppVersion.Size is shown as the initial total, even when the worker later downloads
            // UpdateUrl with UpdateSize instead.
            this.lblProgress.Text = string.Format("0 of {0} bytes downloaded", this.AppVersion.Size);
            this.pnlDownloading.Visible = true;
            this.pnlDownloading.BringToFront();
            TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
            Application.DoEvents();
            updateBackgroundWorker.RunWorkerAsync(this.AppVersion);
        }

        private void btnCloseAbout_Click(object sender, EventArgs e)
        {
            this.CloseHelpPanels();
        }

        private void btnCloseLicense_Click(object sender, EventArgs e)
        {
            this.CloseHelpPanels();
        }

        private void btnCloseUpdate_Click(object sender, EventArgs e)
        {
            this.CloseHelpPanels();
        }

        private void lnkTelvatix_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser("https://www.telvatix.com");
        }

        private void btnRadioLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser(btnRadioLink.Text);
        }

        private void btnSpotifyLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AuthUtil.OpenBrowser(btnSpotifyLink.Text);
        }

        private void btnCloseReadMe_Click(object sender, EventArgs e)
        {
            this.pnlReadMe.Visible = false;
            this.pnlReadMe.SendToBack();
        }

        /// <summary>
        /// Any navigation other than about:blank, such as a link clicked in the read-me, is opened
        /// in the external browser and cancelled inside the control.
        /// </summary>
        private void webReadMe_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.ToString() != "about:blank")
            {
                AuthUtil.OpenBrowser(e.Url.ToString());
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs each progress report on the UI thread. The bar and taskbar values are capped at
        /// 100.
        /// </summary>
        void UpdateBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                UpdateProgress updateProgress = e.UserState as UpdateProgress;
                progressBarDownload.Value = Math.Min(100, e.ProgressPercentage);
                // The label text is left empty when Current or Size is zero, as in the
                // install-start report sent with 0/0. Download mode shows readable byte sizes, for
                // example "1.2 MB of 5 MB downloaded", while install mode shows plain counts such
                // as "3 of 12 files installed". Current is capped at Size in both modes.
                this.lblProgress.Text = updateProgress.Current != 0 && updateProgress.Size != 0 ? string.Format("{0} of {1} {2}", updateProgress.Mode == UpdateMode.Download ? ExtensionMethods.GetBytesReadable(Math.Min(updateProgress.Current, updateProgress.Size)) : Math.Min(updateProgress.Current, updateProgress.Size).ToString(), updateProgress.Mode == UpdateMode.Download ? ExtensionMethods.GetBytesReadable(updateProgress.Size) : updateProgress.Size.ToString(), updateProgress.Mode == UpdateMode.Download ? "downloaded" : "files installed") : string.Empty;
                TaskbarManager.Instance.SetProgressValue(Math.Min(100, e.ProgressPercentage), 100);
            }));
        }

        /// <summary>
        /// Finishes the update on the UI thread. A cancelled run only hides the panel, because
        /// e.Result is read only when e.Cancelled is false.
        /// </summary>
        void UpdateBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.pnlUpdate.Visible = false;
                    this.pnlUpdate.SendToBack();
                    TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress);
                    if (!e.Cancelled)
                    {
                        string tempfile = e.Result.ToString();
                        // An .exe or .msi is started from its temp folder and the form closes so
                        // the installer can replace the application. A .cab has already been
                        // extracted in place, so the application restarts with
                        // AppSettings.Restarting set.
                        if (Path.GetExtension(tempfile).Equals(".exe", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(tempfile).Equals(".msi", StringComparison.OrdinalIgnoreCase))
                        {
                            Process.Start(new ProcessStartInfo() { FileName = tempfile, WorkingDirectory = Path.GetDirectoryName(tempfile) });
                            this.Close();
                        }
                        else if (Path.GetExtension(tempfile).Equals(".cab", StringComparison.OrdinalIgnoreCase))
                        {
                            AppSettings.Restarting = true;
                            Application.Restart();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on the worker thread. It downloads the update to the temp folder, extracts it when
        /// it is a .cab, and reports progress throughout. A failure or an extraction that returns
        /// false marks the run as cancelled.
        /// </summary>
        void UpdateBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsDownloading = true;
            AppVersion av = (AppVersion)e.Argument;
            // The incremental package (UpdateUrl) is chosen only when it is non-empty and
            // UpdateSize is positive; otherwise the full package (Url) is used. The same choice is
            // repeated for the request URL and for the size used in progress.
            string tempfile = $"{Path.GetTempPath()}{(!string.IsNullOrEmpty(av.UpdateUrl) && av.UpdateSize > 0 ? Path.GetFileName(av.UpdateUrl) : Path.GetFileName(av.Url))}";
            // Path.GetFileName keeps any query string from the URL, so it is cut at the first '?'.
            // For example, a file name of setup.msi?v=2 becomes setup.msi.
            if (tempfile.IndexOf('?') != -1)
            {
                tempfile = tempfile.Substring(0, tempfile.IndexOf('?'));
            }
            try
            {
                WebRequest wr = WebRequest.Create(!string.IsNullOrEmpty(av.UpdateUrl) && av.UpdateSize > 0 ? av.UpdateUrl : av.Url);
                wr.Timeout = RADIOTIMEOUT;
                // Method is set only for HTTP requests. Other WebRequest types, such as file or
                // FTP, keep their default.
                if (wr.GetType() == typeof(HttpWebRequest))
                {
                    wr.Method = "GET";
                }
                using (WebResponse response = wr.GetResponse())
                {
                    using (Stream s = response.GetResponseStream())
                    {
                        using (FileStream outStream = new FileStream(tempfile, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Copies in 4 KB blocks and reports after every block. The percentage
                            // is total * 100 / expected size, so 2048 of 8192 bytes gives 25.
                            byte[] buffer = new byte[4 * 1024];
                            int bytesRead;
                            long total = 0;
                            int progressPercent = 0;
                            while ((bytesRead = s.Read(buffer, 0, buffer.Length)) > 0 && !e.Cancel)
                            {
                                outStream.Write(buffer, 0, bytesRead);
                                total += bytesRead;
                                progressPercent = (int)(((double)(total * 100.0)) / (!string.IsNullOrEmpty(av.UpdateUrl) && av.UpdateSize > 0 ? av.UpdateSize : av.Size));
                                updateBackgroundWorker.ReportProgress(progressPercent, new UpdateProgress() { Size = !string.IsNullOrEmpty(av.UpdateUrl) && av.UpdateSize > 0 ? av.UpdateSize : av.Size, Current = total, Mode = UpdateMode.Download });
                                // Clearing IsDownloading from btnCancelDownload_Click is what
                                // breaks out of this loop from the UI.
                                if (e.Cancel || !IsDownloading)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Extraction runs only for a .cab that finished downloading without cancellation.
                // Its result replaces IsDownloading, so a failed extraction cancels the run below.
                if (!e.Cancel && IsDownloading && Path.GetExtension(tempfile).Equals(".cab", StringComparison.OrdinalIgnoreCase))
                {
                    updateBackgroundWorker.ReportProgress(0, new UpdateProgress() { Size = 0, Current = 0, Mode = UpdateMode.Install });
                    // Files are extracted straight into the executable's own folder.
                    string folder = Tools.GetExecutingDirectory();
                    IsDownloading = ExtractCab(tempfile, folder);
                }
            }
            catch (Exception ex)
            {
                // Any download or extraction exception cancels the run.
                e.Cancel = true;
            }
            finally
            {
                // The temp path is always stored as the result, even on failure, so
                // RunWorkerCompleted can inspect its extension.
                e.Result = tempfile;
            }
            // An explicit user cancel or a failed extraction leaves IsDownloading false, which
            // marks the run cancelled. IsDownloading is then cleared in every case.
            if (!IsDownloading)
            {
                e.Cancel = true;
            }
            IsDownloading = false;
        }

        /// <summary>
        /// Extracts the cab into outFolder and returns whether ExtractCabFiles succeeded. Cab is
        /// kept in a field while this runs so btnCancelDownload_Click can set its Cancel flag.
        /// </summary>
        private bool ExtractCab(string filename, string outFolder)
        {
            bool success = false;
            try
            {
                Cab = new CabExtractor(filename, outFolder);
                Cab.FileExtracted += new CabExtractor.OnFileExtractedHandler(Cab_FileExtracted);
                success = Cab.ExtractCabFiles();
            }
            catch (Exception ex)
            {
                // This runs on the worker thread, so message boxes are shown through Invoke on the
                // form.
                this.Invoke(new MethodInvoker(() =>
                {
                    MessageBox.Show(this, "An error has occured extracting the update file. Please try again.", "FSRadio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }));
            }
            finally
            {
                if (Cab != null)
                {
                    if (!string.IsNullOrEmpty(Cab.ErrorMessage))
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(this, Cab.ErrorMessage, "FSRadio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }));
                    }
                    // Cab is disposed and set to null afterwards, so a later cancel click finds no
                    // extractor to stop.
                    Cab.Dispose();
                    Cab = null;
                }
            }
            return success;
        }

        void Cab_FileExtracted(CabExtractor.CabExtractorEventArgs e)
        {
            // Per-file progress as a percentage of all files. For example, Index 3 of TotalFiles
            // 12 gives 25, reported in install mode.
            int progressPercent = (int)(((double)(e.Index * 100.0)) / e.TotalFiles);
            updateBackgroundWorker.ReportProgress(progressPercent, new UpdateProgress() { Size = e.TotalFiles, Current = e.Index, Mode = UpdateMode.Install });
        }

        /// <summary>
        /// Stops both phases of an update. Cab.Cancel stops an extraction, clearing IsDownloading
        /// stops the download loop, and CancelAsync asks the worker to cancel.
        /// </summary>
        private void btnCancelDownload_Click(object sender, EventArgs e)
        {
            if (Cab != null)
            {
                Cab.Cancel = true;
            }
            IsDownloading = false;
            updateBackgroundWorker.CancelAsync();
            this.pnlDownloading.Visible = false;
            this.pnlDownloading.SendToBack();
        }

        /// <summary>
        /// mouseEventTime records the knob interaction. SetRadioVolume is only called when the
        /// rotation maps to a volume different from Settings.Volume, and the raw rotation is passed
        /// along with it.
        /// </summary>
        private void btnSpotifyVolume_OnRotationChanged(RotatablePictureBoxEventArgs e)
        {
            mouseEventTime = e.EventTime;
            if (Settings.Volume != GetVolumeFromRotation(e.Rotation))
            {
                int vol = GetVolumeFromRotation(e.Rotation);
                SetRadioVolume(vol, true, e.Rotation);
            }
        }

        /// <summary>
        /// Same handling as the Spotify knob: both knobs drive the single Settings.Volume.
        /// </summary>
        private void btnRadioVolume_OnRotationChanged(RotatablePictureBoxEventArgs e)
        {
            mouseEventTime = e.EventTime;
            if (Settings.Volume != GetVolumeFromRotation(e.Rotation))
            {
                int vol = GetVolumeFromRotation(e.Rotation);
                SetRadioVolume(vol, true, e.Rotation);
            }
        }

        /// <summary>
        /// Owner-draws column headers on a dark fill in bold button-coloured text.
        /// </summary>
        private void lstRadio_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            ListView item = sender as ListView;
            using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(255, 35, 35, 35)))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            using (StringFormat sf = new StringFormat())
            {
                string text = e.Header.Text;
                // Over-long text loses one character at a time until the text plus "..." fits, and
                // the loop stops if the text runs out.
                if (e.Graphics.MeasureString(text, item.Font).Width > e.Bounds.Width)
                {
                    while (e.Graphics.MeasureString(text + "...", lstRadio.Font).Width > e.Bounds.Width)
                    {
                        if (string.IsNullOrEmpty(text))
                        {
                            break;
                        }
                        text = text.Substring(0, text.Length - 1);
                    }
                    text += "...";
                }
                sf.LineAlignment = StringAlignment.Center;
                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                using (Font font = new Font(item.Font, FontStyle.Bold))
                {
                    using (Brush brush = new SolidBrush(AppSettings.ButtonColor))
                    {
                        e.Graphics.DrawString(text, font, brush, e.Bounds, sf);
                    }
                }
            }
        }

        private void lstRadio_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            ListView item = sender as ListView;
            using (StringFormat sf = new StringFormat())
            {
                string text = e.SubItem.Text;
                if (e.Graphics.MeasureString(text, item.Font).Width > e.Bounds.Width)
                {
                    // In column 0 the first 18 pixels are reserved for the item's icon, so
                    // truncation measures against the narrower width.
                    while (e.Graphics.MeasureString(text + "...", lstRadio.Font).Width > (e.ColumnIndex == 0 ? e.Bounds.Width - 18 : e.Bounds.Width))
                    {
                        if (string.IsNullOrEmpty(text))
                        {
                            break;
                        }
                        text = text.Substring(0, text.Length - 1);
                    }
                    text += "...";
                }
                sf.LineAlignment = StringAlignment.Center;
                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                // The focused row gets the darker fill, and every other row gets the standard
                // grey.
                if ((e.ItemState & ListViewItemStates.Focused) != 0)
                {
                    using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(255, 35, 35, 35)))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(255, 50, 50, 50)))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                }
                if (e.ColumnIndex == 0)
                {
                    // An ImageIndex takes precedence over an ImageKey. The image is drawn at the
                    // cell's top-left, and the text starts 18 pixels to its right.
                    if (e.Item.ImageIndex != -1)
                    {
                        e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex], new Point(e.Bounds.X, e.Bounds.Y));
                    }
                    else if (!string.IsNullOrEmpty(e.Item.ImageKey))
                    {
                        e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageKey], new Point(e.Bounds.X, e.Bounds.Y));
                    }
                    using (Brush brush = new SolidBrush(AppSettings.ButtonColor))
                    {
                        e.Graphics.DrawString(text, item.Font, brush, new Rectangle(e.Bounds.X + 18, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), sf);
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(AppSettings.ButtonColor))
                    {
                        e.Graphics.DrawString(text, item.Font, brush, e.Bounds, sf);
                    }
                }
            }
        }

        private void lstRadio_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // The ListView is left to draw each item itself, while headers and sub-items use the
            // custom handlers above.
            e.DrawDefault = true;
        }

        private void btnShuffle_MouseUp(object sender, MouseEventArgs e)
        {
            // Requests the opposite of the shuffle state currently held in RadioStatus.
            if (btnShuffle.Enabled && this.RadioStatus.spotify != null)
            {
                SetShuffle(!this.RadioStatus.spotify.shuffle);
            }
        }

        public void SetShuffle(bool shuffle, bool sendNotification = true)
        {
            // _isChangingShuffle blocks a second call while one is in progress, which matters
            // because the wait loop below pumps messages and can re-enter this method.
            if (btnShuffle.Enabled && this.RadioStatus.spotify != null && !_isChangingShuffle && SpotifyAPI != null)
            {
                // Waits for any running Spotify info fetch to finish, keeping the UI responsive
                // with DoEvents.
                while (IsGettingSpotifyInfo)
                {
                    Application.DoEvents();
                }
                _isChangingShuffle = true;
                // The local status is updated and the buttons redrawn before the API call, so the
                // UI reflects the new state immediately. The socket notification is sent only when
                // sendNotification is true.
                this.RadioStatus.spotify.shuffle = shuffle;
                if (sendNotification)
                {
                    SendSocketData(EventType.SetSpotifyShuffle, shuffle);
                }
                SetSpotifyButtons(this.RadioStatus);
                SpotifyAPI.SetShuffle(shuffle);
                _isChangingShuffle = false;
            }
        }

        private void btnPrev_MouseUp(object sender, MouseEventArgs e)
        {
            if (SpotifyAPI != null && btnPrev.Enabled )
            {
                PreviousTrack();
            }
        }

        public void PreviousTrack()
        {
            // _isChangingTrack prevents overlapping skip requests while the synchronous API call
            // runs.
            if (SpotifyAPI != null && btnPrev.Enabled && !_isChangingTrack)
            {
                _isChangingTrack = true;
                SpotifyAPI.SkipPlaybackToPrevious();
                _isChangingTrack = false;
            }
        }

        private void btnPlay_MouseUp(object sender, MouseEventArgs e)
        {
            TogglePlaySpotify();
        }

        public void TogglePlaySpotify()
        {
            if (SpotifyAPI != null && btnPlay.Enabled )
            {
                // A Playing state pauses playback; any other state, such as paused or stopped,
                // starts it.
                if (RadioStatus.spotify.playstate == SpotifyState.Playing)
                {
                    PauseSpotify();
                }
                else
                {
                    StartSpotify();
                }
            }
        }

        private void btnNext_MouseUp(object sender, MouseEventArgs e)
        {
            if (SpotifyAPI != null && btnNext.Enabled )
            {
                NextTrack();
            }
        }

        public void NextTrack()
        {
            // Uses the same _isChangingTrack guard as PreviousTrack, so a previous skip and a next
            // skip cannot overlap.
            if (SpotifyAPI != null && btnNext.Enabled && !_isChangingTrack)
            {
                _isChangingTrack = true;
                SpotifyAPI.SkipPlaybackToNext();
                _isChangingTrack = false;
            }
        }

    }
}
