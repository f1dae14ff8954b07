/*
 * Sets layout, images, knob rotation limits and event handlers for the map, favorites, weather,
 * queue, devices and search panels; several hidden panels share one location and size, so they
 * stack on top of each other.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Microsoft.VisualBasic;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Svg;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using System;
using System.Net.Http;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;
using Unosquare.Labs.EmbedIO.Modules;
using RestSharp;
using System.Speech.Synthesis;
using System.Xml.Serialization;
using LibVLCSharp.Shared;
using LibVLCSharp.Shared.Structures;
using FSRadio.Properties;
using Microsoft.Web.WebView2.WinForms;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    { 
        #region Component Designer Code

        /// <summary>
        /// Every control used here must already be created before this runs, because it only sets
        /// properties on existing fields.
        /// </summary>
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSRadioMain));
            this.btnSearchGps.Location = new System.Drawing.Point(401, 429);
            this.btnSearchGps.MaxDegrees = 360D;
            this.btnSearchGps.MinDegreess = 0D;
            this.btnSearchGps.MinDelta = 1;
            this.btnSearchGps.MinWheelDelta = 1;
            this.btnSearchGps.Name = "btnSearchGps";
            this.btnSearchGps.Offset = 0;
            this.btnSearchGps.Power = false;
            this.btnSearchGps.RotateOnMouseClick = false;
            this.btnSearchGps.RotateOnMouseDrag = false;
            this.btnSearchGps.RotateOnMouseWheel = false;
            this.btnSearchGps.Rotation = 0D;
            this.btnSearchGps.ShowThrough = false;
            this.btnSearchGps.Size = new System.Drawing.Size(51, 36);
            this.btnSearchGps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnSearchGps.Step = 1D;
            this.btnSearchGps.TabIndex = 61;
            this.btnSearchGps.TabStop = false;
            this.btnSearchGps.Text = "search";
            this.btnSearchGps.TransparentColor = System.Drawing.Color.Empty;
            this.btnSearchGps.WheelStep = 5D;
            this.btnSearchGps.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnSearchGps_MouseDown);
            this.btnSearchGps.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnSearchGps_MouseUp);

            this.btnDeleteAllWaypoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteAllWaypoints.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnDeleteAllWaypoints.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteAllWaypoints.BackgroundImage")));
            this.btnDeleteAllWaypoints.BackgroundIndex = 0;
            this.btnDeleteAllWaypoints.BackgroundText = null;
            this.btnDeleteAllWaypoints.Checked = false;
            this.btnDeleteAllWaypoints.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnDeleteAllWaypoints.HasBackground = false;
            this.btnDeleteAllWaypoints.HasCheckedState = false;
            this.btnDeleteAllWaypoints.HasDownState = true;
            this.btnDeleteAllWaypoints.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteAllWaypoints.Image")));
            this.btnDeleteAllWaypoints.LedColor = System.Drawing.Color.Cyan;
            this.btnDeleteAllWaypoints.Location = new System.Drawing.Point(572, 429);
            this.btnDeleteAllWaypoints.MaxDegrees = 360D;
            this.btnDeleteAllWaypoints.MinDegreess = 0D;
            this.btnDeleteAllWaypoints.MinDelta = 1;
            this.btnDeleteAllWaypoints.MinWheelDelta = 1;
            this.btnDeleteAllWaypoints.Name = "btnDeleteAllWaypoints";
            this.btnDeleteAllWaypoints.Offset = 0;
            this.btnDeleteAllWaypoints.Power = false;
            this.btnDeleteAllWaypoints.RotateOnMouseClick = false;
            this.btnDeleteAllWaypoints.RotateOnMouseDrag = false;
            this.btnDeleteAllWaypoints.RotateOnMouseWheel = false;
            this.btnDeleteAllWaypoints.Rotation = 0D;
            this.btnDeleteAllWaypoints.ShowThrough = false;
            this.btnDeleteAllWaypoints.Size = new System.Drawing.Size(51, 36);
            this.btnDeleteAllWaypoints.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnDeleteAllWaypoints.Step = 1D;
            this.btnDeleteAllWaypoints.TabIndex = 60;
            this.btnDeleteAllWaypoints.TabStop = false;
            this.btnDeleteAllWaypoints.Text = "trash";
            this.btnDeleteAllWaypoints.TransparentColor = System.Drawing.Color.Empty;
            this.btnDeleteAllWaypoints.WheelStep = 5D;
            this.btnDeleteAllWaypoints.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnDeleteAllWaypoints_MouseUp);

            this.btnFollowFlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFollowFlight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnFollowFlight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFollowFlight.BackgroundImage")));
            this.btnFollowFlight.BackgroundIndex = 0;
            this.btnFollowFlight.BackgroundText = null;
            this.btnFollowFlight.Checked = false;
            this.btnFollowFlight.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnFollowFlight.HasBackground = false;
            this.btnFollowFlight.HasCheckedState = false;
            this.btnFollowFlight.HasDownState = true;
            this.btnFollowFlight.Image = ((System.Drawing.Image)(resources.GetObject("btnFollowFlight.Image")));
            this.btnFollowFlight.LedColor = System.Drawing.Color.Cyan;
            this.btnFollowFlight.Location = new System.Drawing.Point(344, 429);
            this.btnFollowFlight.MaxDegrees = 360D;
            this.btnFollowFlight.MinDegreess = 0D;
            this.btnFollowFlight.MinDelta = 1;
            this.btnFollowFlight.MinWheelDelta = 1;
            this.btnFollowFlight.Name = "btnFollowFlight";
            this.btnFollowFlight.Offset = 0;
            this.btnFollowFlight.Power = false;
            this.btnFollowFlight.RotateOnMouseClick = false;
            this.btnFollowFlight.RotateOnMouseDrag = false;
            this.btnFollowFlight.RotateOnMouseWheel = false;
            this.btnFollowFlight.Rotation = 0D;
            this.btnFollowFlight.ShowThrough = false;
            this.btnFollowFlight.Size = new System.Drawing.Size(51, 36);
            this.btnFollowFlight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnFollowFlight.Step = 1D;
            this.btnFollowFlight.TabIndex = 59;
            this.btnFollowFlight.TabStop = false;
            this.btnFollowFlight.Text = "target";
            this.btnFollowFlight.TransparentColor = System.Drawing.Color.Empty;
            this.btnFollowFlight.WheelStep = 5D;
            this.btnFollowFlight.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnFollowFlight_MouseUp);

            this.btnEraserTool.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEraserTool.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnEraserTool.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEraserTool.BackgroundImage")));
            this.btnEraserTool.BackgroundIndex = 0;
            this.btnEraserTool.BackgroundText = null;
            this.btnEraserTool.Checked = false;
            this.btnEraserTool.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnEraserTool.HasBackground = false;
            this.btnEraserTool.HasCheckedState = true;
            this.btnEraserTool.HasDownState = true;
            this.btnEraserTool.Image = ((System.Drawing.Image)(resources.GetObject("btnEraserTool.Image")));
            this.btnEraserTool.LedColor = System.Drawing.Color.Cyan;
            this.btnEraserTool.Location = new System.Drawing.Point(515, 429);
            this.btnEraserTool.MaxDegrees = 360D;
            this.btnEraserTool.MinDegreess = 0D;
            this.btnEraserTool.MinDelta = 1;
            this.btnEraserTool.MinWheelDelta = 1;
            this.btnEraserTool.Name = "btnEraserTool";
            this.btnEraserTool.Offset = 0;
            this.btnEraserTool.Power = false;
            this.btnEraserTool.RotateOnMouseClick = false;
            this.btnEraserTool.RotateOnMouseDrag = false;
            this.btnEraserTool.RotateOnMouseWheel = false;
            this.btnEraserTool.Rotation = 0D;
            this.btnEraserTool.ShowThrough = false;
            this.btnEraserTool.Size = new System.Drawing.Size(51, 36);
            this.btnEraserTool.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnEraserTool.Step = 1D;
            this.btnEraserTool.TabIndex = 58;
            this.btnEraserTool.TabStop = false;
            this.btnEraserTool.Text = "eraser";
            this.btnEraserTool.TransparentColor = System.Drawing.Color.Empty;
            this.btnEraserTool.WheelStep = 5D;
            this.btnEraserTool.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnEraserTool_MouseDown);

            this.btnWaypointTool.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWaypointTool.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnWaypointTool.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnWaypointTool.BackgroundImage")));
            this.btnWaypointTool.BackgroundIndex = 0;
            this.btnWaypointTool.BackgroundText = null;
            this.btnWaypointTool.Checked = false;
            this.btnWaypointTool.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnWaypointTool.HasBackground = false;
            this.btnWaypointTool.HasCheckedState = true;
            this.btnWaypointTool.HasDownState = true;
            this.btnWaypointTool.Image = ((System.Drawing.Image)(resources.GetObject("btnWaypointTool.Image")));
            this.btnWaypointTool.LedColor = System.Drawing.Color.Cyan;
            this.btnWaypointTool.Location = new System.Drawing.Point(458, 429);
            this.btnWaypointTool.MaxDegrees = 360D;
            this.btnWaypointTool.MinDegreess = 0D;
            this.btnWaypointTool.MinDelta = 1;
            this.btnWaypointTool.MinWheelDelta = 1;
            this.btnWaypointTool.Name = "btnWaypointTool";
            this.btnWaypointTool.Offset = 0;
            this.btnWaypointTool.Power = false;
            this.btnWaypointTool.RotateOnMouseClick = false;
            this.btnWaypointTool.RotateOnMouseDrag = false;
            this.btnWaypointTool.RotateOnMouseWheel = false;
            this.btnWaypointTool.Rotation = 0D;
            this.btnWaypointTool.ShowThrough = false;
            this.btnWaypointTool.Size = new System.Drawing.Size(51, 36);
            this.btnWaypointTool.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnWaypointTool.Step = 1D;
            this.btnWaypointTool.TabIndex = 57;
            this.btnWaypointTool.TabStop = false;
            this.btnWaypointTool.Text = "waypoint";
            this.btnWaypointTool.TransparentColor = System.Drawing.Color.Empty;
            this.btnWaypointTool.WheelStep = 5D;
            this.btnWaypointTool.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnWaypointTool_MouseDown);

            this.pnlMetaGps.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMetaGps.Artwork = null;
            this.pnlMetaGps.BackColor = System.Drawing.Color.Black;
            this.pnlMetaGps.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMetaGps.ContextUri = null;
            this.pnlMetaGps.Description = "";
            this.pnlMetaGps.DescriptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaGps.Favorite = false;
            this.pnlMetaGps.ForeColor = System.Drawing.Color.Cyan;
            this.pnlMetaGps.KeyId = null;
            this.pnlMetaGps.Location = new System.Drawing.Point(23, 344);
            this.pnlMetaGps.Name = "pnlMetaGps";
            this.pnlMetaGps.OwnerId = null;
            this.pnlMetaGps.Power = true;
            this.pnlMetaGps.Size = new System.Drawing.Size(486, 58);
            this.pnlMetaGps.SpotifyItemType = SpotifyItemType.Track;
            this.pnlMetaGps.TabIndex = 62;
            this.pnlMetaGps.Tags = "";
            this.pnlMetaGps.TagsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaGps.Title = "";
            this.pnlMetaGps.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMetaGps.Uri = null;
            this.panel5.BackColor = System.Drawing.Color.Black;
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel5.Controls.Add(this.panel12);
            this.panel5.Location = new System.Drawing.Point(23, 30);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(656, 302);
            this.panel5.TabIndex = 56;
            this.panel12.BackColor = System.Drawing.Color.Black;
            this.panel12.Controls.Add(this.lblActiveAircraft);
            this.panel12.Controls.Add(this.lstActiveFlights);
            this.panel12.Controls.Add(this.gMapControl1);
            this.panel12.Location = new System.Drawing.Point(0, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(656, 302);
            this.panel12.TabIndex = 8;
            this.lblActiveAircraft.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActiveAircraft.Location = new System.Drawing.Point(530, -2);
            this.lblActiveAircraft.Name = "lblActiveAircraft";
            this.lblActiveAircraft.Size = new System.Drawing.Size(117, 22);
            this.lblActiveAircraft.TabIndex = 57;
            this.lblActiveAircraft.Text = "Active Aircraft";
            this.lblActiveAircraft.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lstActiveFlights.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.lstActiveFlights.AutoScroll = true;
            this.lstActiveFlights.BackColor = System.Drawing.Color.Black;
            this.lstActiveFlights.DisplayMember = "";
            this.lstActiveFlights.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.lstActiveFlights.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstActiveFlights.ForeColor = System.Drawing.Color.White;
            this.lstActiveFlights.ItemHeight = -1;
            this.lstActiveFlights.Location = new System.Drawing.Point(530, 22);
            this.lstActiveFlights.Name = "lstActiveFlights";
            this.lstActiveFlights.SelectedIndex = -1;
            this.lstActiveFlights.SelectedItem = null;
            this.lstActiveFlights.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.lstActiveFlights.Size = new System.Drawing.Size(117, 272);
            this.lstActiveFlights.TabIndex = 56;
            this.lstActiveFlights.ValueMember = "";
            this.lstActiveFlights.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.lstActiveFlights_MouseDown);
            this.lstActiveFlights.SelectedIndexChanged += new System.EventHandler(this.lstActiveFlights_SelectedIndexChanged);
            this.gMapControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.gMapControl1.Bearing = 0F;
            this.gMapControl1.CanDragMap = true;
            this.gMapControl1.EmptyTileColor = System.Drawing.Color.Navy;
            this.gMapControl1.GrayScaleMode = false;
            this.gMapControl1.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.gMapControl1.LevelsKeepInMemory = 5;
            this.gMapControl1.Location = new System.Drawing.Point(0, 0);
            this.gMapControl1.MarkersEnabled = true;
            this.gMapControl1.MaxZoom = 18;
            this.gMapControl1.MinZoom = 2;
            this.gMapControl1.MouseWheelZoomEnabled = true;
            this.gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.gMapControl1.Name = "gMapControl1";
            this.gMapControl1.NegativeMode = false;
            this.gMapControl1.PolygonsEnabled = true;
            this.gMapControl1.RetryLoadTile = 0;
            this.gMapControl1.RoutesEnabled = true;
            this.gMapControl1.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gMapControl1.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.gMapControl1.ShowTileGridLines = false;
            this.gMapControl1.Size = new System.Drawing.Size(525, 300);
            this.gMapControl1.TabIndex = 55;
            this.gMapControl1.Zoom = 4D;
            this.gMapControl1.OnMapClick +=
                new GMap.NET.WindowsForms.MapClick(this.gMapControl1_OnMapClick);
            this.gMapControl1.OnMarkerClick +=
                new GMap.NET.WindowsForms.MarkerClick(this.gMapControl1_OnMarkerClick);
            this.gMapControl1.OnPositionChanged +=
                new GMap.NET.PositionChanged(this.gMapControl1_OnPositionChanged);
            this.gMapControl1.OnMapDrag +=
                new GMap.NET.MapDrag(this.gMapControl1_OnMapDrag);
            this.gMapControl1.OnMapZoomChanged +=
                new GMap.NET.MapZoomChanged(this.gMapControl1_OnMapZoomChanged);
            this.gMapControl1.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.gMapControl1_MouseDown);
            this.gMapControl1.MouseMove +=
                new System.Windows.Forms.MouseEventHandler(this.gMapControl1_MouseMove);
            this.gMapControl1.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.gMapControl1_MouseUp);
            this.label81.AutoSize = true;
            this.label81.Location = new System.Drawing.Point(23, 13);
            this.label81.Name = "label81";
            this.label81.Size = new System.Drawing.Size(29, 13);
            this.label81.TabIndex = 54;
            this.label81.Text = "GPS";

            this.btnGpsVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGpsVolume.BackColor = System.Drawing.Color.Transparent;
            this.btnGpsVolume.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGpsVolume.BackgroundImage")));
            this.btnGpsVolume.BackgroundIndex = 0;
            this.btnGpsVolume.BackgroundText = "volumescale";
            this.btnGpsVolume.Checked = false;
            this.btnGpsVolume.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnGpsVolume.Enabled = false;
            this.btnGpsVolume.HasBackground = true;
            this.btnGpsVolume.HasCheckedState = false;
            this.btnGpsVolume.HasDownState = false;
            this.btnGpsVolume.Image = ((System.Drawing.Image)(resources.GetObject("btnGpsVolume.Image")));
            this.btnGpsVolume.LedColor = System.Drawing.Color.Cyan;
            this.btnGpsVolume.Location = new System.Drawing.Point(123, 410);
            this.btnGpsVolume.MaxDegrees = 135D;
            this.btnGpsVolume.MinDegreess = -135D;
            this.btnGpsVolume.MinDelta = 1;
            this.btnGpsVolume.MinWheelDelta = 1;
            this.btnGpsVolume.Name = "btnGpsVolume";
            this.btnGpsVolume.Offset = 0;
            this.btnGpsVolume.Power = false;
            this.btnGpsVolume.RotateOnMouseClick = true;
            this.btnGpsVolume.RotateOnMouseDrag = true;
            this.btnGpsVolume.RotateOnMouseWheel = true;
            this.btnGpsVolume.Rotation = 0D;
            this.btnGpsVolume.ShowThrough = true;
            this.btnGpsVolume.Size = new System.Drawing.Size(75, 75);
            this.btnGpsVolume.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGpsVolume.Step = 4D;
            this.btnGpsVolume.TabIndex = 53;
            this.btnGpsVolume.TabStop = false;
            this.btnGpsVolume.Text = "volumeknob";
            this.btnGpsVolume.TransparentColor = System.Drawing.Color.Empty;
            this.btnGpsVolume.WheelStep = 4D;
            this.btnGpsVolume.OnRotationChanged +=
                new RotatablePictureBox.OnRotationChangedHandler(this.btnGpsVolume_OnRotationChanged);

            this.btnPowerGps.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPowerGps.BackgroundImage")));
            this.btnPowerGps.BackgroundIndex = 0;
            this.btnPowerGps.BackgroundText = null;
            this.btnPowerGps.Checked = false;
            this.btnPowerGps.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnPowerGps.HasBackground = false;
            this.btnPowerGps.HasCheckedState = false;
            this.btnPowerGps.HasDownState = true;
            this.btnPowerGps.Image = ((System.Drawing.Image)(resources.GetObject("btnPowerGps.Image")));
            this.btnPowerGps.LedColor = System.Drawing.Color.Cyan;
            this.btnPowerGps.Location = new System.Drawing.Point(23, 410);
            this.btnPowerGps.MaxDegrees = 360D;
            this.btnPowerGps.MinDegreess = 0D;
            this.btnPowerGps.MinDelta = 1;
            this.btnPowerGps.MinWheelDelta = 1;
            this.btnPowerGps.Name = "btnPowerGps";
            this.btnPowerGps.Offset = 0;
            this.btnPowerGps.Power = false;
            this.btnPowerGps.RotateOnMouseClick = false;
            this.btnPowerGps.RotateOnMouseDrag = false;
            this.btnPowerGps.RotateOnMouseWheel = false;
            this.btnPowerGps.Rotation = 0D;
            this.btnPowerGps.ShowThrough = false;
            this.btnPowerGps.Size = new System.Drawing.Size(75, 75);
            this.btnPowerGps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPowerGps.Step = 1D;
            this.btnPowerGps.TabIndex = 52;
            this.btnPowerGps.Text = "power";
            this.btnPowerGps.TransparentColor = System.Drawing.Color.Empty;
            this.btnPowerGps.WheelStep = 5D;
            this.btnPowerGps.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnPower_MouseUp);

            this.btnGpsSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGpsSelect.BackColor = System.Drawing.Color.Transparent;
            this.btnGpsSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGpsSelect.BackgroundImage")));
            this.btnGpsSelect.BackgroundIndex = 0;
            this.btnGpsSelect.BackgroundText = "modescale";
            this.btnGpsSelect.Checked = false;
            this.btnGpsSelect.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnGpsSelect.HasBackground = true;
            this.btnGpsSelect.HasCheckedState = false;
            this.btnGpsSelect.HasDownState = false;
            this.btnGpsSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnGpsSelect.Image")));
            this.btnGpsSelect.LedColor = System.Drawing.Color.Cyan;
            this.btnGpsSelect.Location = new System.Drawing.Point(218, 410);
            this.btnGpsSelect.MaxDegrees = 60D;
            this.btnGpsSelect.MinDegreess = -60D;
            this.btnGpsSelect.MinDelta = 1;
            this.btnGpsSelect.MinWheelDelta = 1;
            this.btnGpsSelect.Name = "btnGpsSelect";
            this.btnGpsSelect.Offset = 0;
            this.btnGpsSelect.Power = false;
            this.btnGpsSelect.RotateOnMouseClick = true;
            this.btnGpsSelect.RotateOnMouseDrag = true;
            this.btnGpsSelect.RotateOnMouseWheel = true;
            this.btnGpsSelect.Rotation = 0D;
            this.btnGpsSelect.ShowThrough = true;
            this.btnGpsSelect.Size = new System.Drawing.Size(75, 75);
            this.btnGpsSelect.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnGpsSelect.Step = 60D;
            this.btnGpsSelect.TabIndex = 51;
            this.btnGpsSelect.TabStop = false;
            this.btnGpsSelect.Text = "rangeknob";
            this.btnGpsSelect.TransparentColor = System.Drawing.Color.Empty;
            this.btnGpsSelect.WheelStep = 60D;
            this.btnGpsSelect.OnRotationChanged +=
                new RotatablePictureBox.OnRotationChangedHandler(this.btnRadioSelect_OnRotationChanged);

            this.btnGpsLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGpsLink.AutoSize = true;
            this.btnGpsLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGpsLink.LinkColor = System.Drawing.Color.Cyan;
            this.btnGpsLink.Location = new System.Drawing.Point(517, 13);
            this.btnGpsLink.Name = "btnGpsLink";
            this.btnGpsLink.Size = new System.Drawing.Size(152, 13);
            this.btnGpsLink.TabIndex = 11;
            this.btnGpsLink.TabStop = true;
            this.btnGpsLink.Text = "http://127.0.0.1:{0}/index.html";
            this.btnGpsLink.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnRadioLink_LinkClicked);
            this.btnRadioLink2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRadioLink2.AutoSize = true;
            this.btnRadioLink2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRadioLink2.LinkColor = System.Drawing.Color.Cyan;
            this.btnRadioLink2.Location = new System.Drawing.Point(517, 13);
            this.btnRadioLink2.Name = "btnRadioLink2";
            this.btnRadioLink2.Size = new System.Drawing.Size(152, 13);
            this.btnRadioLink2.TabIndex = 11;
            this.btnRadioLink2.TabStop = true;
            this.btnRadioLink2.Text = "http://127.0.0.1:{0}/index.html";
            this.btnRadioLink2.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnRadioLink_LinkClicked);
            this.pnlDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDevices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.pnlDevices.Controls.Add(this.lblDevices);
            this.pnlDevices.Controls.Add(this.btnSpotifyLink2);
            this.pnlDevices.Controls.Add(this.panel8);
            this.pnlDevices.ForeColor = System.Drawing.Color.White;
            this.pnlDevices.Location = new System.Drawing.Point(0, 24);
            this.pnlDevices.Name = "pnlDevices";
            this.pnlDevices.Size = new System.Drawing.Size(700, 340);
            this.pnlDevices.TabIndex = 23;
            this.pnlDevices.Visible = false;
            this.lblDevices.AutoSize = true;
            this.lblDevices.Location = new System.Drawing.Point(23, 13);
            this.lblDevices.Name = "lblDevices";
            this.lblDevices.Size = new System.Drawing.Size(46, 13);
            this.lblDevices.TabIndex = 9;
            this.lblDevices.Text = "Devices";
            this.btnSpotifyLink2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSpotifyLink2.AutoSize = true;
            this.btnSpotifyLink2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnSpotifyLink2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSpotifyLink2.LinkColor = System.Drawing.Color.Cyan;
            this.btnSpotifyLink2.Location = new System.Drawing.Point(517, 13);
            this.btnSpotifyLink2.Name = "btnSpotifyLink2";
            this.btnSpotifyLink2.Size = new System.Drawing.Size(152, 13);
            this.btnSpotifyLink2.TabIndex = 5;
            this.btnSpotifyLink2.TabStop = true;
            this.btnSpotifyLink2.Text = "http://127.0.0.1:{0}/index.html";
            this.btnSpotifyLink2.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            this.panel8.BackColor = System.Drawing.Color.Black;
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel8.Controls.Add(this.panel1);
            this.panel8.Location = new System.Drawing.Point(23, 30);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(656, 302);
            this.panel8.TabIndex = 8;
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Controls.Add(this.lstDevices);
            this.panel1.Controls.Add(this.lblCurrentDevice);
            this.panel1.Controls.Add(this.pictCurrentDevice);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(652, 298);
            this.panel1.TabIndex = 6;
            this.lstDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.lstDevices.AutoScroll = true;
            this.lstDevices.Location = new System.Drawing.Point(9, 72);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.Size = new System.Drawing.Size(634, 215);
            this.lstDevices.TabIndex = 2;
            this.lblCurrentDevice.AutoSize = true;
            this.lblCurrentDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentDevice.Location = new System.Drawing.Point(69, 26);
            this.lblCurrentDevice.Name = "lblCurrentDevice";
            this.lblCurrentDevice.Size = new System.Drawing.Size(90, 18);
            this.lblCurrentDevice.TabIndex = 1;
            this.lblCurrentDevice.Text = "Listening On";
            this.pictCurrentDevice.Location = new System.Drawing.Point(9, 9);
            this.pictCurrentDevice.Name = "pictCurrentDevice";
            this.pictCurrentDevice.Size = new System.Drawing.Size(50, 50);
            this.pictCurrentDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictCurrentDevice.TabIndex = 0;
            this.pictCurrentDevice.TabStop = false;
            this.pnlQueue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlQueue.Controls.Add(this.lblQueue);
            this.pnlQueue.Controls.Add(this.btnSpotifyLink3);
            this.pnlQueue.Controls.Add(this.panel9);
            this.pnlQueue.ForeColor = System.Drawing.Color.White;
            this.pnlQueue.Location = new System.Drawing.Point(0, 24);
            this.pnlQueue.Name = "pnlQueue";
            this.pnlQueue.Size = new System.Drawing.Size(700, 340);
            this.pnlQueue.TabIndex = 23;
            this.pnlQueue.Visible = false;
            this.lblQueue.AutoSize = true;
            this.lblQueue.Location = new System.Drawing.Point(23, 13);
            this.lblQueue.Name = "lblQueue";
            this.lblQueue.Size = new System.Drawing.Size(39, 13);
            this.lblQueue.TabIndex = 1;
            this.lblQueue.Text = "Queue";
            this.btnSpotifyLink3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSpotifyLink3.AutoSize = true;
            this.btnSpotifyLink3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnSpotifyLink3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSpotifyLink3.LinkColor = System.Drawing.Color.Cyan;
            this.btnSpotifyLink3.Location = new System.Drawing.Point(517, 13);
            this.btnSpotifyLink3.Name = "btnSpotifyLink3";
            this.btnSpotifyLink3.Size = new System.Drawing.Size(152, 13);
            this.btnSpotifyLink3.TabIndex = 5;
            this.btnSpotifyLink3.TabStop = true;
            this.btnSpotifyLink3.Text = "http://127.0.0.1:{0}/index.html";
            this.btnSpotifyLink3.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            this.panel9.BackColor = System.Drawing.Color.Black;
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel9.Controls.Add(this.panel2);
            this.panel9.Location = new System.Drawing.Point(23, 30);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(656, 302);
            this.panel9.TabIndex = 8;
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Controls.Add(this.pnlQueueItems);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(652, 298);
            this.panel2.TabIndex = 7;
            this.pnlQueueItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlQueueItems.AutoScroll = true;
            this.pnlQueueItems.Location = new System.Drawing.Point(9, 11);
            this.pnlQueueItems.Name = "pnlQueueItems";
            this.pnlQueueItems.Size = new System.Drawing.Size(634, 276);
            this.pnlQueueItems.TabIndex = 2;
            this.pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearch.Controls.Add(this.lblSearch);
            this.pnlSearch.Controls.Add(this.btnSpotifyLink4);
            this.pnlSearch.Controls.Add(this.panel10);
            this.pnlSearch.ForeColor = System.Drawing.Color.White;
            this.pnlSearch.Location = new System.Drawing.Point(0, 24);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(700, 340);
            this.pnlSearch.TabIndex = 23;
            this.pnlSearch.Visible = false;
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(23, 13);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(41, 13);
            this.lblSearch.TabIndex = 9;
            this.lblSearch.Text = "Search";
            this.btnSpotifyLink4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSpotifyLink4.AutoSize = true;
            this.btnSpotifyLink4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnSpotifyLink4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSpotifyLink4.LinkColor = System.Drawing.Color.Cyan;
            this.btnSpotifyLink4.Location = new System.Drawing.Point(517, 13);
            this.btnSpotifyLink4.Name = "btnSpotifyLink4";
            this.btnSpotifyLink4.Size = new System.Drawing.Size(152, 13);
            this.btnSpotifyLink4.TabIndex = 5;
            this.btnSpotifyLink4.TabStop = true;
            this.btnSpotifyLink4.Text = "http://127.0.0.1:{0}/index.html";
            this.btnSpotifyLink4.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            this.panel10.BackColor = System.Drawing.Color.Black;
            this.panel10.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel10.Controls.Add(this.panel3);
            this.panel10.Location = new System.Drawing.Point(23, 30);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(656, 302);
            this.panel10.TabIndex = 8;
            this.panel3.BackColor = System.Drawing.Color.Black;
            this.panel3.Controls.Add(this.tbSearch);
            this.panel3.Controls.Add(this.pnlSearchItems);
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(652, 328);
            this.panel3.TabIndex = 8;
            this.tbSearch.AcceptsReturn = true;
            this.tbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbSearch.Location = new System.Drawing.Point(9, 14);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(634, 20);
            this.tbSearch.TabIndex = 3;
            this.tbSearch.ReturnPressed +=
                new System.Windows.Forms.KeyEventHandler(this.tbSearch_ReturnPressed);
            this.tbSearch.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.tbSearch_KeyDown);
            this.pnlSearchItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearchItems.AutoScroll = true;
            this.pnlSearchItems.Location = new System.Drawing.Point(9, 48);
            this.pnlSearchItems.Name = "pnlSearchItems";
            this.pnlSearchItems.Size = new System.Drawing.Size(634, 269);
            this.pnlSearchItems.TabIndex = 2;
            this.panel6.BackColor = System.Drawing.Color.Black;
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel6.Controls.Add(this.panel11);
            this.panel6.Location = new System.Drawing.Point(23, 30);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(656, 302);
            this.panel6.TabIndex = 8;
            this.panel11.BackColor = System.Drawing.Color.Black;
            this.panel11.Controls.Add(btnSearchGps2);
            this.panel11.Controls.Add(tbSearchGps);
            this.panel11.Controls.Add(pnlSearchGpsItems);
            this.panel11.Location = new System.Drawing.Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(656, 302);
            this.panel11.TabIndex = 8;
            this.btnSearchGps2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSearchGps2.Image =
                global::FSRadio.Properties.Resources.search;
            this.btnSearchGps2.Location = new System.Drawing.Point(605, 7);
            this.btnSearchGps2.Name = "btnSearchGps2";
            this.btnSearchGps2.Size = new System.Drawing.Size(32, 32);
            this.btnSearchGps2.TabIndex = 21;
            this.btnSearchGps2.UseVisualStyleBackColor = true;
            this.btnSearchGps2.Click +=
                new System.EventHandler(this.btnSearchGps2_Click);
            this.tbSearchGps.AcceptsReturn = true;
            this.tbSearchGps.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSearchGps.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbSearchGps.Location = new System.Drawing.Point(9, 14);
            this.tbSearchGps.Name = "tbSearchGps";
            this.tbSearchGps.Size = new System.Drawing.Size(589, 20);
            this.tbSearchGps.TabIndex = 3;
            this.tbSearchGps.ReturnPressed +=
                new System.Windows.Forms.KeyEventHandler(this.tbSearchGps_ReturnPressed);
            this.tbSearchGps.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.tbSearchGps_KeyDown);
            this.pnlSearchGpsItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearchGpsItems.AutoScroll = true;
            this.pnlSearchGpsItems.Location = new System.Drawing.Point(9, 48);
            this.pnlSearchGpsItems.Name = "pnlSearchGpsItems";
            this.pnlSearchGpsItems.Size = new System.Drawing.Size(632, 235);
            this.pnlSearchGpsItems.TabIndex = 2;
            this.panel13.BackColor = System.Drawing.Color.Black;
            this.panel13.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel13.Controls.Add(this.webWeather);
            this.panel13.Location = new System.Drawing.Point(23, 30);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(656, 302);
            this.panel13.TabIndex = 8;
            this.webWeather.AllowExternalDrop = false;
            this.webWeather.CreationProperties = null;
            this.webWeather.DefaultBackgroundColor = System.Drawing.Color.Black;
            this.webWeather.Location = new System.Drawing.Point(0, 0);
            this.webWeather.MinimumSize = new System.Drawing.Size(20, 20);
            this.webWeather.Name = "webWeather";
            this.webWeather.Size = new System.Drawing.Size(652, 298);
            this.webWeather.TabIndex = 0;
            this.webWeather.ZoomFactor = 1D;
            this.pnlWeather.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWeather.Controls.Add(this.pictLoader2);
            this.pnlWeather.Controls.Add(this.lblWeatherTitle);
            this.pnlWeather.Controls.Add(this.btnGpsLink3);
            this.pnlWeather.Controls.Add(this.panel13);
            this.pnlWeather.ForeColor = System.Drawing.Color.White;
            this.pnlWeather.Location = new System.Drawing.Point(0, 24);
            this.pnlWeather.Name = "pnlWeather";
            this.pnlWeather.Size = new System.Drawing.Size(700, 340);
            this.pnlWeather.TabIndex = 23;
            this.pnlWeather.Visible = false;
            this.pictLoader2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictLoader2.BackColor = System.Drawing.Color.Black;
            this.pictLoader2.Image = global::FSRadio.Properties.Resources.Spinner;
            this.pictLoader2.InitialImage = global::FSRadio.Properties.Resources.Spinner;
            this.pictLoader2.Location = new System.Drawing.Point(313, 137);
            this.pictLoader2.Name = "pictLoader2";
            this.pictLoader2.Size = new System.Drawing.Size(74, 66);
            this.pictLoader2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictLoader2.TabIndex = 12;
            this.pictLoader2.TabStop = false;
            this.pictLoader2.Visible = false;
            this.lblWeatherTitle.AutoSize = true;
            this.lblWeatherTitle.Location = new System.Drawing.Point(23, 13);
            this.lblWeatherTitle.Name = "lblWeatherTitle";
            this.lblWeatherTitle.Size = new System.Drawing.Size(45, 13);
            this.lblWeatherTitle.TabIndex = 11;
            this.lblWeatherTitle.Text = "METAR";
            this.btnGpsLink3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGpsLink3.AutoSize = true;
            this.btnGpsLink3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnGpsLink3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGpsLink3.LinkColor = System.Drawing.Color.Cyan;
            this.btnGpsLink3.Location = new System.Drawing.Point(517, 13);
            this.btnGpsLink3.Name = "btnGpsLink3";
            this.btnGpsLink3.Size = new System.Drawing.Size(152, 13);
            this.btnGpsLink3.TabIndex = 10;
            this.btnGpsLink3.TabStop = true;
            this.btnGpsLink3.Text = "http://127.0.0.1:{0}/index.html";
            this.btnGpsLink3.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            this.panel7.BackColor = System.Drawing.Color.Black;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Controls.Add(this.lstFavorites);
            this.panel7.Location = new System.Drawing.Point(23, 30);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(656, 302);
            this.panel7.TabIndex = 8;
            this.lstFavorites.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lstFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFavorites.AutoArrange = false;
            this.lstFavorites.BackColor = System.Drawing.Color.Black;
            this.lstFavorites.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstFavorites.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[] {
                    columnHeader8,
                    columnHeader9,
                    columnHeader10,
                    columnHeader11,
                    columnHeader12,
                    columnHeader13,
                    columnHeader14
                });
            this.lstFavorites.FullRowSelect = true;
            this.lstFavorites.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstFavorites.HideSelection = false;
            this.lstFavorites.LargeImageList = this.imageListRadio;
            this.lstFavorites.Location = new System.Drawing.Point(0, 0);
            this.lstFavorites.MultiSelect = false;
            this.lstFavorites.Name = "lstFavorites";
            this.lstFavorites.OwnerDraw = true;
            this.lstFavorites.Size = new System.Drawing.Size(652, 298);
            this.lstFavorites.SmallImageList = this.imageListRadioSm;
            this.lstFavorites.TabIndex = 0;
            this.lstFavorites.UseCompatibleStateImageBehavior = false;
            this.lstFavorites.View = System.Windows.Forms.View.Details;
            this.lstFavorites.DrawColumnHeader +=
                new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lstRadio_DrawColumnHeader);
            this.lstFavorites.DrawItem +=
                new System.Windows.Forms.DrawListViewItemEventHandler(this.lstRadio_DrawItem);
            this.lstFavorites.DrawSubItem +=
                new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lstRadio_DrawSubItem);
            this.lstFavorites.DoubleClick +=
                new System.EventHandler(this.lstFavorites_DoubleClick);
            this.lstFavorites.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.lstFavorites_KeyDown);
            this.lstFavorites.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.lstFavorites_MouseClick);
            this.columnHeader8.Text = "Name";
            this.columnHeader8.Width = 200;
            this.columnHeader9.Text = "Distance";
            this.columnHeader10.Text = "Country";
            this.columnHeader10.Width = 100;
            this.columnHeader11.Text = "State";
            this.columnHeader11.Width = 85;
            this.columnHeader12.Text = "City";
            this.columnHeader12.Width = 100;
            this.columnHeader13.Text = "Language";
            this.columnHeader13.Width = 75;
            this.columnHeader14.Text = "Tags";
            this.columnHeader14.Width = 200;
            this.pnlSearchGps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearchGps.Controls.Add(this.picLoader);
            this.pnlSearchGps.Controls.Add(this.label83);
            this.pnlSearchGps.Controls.Add(this.btnGpsLink2);
            this.pnlSearchGps.Controls.Add(this.panel6);
            this.pnlSearchGps.ForeColor = System.Drawing.Color.White;
            this.pnlSearchGps.Location = new System.Drawing.Point(0, 24);
            this.pnlSearchGps.Name = "pnlSearchGps";
            this.pnlSearchGps.Size = new System.Drawing.Size(700, 340);
            this.pnlSearchGps.TabIndex = 23;
            this.pnlSearchGps.Visible = false;
            this.picLoader.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.picLoader.BackColor = System.Drawing.Color.Black;
            this.picLoader.Image = global::FSRadio.Properties.Resources.Spinner;
            this.picLoader.InitialImage = global::FSRadio.Properties.Resources.Spinner;
            this.picLoader.Location = new System.Drawing.Point(313, 137);
            this.picLoader.Name = "picLoader";
            this.picLoader.Size = new System.Drawing.Size(74, 66);
            this.picLoader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLoader.TabIndex = 10;
            this.picLoader.TabStop = false;
            this.picLoader.Visible = false;
            this.label83.AutoSize = true;
            this.label83.Location = new System.Drawing.Point(23, 13);
            this.label83.Name = "label83";
            this.label83.Size = new System.Drawing.Size(41, 13);
            this.label83.TabIndex = 9;
            this.label83.Text = "Search";
            this.btnGpsLink2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGpsLink2.AutoSize = true;
            this.btnGpsLink2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.btnGpsLink2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGpsLink2.LinkColor = System.Drawing.Color.Cyan;
            this.btnGpsLink2.Location = new System.Drawing.Point(517, 13);
            this.btnGpsLink2.Name = "btnGpsLink2";
            this.btnGpsLink2.Size = new System.Drawing.Size(152, 13);
            this.btnGpsLink2.TabIndex = 5;
            this.btnGpsLink2.TabStop = true;
            this.btnGpsLink2.Text = "http://127.0.0.1:{0}/index.html";
            this.btnGpsLink2.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSpotifyLink_LinkClicked);
            this.pnlFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFavorites.Controls.Add(this.lblFavorites);
            this.pnlFavorites.Controls.Add(this.btnRadioLink2);
            this.pnlFavorites.Controls.Add(this.panel7);
            this.pnlFavorites.ForeColor = System.Drawing.Color.White;
            this.pnlFavorites.Location = new System.Drawing.Point(0, 24);
            this.pnlFavorites.Name = "pnlFavorites";
            this.pnlFavorites.Size = new System.Drawing.Size(700, 340);
            this.pnlFavorites.TabIndex = 23;
            this.pnlFavorites.Visible = false;
            this.lblFavorites.AutoSize = true;
            this.lblFavorites.Location = new System.Drawing.Point(23, 13);
            this.lblFavorites.Name = "lblFavorites";
            this.lblFavorites.Size = new System.Drawing.Size(50, 13);
            this.lblFavorites.TabIndex = 1;
            this.lblFavorites.Text = "Favorites";
            this.pnlSpotify.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSpotify.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.pnlSpotify.Controls.Add(this.lblSpotifyNotConfigured);
            this.pnlSpotify.Controls.Add(this.btnPowerSpotify);
            this.pnlSpotify.Controls.Add(this.scrollPosition);
            this.pnlSpotify.Controls.Add(this.btnQueue);
            this.pnlSpotify.Controls.Add(this.btnDevices);
            this.pnlSpotify.Controls.Add(this.btnSearch);
            this.pnlSpotify.Controls.Add(this.progressBarLoadPlaylists);
            this.pnlSpotify.Controls.Add(this.btnRefreshPlaylists);
            this.pnlSpotify.Controls.Add(this.lblPlaylistsAndAlbums);
            this.pnlSpotify.Controls.Add(this.lstPlaylists);
            this.pnlSpotify.Controls.Add(this.btnSpotifySelect);
            this.pnlSpotify.Controls.Add(this.btnSpotifyVolume);
            this.pnlSpotify.Controls.Add(this.btnLike);
            this.pnlSpotify.Controls.Add(this.btnShuffle);
            this.pnlSpotify.Controls.Add(this.btnRepeat);
            this.pnlSpotify.Controls.Add(this.btnPrev);
            this.pnlSpotify.Controls.Add(this.btnNext);
            this.pnlSpotify.Controls.Add(this.btnPlay);
            this.pnlSpotify.Controls.Add(this.btnSpotifyLink);
            this.pnlSpotify.Controls.Add(this.pnlMetaSpotify);
            this.pnlSpotify.Controls.Add(this.pnlPlaylistsBackground);
            this.pnlSpotify.Controls.Add(this.webView21);
            this.pnlSpotify.ForeColor = System.Drawing.Color.White;
            this.pnlSpotify.Location = new System.Drawing.Point(0, 24);
            this.pnlSpotify.Name = "pnlSpotify";
            this.pnlSpotify.Size = new System.Drawing.Size(697, 497);
            this.pnlSpotify.TabIndex = 1;
            this.pnlSpotify.Visible = false;
            this.lblSpotifyNotConfigured.AutoSize = true;
            this.lblSpotifyNotConfigured.BackColor = System.Drawing.Color.Black;
            this.lblSpotifyNotConfigured.Location = new System.Drawing.Point(205, 155);
            this.lblSpotifyNotConfigured.Name = "lblSpotifyNotConfigured";
            this.lblSpotifyNotConfigured.Size = new System.Drawing.Size(275, 26);
            this.lblSpotifyNotConfigured.TabIndex = 0;
            this.lblSpotifyNotConfigured.Text = "Spotify is not configured.\r\nTo use Spotify you must configure Spotify in the Setti" +
    "ngs.";
            this.lblSpotifyNotConfigured.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSpotifyNotConfigured.Visible = false;

            this.btnPowerSpotify.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPowerSpotify.BackgroundImage")));
            this.btnPowerSpotify.BackgroundIndex = 0;
            this.btnPowerSpotify.BackgroundText = null;
            this.btnPowerSpotify.Checked = false;
            this.btnPowerSpotify.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnPowerSpotify.HasBackground = false;
            this.btnPowerSpotify.HasCheckedState = false;
            this.btnPowerSpotify.HasDownState = true;
            this.btnPowerSpotify.Image = ((System.Drawing.Image)(resources.GetObject("btnPowerSpotify.Image")));
            this.btnPowerSpotify.LedColor = System.Drawing.Color.Cyan;
            this.btnPowerSpotify.Location = new System.Drawing.Point(23, 410);
            this.btnPowerSpotify.MaxDegrees = 360D;
            this.btnPowerSpotify.MinDegreess = 0D;
            this.btnPowerSpotify.MinDelta = 1;
            this.btnPowerSpotify.MinWheelDelta = 1;
            this.btnPowerSpotify.Name = "btnPowerSpotify";
            this.btnPowerSpotify.Offset = 0;
            this.btnPowerSpotify.Power = false;
            this.btnPowerSpotify.RotateOnMouseClick = false;
            this.btnPowerSpotify.RotateOnMouseDrag = false;
            this.btnPowerSpotify.RotateOnMouseWheel = false;
            this.btnPowerSpotify.Rotation = 0D;
            this.btnPowerSpotify.ShowThrough = false;
            this.btnPowerSpotify.Size = new System.Drawing.Size(75, 75);
            this.btnPowerSpotify.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnPowerSpotify.Step = 1D;
            this.btnPowerSpotify.TabIndex = 50;
            this.btnPowerSpotify.Text = "power";
            this.btnPowerSpotify.TransparentColor = System.Drawing.Color.Empty;
            this.btnPowerSpotify.WheelStep = 5D;
            this.btnPowerSpotify.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnPower_MouseUp);

            this.scrollPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollPosition.BorderColor = System.Drawing.Color.Black;
            this.scrollPosition.Enabled = false;
            this.scrollPosition.ForeColor = System.Drawing.Color.Cyan;
            this.scrollPosition.Location = new System.Drawing.Point(344, 475);
            this.scrollPosition.Maximum = 100;
            this.scrollPosition.Name = "scrollPosition";
            this.scrollPosition.Size = new System.Drawing.Size(336, 17);
            this.scrollPosition.TabIndex = 0;
            this.scrollPosition.Value = 0;
            this.scrollPosition.ValueChanged +=
                new System.EventHandler(this.scrollPosition_ValueChanged);

            this.btnQueue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnQueue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnQueue.BackgroundImage")));
            this.btnQueue.BackgroundIndex = 0;
            this.btnQueue.BackgroundText = null;
            this.btnQueue.Checked = false;
            this.btnQueue.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnQueue.HasBackground = false;
            this.btnQueue.HasCheckedState = true;
            this.btnQueue.HasDownState = true;
            this.btnQueue.Image = ((System.Drawing.Image)(resources.GetObject("btnQueue.Image")));
            this.btnQueue.LedColor = System.Drawing.Color.Cyan;
            this.btnQueue.Location = new System.Drawing.Point(629, 382);
            this.btnQueue.MaxDegrees = 360D;
            this.btnQueue.MinDegreess = 0D;
            this.btnQueue.MinDelta = 1;
            this.btnQueue.MinWheelDelta = 1;
            this.btnQueue.Name = "btnQueue";
            this.btnQueue.Offset = 0;
            this.btnQueue.Power = false;
            this.btnQueue.RotateOnMouseClick = false;
            this.btnQueue.RotateOnMouseDrag = false;
            this.btnQueue.RotateOnMouseWheel = false;
            this.btnQueue.Rotation = 0D;
            this.btnQueue.ShowThrough = false;
            this.btnQueue.Size = new System.Drawing.Size(51, 36);
            this.btnQueue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnQueue.Step = 1D;
            this.btnQueue.TabIndex = 49;
            this.btnQueue.Text = "queue";
            this.btnQueue.TransparentColor = System.Drawing.Color.Empty;
            this.btnQueue.WheelStep = 5D;
            this.btnQueue.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnQueue_MouseDown);
            this.btnQueue.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnQueue_MouseUp);

            this.btnDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDevices.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDevices.BackgroundImage")));
            this.btnDevices.BackgroundIndex = 0;
            this.btnDevices.BackgroundText = null;
            this.btnDevices.Checked = false;
            this.btnDevices.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnDevices.HasBackground = false;
            this.btnDevices.HasCheckedState = true;
            this.btnDevices.HasDownState = true;
            this.btnDevices.Image = ((System.Drawing.Image)(resources.GetObject("btnDevices.Image")));
            this.btnDevices.LedColor = System.Drawing.Color.Cyan;
            this.btnDevices.Location = new System.Drawing.Point(572, 382);
            this.btnDevices.MaxDegrees = 360D;
            this.btnDevices.MinDegreess = 0D;
            this.btnDevices.MinDelta = 1;
            this.btnDevices.MinWheelDelta = 1;
            this.btnDevices.Name = "btnDevices";
            this.btnDevices.Offset = 0;
            this.btnDevices.Power = false;
            this.btnDevices.RotateOnMouseClick = false;
            this.btnDevices.RotateOnMouseDrag = false;
            this.btnDevices.RotateOnMouseWheel = false;
            this.btnDevices.Rotation = 0D;
            this.btnDevices.ShowThrough = false;
            this.btnDevices.Size = new System.Drawing.Size(51, 36);
            this.btnDevices.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnDevices.Step = 1D;
            this.btnDevices.TabIndex = 48;
            this.btnDevices.Text = "devices";
            this.btnDevices.TransparentColor = System.Drawing.Color.Empty;
            this.btnDevices.WheelStep = 5D;
            this.btnDevices.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnDevices_MouseDown);
            this.btnDevices.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnDevices_MouseUp);

            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSearch.BackgroundImage")));
            this.btnSearch.BackgroundIndex = 0;
            this.btnSearch.BackgroundText = null;
            this.btnSearch.Checked = false;
            this.btnSearch.Direction = RotatablePictureBox.DirectionEnum.Clockwise;
            this.btnSearch.HasBackground = false;
            this.btnSearch.HasCheckedState = true;
            this.btnSearch.HasDownState = true;
            this.btnSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.Image")));
            this.btnSearch.LedColor = System.Drawing.Color.Cyan;
            this.btnSearch.Location = new System.Drawing.Point(515, 382);
            this.btnSearch.MaxDegrees = 360D;
            this.btnSearch.MinDegreess = 0D;
            this.btnSearch.MinDelta = 1;
            this.btnSearch.MinWheelDelta = 1;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Offset = 0;
            this.btnSearch.Power = false;
            this.btnSearch.RotateOnMouseClick = false;
            this.btnSearch.RotateOnMouseDrag = false;
            this.btnSearch.RotateOnMouseWheel = false;
            this.btnSearch.Rotation = 0D;
            this.btnSearch.ShowThrough = false;
            this.btnSearch.Size = new System.Drawing.Size(51, 36);
            this.btnSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnSearch.Step = 1D;
            this.btnSearch.TabIndex = 47;
            this.btnSearch.Text = "search";
            this.btnSearch.TransparentColor = System.Drawing.Color.Empty;
            this.btnSearch.WheelStep = 5D;
            this.btnSearch.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.btnSearch_MouseDown);
            this.btnSearch.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.btnSearch_MouseUp);

            this.progressBarLoadPlaylists.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.progressBarLoadPlaylists.Location = new System.Drawing.Point(158, 157);
            this.progressBarLoadPlaylists.Name = "progressBarLoadPlaylists";
            this.progressBarLoadPlaylists.Size = new System.Drawing.Size(390, 23);
            this.progressBarLoadPlaylists.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarLoadPlaylists.TabIndex = 45;
            this.progressBarLoadPlaylists.Visible = false;
            this.btnRefreshPlaylists.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshPlaylists.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefreshPlaylists.Location = new System.Drawing.Point(603, 344);
            this.btnRefreshPlaylists.Name = "btnRefreshPlaylists";
            this.btnRefreshPlaylists.Size = new System.Drawing.Size(75, 23);
            this.btnRefreshPlaylists.TabIndex = 44;
            this.btnRefreshPlaylists.Text = "Refresh";
            this.btnRefreshPlaylists.UseVisualStyleBackColor = true;
            this.btnRefreshPlaylists.Click +=
                new System.EventHandler(this.btnRefreshPlaylists_Click);
            this.lblPlaylistsAndAlbums.AutoSize = true;
            this.lblPlaylistsAndAlbums.Location = new System.Drawing.Point(23, 13);
            this.lblPlaylistsAndAlbums.Name = "lblPlaylistsAndAlbums";
            this.lblPlaylistsAndAlbums.Size = new System.Drawing.Size(90, 13);
            this.lblPlaylistsAndAlbums.TabIndex = 42;
            this.lblPlaylistsAndAlbums.Text = "Playlists && Albums";
            this.lstPlaylists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstPlaylists.AutoArrange = false;
            this.lstPlaylists.BackColor = System.Drawing.Color.Black;
            this.lstPlaylists.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[] {
                    columnHeader15,
                    columnHeader16,
                    columnHeader18,
                    columnHeader20,
                    columnHeader17
                });
            this.lstPlaylists.FullRowSelect = true;
            this.lstPlaylists.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstPlaylists.HideSelection = false;
            this.lstPlaylists.LargeImageList = this.imageListSpotify;
            this.lstPlaylists.Location = new System.Drawing.Point(23, 30);
            this.lstPlaylists.MultiSelect = false;
            this.lstPlaylists.Name = "lstPlaylists";
        }
        #endregion
    }
}
