/*
 * Keeps window geometry, map zoom levels, display toggles and joystick bindings as named values
 * under one per-user registry key, and opens that key again on every get and set instead of
 * keeping a copy in memory. Sizes and points are stored as their ToString text and rebuilt by
 * stripping braces, letters and equals signs, then splitting on the comma. Doubles and booleans go
 * round as text, and bindings go round as JSON from Newtonsoft. When a value is missing, each
 * property returns its own default, and setting a binding to null deletes its value. The
 * properties share no state except the registry key, so they can be read and written in any order.
 */
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Reads and writes go straight to the registry on every access, with no cached copy, so a
        /// value set here is visible to the next get at once. Every accessor expects
        /// HKCU\SOFTWARE\Telvatix\FSRadio to exist already: OpenSubKey returns null for a missing
        /// key, and the chained call would then throw.
        /// </summary>
        public Size HistoryWindowSize
        {
            // The getter checks that the value name exists before reading it. On a profile where
            // nothing has been saved yet, this returns the default instead of calling ToString on
            // the null that GetValue would give back.
            get
            {
                // GetValueNames returns the key's value names as a string array. Contains here is
                // the LINQ extension with the default string comparer, so names must match exactly
                // as written.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("HistoryWindowSize"))
                {
                    // The setter stores Size.ToString(), so the text looks like {Width=1002,
                    // Height=606}. Removing braces, letters and '=' leaves "1002, 606", and
                    // splitting on the comma gives "1002" and " 606". A minus sign is not removed
                    // by the pattern, so negative numbers come through as well.
                    string[] s = Regex.Replace(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("HistoryWindowSize").ToString(), "[{}a-zA-Z=]", "").Split(',');
                    // int.Parse accepts the leading space left on the second part. Text that does
                    // not reduce to two comma-separated integers makes this line throw, and so
                    // does text with no comma, which leaves s with only one element.
                    return new Size(int.Parse(s[0]), int.Parse(s[1]));
                }
                // This default applies until a size has been saved. StatisticsWindowSize falls
                // back to the same 1002 by 606 pair, and StatisticsWindowLocation uses it to
                // centre its window.
                return new Size(1002, 606);
            }
            set
            {
                // Given a Size, SetValue writes its ToString text as a string value, which is the
                // format the regex in the getter expects. If the stored format changes, the parser
                // above must change with it.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("HistoryWindowSize",value);
            }
        }

        public bool HistoryWindowMaximized
        {
            get
            {
                // Because && short-circuits, a missing value reads as false and GetValue is never
                // called. The setter passes a bool, which the registry stores as the text "True"
                // or "False", and Convert.ToBoolean parses that text back.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("HistoryWindowMaximized") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("HistoryWindowMaximized"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("HistoryWindowMaximized", value);
            }
        }

        public double HistoryWindowZoom
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("HistoryWindowZoom"))
                {
                    return Convert.ToDouble(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("HistoryWindowZoom"));
                }
                // The float literal 10f widens exactly to the double 10.0, so the default zoom is
                // 10.
                return 10f;
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("HistoryWindowZoom", value);
            }
        }

        public double GpsZoom
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("GpsZoom"))
                {
                    return Convert.ToDouble(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("GpsZoom"));
                }
                // With no saved value the zoom is 4. Storage and parsing work the same way as for
                // HistoryWindowZoom.
                return 4f;
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("GpsZoom", value);
            }
        }

        public bool ShowAiAircraft
        {
            get
            {
                // The default is inverted here: because of !Contains || ..., a missing value reads
                // as true. AI aircraft stay shown until a value that parses as false has been
                // stored.
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShowAiAircraft") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShowAiAircraft"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShowAiAircraft", value);
            }
        }

        public bool ShowVatSimAircraft
        {
            get
            {
                // Unlike ShowAiAircraft, this one defaults to false. The value must both exist and
                // parse as true.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShowVatSimAircraft") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShowVatSimAircraft"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShowVatSimAircraft", value);
            }
        }
        
        public bool ShowFlightShareAircraft
        {
            get
            {
                // Follows the same false-by-default rule as ShowVatSimAircraft, so a fresh profile
                // reads false.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShowFlightShareAircraft") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShowFlightShareAircraft"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShowFlightShareAircraft", value);
            }
        }
        
        public Point StatisticsWindowLocation
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("StatisticsWindowLocation"))
                {
                    // Point.ToString gives text such as {X=-8,Y=-8}, and the regex reduces it to
                    // "-8,-8". The minus signs survive, so a position left of or above the screen
                    // origin reads back unchanged.
                    string[] s = Regex.Replace(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("StatisticsWindowLocation").ToString(), "[{}a-zA-Z=]", "").Split(',');
                    return new Point(int.Parse(s[0]), int.Parse(s[1]));
                }
                // With no saved position, a 1002 by 606 window is centred in the working area of
                // the screen that holds Form. For a working area at (0,0) that is 1920 by 1040,
                // this gives (459, 217). Integer division truncates toward zero, so a working area
                // only 1000 wide gives X = -1.
                return new Point(Screen.FromControl(Form).WorkingArea.X+(Screen.FromControl(Form).WorkingArea.Width-1002)/2, Screen.FromControl(Form).WorkingArea.Y+(Screen.FromControl(Form).WorkingArea.Height-606)/2);
            }
            set
            {
                // The value is stored as Point.ToString text, the same form the getter's regex
                // strips and splits.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("StatisticsWindowLocation",value);
            }
        }

        public Size StatisticsWindowSize
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("StatisticsWindowSize"))
                {
                    string[] s = Regex.Replace(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("StatisticsWindowSize").ToString(), "[{}a-zA-Z=]", "").Split(',');
                    return new Size(int.Parse(s[0]), int.Parse(s[1]));
                }
                // This falls back to the same default as HistoryWindowSize, but the two sizes are
                // stored under separate value names and never affect each other.
                return new Size(1002, 606);
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("StatisticsWindowSize",value);
            }
        }

        public bool StatisticsWindowMaximized
        {
            get
            {
                // A missing value reads as false, so the window opens un-maximized until true has
                // been stored.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("StatisticsWindowMaximized") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("StatisticsWindowMaximized"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("StatisticsWindowMaximized", value);
            }
        }

        public bool EnableRadioDistanceFailureEffect
        {
            get
            {
                // A missing value reads as true. The stored object goes through ToString first so
                // Convert.ToBoolean always gets a string. Boolean parsing ignores case, so "true"
                // written by this setter and "True" written by a plain bool SetValue both read as
                // true.
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("EnableRadioDistanceFailureEffect") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("EnableRadioDistanceFailureEffect").ToString().ToLower());
            }
            set
            {
                // The setter stores lowercase text, "true" or "false", rather than the bool
                // itself. That text is what the getter's ToLower and ToBoolean handle.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("EnableRadioDistanceFailureEffect", value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Because this property is static, it can be read or set without an AppSettings instance.
        /// Because it lives in the registry, its value outlasts the process that wrote it.
        /// </summary>
        public static bool Restarting
        {
            get
            {
                // Defaults to false when the value is absent. Otherwise it parses the same
                // lowercase text that the setter below writes.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("Restarting") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("Restarting").ToString().ToLower());
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("Restarting", value.ToString().ToLower());
            }
        }

        public bool PauseInMenus
        {
            get
            {
                // PauseInMenus defaults to true when missing, like ShowAiAircraft and
                // EnableRadioDistanceFailureEffect.
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PauseInMenus") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PauseInMenus").ToString().ToLower());
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PauseInMenus", value.ToString().ToLower());
            }
        }

        /// <summary>
        /// This property and every binding property after it store one JoystickBinding as JSON
        /// text, under a value name that matches the property name. An absent value reads as null,
        /// and assigning null deletes the stored value.
        /// </summary>
        public JoystickBinding PlayPauseBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding"))
                {
                    // Newtonsoft deserializes the text with default settings, so only the members
                    // it serializes by default go round. Stored text that is not valid JSON for
                    // this type makes the getter throw.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PlayPauseBinding").ToString());
                }

                return null;
            }
            set
            {
                // A non-null binding is serialized and overwrites any earlier JSON. Nothing is
                // merged with the previous value.
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PlayPauseBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // DeleteValue called with only a name throws when the value is absent. This
                    // check turns assigning null to an unset binding into a no-op.
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PlayPauseBinding");
                    }
                }
            }
        }

        public JoystickBinding NextBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding"))
                {
                    // Each get deserializes a new object. Changes made to the returned binding are
                    // not saved until the object is assigned back to the property.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("NextBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    // Nothing compares this binding with the others. Two properties can store
                    // identical JSON, and each is saved independently.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("NextBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding"))
                    {
                        // Once the value is deleted, GetValueNames no longer lists it, so the next
                        // get returns null.
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("NextBinding");
                    }
                }
            }
        }

        public JoystickBinding PreviousBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding"))
                {
                    // Reading this binding twice gives two separate objects with equal content,
                    // not the same reference.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PreviousBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    // The write happens at once, so a get right after it returns the binding just
                    // stored.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PreviousBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PreviousBinding");
                    }
                }
            }
        }

        public JoystickBinding RepeatBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding"))
                {
                    // Uses the same null-when-missing read as the other bindings. Callers must
                    // handle a null result before using the binding.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RepeatBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    // The serialized JSON replaces the whole stored text for this name.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RepeatBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RepeatBinding");
                    }
                }
            }
        }

        public JoystickBinding ShuffleBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding"))
                {
                    // Throws from JsonConvert if the stored text cannot be read as a
                    // JoystickBinding.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShuffleBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShuffleBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ShuffleBinding");
                    }
                }
            }
        }

        public JoystickBinding LikeBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding"))
                {
                    // Follows the same JSON pattern as PlayPauseBinding, under its own value name.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("LikeBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("LikeBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("LikeBinding");
                    }
                }
            }
        }

        public JoystickBinding FavoriteBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding"))
                {
                    // A missing value returns null.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("FavoriteBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("FavoriteBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("FavoriteBinding");
                    }
                }
            }
        }

        public JoystickBinding VolumeUpBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding"))
                {
                    // The up and down volume bindings are stored independently. Setting one never
                    // changes or deletes the other.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeUpBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeUpBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeUpBinding");
                    }
                }
            }
        }  
        
        public JoystickBinding VolumeDownBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding"))
                {
                    // A missing value returns null.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeDownBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeDownBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeDownBinding");
                    }
                }
            }
        }  
        
        public JoystickBinding VolumeAxisBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding"))
                {
                    // The axis binding uses the same JoystickBinding type and JSON format as the
                    // button bindings. Nothing in this accessor treats an axis differently from a
                    // button.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeAxisBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeAxisBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeAxisBinding");
                    }
                }
            }
        }

        public JoystickBinding TunerUpBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding"))
                {
                    // The tuner up and down bindings are separate values. Clearing one with null
                    // leaves the other in place.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerUpBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerUpBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerUpBinding");
                    }
                }
            }
        }  
        
        public JoystickBinding TunerDownBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding"))
                {
                    // A missing value returns null.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerDownBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerDownBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerDownBinding");
                    }
                }
            }
        }  
        
        public JoystickBinding TunerAxisBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding"))
                {
                    // Like VolumeAxisBinding, this is stored and read in exactly the same way as
                    // the button bindings.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerAxisBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerAxisBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerAxisBinding");
                    }
                }
            }
        }

        public JoystickBinding RangeUpBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding"))
                {
                    // The range up and down bindings each round-trip through JSON under their own
                    // value names.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeUpBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeUpBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeUpBinding");
                    }
                }
            }
        }

        public JoystickBinding RangeDownBinding
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding"))
                {
                    // A missing value returns null.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeDownBinding").ToString());
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeDownBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding"))
                    {
                        // Reached only when null is assigned and the value exists. Removing it
                        // makes RangeDownBinding read as null from then on.
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeDownBinding");
                    }
                }
            }
        }
    }
}
