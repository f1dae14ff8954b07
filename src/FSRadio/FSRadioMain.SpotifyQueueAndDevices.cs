/*
 * Keeps two panels of the form in step with the Spotify Web API: a queue panel that mirrors the
 * in-memory SpotifyQueue list, and a device list that mirrors the devices the account reports.
 * RunShowQueueLoopAsync and RunLoadDevicesLoopAsync poll while their toggle buttons stay checked.
 * Each pass first collects stale controls, then removes them, then adds controls for new entries,
 * touching the UI only through the Invoke-marshalling helpers below. The shared flags
 * IsShowingQueue, IsLoadingDevices and IsClosing let either loop stop between steps. The remaining
 * handlers cover search debouncing, play/like/follow actions from the queue and search context
 * menus, playback transfer and seeking, and they write the chosen device and playback state into
 * RadioStatus.spotify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;

namespace FSRadio
{
    public partial class FSRadioMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Polls the queue about once per second while btnQueue is checked. Every UI read and write
        /// goes through the marshalling helpers, so the loop can keep running on thread-pool
        /// threads after the ConfigureAwait(false) awaits. Only the button ends the while loop;
        /// IsShowingQueue just skips the work steps and the delay in a pass.
        /// </summary>
        private async Task RunShowQueueLoopAsync()
        {
            try
            {
                // IsButtonChecked returns false when its Invoke fails, so a form that can no
                // longer marshal also ends this loop.
                while (IsButtonChecked(btnQueue))
                {
                    // Stale panels are gathered first and removed in a second pass, because
                    // removing controls from the panel's ControlCollection inside this foreach
                    // would change the collection being enumerated.
                    var itemsToRemove = new List<MetaPanel2>();

                    // Remove Items First (if any)
                    foreach (MetaPanel2 item in GetQueueItems())
                    {
                        try
                        {
                            // A panel is stale when no track in SpotifyQueue has the same Uri. If
                            // the comparison throws, for example on a queued track with a null
                            // Uri, the exception is swallowed and that panel is kept for this
                            // pass.
                            var existingItem = SpotifyQueue.FirstOrDefault(q => q.Uri.Equals(item.Uri));
                            if (existingItem == null)
                            {
                                itemsToRemove.Add(item);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Checked after each panel, so hiding the queue stops the scan partway.
                        if (!IsShowingQueue)
                            break;
                    }

                    // Now Remove If Any
                    if (IsShowingQueue)
                    {
                        foreach (MetaPanel2 item in itemsToRemove)
                        {
                            // Each removal is a separate Invoke onto the UI thread.
                            RemoveQueueItem(item);

                            if (!IsShowingQueue)
                                break;
                        }
                    }

                    // Now Add New Items (If Any)
                    try
                    {
                        if (IsShowingQueue)
                        {
                            // The loop reads SpotifyQueue by index and re-reads Count on each
                            // step, so tracks appended during the pass are seen in the same pass.
                            for (int i = 0; i < SpotifyQueue.Count; i++)
                            {
                                FullTrack track = SpotifyQueue[i];

                                try
                                {
                                    // Tracks that already have a panel (matched by Uri) and
                                    // local-file tracks, whose Uri contains ":local:", are
                                    // skipped. A pass therefore only builds panels for new remote
                                    // tracks.
                                    if (!QueueContains(track.Uri) && !track.Uri.Contains(":local:"))
                                    {
                                        // Check New Item
                                        var index = SpotifyQueue.IndexOf(track);

                                        // A synchronous API call for every new track. The first
                                        // entry of the returned list becomes Favorite; a null
                                        // response, a null list or an empty list leaves Favorite
                                        // false.
                                        var saved = SpotifyAPI.CheckSavedTracks(new List<string>() { track.Id });

                                        // The width leaves 25 pixels of the panel free; for
                                        // example, a 660-pixel-wide panel gives 635-pixel items.
                                        var item = new MetaPanel2()
                                        {
                                            SpotifyItemType = SpotifyItemType.Track,
                                            Favorite = saved != null && saved.List != null && saved.List.Count > 0 ? saved.List[0] : false,
                                            ForeColor = AppSettings.ButtonColor,
                                            BackColor = Color.Black,
                                            Width = pnlQueueItems.Width - 25,
                                            Title = track.Name,
                                            Description = TrackArtist(track.Artists),
                                        };

                                        // Starts as the album name, or as empty when the track has
                                        // no album.
                                        string meta = track.Album != null ? track.Album.Name : string.Empty;

                                        DateTime release = new DateTime();
                                        // When the release date parses, its year is appended,
                                        // giving "AlbumName (Year)". When parsing fails, meta
                                        // keeps just the album name.
                                        if (track.Album != null && !string.IsNullOrEmpty(track.Album.ReleaseDate) && DateTime.TryParse(track.Album.ReleaseDate, out release))
                                        {
                                            meta = string.Format("{0} ({1})", meta, release.Year);
                                        }

                                        // Uri is what QueueContains and the stale scan match on.
                                        // KeyId is the track id used by the like menu, and Tag
                                        // keeps the whole FullTrack.
                                        item.Tags = meta;
                                        item.KeyId = track.Id;
                                        item.Uri = track.Uri;
                                        item.Tag = track;

                                        // A right-click on the panel goes through
                                        // QueueItem_MouseDown, which stores the panel in the queue
                                        // context menu's Tag for the menu handlers.
                                        item.DoubleClick += QueueItem_DoubleClick;
                                        item.MouseDown += QueueItem_MouseDown;

                                        // Artwork is tried in order: the album-id overload of
                                        // GetSpotifyArtwork, then a download of the album's first
                                        // image, then the generic Spotify icon. Tracks without
                                        // album images go straight to the icon.
                                        if (track.Album != null && track.Album.Images != null && track.Album.Images.Count > 0)
                                        {
                                            item.Artwork = GetSpotifyArtwork(track.Album.Id);
                                            if (item.Artwork == null)
                                            {
                                                item.Artwork = Tools.DownloadImageFromUrl(track.Album.Images[0].Url, track.Album.Id, ArtworkType.Album, null);
                                                if (item.Artwork != null)
                                                {
                                                    // ImageList contents are changed only on the UI
                                                    // thread. Each image is added at 32, 16 and 192
                                                    // pixels, keyed by album id, so later lookups by
                                                    // that id can find the artwork.
                                                    Invoke(new MethodInvoker(() =>
                                                    {
                                                        imageListSpotify.Images.Add(track.Album.Id, ImageHelper.ResizeImage(item.Artwork, 32, 32, true));
                                                        imageListSpotifySm.Images.Add(track.Album.Id, ImageHelper.ResizeImage(item.Artwork, 16, 16, true));
                                                        imageListSpotifyBig.Images.Add(track.Album.Id, ImageHelper.ResizeImage(item.Artwork, 192, 192, true));
                                                    }));
                                                }
                                                else
                                                {
                                                    item.Artwork = GetSpotifyIcon();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            item.Artwork = GetSpotifyIcon();
                                        }

                                        // index is the track's position in SpotifyQueue, so
                                        // AddQueueItem's SetChildIndex puts the panel at the same
                                        // position. For example, a track third in the queue is
                                        // moved to child index 2.
                                        AddQueueItem(item, index);
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Checked after each track so hiding the queue stops the add pass.
                                if (!IsShowingQueue)
                                    break;
                            }
                        }

                        // Wait For Up To One Second Unless Cancel
                        for (int remainingMs = 1000; remainingMs > 0 && IsShowingQueue && IsButtonChecked(btnQueue) && !IsClosing; remainingMs -= 100)
                        {
                            // Wait
                            await Task.Delay(100).ConfigureAwait(false);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
                // This catch receives exceptions from the stale scan or the removal pass, such as
                // enumerating a null result from GetQueueItems. It ends the loop and marks the
                // queue as not showing.
                IsShowingQueue = false;
            }
        }

        /// <summary>
        /// Returns the queue panel's live ControlCollection. Off the UI thread the method calls
        /// itself through Invoke, and it returns null if Invoke throws, so callers must expect
        /// null.
        /// </summary>
        public Control.ControlCollection GetQueueItems()
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    return (System.Windows.Forms.Control.ControlCollection)Invoke(new GetControlsDelegate(GetQueueItems));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return this.pnlQueueItems.Controls;
        }

        /// <summary>
        /// Follows the same pattern as GetQueueItems but returns lstDevices.Controls, with null
        /// when the Invoke fails.
        /// </summary>
        public Control.ControlCollection GetDeviceItems()
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    return (System.Windows.Forms.Control.ControlCollection)Invoke(new GetControlsDelegate(GetDeviceItems));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return this.lstDevices.Controls;
        }

        /// <summary>
        /// Off the UI thread the method re-enters itself through Invoke and returns. The actual add
        /// then runs on the UI thread. Exceptions on both paths are swallowed, leaving the panel
        /// unchanged.
        /// </summary>
        public void AddSearchItem(MetaPanel2 item)
        {
            if (this.pnlSearchItems.InvokeRequired)
            {
                try
                {
                    Invoke(new AddSearchItemDelegate(AddSearchItem), item);
                }
                catch (Exception)
                {
                }
                return;
            }

            try
            {
                this.pnlSearchItems.Controls.Add(item);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Add appends the panel at the end, and SetChildIndex then moves it to index. If either
        /// call throws, the exception is swallowed.
        /// </summary>
        public void AddQueueItem(MetaPanel2 item, int index)
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    Invoke(new AddQueueItemDelegate(AddQueueItem), item, index);
                }
                catch (Exception)
                {
                }
                return;
            }

            try
            {
                this.pnlQueueItems.Controls.Add(item);
                this.pnlQueueItems.Controls.SetChildIndex(item, index);
            }
            catch (Exception)
            {
            }
        }

        public void AddDeviceItem(DeviceItem item)
        {
            if (this.lstDevices.InvokeRequired)
            {
                try
                {
                    Invoke(new AddDeviceItemDelegate(AddDeviceItem), item);
                }
                catch (Exception)
                {
                }
                return;
            }

            try
            {
                this.lstDevices.Controls.Add(item);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false whenever the Invoke or the Checked read fails. The polling loops read
        /// false as "unchecked" and stop.
        /// </summary>
        public bool IsButtonChecked(LedButton button)
        {
            if (button.InvokeRequired)
            {
                try
                {
                    return (bool)Invoke(new IsButtonCheckedDelegate(IsButtonChecked), button);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            try
            {
                return button.Checked;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The id argument is compared against each panel's Uri, so callers pass a track Uri. The
        /// foreach casts every child to MetaPanel2, so the queue panel is expected to hold only
        /// MetaPanel2 controls. The check is a linear scan on the UI thread.
        /// </summary>
        private bool QueueContains(string id)
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    return (bool)Invoke(new ListContainsDelegate(QueueContains), id);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            foreach (MetaPanel2 item in pnlQueueItems.Controls)
            {
                if (item.Uri == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the marshalling path is wrapped in try; a failing Remove on the UI thread
        /// propagates to the caller.
        /// </summary>
        private void RemoveQueueItem(MetaPanel2 item)
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    Invoke(new RemoveQueueItemDelegate(RemoveQueueItem), item);
                }
                catch (Exception)
                {
                }
                return;
            }
            this.pnlQueueItems.Controls.Remove(item);
        }

        /// <summary>
        /// Empties the whole queue panel, using the same marshal-then-return pattern as the other
        /// helpers.
        /// </summary>
        private void ClearQueue()
        {
            if (this.pnlQueueItems.InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(ClearQueue));
                }
                catch (Exception)
                {
                }
                return;
            }
            this.pnlQueueItems.Controls.Clear();
        }

        /// <summary>
        /// Removes one device control, marshalled like RemoveQueueItem.
        /// </summary>
        private void RemoveDeviceItem(DeviceItem item)
        {
            if (this.lstDevices.InvokeRequired)
            {
                try
                {
                    Invoke(new RemoveDeviceItemDelegate(RemoveDeviceItem), item);
                }
                catch (Exception)
                {
                }
                return;
            }
            this.lstDevices.Controls.Remove(item);
        }

        /// <summary>
        /// Matches on DeviceId with a linear scan. Every child of lstDevices is cast to DeviceItem.
        /// </summary>
        private bool DevicesContains(string id)
        {
            if (this.lstDevices.InvokeRequired)
            {
                try
                {
                    return (bool)Invoke(new ListContainsDelegate(DevicesContains), id);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            foreach (DeviceItem item in lstDevices.Controls)
            {
                if (item.DeviceId == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns Location and Size only when they differ, so the per-device calls in the polling
        /// loop set nothing when the layout is unchanged.
        /// </summary>
        private void SetDeviceListSize(System.Drawing.Point location, Size size)
        {
            if (this.lstDevices.InvokeRequired)
            {
                try
                {
                    Invoke(new SetDeviceListSizeDelegate(SetDeviceListSize), location, size);
                }
                catch (Exception)
                {
                }
                return;
            }
            if (this.lstDevices.Location != location)
                this.lstDevices.Location = location;

            if (this.lstDevices.Size != size)
                this.lstDevices.Size = size;
        }

        /// <summary>
        /// The label and picture set here are read back by DeviceItem_DoubleClick when it turns the
        /// previous current device into a list entry.
        /// </summary>
        private void SetCurrentDevice(string deviceName, Image image)
        {
            if (this.pnlDevices.InvokeRequired)
            {
                try
                {
                    Invoke(new SetCurrentDeviceDelegate(SetCurrentDevice), deviceName, image);
                }
                catch (Exception)
                {
                }
                return;
            }
            this.lblCurrentDevice.Text = deviceName;
            this.pictCurrentDevice.Image = image;
        }

        /// <summary>
        /// Maps a Spotify device type string to an SVG icon name, compared in lower case, and
        /// renders it at size pixels. For example, "Smartphone" gives "phone", both "AVR" and
        /// "Speaker" give "speaker", and any unknown type falls back to "display". A null or empty
        /// type returns null. The method is static and uses no form state.
        /// </summary>
        public static Image GetDeviceImage(string type, Color backColor, Color color, int size = 32)
        {
            if (!String.IsNullOrEmpty(type))
            {
                switch (type.ToLower())
                {
                    case "smartphone":
                        return ImageHelper.SvgToPng("phone", color, backColor, size, false);
                    case "computer":
                        return ImageHelper.SvgToPng("computer", color, backColor, size, false);
                    case "avr":
                    case "speaker":
                        return ImageHelper.SvgToPng("speaker", color, backColor, size, false);
                    case "stb":
                    case "tv":
                        return ImageHelper.SvgToPng("tv", color, backColor, size, false);
                    case "audiodongle":
                        return ImageHelper.SvgToPng("musicplayer", color, backColor, size, false);
                    case "gameconsole":
                        return ImageHelper.SvgToPng("controller", color, backColor, size, false);
                    case "castvideo":
                    case "castaudio":
                        return ImageHelper.SvgToPng("display", color, backColor, size, false);
                    case "automobile":
                        return ImageHelper.SvgToPng("automobile", color, backColor, size, false);
                    default:
                        return ImageHelper.SvgToPng("display", color, backColor, size, false);
                }
            }
            return null;
        }

        /// <summary>
        /// With a stored current device id the list is placed at y 72 with height 215, below the
        /// current-device display. Without one it starts at y 9 with height 277. Both layouts end
        /// at about the same bottom edge.
        /// </summary>
        private void LoadDevices()
        {
            if (!String.IsNullOrEmpty(RadioStatus.spotify.deviceid))
            {
                SetDeviceListSize(new System.Drawing.Point(9, 72), new Size(635, 215));
            }
            else
            {
                SetDeviceListSize(new System.Drawing.Point(9, 9), new Size(635, 277));
            }

            // The worker is started only when the API object exists and the worker is idle, so
            // repeated calls never start a second device loop.
            if (SpotifyAPI != null && !loadDevicesBackgroundWorker.IsBusy)
            {
                loadDevicesBackgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Under lockDevice this handler removes the chosen entry from the list and, if a device
        /// was current, adds that device back as a new entry built from the current-device label
        /// and picture. It then transfers playback, shows the chosen device as current and hides
        /// the list.
        /// </summary>
        private void DeviceItem_DoubleClick(object sender, EventArgs e)
        {
            // An exact type match, so only DeviceItem itself passes, not a subclass.
            if (sender.GetType() == typeof(DeviceItem) && SpotifyAPI != null)
            {
                var selected = sender as DeviceItem;

                var deviceItem = new DeviceItem();

                lock (lockDevice)
                {
                    lstDevices.Controls.Remove(selected);

                    if (!String.IsNullOrEmpty(RadioStatus.spotify.deviceid))
                    {
                        deviceItem.BackColor = Color.Black;
                        deviceItem.DeviceId = RadioStatus.spotify.deviceid;
                        deviceItem.DeviceType = RadioStatus.spotify.devicetype;
                        deviceItem.Text = lblCurrentDevice.Text;
                        deviceItem.DeviceImage = pictCurrentDevice.Image;
                        deviceItem.Width = lstDevices.Width - 25;
                        deviceItem.DoubleClick += DeviceItem_DoubleClick;

                        lstDevices.Controls.Add(deviceItem);
                    }

                    // TransferPlayback stores the new id and type in RadioStatus, so the device
                    // polling loop sees it as already current and does not reset the header.
                    TransferPlayback(selected.DeviceId, selected.DeviceType);

                    SetCurrentDevice(selected.Text, selected.DeviceImage);

                    ToggleDevices(false);
                }
            }
        }

        /// <summary>
        /// RadioStatus is updated before the API call, so SendRadioStatus and UpdateFIP report the
        /// new device. Setting LastPlayer to StationType.None marks Spotify, rather than a radio
        /// station, as the last thing asked to play.
        /// </summary>
        public void TransferPlayback(string deviceId, string deviceType)
        {
            RadioStatus.spotify.deviceid = deviceId;
            RadioStatus.spotify.devicetype = deviceType;

            SpotifyAPI.TransferPlayback(RadioStatus.spotify.deviceid, true);

            LastPlayer = StationType.None;

            SendRadioStatus();

            if (FIPEngine != null)
            {
                UpdateFIP();
            }
        }

        /// <summary>
        /// Runs the async loop synchronously on the worker thread. e.Cancel is set when the loop
        /// threw, or when the loop ended with IsLoadingDevices already cleared. The flag is always
        /// false when the method returns, so the worker can be started again.
        /// </summary>
        private void LoadDevicesBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsLoadingDevices = true;

            try
            {
                RunLoadDevicesLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                e.Cancel = true;
            }

            // Still true here only when the loop ended because btnDevices was unchecked; in that
            // case the run counts as completed.
            if (!IsLoadingDevices)
            {
                e.Cancel = true;
            }

            IsLoadingDevices = false;
        }

        /// <summary>
        /// Refreshes the device list about every five seconds while btnDevices is checked and
        /// IsLoadingDevices stays true.
        /// </summary>
        private async Task RunLoadDevicesLoopAsync()
        {
            try
            {
                if (SpotifyAPI == null)
                    return;

                while (IsButtonChecked(btnDevices) && IsLoadingDevices)
                {
                    // A synchronous API call. A null response or a null Devices list skips
                    // straight to the wait.
                    var resp = SpotifyAPI.GetDevices();
                    if (resp != null && resp.Devices != null)
                    {
                        // First Check For Devices To Remove

                        var itemsToRemove = new List<DeviceItem>();

                        // Stale entries are gathered first and removed afterwards, for the same
                        // enumeration reason as in the queue loop.
                        foreach (DeviceItem item in GetDeviceItems())
                        {
                            if (resp.Devices.FirstOrDefault(d => d.Id.Equals(item.DeviceId)) == null)
                            {
                                itemsToRemove.Add(item);
                            }

                            if (!IsLoadingDevices)
                                break;
                        }

                        if (IsLoadingDevices)
                        {
                            // Remove Devices
                            foreach (DeviceItem item in itemsToRemove)
                            {
                                RemoveDeviceItem(item);

                                if (!IsLoadingDevices)
                                    break;
                            }
                        }

                        // Now Add New
                        if (IsLoadingDevices)
                        {
                            // True once any device seen so far in this response is active.
                            bool active = false;

                            for (int i = 0; i < resp.Devices.Count; i++)
                            {
                                // The active device is not added as a list entry; it becomes the
                                // current-device display. RadioStatus, the header and
                                // SendRadioStatus are touched only when its id differs from the
                                // stored one, so an unchanged active device causes no update.
                                if (resp.Devices[i].IsActive)
                                {
                                    if (RadioStatus.spotify.deviceid != resp.Devices[i].Id)
                                    {
                                        RadioStatus.spotify.deviceid = resp.Devices[i].Id;
                                        RadioStatus.spotify.devicetype = resp.Devices[i].Type;

                                        SetCurrentDevice(resp.Devices[i].Name, GetDeviceImage(resp.Devices[i].Type, lstDevices.BackColor, AppSettings.ButtonColor, 50));

                                        SendRadioStatus();
                                    }

                                    active = true;
                                }
                                else if (!DevicesContains(resp.Devices[i].Id))   // Add New Devices
                                {
                                    var device = resp.Devices[i];

                                    var deviceItem = new DeviceItem();
                                    deviceItem.BackColor = Color.Black;
                                    deviceItem.DeviceId = device.Id;
                                    deviceItem.DeviceType = device.Type;
                                    deviceItem.Text = device.Name;
                                    deviceItem.DeviceImage = GetDeviceImage(device.Type, lstDevices.BackColor, AppSettings.ButtonColor, 32);
                                    deviceItem.Width = lstDevices.Width - 25;
                                    deviceItem.DoubleClick += DeviceItem_DoubleClick;

                                    AddDeviceItem(deviceItem);
                                }

                                // The layout is chosen after each device, based on active-so-far.
                                // For devices [inactive A, active B], the list sits at y 9 after A
                                // and moves to y 72 after B. The final layout therefore follows
                                // whether any device was active.
                                if (active)
                                    SetDeviceListSize(new System.Drawing.Point(9, 72), new Size(635, 215));
                                else
                                    SetDeviceListSize(new System.Drawing.Point(9, 9), new Size(635, 277));
                            }

                            // Leaves the polling loop when the flag was cleared during this pass.
                            if (!IsLoadingDevices)
                                break;
                        }
                    }

                    // Waits up to 5000 ms in 100 ms steps, measured against UtcNow. The wait ends
                    // early when the flag is cleared or the form is closing. btnDevices is checked
                    // only at the top of the while loop, so unchecking it can take up to five
                    // seconds to stop polling.
                    var startTime = DateTime.UtcNow;
                    while ((DateTime.UtcNow - startTime).TotalMilliseconds < 5000 && IsLoadingDevices && !IsClosing)
                    {
                        // Wait
                        await Task.Delay(100).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
                // Clearing the flag and rethrowing lets DoWork's catch set e.Cancel.
                IsLoadingDevices = false;
                throw;
            }
        }

        /// <summary>
        /// Retries on each tick until the search worker is idle, then disables the timer and
        /// searches for the text stored in its Tag.
        /// </summary>
        private void searchTimer_Tick(object sender, EventArgs e)
        {
            if (!loadSearchBackgroundWorker.IsBusy)
            {
                searchTimer.Enabled = false;
                SearchSpotify(searchTimer.Tag.ToString());
            }
        }

        /// <summary>
        /// A debounce: the search runs only once 1200 ms have passed since the last keystroke
        /// stamped in textChangeTime. For example, with a key pressed at t=0, ticks at 500 and 1000
        /// ms do nothing and the first tick at or after 1200 ms runs the search. Tag selects which
        /// box was typed in, and therefore which search runs.
        /// </summary>
        private void searchItemsTimer_Tick(object sender, EventArgs e)
        {
            if ((DateTime.Now - textChangeTime.Value).TotalMilliseconds >= 1200)
            {
                searchItemsTimer.Enabled = false;

                if (searchItemsTimer.Tag == tbSearch)
                {
                    SearchSpotify(tbSearch.Text);
                }

                if (searchItemsTimer.Tag == tbSearchGps)
                {
                    SearchGps(new GpsSearchRequest() { Query = tbSearchGps.Text });
                }
            }
        }

        /// <summary>
        /// Marshals through Invoke when needed. Unlike the helpers above, an exception from Invoke
        /// is not caught here.
        /// </summary>
        public Image GetSpotifyArtwork()
        {
            if (pnlMetaSpotify.InvokeRequired)
            {
                return (Image)Invoke(new GetImageDelegate(GetSpotifyArtwork));
            }
            return pnlMetaSpotify.Artwork;
        }

        public Image GetRadioArtwork()
        {
            if (pnlMetaRadio.InvokeRequired)
            {
                return (Image)Invoke(new GetImageDelegate(GetRadioArtwork));
            }
            return pnlMetaRadio.Artwork;
        }

        /// <summary>
        /// Enter searches at once and turns off the pending debounce, so the same text is not
        /// searched a second time.
        /// </summary>
        private void tbSearch_ReturnPressed(object sender, KeyEventArgs e)
        {
            searchItemsTimer.Enabled = false;
            SearchSpotify(tbSearch.Text);
        }

        /// <summary>
        /// Each key press retargets the debounce to tbSearch and restarts its 1200 ms window.
        /// </summary>
        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            searchItemsTimer.Tag = tbSearch;
            textChangeTime = DateTime.Now;
            searchItemsTimer.Enabled = true;
        }

        /// <summary>
        /// Plays the chosen queue track inside the current playback context, starting at that
        /// track's Uri.
        /// </summary>
        private void playToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (contextMenuStripQueue.Tag.GetType() == typeof(MetaPanel2))
            {
                LastPlayer = StationType.None;
                var item = contextMenuStripQueue.Tag as MetaPanel2;
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, RadioStatus.spotify.contexturi, null, item.Uri);
            }
        }

        /// <summary>
        /// Flips Favorite first, then saves or removes the track through the API. Panels without a
        /// KeyId are left untouched.
        /// </summary>
        private void likeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (contextMenuStripQueue.Tag.GetType() == typeof(MetaPanel2))
            {
                var item = contextMenuStripQueue.Tag as MetaPanel2;
                if (item.KeyId != null)
                {
                    item.Favorite = !item.Favorite;
                    if (item.Favorite)
                    {
                        SpotifyAPI.SaveTrack(item.KeyId);
                    }
                    else
                    {
                        SpotifyAPI.RemoveSavedTrack(item.KeyId);

                        // Are We In Liked Songs?
                        if (RadioStatus.spotify.contexttype.Equals("collection", StringComparison.OrdinalIgnoreCase) && RadioStatus.spotify.contextname.Equals("Liked Songs"))
                        {
                            var toRemove = SpotifyQueue.FirstOrDefault(t => t.Id == item.KeyId);
                            if (toRemove != null)
                            {
                                SpotifyQueue.Remove(toRemove);
                            }

                            pnlQueueItems.Controls.Remove(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Like check mark mirrors the clicked panel's Favorite flag.
        /// </summary>
        private void contextMenuStripQueue_Opening(object sender, CancelEventArgs e)
        {
            if (contextMenuStripQueue.Tag.GetType() == typeof(MetaPanel2))
            {
                var item = contextMenuStripQueue.Tag as MetaPanel2;
                likeToolStripMenuItem.Checked = item.Favorite;
            }
        }

        /// <summary>
        /// Stores the right-clicked panel in the menu's Tag, which is how the menu handlers find
        /// their target.
        /// </summary>
        private void QueueItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStripQueue.Tag = sender;
                contextMenuStripQueue.Show(Cursor.Position);
            }
        }

        private void playToolStripMenuItem3_Click(object sender, EventArgs e)
        {
            if (contextMenuStripSearch.Tag.GetType() == typeof(MetaPanel2))
            {
                LastPlayer = StationType.None;
                var item = contextMenuStripSearch.Tag as MetaPanel2;
                // As a double-click: search results without a context play their own Uri as the
                // context.
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, item.ContextUri ?? item.Uri, null, item.ContextUri != null ? item.Uri : null);
            }
        }

        /// <summary>
        /// Flips Favorite before the switch, then makes the API call that matches the item type. An
        /// item with a null KeyId keeps the flipped flag but makes no call.
        /// </summary>
        private void followToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (contextMenuStripSearch.Tag.GetType() == typeof(MetaPanel2))
            {
                var item = contextMenuStripSearch.Tag as MetaPanel2;
                item.Favorite = !item.Favorite;

                switch (item.SpotifyItemType)
                {
                    case SpotifyItemType.Album:
                        if (item.KeyId != null)
                        {
                            if (item.Favorite)
                            {
                                SpotifyAPI.SaveAlbum(item.KeyId);

                                // The full album is fetched so it can be inserted into the list
                                // view at position 0.
                                var album = SpotifyAPI.GetAlbum(item.KeyId);
                                if (album != null)
                                {
                                    AddAlbumToListView(album, 0);
                                }
                            }
                            else
                            {
                                // Unsaving removes the album from the API, from lstPlaylists
                                // (found by type and id) and from SpotifyAlbums (found by Uri),
                                // then re-sorts the list view.
                                SpotifyAPI.RemoveSavedAlbums(new List<string>() { item.KeyId });

                                var favRadioItm = GetSpotifyItem(SpotifyItemType.Album, item.KeyId);
                                if (favRadioItm != null)
                                {
                                    lstPlaylists.Items.Remove(favRadioItm);
                                }

                                var album = SpotifyAlbums.FirstOrDefault(a => a.Uri == item.Uri);
                                if (album != null)
                                {
                                    SpotifyAlbums.Remove(album);
                                }

                                lstPlaylists.Sort();
                            }
                        }
                        break;
                    case SpotifyItemType.Artist:
                        if (item.KeyId != null)
                        {
                            if (item.Favorite)
                            {
                                // Artists only change their follow state through the API; no local
                                // list is updated.
                                SpotifyAPI.Follow(global::SpotifyAPI.Web.Enums.FollowType.Artist, item.KeyId);
                            }
                            else
                            {
                                SpotifyAPI.Unfollow(global::SpotifyAPI.Web.Enums.FollowType.Artist, item.KeyId);
                            }
                        }
                        break;
                    case SpotifyItemType.Playlist:
                        if (item.KeyId != null)
                        {
                            if (item.Favorite)
                            {
                                SpotifyAPI.FollowPlaylist(item.KeyId);

                                var playlist = new SimplePlaylist();
                                // Playlist search results hold a SimplePlaylist in Tag. Its
                                // properties are copied into a new SimplePlaylist, the shape the list
                                // view takes.
                                PropertyCopier<SimplePlaylist, SimplePlaylist>.Copy(item.Tag as SimplePlaylist, playlist);
                                AddPlaylistToListView(playlist, 0);
                            }
                            else
                            {
                                // Mirrors the album branch for playlists: unfollow through the
                                // API, then remove the playlist from lstPlaylists and from
                                // SpotifyPlayLists and re-sort.
                                SpotifyAPI.UnfollowPlaylist(item.KeyId);

                                var favRadioItm = GetSpotifyItem(SpotifyItemType.Playlist, item.KeyId);
                                if (favRadioItm != null)
                                {
                                    lstPlaylists.Items.Remove(favRadioItm);
                                }

                                var playlist = SpotifyPlayLists.FirstOrDefault(a => a.Uri == item.Uri);
                                if (playlist != null)
                                {
                                    SpotifyPlayLists.Remove(playlist);
                                }

                                lstPlaylists.Sort();
                            }
                        }
                        break;
                    case SpotifyItemType.Track:
                        if (item.KeyId != null)
                        {
                            if (item.Favorite)
                            {
                                // While Liked Songs is playing, a newly liked track is appended to
                                // SpotifyQueue, and the queue loop adds its panel on its next
                                // pass.
                                SpotifyAPI.SaveTrack(item.KeyId);

                                // Are We In Liked Songs?
                                if (RadioStatus.spotify.contexttype.Equals("collection", StringComparison.OrdinalIgnoreCase) && RadioStatus.spotify.contextname.Equals("Liked Songs"))
                                {
                                    var track = SpotifyAPI.GetTrack(item.KeyId);
                                    if (track != null)
                                    {
                                        SpotifyQueue.Add(track);
                                    }
                                }
                            }
                            else
                            {
                                SpotifyAPI.RemoveSavedTrack(item.KeyId);

                                // Are We In Liked Songs?
                                if (RadioStatus.spotify.contexttype.Equals("collection", StringComparison.OrdinalIgnoreCase) && RadioStatus.spotify.contextname.Equals("Liked Songs"))
                                {
                                    // Here the queued track is matched by Uri, and the queue loop
                                    // then drops its panel as stale.
                                    var toRemove = SpotifyQueue.FirstOrDefault(t => t.Uri == item.Uri);
                                    if (toRemove != null)
                                    {
                                        SpotifyQueue.Remove(toRemove);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches the user profile each time the menu opens. The item reads "&amp;Like" for tracks
        /// and "&amp;Follow" for everything else. It is hidden only for playlists whose OwnerId
        /// equals the profile id; for example, a playlist the user owns hides it, while an album
        /// always shows it. With no profile the comparison is against an empty string.
        /// </summary>
        private void contextMenuStripSearch_Opening(object sender, CancelEventArgs e)
        {
            if (contextMenuStripSearch.Tag.GetType() == typeof(MetaPanel2))
            {
                var user = SpotifyAPI.GetPrivateProfile();
                var item = contextMenuStripSearch.Tag as MetaPanel2;
                followToolStripMenuItem.Checked = item.Favorite;
                followToolStripMenuItem.Text = item.SpotifyItemType == SpotifyItemType.Track ? "&Like" : "&Follow";
                followToolStripMenuItem.Visible = item.SpotifyItemType != SpotifyItemType.Playlist || item.OwnerId != (user != null ? user.Id : string.Empty);
            }
        }

        /// <summary>
        /// Same as the queue handler, but targets the search context menu.
        /// </summary>
        private void SearchItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStripSearch.Tag = sender;
                contextMenuStripSearch.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Fetches the track by id and plays its album as the context, starting at the track. An
        /// empty id, a null result or an error response plays nothing.
        /// </summary>
        public void PlayTrack(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var track = SpotifyAPI.GetTrack(id);
                if (track != null && !track.HasError())
                {
                    LastPlayer = StationType.None;
                    SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, track.Album.Uri, null, track.Uri);
                }
            }
        }

        /// <summary>
        /// Same as the id overload but skips the fetch; it likewise plays the album as the context,
        /// starting at this track.
        /// </summary>
        public void PlayTrack(FullTrack track)
        {
            if (track != null && !track.HasError())
            {
                LastPlayer = StationType.None;
                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, track.Album.Uri, null, track.Uri);
            }
        }

        /// <summary>
        /// Marshals using lstRadio's thread check, then scans lstPlaylists linearly for the first
        /// item matching both type and id. Every item is cast to SpotifyListViewItem. It returns
        /// null when nothing matches or when Invoke throws.
        /// </summary>
        private SpotifyListViewItem GetSpotifyItem(SpotifyItemType type, string id)
        {
            if (this.lstRadio.InvokeRequired)
            {
                try
                {
                    return (SpotifyListViewItem)Invoke(new GetSpotifyItemDelegate(GetSpotifyItem), type, id);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            for (int i = 0; i < lstPlaylists.Items.Count; i++)
            {
                if (((SpotifyListViewItem)lstPlaylists.Items[i]).SpotifyItemType == type && ((SpotifyListViewItem)lstPlaylists.Items[i]).Id == id)
                {
                    return (SpotifyListViewItem)lstPlaylists.Items[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Stamps mouseEventTime, then replays the current track in its context with
        /// scrollPosition.Value as the position argument. Nothing happens without an API object or
        /// a current track.
        /// </summary>
        private void scrollPosition_ValueChanged(object sender, EventArgs e)
        {
            mouseEventTime = DateTime.Now;
            if (SpotifyAPI != null && RadioStatus.spotify.track != null)
            {
                LastPlayer = StationType.None;

                SpotifyAPI.ResumePlayback(RadioStatus.spotify.deviceid, RadioStatus.spotify.contexturi, null, RadioStatus.spotify.track.uri, scrollPosition.Value);
            }
        }
    }
}
