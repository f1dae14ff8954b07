using System.Windows.Forms;
using System.Security.Policy;
namespace FSRadio {
    partial class FSRadioMain {
        private void InitializeComponentPart4() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSRadioMain));
            this.linkAirlandFS.Location = new System.Drawing.Point(59, 63);
            this.linkAirlandFS.Name = "linkAirlandFS";
            this.linkAirlandFS.Size = new System.Drawing.Size(52, 13);
            this.linkAirlandFS.TabIndex = 61;
            this.linkAirlandFS.TabStop = true;
            this.linkAirlandFS.Text = "AirlandFS";
            this.linkAirlandFS.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAirlandFS_LinkClicked);
            // 
            // label99
            // 
            this.label99.AutoSize = true;
            this.label99.Location = new System.Drawing.Point(110, 63);
            this.label99.Name = "label99";
            this.label99.Size = new System.Drawing.Size(75, 13);
            this.label99.TabIndex = 62;
            this.label99.Text = "When Quitting";
            // 
            // linkLilNavMap
            // 
            this.linkLilNavMap.AutoSize = true;
            this.linkLilNavMap.LinkColor = System.Drawing.Color.Cyan;
            this.linkLilNavMap.Location = new System.Drawing.Point(59, 177);
            this.linkLilNavMap.Name = "linkLilNavMap";
            this.linkLilNavMap.Size = new System.Drawing.Size(72, 13);
            this.linkLilNavMap.TabIndex = 59;
            this.linkLilNavMap.TabStop = true;
            this.linkLilNavMap.Text = "Little Navmap";
            this.linkLilNavMap.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLilNavMap_LinkClicked);
            // 
            // label98
            // 
            this.label98.AutoSize = true;
            this.label98.Location = new System.Drawing.Point(130, 177);
            this.label98.Name = "label98";
            this.label98.Size = new System.Drawing.Size(75, 13);
            this.label98.TabIndex = 60;
            this.label98.Text = "When Quitting";
            // 
            // linkvPilot
            // 
            this.linkvPilot.AutoSize = true;
            this.linkvPilot.LinkColor = System.Drawing.Color.Cyan;
            this.linkvPilot.Location = new System.Drawing.Point(59, 154);
            this.linkvPilot.Name = "linkvPilot";
            this.linkvPilot.Size = new System.Drawing.Size(33, 13);
            this.linkvPilot.TabIndex = 57;
            this.linkvPilot.TabStop = true;
            this.linkvPilot.Text = "vPilot";
            this.linkvPilot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkvPilot_LinkClicked);
            // 
            // label97
            // 
            this.label97.AutoSize = true;
            this.label97.Location = new System.Drawing.Point(91, 154);
            this.label97.Name = "label97";
            this.label97.Size = new System.Drawing.Size(75, 13);
            this.label97.TabIndex = 58;
            this.label97.Text = "When Quitting";
            // 
            // linkFSDesktop
            // 
            this.linkFSDesktop.AutoSize = true;
            this.linkFSDesktop.LinkColor = System.Drawing.Color.Cyan;
            this.linkFSDesktop.Location = new System.Drawing.Point(59, 108);
            this.linkFSDesktop.Name = "linkFSDesktop";
            this.linkFSDesktop.Size = new System.Drawing.Size(60, 13);
            this.linkFSDesktop.TabIndex = 55;
            this.linkFSDesktop.TabStop = true;
            this.linkFSDesktop.Text = "FSDesktop";
            this.linkFSDesktop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFSDesktop_LinkClicked);
            // 
            // label96
            // 
            this.label96.AutoSize = true;
            this.label96.Location = new System.Drawing.Point(118, 108);
            this.label96.Name = "label96";
            this.label96.Size = new System.Drawing.Size(75, 13);
            this.label96.TabIndex = 56;
            this.label96.Text = "When Quitting";
            // 
            // linkFSKneedboard
            // 
            this.linkFSKneedboard.AutoSize = true;
            this.linkFSKneedboard.LinkColor = System.Drawing.Color.Cyan;
            this.linkFSKneedboard.Location = new System.Drawing.Point(59, 86);
            this.linkFSKneedboard.Name = "linkFSKneedboard";
            this.linkFSKneedboard.Size = new System.Drawing.Size(72, 13);
            this.linkFSKneedboard.TabIndex = 53;
            this.linkFSKneedboard.TabStop = true;
            this.linkFSKneedboard.Text = "FSKneeboard";
            this.linkFSKneedboard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFSKneedboard_LinkClicked);
            // 
            // label95
            // 
            this.label95.AutoSize = true;
            this.label95.Location = new System.Drawing.Point(130, 86);
            this.label95.Name = "label95";
            this.label95.Size = new System.Drawing.Size(75, 13);
            this.label95.TabIndex = 54;
            this.label95.Text = "When Quitting";
            // 
            // linkFSUIPC72
            // 
            this.linkFSUIPC72.AutoSize = true;
            this.linkFSUIPC72.LinkColor = System.Drawing.Color.Cyan;
            this.linkFSUIPC72.Location = new System.Drawing.Point(59, 17);
            this.linkFSUIPC72.Name = "linkFSUIPC72";
            this.linkFSUIPC72.Size = new System.Drawing.Size(51, 13);
            this.linkFSUIPC72.TabIndex = 49;
            this.linkFSUIPC72.TabStop = true;
            this.linkFSUIPC72.Text = "FSUIPC7";
            this.linkFSUIPC72.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFSUIPC_LinkClicked);
            // 
            // linkFlightShare2
            // 
            this.linkFlightShare2.AutoSize = true;
            this.linkFlightShare2.LinkColor = System.Drawing.Color.Cyan;
            this.linkFlightShare2.Location = new System.Drawing.Point(59, 40);
            this.linkFlightShare2.Name = "linkFlightShare2";
            this.linkFlightShare2.Size = new System.Drawing.Size(60, 13);
            this.linkFlightShare2.TabIndex = 51;
            this.linkFlightShare2.TabStop = true;
            this.linkFlightShare2.Text = "FlightShare";
            this.linkFlightShare2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFlightShare_LinkClicked);
            // 
            // label94
            // 
            this.label94.AutoSize = true;
            this.label94.Location = new System.Drawing.Point(117, 40);
            this.label94.Name = "label94";
            this.label94.Size = new System.Drawing.Size(75, 13);
            this.label94.TabIndex = 52;
            this.label94.Text = "When Quitting";
            // 
            // label93
            // 
            this.label93.AutoSize = true;
            this.label93.Location = new System.Drawing.Point(109, 17);
            this.label93.Name = "label93";
            this.label93.Size = new System.Drawing.Size(75, 13);
            this.label93.TabIndex = 50;
            this.label93.Text = "When Quitting";
            // 
            // chkCloseFSDesktopWhenQuiting
            // 
            this.chkCloseFSDesktopWhenQuiting.AutoSize = true;
            this.chkCloseFSDesktopWhenQuiting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseFSDesktopWhenQuiting.Location = new System.Drawing.Point(12, 107);
            this.chkCloseFSDesktopWhenQuiting.Name = "chkCloseFSDesktopWhenQuiting";
            this.chkCloseFSDesktopWhenQuiting.Size = new System.Drawing.Size(52, 17);
            this.chkCloseFSDesktopWhenQuiting.TabIndex = 48;
            this.chkCloseFSDesktopWhenQuiting.Text = "Close";
            this.chkCloseFSDesktopWhenQuiting.UseVisualStyleBackColor = true;
            // 
            // chkClosePeixsoftConnectorOnQuit
            // 
            this.chkClosePeixsoftConnectorOnQuit.AutoSize = true;
            this.chkClosePeixsoftConnectorOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkClosePeixsoftConnectorOnQuit.Location = new System.Drawing.Point(12, 267);
            this.chkClosePeixsoftConnectorOnQuit.Name = "chkClosePeixsoftConnectorOnQuit";
            this.chkClosePeixsoftConnectorOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkClosePeixsoftConnectorOnQuit.TabIndex = 42;
            this.chkClosePeixsoftConnectorOnQuit.Text = "Close";
            this.chkClosePeixsoftConnectorOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseAirlandFSOnQuit
            // 
            this.chkCloseAirlandFSOnQuit.AutoSize = true;
            this.chkCloseAirlandFSOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseAirlandFSOnQuit.Location = new System.Drawing.Point(12, 62);
            this.chkCloseAirlandFSOnQuit.Name = "chkCloseAirlandFSOnQuit";
            this.chkCloseAirlandFSOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseAirlandFSOnQuit.TabIndex = 45;
            this.chkCloseAirlandFSOnQuit.Text = "Close";
            this.chkCloseAirlandFSOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseFlightShareOnQuit
            // 
            this.chkCloseFlightShareOnQuit.AutoSize = true;
            this.chkCloseFlightShareOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseFlightShareOnQuit.Location = new System.Drawing.Point(12, 39);
            this.chkCloseFlightShareOnQuit.Name = "chkCloseFlightShareOnQuit";
            this.chkCloseFlightShareOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseFlightShareOnQuit.TabIndex = 44;
            this.chkCloseFlightShareOnQuit.Text = "Close";
            this.chkCloseFlightShareOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseFSUIPC7OnQuit
            // 
            this.chkCloseFSUIPC7OnQuit.AutoSize = true;
            this.chkCloseFSUIPC7OnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseFSUIPC7OnQuit.Location = new System.Drawing.Point(12, 16);
            this.chkCloseFSUIPC7OnQuit.Name = "chkCloseFSUIPC7OnQuit";
            this.chkCloseFSUIPC7OnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseFSUIPC7OnQuit.TabIndex = 43;
            this.chkCloseFSUIPC7OnQuit.Text = "Close";
            this.chkCloseFSUIPC7OnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseMiltechCarrierLauncherOnQuit
            // 
            this.chkCloseMiltechCarrierLauncherOnQuit.AutoSize = true;
            this.chkCloseMiltechCarrierLauncherOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseMiltechCarrierLauncherOnQuit.Location = new System.Drawing.Point(12, 244);
            this.chkCloseMiltechCarrierLauncherOnQuit.Name = "chkCloseMiltechCarrierLauncherOnQuit";
            this.chkCloseMiltechCarrierLauncherOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseMiltechCarrierLauncherOnQuit.TabIndex = 41;
            this.chkCloseMiltechCarrierLauncherOnQuit.Text = "Close";
            this.chkCloseMiltechCarrierLauncherOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseFSKneedboardOnQuit
            // 
            this.chkCloseFSKneedboardOnQuit.AutoSize = true;
            this.chkCloseFSKneedboardOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseFSKneedboardOnQuit.Location = new System.Drawing.Point(12, 85);
            this.chkCloseFSKneedboardOnQuit.Name = "chkCloseFSKneedboardOnQuit";
            this.chkCloseFSKneedboardOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseFSKneedboardOnQuit.TabIndex = 46;
            this.chkCloseFSKneedboardOnQuit.Text = "Close";
            this.chkCloseFSKneedboardOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseFsPanelServerOnQuit
            // 
            this.chkCloseFsPanelServerOnQuit.AutoSize = true;
            this.chkCloseFsPanelServerOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseFsPanelServerOnQuit.Location = new System.Drawing.Point(12, 130);
            this.chkCloseFsPanelServerOnQuit.Name = "chkCloseFsPanelServerOnQuit";
            this.chkCloseFsPanelServerOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseFsPanelServerOnQuit.TabIndex = 47;
            this.chkCloseFsPanelServerOnQuit.Text = "Close";
            this.chkCloseFsPanelServerOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseEFBConnectOnQuit
            // 
            this.chkCloseEFBConnectOnQuit.AutoSize = true;
            this.chkCloseEFBConnectOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseEFBConnectOnQuit.Location = new System.Drawing.Point(12, 221);
            this.chkCloseEFBConnectOnQuit.Name = "chkCloseEFBConnectOnQuit";
            this.chkCloseEFBConnectOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseEFBConnectOnQuit.TabIndex = 40;
            this.chkCloseEFBConnectOnQuit.Text = "Close";
            this.chkCloseEFBConnectOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseHypeOnQuit
            // 
            this.chkCloseHypeOnQuit.AutoSize = true;
            this.chkCloseHypeOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseHypeOnQuit.Location = new System.Drawing.Point(12, 199);
            this.chkCloseHypeOnQuit.Name = "chkCloseHypeOnQuit";
            this.chkCloseHypeOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseHypeOnQuit.TabIndex = 39;
            this.chkCloseHypeOnQuit.Text = "Close";
            this.chkCloseHypeOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkCloseLilNavMapOnQuit
            // 
            this.chkCloseLilNavMapOnQuit.AutoSize = true;
            this.chkCloseLilNavMapOnQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCloseLilNavMapOnQuit.Location = new System.Drawing.Point(12, 176);
            this.chkCloseLilNavMapOnQuit.Name = "chkCloseLilNavMapOnQuit";
            this.chkCloseLilNavMapOnQuit.Size = new System.Drawing.Size(52, 17);
            this.chkCloseLilNavMapOnQuit.TabIndex = 38;
            this.chkCloseLilNavMapOnQuit.Text = "Close";
            this.chkCloseLilNavMapOnQuit.UseVisualStyleBackColor = true;
            // 
            // chkClosevPilotWhenQuiting
            // 
            this.chkClosevPilotWhenQuiting.AutoSize = true;
            this.chkClosevPilotWhenQuiting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkClosevPilotWhenQuiting.Location = new System.Drawing.Point(12, 153);
            this.chkClosevPilotWhenQuiting.Name = "chkClosevPilotWhenQuiting";
            this.chkClosevPilotWhenQuiting.Size = new System.Drawing.Size(52, 17);
            this.chkClosevPilotWhenQuiting.TabIndex = 37;
            this.chkClosevPilotWhenQuiting.Text = "Close";
            this.chkClosevPilotWhenQuiting.UseVisualStyleBackColor = true;
            // 
            // btnCancelSettings
            // 
            this.btnCancelSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelSettings.Location = new System.Drawing.Point(507, 530);
            this.btnCancelSettings.Name = "btnCancelSettings";
            this.btnCancelSettings.Size = new System.Drawing.Size(75, 23);
            this.btnCancelSettings.TabIndex = 30;
            this.btnCancelSettings.Text = "&Cancel";
            this.btnCancelSettings.UseVisualStyleBackColor = true;
            this.btnCancelSettings.Click += new System.EventHandler(this.btnCancelSettings_Click);
            // 
            // btnSaveSettings
            // 
            this.btnSaveSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSaveSettings.Location = new System.Drawing.Point(588, 530);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(75, 23);
            this.btnSaveSettings.TabIndex = 31;
            this.btnSaveSettings.Text = "&OK";
            this.btnSaveSettings.UseVisualStyleBackColor = true;
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStripNotifyIcon;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "FSRadio";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStripNotifyIcon
            // 
            this.contextMenuStripNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.viewToolStripMenuItem3,
            this.exitToolStripMenuItem});
            this.contextMenuStripNotifyIcon.Name = "contextMenuStrip1";
            this.contextMenuStripNotifyIcon.ShowImageMargin = false;
            this.contextMenuStripNotifyIcon.Size = new System.Drawing.Size(79, 70);
            this.contextMenuStripNotifyIcon.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripNotifyIcon_Opening);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(78, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem3
            // 
            this.viewToolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.historyToolStripMenuItem1,
            this.statisticsToolStripMenuItem1});
            this.viewToolStripMenuItem3.Name = "viewToolStripMenuItem3";
            this.viewToolStripMenuItem3.Size = new System.Drawing.Size(78, 22);
            this.viewToolStripMenuItem3.Text = "&View";
            // 
            // historyToolStripMenuItem1
            // 
            this.historyToolStripMenuItem1.Name = "historyToolStripMenuItem1";
            this.historyToolStripMenuItem1.Size = new System.Drawing.Size(120, 22);
            this.historyToolStripMenuItem1.Text = "&History";
            this.historyToolStripMenuItem1.Click += new System.EventHandler(this.historyToolStripMenuItem1_Click);
            // 
            // statisticsToolStripMenuItem1
            // 
            this.statisticsToolStripMenuItem1.Name = "statisticsToolStripMenuItem1";
            this.statisticsToolStripMenuItem1.Size = new System.Drawing.Size(120, 22);
            this.statisticsToolStripMenuItem1.Text = "&Statistics";
            this.statisticsToolStripMenuItem1.Click += new System.EventHandler(this.statisticsToolStripMenuItem1_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(78, 22);
            this.exitToolStripMenuItem.Text = "&Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // imageListRadio
            // 
            this.imageListRadio.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListRadio.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListRadio.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListRadioSm
            // 
            this.imageListRadioSm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListRadioSm.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListRadioSm.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListRadioBig
            // 
            this.imageListRadioBig.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListRadioBig.ImageSize = new System.Drawing.Size(192, 192);
            this.imageListRadioBig.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // checkMSFSTimer
            // 
            this.checkMSFSTimer.Interval = 1000;
            this.checkMSFSTimer.Tick += new System.EventHandler(this.checkMSFSTimer_Tick);
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 61);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(114, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "Flight Simulator Status:";
            // 
            // lblFlightSimStatus
            // 
            this.lblFlightSimStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFlightSimStatus.AutoSize = true;
            this.lblFlightSimStatus.Location = new System.Drawing.Point(137, 61);
            this.lblFlightSimStatus.Name = "lblFlightSimStatus";
            this.lblFlightSimStatus.Size = new System.Drawing.Size(111, 13);
            this.lblFlightSimStatus.TabIndex = 18;
            this.lblFlightSimStatus.Text = "Waiting To Connect...";
            // 
            // lblLocation
            // 
            this.lblLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLocation.Location = new System.Drawing.Point(254, 59);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(392, 13);
            this.lblLocation.TabIndex = 19;
            this.lblLocation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timerLocation
            // 
            this.timerLocation.Interval = 500;
            this.timerLocation.Tick += new System.EventHandler(this.timerLocation_Tick);
            // 
            // lblRXCom1
            // 
            this.lblRXCom1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRXCom1.AutoSize = true;
            this.lblRXCom1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRXCom1.Location = new System.Drawing.Point(597, 6);
            this.lblRXCom1.Name = "lblRXCom1";
            this.lblRXCom1.Size = new System.Drawing.Size(24, 15);
            this.lblRXCom1.TabIndex = 10;
            this.lblRXCom1.Text = "RX";
            // 
            // lblRXCom2
            // 
            this.lblRXCom2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRXCom2.AutoSize = true;
            this.lblRXCom2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRXCom2.Location = new System.Drawing.Point(597, 26);
            this.lblRXCom2.Name = "lblRXCom2";
            this.lblRXCom2.Size = new System.Drawing.Size(24, 15);
            this.lblRXCom2.TabIndex = 16;
            this.lblRXCom2.Text = "RX";
            // 
            // lblTXCom2
            // 
            this.lblTXCom2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTXCom2.AutoSize = true;
            this.lblTXCom2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTXCom2.Location = new System.Drawing.Point(571, 26);
            this.lblTXCom2.Name = "lblTXCom2";
            this.lblTXCom2.Size = new System.Drawing.Size(23, 15);
            this.lblTXCom2.TabIndex = 15;
            this.lblTXCom2.Text = "TX";
            // 
            // lblTXCom1
            // 
            this.lblTXCom1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTXCom1.AutoSize = true;
            this.lblTXCom1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTXCom1.Location = new System.Drawing.Point(571, 6);
            this.lblTXCom1.Name = "lblTXCom1";
            this.lblTXCom1.Size = new System.Drawing.Size(23, 15);
            this.lblTXCom1.TabIndex = 9;
            this.lblTXCom1.Text = "TX";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(467, 7);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 13);
            this.label10.TabIndex = 7;
            this.label10.Text = "COM1:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(467, 25);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 13);
            this.label11.TabIndex = 13;
            this.label11.Text = "COM2:";
            // 
            // lblCom1
            // 
            this.lblCom1.AutoSize = true;
            this.lblCom1.Location = new System.Drawing.Point(508, 7);
            this.lblCom1.Name = "lblCom1";
            this.lblCom1.Size = new System.Drawing.Size(28, 13);
            this.lblCom1.TabIndex = 8;
            this.lblCom1.Text = "---.---";
            // 
            // lblCom2
            // 
            this.lblCom2.AutoSize = true;
            this.lblCom2.Location = new System.Drawing.Point(508, 25);
            this.lblCom2.Name = "lblCom2";
            this.lblCom2.Size = new System.Drawing.Size(28, 13);
            this.lblCom2.TabIndex = 14;
            this.lblCom2.Text = "---.---";
            // 
            // lblXpdr
            // 
            this.lblXpdr.AutoSize = true;
            this.lblXpdr.Location = new System.Drawing.Point(407, 25);
            this.lblXpdr.Name = "lblXpdr";
            this.lblXpdr.Size = new System.Drawing.Size(19, 13);
            this.lblXpdr.TabIndex = 6;
            this.lblXpdr.Text = "----";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(358, 25);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(40, 13);
            this.label14.TabIndex = 5;
            this.label14.Text = "XPDR:";
            // 
            // lblAltitude
            // 
            this.lblAltitude.AutoSize = true;
            this.lblAltitude.Location = new System.Drawing.Point(407, 7);
            this.lblAltitude.Name = "lblAltitude";
            this.lblAltitude.Size = new System.Drawing.Size(22, 13);
            this.lblAltitude.TabIndex = 2;
            this.lblAltitude.Text = "-----";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(354, 7);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(45, 13);
            this.label15.TabIndex = 1;
            this.label15.Text = "Altitude:";
            // 
            // lblAirspeedIndicated
            // 
            this.lblAirspeedIndicated.AutoSize = true;
            this.lblAirspeedIndicated.Location = new System.Drawing.Point(137, 7);
            this.lblAirspeedIndicated.Name = "lblAirspeedIndicated";
            this.lblAirspeedIndicated.Size = new System.Drawing.Size(19, 13);
            this.lblAirspeedIndicated.TabIndex = 4;
            this.lblAirspeedIndicated.Text = "----";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(32, 7);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(98, 13);
            this.label16.TabIndex = 3;
            this.label16.Text = "Indicated Airspeed:";
            // 
            // lblAirspeedTrue
            // 
            this.lblAirspeedTrue.AutoSize = true;
            this.lblAirspeedTrue.Location = new System.Drawing.Point(137, 25);
            this.lblAirspeedTrue.Name = "lblAirspeedTrue";
            this.lblAirspeedTrue.Size = new System.Drawing.Size(19, 13);
            this.lblAirspeedTrue.TabIndex = 12;
            this.lblAirspeedTrue.Text = "----";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(54, 25);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(76, 13);
            this.label18.TabIndex = 11;
            this.label18.Text = "True Airspeed:";
            // 
            // contextMenuStripStations
            // 
            this.contextMenuStripStations.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem1,
            this.favoriteToolStripMenuItem,
            this.addNewStationToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.contextMenuStripStations.Name = "contextMenuStripStations";
            this.contextMenuStripStations.ShowCheckMargin = true;
            this.contextMenuStripStations.ShowImageMargin = false;
            this.contextMenuStripStations.Size = new System.Drawing.Size(148, 136);
            this.contextMenuStripStations.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripStations_Opening);
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.playToolStripMenuItem.Text = "&Play";
            this.playToolStripMenuItem.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem1
            // 
            this.deleteToolStripMenuItem1.Name = "deleteToolStripMenuItem1";
            this.deleteToolStripMenuItem1.Size = new System.Drawing.Size(147, 22);
            this.deleteToolStripMenuItem1.Text = "&Delete";
            this.deleteToolStripMenuItem1.Click += new System.EventHandler(this.deleteToolStripMenuItem1_Click);
            // 
            // favoriteToolStripMenuItem
            // 
            this.favoriteToolStripMenuItem.Name = "favoriteToolStripMenuItem";
            this.favoriteToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.favoriteToolStripMenuItem.Text = "&Favorite";
            this.favoriteToolStripMenuItem.Click += new System.EventHandler(this.favoriteToolStripMenuItem_Click);
            // 
            // addNewStationToolStripMenuItem
            // 
            this.addNewStationToolStripMenuItem.Name = "addNewStationToolStripMenuItem";
            this.addNewStationToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.addNewStationToolStripMenuItem.Text = "&New Station...";
            this.addNewStationToolStripMenuItem.Click += new System.EventHandler(this.addNewStationToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listToolStripMenuItem,
            this.detailsToolStripMenuItem,
            this.largeIconToolStripMenuItem,
            this.smallIconToolStripMenuItem,
            this.tileToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // listToolStripMenuItem
            // 
            this.listToolStripMenuItem.Name = "listToolStripMenuItem";
            this.listToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.listToolStripMenuItem.Text = "&List";
            this.listToolStripMenuItem.Click += new System.EventHandler(this.listToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.detailsToolStripMenuItem.Text = "De&tails";
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // largeIconToolStripMenuItem
            // 
            this.largeIconToolStripMenuItem.Name = "largeIconToolStripMenuItem";
            this.largeIconToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.largeIconToolStripMenuItem.Text = "Lar&ge Icon";
            this.largeIconToolStripMenuItem.Click += new System.EventHandler(this.largeIconToolStripMenuItem_Click);
            // 
            // smallIconToolStripMenuItem
            // 
            this.smallIconToolStripMenuItem.Name = "smallIconToolStripMenuItem";
            this.smallIconToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.smallIconToolStripMenuItem.Text = "S&mall Icon";
            this.smallIconToolStripMenuItem.Click += new System.EventHandler(this.smallIconToolStripMenuItem_Click);
            // 
            // tileToolStripMenuItem
            // 
            this.tileToolStripMenuItem.Name = "tileToolStripMenuItem";
            this.tileToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.tileToolStripMenuItem.Text = "&Tile";
            this.tileToolStripMenuItem.Click += new System.EventHandler(this.tileToolStripMenuItem_Click);
            // 
            // contextMenuStripFavorites
            // 
            this.contextMenuStripFavorites.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem1,
            this.editToolStripMenuItem1,
            this.deleteToolStripMenuItem,
            this.viewToolStripMenuItem1});
            this.contextMenuStripFavorites.Name = "contextMenuStripFavorites";
            this.contextMenuStripFavorites.ShowImageMargin = false;
            this.contextMenuStripFavorites.Size = new System.Drawing.Size(83, 92);
            this.contextMenuStripFavorites.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripFavorites_Opening);
            // 
            // playToolStripMenuItem1
            // 
            this.playToolStripMenuItem1.Name = "playToolStripMenuItem1";
            this.playToolStripMenuItem1.Size = new System.Drawing.Size(82, 22);
            this.playToolStripMenuItem1.Text = "&Play";
            this.playToolStripMenuItem1.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem1
            // 
            this.editToolStripMenuItem1.Name = "editToolStripMenuItem1";
            this.editToolStripMenuItem1.Size = new System.Drawing.Size(82, 22);
            this.editToolStripMenuItem1.Text = "&Edit";
            this.editToolStripMenuItem1.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(82, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem1
            // 
            this.viewToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listToolStripMenuItem1,
            this.detailsToolStripMenuItem1,
            this.largeIconToolStripMenuItem1,
            this.smallIconToolStripMenuItem1,
            this.tileToolStripMenuItem1});
            this.viewToolStripMenuItem1.Name = "viewToolStripMenuItem1";
            this.viewToolStripMenuItem1.Size = new System.Drawing.Size(82, 22);
            this.viewToolStripMenuItem1.Text = "&View";
            // 
            // listToolStripMenuItem1
            // 
            this.listToolStripMenuItem1.Name = "listToolStripMenuItem1";
            this.listToolStripMenuItem1.Size = new System.Drawing.Size(129, 22);
            this.listToolStripMenuItem1.Text = "&List";
            this.listToolStripMenuItem1.Click += new System.EventHandler(this.listToolStripMenuItem1_Click);
            // 
            // detailsToolStripMenuItem1
            // 
            this.detailsToolStripMenuItem1.Name = "detailsToolStripMenuItem1";
            this.detailsToolStripMenuItem1.Size = new System.Drawing.Size(129, 22);
            this.detailsToolStripMenuItem1.Text = "&Details";
            this.detailsToolStripMenuItem1.Click += new System.EventHandler(this.detailsToolStripMenuItem1_Click);
            // 
            // largeIconToolStripMenuItem1
            // 
            this.largeIconToolStripMenuItem1.Name = "largeIconToolStripMenuItem1";
            this.largeIconToolStripMenuItem1.Size = new System.Drawing.Size(129, 22);
            this.largeIconToolStripMenuItem1.Text = "Lar&ge Icon";
            this.largeIconToolStripMenuItem1.Click += new System.EventHandler(this.largeIconToolStripMenuItem1_Click);
            // 
            // smallIconToolStripMenuItem1
            // 
            this.smallIconToolStripMenuItem1.Name = "smallIconToolStripMenuItem1";
            this.smallIconToolStripMenuItem1.Size = new System.Drawing.Size(129, 22);
            this.smallIconToolStripMenuItem1.Text = "S&mall Icon";
            this.smallIconToolStripMenuItem1.Click += new System.EventHandler(this.smallIconToolStripMenuItem1_Click);
            // 
            // tileToolStripMenuItem1
            // 
            this.tileToolStripMenuItem1.Name = "tileToolStripMenuItem1";
            this.tileToolStripMenuItem1.Size = new System.Drawing.Size(129, 22);
            this.tileToolStripMenuItem1.Text = "&Tile";
            this.tileToolStripMenuItem1.Click += new System.EventHandler(this.tileToolStripMenuItem1_Click);
            // 
            // filterStationsTimer
            // 
            this.filterStationsTimer.Tick += new System.EventHandler(this.filterStationsTimer_Tick);
            // 
            // timerKeepAlive
            // 
            this.timerKeepAlive.Enabled = true;
            this.timerKeepAlive.Interval = 5000;
            this.timerKeepAlive.Tick += new System.EventHandler(this.timerKeepAlive_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem2,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(700, 24);
            this.menuStrip1.TabIndex = 21;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem1});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // exitToolStripMenuItem1
            // 
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            this.exitToolStripMenuItem1.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem1.Text = "&Exit";
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            // 
            // viewToolStripMenuItem2
            // 
            this.viewToolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.historyToolStripMenuItem,
            this.statisticsToolStripMenuItem});
            this.viewToolStripMenuItem2.Name = "viewToolStripMenuItem2";
            this.viewToolStripMenuItem2.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem2.Text = "&View";
            this.viewToolStripMenuItem2.DropDownOpening += new System.EventHandler(this.viewToolStripMenuItem2_DropDownOpening);
            // 
            // historyToolStripMenuItem
            // 
            this.historyToolStripMenuItem.Name = "historyToolStripMenuItem";
            this.historyToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.historyToolStripMenuItem.Text = "&History";
            this.historyToolStripMenuItem.Click += new System.EventHandler(this.historyToolStripMenuItem_Click);
            // 
            // statisticsToolStripMenuItem
            // 
            this.statisticsToolStripMenuItem.Name = "statisticsToolStripMenuItem";
            this.statisticsToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.statisticsToolStripMenuItem.Text = "&Statistics";
            this.statisticsToolStripMenuItem.Click += new System.EventHandler(this.statisticsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.readMeToolStripMenuItem,
            this.licenseToolStripMenuItem,
            this.checkForNewVersionToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // readMeToolStripMenuItem
            // 
            this.readMeToolStripMenuItem.Name = "readMeToolStripMenuItem";
            this.readMeToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.readMeToolStripMenuItem.Text = "&Read Me";
            this.readMeToolStripMenuItem.Click += new System.EventHandler(this.readMeToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.licenseToolStripMenuItem.Text = "&License";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // checkForNewVersionToolStripMenuItem
            // 
            this.checkForNewVersionToolStripMenuItem.Name = "checkForNewVersionToolStripMenuItem";
            this.checkForNewVersionToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.checkForNewVersionToolStripMenuItem.Text = "&Check For New Version";
            this.checkForNewVersionToolStripMenuItem.Click += new System.EventHandler(this.checkForNewVersionToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.pnlFooter.Controls.Add(this.lblTrueHeading);
            this.pnlFooter.Controls.Add(this.label57);
            this.pnlFooter.Controls.Add(this.lblMagneticHeading);
            this.pnlFooter.Controls.Add(this.label59);
            this.pnlFooter.Controls.Add(this.lblBattery);
            this.pnlFooter.Controls.Add(this.lblAvionics);
            this.pnlFooter.Controls.Add(this.label15);
            this.pnlFooter.Controls.Add(this.btnSettings);
            this.pnlFooter.Controls.Add(this.label8);
            this.pnlFooter.Controls.Add(this.lblFlightSimStatus);
            this.pnlFooter.Controls.Add(this.lblLocation);
            this.pnlFooter.Controls.Add(this.lblRXCom1);
            this.pnlFooter.Controls.Add(this.lblAirspeedTrue);
            this.pnlFooter.Controls.Add(this.lblRXCom2);
            this.pnlFooter.Controls.Add(this.label18);
            this.pnlFooter.Controls.Add(this.lblTXCom1);
            this.pnlFooter.Controls.Add(this.lblDate);
            this.pnlFooter.Controls.Add(this.lblExpires);
            this.pnlFooter.Controls.Add(this.lblAirspeedIndicated);
            this.pnlFooter.Controls.Add(this.lblTXCom2);
            this.pnlFooter.Controls.Add(this.lblStatus);
            this.pnlFooter.Controls.Add(this.label1);
            this.pnlFooter.Controls.Add(this.label16);
            this.pnlFooter.Controls.Add(this.label10);
            this.pnlFooter.Controls.Add(this.lblAltitude);
            this.pnlFooter.Controls.Add(this.label11);
            this.pnlFooter.Controls.Add(this.lblCom1);
            this.pnlFooter.Controls.Add(this.lblXpdr);
            this.pnlFooter.Controls.Add(this.lblCom2);
            this.pnlFooter.Controls.Add(this.label14);
            this.pnlFooter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlFooter.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlFooter.Location = new System.Drawing.Point(0, 519);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(700, 85);
            this.pnlFooter.TabIndex = 22;
            // 
            // lblTrueHeading
            // 
            this.lblTrueHeading.AutoSize = true;
            this.lblTrueHeading.Location = new System.Drawing.Point(308, 26);
            this.lblTrueHeading.Name = "lblTrueHeading";
            this.lblTrueHeading.Size = new System.Drawing.Size(16, 13);
            this.lblTrueHeading.TabIndex = 26;
            this.lblTrueHeading.Text = "---";
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.Location = new System.Drawing.Point(225, 26);
            this.label57.Name = "label57";
            this.label57.Size = new System.Drawing.Size(75, 13);
            this.label57.TabIndex = 25;
            this.label57.Text = "True Heading:";
            // 
            // lblMagneticHeading
            // 
            this.lblMagneticHeading.AutoSize = true;
            this.lblMagneticHeading.Location = new System.Drawing.Point(308, 8);
            this.lblMagneticHeading.Name = "lblMagneticHeading";
            this.lblMagneticHeading.Size = new System.Drawing.Size(16, 13);
            this.lblMagneticHeading.TabIndex = 24;
            this.lblMagneticHeading.Text = "---";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(203, 8);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(97, 13);
            this.label59.TabIndex = 23;
            this.label59.Text = "Magnetic Heading:";
            // 
            // lblBattery
            // 
            this.lblBattery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBattery.AutoSize = true;
            this.lblBattery.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBattery.Location = new System.Drawing.Point(624, 6);
            this.lblBattery.Name = "lblBattery";
            this.lblBattery.Size = new System.Drawing.Size(59, 15);
            this.lblBattery.TabIndex = 21;
            this.lblBattery.Text = "BATTERY";
            // 
            // lblAvionics
            // 
            this.lblAvionics.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAvionics.AutoSize = true;
            this.lblAvionics.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAvionics.Location = new System.Drawing.Point(624, 26);
            this.lblAvionics.Name = "lblAvionics";
            this.lblAvionics.Size = new System.Drawing.Size(59, 15);
            this.lblAvionics.TabIndex = 22;
            this.lblAvionics.Text = "AVIONICS";
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSettings.Image = ((System.Drawing.Image)(resources.GetObject("btnSettings.Image")));
            this.btnSettings.Location = new System.Drawing.Point(652, 44);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(32, 32);
            this.btnSettings.TabIndex = 20;
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lblDate.Location = new System.Drawing.Point(294, 43);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(49, 13);
            this.lblDate.TabIndex = 4;
            this.lblDate.Text = "00:00:00";
            this.lblDate.Visible = false;
            // 
            // lblExpires
            // 
            this.lblExpires.AutoSize = true;
            this.lblExpires.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lblExpires.Location = new System.Drawing.Point(241, 44);
            this.lblExpires.Name = "lblExpires";
            this.lblExpires.Size = new System.Drawing.Size(44, 13);
            this.lblExpires.TabIndex = 3;
            this.lblExpires.Text = "Expires:";
            this.lblExpires.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lblStatus.Location = new System.Drawing.Point(137, 43);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(71, 13);
            this.lblStatus.TabIndex = 2;
            this.lblStatus.Text = "Unconfigured";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.label1.Location = new System.Drawing.Point(55, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Spotify Status:";
            // 
            // pnlAbout
            // 
            this.pnlAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAbout.Controls.Add(this.label53);
            this.pnlAbout.Controls.Add(this.label52);
            this.pnlAbout.Controls.Add(this.label41);
            this.pnlAbout.Controls.Add(this.label42);
            this.pnlAbout.Controls.Add(this.label54);
            this.pnlAbout.Controls.Add(this.label55);
            this.pnlAbout.Controls.Add(this.label5);
            this.pnlAbout.Controls.Add(this.label6);
            this.pnlAbout.Controls.Add(this.label50);
            this.pnlAbout.Controls.Add(this.label51);
            this.pnlAbout.Controls.Add(this.label48);
            this.pnlAbout.Controls.Add(this.label49);
            this.pnlAbout.Controls.Add(this.label46);
            this.pnlAbout.Controls.Add(this.label47);
            this.pnlAbout.Controls.Add(this.label44);
            this.pnlAbout.Controls.Add(this.label45);
            this.pnlAbout.Controls.Add(this.lnkTelvatix);
            this.pnlAbout.Controls.Add(this.btnCloseAbout);
            this.pnlAbout.Controls.Add(this.pictureBox3);
            this.pnlAbout.Controls.Add(this.label34);
            this.pnlAbout.Controls.Add(this.label35);
            this.pnlAbout.Controls.Add(this.label36);
            this.pnlAbout.Controls.Add(this.label37);
            this.pnlAbout.Controls.Add(this.label38);
            this.pnlAbout.Controls.Add(this.label39);
            this.pnlAbout.Controls.Add(this.label40);
            this.pnlAbout.Controls.Add(this.lblCopyright);
            this.pnlAbout.Controls.Add(this.lblAboutVersion);
            this.pnlAbout.Controls.Add(this.label43);
            this.pnlAbout.Location = new System.Drawing.Point(12, 31);
            this.pnlAbout.Name = "pnlAbout";
            this.pnlAbout.Size = new System.Drawing.Size(677, 564);
            this.pnlAbout.TabIndex = 23;
            this.pnlAbout.TabStop = false;
            this.pnlAbout.Text = "About";
            this.pnlAbout.Visible = false;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label53.Location = new System.Drawing.Point(14, 518);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(50, 13);
            this.label53.TabIndex = 70;
            this.label53.Text = "SharpDX";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(14, 536);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(122, 13);
            this.label52.TabIndex = 69;
            this.label52.Text = "© 2018 Alexandre Mutel";
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label41.Location = new System.Drawing.Point(14, 497);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(103, 13);
            this.label41.TabIndex = 68;
            this.label41.Text = "© 2022 Mike Krüger";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label42.Location = new System.Drawing.Point(14, 479);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(64, 13);
            this.label42.TabIndex = 67;
            this.label42.Text = "SharpZipLib";
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label54.Location = new System.Drawing.Point(14, 458);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(173, 13);
            this.label54.TabIndex = 66;
            this.label54.Text = "© 2022 Jurgen De Leon Rodriguez";
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label55.Location = new System.Drawing.Point(14, 440);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(56, 13);
            this.label55.TabIndex = 65;
            this.label55.Text = "GMap.Net";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(14, 419);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(144, 13);
            this.label5.TabIndex = 64;
            this.label5.Text = "© 2022 Gertjan van Heertum";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(14, 401);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 13);
            this.label6.TabIndex = 63;
            this.label6.Text = "Svg.Net";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label50.Location = new System.Drawing.Point(14, 378);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(123, 13);
            this.label50.TabIndex = 60;
            this.label50.Text = "© 2021 Unosquare, LLC";
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label51.Location = new System.Drawing.Point(14, 360);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(109, 13);
            this.label51.TabIndex = 59;
            this.label51.Text = "Unosquare Swan Lite";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label48.Location = new System.Drawing.Point(14, 339);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(123, 13);
            this.label48.TabIndex = 58;
            this.label48.Text = "© 2021 Unosquare, LLC";
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label49.Location = new System.Drawing.Point(14, 321);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(132, 13);
            this.label49.TabIndex = 57;
            this.label49.Text = "Unosquare Labs EmbedIO";
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label46.Location = new System.Drawing.Point(14, 299);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(152, 13);
            this.label46.TabIndex = 56;
            this.label46.Text = "© 2010-2017 Topten Software";
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label47.Location = new System.Drawing.Point(14, 281);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(83, 13);
            this.label47.TabIndex = 55;
            this.label47.Text = "MarkdownDeep";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label44.Location = new System.Drawing.Point(14, 259);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(207, 13);
            this.label44.TabIndex = 54;
            this.label44.Text = "© 2021 .NET Foundation and Contributors";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label45.Location = new System.Drawing.Point(14, 241);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(57, 13);
            this.label45.TabIndex = 53;
            this.label45.Text = "RestSharp";
            // 
            // lnkTelvatix
            // 
            this.lnkTelvatix.AutoSize = true;
            this.lnkTelvatix.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkTelvatix.LinkColor = System.Drawing.Color.Cyan;
            this.lnkTelvatix.Location = new System.Drawing.Point(17, 94);
            this.lnkTelvatix.Name = "lnkTelvatix";
            this.lnkTelvatix.Size = new System.Drawing.Size(126, 13);
            this.lnkTelvatix.TabIndex = 52;
            this.lnkTelvatix.TabStop = true;
            this.lnkTelvatix.Text = "http://www.telvatix.com";
            this.lnkTelvatix.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTelvatix_LinkClicked);
            // 
            // btnCloseAbout
            // 
            this.btnCloseAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCloseAbout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCloseAbout.Location = new System.Drawing.Point(590, 532);
            this.btnCloseAbout.Name = "btnCloseAbout";
            this.btnCloseAbout.Size = new System.Drawing.Size(75, 23);
            this.btnCloseAbout.TabIndex = 51;
            this.btnCloseAbout.Text = "Close";
            this.btnCloseAbout.UseVisualStyleBackColor = true;
            this.btnCloseAbout.Click += new System.EventHandler(this.btnCloseAbout_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.Image = global::FSRadio.Properties.Resources.FSRadio2;
            this.pictureBox3.Location = new System.Drawing.Point(335, 21);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(323, 245);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 50;
            this.pictureBox3.TabStop = false;
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label34.Location = new System.Drawing.Point(14, 218);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(89, 13);
            this.label34.TabIndex = 49;
            this.label34.Text = "© 2021 Microsoft";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label35.Location = new System.Drawing.Point(14, 200);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(89, 13);
            this.label35.TabIndex = 48;
            this.label35.Text = "SimConnect SDK";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label36.Location = new System.Drawing.Point(15, 178);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(140, 13);
            this.label36.TabIndex = 47;
            this.label36.Text = "© 2007 James Newton-King";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label37.Location = new System.Drawing.Point(15, 160);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(86, 13);
            this.label37.TabIndex = 46;
            this.label37.Text = "Newtonsoft.Json";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label38.Location = new System.Drawing.Point(15, 138);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(118, 13);
            this.label38.TabIndex = 45;
            this.label38.Text = "© 2020 Jonas Dellinger";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label39.Location = new System.Drawing.Point(15, 120);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(81, 13);
            this.label39.TabIndex = 44;
            this.label39.Text = "SpotifyAPI-NET";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label40.Location = new System.Drawing.Point(17, 76);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(100, 13);
            this.label40.TabIndex = 43;
            this.label40.Text = "All Rights Reserved";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.Location = new System.Drawing.Point(16, 58);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(86, 13);
            this.lblCopyright.TabIndex = 42;
            this.lblCopyright.Text = "© 2023 Telvatix";
            // 
            // lblAboutVersion
            // 
            this.lblAboutVersion.AutoSize = true;
            this.lblAboutVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAboutVersion.Location = new System.Drawing.Point(15, 40);
            this.lblAboutVersion.Name = "lblAboutVersion";
            this.lblAboutVersion.Size = new System.Drawing.Size(60, 13);
            this.lblAboutVersion.TabIndex = 41;
            this.lblAboutVersion.Text = "Version 1.0";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label43.Location = new System.Drawing.Point(16, 21);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(48, 13);
            this.label43.TabIndex = 40;
            this.label43.Text = "FSRadio";
            // 
            // pnlUpdate
            // 
            this.pnlUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlUpdate.Controls.Add(this.lblReleaseNotes);
            this.pnlUpdate.Controls.Add(this.btnCloseUpdate);
            this.pnlUpdate.Controls.Add(this.lblVersion);
            this.pnlUpdate.Controls.Add(this.btnNo);
            this.pnlUpdate.Controls.Add(this.btnYes);
            this.pnlUpdate.Location = new System.Drawing.Point(12, 31);
            this.pnlUpdate.Name = "pnlUpdate";
            this.pnlUpdate.Size = new System.Drawing.Size(677, 564);
            this.pnlUpdate.TabIndex = 24;
            this.pnlUpdate.TabStop = false;
            this.pnlUpdate.Text = "Update Available";
            this.pnlUpdate.Visible = false;
            // 
            // lblReleaseNotes
            // 
            this.lblReleaseNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReleaseNotes.Location = new System.Drawing.Point(11, 81);
            this.lblReleaseNotes.Name = "lblReleaseNotes";
            this.lblReleaseNotes.Size = new System.Drawing.Size(655, 438);
            this.lblReleaseNotes.TabIndex = 4;
            // 
            // btnCloseUpdate
            // 
            this.btnCloseUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCloseUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCloseUpdate.Location = new System.Drawing.Point(591, 526);
            this.btnCloseUpdate.Name = "btnCloseUpdate";
            this.btnCloseUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnCloseUpdate.TabIndex = 3;
        }
    }
}
