/*
 * Stores a set of binding objects and one route object as JSON text values in the current user's
 * registry key, using one value per property. Every getter and setter opens the key by path on
 * each access, and nothing is cached in the object, so separate AppSettings instances see each
 * other's writes straight away. Getters check the value-name list first and then deserialize a
 * fresh object on each call. Setters serialize any non-null value and delete the stored value when
 * given null. An absent value reads back as null for single bindings, as an empty list for
 * FIPBinding, and as a newly stored default for GpsRoute.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Each binding property stores its JoystickBinding as a JSON string value under
        /// HKCU\SOFTWARE\Telvatix\FSRadio. The value name is the same text as the property name, so
        /// renaming the literal orphans bindings users have already saved.
        /// </summary>
        public JoystickBinding RangeAxisBinding
        {
            // Every read goes to the registry because there is no backing field. Each call
            // therefore opens the key, enumerates its value names and parses the full JSON text.
            get
            {
                // The key must already exist, because OpenSubKey returns null for a missing key
                // and the chained GetValueNames call then throws. The key is opened for writing
                // even though this branch only reads, so a read needs the same registry
                // permissions as a write. Contains here is the LINQ check over a string array,
                // which compares names by exact, case-sensitive string equality.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding") == true)
                {
                    // ToString gives back the stored string as JSON text. Malformed text makes
                    // DeserializeObject throw instead of returning null. Stored text that is the
                    // JSON literal null deserializes to a null binding. Each call builds a new
                    // object, so changing its fields is not persisted until the object is assigned
                    // back to this property.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeAxisBinding").ToString());
                }
                else
                {
                    // A missing value means no binding has been assigned, so callers get null
                    // rather than an empty binding object.
                    return null;
                }
            }
            // The write happens during the assignment itself, and there is no separate save step
            // that callers need to run afterwards.
            set
            {
                // Null is how a binding is cleared. It removes the value instead of storing JSON
                // null, so the next read takes the getter's absence branch.
                if (value != null)
                {
                    // Passing a string to SetValue stores a string-type value and replaces
                    // whatever was stored under that name before.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeAxisBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // DeleteValue with a single argument throws when the name is missing, and this
                    // presence check is what makes clearing an unset binding do nothing. For
                    // example, assigning null twice deletes the value on the first call and skips
                    // the delete on the second.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeAxisBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under the value name ScaleUpBinding and is read, written and
        /// cleared in the same way as RangeAxisBinding. The same literal appears in all four
        /// registry calls, so the check, the read, the write and the delete must keep naming the
        /// same value.
        /// </summary>
        public JoystickBinding ScaleUpBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleUpBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    // Both this write and the getter's read use JsonConvert's default settings.
                    // The stored text therefore holds whatever those defaults serialize for a
                    // JoystickBinding.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleUpBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleUpBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored separately from ScaleUpBinding under its own value name, so
        /// either one can be set or cleared without touching the other.
        /// </summary>
        public JoystickBinding ScaleDownBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleDownBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The null test is the only thing that chooses between writing and deleting. A
                // binding object whose fields all hold default values is still written as JSON and
                // reads back as a non-null binding.
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleDownBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleDownBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under the value name PowerBinding and follows the same contract:
        /// an absent value reads as null, and assigning null clears it.
        /// </summary>
        public JoystickBinding PowerBinding
        {
            get
            {
                // The name check and the read below each open the key separately. The check only
                // decides which branch runs; the value itself is fetched by the second open.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PowerBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PowerBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PowerBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleStationsBinding. Because the getter deserializes on
        /// every call, two reads return two distinct objects even when the stored JSON has not
        /// changed.
        /// </summary>
        public JoystickBinding ToggleStationsBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleStationsBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    // The whole binding is re-serialized on each assignment, so the stored text
                    // always reflects the complete object that was assigned and not only the
                    // fields that changed.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleStationsBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleStationsBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleFavoritesBinding and uses the same convention that
        /// null means unbound.
        /// </summary>
        public JoystickBinding ToggleFavoritesBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleFavoritesBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Nothing here compares the new value with the other binding properties. The same
                // binding can be stored under several names, and each copy is kept independently.
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleFavoritesBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleFavoritesBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleSearchBinding. A read returns null both when the
        /// value was never written and when it was cleared by assigning null.
        /// </summary>
        public JoystickBinding ToggleSearchBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleDevicesBinding, and its getter and setter each act
        /// only on this single value name.
        /// </summary>
        public JoystickBinding ToggleDevicesBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleDevicesBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // As an example, assigning a binding b stores JsonConvert.SerializeObject(b), and
                // the next read returns a new JoystickBinding built from that text. Assigning null
                // afterwards deletes the value, and the following read returns null.
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleDevicesBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleDevicesBinding");
                }
            }
        }
        /// <summary>
        /// This binding is stored under ToggleLibraryBinding and uses the same JSON-in-registry
        /// pattern as the bindings above.
        /// </summary>
        public JoystickBinding ToggleLibraryBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleLibraryBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleLibraryBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleLibraryBinding");
                }
            }
        }
        /// <summary>
        /// This binding is stored under ToggleQueueBinding, and an absent value again reads as
        /// null.
        /// </summary>
        public JoystickBinding ToggleQueueBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleQueueBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The setter raises no notification of its own. Any code that reacts to a changed
                // binding has to read this property again to see the new value.
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleQueueBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleQueueBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleModeBinding and is independent of ModeUpBinding and
        /// ModeDownBinding, which use their own value names.
        /// </summary>
        public JoystickBinding ToggleModeBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleModeBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleModeBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleModeBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ModeUpBinding, with null meaning unbound on both read and
        /// write.
        /// </summary>
        public JoystickBinding ModeUpBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeUpBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeUpBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeUpBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ModeDownBinding. Its contract mirrors ModeUpBinding, and
        /// each of the two can be set or cleared on its own.
        /// </summary>
        public JoystickBinding ModeDownBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeDownBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeDownBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeDownBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleWeatherBinding, and each read builds a new object
        /// from the stored JSON.
        /// </summary>
        public JoystickBinding ToggleWeatherBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleWeatherBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleWeatherBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleWeatherBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleActiveFlightsBinding. Clearing it removes the
        /// registry value entirely rather than storing an empty entry.
        /// </summary>
        public JoystickBinding ToggleActiveFlightsBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleActiveFlightsBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleActiveFlightsBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleActiveFlightsBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ToggleSearchGpsBinding, which is a different value name
        /// from ToggleSearchBinding, so the two are saved and cleared separately.
        /// </summary>
        public JoystickBinding ToggleSearchGpsBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchGpsBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchGpsBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchGpsBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under RecenterMapBinding and follows the same null-means-unbound
        /// convention.
        /// </summary>
        public JoystickBinding RecenterMapBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RecenterMapBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RecenterMapBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RecenterMapBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ZoomMapInBinding and is paired with ZoomMapOutBinding, but
        /// each has its own value.
        /// </summary>
        public JoystickBinding ZoomMapInBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapInBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapInBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapInBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ZoomMapOutBinding, and an absent value reads as null.
        /// </summary>
        public JoystickBinding ZoomMapOutBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapOutBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapOutBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapOutBinding");
                }
            }
        }

        /// <summary>
        /// This binding is stored under ZoomAxisBinding. It is the last single binding that follows
        /// the null-means-unbound contract; the two properties below return non-null defaults when
        /// their value is absent.
        /// </summary>
        public JoystickBinding ZoomAxisBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomAxisBinding").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomAxisBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomAxisBinding");
                }
            }
        }

        /// <summary>
        /// Unlike the single bindings, an absent value here reads as an empty list, so callers can
        /// enumerate the result or Add to it without a null check. The list is rebuilt from JSON on
        /// every read, so Add or Remove on the returned list changes nothing that is stored. For
        /// example, taking the list into l, calling l.Add(x) and then assigning FIPBinding = l
        /// stores one more element, whereas FIPBinding.Add(x) on its own is lost.
        /// </summary>
        public List<FIPBinding> FIPBinding
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FIPBinding") == true)
                {
                    // The stored text is a JSON array. Stored text that is the JSON literal null
                    // deserializes to a null list here, not to the empty list returned by the
                    // absence branch.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<FIPBinding>>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("FIPBinding").ToString());
                }
                else
                {
                    // This empty list is not written back to the registry, so the value stays
                    // absent until a caller assigns something.
                    return new List<FIPBinding>();
                }
            }
            set
            {
                if (value != null)
                {
                    // An empty list is written as an empty JSON array. That stored value differs
                    // from a deleted one, but both read back as an empty list.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("FIPBinding", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // Assigning null deletes the value, and later reads then return an empty list
                    // rather than null.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FIPBinding") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("FIPBinding");
                }
            }
        }
        /// <summary>
        /// This is the only getter here that writes. When no value is stored, the first read
        /// creates a default GpsRoute, stores its JSON and returns it, so the value exists after
        /// any read.
        /// </summary>
        public GpsRoute GpsRoute
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("GpsRoute") == true)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<GpsRoute>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("GpsRoute").ToString());
                }
                else
                {
                    // The new instance is created with its parameterless constructor, and its
                    // serialized form becomes the stored default.
                    GpsRoute r = new GpsRoute();
                    // The default is stored before it is returned, so later reads deserialize that
                    // stored text. Changes made to r after this point are not stored unless r is
                    // assigned back to the property.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("GpsRoute", JsonConvert.SerializeObject(r));
                    return r;

                }
            }
            set
            {
                if (value != null)
                {
                    // Assigning a route replaces the stored JSON completely, including a default
                    // that an earlier read wrote.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("GpsRoute", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // After null is assigned, the next read takes the absence branch and creates
                    // and stores a new default route. A read therefore returns null only when the
                    // stored text is the JSON literal null.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("GpsRoute") == true)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("GpsRoute");
                }
            }
        }
    }
}
