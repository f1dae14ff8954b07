/*
 * Extends AppSettings with sixteen JoystickBinding properties, each stored as a JSON string under
 * the app's key in HKEY_CURRENT_USER, in a registry value named exactly like the property. Every
 * get and set reopens that key for writing and goes straight to the registry, keeping no cached
 * copy, so a value written through any of them is seen by the next read. A getter returns null
 * when its value is absent, and assigning null deletes the value, so null round-trips as absence.
 * The key must already exist, because OpenSubKey opens an existing key and does not create one.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Stored as the registry value ToggleStationsBinding3. The get/set pattern here repeats
        /// unchanged for every property below; only the value name differs.
        /// </summary>
        public JoystickBinding ToggleStationsBinding3 {
            get
            {
                // The name check comes first because GetValue on a missing name returns null, and
                // calling ToString on that would throw. With the check, an unset binding reads as
                // null. The text is parsed with default Newtonsoft settings, and each read builds
                // a new JoystickBinding, so changing a returned object does not reach the registry
                // until it is assigned back.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleStationsBinding3").ToString());
                else
                    return null;
            }
            set
            {
                // A non-null binding is serialized and written with SetValue, which stores a
                // string as a registry string value and replaces any earlier value of that name.
                if(value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleStationsBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    // DeleteValue with only a name throws when the value does not exist, so this
                    // check makes clearing an unset binding a no-op.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleStationsBinding3");
                }
            }
        }

		/// <summary>
		/// Persists under ToggleFavoritesBinding3. The getter opens the key twice, once to list the
		/// value names and once to read, and each opening stands on its own.
		/// </summary>
		public JoystickBinding ToggleFavoritesBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleFavoritesBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleFavoritesBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    // Clearing twice does no harm: the second call finds no
                    // ToggleFavoritesBinding3 name and skips DeleteValue.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleFavoritesBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleSearchBinding3, a different name from ToggleSearchGpsBinding3, so the
		/// two bindings are stored and cleared independently.
		/// </summary>
		public JoystickBinding ToggleSearchBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchBinding3").ToString());
                else
                    return null;
            }
            set
            {
                // The binding's contents are not checked. Whatever JsonConvert.SerializeObject
                // emits for it is written as is.
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleDevicesBinding3. The JSON is whatever Newtonsoft produces for
		/// JoystickBinding. Members added to that type later appear on the next write, and older
		/// stored text that lacks them reads back with their default values.
		/// </summary>
		public JoystickBinding ToggleDevicesBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleDevicesBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleDevicesBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleDevicesBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleLibraryBinding3. Nothing is cached, so code that reads this on every
		/// poll pays for a registry open, a name listing and a read each time.
		/// </summary>
		public JoystickBinding ToggleLibraryBinding3 {
            get
            {
                // The existence test is LINQ Contains over the returned name array, so it matches
                // only this exact spelling of ToggleLibraryBinding3.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleLibraryBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleLibraryBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleLibraryBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleQueueBinding3. Writing the same binding again simply rewrites identical
		/// JSON text, so repeated saves are harmless.
		/// </summary>
		public JoystickBinding ToggleQueueBinding3 {
            get
            {
                // Contains runs over a freshly fetched name list, so a value added since the last
                // read is found at once.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleQueueBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleQueueBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleQueueBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleModeBinding3, which is separate from the ModeUpBinding3 and
		/// ModeDownBinding3 values below; setting or clearing one leaves the others untouched.
		/// </summary>
		public JoystickBinding ToggleModeBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleModeBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleModeBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleModeBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ModeUpBinding3. A get right after a non-null set returns a new JoystickBinding
		/// rebuilt from the stored JSON, not the instance that was assigned.
		/// </summary>
		public JoystickBinding ModeUpBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeUpBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeUpBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeUpBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ModeDownBinding3. This setter writes only non-null values, so it never stores
		/// the JSON literal null.
		/// </summary>
		public JoystickBinding ModeDownBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeDownBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeDownBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeDownBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleWeatherBinding3. As with every property here, the getter cannot tell a
		/// never-set value from a cleared one; both return null.
		/// </summary>
		public JoystickBinding ToggleWeatherBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleWeatherBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleWeatherBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleWeatherBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleActiveFlightsBinding3. If the stored text is not valid JSON for a
		/// JoystickBinding, DeserializeObject throws rather than reporting the binding as unset.
		/// </summary>
		public JoystickBinding ToggleActiveFlightsBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleActiveFlightsBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleActiveFlightsBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleActiveFlightsBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ToggleSearchGpsBinding3. The null branch checks for the name before calling
		/// DeleteValue, so clearing a binding that was never set does not throw.
		/// </summary>
		public JoystickBinding ToggleSearchGpsBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchGpsBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchGpsBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchGpsBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by RecenterMapBinding3. Setting a binding replaces any earlier
		/// RecenterMapBinding3 value in place, and no older bindings are kept.
		/// </summary>
		public JoystickBinding RecenterMapBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RecenterMapBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RecenterMapBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RecenterMapBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ZoomMapInBinding3, which is distinct from ZoomMapOutBinding3 and
		/// ZoomAxisBinding3, so each of the three zoom bindings can be set or cleared on its own.
		/// </summary>
		public JoystickBinding ZoomMapInBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapInBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapInBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapInBinding3");
                }
            }
        }

		/// <summary>
		/// Backed by ZoomMapOutBinding3. Reads and writes go through HKEY_CURRENT_USER, so each
		/// Windows user account keeps its own binding.
		/// </summary>
		public JoystickBinding ZoomMapOutBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapOutBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapOutBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapOutBinding3");
                }
            }
        }

        /// <summary>
        /// Backed by ZoomAxisBinding3 and stored exactly like the others, as JoystickBinding JSON;
        /// nothing in this accessor treats it differently.
        /// </summary>
        public JoystickBinding ZoomAxisBinding3 {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding3"))
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomAxisBinding3").ToString());
                else
                    return null;
            }
            set
            {
                if (value != null)
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomAxisBinding3", JsonConvert.SerializeObject(value));
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding3"))
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomAxisBinding3");
                }
            }
        }
    }
}
