/*
 * Configures the Spotify playlist view, knobs, transport buttons, context menus, timers and the
 * form, then resumes layout and ends initialization on every suspended container.
 */
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Speech.Synthesis;
using System.Web;
using System.Windows.Forms;
using static System.Net.WebRequestMethods;
using File = System.IO.File;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {

        /// <summary>
        /// Every field used here must already be constructed. The closing ResumeLayout and EndInit
        /// calls must stay last, so layout runs once with the final settings.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSRadioMain));
            this.lstPlaylists.OwnerDraw = true;
            this.lstPlaylists.Size = new System.Drawing.Size(656, 302);
            this.lstPlaylists.SmallImageList = this.imageListSpotifySm;
            this.lstPlaylists.TabIndex = 41;
            this.lstPlaylists.UseCompatibleStateImageBehavior = false;
            this.lstPlaylists.View = System.Windows.Forms.View.Details;
            this.lstPlaylists.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lstRadio_DrawColumnHeader);
            this.lstPlaylists.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lstRadio_DrawItem);
            this.lstPlaylists.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lstRadio_DrawSubItem);
            this.lstPlaylists.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstPlaylists_KeyDown);
            this.lstPlaylists.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstPlaylists_MouseDoubleClick);
            this.lstPlaylists.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstPlaylists_MouseUp);
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "Name";
            this.columnHeader15.Width = 200;
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "Artist/Owner";
            this.columnHeader16.Width = 195;
            // 
            // columnHeader18
            // 
            this.columnHeader18.Text = "Type";
            // 
            // columnHeader20
            // 
            this.columnHeader20.Text = "Release Date";
            this.columnHeader20.Width = 100;
            // 
            // columnHeader17
            // 
            this.columnHeader17.Text = "Track Count";
            this.columnHeader17.Width = 80;
            // 
            // imageListSpotify
            // 
            this.imageListSpotify.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSpotify.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListSpotify.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListSpotifySm
            // 
            this.imageListSpotifySm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSpotifySm.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSpotifySm.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnSpotifySelect
            // 
            this.btnSpotifySelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSpotifySelect.BackColor = System.Drawing.Color.Transparent;
            this.btnSpotifySelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSpotifySelect.BackgroundImage")));
            this.btnSpotifySelect.BackgroundIndex = 0;
            this.btnSpotifySelect.BackgroundText = "modescale";
            this.btnSpotifySelect.Checked = false;
            this.btnSpotifySelect.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnSpotifySelect.HasBackground = true;
            this.btnSpotifySelect.HasCheckedState = false;
            this.btnSpotifySelect.HasDownState = false;
            this.btnSpotifySelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSpotifySelect.Image")));
            this.btnSpotifySelect.LedColor = System.Drawing.Color.Cyan;
            this.btnSpotifySelect.Location = new System.Drawing.Point(218, 410);
            this.btnSpotifySelect.MaxDegrees = 60D;
            this.btnSpotifySelect.MinDegreess = -60D;
            this.btnSpotifySelect.MinDelta = 1;
            this.btnSpotifySelect.MinWheelDelta = 1;
            this.btnSpotifySelect.Name = "btnSpotifySelect";
            this.btnSpotifySelect.Offset = 0;
            this.btnSpotifySelect.Power = false;
            this.btnSpotifySelect.RotateOnMouseClick = true;
            this.btnSpotifySelect.RotateOnMouseDrag = true;
            this.btnSpotifySelect.RotateOnMouseWheel = true;
            this.btnSpotifySelect.Rotation = 0D;
            this.btnSpotifySelect.ShowThrough = true;
            this.btnSpotifySelect.Size = new System.Drawing.Size(75, 75);
            this.btnSpotifySelect.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnSpotifySelect.Step = 60D;
            this.btnSpotifySelect.TabIndex = 30;
            this.btnSpotifySelect.TabStop = false;
            this.btnSpotifySelect.Text = "rangeknob";
            this.btnSpotifySelect.TransparentColor = System.Drawing.Color.Empty;
            this.btnSpotifySelect.WheelStep = 60D;
            this.btnSpotifySelect.OnRotationChanged += new RotatablePictureBox.OnRotationChangedHandler(this.btnRadioSelect_OnRotationChanged);
            // 
            // btnSpotifyVolume
            // 
            this.btnSpotifyVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSpotifyVolume.BackColor = System.Drawing.Color.Transparent;
            this.btnSpotifyVolume.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSpotifyVolume.BackgroundImage")));
            this.btnSpotifyVolume.BackgroundIndex = 0;
            this.btnSpotifyVolume.BackgroundText = "volumescale";
            this.btnSpotifyVolume.Checked = false;
            this.btnSpotifyVolume.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnSpotifyVolume.Enabled = false;
            this.btnSpotifyVolume.HasBackground = true;
            this.btnSpotifyVolume.HasCheckedState = false;
            this.btnSpotifyVolume.HasDownState = false;
            this.btnSpotifyVolume.Image = ((System.Drawing.Image)(resources.GetObject("btnSpotifyVolume.Image")));
            this.btnSpotifyVolume.LedColor = System.Drawing.Color.Cyan;
            this.btnSpotifyVolume.Location = new System.Drawing.Point(123, 410);
            this.btnSpotifyVolume.MaxDegrees = 135D;
            this.btnSpotifyVolume.MinDegreess = -135D;
            this.btnSpotifyVolume.MinDelta = 1;
            this.btnSpotifyVolume.MinWheelDelta = 1;
            this.btnSpotifyVolume.Name = "btnSpotifyVolume";
            this.btnSpotifyVolume.Offset = 0;
            this.btnSpotifyVolume.Power = false;
            this.btnSpotifyVolume.RotateOnMouseClick = true;
            this.btnSpotifyVolume.RotateOnMouseDrag = true;
            this.btnSpotifyVolume.RotateOnMouseWheel = true;
            this.btnSpotifyVolume.Rotation = 0D;
            this.btnSpotifyVolume.ShowThrough = true;
            this.btnSpotifyVolume.Size = new System.Drawing.Size(75, 75);
            this.btnSpotifyVolume.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnSpotifyVolume.Step = 4D;
            this.btnSpotifyVolume.TabIndex = 29;
            this.btnSpotifyVolume.TabStop = false;
            this.btnSpotifyVolume.Text = "volumeknob";
            this.btnSpotifyVolume.TransparentColor = System.Drawing.Color.Empty;
            this.btnSpotifyVolume.WheelStep = 4D;
            this.btnSpotifyVolume.OnRotationChanged += new RotatablePictureBox.OnRotationChangedHandler(this.btnSpotifyVolume_OnRotationChanged);
            // 
            // btnLike
            // 
            this.btnLike.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLike.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnLike.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLike.BackgroundImage")));
            this.btnLike.BackgroundIndex = 0;
            this.btnLike.BackgroundText = null;
            this.btnLike.Checked = false;
            this.btnLike.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnLike.HasBackground = false;
            this.btnLike.HasCheckedState = false;
            this.btnLike.HasDownState = true;
            this.btnLike.Image = ((System.Drawing.Image)(resources.GetObject("btnLike.Image")));
            this.btnLike.LedColor = System.Drawing.Color.Cyan;
            this.btnLike.Location = new System.Drawing.Point(629, 429);
            this.btnLike.MaxDegrees = 360D;
            this.btnLike.MinDegreess = 0D;
            this.btnLike.MinDelta = 1;
            this.btnLike.MinWheelDelta = 1;
            this.btnLike.Name = "btnLike";
            this.btnLike.Offset = 0;
            this.btnLike.Power = false;
            this.btnLike.RotateOnMouseClick = false;
            this.btnLike.RotateOnMouseDrag = false;
            this.btnLike.RotateOnMouseWheel = false;
            this.btnLike.Rotation = 0D;
            this.btnLike.ShowThrough = false;
            this.btnLike.Size = new System.Drawing.Size(51, 36);
            this.btnLike.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnLike.Step = 1D;
            this.btnLike.TabIndex = 28;
            this.btnLike.TabStop = false;
            this.btnLike.Text = "like";
            this.btnLike.TransparentColor = System.Drawing.Color.Empty;
            this.btnLike.WheelStep = 5D;
            this.btnLike.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnLike_MouseUp);
            // 
            // btnShuffle
            // 
            this.btnShuffle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShuffle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnShuffle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShuffle.BackgroundImage")));
            this.btnShuffle.BackgroundIndex = 0;
            this.btnShuffle.BackgroundText = null;
            this.btnShuffle.Checked = false;
            this.btnShuffle.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnShuffle.HasBackground = false;
            this.btnShuffle.HasCheckedState = false;
            this.btnShuffle.HasDownState = true;
            this.btnShuffle.Image = ((System.Drawing.Image)(resources.GetObject("btnShuffle.Image")));
            this.btnShuffle.LedColor = System.Drawing.Color.Cyan;
            this.btnShuffle.Location = new System.Drawing.Point(344, 429);
            this.btnShuffle.MaxDegrees = 360D;
            this.btnShuffle.MinDegreess = 0D;
            this.btnShuffle.MinDelta = 1;
            this.btnShuffle.MinWheelDelta = 1;
            this.btnShuffle.Name = "btnShuffle";
            this.btnShuffle.Offset = 0;
            this.btnShuffle.Power = false;
            this.btnShuffle.RotateOnMouseClick = false;
            this.btnShuffle.RotateOnMouseDrag = false;
            this.btnShuffle.RotateOnMouseWheel = false;
            this.btnShuffle.Rotation = 0D;
            this.btnShuffle.ShowThrough = false;
            this.btnShuffle.Size = new System.Drawing.Size(51, 36);
            this.btnShuffle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnShuffle.Step = 1D;
            this.btnShuffle.TabIndex = 27;
            this.btnShuffle.TabStop = false;
            this.btnShuffle.Text = "shuffle";
            this.btnShuffle.TransparentColor = System.Drawing.Color.Empty;
            this.btnShuffle.WheelStep = 5D;
            this.btnShuffle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnShuffle_MouseUp);
            // 
            // btnRepeat
            // 
            this.btnRepeat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepeat.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnRepeat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRepeat.BackgroundImage")));
            this.btnRepeat.BackgroundIndex = 0;
            this.btnRepeat.BackgroundText = null;
            this.btnRepeat.Checked = false;
            this.btnRepeat.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnRepeat.HasBackground = false;
            this.btnRepeat.HasCheckedState = false;
            this.btnRepeat.HasDownState = true;
            this.btnRepeat.Image = ((System.Drawing.Image)(resources.GetObject("btnRepeat.Image")));
            this.btnRepeat.LedColor = System.Drawing.Color.Cyan;
            this.btnRepeat.Location = new System.Drawing.Point(572, 429);
            this.btnRepeat.MaxDegrees = 360D;
            this.btnRepeat.MinDegreess = 0D;
            this.btnRepeat.MinDelta = 1;
            this.btnRepeat.MinWheelDelta = 1;
            this.btnRepeat.Name = "btnRepeat";
            this.btnRepeat.Offset = 0;
            this.btnRepeat.Power = false;
            this.btnRepeat.RotateOnMouseClick = false;
            this.btnRepeat.RotateOnMouseDrag = false;
            this.btnRepeat.RotateOnMouseWheel = false;
            this.btnRepeat.Rotation = 0D;
            this.btnRepeat.ShowThrough = false;
            this.btnRepeat.Size = new System.Drawing.Size(51, 36);
            this.btnRepeat.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnRepeat.Step = 1D;
            this.btnRepeat.TabIndex = 26;
            this.btnRepeat.TabStop = false;
            this.btnRepeat.Text = "repeat";
            this.btnRepeat.TransparentColor = System.Drawing.Color.Empty;
            this.btnRepeat.WheelStep = 5D;
            this.btnRepeat.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRepeat_MouseUp);
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrev.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnPrev.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrev.BackgroundImage")));
            this.btnPrev.BackgroundIndex = 0;
            this.btnPrev.BackgroundText = null;
            this.btnPrev.Checked = false;
            this.btnPrev.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnPrev.HasBackground = false;
            this.btnPrev.HasCheckedState = false;
            this.btnPrev.HasDownState = true;
            this.btnPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnPrev.Image")));
            this.btnPrev.LedColor = System.Drawing.Color.Cyan;
            this.btnPrev.Location = new System.Drawing.Point(401, 429);
            this.btnPrev.MaxDegrees = 360D;
            this.btnPrev.MinDegreess = 0D;
            this.btnPrev.MinDelta = 1;
            this.btnPrev.MinWheelDelta = 1;
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Offset = 0;
            this.btnPrev.Power = false;
            this.btnPrev.RotateOnMouseClick = false;
            this.btnPrev.RotateOnMouseDrag = false;
            this.btnPrev.RotateOnMouseWheel = false;
            this.btnPrev.Rotation = 0D;
            this.btnPrev.ShowThrough = false;
            this.btnPrev.Size = new System.Drawing.Size(51, 36);
            this.btnPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPrev.Step = 1D;
            this.btnPrev.TabIndex = 25;
            this.btnPrev.TabStop = false;
            this.btnPrev.Text = "previous";
            this.btnPrev.TransparentColor = System.Drawing.Color.Empty;
            this.btnPrev.WheelStep = 5D;
            this.btnPrev.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPrev_MouseUp);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundIndex = 0;
            this.btnNext.BackgroundText = null;
            this.btnNext.Checked = false;
            this.btnNext.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnNext.HasBackground = false;
            this.btnNext.HasCheckedState = false;
            this.btnNext.HasDownState = true;
            this.btnNext.Image = ((System.Drawing.Image)(resources.GetObject("btnNext.Image")));
            this.btnNext.LedColor = System.Drawing.Color.Cyan;
            this.btnNext.Location = new System.Drawing.Point(515, 429);
            this.btnNext.MaxDegrees = 360D;
            this.btnNext.MinDegreess = 0D;
            this.btnNext.MinDelta = 1;
            this.btnNext.MinWheelDelta = 1;
            this.btnNext.Name = "btnNext";
            this.btnNext.Offset = 0;
            this.btnNext.Power = false;
            this.btnNext.RotateOnMouseClick = false;
            this.btnNext.RotateOnMouseDrag = false;
            this.btnNext.RotateOnMouseWheel = false;
            this.btnNext.Rotation = 0D;
            this.btnNext.ShowThrough = false;
            this.btnNext.Size = new System.Drawing.Size(51, 36);
            this.btnNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnNext.Step = 1D;
            this.btnNext.TabIndex = 24;
            this.btnNext.TabStop = false;
            this.btnNext.Text = "next";
            this.btnNext.TransparentColor = System.Drawing.Color.Empty;
            this.btnNext.WheelStep = 5D;
            this.btnNext.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseUp);
            // 
            // btnPlay
            // 
            this.btnPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPlay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnPlay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImage")));
            this.btnPlay.BackgroundIndex = 0;
            this.btnPlay.BackgroundText = null;
            this.btnPlay.Checked = false;
            this.btnPlay.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnPlay.HasBackground = false;
            this.btnPlay.HasCheckedState = false;
            this.btnPlay.HasDownState = true;
            this.btnPlay.Image = ((System.Drawing.Image)(resources.GetObject("btnPlay.Image")));
            this.btnPlay.LedColor = System.Drawing.Color.Cyan;
            this.btnPlay.Location = new System.Drawing.Point(458, 429);
            this.btnPlay.MaxDegrees = 360D;
            this.btnPlay.MinDegreess = 0D;
            this.btnPlay.MinDelta = 1;
            this.btnPlay.MinWheelDelta = 1;
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Offset = 0;
            this.btnPlay.Power = false;
            this.btnPlay.RotateOnMouseClick = false;
            this.btnPlay.RotateOnMouseDrag = false;
            this.btnPlay.RotateOnMouseWheel = false;
            this.btnPlay.Rotation = 0D;
            this.btnPlay.ShowThrough = false;
            this.btnPlay.Size = new System.Drawing.Size(51, 36);
            this.btnPlay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPlay.Step = 1D;
            this.btnPlay.TabIndex = 23;
            this.btnPlay.TabStop = false;
            this.btnPlay.Text = "play";
            this.btnPlay.TransparentColor = System.Drawing.Color.Empty;
            this.btnPlay.WheelStep = 5D;
            this.btnPlay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPlay_MouseUp);
            // 
            // btnSpotifyLink
            // 
            this.btnSpotifyLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSpotifyLink.AutoSize = true;
            this.btnSpotifyLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnSpotifyLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSpotifyLink.LinkColor = System.Drawing.Color.Cyan;
            this.btnSpotifyLink.Location = new System.Drawing.Point(517, 13);
            this.btnSpotifyLink.Name = "btnSpotifyLink";
            this.btnSpotifyLink.Size = new System.Drawing.Size(152, 13);
            this.btnSpotifyLink.TabIndex = 5;
            this.btnSpotifyLink.TabStop = true;
            this.btnSpotifyLink.Text = "http://127.0.0.1:{0}/index.html";
            this.btnSpotifyLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            // 
            // pnlMetaSpotify
            // 
            this.pnlMetaSpotify.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMetaSpotify.Artwork = null;
            this.pnlMetaSpotify.BackColor = System.Drawing.Color.Black;
            this.pnlMetaSpotify.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMetaSpotify.ContextUri = null;
            this.pnlMetaSpotify.Description = "";
            this.pnlMetaSpotify.DescriptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaSpotify.Favorite = false;
            this.pnlMetaSpotify.ForeColor = System.Drawing.Color.Cyan;
            this.pnlMetaSpotify.KeyId = null;
            this.pnlMetaSpotify.Location = new System.Drawing.Point(23, 344);
            this.pnlMetaSpotify.Name = "pnlMetaSpotify";
            this.pnlMetaSpotify.OwnerId = null;
            this.pnlMetaSpotify.Power = true;
            this.pnlMetaSpotify.Size = new System.Drawing.Size(486, 58);
            this.pnlMetaSpotify.SpotifyItemType = LibFSRadio.SpotifyItemType.Track;
            this.pnlMetaSpotify.TabIndex = 43;
            this.pnlMetaSpotify.Tags = "";
            this.pnlMetaSpotify.TagsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaSpotify.Title = "";
            this.pnlMetaSpotify.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaSpotify.Uri = null;
            this.pnlPlaylistsBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPlaylistsBackground.BackColor = System.Drawing.Color.Black;
            this.pnlPlaylistsBackground.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPlaylistsBackground.Location = new System.Drawing.Point(23, 30);
            this.pnlPlaylistsBackground.Name = "pnlPlaylistsBackground";
            this.pnlPlaylistsBackground.Size = new System.Drawing.Size(656, 302);
            this.pnlPlaylistsBackground.TabIndex = 46;
            // 
            // webView21
            // 
            this.webView21.AllowExternalDrop = false;
            this.webView21.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.webView21.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.webView21.CreationProperties = null;
            this.webView21.DefaultBackgroundColor = System.Drawing.SystemColors.Control;
            this.webView21.Location = new System.Drawing.Point(23, 30);
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size(656, 302);
            this.webView21.TabIndex = 0;
            this.webView21.Visible = false;
            this.webView21.ZoomFactor = 1D;
            // 
            // imageListSpotifyBig
            // 
            this.imageListSpotifyBig.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSpotifyBig.ImageSize = new System.Drawing.Size(192, 192);
            this.imageListSpotifyBig.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // contextMenuStripPlaylists
            // 
            this.contextMenuStripPlaylists.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playPlaylistToolStripMenuItem,
            this.followToolStripMenuItem2,
            this.toolStripMenuItem6});
            this.contextMenuStripPlaylists.Name = "contextMenuStripStations";
            this.contextMenuStripPlaylists.ShowCheckMargin = true;
            this.contextMenuStripPlaylists.ShowImageMargin = false;
            this.contextMenuStripPlaylists.Size = new System.Drawing.Size(110, 70);
            this.contextMenuStripPlaylists.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripPlaylists_Opening);
            // 
            // playPlaylistToolStripMenuItem
            // 
            this.playPlaylistToolStripMenuItem.Name = "playPlaylistToolStripMenuItem";
            this.playPlaylistToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.playPlaylistToolStripMenuItem.Text = "&Play";
            this.playPlaylistToolStripMenuItem.Click += new System.EventHandler(this.playPlaylistToolStripMenuItem_Click);
            // 
            // followToolStripMenuItem2
            // 
            this.followToolStripMenuItem2.Name = "followToolStripMenuItem2";
            this.followToolStripMenuItem2.Size = new System.Drawing.Size(109, 22);
            this.followToolStripMenuItem2.Text = "&Follow";
            this.followToolStripMenuItem2.Click += new System.EventHandler(this.followToolStripMenuItem2_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listPlaylistToolStripMenuItem,
            this.detailsPlaylistToolStripMenuItem,
            this.largeIconPlaylistsToolStripMenuItem,
            this.smallIconPlaylistsToolStripMenuItem,
            this.tilePlaylistsToolStripMenuItem});
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(109, 22);
            this.toolStripMenuItem6.Text = "&View";
            // 
            // listPlaylistToolStripMenuItem
            // 
            this.listPlaylistToolStripMenuItem.Name = "listPlaylistToolStripMenuItem";
            this.listPlaylistToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.listPlaylistToolStripMenuItem.Text = "&List";
            this.listPlaylistToolStripMenuItem.Click += new System.EventHandler(this.listPlaylistToolStripMenuItem_Click);
            // 
            // detailsPlaylistToolStripMenuItem
            // 
            this.detailsPlaylistToolStripMenuItem.Name = "detailsPlaylistToolStripMenuItem";
            this.detailsPlaylistToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.detailsPlaylistToolStripMenuItem.Text = "De&tails";
            this.detailsPlaylistToolStripMenuItem.Click += new System.EventHandler(this.detailsPlaylistToolStripMenuItem_Click);
            // 
            // largeIconPlaylistsToolStripMenuItem
            // 
            this.largeIconPlaylistsToolStripMenuItem.Name = "largeIconPlaylistsToolStripMenuItem";
            this.largeIconPlaylistsToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.largeIconPlaylistsToolStripMenuItem.Text = "Lar&ge Icon";
            this.largeIconPlaylistsToolStripMenuItem.Click += new System.EventHandler(this.largeIconPlaylistsToolStripMenuItem_Click);
            // 
            // smallIconPlaylistsToolStripMenuItem
            // 
            this.smallIconPlaylistsToolStripMenuItem.Name = "smallIconPlaylistsToolStripMenuItem";
            this.smallIconPlaylistsToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.smallIconPlaylistsToolStripMenuItem.Text = "S&mall Icon";
            this.smallIconPlaylistsToolStripMenuItem.Click += new System.EventHandler(this.smallIconPlaylistsToolStripMenuItem_Click);
            // 
            // tilePlaylistsToolStripMenuItem
            // 
            this.tilePlaylistsToolStripMenuItem.Name = "tilePlaylistsToolStripMenuItem";
            this.tilePlaylistsToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.tilePlaylistsToolStripMenuItem.Text = "&Tile";
            this.tilePlaylistsToolStripMenuItem.Click += new System.EventHandler(this.tilePlaylistsToolStripMenuItem_Click);
            // 
            // contextMenuStripStationList
            // 
            this.contextMenuStripStationList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem5,
            this.toolStripMenuItem12,
            this.toolStripMenuItem13});
            this.contextMenuStripStationList.Name = "contextMenuStripStations";
            this.contextMenuStripStationList.ShowCheckMargin = true;
            this.contextMenuStripStationList.ShowImageMargin = false;
            this.contextMenuStripStationList.Size = new System.Drawing.Size(148, 136);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem1.Text = "&Play";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem2.Text = "&Edit";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem3.Text = "&Delete";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem5.Text = "&Favorite";
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem12.Text = "&New Station...";
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem14,
            this.toolStripMenuItem15,
            this.toolStripMenuItem16,
            this.toolStripMenuItem17,
            this.toolStripMenuItem18});
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(147, 22);
            this.toolStripMenuItem13.Text = "&View";
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(129, 22);
            this.toolStripMenuItem14.Text = "&List";
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(129, 22);
            this.toolStripMenuItem15.Text = "De&tails";
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(129, 22);
            this.toolStripMenuItem16.Text = "Lar&ge Icon";
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(129, 22);
            this.toolStripMenuItem17.Text = "S&mall Icon";
            // 
            // toolStripMenuItem18
            // 
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            this.toolStripMenuItem18.Size = new System.Drawing.Size(129, 22);
            this.toolStripMenuItem18.Text = "&Tile";
            // 
            // loadPlaylistsTimer
            // 
            this.loadPlaylistsTimer.Tick += new System.EventHandler(this.loadPlaylistsTimer_Tick);
            // 
            // loadQueueTimer
            // 
            this.loadQueueTimer.Tick += new System.EventHandler(loadQueueTimer_Tick);
            // 
            // searchTimer
            // 
            this.searchTimer.Tick += new System.EventHandler(this.searchTimer_Tick);
            // 
            // searchItemsTimer
            // 
            this.searchItemsTimer.Tick += new System.EventHandler(this.searchItemsTimer_Tick);
            // 
            // contextMenuStripQueue
            // 
            this.contextMenuStripQueue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem2,
            this.likeToolStripMenuItem});
            this.contextMenuStripQueue.Name = "contextMenuStripQueue";
            this.contextMenuStripQueue.Size = new System.Drawing.Size(97, 48);
            this.contextMenuStripQueue.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripQueue_Opening);
            // 
            // playToolStripMenuItem2
            // 
            this.playToolStripMenuItem2.Name = "playToolStripMenuItem2";
            this.playToolStripMenuItem2.Size = new System.Drawing.Size(96, 22);
            this.playToolStripMenuItem2.Text = "&Play";
            this.playToolStripMenuItem2.Click += new System.EventHandler(this.playToolStripMenuItem2_Click);
            // 
            // likeToolStripMenuItem
            // 
            this.likeToolStripMenuItem.Name = "likeToolStripMenuItem";
            this.likeToolStripMenuItem.Size = new System.Drawing.Size(96, 22);
            this.likeToolStripMenuItem.Text = "&Like";
            this.likeToolStripMenuItem.Click += new System.EventHandler(this.likeToolStripMenuItem_Click);
            // 
            // contextMenuStripSearch
            // 
            this.contextMenuStripSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem3,
            this.followToolStripMenuItem});
            this.contextMenuStripSearch.Name = "contextMenuStripSearch";
            this.contextMenuStripSearch.Size = new System.Drawing.Size(110, 48);
            this.contextMenuStripSearch.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSearch_Opening);
            // 
            // playToolStripMenuItem3
            // 
            this.playToolStripMenuItem3.Name = "playToolStripMenuItem3";
            this.playToolStripMenuItem3.Size = new System.Drawing.Size(109, 22);
            this.playToolStripMenuItem3.Text = "&Play";
            this.playToolStripMenuItem3.Click += new System.EventHandler(this.playToolStripMenuItem3_Click);
            // 
            // followToolStripMenuItem
            // 
            this.followToolStripMenuItem.Name = "followToolStripMenuItem";
            this.followToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.followToolStripMenuItem.Text = "&Follow";
            this.followToolStripMenuItem.Click += new System.EventHandler(this.followToolStripMenuItem_Click);
            // 
            // contextMenuStripMap
            // 
            this.contextMenuStripMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem4,
            this.viewToolStripMenuItem4});
            this.contextMenuStripMap.Name = "contextMenuStrip3";
            this.contextMenuStripMap.ShowImageMargin = false;
            this.contextMenuStripMap.Size = new System.Drawing.Size(75, 48);
            this.contextMenuStripMap.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip3_Opening);
            // 
            // playToolStripMenuItem4
            // 
            this.playToolStripMenuItem4.Name = "playToolStripMenuItem4";
            this.playToolStripMenuItem4.Size = new System.Drawing.Size(74, 22);
            this.playToolStripMenuItem4.Text = "&Play";
            this.playToolStripMenuItem4.Click += new System.EventHandler(this.playToolStripMenuItem4_Click);
            // 
            // viewToolStripMenuItem4
            // 
            this.viewToolStripMenuItem4.Name = "viewToolStripMenuItem4";
            this.viewToolStripMenuItem4.Size = new System.Drawing.Size(74, 22);
            this.viewToolStripMenuItem4.Text = "&View";
            this.viewToolStripMenuItem4.Click += new System.EventHandler(this.viewToolStripMenuItem4_Click);
            // 
            // timerFlight
            // 
            this.timerFlight.Tick += new System.EventHandler(timerFlight_Tick);
            // 
            // timerSearchGps
            // 
            this.timerSearchGps.Tick += new System.EventHandler(this.timerSearchGps_Tick);
            // 
            // activeFlightsContextMenuStrip
            // 
            this.activeFlightsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.followFlightToolStripMenuItem,
            this.listenToolStripMenuItem,
            this.messageToolStripMenuItem,
            this.blockToolStripMenuItem});
            this.activeFlightsContextMenuStrip.Name = "activeFlightsContextMenuStrip";
            this.activeFlightsContextMenuStrip.Size = new System.Drawing.Size(143, 92);
            this.activeFlightsContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.activeFlightsContextMenuStrip_Opening);
            // 
            // followFlightToolStripMenuItem
            // 
            this.followFlightToolStripMenuItem.Name = "followFlightToolStripMenuItem";
            this.followFlightToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.followFlightToolStripMenuItem.Text = "&Follow Flight";
            this.followFlightToolStripMenuItem.Click += new System.EventHandler(this.followFlightToolStripMenuItem_Click);
            // 
            // listenToolStripMenuItem
            // 
            this.listenToolStripMenuItem.Name = "listenToolStripMenuItem";
            this.listenToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.listenToolStripMenuItem.Text = "&Listen";
            this.listenToolStripMenuItem.Click += new System.EventHandler(this.listenToolStripMenuItem_Click);
            // 
            // messageToolStripMenuItem
            // 
            this.messageToolStripMenuItem.Name = "messageToolStripMenuItem";
            this.messageToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.messageToolStripMenuItem.Text = "&Message";
            this.messageToolStripMenuItem.Click += new System.EventHandler(this.messageToolStripMenuItem_Click);
            // 
            // blockToolStripMenuItem
            // 
            this.blockToolStripMenuItem.Name = "blockToolStripMenuItem";
            this.blockToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.blockToolStripMenuItem.Text = "&Block";
            this.blockToolStripMenuItem.Click += new System.EventHandler(this.blockToolStripMenuItem_Click);
            // 
            // btnMail
            // 
            this.btnMail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMail.AutoStartAnimation = false;
            this.btnMail.Gif = "";
            this.btnMail.GifResource = "";
            this.btnMail.Location = new System.Drawing.Point(518, 368);
            this.btnMail.Name = "btnMail";
            this.btnMail.Size = new System.Drawing.Size(48, 30);
            this.btnMail.TabIndex = 51;
            this.btnMail.Text = "New Mail";
            this.btnMail.Visible = false;
            this.btnMail.Click += new System.EventHandler(this.btnMail_Click);
            // 
            // timerRadio
            // 
            this.timerRadio.Interval = 1000;
            this.timerRadio.Tick += new System.EventHandler(this.timerRadio_Tick);
            // 
            // contextMenuStripMap2
            // 
            this.contextMenuStripMap2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.weatherToolStripMenuItem});
            this.contextMenuStripMap2.Name = "contextMenuStrip1";
            this.contextMenuStripMap2.ShowImageMargin = false;
            this.contextMenuStripMap2.Size = new System.Drawing.Size(94, 26);
            // 
            // weatherToolStripMenuItem
            // 
            this.weatherToolStripMenuItem.Name = "weatherToolStripMenuItem";
            this.weatherToolStripMenuItem.Size = new System.Drawing.Size(93, 22);
            this.weatherToolStripMenuItem.Text = "&Weather";
            this.weatherToolStripMenuItem.Click += new System.EventHandler(this.weatherToolStripMenuItem_Click);
            // 
            // contextMenuStripBindings
            // 
            this.contextMenuStripBindings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBindingToolStripMenuItem,
            this.clearBindingToolStripMenuItem});
            this.contextMenuStripBindings.Name = "contextMenuStripBindings";
            this.contextMenuStripBindings.ShowImageMargin = false;
            this.contextMenuStripBindings.Size = new System.Drawing.Size(121, 48);
            this.contextMenuStripBindings.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripBindings_Opening);
            // 
            // addBindingToolStripMenuItem
            // 
            this.addBindingToolStripMenuItem.Name = "addBindingToolStripMenuItem";
            this.addBindingToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.addBindingToolStripMenuItem.Text = "&Add Binding";
            this.addBindingToolStripMenuItem.Click += new System.EventHandler(this.addBindingToolStripMenuItem_Click);
            // 
            // clearBindingToolStripMenuItem
            // 
            this.clearBindingToolStripMenuItem.Name = "clearBindingToolStripMenuItem";
            this.clearBindingToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.clearBindingToolStripMenuItem.Text = "&Clear Binding";
            this.clearBindingToolStripMenuItem.Click += new System.EventHandler(this.clearBindingToolStripMenuItem_Click);
            // 
            // FSRadioMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.ClientSize = new System.Drawing.Size(700, 605);
            this.Controls.Add(this.pnlRadio);
            this.Controls.Add(this.pnlSettings);
            this.Controls.Add(this.pnlGps);
            this.Controls.Add(this.pnlWeather);
            this.Controls.Add(this.pnlSearchGps);
            this.Controls.Add(this.pnlSpotify);
            this.Controls.Add(this.pnlReadMe);
            this.Controls.Add(this.btnMail);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.pnlDevices);
            this.Controls.Add(this.pnlFavorites);
            this.Controls.Add(this.pnlQueue);
            this.Controls.Add(this.pnlFooter);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.pnlDownloading);
            this.Controls.Add(this.pnlLicense);
            this.Controls.Add(this.pnlUpdate);
            this.Controls.Add(this.pnlAbout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(-10000, -10000);
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "FSRadioMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FSRadio";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.FSRadio_Shown);
            this.pnlSettings.ResumeLayout(false);
            this.tabControlSettings.ResumeLayout(false);
            this.tabMSFS.ResumeLayout(false);
            this.tabMSFS.PerformLayout();
            this.tabRadio.ResumeLayout(false);
            this.tabRadio.PerformLayout();
            this.tabSpotify.ResumeLayout(false);
            this.tabSpotify.PerformLayout();
            this.tabGps.ResumeLayout(false);
            this.tabGps.PerformLayout();
            this.tabJoystick.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panelBinding.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.tabFIP.ResumeLayout(false);
            this.tabFIP.PerformLayout();
            this.tabOther.ResumeLayout(false);
            this.tabOther.PerformLayout();
            this.contextMenuStripNotifyIcon.ResumeLayout(false);
            this.contextMenuStripStations.ResumeLayout(false);
            this.contextMenuStripFavorites.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.pnlFooter.ResumeLayout(false);
            this.pnlFooter.PerformLayout();
            this.pnlAbout.ResumeLayout(false);
            this.pnlAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pnlUpdate.ResumeLayout(false);
            this.pnlUpdate.PerformLayout();
            this.pnlLicense.ResumeLayout(false);
            this.pnlReadMe.ResumeLayout(false);
            this.pnlDownloading.ResumeLayout(false);
            this.pnlRadio.ResumeLayout(false);
            this.pnlRadio.PerformLayout();
            this.pnlEdit.ResumeLayout(false);
            this.pnlEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numElevation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLongitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLatitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBitRate)).EndInit();
            this.pnlGps.ResumeLayout(false);
            this.pnlGps.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.pnlDevices.ResumeLayout(false);
            this.pnlDevices.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictCurrentDevice)).EndInit();
            this.pnlQueue.ResumeLayout(false);
            this.pnlQueue.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            this.panel10.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.panel13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.webWeather)).EndInit();
            this.pnlWeather.ResumeLayout(false);
            this.pnlWeather.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictLoader2)).EndInit();
            this.panel7.ResumeLayout(false);
            this.pnlSearchGps.ResumeLayout(false);
            this.pnlSearchGps.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoader)).EndInit();
            this.pnlFavorites.ResumeLayout(false);
            this.pnlFavorites.PerformLayout();
            this.pnlSpotify.ResumeLayout(false);
            this.pnlSpotify.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).EndInit();
            this.contextMenuStripPlaylists.ResumeLayout(false);
            this.contextMenuStripStationList.ResumeLayout(false);
            this.contextMenuStripQueue.ResumeLayout(false);
            this.contextMenuStripSearch.ResumeLayout(false);
            this.contextMenuStripMap.ResumeLayout(false);
            this.activeFlightsContextMenuStrip.ResumeLayout(false);
            this.contextMenuStripMap2.ResumeLayout(false);
            this.contextMenuStripBindings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
