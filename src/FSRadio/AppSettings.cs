/*
 * Stores and restores user settings as named values in a per-user registry key, with one property
 * per setting. The constructor creates the key path and then seeds a user identifier and an
 * install path on first use, so every later getter can open the key with write access. Integer
 * settings are written through SetValue as DWORD values, while booleans, enums, GUIDs, colours and
 * points are written as text and parsed back in their getters. The owning form is kept for the
 * settings whose defaults depend on it: the generated callsign and the centred window positions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Every setting lives as a named value under HKCU\SOFTWARE\Telvatix\FSRadio. Each getter and
    /// setter reopens the key, so nothing is cached and a value changed elsewhere is seen on the
    /// next read. A missing value yields the default in that getter; a setter always writes it.
    /// </summary>
    public partial class AppSettings
    {
        /// <summary>
        /// Owning window, read by the Callsign getter for its tail number prefix and by the two
        /// location getters to pick the screen and size to centre on. The static ButtonColor and
        /// AltitudeScale never touch it, which is why they can be static.
        /// </summary>
        private FSRadioMain Form { get; set; }

        /// <summary>
        /// Form is assigned before anything else so the object is complete even though the seeding
        /// steps below do not read it. The parent key is created before the child key, and each is
        /// created only when OpenSubKey reports it absent, so running this on every start leaves an
        /// existing key and its values untouched.
        /// </summary>
        public AppSettings(FSRadioMain form)
        {
            Form = form;

            // Initialize Properties
            if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix") == null)
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Telvatix");
            // This key must exist before the seeding below, because every getter calls
            // GetValueNames on the result of OpenSubKey and would hit a null reference if the key
            // were missing.
            if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio") == null)
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Telvatix\FSRadio");

            // A missing UserId reads as Guid.Empty, so this branch generates and stores a GUID
            // only on the first run; later constructions read the stored one and keep it. A stored
            // value that parses to the empty GUID is replaced the same way.
            if (UserId == Guid.Empty)
                UserId = Guid.NewGuid();

            // A missing InstallPath reads as an empty string, so the executing directory is
            // recorded once; a stored non-empty path is kept as is on later runs, even if the
            // executable's directory is different by then.
            if (string.IsNullOrEmpty(InstallPath))
                InstallPath = Tools.GetExecutingDirectory();
        }

        /// <summary>
        /// Plain text setting; the stored value is returned through ToString and an absent value
        /// gives an empty string, so callers test for emptiness rather than null.
        /// </summary>
        public string ClientID
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ClientID"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ClientID").ToString();
                return string.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ClientID", value); }
        }

        /// <summary>
        /// The setter passes an int, which SetValue stores as a DWORD; Convert.ToInt32 unboxes it
        /// on read, and would also parse a value stored as numeric text. An absent value reads as
        /// 0.
        /// </summary>
        public int VatSimID
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("VatSimID"))
                    return Convert.ToInt32(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("VatSimID"));
                return 0;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("VatSimID", value); }
        }

        /// <summary>
        /// Seeded by the constructor with the executing directory when empty, so after construction
        /// this normally holds a path.
        /// </summary>
        public string InstallPath
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("InstallPath"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("InstallPath").ToString();
                return string.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("InstallPath", value); }
        }

        /// <summary>
        /// Plain text setting stored and returned unchanged; absent gives an empty string.
        /// </summary>
        public string SecretID
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("SecretID"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("SecretID").ToString();
                return string.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("SecretID", value); }
        }

        /// <summary>
        /// Integer setting stored as a DWORD; reads as 100 until a value is written.
        /// </summary>
        public int Range
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Range"))
                    return Convert.ToInt32(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Range"));
                return 100;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Range", value); }
        }

        /// <summary>
        /// Integer setting stored as a DWORD; reads as 50 until a value is written.
        /// </summary>
        public int Volume
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Volume"))
                    return Convert.ToInt32(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Volume"));
                return 50;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Volume", value); }
        }

        /// <summary>
        /// SetValue receives a boxed bool, which is not an int, so it is stored as the text "True"
        /// or "False"; Convert.ToBoolean parses that text back. Unlike most switches here, an
        /// absent value reads as true.
        /// </summary>
        public bool ShutDownWithMSFS
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ShutDownWithMSFS"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ShutDownWithMSFS"));
                return true;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ShutDownWithMSFS", value); }
        }

        /// <summary>
        /// Stored as "True" or "False" text like the other switches; absent reads as false.
        /// </summary>
        public bool ClosevPilotWhenQuiting
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ClosevPilotWhenQuiting"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ClosevPilotWhenQuiting"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ClosevPilotWhenQuiting", value); }
        }

        /// <summary>
        /// Static, so it can be read without an AppSettings instance; it opens the key itself. Any
        /// stored text is returned unchecked, and an absent value gives "Feet".
        /// </summary>
        public static string AltitudeScale
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("AltitudeScale"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("AltitudeScale").ToString();
                return "Feet";
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("AltitudeScale", value); }
        }

        /// <summary>
        /// Reads as true until something writes false, so the value stays true on every start until
        /// a caller explicitly clears it.
        /// </summary>
        public bool FirstRun
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("FirstRun"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("FirstRun"));
                return true;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("FirstRun", value); }
        }

        /// <summary>
        /// This and the other Close...OnQuit switches below share one pattern: text "True" or
        /// "False" parsed by Convert.ToBoolean, with false when absent.
        /// </summary>
        public bool CloseFSUIPC7OnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseFSUIPC7OnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseFSUIPC7OnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseFSUIPC7OnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseHypeOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseHypeOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseHypeOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseHypeOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseEFBConnectOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseEFBConnectOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseEFBConnectOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseEFBConnectOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool ClosePilotShareOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ClosePilotShareOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ClosePilotShareOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ClosePilotShareOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseAirlandFSOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseAirlandFSOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseAirlandFSOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseAirlandFSOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseFSKneeboardOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseFSKneeboardOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseFSKneeboardOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseFSKneeboardOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseFSDesktopOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseFSDesktopOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseFSDesktopOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseFSDesktopOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseLilNavMapOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseLilNavMapOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseLilNavMapOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseLilNavMapOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseFSPanelServerOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseFSPanelServerOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseFSPanelServerOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseFSPanelServerOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseMiltechCarrierLauncherOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseMiltechCarrierLauncherOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseMiltechCarrierLauncherOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseMiltechCarrierLauncherOnQuit", value); }
        }

        /// <summary>
        /// A boxed View enum is not an int, so SetValue stores its name, for example "Details" or
        /// "LargeIcon"; Enum.Parse turns that name back into the enum. Absent reads as
        /// View.Details.
        /// </summary>
        public View PlaylistListView
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("PlaylistListView"))
                    return (View)Enum.Parse(typeof(View), Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("PlaylistListView").ToString());
                return View.Details;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("PlaylistListView", value); }
        }

        /// <summary>
        /// Same enum-name storage as PlaylistListView; absent reads as View.Details.
        /// </summary>
        public View RadioListView
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("RadioListView"))
                    return (View)Enum.Parse(typeof(View), Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("RadioListView").ToString());
                return View.Details;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("RadioListView", value); }
        }

        /// <summary>
        /// Same enum-name storage as PlaylistListView; absent reads as View.Details.
        /// </summary>
        public View FavoritesListView
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("FavoritesListView"))
                    return (View)Enum.Parse(typeof(View), Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("FavoritesListView").ToString());
                return View.Details;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("FavoritesListView", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool CloseFlightShareOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("CloseFlightShareOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("CloseFlightShareOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("CloseFlightShareOnQuit", value); }
        }

        /// <summary>
        /// Same close-on-quit pattern; absent reads as false.
        /// </summary>
        public bool ClosePeixsoftConnectorOnQuit
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ClosePeixsoftConnectorOnQuit"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ClosePeixsoftConnectorOnQuit"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ClosePeixsoftConnectorOnQuit", value); }
        }

        /// <summary>
        /// The GUID is stored as its string form and rebuilt with the Guid string constructor.
        /// Absent reads as Guid.Empty, which is the signal the constructor uses to generate and
        /// store a fresh one.
        /// </summary>
        public Guid UserId
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("UserId"))
                    return new Guid(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("UserId").ToString());
                return Guid.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("UserId", value); }
        }

        /// <summary>
        /// Two fallbacks apply, and neither writes its result back to the registry. A stored empty
        /// string gets a generated callsign built from the form's prefix, while a missing value
        /// gets a random one.
        /// </summary>
        public string Callsign
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Callsign"))
                {
                    var callsign = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Callsign").ToString();
                    // An empty stored value is replaced by Tools.CreateCallsign using
                    // Form.TailNumberPrefix, so this path needs the form to be set; the result is
                    // returned without being stored.
                    if (string.IsNullOrEmpty(callsign))
                        callsign = Tools.CreateCallsign(Form.TailNumberPrefix);
                    return callsign;
                }
                // With no value at all the result is the letter N followed by the five characters
                // from Tools.RandomString(5), which is also not stored.
                return $"N{Tools.RandomString(5)}";
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Callsign", value); }
        }

        /// <summary>
        /// Plain text setting; absent gives an empty string.
        /// </summary>
        public string Email
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Email"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Email").ToString();
                return string.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Email", value); }
        }

        /// <summary>
        /// This and the next three flight start and stop switches are stored as "True" or "False"
        /// text and read as false when absent.
        /// </summary>
        public bool StopSpotifyWhenFlightEnds
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("StopSpotifyWhenFlightEnds"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("StopSpotifyWhenFlightEnds"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("StopSpotifyWhenFlightEnds", value); }
        }

        /// <summary>
        /// Same text boolean storage; absent reads as false.
        /// </summary>
        public bool StopRadioWhenFlightEnds
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("StopRadioWhenFlightEnds"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("StopRadioWhenFlightEnds"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("StopRadioWhenFlightEnds", value); }
        }

        /// <summary>
        /// Same text boolean storage; absent reads as false.
        /// </summary>
        public bool StartLastStationWhenFlightStarts
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("StartLastStationWhenFlightStarts"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("StartLastStationWhenFlightStarts"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("StartLastStationWhenFlightStarts", value); }
        }

        /// <summary>
        /// Same text boolean storage; absent reads as false.
        /// </summary>
        public bool StartSpotifyWhenFlightStarts
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("StartSpotifyWhenFlightStarts"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("StartSpotifyWhenFlightStarts"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("StartSpotifyWhenFlightStarts", value); }
        }

        /// <summary>
        /// The setter writes the enum name explicitly with ToString, and Enum.Parse reads it back
        /// by name, so the stored text must match a StationType member. Absent reads as
        /// StationType.None.
        /// </summary>
        public StationType LastPlayedStationType
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("LastPlayedStationType"))
                    return (StationType)Enum.Parse(typeof(StationType), Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("LastPlayedStationType").ToString());
                return StationType.None;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("LastPlayedStationType", value.ToString()); }
        }

        /// <summary>
        /// Plain text setting paired with LastPlayedStationType; absent gives an empty string.
        /// </summary>
        public string LastStation
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("LastStation"))
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("LastStation").ToString();
                return string.Empty;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("LastStation", value); }
        }

        /// <summary>
        /// Text boolean like the others, but absent reads as true.
        /// </summary>
        public bool Power
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Power"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Power"));
                return true;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Power", value); }
        }

        /// <summary>
        /// Text boolean; absent reads as false.
        /// </summary>
        public bool FeaturedPlaylists
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("FeaturedPlaylists"))
                    return Convert.ToBoolean(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("FeaturedPlaylists"));
                return false;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("FeaturedPlaylists", value); }
        }

        /// <summary>
        /// Static like AltitudeScale and opens the key itself. The colour is written through the
        /// ToHtml extension and read back with ColorTranslator.FromHtml, so both must agree on the
        /// text form. Absent reads as Color.Cyan.
        /// </summary>
        public static Color ButtonColor
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("ButtonColor"))
                    return ColorTranslator.FromHtml(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("ButtonColor").ToString());
                return Color.Cyan;
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("ButtonColor", value.ToHtml()); }
        }

        /// <summary>
        /// SetValue receives a boxed Point, which is stored as Point.ToString text such as
        /// "{X=120,Y=45}"; the getter parses that format back by hand.
        /// </summary>
        public Point Location
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("Location"))
                {
                    // The regex removes braces, letters and equals signs, leaving only digits,
                    // signs and the comma. For example "{X=-8,Y=120}" becomes "-8,120" and splits
                    // into "-8" and "120"; the minus sign is kept, so positions left of or above
                    // the primary screen survive the round trip.
                    String[] loc = Regex.Replace(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("Location").ToString(), @"[\{\}a-zA-Z=]", "").Split(',');
                    return new Point(Int32.Parse(loc[0]), Int32.Parse(loc[1]));
                }
                // With nothing stored, the form is centred in the working area of the screen that
                // holds it, using integer division. For example, a working area at X 0 and width
                // 1920 with a form 400 wide gives X = 0 + (1920 - 400) / 2 = 760.
                return new Point(Screen.FromControl(Form).WorkingArea.X + (Screen.FromControl(Form).WorkingArea.Width - Form.Width) / 2, Screen.FromControl(Form).WorkingArea.Y + (Screen.FromControl(Form).WorkingArea.Height - Form.Height) / 2);
            }
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("Location", value); }
        }

        /// <summary>
        /// Same text storage and parsing as Location, but its default centres a fixed size instead
        /// of the main form's size.
        /// </summary>
        public Point HistoryWindowLocation
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValueNames().Contains("HistoryWindowLocation"))
                {
                    String[] loc = Regex.Replace(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).GetValue("HistoryWindowLocation").ToString(), @"[\{\}a-zA-Z=]", "").Split(',');
                    return new Point(Int32.Parse(loc[0]), Int32.Parse(loc[1]));
                }
                // The default centres a 1002 by 606 area on the main form's screen. For example, a
                // working area at 0,0 sized 1920 by 1040 gives X = (1920 - 1002) / 2 = 459 and Y =
                // (1040 - 606) / 2 = 217.
                return new Point(Screen.FromControl(Form).WorkingArea.X + (Screen.FromControl(Form).WorkingArea.Width - 1002) / 2, Screen.FromControl(Form).WorkingArea.Y + (Screen.FromControl(Form).WorkingArea.Height - 606) / 2);
            }
            // Written as Point.ToString text, the same "{X=..,Y=..}" form that the getter's regex
            // strips back down to two numbers.
            set { Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Telvatix\FSRadio", true).SetValue("HistoryWindowLocation", value); }
        }
    }

}
