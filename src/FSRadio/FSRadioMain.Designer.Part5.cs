/*
 * Sets layout, text and look for the update prompt and the license, read-me, download, radio,
 * station-edit and GPS panels, and wires up their event handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;

using LibVLCSharp.Shared;
using MarkdownDeep;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RestSharp;


namespace FSRadio {
    public partial class FSRadioMain : Form {
        /// <summary>
        /// All images come from the form's resource file through one ComponentResourceManager;
        /// several panels start hidden and several knobs start disabled.
        /// </summary>
        private void InitializeComponentPart5() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSRadioMain));
            btnCloseUpdate.Text = "Close";
            btnCloseUpdate.UseVisualStyleBackColor = true;
            btnCloseUpdate.Visible = false;
            btnCloseUpdate.Click += new EventHandler(btnCloseUpdate_Click);
            lblVersion.AutoSize = true;
            lblVersion.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblVersion.Location = new Point(17, 31);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(387, 13);
            lblVersion.TabIndex = 2;
            lblVersion.Text = "An update to FSRadio is available. Would you like to download the update now?";
            //
            // btnNo
            //
            btnNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnNo.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnNo.Location = new Point(510, 527);
            btnNo.Name = "btnNo";
            btnNo.Size = new Size(75, 23);
            btnNo.TabIndex = 1;
            btnNo.Text = "No";
            btnNo.UseVisualStyleBackColor = true;
            btnNo.Click += new EventHandler(btnNo_Click);
            //
            // btnYes
            //
            btnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnYes.Location = new Point(591, 527);
            btnYes.Name = "btnYes";
            btnYes.Size = new Size(75, 23);
            btnYes.TabIndex = 0;
            btnYes.Text = "Yes";
            btnYes.UseVisualStyleBackColor = true;
            btnYes.Click += new EventHandler(btnYes_Click);
            //
            // pnlLicense
            //
            pnlLicense.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlLicense.Controls.Add(btnCloseLicense);
            pnlLicense.Controls.Add(lblLicense);
            pnlLicense.Location = new Point(12, 31);
            pnlLicense.Name = "pnlLicense";
            pnlLicense.Size = new Size(677, 564);
            pnlLicense.TabIndex = 25;
            pnlLicense.TabStop = false;
            pnlLicense.Text = "License";
            pnlLicense.Visible = false;
            //
            // btnCloseLicense
            //
            btnCloseLicense.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCloseLicense.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnCloseLicense.Location = new Point(587, 526);
            btnCloseLicense.Name = "btnCloseLicense";
            btnCloseLicense.Size = new Size(75, 23);
            btnCloseLicense.TabIndex = 3;
            btnCloseLicense.Text = "Close";
            btnCloseLicense.UseVisualStyleBackColor = true;
            btnCloseLicense.Click += new EventHandler(btnCloseLicense_Click);
            //
            // lblLicense
            //
            lblLicense.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblLicense.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblLicense.Location = new Point(15, 39);
            lblLicense.Name = "lblLicense";
            lblLicense.Size = new Size(645, 473);
            lblLicense.TabIndex = 2;
            //
            // pnlReadMe
            //
            pnlReadMe.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlReadMe.Controls.Add(webReadMe);
            pnlReadMe.Controls.Add(btnCloseReadMe);
            pnlReadMe.Location = new Point(12, 31);
            pnlReadMe.Name = "pnlReadMe";
            pnlReadMe.Size = new Size(677, 564);
            pnlReadMe.TabIndex = 26;
            pnlReadMe.TabStop = false;
            pnlReadMe.Text = "Read Me";
            pnlReadMe.Visible = false;
            //
            // webReadMe
            //
            webReadMe.AllowWebBrowserDrop = false;
            webReadMe.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            webReadMe.IsWebBrowserContextMenuEnabled = false;
            webReadMe.Location = new Point(17, 22);
            webReadMe.MinimumSize = new Size(20, 20);
            webReadMe.Name = "webReadMe";
            webReadMe.ScriptErrorsSuppressed = true;
            webReadMe.Size = new Size(645, 494);
            webReadMe.TabIndex = 4;
            webReadMe.Navigating += new WebBrowserNavigatingEventHandler(webReadMe_Navigating);
            //
            // btnCloseReadMe
            //
            btnCloseReadMe.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCloseReadMe.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnCloseReadMe.Location = new Point(587, 527);
            btnCloseReadMe.Name = "btnCloseReadMe";
            btnCloseReadMe.Size = new Size(75, 23);
            btnCloseReadMe.TabIndex = 3;
            btnCloseReadMe.Text = "Close";
            btnCloseReadMe.UseVisualStyleBackColor = true;
            btnCloseReadMe.Click += new EventHandler(btnCloseReadMe_Click);
            //
            // toolTipMetaData
            //
            toolTipMetaData.ShowAlways = true;
            //
            // pnlDownloading
            //
            pnlDownloading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlDownloading.Controls.Add(lblProgress);
            pnlDownloading.Controls.Add(progressBarDownload);
            pnlDownloading.Controls.Add(btnCancelDownload);
            pnlDownloading.Location = new Point(12, 31);
            pnlDownloading.Name = "pnlDownloading";
            pnlDownloading.Size = new Size(677, 564);
            pnlDownloading.TabIndex = 27;
            pnlDownloading.TabStop = false;
            pnlDownloading.Text = "Download Update";
            pnlDownloading.Visible = false;
            //
            // lblProgress
            //
            lblProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblProgress.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblProgress.Location = new Point(21, 52);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new Size(629, 13);
            lblProgress.TabIndex = 5;
            //
            // progressBarDownload
            //
            progressBarDownload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBarDownload.Location = new Point(20, 25);
            progressBarDownload.Name = "progressBarDownload";
            progressBarDownload.Size = new Size(638, 23);
            progressBarDownload.Style = ProgressBarStyle.Continuous;
            progressBarDownload.TabIndex = 4;
            //
            // btnCancelDownload
            //
            btnCancelDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancelDownload.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnCancelDownload.Location = new Point(587, 522);
            btnCancelDownload.Name = "btnCancelDownload";
            btnCancelDownload.Size = new Size(75, 23);
            btnCancelDownload.TabIndex = 3;
            btnCancelDownload.Text = "Cancel";
            btnCancelDownload.UseVisualStyleBackColor = true;
            btnCancelDownload.Click += new EventHandler(btnCancelDownload_Click);
            //
            // pnlRadio
            //
            pnlRadio.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlRadio.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            pnlRadio.Controls.Add(btnPowerRadio);
            pnlRadio.Controls.Add(lblStationsInRange);
            pnlRadio.Controls.Add(progressBarLoading);
            pnlRadio.Controls.Add(lstRadio);
            pnlRadio.Controls.Add(pnlMetaRadio);
            pnlRadio.Controls.Add(pnlStationsBackground);
            pnlRadio.Controls.Add(btnRefreshStationList);
            pnlRadio.Controls.Add(btnRadioSelect);
            pnlRadio.Controls.Add(btnTune);
            pnlRadio.Controls.Add(btnRange);
            pnlRadio.Controls.Add(btnFavorites);
            pnlRadio.Controls.Add(btnPlayRadio);
            pnlRadio.Controls.Add(btnRadioVolume);
            pnlRadio.Controls.Add(btnFavorite);
            pnlRadio.Controls.Add(btnRadioLink);
            pnlRadio.Controls.Add(pnlEdit);
            pnlRadio.ForeColor = Color.White;
            pnlRadio.Location = new Point(0, 24);
            pnlRadio.Name = "pnlRadio";
            pnlRadio.Size = new Size(697, 497);
            pnlRadio.TabIndex = 0;
            //
            // btnPowerRadio
            //
            btnPowerRadio.BackgroundImage = ((Image)(resources.GetObject("btnPowerRadio.BackgroundImage")));
            btnPowerRadio.BackgroundIndex = 0;
            btnPowerRadio.BackgroundText = null;
            btnPowerRadio.Checked = false;
            btnPowerRadio.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnPowerRadio.HasBackground = false;
            btnPowerRadio.HasCheckedState = false;
            btnPowerRadio.HasDownState = true;
            btnPowerRadio.Image = ((Image)(resources.GetObject("btnPowerRadio.Image")));
            btnPowerRadio.LedColor = Color.Cyan;
            btnPowerRadio.Location = new Point(23, 410);
            btnPowerRadio.MaxDegrees = 360;
            btnPowerRadio.MinDegreess = 0;
            btnPowerRadio.MinDelta = 1;
            btnPowerRadio.MinWheelDelta = 1;
            btnPowerRadio.Name = "btnPowerRadio";
            btnPowerRadio.Offset = 0;
            btnPowerRadio.Power = false;
            btnPowerRadio.RotateOnMouseClick = false;
            btnPowerRadio.RotateOnMouseDrag = false;
            btnPowerRadio.RotateOnMouseWheel = false;
            btnPowerRadio.Rotation = 0;
            btnPowerRadio.ShowThrough = false;
            btnPowerRadio.Size = new Size(75, 75);
            btnPowerRadio.SizeMode = PictureBoxSizeMode.Zoom;
            btnPowerRadio.Step = 1;
            btnPowerRadio.TabIndex = 51;
            btnPowerRadio.Text = "power";
            btnPowerRadio.TransparentColor = Color.Empty;
            btnPowerRadio.WheelStep = 5;
            btnPowerRadio.MouseUp += new MouseEventHandler(btnPower_MouseUp);
            //
            // lblStationsInRange
            //
            lblStationsInRange.AutoSize = true;
            lblStationsInRange.Location = new Point(23, 13);
            lblStationsInRange.Name = "lblStationsInRange";
            lblStationsInRange.Size = new Size(92, 13);
            lblStationsInRange.TabIndex = 36;
            lblStationsInRange.Text = "Stations In Range";
            //
            // progressBarLoading
            //
            progressBarLoading.Anchor = AnchorStyles.Top;
            progressBarLoading.Location = new Point(158, 157);
            progressBarLoading.Name = "progressBarLoading";
            progressBarLoading.Size = new Size(390, 23);
            progressBarLoading.Style = ProgressBarStyle.Continuous;
            progressBarLoading.TabIndex = 19;
            progressBarLoading.Visible = false;
            //
            // lstRadio
            //
            lstRadio.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstRadio.AutoArrange = false;
            lstRadio.BackColor = Color.Black;
            lstRadio.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3, columnHeader4, columnHeader5, columnHeader6, columnHeader7 });
            lstRadio.FullRowSelect = true;
            lstRadio.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstRadio.HideSelection = false;
            lstRadio.LargeImageList = imageListRadio;
            lstRadio.Location = new Point(23, 30);
            lstRadio.MultiSelect = false;
            lstRadio.Name = "lstRadio";
            lstRadio.OwnerDraw = true;
            lstRadio.Size = new Size(656, 302);
            lstRadio.SmallImageList = imageListRadioSm;
            lstRadio.TabIndex = 34;
            lstRadio.UseCompatibleStateImageBehavior = false;
            lstRadio.View = View.Details;
            lstRadio.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(lstRadio_DrawColumnHeader);
            lstRadio.DrawItem += new DrawListViewItemEventHandler(lstRadio_DrawItem);
            lstRadio.DrawSubItem += new DrawListViewSubItemEventHandler(lstRadio_DrawSubItem);
            lstRadio.DoubleClick += new EventHandler(lstRadio_DoubleClick);
            lstRadio.KeyDown += new KeyEventHandler(lstRadio_KeyDown);
            lstRadio.MouseUp += new MouseEventHandler(lstRadio_MouseClick);
            //
            // columnHeader1
            //
            columnHeader1.Text = "Name";
            columnHeader1.Width = 200;
            //
            // columnHeader2
            //
            columnHeader2.Text = "Distance";
            //
            // columnHeader3
            //
            columnHeader3.Text = "Country";
            columnHeader3.Width = 100;
            //
            // columnHeader4
            //
            columnHeader4.Text = "State";
            columnHeader4.Width = 85;
            //
            // columnHeader5
            //
            columnHeader5.Text = "City";
            columnHeader5.Width = 100;
            //
            // columnHeader6
            //
            columnHeader6.Text = "Language";
            columnHeader6.Width = 75;
            //
            // columnHeader7
            //
            columnHeader7.Text = "Tags";
            columnHeader7.Width = 200;
            //
            // pnlMetaRadio
            //
            pnlMetaRadio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlMetaRadio.Artwork = null;
            pnlMetaRadio.BackColor = Color.Black;
            pnlMetaRadio.BorderStyle = BorderStyle.Fixed3D;
            pnlMetaRadio.ContextUri = null;
            pnlMetaRadio.Description = "";
            pnlMetaRadio.DescriptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            pnlMetaRadio.Favorite = false;
            pnlMetaRadio.ForeColor = Color.Cyan;
            pnlMetaRadio.KeyId = null;
            pnlMetaRadio.Location = new Point(23, 344);
            pnlMetaRadio.Name = "pnlMetaRadio";
            pnlMetaRadio.OwnerId = null;
            pnlMetaRadio.Power = true;
            pnlMetaRadio.Size = new Size(486, 58);
            pnlMetaRadio.SpotifyItemType = LibFSRadio.SpotifyItemType.Track;
            pnlMetaRadio.TabIndex = 42;
            pnlMetaRadio.Tags = "";
            pnlMetaRadio.TagsFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            pnlMetaRadio.Title = "";
            pnlMetaRadio.TitleFont = new Font("Microsoft Sans Serif", 11f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            pnlMetaRadio.Uri = null;
            pnlMetaRadio.Click += new EventHandler(pnlMetaData_Click);
            //
            // pnlStationsBackground
            //
            pnlStationsBackground.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlStationsBackground.BackColor = Color.Black;
            pnlStationsBackground.BorderStyle = BorderStyle.Fixed3D;
            pnlStationsBackground.Location = new Point(23, 30);
            pnlStationsBackground.Name = "pnlStationsBackground";
            pnlStationsBackground.Size = new Size(656, 302);
            pnlStationsBackground.TabIndex = 47;
            //
            // btnRefreshStationList
            //
            btnRefreshStationList.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRefreshStationList.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnRefreshStationList.Location = new Point(603, 344);
            btnRefreshStationList.Name = "btnRefreshStationList";
            btnRefreshStationList.Size = new Size(75, 23);
            btnRefreshStationList.TabIndex = 6;
            btnRefreshStationList.Text = "Refresh";
            btnRefreshStationList.UseVisualStyleBackColor = true;
            btnRefreshStationList.Click += new EventHandler(btnRefreshStationList_Click);
            //
            // btnRadioSelect
            //
            btnRadioSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRadioSelect.BackColor = Color.Transparent;
            btnRadioSelect.BackgroundImage = ((Image)(resources.GetObject("btnRadioSelect.BackgroundImage")));
            btnRadioSelect.BackgroundIndex = 0;
            btnRadioSelect.BackgroundText = "modescale";
            btnRadioSelect.Checked = false;
            btnRadioSelect.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnRadioSelect.HasBackground = true;
            btnRadioSelect.HasCheckedState = false;
            btnRadioSelect.HasDownState = false;
            btnRadioSelect.Image = ((Image)(resources.GetObject("btnRadioSelect.Image")));
            btnRadioSelect.LedColor = Color.Cyan;
            btnRadioSelect.Location = new Point(218, 410);
            btnRadioSelect.MaxDegrees = 60;
            btnRadioSelect.MinDegreess = -60;
            btnRadioSelect.MinDelta = 1;
            btnRadioSelect.MinWheelDelta = 1;
            btnRadioSelect.Name = "btnRadioSelect";
            btnRadioSelect.Offset = 0;
            btnRadioSelect.Power = false;
            btnRadioSelect.RotateOnMouseClick = true;
            btnRadioSelect.RotateOnMouseDrag = true;
            btnRadioSelect.RotateOnMouseWheel = true;
            btnRadioSelect.Rotation = -60;
            btnRadioSelect.ShowThrough = true;
            btnRadioSelect.Size = new Size(75, 75);
            btnRadioSelect.SizeMode = PictureBoxSizeMode.Zoom;
            btnRadioSelect.Step = 60;
            btnRadioSelect.TabIndex = 36;
            btnRadioSelect.TabStop = false;
            btnRadioSelect.Text = "rangeknob";
            btnRadioSelect.TransparentColor = Color.Empty;
            btnRadioSelect.WheelStep = 60;
            btnRadioSelect.OnRotationChanged += new LibFSRadio.RotatablePictureBox.OnRotationChangedHandler(btnRadioSelect_OnRotationChanged);
            //
            // btnTune
            //
            btnTune.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnTune.BackColor = Color.Transparent;
            btnTune.BackgroundImage = ((Image)(resources.GetObject("btnTune.BackgroundImage")));
            btnTune.BackgroundIndex = 0;
            btnTune.BackgroundText = "tunescale";
            btnTune.Checked = false;
            btnTune.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnTune.Enabled = false;
            btnTune.HasBackground = true;
            btnTune.HasCheckedState = false;
            btnTune.HasDownState = false;
            btnTune.Image = ((Image)(resources.GetObject("btnTune.Image")));
            btnTune.LedColor = Color.Cyan;
            btnTune.Location = new Point(518, 410);
            btnTune.MaxDegrees = 360;
            btnTune.MinDegreess = 0;
            btnTune.MinDelta = 1;
            btnTune.MinWheelDelta = 1;
            btnTune.Name = "btnTune";
            btnTune.Offset = 0;
            btnTune.Power = false;
            btnTune.RotateOnMouseClick = true;
            btnTune.RotateOnMouseDrag = true;
            btnTune.RotateOnMouseWheel = true;
            btnTune.Rotation = 0;
            btnTune.ShowThrough = true;
            btnTune.Size = new Size(75, 75);
            btnTune.SizeMode = PictureBoxSizeMode.Zoom;
            btnTune.Step = 0.1D;
            btnTune.TabIndex = 39;
            btnTune.TabStop = false;
            btnTune.Text = "tuneknob";
            btnTune.TransparentColor = Color.Empty;
            btnTune.WheelStep = 0.5D;
            btnTune.OnRotationChanged += new LibFSRadio.RotatablePictureBox.OnRotationChangedHandler(btnTune_OnRotationChanged);
            //
            // btnRange
            //
            btnRange.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRange.BackColor = Color.Transparent;
            btnRange.BackgroundImage = ((Image)(resources.GetObject("btnRange.BackgroundImage")));
            btnRange.BackgroundIndex = 0;
            btnRange.BackgroundText = "rangescale";
            btnRange.Checked = false;
            btnRange.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnRange.Enabled = false;
            btnRange.HasBackground = true;
            btnRange.HasCheckedState = false;
            btnRange.HasDownState = false;
            btnRange.Image = ((Image)(resources.GetObject("btnRange.Image")));
            btnRange.LedColor = Color.Cyan;
            btnRange.Location = new Point(599, 410);
            btnRange.MaxDegrees = 60;
            btnRange.MinDegreess = -60;
            btnRange.MinDelta = 1;
            btnRange.MinWheelDelta = 1;
            btnRange.Name = "btnRange";
            btnRange.Offset = 0;
            btnRange.Power = false;
            btnRange.RotateOnMouseClick = true;
            btnRange.RotateOnMouseDrag = true;
            btnRange.RotateOnMouseWheel = true;
            btnRange.Rotation = -60;
            btnRange.ShowThrough = true;
            btnRange.Size = new Size(75, 75);
            btnRange.SizeMode = PictureBoxSizeMode.Zoom;
            btnRange.Step = 60;
            btnRange.TabIndex = 37;
            btnRange.TabStop = false;
            btnRange.Text = "rangeknob";
            btnRange.TransparentColor = Color.Empty;
            btnRange.WheelStep = 60;
            //
            // btnFavorites
            //
            btnFavorites.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFavorites.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            btnFavorites.BackgroundImage = ((Image)(resources.GetObject("btnFavorites.BackgroundImage")));
            btnFavorites.BackgroundIndex = 0;
            btnFavorites.BackgroundText = null;
            btnFavorites.Checked = false;
            btnFavorites.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnFavorites.HasBackground = false;
            btnFavorites.HasCheckedState = true;
            btnFavorites.HasDownState = true;
            btnFavorites.Image = ((Image)(resources.GetObject("btnFavorites.Image")));
            btnFavorites.LedColor = Color.Cyan;
            btnFavorites.Location = new Point(458, 429);
            btnFavorites.MaxDegrees = 360;
            btnFavorites.MinDegreess = 0;
            btnFavorites.MinDelta = 1;
            btnFavorites.MinWheelDelta = 1;
            btnFavorites.Name = "btnFavorites";
            btnFavorites.Offset = 0;
            btnFavorites.Power = false;
            btnFavorites.RotateOnMouseClick = false;
            btnFavorites.RotateOnMouseDrag = false;
            btnFavorites.RotateOnMouseWheel = false;
            btnFavorites.Rotation = 0;
            btnFavorites.ShowThrough = false;
            btnFavorites.Size = new Size(51, 36);
            btnFavorites.SizeMode = PictureBoxSizeMode.Zoom;
            btnFavorites.Step = 1;
            btnFavorites.TabIndex = 36;
            btnFavorites.TabStop = false;
            btnFavorites.Text = "library";
            btnFavorites.TransparentColor = Color.Empty;
            btnFavorites.WheelStep = 5;
            btnFavorites.MouseUp += new MouseEventHandler(btnFavorites_MouseUp);
            //
            // btnPlayRadio
            //
            btnPlayRadio.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPlayRadio.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            btnPlayRadio.BackgroundImage = ((Image)(resources.GetObject("btnPlayRadio.BackgroundImage")));
            btnPlayRadio.BackgroundIndex = 0;
            btnPlayRadio.BackgroundText = null;
            btnPlayRadio.Checked = false;
            btnPlayRadio.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnPlayRadio.HasBackground = false;
            btnPlayRadio.HasCheckedState = false;
            btnPlayRadio.HasDownState = true;
            btnPlayRadio.Image = ((Image)(resources.GetObject("btnPlayRadio.Image")));
            btnPlayRadio.LedColor = Color.Cyan;
            btnPlayRadio.Location = new Point(344, 429);
            btnPlayRadio.MaxDegrees = 360;
            btnPlayRadio.MinDegreess = 0;
            btnPlayRadio.MinDelta = 1;
            btnPlayRadio.MinWheelDelta = 1;
            btnPlayRadio.Name = "btnPlayRadio";
            btnPlayRadio.Offset = 0;
            btnPlayRadio.Power = false;
            btnPlayRadio.RotateOnMouseClick = false;
            btnPlayRadio.RotateOnMouseDrag = false;
            btnPlayRadio.RotateOnMouseWheel = false;
            btnPlayRadio.Rotation = 0;
            btnPlayRadio.ShowThrough = false;
            btnPlayRadio.Size = new Size(51, 36);
            btnPlayRadio.SizeMode = PictureBoxSizeMode.Zoom;
            btnPlayRadio.Step = 1;
            btnPlayRadio.TabIndex = 35;
            btnPlayRadio.TabStop = false;
            btnPlayRadio.Text = "play";
            btnPlayRadio.TransparentColor = Color.Empty;
            btnPlayRadio.WheelStep = 5;
            btnPlayRadio.MouseUp += new MouseEventHandler(btnPlayRadio_MouseUp);
            //
            // btnRadioVolume
            //
            btnRadioVolume.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRadioVolume.BackColor = Color.Transparent;
            btnRadioVolume.BackgroundImage = ((Image)(resources.GetObject("btnRadioVolume.BackgroundImage")));
            btnRadioVolume.BackgroundIndex = 0;
            btnRadioVolume.BackgroundText = "volumescale";
            btnRadioVolume.Checked = false;
            btnRadioVolume.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnRadioVolume.Enabled = false;
            btnRadioVolume.HasBackground = true;
            btnRadioVolume.HasCheckedState = false;
            btnRadioVolume.HasDownState = false;
            btnRadioVolume.Image = ((Image)(resources.GetObject("btnRadioVolume.Image")));
            btnRadioVolume.LedColor = Color.Cyan;
            btnRadioVolume.Location = new Point(123, 410);
            btnRadioVolume.MaxDegrees = 135;
            btnRadioVolume.MinDegreess = -135;
            btnRadioVolume.MinDelta = 1;
            btnRadioVolume.MinWheelDelta = 1;
            btnRadioVolume.Name = "btnRadioVolume";
            btnRadioVolume.Offset = 0;
            btnRadioVolume.Power = false;
            btnRadioVolume.RotateOnMouseClick = true;
            btnRadioVolume.RotateOnMouseDrag = true;
            btnRadioVolume.RotateOnMouseWheel = true;
            btnRadioVolume.Rotation = 0;
            btnRadioVolume.ShowThrough = true;
            btnRadioVolume.Size = new Size(75, 75);
            btnRadioVolume.SizeMode = PictureBoxSizeMode.Zoom;
            btnRadioVolume.Step = 4;
            btnRadioVolume.TabIndex = 32;
            btnRadioVolume.TabStop = false;
            btnRadioVolume.Text = "volumeknob";
            btnRadioVolume.TransparentColor = Color.Empty;
            btnRadioVolume.WheelStep = 4;
            btnRadioVolume.OnRotationChanged += new LibFSRadio.RotatablePictureBox.OnRotationChangedHandler(btnRadioVolume_OnRotationChanged);
            //
            // btnFavorite
            //
            btnFavorite.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFavorite.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            btnFavorite.BackgroundImage = ((Image)(resources.GetObject("btnFavorite.BackgroundImage")));
            btnFavorite.BackgroundIndex = 0;
            btnFavorite.BackgroundText = null;
            btnFavorite.Checked = false;
            btnFavorite.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnFavorite.HasBackground = false;
            btnFavorite.HasCheckedState = false;
            btnFavorite.HasDownState = true;
            btnFavorite.Image = ((Image)(resources.GetObject("btnFavorite.Image")));
            btnFavorite.LedColor = Color.Cyan;
            btnFavorite.Location = new Point(401, 429);
            btnFavorite.MaxDegrees = 360;
            btnFavorite.MinDegreess = 0;
            btnFavorite.MinDelta = 1;
            btnFavorite.MinWheelDelta = 1;
            btnFavorite.Name = "btnFavorite";
            btnFavorite.Offset = 0;
            btnFavorite.Power = false;
            btnFavorite.RotateOnMouseClick = false;
            btnFavorite.RotateOnMouseDrag = false;
            btnFavorite.RotateOnMouseWheel = false;
            btnFavorite.Rotation = 0;
            btnFavorite.ShowThrough = false;
            btnFavorite.Size = new Size(51, 36);
            btnFavorite.SizeMode = PictureBoxSizeMode.Zoom;
            btnFavorite.Step = 1;
            btnFavorite.TabIndex = 30;
            btnFavorite.TabStop = false;
            btnFavorite.Text = "like";
            btnFavorite.TransparentColor = Color.Empty;
            btnFavorite.WheelStep = 5;
            btnFavorite.MouseUp += new MouseEventHandler(btnFavorite_MouseUp);
            //
            // btnRadioLink
            //
            btnRadioLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRadioLink.AutoSize = true;
            btnRadioLink.Cursor = Cursors.Hand;
            btnRadioLink.LinkColor = Color.Cyan;
            btnRadioLink.Location = new Point(517, 13);
            btnRadioLink.Name = "btnRadioLink";
            btnRadioLink.Size = new Size(152, 13);
            btnRadioLink.TabIndex = 11;
            btnRadioLink.TabStop = true;
            btnRadioLink.Text = "http://127.0.0.1:{0}/index.html";
            btnRadioLink.LinkClicked += new LinkLabelLinkClickedEventHandler(btnRadioLink_LinkClicked);
            //
            // pnlEdit
            //
            pnlEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlEdit.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            pnlEdit.Controls.Add(label58);
            pnlEdit.Controls.Add(numElevation);
            pnlEdit.Controls.Add(label31);
            pnlEdit.Controls.Add(numLongitude);
            pnlEdit.Controls.Add(label30);
            pnlEdit.Controls.Add(numLatitude);
            pnlEdit.Controls.Add(chkHls);
            pnlEdit.Controls.Add(label29);
            pnlEdit.Controls.Add(numBitRate);
            pnlEdit.Controls.Add(lstCodec);
            pnlEdit.Controls.Add(label28);
            pnlEdit.Controls.Add(tbFavicon);
            pnlEdit.Controls.Add(label27);
            pnlEdit.Controls.Add(tbHomePage);
            pnlEdit.Controls.Add(label26);
            pnlEdit.Controls.Add(tbStreamUrl);
            pnlEdit.Controls.Add(label25);
            pnlEdit.Controls.Add(tbState);
            pnlEdit.Controls.Add(label24);
            pnlEdit.Controls.Add(tbTags);
            pnlEdit.Controls.Add(label23);
            pnlEdit.Controls.Add(tbCountryCode);
            pnlEdit.Controls.Add(label22);
            pnlEdit.Controls.Add(tbLanguageCode);
            pnlEdit.Controls.Add(label20);
            pnlEdit.Controls.Add(tbLanguage);
            pnlEdit.Controls.Add(label21);
            pnlEdit.Controls.Add(tbStateCode);
            pnlEdit.Controls.Add(label19);
            pnlEdit.Controls.Add(tbCity);
            pnlEdit.Controls.Add(label17);
            pnlEdit.Controls.Add(tbCountry);
            pnlEdit.Controls.Add(label7);
            pnlEdit.Controls.Add(tbStationName);
            pnlEdit.Controls.Add(label2);
            pnlEdit.Controls.Add(btnCancelEdit);
            pnlEdit.Controls.Add(btnSaveStation);
            pnlEdit.Location = new Point(0, 6);
            pnlEdit.Name = "pnlEdit";
            pnlEdit.Size = new Size(696, 490);
            pnlEdit.TabIndex = 2;
            pnlEdit.TabStop = false;
            pnlEdit.Text = "Edit Station";
            pnlEdit.Visible = false;
            //
            // label58
            //
            label58.AutoSize = true;
            label58.Font = new Font("Microsoft Sans Serif", 8.25f);
            label58.Location = new Point(479, 285);
            label58.Name = "label58";
            label58.Size = new Size(54, 13);
            label58.TabIndex = 36;
            label58.Text = "Elevation:";
            //
            // numElevation
            //
            numElevation.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            numElevation.DecimalPlaces = 8;
            numElevation.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            numElevation.Location = new Point(534, 281);
            numElevation.Maximum = new Decimal(new int[] { 29029, 0, 0, 0 });
            numElevation.Minimum = new Decimal(new int[] { 1378, 0, 0, int.MinValue });
            numElevation.Name = "numElevation";
            numElevation.Size = new Size(152, 20);
            numElevation.TabIndex = 37;
            //
            // label31
            //
            label31.AutoSize = true;
            label31.Font = new Font("Microsoft Sans Serif", 8.25f);
            label31.Location = new Point(245, 285);
            label31.Name = "label31";
            label31.Size = new Size(57, 13);
            label31.TabIndex = 32;
            label31.Text = "Longitude:";
            //
            // numLongitude
            //
            numLongitude.DecimalPlaces = 14;
            numLongitude.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            numLongitude.Location = new Point(308, 281);
            numLongitude.Maximum = new Decimal(new int[] { int.MaxValue, 0, 0, 0 });
            numLongitude.Minimum = new Decimal(new int[] { int.MinValue, 0, 0, int.MinValue });
            numLongitude.Name = "numLongitude";
            numLongitude.Size = new Size(160, 20);
            numLongitude.TabIndex = 33;
            numLongitude.Text = "0.00000000000000";
            numLongitude.Value = new Decimal(new int[] { 0, 0, 0, 917504 });
            numLongitude.OnPaste += new LatLngEditControl.LatLngEditEventHandler(LatLngEditControl_OnPaste);
            numLongitude.ValueChanged += new EventHandler(numLongitude_ValueChanged);
            //
            // label30
            //
            label30.AutoSize = true;
            label30.Font = new Font("Microsoft Sans Serif", 8.25f);
            label30.Location = new Point(25, 284);
            label30.Name = "label30";
            label30.Size = new Size(48, 13);
            label30.TabIndex = 30;
            label30.Text = "Latitude:";
            //
            // numLatitude
            //
            numLatitude.DecimalPlaces = 14;
            numLatitude.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            numLatitude.Location = new Point(79, 281);
            numLatitude.Maximum = new Decimal(new int[] { int.MaxValue, 0, 0, 0 });
            numLatitude.Minimum = new Decimal(new int[] { int.MinValue, 0, 0, int.MinValue });
            numLatitude.Name = "numLatitude";
            numLatitude.Size = new Size(160, 20);
            numLatitude.TabIndex = 31;
            numLatitude.Text = "0.00000000000000";
            numLatitude.Value = new Decimal(new int[] { 0, 0, 0, 917504 });
            numLatitude.OnPaste += new LatLngEditControl.LatLngEditEventHandler(LatLngEditControl_OnPaste);
            numLatitude.ValueChanged += new EventHandler(numLatitude_ValueChanged);
            //
            // chkHls
            //
            chkHls.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            chkHls.AutoSize = true;
            chkHls.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            chkHls.Location = new Point(572, 257);
            chkHls.Name = "chkHls";
            chkHls.Size = new Size(114, 17);
            chkHls.TabIndex = 29;
            chkHls.Text = "HTTP Live Stream";
            chkHls.UseVisualStyleBackColor = true;
            //
            // label29
            //
            label29.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label29.AutoSize = true;
            label29.Font = new Font("Microsoft Sans Serif", 8.25f);
            label29.Location = new Point(450, 258);
            label29.Name = "label29";
            label29.Size = new Size(40, 13);
            label29.TabIndex = 27;
            label29.Text = "Bitrate:";
            //
            // numBitRate
            //
            numBitRate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            numBitRate.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            numBitRate.Increment = new Decimal(new int[] { 32, 0, 0, 0 });
            numBitRate.Location = new Point(495, 255);
            numBitRate.Maximum = new Decimal(new int[] { 10000, 0, 0, 0 });
            numBitRate.Name = "numBitRate";
            numBitRate.Size = new Size(71, 20);
            numBitRate.TabIndex = 28;
            //
            // lstCodec
            //
            lstCodec.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lstCodec.DropDownStyle = ComboBoxStyle.DropDownList;
            lstCodec.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lstCodec.FormattingEnabled = true;
            lstCodec.Items.AddRange(new object[] { "MP3", "AAC", "AAC+", "FLV", "OGG", "AAC,H.264", "UNKNOWN" });
            lstCodec.Location = new Point(79, 254);
            lstCodec.Name = "lstCodec";
            lstCodec.Size = new Size(365, 21);
            lstCodec.TabIndex = 26;
            //
            // label28
            //
            label28.AutoSize = true;
            label28.Font = new Font("Microsoft Sans Serif", 8.25f);
            label28.Location = new Point(33, 258);
            label28.Name = "label28";
            label28.Size = new Size(41, 13);
            label28.TabIndex = 25;
            label28.Text = "Codec:";
            //
            // tbFavicon
            //
            tbFavicon.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbFavicon.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbFavicon.Location = new Point(79, 228);
            tbFavicon.Name = "tbFavicon";
            tbFavicon.Size = new Size(607, 20);
            tbFavicon.TabIndex = 24;
            //
            // label27
            //
            label27.AutoSize = true;
            label27.Font = new Font("Microsoft Sans Serif", 8.25f);
            label27.Location = new Point(17, 232);
            label27.Name = "label27";
            label27.Size = new Size(56, 13);
            label27.TabIndex = 23;
            label27.Text = "Icon URL:";
            //
            // tbHomePage
            //
            tbHomePage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbHomePage.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbHomePage.Location = new Point(79, 202);
            tbHomePage.MaxLength = 255;
            tbHomePage.Name = "tbHomePage";
            tbHomePage.Size = new Size(607, 20);
            tbHomePage.TabIndex = 22;
            //
            // label26
            //
            label26.AutoSize = true;
            label26.Font = new Font("Microsoft Sans Serif", 8.25f);
            label26.Location = new Point(7, 205);
            label26.Name = "label26";
            label26.Size = new Size(66, 13);
            label26.TabIndex = 21;
            label26.Text = "Home Page:";
            //
            // tbStreamUrl
            //
            tbStreamUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbStreamUrl.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbStreamUrl.Location = new Point(79, 176);
            tbStreamUrl.MaxLength = 255;
            tbStreamUrl.Name = "tbStreamUrl";
            tbStreamUrl.Size = new Size(607, 20);
            tbStreamUrl.TabIndex = 20;
            tbStreamUrl.TextChanged += new EventHandler(tbStreamUrl_TextChanged);
            //
            // label25
            //
            label25.AutoSize = true;
            label25.Font = new Font("Microsoft Sans Serif", 8.25f);
            label25.Location = new Point(5, 179);
            label25.Name = "label25";
            label25.Size = new Size(68, 13);
            label25.TabIndex = 19;
            label25.Text = "Stream URL:";
            //
            // tbState
            //
            tbState.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbState.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbState.Location = new Point(79, 72);
            tbState.MaxLength = 100;
            tbState.Name = "tbState";
            tbState.Size = new Size(423, 20);
            tbState.TabIndex = 7;
            //
            // label24
            //
            label24.AutoSize = true;
            label24.Font = new Font("Microsoft Sans Serif", 8.25f);
            label24.Location = new Point(38, 76);
            label24.Name = "label24";
            label24.Size = new Size(35, 13);
            label24.TabIndex = 6;
            label24.Text = "State:";
            //
            // tbTags
            //
            tbTags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbTags.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbTags.Location = new Point(79, 150);
            tbTags.MaxLength = 255;
            tbTags.Name = "tbTags";
            tbTags.Size = new Size(607, 20);
            tbTags.TabIndex = 18;
            //
            // label23
            //
            label23.AutoSize = true;
            label23.Font = new Font("Microsoft Sans Serif", 8.25f);
            label23.Location = new Point(39, 154);
            label23.Name = "label23";
            label23.Size = new Size(34, 13);
            label23.TabIndex = 17;
            label23.Text = "Tags:";
            //
            // tbCountryCode
            //
            tbCountryCode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tbCountryCode.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbCountryCode.Location = new Point(611, 98);
            tbCountryCode.MaxLength = 2;
            tbCountryCode.Name = "tbCountryCode";
            tbCountryCode.Size = new Size(75, 20);
            tbCountryCode.TabIndex = 12;
            tbCountryCode.KeyPress += new KeyPressEventHandler(tbCountryCode_KeyPress);
            //
            // label22
            //
            label22.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label22.AutoSize = true;
            label22.Font = new Font("Microsoft Sans Serif", 8.25f);
            label22.Location = new Point(531, 102);
            label22.Name = "label22";
            label22.Size = new Size(74, 13);
            label22.TabIndex = 11;
            label22.Text = "Country Code:";
            //
            // tbLanguageCode
            //
            tbLanguageCode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tbLanguageCode.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbLanguageCode.Location = new Point(611, 124);
            tbLanguageCode.MaxLength = 50;
            tbLanguageCode.Name = "tbLanguageCode";
            tbLanguageCode.Size = new Size(75, 20);
            tbLanguageCode.TabIndex = 16;
            tbLanguageCode.KeyPress += new KeyPressEventHandler(tbLanguageCode_KeyPress);
            //
            // label20
            //
            label20.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label20.AutoSize = true;
            label20.Font = new Font("Microsoft Sans Serif", 8.25f);
            label20.Location = new Point(508, 128);
            label20.Name = "label20";
            label20.Size = new Size(97, 13);
            label20.TabIndex = 15;
            label20.Text = "Language Code(s):";
            //
            // tbLanguage
            //
            tbLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbLanguage.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbLanguage.Location = new Point(79, 124);
            tbLanguage.MaxLength = 100;
            tbLanguage.Name = "tbLanguage";
            tbLanguage.Size = new Size(423, 20);
            tbLanguage.TabIndex = 14;
            //
            // label21
            //
            label21.AutoSize = true;
            label21.Font = new Font("Microsoft Sans Serif", 8.25f);
            label21.Location = new Point(4, 127);
            label21.Name = "label21";
            label21.Size = new Size(69, 13);
            label21.TabIndex = 13;
            label21.Text = "Language(s):";
            //
            // tbStateCode
            //
            tbStateCode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tbStateCode.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbStateCode.Location = new Point(611, 72);
            tbStateCode.MaxLength = 3;
            tbStateCode.Name = "tbStateCode";
            tbStateCode.Size = new Size(75, 20);
            tbStateCode.TabIndex = 8;
            tbStateCode.KeyPress += new KeyPressEventHandler(tbStateCode_KeyPress);
            //
            // label19
            //
            label19.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label19.AutoSize = true;
            label19.Font = new Font("Microsoft Sans Serif", 8.25f);
            label19.Location = new Point(542, 76);
            label19.Name = "label19";
            label19.Size = new Size(63, 13);
            label19.TabIndex = 8;
            label19.Text = "State Code:";
            //
            // tbCity
            //
            tbCity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbCity.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbCity.Location = new Point(79, 46);
            tbCity.MaxLength = 100;
            tbCity.Name = "tbCity";
            tbCity.Size = new Size(607, 20);
            tbCity.TabIndex = 5;
            tbCity.TextChanged += new EventHandler(tbCity_TextChanged);
            //
            // label17
            //
            label17.AutoSize = true;
            label17.Font = new Font("Microsoft Sans Serif", 8.25f);
            label17.Location = new Point(46, 49);
            label17.Name = "label17";
            label17.Size = new Size(27, 13);
            label17.TabIndex = 4;
            label17.Text = "City:";
            //
            // tbCountry
            //
            tbCountry.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbCountry.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbCountry.Location = new Point(79, 98);
            tbCountry.MaxLength = 100;
            tbCountry.Name = "tbCountry";
            tbCountry.Size = new Size(423, 20);
            tbCountry.TabIndex = 10;
            tbCountry.TextChanged += new EventHandler(tbCountry_TextChanged);
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Font = new Font("Microsoft Sans Serif", 8.25f);
            label7.Location = new Point(27, 101);
            label7.Name = "label7";
            label7.Size = new Size(46, 13);
            label7.TabIndex = 9;
            label7.Text = "Country:";
            //
            // tbStationName
            //
            tbStationName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbStationName.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbStationName.Location = new Point(79, 20);
            tbStationName.MaxLength = 255;
            tbStationName.Name = "tbStationName";
            tbStationName.Size = new Size(607, 20);
            tbStationName.TabIndex = 3;
            tbStationName.TextChanged += new EventHandler(tbStationName_TextChanged);
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 8.25f);
            label2.Location = new Point(35, 23);
            label2.Name = "label2";
            label2.Size = new Size(38, 13);
            label2.TabIndex = 2;
            label2.Text = "Name:";
            //
            // btnCancelEdit
            //
            btnCancelEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancelEdit.Font = new Font("Microsoft Sans Serif", 8.25f);
            btnCancelEdit.Location = new Point(533, 461);
            btnCancelEdit.Name = "btnCancelEdit";
            btnCancelEdit.Size = new Size(75, 23);
            btnCancelEdit.TabIndex = 34;
            btnCancelEdit.Text = "&Cancel";
            btnCancelEdit.UseVisualStyleBackColor = true;
            btnCancelEdit.Click += new EventHandler(btnCancelEdit_Click);
            //
            // btnSaveStation
            //
            btnSaveStation.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSaveStation.Enabled = false;
            btnSaveStation.Font = new Font("Microsoft Sans Serif", 8.25f);
            btnSaveStation.Location = new Point(614, 461);
            btnSaveStation.Name = "btnSaveStation";
            btnSaveStation.Size = new Size(75, 23);
            btnSaveStation.TabIndex = 35;
            btnSaveStation.Text = "&Save";
            btnSaveStation.UseVisualStyleBackColor = true;
            btnSaveStation.Click += new EventHandler(btnSaveStation_Click);
            //
            // pnlGps
            //
            pnlGps.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlGps.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            pnlGps.Controls.Add(btnWeather);
            pnlGps.Controls.Add(btnDeleteTrack);
            pnlGps.Controls.Add(btnSearchGps);
            pnlGps.Controls.Add(btnDeleteAllWaypoints);
            pnlGps.Controls.Add(btnFollowFlight);
            pnlGps.Controls.Add(btnEraserTool);
            pnlGps.Controls.Add(btnWaypointTool);
            pnlGps.Controls.Add(pnlMetaGps);
            pnlGps.Controls.Add(panel5);
            pnlGps.Controls.Add(label81);
            pnlGps.Controls.Add(btnGpsVolume);
            pnlGps.Controls.Add(btnPowerGps);
            pnlGps.Controls.Add(btnGpsSelect);
            pnlGps.Controls.Add(btnGpsLink);
            pnlGps.ForeColor = Color.White;
            pnlGps.Location = new Point(0, 24);
            pnlGps.Name = "pnlGps";
            pnlGps.Size = new Size(697, 497);
            pnlGps.TabIndex = 52;
            pnlGps.Visible = false;
            //
            // btnWeather
            //
            btnWeather.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnWeather.BackgroundIndex = 0;
            btnWeather.BackgroundText = null;
            btnWeather.Checked = false;
            btnWeather.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnWeather.HasBackground = false;
            btnWeather.HasCheckedState = true;
            btnWeather.HasDownState = true;
            btnWeather.Image = ((Image)(resources.GetObject("btnWeather.Image")));
            btnWeather.LedColor = Color.Cyan;
            btnWeather.Location = new Point(629, 382);
            btnWeather.MaxDegrees = 360;
            btnWeather.MinDegreess = 0;
            btnWeather.MinDelta = 1;
            btnWeather.MinWheelDelta = 1;
            btnWeather.Name = "btnWeather";
            btnWeather.Offset = 0;
            btnWeather.Power = false;
            btnWeather.RotateOnMouseClick = false;
            btnWeather.RotateOnMouseDrag = false;
            btnWeather.RotateOnMouseWheel = false;
            btnWeather.Rotation = 0;
            btnWeather.ShowThrough = false;
            btnWeather.Size = new Size(51, 36);
            btnWeather.SizeMode = PictureBoxSizeMode.Zoom;
            btnWeather.Step = 1;
            btnWeather.TabIndex = 64;
            btnWeather.Text = "weather";
            btnWeather.TransparentColor = Color.Empty;
            btnWeather.WheelStep = 5;
            btnWeather.MouseDown += new MouseEventHandler(btnWeather_MouseDown);
            btnWeather.MouseUp += new MouseEventHandler(btnWeather_MouseUp);
            //
            // btnDeleteTrack
            //
            btnDeleteTrack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnDeleteTrack.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            btnDeleteTrack.BackgroundImage = ((Image)(resources.GetObject("btnDeleteTrack.BackgroundImage")));
            btnDeleteTrack.BackgroundIndex = 0;
            btnDeleteTrack.BackgroundText = null;
            btnDeleteTrack.Checked = false;
            btnDeleteTrack.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnDeleteTrack.HasBackground = false;
            btnDeleteTrack.HasCheckedState = false;
            btnDeleteTrack.HasDownState = true;
            btnDeleteTrack.Image = ((Image)(resources.GetObject("btnDeleteTrack.Image")));
            btnDeleteTrack.LedColor = Color.Cyan;
            btnDeleteTrack.Location = new Point(629, 429);
            btnDeleteTrack.MaxDegrees = 360;
            btnDeleteTrack.MinDegreess = 0;
            btnDeleteTrack.MinDelta = 1;
            btnDeleteTrack.MinWheelDelta = 1;
            btnDeleteTrack.Name = "btnDeleteTrack";
            btnDeleteTrack.Offset = 0;
            btnDeleteTrack.Power = false;
            btnDeleteTrack.RotateOnMouseClick = false;
            btnDeleteTrack.RotateOnMouseDrag = false;
            btnDeleteTrack.RotateOnMouseWheel = false;
            btnDeleteTrack.Rotation = 0;
            btnDeleteTrack.ShowThrough = false;
            btnDeleteTrack.Size = new Size(51, 36);
            btnDeleteTrack.SizeMode = PictureBoxSizeMode.Zoom;
            btnDeleteTrack.Step = 1;
            btnDeleteTrack.TabIndex = 63;
            btnDeleteTrack.TabStop = false;
            btnDeleteTrack.Text = "track";
            btnDeleteTrack.TransparentColor = Color.Empty;
            btnDeleteTrack.WheelStep = 5;
            btnDeleteTrack.MouseUp += new MouseEventHandler(btnDeleteTrack_MouseUp);
            //
            // btnSearchGps
            //
            btnSearchGps.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSearchGps.BackColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            btnSearchGps.BackgroundImage = ((Image)(resources.GetObject("btnSearchGps.BackgroundImage")));
            btnSearchGps.BackgroundIndex = 0;
            btnSearchGps.BackgroundText = null;
            btnSearchGps.Checked = false;
            btnSearchGps.Direction = LibFSRadio.RotatablePictureBox.DirectionEnum.Clockwise;
            btnSearchGps.HasBackground = false;
            btnSearchGps.HasCheckedState = true;
            btnSearchGps.HasDownState = true;
            btnSearchGps.Image = ((Image)(resources.GetObject("btnSearchGps.Image")));
            btnSearchGps.LedColor = Color.Cyan;
        }
    }
}
