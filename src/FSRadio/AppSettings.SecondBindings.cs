/*
 * Stores an optional second joystick binding for each of a set of controls as a JSON string in the
 * current user's registry, with one named value per property under the application's settings
 * subkey. Every property runs the same cycle. The getter checks that its value name exists, reads
 * the string and deserializes it with Json.NET, and returns null when nothing is stored. The
 * setter serializes a non-null binding over any earlier value, while a null assignment deletes the
 * value if it is present. Nothing is cached, so the registry is the only shared state, and the
 * settings subkey must already exist before any of these members is used.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Stored under the value name TunerUpBinding2. That literal appears in all four registry
        /// calls below and must stay identical in each, or reads, writes and deletes will target
        /// different values.
        /// </summary>
        public JoystickBinding TunerUpBinding2
        {
            get
            {
                // OpenSubKey is called with writable set to true even for reading, so the process
                // needs write access to the subkey just to get a binding. If the subkey is absent,
                // OpenSubKey returns null and the chained call throws NullReferenceException.
                // Contains is the LINQ method over the name array and uses the default ordinal
                // comparer, so the name must match in the same letter case as written.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding2"))
                {
                    // GetValue returns object, and ToString yields the stored JSON text for a
                    // string value. Json.NET deserializes it with default settings: members
                    // missing from the text keep their defaults, unknown members are ignored, and
                    // text that is not valid JSON makes the getter throw rather than return null.
                    // Each call builds a new instance, so changes to the returned object are not
                    // saved until it is assigned back through the setter.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerUpBinding2").ToString());
                }
                // Null means no second binding has been stored, and callers must treat it as an
                // unassigned slot rather than as an error.
                return null;
            }
            // The setter writes immediately and has no change detection, so assigning an identical
            // binding twice rewrites the same text.
            set
            {
                // Only non-null bindings are serialized, so this code never writes the JSON
                // literal null. A stored null text would still deserialize to null if read back.
                if (value != null)
                {
                    // SetValue with a string stores a REG_SZ value, creating it or replacing
                    // whatever was under that name, even a value of another registry kind. For
                    // example, after assigning a binding, reading the property returns a new
                    // object rebuilt from that JSON, equal in content but not the same reference.
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerUpBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    // The existence check comes first because RegistryKey.DeleteValue(string)
                    // throws ArgumentException when the value is missing. With the check, clearing
                    // an already empty slot does nothing.
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding2"))
                    {
                        // After the delete, the getter's Contains check fails and it returns null,
                        // so setting null and then getting gives null.
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerUpBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Same get, set and delete cycle as TunerUpBinding2, keyed by the value name
        /// TunerDownBinding2. Each get reopens the subkey and rereads the registry, so a value
        /// changed by another process or another AppSettings instance shows up on the next read.
        /// </summary>
        public JoystickBinding TunerDownBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerDownBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerDownBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerDownBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by TunerAxisBinding2. Nothing here ties the stored binding to a particular kind of
        /// input; whatever JoystickBinding is assigned is serialized and stored as given.
        /// </summary>
        public JoystickBinding TunerAxisBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding2"))
                {
                    // A value under this name that is not a string, such as a DWORD, still reaches
                    // the deserializer as its ToString text. That text does not describe a
                    // JoystickBinding object, so Json.NET throws.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerAxisBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerAxisBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerAxisBinding2");
                    }
                }

            }
        }

        /// <summary>
        /// Keyed by RangeUpBinding2. Because the getter returns a fresh object on each call,
        /// comparing two reads with == compares references and is false unless JoystickBinding
        /// overloads that operator.
        /// </summary>
        public JoystickBinding RangeUpBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeUpBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeUpBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeUpBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by RangeDownBinding2. The null branch of the setter reads the name list before
        /// deleting, so a null assignment on a slot that was never written leaves the registry
        /// untouched.
        /// </summary>
        public JoystickBinding RangeDownBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeDownBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeDownBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeDownBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by RangeAxisBinding2. A write serializes the object's state at the moment of
        /// assignment. Later edits to that same object are not written unless it is assigned again.
        /// </summary>
        public JoystickBinding RangeAxisBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding2"))
                {
                    // Deserialization targets JoystickBinding directly, so the JSON must describe
                    // that type's members. No type information is embedded in the stored text.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeAxisBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeAxisBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeAxisBinding2");
                    }
                }

            }
        }

        /// <summary>
        /// Keyed by ScaleUpBinding2. Because the data lives under HKEY_CURRENT_USER, each Windows
        /// user account sees its own set of these bindings.
        /// </summary>
        public JoystickBinding ScaleUpBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleUpBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleUpBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleUpBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ScaleDownBinding2. Renaming this property does not rename the stored value;
        /// bindings already saved stay under the literal name used in the registry calls.
        /// </summary>
        public JoystickBinding ScaleDownBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleDownBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleDownBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleDownBinding2");
                    }
                }

            }
        }

        /// <summary>
        /// Keyed by PowerBinding2. The stored text is plain Json.NET output with default settings.
        /// Adding, renaming or removing public members of JoystickBinding changes what is written
        /// and how older stored text is read back.
        /// </summary>
        public JoystickBinding PowerBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PowerBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PowerBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PowerBinding2");
                    }
                }

            }
        }

        /// <summary>
        /// Keyed by ToggleStationsBinding2. Each read of this property performs its registry access
        /// at call time, so reading it in a polling loop costs one registry round trip per read.
        /// </summary>
        public JoystickBinding ToggleStationsBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleStationsBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleStationsBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleStationsBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleStationsBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleFavoritesBinding2. A value that was never written and a value deleted by
        /// assigning null look the same to the getter, which returns null for both.
        /// </summary>
        public JoystickBinding ToggleFavoritesBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleFavoritesBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleFavoritesBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleFavoritesBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleFavoritesBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleSearchBinding2. Exceptions from the registry or from Json.NET are not
        /// caught here, so they reach whoever reads or assigns the property.
        /// </summary>
        public JoystickBinding ToggleSearchBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleDevicesBinding2. To clear it, assign null, which removes the registry
        /// value. Assigning an empty or default binding object instead serializes that object and
        /// keeps it.
        /// </summary>
        public JoystickBinding ToggleDevicesBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleDevicesBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleDevicesBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleDevicesBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleDevicesBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleLibraryBinding2. Values written here are stored as REG_SZ text, so they
        /// can be viewed or edited with a registry editor. Edited text must stay valid JSON for the
        /// getter to succeed.
        /// </summary>
        public JoystickBinding ToggleLibraryBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleLibraryBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleLibraryBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleLibraryBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleLibraryBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleQueueBinding2. The getter and setter touch only this one value name, so
        /// changing this slot never affects the other bindings under the same subkey.
        /// </summary>
        public JoystickBinding ToggleQueueBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleQueueBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleQueueBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleQueueBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleQueueBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleModeBinding2. It uses the same convention that null means absent, so
        /// callers test the result for null before using it.
        /// </summary>
        public JoystickBinding ToggleModeBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleModeBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleModeBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleModeBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleModeBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ModeUpBinding2. For example, set to a binding B, the value ModeUpBinding2 holds
        /// B's JSON. Set to null, it is deleted. Set to null again, the Contains check finds
        /// nothing and nothing happens.
        /// </summary>
        public JoystickBinding ModeUpBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeUpBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeUpBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeUpBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeUpBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ModeDownBinding2. There is no locking, so when assignments from different
        /// threads or processes overlap, the registry ends with whichever SetValue or DeleteValue
        /// ran last.
        /// </summary>
        public JoystickBinding ModeDownBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ModeDownBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ModeDownBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ModeDownBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ModeDownBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleWeatherBinding2. The result reflects the registry at the moment of the
        /// call; keeping the returned object does not track later changes to the stored value.
        /// </summary>
        public JoystickBinding ToggleWeatherBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleWeatherBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleWeatherBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleWeatherBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleWeatherBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleActiveFlightsBinding2. The four occurrences of this longer literal below
        /// must match character for character.
        /// </summary>
        public JoystickBinding ToggleActiveFlightsBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleActiveFlightsBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleActiveFlightsBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleActiveFlightsBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleActiveFlightsBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by ToggleSearchGpsBinding2. Null handling matches every other property in this
        /// class: a null assignment deletes the value, and a missing value reads as null.
        /// </summary>
        public JoystickBinding ToggleSearchGpsBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ToggleSearchGpsBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ToggleSearchGpsBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ToggleSearchGpsBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ToggleSearchGpsBinding2");
                    }
                }

            }
        }
        /// <summary>
        /// Keyed by RecenterMapBinding2, the last of the second-slot bindings here. Adding another
        /// one means copying this whole block and replacing the value name in all four registry
        /// calls.
        /// </summary>
        public JoystickBinding RecenterMapBinding2
        {
            get
            {
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding2"))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<JoystickBinding>(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RecenterMapBinding2").ToString());
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RecenterMapBinding2", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RecenterMapBinding2"))
                    {
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RecenterMapBinding2");
                    }
                }

            }
        }
    }
}
