using FSRadio.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace FSRadio
{
    public partial class FSRadioMain : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSRadioMain));
            this.timerSpotify = new System.Windows.Forms.Timer(this.components);
            this.imageListSettings = new System.Windows.Forms.ImageList(this.components);
            this.pnlSettings = new System.Windows.Forms.GroupBox();
            this.tabControlSettings = new FlatTabControl();
            this.tabMSFS = new System.Windows.Forms.TabPage();
            this.label113 = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.label112 = new System.Windows.Forms.Label();
            this.btnScaleReset = new System.Windows.Forms.Button();
            this.lblScale = new System.Windows.Forms.Label();
            this.btnScaleUp = new System.Windows.Forms.Button();
            this.btnScaleDown = new System.Windows.Forms.Button();
            this.label106 = new System.Windows.Forms.Label();
            this.btnDeleteArtworkCache = new System.Windows.Forms.Button();
            this.btnColor = new System.Windows.Forms.Button();
            this.chkPauseInMenus = new System.Windows.Forms.CheckBox();
            this.chkStartSpotifyWhenFlightStarts = new System.Windows.Forms.CheckBox();
            this.chkStopSpotifyWhenFlightEnds = new System.Windows.Forms.CheckBox();
            this.chkStartLastStationOnFlightStart = new System.Windows.Forms.CheckBox();
            this.chkStopRadioOnFlightEnd = new System.Windows.Forms.CheckBox();
            this.tbCallsign = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.chkStartWithMSFS = new System.Windows.Forms.CheckBox();
            this.lstAltitude = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.chkShutDownWithMSFS = new System.Windows.Forms.CheckBox();
            this.tabRadio = new System.Windows.Forms.TabPage();
            this.chkEnableRadioDistanceFailureEffect = new System.Windows.Forms.CheckBox();
            this.tabSpotify = new System.Windows.Forms.TabPage();
            this.chkFeaturedPlaylists = new System.Windows.Forms.CheckBox();
            this.lblCreateKeys = new System.Windows.Forms.LinkLabel();
            this.tbSecretID = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbClientID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabGps = new System.Windows.Forms.TabPage();
            this.btnStamenOutdoors = new System.Windows.Forms.RadioButton();
            this.chkScaleIndicator = new System.Windows.Forms.CheckBox();
            this.chkTemperatureIndicator = new System.Windows.Forms.CheckBox();
            this.chkWindIndicator = new System.Windows.Forms.CheckBox();
            this.chkOWM20 = new System.Windows.Forms.CheckBox();
            this.chkOWMRadar = new System.Windows.Forms.CheckBox();
            this.chkTextToSpeech = new System.Windows.Forms.CheckBox();
            this.txtAWXToken = new System.Windows.Forms.TextBox();
            this.label105 = new System.Windows.Forms.Label();
            this.linkAviationWeather = new System.Windows.Forms.LinkLabel();
            this.chkOWMPrecip = new System.Windows.Forms.CheckBox();
            this.chkOWMTemp = new System.Windows.Forms.CheckBox();
            this.btnDeleteMapTileCache = new System.Windows.Forms.Button();
            this.btnUSGSImagery = new System.Windows.Forms.RadioButton();
            this.btnUSGSTopo = new System.Windows.Forms.RadioButton();
            this.btnESRINatgeo = new System.Windows.Forms.RadioButton();
            this.btnESRITerrain = new System.Windows.Forms.RadioButton();
            this.btnESRIImagery = new System.Windows.Forms.RadioButton();
            this.btnESRITopo = new System.Windows.Forms.RadioButton();
            this.btnESRIDeLorme = new System.Windows.Forms.RadioButton();
            this.btnESRIStreet = new System.Windows.Forms.RadioButton();
            this.btnStamenTerrain = new System.Windows.Forms.RadioButton();
            this.btnStamenWatercolor = new System.Windows.Forms.RadioButton();
            this.btnStamenTonerLite = new System.Windows.Forms.RadioButton();
            this.btnStamenToner = new System.Windows.Forms.RadioButton();
            this.txtOWMAPIKey = new System.Windows.Forms.TextBox();
            this.label91 = new System.Windows.Forms.Label();
            this.linkOpenWeather = new System.Windows.Forms.LinkLabel();
            this.chkOWMWind = new System.Windows.Forms.CheckBox();
            this.chkOWMPressure = new System.Windows.Forms.CheckBox();
            this.chkOWMClouds = new System.Windows.Forms.CheckBox();
            this.txtOAIPClientID = new System.Windows.Forms.TextBox();
            this.label82 = new System.Windows.Forms.Label();
            this.linkOpenAIP = new System.Windows.Forms.LinkLabel();
            this.chkOAIPHotspots = new System.Windows.Forms.CheckBox();
            this.chkOAIPHangGlidings = new System.Windows.Forms.CheckBox();
            this.chkOAIPObstacles = new System.Windows.Forms.CheckBox();
            this.chkOAIPNavaids = new System.Windows.Forms.CheckBox();
            this.chkOAIPReportingPoints = new System.Windows.Forms.CheckBox();
            this.chkOAIPAirports = new System.Windows.Forms.CheckBox();
            this.chkOAIPAirspaces = new System.Windows.Forms.CheckBox();
            this.btnOTM = new System.Windows.Forms.RadioButton();
            this.btnOSM = new System.Windows.Forms.RadioButton();
            this.label90 = new System.Windows.Forms.Label();
            this.linkVatSim = new System.Windows.Forms.LinkLabel();
            this.lblVatSimTraffic = new System.Windows.Forms.Label();
            this.linkFlightShare = new System.Windows.Forms.LinkLabel();
            this.lblFlightShareTraffic = new System.Windows.Forms.Label();
            this.linkFSUIPC = new System.Windows.Forms.LinkLabel();
            this.label89 = new System.Windows.Forms.Label();
            this.tbVatSimId = new System.Windows.Forms.TextBox();
            this.lblVatSimId = new System.Windows.Forms.Label();
            this.chkShowVatSimAircraft = new System.Windows.Forms.CheckBox();
            this.chkShowFlightShareAircraft = new System.Windows.Forms.CheckBox();
            this.chkShowAiAircraft = new System.Windows.Forms.CheckBox();
            this.tabJoystick = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnSetModeDownKey3 = new System.Windows.Forms.Button();
            this.btnSetModeUpKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleActiveFlightsKey3 = new System.Windows.Forms.Button();
            this.btnSetScaleDownKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleWeatherKey3 = new System.Windows.Forms.Button();
            this.btnSetScaleUpKey3 = new System.Windows.Forms.Button();
            this.btnSetZoomAxis3 = new System.Windows.Forms.Button();
            this.btnSetZoomMapOutKey3 = new System.Windows.Forms.Button();
            this.btnSetZoomMapInKey3 = new System.Windows.Forms.Button();
            this.btnSetRecenterMapKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleSearchGpsKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleModeKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleLibraryKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleDevicesKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleSearchKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleFavoritesKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleStationsKey3 = new System.Windows.Forms.Button();
            this.btnSetToggleQueueKey3 = new System.Windows.Forms.Button();
            this.btnSetPowerKey3 = new System.Windows.Forms.Button();
            this.btnSetFavoriteKey3 = new System.Windows.Forms.Button();
            this.btnSetLikeKey3 = new System.Windows.Forms.Button();
            this.btnSetRangeAxis3 = new System.Windows.Forms.Button();
            this.btnSetRangeDownKey3 = new System.Windows.Forms.Button();
            this.btnSetRangeUpKey3 = new System.Windows.Forms.Button();
            this.btnSetTunerAxis3 = new System.Windows.Forms.Button();
            this.btnSetTunerDownKey3 = new System.Windows.Forms.Button();
            this.btnSetTunerUpKey3 = new System.Windows.Forms.Button();
            this.btnSetVolumeAxis3 = new System.Windows.Forms.Button();
            this.btnSetVolumeUpKey3 = new System.Windows.Forms.Button();
            this.btnSetRepeatKey3 = new System.Windows.Forms.Button();
            this.btnSetShuffleKey3 = new System.Windows.Forms.Button();
            this.btnSetPreviousKey3 = new System.Windows.Forms.Button();
            this.btnSetNextKey3 = new System.Windows.Forms.Button();
            this.btnSetPlayPauseKey3 = new System.Windows.Forms.Button();
            this.btnSetVolumeDownKey3 = new System.Windows.Forms.Button();
            this.btnSetModeDownKey2 = new System.Windows.Forms.Button();
            this.btnSetModeUpKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleActiveFlightsKey2 = new System.Windows.Forms.Button();
            this.btnSetScaleDownKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleWeatherKey2 = new System.Windows.Forms.Button();
            this.btnSetScaleUpKey2 = new System.Windows.Forms.Button();
            this.btnSetZoomAxis2 = new System.Windows.Forms.Button();
            this.btnSetZoomMapOutKey2 = new System.Windows.Forms.Button();
            this.btnSetZoomMapInKey2 = new System.Windows.Forms.Button();
            this.btnSetRecenterMapKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleSearchGpsKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleModeKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleLibraryKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleDevicesKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleSearchKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleFavoritesKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleStationsKey2 = new System.Windows.Forms.Button();
            this.btnSetToggleQueueKey2 = new System.Windows.Forms.Button();
            this.btnSetPowerKey2 = new System.Windows.Forms.Button();
            this.btnSetFavoriteKey2 = new System.Windows.Forms.Button();
            this.btnSetLikeKey2 = new System.Windows.Forms.Button();
            this.btnSetRangeAxis2 = new System.Windows.Forms.Button();
            this.btnSetRangeDownKey2 = new System.Windows.Forms.Button();
            this.btnSetRangeUpKey2 = new System.Windows.Forms.Button();
            this.btnSetTunerAxis2 = new System.Windows.Forms.Button();
            this.btnSetTunerDownKey2 = new System.Windows.Forms.Button();
            this.btnSetTunerUpKey2 = new System.Windows.Forms.Button();
            this.btnSetVolumeAxis2 = new System.Windows.Forms.Button();
            this.btnSetVolumeUpKey2 = new System.Windows.Forms.Button();
            this.btnSetRepeatKey2 = new System.Windows.Forms.Button();
            this.btnSetShuffleKey2 = new System.Windows.Forms.Button();
            this.btnSetPreviousKey2 = new System.Windows.Forms.Button();
            this.btnSetNextKey2 = new System.Windows.Forms.Button();
            this.btnSetPlayPauseKey2 = new System.Windows.Forms.Button();
            this.btnSetVolumeDownKey2 = new System.Windows.Forms.Button();
            this.btnSetModeDownKey = new System.Windows.Forms.Button();
            this.label111 = new System.Windows.Forms.Label();
            this.btnSetModeUpKey = new System.Windows.Forms.Button();
            this.label110 = new System.Windows.Forms.Label();
            this.btnSetToggleActiveFlightsKey = new System.Windows.Forms.Button();
            this.btnSetScaleDownKey = new System.Windows.Forms.Button();
            this.label107 = new System.Windows.Forms.Label();
            this.label108 = new System.Windows.Forms.Label();
            this.btnSetToggleWeatherKey = new System.Windows.Forms.Button();
            this.label92 = new System.Windows.Forms.Label();
            this.btnSetScaleUpKey = new System.Windows.Forms.Button();
            this.chkZoomReverseAxis = new System.Windows.Forms.CheckBox();
            this.label109 = new System.Windows.Forms.Label();
            this.btnSetZoomAxis = new System.Windows.Forms.Button();
            this.label88 = new System.Windows.Forms.Label();
            this.btnSetZoomMapOutKey = new System.Windows.Forms.Button();
            this.label87 = new System.Windows.Forms.Label();
            this.btnSetZoomMapInKey = new System.Windows.Forms.Button();
            this.label86 = new System.Windows.Forms.Label();
            this.btnSetRecenterMapKey = new System.Windows.Forms.Button();
            this.label85 = new System.Windows.Forms.Label();
            this.btnSetToggleSearchGpsKey = new System.Windows.Forms.Button();
            this.label84 = new System.Windows.Forms.Label();
            this.btnSetToggleModeKey = new System.Windows.Forms.Button();
            this.label79 = new System.Windows.Forms.Label();
            this.btnSetToggleLibraryKey = new System.Windows.Forms.Button();
            this.label78 = new System.Windows.Forms.Label();
            this.btnSetToggleDevicesKey = new System.Windows.Forms.Button();
            this.label77 = new System.Windows.Forms.Label();
            this.btnSetToggleSearchKey = new System.Windows.Forms.Button();
            this.label76 = new System.Windows.Forms.Label();
            this.btnSetToggleFavoritesKey = new System.Windows.Forms.Button();
            this.label75 = new System.Windows.Forms.Label();
            this.btnSetToggleStationsKey = new System.Windows.Forms.Button();
            this.label74 = new System.Windows.Forms.Label();
            this.btnSetToggleQueueKey = new System.Windows.Forms.Button();
            this.label73 = new System.Windows.Forms.Label();
            this.btnSetPowerKey = new System.Windows.Forms.Button();
            this.label72 = new System.Windows.Forms.Label();
            this.btnSetFavoriteKey = new System.Windows.Forms.Button();
            this.label71 = new System.Windows.Forms.Label();
            this.btnSetLikeKey = new System.Windows.Forms.Button();
            this.label70 = new System.Windows.Forms.Label();
            this.chkRangeReverseAxis = new System.Windows.Forms.CheckBox();
            this.btnSetRangeAxis = new System.Windows.Forms.Button();
            this.label69 = new System.Windows.Forms.Label();
            this.btnSetRangeDownKey = new System.Windows.Forms.Button();
            this.label68 = new System.Windows.Forms.Label();
            this.btnSetRangeUpKey = new System.Windows.Forms.Button();
            this.chkTunerReverseAxis = new System.Windows.Forms.CheckBox();
            this.btnSetTunerAxis = new System.Windows.Forms.Button();
            this.label67 = new System.Windows.Forms.Label();
            this.btnSetTunerDownKey = new System.Windows.Forms.Button();
            this.label66 = new System.Windows.Forms.Label();
            this.btnSetTunerUpKey = new System.Windows.Forms.Button();
            this.chkVolumeReverseAxis = new System.Windows.Forms.CheckBox();
            this.btnSetVolumeAxis = new System.Windows.Forms.Button();
            this.label65 = new System.Windows.Forms.Label();
            this.btnSetVolumeDownKey = new System.Windows.Forms.Button();
            this.label64 = new System.Windows.Forms.Label();
            this.btnSetVolumeUpKey = new System.Windows.Forms.Button();
            this.btnSetRepeatKey = new System.Windows.Forms.Button();
            this.btnSetShuffleKey = new System.Windows.Forms.Button();
            this.btnSetPreviousKey = new System.Windows.Forms.Button();
            this.btnSetNextKey = new System.Windows.Forms.Button();
            this.btnSetPlayPauseKey = new System.Windows.Forms.Button();
            this.label63 = new System.Windows.Forms.Label();
            this.label62 = new System.Windows.Forms.Label();
            this.label61 = new System.Windows.Forms.Label();
            this.label60 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.panelBinding = new TransparentPanel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.lblBinding = new System.Windows.Forms.Label();
            this.btnCancelBinding = new System.Windows.Forms.Button();
            this.tabFIP = new System.Windows.Forms.TabPage();
            this.linkFIP = new System.Windows.Forms.LinkLabel();
            this.pnlFIP = new System.Windows.Forms.Panel();
            this.label80 = new System.Windows.Forms.Label();
            this.tabOther = new System.Windows.Forms.TabPage();
            this.linkEFBConnect = new System.Windows.Forms.LinkLabel();
            this.label104 = new System.Windows.Forms.Label();
            this.linkMiltech = new System.Windows.Forms.LinkLabel();
            this.label103 = new System.Windows.Forms.Label();
            this.linkHypePerformanceGroup = new System.Windows.Forms.LinkLabel();
            this.label102 = new System.Windows.Forms.Label();
            this.linkPeixsoft = new System.Windows.Forms.LinkLabel();
            this.label101 = new System.Windows.Forms.Label();
            this.linkFsPanelServer = new System.Windows.Forms.LinkLabel();
            this.label100 = new System.Windows.Forms.Label();
            this.linkAirlandFS = new System.Windows.Forms.LinkLabel();
            this.label99 = new System.Windows.Forms.Label();
            this.linkLilNavMap = new System.Windows.Forms.LinkLabel();
            this.label98 = new System.Windows.Forms.Label();
            this.linkvPilot = new System.Windows.Forms.LinkLabel();
            this.label97 = new System.Windows.Forms.Label();
            this.linkFSDesktop = new System.Windows.Forms.LinkLabel();
            this.label96 = new System.Windows.Forms.Label();
            this.linkFSKneedboard = new System.Windows.Forms.LinkLabel();
            this.label95 = new System.Windows.Forms.Label();
            this.linkFSUIPC72 = new System.Windows.Forms.LinkLabel();
            this.linkFlightShare2 = new System.Windows.Forms.LinkLabel();
            this.label94 = new System.Windows.Forms.Label();
            this.label93 = new System.Windows.Forms.Label();
            this.chkCloseFSDesktopWhenQuiting = new System.Windows.Forms.CheckBox();
            this.chkClosePeixsoftConnectorOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseAirlandFSOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseFlightShareOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseFSUIPC7OnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseMiltechCarrierLauncherOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseFSKneedboardOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseFsPanelServerOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseEFBConnectOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseHypeOnQuit = new System.Windows.Forms.CheckBox();
            this.chkCloseLilNavMapOnQuit = new System.Windows.Forms.CheckBox();
            this.chkClosevPilotWhenQuiting = new System.Windows.Forms.CheckBox();
            this.btnCancelSettings = new System.Windows.Forms.Button();
            this.btnSaveSettings = new System.Windows.Forms.Button();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.historyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.statisticsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListRadio = new System.Windows.Forms.ImageList(this.components);
            this.imageListRadioSm = new System.Windows.Forms.ImageList(this.components);
            this.imageListRadioBig = new System.Windows.Forms.ImageList(this.components);
            this.checkMSFSTimer = new System.Windows.Forms.Timer(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.lblFlightSimStatus = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.timerLocation = new System.Windows.Forms.Timer(this.components);
            this.lblRXCom1 = new System.Windows.Forms.Label();
            this.lblRXCom2 = new System.Windows.Forms.Label();
            this.lblTXCom2 = new System.Windows.Forms.Label();
            this.lblTXCom1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblCom1 = new System.Windows.Forms.Label();
            this.lblCom2 = new System.Windows.Forms.Label();
            this.lblXpdr = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblAltitude = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblAirspeedIndicated = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.lblAirspeedTrue = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.contextMenuStripStations = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.favoriteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewStationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeIconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallIconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripFavorites = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.listToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.largeIconToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.smallIconToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.filterStationsTimer = new System.Windows.Forms.Timer(this.components);
            this.timerKeepAlive = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.historyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.readMeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForNewVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.lblTrueHeading = new System.Windows.Forms.Label();
            this.label57 = new System.Windows.Forms.Label();
            this.lblMagneticHeading = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.lblBattery = new System.Windows.Forms.Label();
            this.lblAvionics = new System.Windows.Forms.Label();
            this.btnSettings = new System.Windows.Forms.Button();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblExpires = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlAbout = new System.Windows.Forms.GroupBox();
            this.label53 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this.label41 = new System.Windows.Forms.Label();
            this.label42 = new System.Windows.Forms.Label();
            this.label54 = new System.Windows.Forms.Label();
            this.label55 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label48 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.label46 = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.label44 = new System.Windows.Forms.Label();
            this.label45 = new System.Windows.Forms.Label();
            this.lnkTelvatix = new System.Windows.Forms.LinkLabel();
            this.btnCloseAbout = new System.Windows.Forms.Button();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.label37 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblAboutVersion = new System.Windows.Forms.Label();
            this.label43 = new System.Windows.Forms.Label();
            this.pnlUpdate = new System.Windows.Forms.GroupBox();
            this.lblReleaseNotes = new System.Windows.Forms.Label();
            this.btnCloseUpdate = new System.Windows.Forms.Button();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.pnlLicense = new System.Windows.Forms.GroupBox();
            this.btnCloseLicense = new System.Windows.Forms.Button();
            this.lblLicense = new System.Windows.Forms.Label();
            this.pnlReadMe = new System.Windows.Forms.GroupBox();
            this.webReadMe = new System.Windows.Forms.WebBrowser();
            this.btnCloseReadMe = new System.Windows.Forms.Button();
            this.toolTipMetaData = new System.Windows.Forms.ToolTip(this.components);
            this.pnlDownloading = new System.Windows.Forms.GroupBox();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBarDownload = new NewProgressBar();
            this.btnCancelDownload = new System.Windows.Forms.Button();
            this.pnlRadio = new System.Windows.Forms.Panel();
            this.btnPowerRadio = new LedButton();
            this.lblStationsInRange = new System.Windows.Forms.Label();
            this.progressBarLoading = new NewProgressBar();
            this.lstRadio = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader7 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.pnlMetaRadio = new MetaPanel();
            this.pnlStationsBackground = new System.Windows.Forms.Panel();
            this.btnRefreshStationList = new System.Windows.Forms.Button();
            this.btnRadioSelect = new LedButton();
            this.btnTune = new LedButton();
            this.btnRange = new LedButton();
            this.btnFavorites = new LedButton();
            this.btnPlayRadio = new LedButton();
            this.btnRadioVolume = new LedButton();
            this.btnFavorite = new LedButton();
            this.btnRadioLink = new System.Windows.Forms.LinkLabel();
            this.pnlEdit = new System.Windows.Forms.GroupBox();
            this.label58 = new System.Windows.Forms.Label();
            this.numElevation = new System.Windows.Forms.NumericUpDown();
            this.label31 = new System.Windows.Forms.Label();
            this.numLongitude = new LatLngEditControl();
            this.label30 = new System.Windows.Forms.Label();
            this.numLatitude = new LatLngEditControl();
            this.chkHls = new System.Windows.Forms.CheckBox();
            this.label29 = new System.Windows.Forms.Label();
            this.numBitRate = new System.Windows.Forms.NumericUpDown();
            this.lstCodec = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.tbFavicon = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.tbHomePage = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.tbStreamUrl = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.tbState = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tbTags = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.tbCountryCode = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tbLanguageCode = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.tbLanguage = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.tbStateCode = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.tbCity = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.tbCountry = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbStationName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancelEdit = new System.Windows.Forms.Button();
            this.btnSaveStation = new System.Windows.Forms.Button();
            this.pnlGps = new System.Windows.Forms.Panel();
            this.btnWeather = new LedButton();
            this.btnDeleteTrack = new LedButton();
            this.btnSearchGps = new LedButton();
            this.btnDeleteAllWaypoints = new LedButton();
            this.btnFollowFlight = new LedButton();
            this.btnEraserTool = new LedButton();
            this.btnWaypointTool = new LedButton();
            this.pnlMetaGps = new MetaPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.lblActiveAircraft = new System.Windows.Forms.Label();
            this.lstActiveFlights = new FlickerFreeListBox();
            this.gMapControl1 = new GMap.NET.WindowsForms.GMapControl();
            this.label81 = new System.Windows.Forms.Label();
            this.btnGpsVolume = new LedButton();
            this.btnPowerGps = new LedButton();
            this.btnGpsSelect = new LedButton();
            this.btnGpsLink = new System.Windows.Forms.LinkLabel();
            this.btnRadioLink2 = new System.Windows.Forms.LinkLabel();
            this.pnlDevices = new System.Windows.Forms.Panel();
            this.lblDevices = new System.Windows.Forms.Label();
            this.btnSpotifyLink2 = new System.Windows.Forms.LinkLabel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lstDevices = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCurrentDevice = new System.Windows.Forms.Label();
            this.pictCurrentDevice = new System.Windows.Forms.PictureBox();
            this.pnlQueue = new System.Windows.Forms.Panel();
            this.lblQueue = new System.Windows.Forms.Label();
            this.btnSpotifyLink3 = new System.Windows.Forms.LinkLabel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlQueueItems = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.lblSearch = new System.Windows.Forms.Label();
            this.btnSpotifyLink4 = new System.Windows.Forms.LinkLabel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tbSearch = new ReturnTextBox();
            this.pnlSearchItems = new System.Windows.Forms.FlowLayoutPanel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.btnSearchGps2 = new System.Windows.Forms.Button();
            this.tbSearchGps = new ReturnTextBox();
            this.pnlSearchGpsItems = new System.Windows.Forms.FlowLayoutPanel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.webWeather = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.pnlWeather = new System.Windows.Forms.Panel();
            this.pictLoader2 = new System.Windows.Forms.PictureBox();
            this.lblWeatherTitle = new System.Windows.Forms.Label();
            this.btnGpsLink3 = new System.Windows.Forms.LinkLabel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.lstFavorites = new System.Windows.Forms.ListView();
            this.columnHeader8 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader9 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader10 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader11 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader12 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader13 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader14 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.pnlSearchGps = new System.Windows.Forms.Panel();
            this.picLoader = new System.Windows.Forms.PictureBox();
            this.label83 = new System.Windows.Forms.Label();
            this.btnGpsLink2 = new System.Windows.Forms.LinkLabel();
            this.pnlFavorites = new System.Windows.Forms.Panel();
            this.lblFavorites = new System.Windows.Forms.Label();
            this.pnlSpotify = new System.Windows.Forms.Panel();
            this.lblSpotifyNotConfigured = new System.Windows.Forms.Label();
            this.btnPowerSpotify = new LedButton();
            this.scrollPosition = new MyScrollBar();
            this.btnQueue = new LedButton();
            this.btnDevices = new LedButton();
            this.btnSearch = new LedButton();
            this.progressBarLoadPlaylists = new NewProgressBar();
            this.btnRefreshPlaylists = new System.Windows.Forms.Button();
            this.lblPlaylistsAndAlbums = new System.Windows.Forms.Label();
            this.lstPlaylists = new System.Windows.Forms.ListView();
            this.columnHeader15 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader16 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader18 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader20 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader17 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.imageListSpotify = new System.Windows.Forms.ImageList(this.components);
            this.imageListSpotifySm = new System.Windows.Forms.ImageList(this.components);
            this.btnSpotifySelect = new LedButton();
            this.btnSpotifyVolume = new LedButton();
            this.btnLike = new LedButton();
            this.btnShuffle = new LedButton();
            this.btnRepeat = new LedButton();
            this.btnPrev = new LedButton();
            this.btnNext = new LedButton();
            this.btnPlay = new LedButton();
            this.btnSpotifyLink = new System.Windows.Forms.LinkLabel();
            this.pnlMetaSpotify = new MetaPanel();
            this.pnlPlaylistsBackground = new System.Windows.Forms.Panel();
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.imageListSpotifyBig = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripPlaylists = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.followToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.listPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeIconPlaylistsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallIconPlaylistsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tilePlaylistsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripStationList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripMenuItem();
            this.loadPlaylistsTimer = new System.Windows.Forms.Timer(this.components);
            this.loadQueueTimer = new System.Windows.Forms.Timer(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.searchTimer = new System.Windows.Forms.Timer(this.components);
            this.searchItemsTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripQueue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.likeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.followToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripMap = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.timerFlight = new System.Windows.Forms.Timer(this.components);
            this.timerSearchGps = new System.Windows.Forms.Timer(this.components);
            this.activeFlightsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.followFlightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.messageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.blockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnMail = new GifImageControl();
            this.timerRadio = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripMap2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.weatherToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripBindings = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addBindingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearBindingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlSettings.SuspendLayout();
            this.tabControlSettings.SuspendLayout();
            this.tabMSFS.SuspendLayout();
            this.tabRadio.SuspendLayout();
            this.tabSpotify.SuspendLayout();
            this.tabGps.SuspendLayout();
            this.tabJoystick.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panelBinding.SuspendLayout();
            this.panel14.SuspendLayout();
            this.tabFIP.SuspendLayout();
            this.tabOther.SuspendLayout();
            this.contextMenuStripNotifyIcon.SuspendLayout();
            this.contextMenuStripStations.SuspendLayout();
            this.contextMenuStripFavorites.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.pnlAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pnlUpdate.SuspendLayout();
            this.pnlLicense.SuspendLayout();
            this.pnlReadMe.SuspendLayout();
            this.pnlDownloading.SuspendLayout();
            this.pnlRadio.SuspendLayout();
            this.pnlEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numElevation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLongitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLatitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBitRate)).BeginInit();
            this.pnlGps.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel12.SuspendLayout();
            this.pnlDevices.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictCurrentDevice)).BeginInit();
            this.pnlQueue.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webWeather)).BeginInit();
            this.pnlWeather.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictLoader2)).BeginInit();
            this.panel7.SuspendLayout();
            this.pnlSearchGps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoader)).BeginInit();
            this.pnlFavorites.SuspendLayout();
            this.pnlSpotify.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            this.contextMenuStripPlaylists.SuspendLayout();
            this.contextMenuStripStationList.SuspendLayout();
            this.contextMenuStripQueue.SuspendLayout();
            this.contextMenuStripSearch.SuspendLayout();
            this.contextMenuStripMap.SuspendLayout();
            this.activeFlightsContextMenuStrip.SuspendLayout();
            this.contextMenuStripMap2.SuspendLayout();
            this.contextMenuStripBindings.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerSpotify
            // 
            this.timerSpotify.Tick += new System.EventHandler(this.timerSpotify_Tick);
            // 
            // imageListSettings
            // 
            this.imageListSettings.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSettings.ImageStream")));
            this.imageListSettings.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSettings.Images.SetKeyName(0, "settings.ico");
            // 
            // pnlSettings
            // 
            this.pnlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.pnlSettings.Controls.Add(this.tabControlSettings);
            this.pnlSettings.Controls.Add(this.btnCancelSettings);
            this.pnlSettings.Controls.Add(this.btnSaveSettings);
            this.pnlSettings.ForeColor = System.Drawing.Color.White;
            this.pnlSettings.Location = new System.Drawing.Point(16, 31);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(677, 564);
            this.pnlSettings.TabIndex = 11;
            this.pnlSettings.TabStop = false;
            this.pnlSettings.Text = "Settings";
            this.pnlSettings.Visible = false;
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlSettings.Controls.Add(this.tabMSFS);
            this.tabControlSettings.Controls.Add(this.tabRadio);
            this.tabControlSettings.Controls.Add(this.tabSpotify);
            this.tabControlSettings.Controls.Add(this.tabGps);
            this.tabControlSettings.Controls.Add(this.tabJoystick);
            this.tabControlSettings.Controls.Add(this.tabFIP);
            this.tabControlSettings.Controls.Add(this.tabOther);
            this.tabControlSettings.Location = new System.Drawing.Point(10, 19);
            this.tabControlSettings.MyBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(657, 505);
            this.tabControlSettings.TabIndex = 38;
            this.tabControlSettings.SelectedIndexChanged += new System.EventHandler(this.tabControlSettings_SelectedIndexChanged);
            // 
            // tabMSFS
            // 
            this.tabMSFS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tabMSFS.Controls.Add(this.label113);
            this.tabMSFS.Controls.Add(this.txtEmail);
            this.tabMSFS.Controls.Add(this.label112);
            this.tabMSFS.Controls.Add(this.btnScaleReset);
            this.tabMSFS.Controls.Add(this.lblScale);
            this.tabMSFS.Controls.Add(this.btnScaleUp);
            this.tabMSFS.Controls.Add(this.btnScaleDown);
            this.tabMSFS.Controls.Add(this.label106);
            this.tabMSFS.Controls.Add(this.btnDeleteArtworkCache);
            this.tabMSFS.Controls.Add(this.btnColor);
            this.tabMSFS.Controls.Add(this.chkPauseInMenus);
            this.tabMSFS.Controls.Add(this.chkStartSpotifyWhenFlightStarts);
            this.tabMSFS.Controls.Add(this.chkStopSpotifyWhenFlightEnds);
            this.tabMSFS.Controls.Add(this.chkStartLastStationOnFlightStart);
            this.tabMSFS.Controls.Add(this.chkStopRadioOnFlightEnd);
            this.tabMSFS.Controls.Add(this.tbCallsign);
            this.tabMSFS.Controls.Add(this.label33);
            this.tabMSFS.Controls.Add(this.chkStartWithMSFS);
            this.tabMSFS.Controls.Add(this.lstAltitude);
            this.tabMSFS.Controls.Add(this.label13);
            this.tabMSFS.Controls.Add(this.chkShutDownWithMSFS);
            this.tabMSFS.Location = new System.Drawing.Point(4, 25);
            this.tabMSFS.Name = "tabMSFS";
            this.tabMSFS.Padding = new System.Windows.Forms.Padding(3);
            this.tabMSFS.Size = new System.Drawing.Size(649, 476);
            this.tabMSFS.TabIndex = 1;
            this.tabMSFS.Text = "General";
            // 
            // label113
            // 
            this.label113.AutoSize = true;
            this.label113.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label113.Location = new System.Drawing.Point(292, 46);
            this.label113.Name = "label113";
            this.label113.Size = new System.Drawing.Size(267, 13);
            this.label113.TabIndex = 59;
            this.label113.Text = "(If you want periodic communiction from the developer.)";
            // 
            // txtEmail
            // 
            this.txtEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.txtEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEmail.Location = new System.Drawing.Point(64, 43);
            this.txtEmail.MaxLength = 255;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(222, 20);
            this.txtEmail.TabIndex = 58;
            // 
            // label112
            // 
            this.label112.AutoSize = true;
            this.label112.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label112.Location = new System.Drawing.Point(26, 46);
            this.label112.Name = "label112";
            this.label112.Size = new System.Drawing.Size(35, 13);
            this.label112.TabIndex = 57;
            this.label112.Text = "Email:";
            // 
            // btnScaleReset
            // 
            this.btnScaleReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScaleReset.Image = global::FSRadio.Properties.Resources.reset;
            this.btnScaleReset.Location = new System.Drawing.Point(141, 264);
            this.btnScaleReset.Name = "btnScaleReset";
            this.btnScaleReset.Size = new System.Drawing.Size(40, 40);
            this.btnScaleReset.TabIndex = 56;
            this.btnScaleReset.UseVisualStyleBackColor = true;
            this.btnScaleReset.Click += new System.EventHandler(this.btnScaleReset_Click);
            // 
            // lblScale
            // 
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(187, 278);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(13, 13);
            this.lblScale.TabIndex = 55;
            this.lblScale.Text = "1";
            // 
            // btnScaleUp
            // 
            this.btnScaleUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScaleUp.Image = global::FSRadio.Properties.Resources.plus;
            this.btnScaleUp.Location = new System.Drawing.Point(95, 264);
            this.btnScaleUp.Name = "btnScaleUp";
            this.btnScaleUp.Size = new System.Drawing.Size(40, 40);
            this.btnScaleUp.TabIndex = 54;
            this.btnScaleUp.UseVisualStyleBackColor = true;
            this.btnScaleUp.Click += new System.EventHandler(this.btnScaleUp_Click);
            // 
            // btnScaleDown
            // 
            this.btnScaleDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScaleDown.Image = global::FSRadio.Properties.Resources.minus;
            this.btnScaleDown.Location = new System.Drawing.Point(49, 264);
            this.btnScaleDown.Name = "btnScaleDown";
            this.btnScaleDown.Size = new System.Drawing.Size(40, 40);
            this.btnScaleDown.TabIndex = 53;
            this.btnScaleDown.UseVisualStyleBackColor = true;
            this.btnScaleDown.Click += new System.EventHandler(this.btnScaleDown_Click);
            // 
            // label106
            // 
            this.label106.AutoSize = true;
            this.label106.Location = new System.Drawing.Point(14, 278);
            this.label106.Name = "label106";
            this.label106.Size = new System.Drawing.Size(37, 13);
            this.label106.TabIndex = 52;
            this.label106.Text = "Scale:";
            // 
            // btnDeleteArtworkCache
            // 
            this.btnDeleteArtworkCache.Location = new System.Drawing.Point(19, 356);
            this.btnDeleteArtworkCache.Name = "btnDeleteArtworkCache";
            this.btnDeleteArtworkCache.Size = new System.Drawing.Size(151, 23);
            this.btnDeleteArtworkCache.TabIndex = 51;
            this.btnDeleteArtworkCache.Text = "Clear Artwork Cache";
            this.btnDeleteArtworkCache.UseVisualStyleBackColor = true;
            this.btnDeleteArtworkCache.Click += new System.EventHandler(this.btnDeleteArtworkCache_Click);
            // 
            // btnColor
            // 
            this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnColor.Location = new System.Drawing.Point(44, 316);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(100, 23);
            this.btnColor.TabIndex = 50;
            this.btnColor.Text = "Button Color";
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // chkPauseInMenus
            // 
            this.chkPauseInMenus.AutoSize = true;
            this.chkPauseInMenus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPauseInMenus.Location = new System.Drawing.Point(17, 238);
            this.chkPauseInMenus.Name = "chkPauseInMenus";
            this.chkPauseInMenus.Size = new System.Drawing.Size(134, 17);
            this.chkPauseInMenus.TabIndex = 49;
            this.chkPauseInMenus.Text = "Pause Music In Menus";
            this.chkPauseInMenus.UseVisualStyleBackColor = true;
            // 
            // chkStartSpotifyWhenFlightStarts
            // 
            this.chkStartSpotifyWhenFlightStarts.AutoSize = true;
            this.chkStartSpotifyWhenFlightStarts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkStartSpotifyWhenFlightStarts.Location = new System.Drawing.Point(17, 215);
            this.chkStartSpotifyWhenFlightStarts.Name = "chkStartSpotifyWhenFlightStarts";
            this.chkStartSpotifyWhenFlightStarts.Size = new System.Drawing.Size(173, 17);
            this.chkStartSpotifyWhenFlightStarts.TabIndex = 47;
            this.chkStartSpotifyWhenFlightStarts.Text = "Start Spotify When Flight Starts";
            this.chkStartSpotifyWhenFlightStarts.UseVisualStyleBackColor = true;
            // 
            // chkStopSpotifyWhenFlightEnds
            // 
            this.chkStopSpotifyWhenFlightEnds.AutoSize = true;
            this.chkStopSpotifyWhenFlightEnds.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkStopSpotifyWhenFlightEnds.Location = new System.Drawing.Point(17, 170);
            this.chkStopSpotifyWhenFlightEnds.Name = "chkStopSpotifyWhenFlightEnds";
            this.chkStopSpotifyWhenFlightEnds.Size = new System.Drawing.Size(170, 17);
            this.chkStopSpotifyWhenFlightEnds.TabIndex = 45;
            this.chkStopSpotifyWhenFlightEnds.Text = "Stop Spotify When Flight Ends";
            this.chkStopSpotifyWhenFlightEnds.UseVisualStyleBackColor = true;
            // 
            // chkStartLastStationOnFlightStart
            // 
            this.chkStartLastStationOnFlightStart.AutoSize = true;
            this.chkStartLastStationOnFlightStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkStartLastStationOnFlightStart.Location = new System.Drawing.Point(17, 193);
            this.chkStartLastStationOnFlightStart.Name = "chkStartLastStationOnFlightStart";
            this.chkStartLastStationOnFlightStart.Size = new System.Drawing.Size(197, 17);
            this.chkStartLastStationOnFlightStart.TabIndex = 46;
            this.chkStartLastStationOnFlightStart.Text = "Start Last Station When Flight Starts";
            this.chkStartLastStationOnFlightStart.UseVisualStyleBackColor = true;
            // 
            // chkStopRadioOnFlightEnd
            // 
            this.chkStopRadioOnFlightEnd.AutoSize = true;
            this.chkStopRadioOnFlightEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkStopRadioOnFlightEnd.Location = new System.Drawing.Point(17, 147);
            this.chkStopRadioOnFlightEnd.Name = "chkStopRadioOnFlightEnd";
            this.chkStopRadioOnFlightEnd.Size = new System.Drawing.Size(166, 17);
            this.chkStopRadioOnFlightEnd.TabIndex = 44;
            this.chkStopRadioOnFlightEnd.Text = "Stop Radio When Flight Ends";
            this.chkStopRadioOnFlightEnd.UseVisualStyleBackColor = true;
            // 
            // tbCallsign
            // 
            this.tbCallsign.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbCallsign.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCallsign.Location = new System.Drawing.Point(64, 17);
            this.tbCallsign.MaxLength = 10;
            this.tbCallsign.Name = "tbCallsign";
            this.tbCallsign.Size = new System.Drawing.Size(97, 20);
            this.tbCallsign.TabIndex = 39;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label33.Location = new System.Drawing.Point(15, 22);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(46, 13);
            this.label33.TabIndex = 38;
            this.label33.Text = "Callsign:";
            // 
            // chkStartWithMSFS
            // 
            this.chkStartWithMSFS.AutoSize = true;
            this.chkStartWithMSFS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkStartWithMSFS.Location = new System.Drawing.Point(17, 124);
            this.chkStartWithMSFS.Name = "chkStartWithMSFS";
            this.chkStartWithMSFS.Size = new System.Drawing.Size(142, 17);
            this.chkStartWithMSFS.TabIndex = 43;
            this.chkStartWithMSFS.Text = "Start When MSFS Starts";
            this.chkStartWithMSFS.UseVisualStyleBackColor = true;
            // 
            // lstAltitude
            // 
            this.lstAltitude.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstAltitude.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstAltitude.FormattingEnabled = true;
            this.lstAltitude.Items.AddRange(new object[] {
            "Feet",
            "Meters"});
            this.lstAltitude.Location = new System.Drawing.Point(64, 69);
            this.lstAltitude.Name = "lstAltitude";
            this.lstAltitude.Size = new System.Drawing.Size(97, 21);
            this.lstAltitude.TabIndex = 41;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(16, 73);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(45, 13);
            this.label13.TabIndex = 40;
            this.label13.Text = "Altitude:";
            // 
            // chkShutDownWithMSFS
            // 
            this.chkShutDownWithMSFS.AutoSize = true;
            this.chkShutDownWithMSFS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShutDownWithMSFS.Location = new System.Drawing.Point(17, 101);
            this.chkShutDownWithMSFS.Name = "chkShutDownWithMSFS";
            this.chkShutDownWithMSFS.Size = new System.Drawing.Size(170, 17);
            this.chkShutDownWithMSFS.TabIndex = 42;
            this.chkShutDownWithMSFS.Text = "Shut Down When MSFS Quits";
            this.chkShutDownWithMSFS.UseVisualStyleBackColor = true;
            // 
            // tabRadio
            // 
            this.tabRadio.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tabRadio.Controls.Add(this.chkEnableRadioDistanceFailureEffect);
            this.tabRadio.Location = new System.Drawing.Point(4, 25);
            this.tabRadio.Name = "tabRadio";
            this.tabRadio.Size = new System.Drawing.Size(649, 476);
            this.tabRadio.TabIndex = 5;
            this.tabRadio.Text = "Radio";
            // 
            // chkEnableRadioDistanceFailureEffect
            // 
            this.chkEnableRadioDistanceFailureEffect.AutoSize = true;
            this.chkEnableRadioDistanceFailureEffect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEnableRadioDistanceFailureEffect.Location = new System.Drawing.Point(14, 14);
            this.chkEnableRadioDistanceFailureEffect.Name = "chkEnableRadioDistanceFailureEffect";
            this.chkEnableRadioDistanceFailureEffect.Size = new System.Drawing.Size(206, 17);
            this.chkEnableRadioDistanceFailureEffect.TabIndex = 45;
            this.chkEnableRadioDistanceFailureEffect.Text = "Enabled Radio Distance Failure Effect";
            this.chkEnableRadioDistanceFailureEffect.UseVisualStyleBackColor = true;
            // 
            // tabSpotify
            // 
            this.tabSpotify.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tabSpotify.Controls.Add(this.chkFeaturedPlaylists);
            this.tabSpotify.Controls.Add(this.lblCreateKeys);
            this.tabSpotify.Controls.Add(this.tbSecretID);
            this.tabSpotify.Controls.Add(this.label4);
            this.tabSpotify.Controls.Add(this.tbClientID);
            this.tabSpotify.Controls.Add(this.label3);
            this.tabSpotify.Location = new System.Drawing.Point(4, 25);
            this.tabSpotify.Name = "tabSpotify";
            this.tabSpotify.Padding = new System.Windows.Forms.Padding(3);
            this.tabSpotify.Size = new System.Drawing.Size(649, 476);
            this.tabSpotify.TabIndex = 0;
            this.tabSpotify.Text = "Spotify";
            // 
            // chkFeaturedPlaylists
            // 
            this.chkFeaturedPlaylists.AutoSize = true;
            this.chkFeaturedPlaylists.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkFeaturedPlaylists.Location = new System.Drawing.Point(440, 42);
            this.chkFeaturedPlaylists.Name = "chkFeaturedPlaylists";
            this.chkFeaturedPlaylists.Size = new System.Drawing.Size(108, 17);
            this.chkFeaturedPlaylists.TabIndex = 42;
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
            this.InitializeComponentPart6();
            this.InitializeComponentPart7();
        }
    }
}
