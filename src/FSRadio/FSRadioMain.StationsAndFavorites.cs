/*
 * Handles the main form's startup display, the update check, artwork loading for radio and Spotify
 * list items, and the editing, favoriting and deleting of radio stations. Update checks and image
 * downloads run on background workers. Their completion handlers move the results back to the UI
 * thread. There, a downloaded image, or an SVG fallback, replaces the entries in three image lists
 * of different sizes, keyed by station uuid or Spotify id. The station and favorites context menus
 * keep the chosen station in their Tag, and each menu handler reads it back from there. Editing
 * fills an edit panel from that station, saves it through RestController.UpdateStation, and then
 * updates the list items and the playing station.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Threading;
using System.Web.UI;
using System.Windows.Forms;
using System.Xml.Serialization;
using static System.Environment;
using static System.Windows.Forms.ListViewItem;
using FSUIPC;
using GMap.NET;
using GMap.NET.WindowsForms;
using LibVLCSharp.Shared;
using MarkdownDeep;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using Svg;
using FontStyle = System.Drawing.FontStyle;
using Label = System.Windows.Forms.Label;
using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.Web.WebView2.Core;
using RestSharp;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.VisualBasic;
using System.Speech;
using System.Xml.Linq;
using Application = System.Windows.Forms.Application;
using System.Web;
using System.Configuration.Provider;

namespace FSRadio {
    public partial class FSRadioMain : Form {
        

        #region Main methods

        /// <summary>
        /// On a normal start the form is hidden and timerLocation later restores its position. The
        /// first run, an explicit show request or a restart puts it at OldLocation at once. The
        /// flags are tested before being reset below, so only this first Shown event can hide the
        /// form.
        /// </summary>
        private void FSRadio_Shown(object sender, EventArgs e) {
            if (Settings.FirstRun == false && !allowshowdisplay && AppSettings.Restarting == false) {
                Hide();
                timerLocation.Enabled = true;
            } else {
                Location = OldLocation;
            }

            AppSettings.Restarting = false;

            GetLocalPosition(true);

            Settings.FirstRun = false;

            allowshowdisplay = true;

            checkMSFSTimer.Enabled = true;

            SetMetaRadio(RadioStatus.radio.station);

            SetSpotifyButtons(RadioStatus);

            CheckVersion(true);

            // When the distance failure effect is off, the player is unmuted here so a mute left
            // from that effect doesn't persist; when it is on, the worker takes over muting.
            if (Settings.EnableRadioDistanceFailureEffect)
                radioDistanceEffectBackgroundWorker.RunWorkerAsync(null);
            else if (!IsClosing && _playerVLC != null && _playerVLC.Mute)
                SetRadioMute(false);
        }

        /// <summary>
        /// Skips the request while a check is running, because RunWorkerAsync throws on a busy
        /// worker. The initialCheck flag travels through DoWork into the result, so the completion
        /// handler knows whether to stay silent.
        /// </summary>
        private void CheckVersion(bool initialCheck = false) {
            if (!versionBackgroundWorker.IsBusy)
                versionBackgroundWorker.RunWorkerAsync(initialCheck);
        }

        /// <summary>
        /// Runs the whole decision on the UI thread and swallows any exception, so a failed check
        /// shows nothing. A different non-empty hash means an update exists. A required update
        /// forces Close, and an optional one shows the update panel only for user-started checks.
        /// Otherwise, "no updates" is reported only for user-started checks.
        /// </summary>
        private void VersionBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                Invoke(new MethodInvoker(() => {
                    try {
                        if (!e.Cancelled) {
                            // Reading e.Result rethrows when DoWork failed; the surrounding catch
                            // then drops the whole check. A successful result replaces the stored
                            // AppVersion only when its runtime type is exactly AppVersion.
                            if (e.Result != null && e.Result.GetType() == typeof(AppVersion))
                                AppVersion = (AppVersion)e.Result;

                            // An empty or missing Hash falls to the else branch, so a check that
                            // returned nothing is reported as "latest version" when it was
                            // user-started.
                            if (AppVersion != null && !string.IsNullOrEmpty(AppVersion.Hash) && AppVersion.Hash != Hash) {
                                if (AppVersion.Required) {
                                    if (DialogResult.Yes == MessageBox.Show(this,
                                        "A required update is available. FSRadio will be unavailable until the new version is installed. " +
                                        "Would you like to download the update now?", "FSRadio", MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                                        AuthUtil.OpenBrowser(AppVersion.Url);
                                    // Closes the form whether the user answered Yes or No, so a
                                    // required update always ends the session.
                                    Close();
                                } else {
                                    // Checks made at startup never pop up the optional update
                                    // panel; only a manual check shows it.
                                    if (!AppVersion.InitialCheck) {
                                        pnlUpdate.Text = "Update Available";
                                        lblVersion.Text = string.Format("An update to FSRadio is available. Would you like to download version {0} of FSRadio now?", AppVersion.Version);
                                        lblReleaseNotes.Text = AppVersion.ReleaseNotes;
                                        btnYes.Visible = true;
                                        btnNo.Visible = true;
                                        btnCloseUpdate.Visible = false;
                                        pnlUpdate.Visible = true;
                                        pnlUpdate.BringToFront();
                                    }
                                }
                            } else {
                                if (AppVersion != null && !AppVersion.InitialCheck) {
                                    pnlUpdate.Text = "No Updates Found";
                                    lblVersion.Text = "You are currently running the latest version of FSRadio.";
                                    lblReleaseNotes.Text = string.Empty;
                                    btnYes.Visible = false;
                                    btnNo.Visible = false;
                                    btnCloseUpdate.Visible = true;
                                    pnlUpdate.Visible = true;
                                    pnlUpdate.BringToFront();
                                }
                            }
                        }
                    } catch (Exception) { }
                }));
            } catch (Exception) { }
        }

        /// <summary>
        /// Runs on the worker thread and passes the running executable's file version to the server
        /// query. A null reply is replaced by an empty AppVersion, so the completion handler gets
        /// an object carrying the InitialCheck flag either way. The cast assumes a bool argument,
        /// which CheckVersion supplies.
        /// </summary>
        private void VersionBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            AppVersion appVersion = RestController.GetLatestVersion(FileVersionInfo.GetVersionInfo(Tools.GetExecutingFile()).FileVersion);

            if (appVersion == null)
                appVersion = new AppVersion();

            appVersion.InitialCheck = (bool)e.Argument;

            e.Result = appVersion;
        }

        /// <summary>
        /// Opens the playing station's homepage only when one is set; with no station or homepage
        /// the click does nothing.
        /// </summary>
        private void pnlMetaData_Click(object sender, EventArgs e) {
            if (RadioStatus.radio.station != null && !string.IsNullOrEmpty(RadioStatus.radio.station.homepage))
                AuthUtil.OpenBrowser(RadioStatus.radio.station.homepage);
        }

        /// <summary>
        /// Picks the download by exact runtime type, so subclasses of the item types don't match.
        /// Radio items fetch the favicon cached under stationuuid and honor IgnoreCache. Spotify
        /// playlists and albums fetch their first image cached under their Id. With no usable URL,
        /// e.Result stays null and the completion handler leaves the item unchanged.
        /// </summary>
        private void backgroundWorkerLogo_DoWork(object sender, DoWorkEventArgs e) {
            if (e.Argument != null) {
                if (e.Argument.GetType() == typeof(RadioListViewItem)) {
                    var item = (RadioListViewItem)e.Argument;

                    if (!string.IsNullOrEmpty(item.RadioStation.favicon)) {
                        e.Result = new FavIconDownloadResult() {
                            item = item,
                            image = Tools.DownloadImageFromUrl(item.RadioStation.favicon, item.RadioStation.stationuuid, ArtworkType.RadioStation, item.RadioStation.homepage, item.IgnoreCache)
                        };
                    }
                } else if (e.Argument.GetType() == typeof(SpotifyListViewItem)) {
                    var item = (SpotifyListViewItem)e.Argument;

                    if (item.SpotifyItem.GetType() == typeof(SimplePlaylist)) {
                        SimplePlaylist playlist = (SimplePlaylist)item.SpotifyItem;

                        // Only the first image of the playlist is used; an empty list or empty URL
                        // skips the download.
                        if (playlist.Images != null && playlist.Images.Count > 0 && !string.IsNullOrEmpty(playlist.Images[0].Url)) {
                            e.Result = new FavIconDownloadResult() {
                                item = item,
                                image = Tools.DownloadImageFromUrl(playlist.Images[0].Url, playlist.Id, ArtworkType.Playlist)
                            };
                        }
                    } else if (item.SpotifyItem.GetType() == typeof(FullAlbum)) {
                        FullAlbum album = (FullAlbum)item.SpotifyItem;

                        if (album.Images != null && album.Images.Count > 0 && !string.IsNullOrEmpty(album.Images[0].Url)) {
                            e.Result = new FavIconDownloadResult() {
                                item = item,
                                image = Tools.DownloadImageFromUrl(album.Images[0].Url, album.Id, ArtworkType.Album)
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This and the next three helpers run on the UI thread, re-entering through Invoke when
        /// called from another thread. Exceptions from Invoke are swallowed, so a call made while
        /// the form is closing is silently dropped.
        /// </summary>
        private void AddImageToImageList(ImageList imageList, string key, Image image) {
            if (InvokeRequired) {
                try {
                    Invoke(new AddImageToListDelegate(AddImageToImageList), new object[] { imageList, key, image });
                } catch (Exception) { }
            } else {
                imageList.Images.Add(key, image);
            }
        }

        private void SetImageListKey(ListViewItem item, string key) {
            if (InvokeRequired) {
                try {
                    Invoke(new SetImageListKeyDelegate(SetImageListKey), new object[] { item, key });
                } catch (Exception) { }
            } else {
                item.ImageKey = key;
            }
        }

        /// <summary>
        /// Returns false if the marshalled call fails. The caller then skips removal and goes
        /// straight to adding.
        /// </summary>
        private bool ImageListContainsKey(ImageList imageList, string key) {
            if (InvokeRequired) {
                try {
                    return (bool)Invoke(new ImageListContainsKeyDelegate(ImageListContainsKey), new object[] { imageList, key });
                } catch (Exception) {
                    return false;
                }
            } else {
                return imageList.Images.ContainsKey(key);
            }
        }

        private void RemoveImageFromImageList(ImageList imageList, string key) {
            if (InvokeRequired) {
                try {
                    Invoke(new RemoveImageFromListDelegate(RemoveImageFromImageList), new object[] { imageList, key });
                } catch (Exception) { }
            } else {
                imageList.Images.RemoveByKey(key);
            }
        }


        /// <summary>
        /// Runs on the UI thread. For each result, the old entries under the item's key are removed
        /// from all three sizes before new ones are added, so the key resolves to the new image and
        /// not an earlier one. Only the 32-pixel list is tested for the key, which relies on the
        /// three lists holding the same keys.
        /// </summary>
        private void backgroundWorkerLogo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                Invoke(new MethodInvoker(() => {
                    try {
                        if (!e.Cancelled && e.Result != null && e.Result.GetType() == typeof(FavIconDownloadResult)) {
                            FavIconDownloadResult result = (FavIconDownloadResult)e.Result;

                            if (result.item.GetType() == typeof(RadioListViewItem)) {
                                RadioListViewItem item = (RadioListViewItem)result.item;

                                if (ImageListContainsKey(imageListRadio, item.RadioStation.stationuuid)) {
                                    RemoveImageFromImageList(imageListRadio, item.RadioStation.stationuuid);
                                    RemoveImageFromImageList(imageListRadioSm, item.RadioStation.stationuuid);
                                    RemoveImageFromImageList(imageListRadioBig, item.RadioStation.stationuuid);
                                }

                                // Downloaded images are resized to 32, 16 and 192 pixels; with no
                                // image the RADIO SVG is drawn at 32, 16 and 128 in the button
                                // color over the list's background color.
                                AddImageToImageList(imageListRadio, item.RadioStation.stationuuid, result.image != null ? ImageHelper.ResizeImage(result.image, 32, 32, true) : ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 32));
                                AddImageToImageList(imageListRadioSm, item.RadioStation.stationuuid, result.image != null ? ImageHelper.ResizeImage(result.image, 16, 16, true) : ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 16));
                                AddImageToImageList(imageListRadioBig, item.RadioStation.stationuuid, result.image != null ? ImageHelper.ResizeImage(result.image, 192, 192, true) : ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, lstRadio.BackColor, 128));

                                // The item's key is set only after all three lists hold the image,
                                // so every view size finds an entry.
                                SetImageListKey(result.item, item.RadioStation.stationuuid);
                            } else if (result.item.GetType() == typeof(SpotifyListViewItem)) {
                                SpotifyListViewItem item = (SpotifyListViewItem)result.item;

                                if (item.SpotifyItem.GetType() == typeof(SimplePlaylist)) {
                                    SimplePlaylist playlist = (SimplePlaylist)item.SpotifyItem;

                                    if (ImageListContainsKey(imageListSpotify, playlist.Id)) {
                                        RemoveImageFromImageList(imageListSpotify, playlist.Id);
                                        RemoveImageFromImageList(imageListSpotifySm, playlist.Id);
                                        RemoveImageFromImageList(imageListSpotifyBig, playlist.Id);
                                    }

                                    // Spotify artwork follows the same sizes as radio artwork,
                                    // with the SPOTIFY SVG as fallback and the playlist list's
                                    // background color.
                                    AddImageToImageList(imageListSpotify, playlist.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 32, 32, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 32));
                                    AddImageToImageList(imageListSpotifySm, playlist.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 16, 16, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 16));
                                    AddImageToImageList(imageListSpotifyBig, playlist.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 192, 192, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 128));

                                    SetImageListKey(result.item, playlist.Id);
                                } else if (item.SpotifyItem.GetType() == typeof(FullAlbum)) {
                                    FullAlbum album = (FullAlbum)item.SpotifyItem;

                                    if (ImageListContainsKey(imageListSpotify, album.Id)) {
                                        RemoveImageFromImageList(imageListSpotify, album.Id);
                                        RemoveImageFromImageList(imageListSpotifySm, album.Id);
                                        RemoveImageFromImageList(imageListSpotifyBig, album.Id);
                                    }

                                    AddImageToImageList(imageListSpotify, album.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 32, 32, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 32));
                                    AddImageToImageList(imageListSpotifySm, album.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 16, 16, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 16));
                                    AddImageToImageList(imageListSpotifyBig, album.Id, result.image != null ? ImageHelper.ResizeImage(result.image, 192, 192, true) : ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, lstPlaylists.BackColor, 128));

                                    SetImageListKey(result.item, album.Id);
                                }
                            }
                        }
                    } catch (Exception) { }

                    // Kept in its own try so the finished worker leaves faviconBackgroundWorkers
                    // even when image handling threw.
                    try {
                        faviconBackgroundWorkers.Remove((AbortableBackgroundWorker)sender);
                    } catch (Exception) { }
                }));
            } catch (Exception) { }
        }
        #endregion

        #region Local Methods

        /// <summary>
        /// Acts as a one-shot: it disables itself before moving the hidden form back to
        /// OldLocation.
        /// </summary>
        private void timerLocation_Tick(object sender, EventArgs e) {
            timerLocation.Enabled = false;
            Location = OldLocation;
        }

        #endregion

        #region Favorites Methods

        /// <summary>
        /// Does nothing unless the favorites panel is showing. Otherwise it hides the Spotify and
        /// favorites panels, unchecks the favorites button and returns focus to the station list.
        /// </summary>
        private void CloseFavorites() {
            if (pnlFavorites.Visible) {
                pnlSpotify.Visible = false;
                pnlSpotify.SendToBack();

                btnFavorites.Checked = false;

                pnlFavorites.Visible = false;
                pnlFavorites.SendToBack();

                pnlRadio.Visible = true;
                pnlRadio.BringToFront();

                lstRadio.Focus();

                ShowNewMail();
            }
        }

        /// <summary>
        /// Works on the focused favorites item. A station marked favorite is only unfavorited
        /// through SetFavorite and taken out of this list. Any other station is deleted on the
        /// server and leaves the list only if DeleteStation returns true.
        /// </summary>
        private void DeleteSelectedFavorite() {
            var station = ((RadioListViewItem)lstFavorites.FocusedItem).RadioStation;

            if (station != null) {
                if (station.favorite) {
                    if (MessageBox.Show(this, "Are you sure you wish to unfavorite the selected station?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                        lstFavorites.BeginUpdate();
                        SetFavorite(station, false);
                        lstFavorites.Items.Remove(lstFavorites.FocusedItem);
                        lstFavorites.Sort();
                        lstFavorites.EndUpdate();
                    }
                } else {
                    // The && order means the server delete runs only after the user confirms.
                    if (MessageBox.Show(this, "Are you sure you wish to delete the selected station?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes && RestController.DeleteStation(station)) {
                        lstFavorites.BeginUpdate();
                        lstFavorites.Items.Remove(lstFavorites.FocusedItem);
                        lstFavorites.Sort();
                        lstFavorites.EndUpdate();
                    }
                }
            }
        }

        #endregion

        #region Stations Methods

        private void lstFavorites_DoubleClick(object sender, EventArgs e) {
            // Plays the first selected item; a double-click is assumed to have selected one.
            PlayStation(((RadioListViewItem)lstFavorites.SelectedItems[0]).RadioStation);
        }

        /// <summary>
        /// The same handler serves both context menus, so the item's Owner decides whether the
        /// station comes from the stations or favorites menu Tag.
        /// </summary>
        private void playToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sender.GetType() == typeof(ToolStripMenuItem)) {
                var station = (RadioStation)(((ToolStripMenuItem)sender).Owner == contextMenuStripStations ? contextMenuStripStations.Tag : contextMenuStripFavorites.Tag);

                if (station != null)
                    PlayStation(station);
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sender.GetType() == typeof(ToolStripMenuItem)) {
                ToolStripMenuItem tsi = (ToolStripMenuItem)sender;

                // The edit panel works on a new RadioStation built from the menu's station. Until
                // Save, the edit is kept in CurrentEditStation.
                CurrentEditStation = new RadioStation((RadioStation)(tsi.Owner == contextMenuStripStations ? contextMenuStripStations.Tag : contextMenuStripFavorites.Tag));

                if (CurrentEditStation != null) {
                    tbStationName.Text = CurrentEditStation.name;
                    tbCity.Text = CurrentEditStation.city;
                    tbState.Text = CurrentEditStation.state;
                    tbStateCode.Text = CurrentEditStation.statecode;
                    tbCountry.Text = CurrentEditStation.country;
                    tbCountryCode.Text = CurrentEditStation.countrycode;
                    tbLanguage.Text = CurrentEditStation.language;
                    tbLanguageCode.Text = CurrentEditStation.languagecode;
                    tbStreamUrl.Text = CurrentEditStation.url;
                    tbHomePage.Text = CurrentEditStation.homepage;
                    tbFavicon.Text = CurrentEditStation.favicon;
                    tbTags.Text = CurrentEditStation.tags;
                    numBitRate.Value = CurrentEditStation.bitrate;
                    // IndexOf returns -1 for a codec not in the list, which leaves no codec
                    // selected; Save then keeps the old codec.
                    lstCodec.SelectedIndex = lstCodec.Items.IndexOf(CurrentEditStation.codec);
                    chkHls.Checked = CurrentEditStation.hls;
                    numLatitude.Value = (decimal)CurrentEditStation.geo_lat;
                    numLongitude.Value = (decimal)CurrentEditStation.geo_long;
                    // Elevation is stored in feet and shown in meters when the scale isn't "Feet":
                    // 1000 ft / 3.2808399 = 304.8 m.
                    numElevation.Value = (AppSettings.AltitudeScale.Equals("Feet") ? (decimal)CurrentEditStation.elevation : (decimal)(CurrentEditStation.elevation / 3.2808399));
                    btnSaveStation.Enabled = CanSaveRadioStation();

                    pnlSpotify.Visible = false;
                    pnlSpotify.SendToBack();

                    pnlRadio.Visible = true;
                    pnlRadio.BringToFront();

                    pnlEdit.Visible = true;
                    pnlEdit.BringToFront();

                    tbStationName.Focus();
                }
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            DeleteSelectedFavorite();
        }

        /// <summary>
        /// A right-click on empty space yields a null station, which hides the per-station menu
        /// items and leaves only the general ones.
        /// </summary>
        private void lstRadio_MouseClick(object sender, MouseEventArgs e) {
            ListViewHitTestInfo loc = lstRadio.HitTest(e.Location);

            if (e.Button == MouseButtons.Right) {
                RadioStation station = loc.Location != ListViewHitTestLocations.None ? ((RadioListViewItem)loc.Item).RadioStation : null;

                ShowStationsContextMenu(station);
            }
        }

        private void lstFavorites_MouseClick(object sender, MouseEventArgs e) {
            ListViewHitTestInfo loc = lstFavorites.HitTest(e.Location);

            if (e.Button == MouseButtons.Right) {
                RadioStation station = loc.Location != ListViewHitTestLocations.None ? ((RadioListViewItem)loc.Item).RadioStation : null;

                ShowFavoritesContextMenu(station);
            }
        }

        /// <summary>
        /// Return opens the context menu for the focused item. SuppressKeyPress keeps the key from
        /// reaching the list as well.
        /// </summary>
        private void lstRadio_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ShowStationsContextMenu(lstRadio.FocusedItem != null ? ((RadioListViewItem)lstRadio.FocusedItem).RadioStation : null);
            }
        }

        private void lstFavorites_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ShowFavoritesContextMenu(lstFavorites.FocusedItem != null ? ((RadioListViewItem)lstFavorites.FocusedItem).RadioStation : null);
            }
        }

        /// <summary>
        /// The Tag is set before Show because every menu click handler reads the station from it.
        /// </summary>
        private void ShowStationsContextMenu(RadioStation station) {
            playToolStripMenuItem.Visible = station != null;
            editToolStripMenuItem.Visible = station != null;
            deleteToolStripMenuItem1.Visible = station != null;
            favoriteToolStripMenuItem.Visible = station != null;

            contextMenuStripStations.Tag = station;
            contextMenuStripStations.Show(System.Windows.Forms.Cursor.Position);
        }

        private void ShowFavoritesContextMenu(RadioStation station) {
            editToolStripMenuItem1.Visible = station != null;
            playToolStripMenuItem1.Visible = station != null;
            deleteToolStripMenuItem.Visible = station != null;

            contextMenuStripFavorites.Tag = station;
            contextMenuStripFavorites.Show(System.Windows.Forms.Cursor.Position);
        }

        /// <summary>
        /// Both change flags are computed before the station is overwritten below. Only a
        /// coordinate change forces a re-sort, and only a favicon change, compared
        /// case-insensitively, reloads the image. A null old favicon counts as changed.
        /// </summary>
        private void btnSaveStation_Click(object sender, EventArgs e) {
            if (CurrentEditStation != null) {
                bool sort = CurrentEditStation.geo_lat != (double)numLatitude.Value || CurrentEditStation.geo_long != (double)numLongitude.Value;
                bool doImageLoad = !tbFavicon.Text.Equals(CurrentEditStation.favicon, StringComparison.OrdinalIgnoreCase);

                // The language code is set first because ToCamelCase uses it to case the name,
                // city, state, country and language.
                CurrentEditStation.languagecode = tbLanguageCode.Text.ToLower();
                CurrentEditStation.language = tbLanguage.Text.ToCamelCase(CurrentEditStation.languagecode);
                CurrentEditStation.name = tbStationName.Text.ToCamelCase(CurrentEditStation.languagecode);
                CurrentEditStation.city = tbCity.Text.ToCamelCase(CurrentEditStation.languagecode);
                CurrentEditStation.state = tbState.Text.ToCamelCase(CurrentEditStation.languagecode);
                CurrentEditStation.statecode = tbStateCode.Text.ToUpper();
                CurrentEditStation.country = tbCountry.Text.ToCamelCase(CurrentEditStation.languagecode);
                CurrentEditStation.countrycode = tbCountryCode.Text.ToUpper();
                CurrentEditStation.url = tbStreamUrl.Text;
                CurrentEditStation.homepage = tbHomePage.Text;
                CurrentEditStation.favicon = tbFavicon.Text;
                CurrentEditStation.tags = tbTags.Text;
                CurrentEditStation.bitrate = (int)numBitRate.Value;
                // With no codec selected, the previous codec is kept.
                CurrentEditStation.codec = lstCodec.SelectedItem != null ? lstCodec.SelectedItem.ToString() : CurrentEditStation.codec;
                CurrentEditStation.hls = chkHls.Checked;
                CurrentEditStation.geo_lat = (double)numLatitude.Value;
                CurrentEditStation.geo_long = (double)numLongitude.Value;
                // Converts meters back to feet for storage: 304.8 m * 3.2808399 = 1000 ft.
                CurrentEditStation.elevation = AppSettings.AltitudeScale.Equals("Feet") ? (double)numElevation.Value : ((double)numElevation.Value * 3.2808399);

                // The server's returned station replaces the edit copy. A null return leaves both
                // lists untouched, though the panel still closes below.
                CurrentEditStation = RestController.UpdateStation(CurrentEditStation);

                if (CurrentEditStation != null) {
                    // Saves go to whichever list is on screen, favorites or all stations.
                    var view = pnlFavorites.Visible ? lstFavorites : lstRadio;

                    view.BeginUpdate();

                    // No existing item means a new station. It is added with its distance in
                    // nautical miles from GeoLocation, then selected, sorted and scrolled into
                    // view.
                    var item = GetRadioListViewItem(view, CurrentEditStation);

                    if (item == null) {
                        var newItem = AddStationToListView(view, CurrentEditStation, Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, CurrentEditStation.geo_lat, CurrentEditStation.geo_long, DistanceUnit.NauticalMiles));

                        newItem.Selected = true;

                        view.Sort();

                        view.EnsureVisible(newItem.Index);
                    } else {
                        // When editing from favorites, the matching item in the station list is
                        // updated too, so both lists show the same data.
                        UpdateItem(view, item, doImageLoad, sort);

                        if (view == lstFavorites) {
                            var altItem = GetRadioItem(CurrentEditStation);

                            if (altItem != null)
                                UpdateItem(lstRadio, altItem, doImageLoad, sort);
                        }
                    }

                    view.EndUpdate();
                }
            }

            // Runs whether or not the save succeeded, returning to the list the edit came from.
            CloseEditPanel();
        }

        /// <summary>
        /// Pushes CurrentEditStation into an existing list item. It copies the station's properties
        /// into the item's station and rewrites the subitems: name, distance, country, state, city,
        /// language and tags. It then refreshes artwork, ordering and the playing station's
        /// metadata when they are affected.
        /// </summary>
        private void UpdateItem(ListView view, RadioListViewItem item, bool doImageLoad, bool doSort) {
            PropertyCopier<RadioStation, RadioStation>.Copy(CurrentEditStation, item.RadioStation);

            var distance = Tools.DistanceBetween(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, CurrentEditStation.geo_lat, CurrentEditStation.geo_long, DistanceUnit.NauticalMiles);

            item.ToolTipText = item.SubItems[0].Text = item.Text = CurrentEditStation.name;
            // Distance uses format N1, so 12.345 shows as "12.3 NM"; the raw double is kept in Tag
            // next to the text.
            item.SubItems[1].Text = string.Format("{0:N1} NM", distance);
            item.SubItems[1].Tag = distance;
            item.SubItems[2].Text = CurrentEditStation.country;
            item.SubItems[3].Text = CurrentEditStation.state;
            item.SubItems[4].Text = CurrentEditStation.city;
            item.SubItems[5].Text = CurrentEditStation.language;
            item.SubItems[6].Text = CurrentEditStation.tags;
            // IgnoreCache makes the next favicon download bypass the cached image, since the URL
            // changed.
            item.IgnoreCache = doImageLoad;

            
            // A new non-empty favicon starts a lowest-priority worker, tracked in
            // faviconBackgroundWorkers until its completion handler removes it. A cleared favicon
            // deletes the cached image and falls back to the RADIO key.
            if (doImageLoad) {
                if (!string.IsNullOrEmpty(CurrentEditStation.favicon)) {
                    var worker = new AbortableBackgroundWorker();
                    worker.Priority = System.Threading.ThreadPriority.Lowest;
                    worker.DoWork += backgroundWorkerLogo_DoWork;
                    worker.RunWorkerCompleted += backgroundWorkerLogo_RunWorkerCompleted;
                    faviconBackgroundWorkers.Add(worker);
                    worker.RunWorkerAsync(item);
                } else {
                    Tools.DeleteImageFromCache(ArtworkType.RadioStation, CurrentEditStation.stationuuid);
                    item.ImageKey = RADIO;
                }
            }

            // Only a coordinate change alters the distance, so only then is the list re-sorted;
            // otherwise a repaint shows the new text.
            if (doSort) {
                view.Sort();
                view.EnsureVisible(item.Index);
            } else
                view.Invalidate();

            // If the edited station is the one playing, matched by stationuuid, its data is copied
            // into RadioStatus and the metadata display is refreshed.
            if (RadioStatus.radio.station != null && RadioStatus.radio.station.stationuuid.Equals(CurrentEditStation.stationuuid)) {
                PropertyCopier<RadioStation, RadioStation>.Copy(CurrentEditStation, RadioStatus.radio.station);

                SetMetaRadio(RadioStatus.radio.station);
            }
        }

        private void btnCancelEdit_Click(object sender, EventArgs e) {
            CloseEditPanel();
        }

        /// <summary>
        /// Returns to the favorites panel if it is open, otherwise to the station panel with
        /// Spotify hidden.
        /// </summary>
        private void CloseEditPanel() {
            pnlEdit.Visible = false;
            pnlEdit.SendToBack();

            if (pnlFavorites.Visible) {
                pnlFavorites.BringToFront();
                lstFavorites.Focus();
            } else {
                pnlSpotify.Visible = false;
                pnlSpotify.SendToBack();

                pnlRadio.BringToFront();
                lstRadio.Focus();
            }

            ShowNewMail();
        }

        /// <summary>
        /// Starts the edit panel on a new station with every field blank or zero and codec index 6
        /// selected. Save stays disabled until CanSaveRadioStation passes, and the null item lookup
        /// on save then adds it as a new list entry.
        /// </summary>
        private void addNewStationToolStripMenuItem_Click(object sender, EventArgs e) {
            CurrentEditStation = new RadioStation();

            tbStationName.Text = string.Empty;
            tbCity.Text = string.Empty;
            tbState.Text = string.Empty;
            tbStateCode.Text = string.Empty;
            tbCountry.Text = string.Empty;
            tbCountryCode.Text = string.Empty;
            tbLanguage.Text = string.Empty;
            tbLanguageCode.Text = string.Empty;
            tbStreamUrl.Text = string.Empty;
            tbHomePage.Text = string.Empty;
            tbFavicon.Text = string.Empty;
            tbTags.Text = string.Empty;
            numBitRate.Value = 0;
            lstCodec.SelectedIndex = 6;
            chkHls.Checked = false;
            numLatitude.Value = 0;
            numLongitude.Value = 0;
            numElevation.Value = 0;
            btnSaveStation.Enabled = false;

            pnlSpotify.Visible = false;
            pnlSpotify.SendToBack();

            pnlRadio.Visible = true;
            pnlRadio.BringToFront();

            pnlEdit.Visible = true;
            pnlEdit.BringToFront();

            tbStationName.Focus();
        }

        /// <summary>
        /// This and the next five handlers re-check the required fields after each change so Save
        /// is enabled only when they pass.
        /// </summary>
        private void tbStationName_TextChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        private void numLatitude_ValueChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        private void numLongitude_ValueChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        private void tbStreamUrl_TextChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        private void tbCity_TextChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        private void tbCountry_TextChanged(object sender, EventArgs e) {
            btnSaveStation.Enabled = CanSaveRadioStation();
        }

        /// <summary>
        /// Requires a name, stream URL, city and country, plus latitude and longitude that are both
        /// non-zero, since zero counts as unset.
        /// </summary>
        private bool CanSaveRadioStation() {
            return !string.IsNullOrEmpty(tbStationName.Text) && !string.IsNullOrEmpty(tbStreamUrl.Text) && !string.IsNullOrEmpty(tbCity.Text) &&
                    !string.IsNullOrEmpty(tbCountry.Text) && numLatitude.Value != 0 && numLongitude.Value != 0;
        }

        /// <summary>
        /// Forces case as the user types; Save also upper-cases the state and country codes and
        /// lower-cases the language code, which covers pasted text.
        /// </summary>
        private void tbCountryCode_KeyPress(object sender, KeyPressEventArgs e) {
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        private void tbStateCode_KeyPress(object sender, KeyPressEventArgs e) {
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        private void tbLanguageCode_KeyPress(object sender, KeyPressEventArgs e) {
            e.KeyChar = char.ToLower(e.KeyChar);
        }

        /// <summary>
        /// Flips the stations menu's favorite check and applies the new state through SetFavorite.
        /// </summary>
        private void favoriteToolStripMenuItem_Click(object sender, EventArgs e) {
            if (sender.GetType() == typeof(ToolStripMenuItem)) {
                var station = (RadioStation)(((ToolStripMenuItem)sender).Owner == contextMenuStripStations ? contextMenuStripStations.Tag : contextMenuStripFavorites.Tag);

                if (station != null) {
                    favoriteToolStripMenuItem.Checked = !favoriteToolStripMenuItem.Checked;
                    SetFavorite(station, favoriteToolStripMenuItem.Checked);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before the server delete; only when DeleteStation succeeds is the
        /// item removed from the station list and the list re-sorted. The favorites list is not
        /// touched here.
        /// </summary>
        private void deleteToolStripMenuItem1_Click(object sender, EventArgs e) {
            if (sender.GetType() == typeof(ToolStripMenuItem)) {
                ToolStripMenuItem tsi = (ToolStripMenuItem)sender;

                if (MessageBox.Show(this, "Are you sure you wish to delete this station?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    var station = (RadioStation)(tsi.Owner == contextMenuStripStations ? contextMenuStripStations.Tag : contextMenuStripFavorites.Tag);

                    if (RestController.DeleteStation(station)) {
                        var listViewItem = GetRadioItem(station);

                        if (listViewItem != null)
                            Invoke(new MethodInvoker(() => {
                                lstRadio.BeginUpdate();
                                lstRadio.Items.Remove(listViewItem);
                                lstRadio.Sort();
                                lstRadio.EndUpdate();
                            }));
                    }
                }
            }
        }
        #endregion

      

        /// <summary>
        /// This and the next three handlers switch the favorites list between the four ListView
        /// display modes.
        /// </summary>
        private void listToolStripMenuItem1_Click(object sender, EventArgs e) {
            SetFavoritesView(View.List);
        }

        private void detailsToolStripMenuItem1_Click(object sender, EventArgs e) {
            SetFavoritesView(View.Details);
        }

        private void largeIconToolStripMenuItem1_Click(object sender, EventArgs e) {
            SetFavoritesView(View.LargeIcon);
        }

        private void smallIconToolStripMenuItem1_Click(object sender, EventArgs e) {
            SetFavoritesView(View.SmallIcon);
        }
    }
}
