/*
 * Stores joystick bindings in the current user's registry, with each binding held as one JSON
 * string value under a single writable subkey of HKEY_CURRENT_USER. Every property works the same
 * way. The setter serializes a JoystickBinding with Json.NET and writes it, or deletes the value
 * when given null. The getter checks that the value name exists, then reads and deserializes it,
 * and returns null when it is absent. The class holds no state for these properties: the registry
 * is the only store, so every get and set goes straight to it. The subkey must already exist
 * before any of these properties is used.
 */
using FSRadio.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Linq;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Value name "ZoomMapInBinding2" is the storage key. The literal appears several times in
        /// this property and every copy must match. Changing it leaves bindings saved under the old
        /// name unread.
        /// </summary>
        public JoystickBinding ZoomMapInBinding2
        {
            get
            {
                // OpenSubKey with writable set to true gives null for a missing subkey, and the
                // result is used directly, so the subkey has to exist before this runs. Contains
                // is the LINQ extension over the returned name array, and it compares with
                // ordinal, case-sensitive string equality.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding2"))
                {
                    // GetValue yields the stored object, and ToString turns it into the JSON text
                    // that the setter wrote. Json.NET then builds a new JoystickBinding from that
                    // text.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapInBinding2").ToString());
                }
                else
                {
                    // A missing value is how an unbound action is represented. It is the same null
                    // that clears the value through the setter.
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapInBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // DeleteValue given only a name throws ArgumentException when that value does
                    // not exist. This check lets a caller clear a binding that was never set
                    // without getting an exception.
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapInBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapInBinding2");
                    }
                }
            }
        }

        public JoystickBinding ZoomMapOutBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding2"))
                {
                    // Each read deserializes a fresh object. Changing fields on the returned
                    // binding writes nothing to the registry until the object is assigned back
                    // through the setter.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomMapOutBinding2").ToString());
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
                    // SetValue with a string argument infers the string value kind, so the JSON is
                    // stored as REG_SZ. The getter's ToString reads that back as the same text.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomMapOutBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomMapOutBinding2"))
                    {
                        // Once the value is deleted, the getter's name check fails and it returns
                        // null, so a null assignment reads back as null.
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomMapOutBinding2");
                    }
                }
            }
        }

        public JoystickBinding ZoomAxisBinding2
        {
            get
            {
                // The existence check and the read open the subkey separately. The check only
                // decides whether a read is attempted, based on the value names present at that
                // moment.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ZoomAxisBinding2").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A non-null value replaces whatever JSON was stored under this name. Nothing from
                // the previous binding is kept or merged.
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ZoomAxisBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ZoomAxisBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ZoomAxisBinding2");
                    }
                }
            }
        }

        /// <summary>
        /// All properties here share the one subkey, so each binding is a separate named value
        /// beside the others rather than part of one combined document.
        /// </summary>
        public JoystickBinding PlayPauseBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding3"))
                {
                    // Both directions call JsonConvert without a settings object, so the
                    // serializer's defaults decide which members of JoystickBinding are written
                    // and read back.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PlayPauseBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PlayPauseBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding3"))
                    {
                        // Worked case: after PlayPauseBinding3 is assigned a binding, the value
                        // exists. Assigning null then reaches this delete, and the next get finds
                        // no matching name and returns null.
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PlayPauseBinding3");
                    }
                }
            }
        }

        public JoystickBinding NextBinding3
        {
            get
            {
                // If NextBinding3 was never saved, this test fails and the getter returns null
                // without calling GetValue.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("NextBinding3").ToString());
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
                    // The JSON string is the whole persisted state for this property. No other
                    // value in the subkey is read or updated alongside it.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("NextBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("NextBinding3");
                    }
                }
            }
        }

        public JoystickBinding PreviousBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding3"))
                {
                    // Text that is not valid JSON makes DeserializeObject throw. It does not fall
                    // back to the null branch below.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PreviousBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PreviousBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // Assigning null when no value is stored does nothing: this check fails and
                    // the registry is left unchanged.
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PreviousBinding3");
                    }
                }
            }
        }

        public JoystickBinding RepeatBinding3
        {
            get
            {
                // The full list of value names in the subkey is fetched on every get, before the
                // JSON itself is read.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RepeatBinding3").ToString());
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
                    // The write goes to the registry at the moment of assignment. Nothing in this
                    // setter defers or batches it.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RepeatBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RepeatBinding3");
                    }
                }
            }
        }

        public JoystickBinding ShuffleBinding3
        {
            get
            {
                // The getter keeps no cached copy, so a value changed in the registry by another
                // process is seen on the next read.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShuffleBinding3").ToString());
                }
                else
                {
                    // Null here means unbound. Errors from opening the subkey or from parsing
                    // stored text surface as exceptions, not as this null.
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShuffleBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ShuffleBinding3");
                    }
                }
            }
        }

        public JoystickBinding LikeBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("LikeBinding3").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null is treated as a request to clear. Instead of writing the JSON text "null",
                // the setter removes the value, so a cleared binding leaves no entry in the
                // subkey.
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("LikeBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("LikeBinding3");
                    }
                }
            }
        }

        public JoystickBinding FavoriteBinding3
        {
            get
            {
                // Value name "FavoriteBinding3". The property name and the stored name match here,
                // but only the string literal decides where the data lives.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("FavoriteBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("FavoriteBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // The name tested here must equal the one deleted below. The test exists only
                    // to keep DeleteValue from throwing for a missing value.
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("FavoriteBinding3");
                    }
                }
            }
        }

        /// <summary>
        /// Worked case: assigning a binding creates the string value "VolumeUpBinding3" holding its
        /// JSON. A get then passes the name check and deserializes that text. Assigning null
        /// afterwards deletes the value, and the following get returns null.
        /// </summary>
        public JoystickBinding VolumeUpBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeUpBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeUpBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeUpBinding3");
                    }
                }
            }
        }

        public JoystickBinding VolumeDownBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding3"))
                {
                    // A REG_SZ string round-trips unchanged, so the text deserialized here is
                    // exactly what the setter last serialized, unless something else has rewritten
                    // the value.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeDownBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeDownBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeDownBinding3");
                    }
                }
            }
        }

        public JoystickBinding VolumeAxisBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding3"))
                {
                    // The Axis-named bindings use the same JoystickBinding type, value kind and
                    // code path as the Up and Down ones. Nothing in this property distinguishes
                    // them.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeAxisBinding3").ToString());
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
                    // Serialization runs before SetValue is called, so if JsonConvert throws, the
                    // previously stored value stays as it was.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeAxisBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeAxisBinding3");
                    }
                }
            }
        }

        public JoystickBinding TunerUpBinding3
        {
            get
            {
                // Reads never create the subkey or a value. Only SetValue in a setter adds an
                // entry.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerUpBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerUpBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerUpBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerUpBinding3");
                    }
                }
            }
        }

        public JoystickBinding TunerDownBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerDownBinding3").ToString());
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
                    // Every non-null assignment rewrites the value even when the JSON is
                    // unchanged, because no comparison with the stored text is made.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerDownBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerDownBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerDownBinding3");
                    }
                }
            }
        }

        public JoystickBinding TunerAxisBinding3
        {
            get
            {
                // The subkey is opened with write access even for reading, so the getter also
                // needs write permission on it. Without that permission, OpenSubKey throws rather
                // than returning a read-only key.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TunerAxisBinding3").ToString());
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
                    // The argument is not checked beyond the null test. Any JoystickBinding that
                    // Json.NET can serialize is stored as is.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TunerAxisBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TunerAxisBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("TunerAxisBinding3");
                    }
                }
            }
        }

        public JoystickBinding RangeUpBinding3
        {
            get
            {
                // Existence is decided by value name only. An entry with this name but empty or
                // non-JSON data still takes the read branch.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeUpBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeUpBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeUpBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeUpBinding3");
                    }
                }
            }
        }

        public JoystickBinding RangeDownBinding3
        {
            get
            {
                // With Json.NET's default settings, JSON members that JoystickBinding no longer
                // has are ignored. Members missing from older text keep the values the type's
                // construction gives them.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeDownBinding3").ToString());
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
                    // Any earlier entry under this name is replaced whatever kind it had, so the
                    // getter afterwards always sees the string written here.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeDownBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeDownBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeDownBinding3");
                    }
                }
            }
        }

        public JoystickBinding RangeAxisBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding3"))
                {
                    // The getter and the setter each reopen the subkey, so a value written by the
                    // setter is visible to the very next get with no refresh step.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RangeAxisBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RangeAxisBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RangeAxisBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RangeAxisBinding3");
                    }
                }
            }
        }

        public JoystickBinding ScaleUpBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding3"))
                {
                    // The returned object is independent of the registry and of earlier results.
                    // Two gets yield two distinct instances built from the same text.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleUpBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleUpBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleUpBinding3"))
                    {
                        // This delete removes only this one named value. The subkey and every
                        // other binding in it are left in place.
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleUpBinding3");
                    }
                }
            }
        }

        public JoystickBinding ScaleDownBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleDownBinding3").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleDownBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleDownBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ScaleDownBinding3");
                    }
                }
            }
        }

        /// <summary>
        /// Value name "PowerBinding3". Reading, writing and clearing all depend on this exact
        /// literal being repeated unchanged in the accessors below.
        /// </summary>
        public JoystickBinding PowerBinding3
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding3"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PowerBinding3").ToString());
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
                    // Like every setter here, this one gives no return or signal of success. A
                    // failed registry write shows up only as an exception thrown from SetValue.
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PowerBinding3", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PowerBinding3"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PowerBinding3");
                    }
                }
            }
        }
    }
}
