/*
 * Stores map-layer, weather, display and joystick-binding preferences as named values under one
 * per-user registry key, and nothing is cached in memory. Every getter opens that key again,
 * checks GetValueNames for the value name, and falls back to a fixed default when the name is
 * absent. Every setter writes straight through with SetValue. Booleans, strings, the map type and
 * the scale are stored as text, and joystick bindings are stored as JSON. The key must already
 * exist before any property is touched, because OpenSubKey returns null for a missing key and each
 * accessor chains a call onto that result.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace FSRadio
{
    public partial class AppSettings
    {
        /// <summary>
        /// Default-false flag. While the value name is absent, the getter returns false, and only a
        /// value that has been written can turn it on.
        /// </summary>
        public bool OpenAIPAirspaces
        {
            get
            {
                // The && short-circuits, so GetValue runs only when the name exists.
                // Convert.ToBoolean parses the stored text case-insensitively, so "True" gives
                // true and "False" gives false.
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPAirspaces") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPAirspaces"));
            }
            set
            {
                // SetValue stores an int as a DWORD, but other non-array objects go through
                // ToString as REG_SZ. A bool therefore lands as the text "True" or "False", which
                // is the text the getter parses.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPAirspaces", value);
            }
        }
        /// <summary>
        /// Same default-false contract as the flag above. The value name literal appears three
        /// times here (Contains, GetValue, SetValue), and all three must match exactly, or the
        /// getter would never see what the setter wrote.
        /// </summary>
        public bool OpenAIPAirports
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPAirports") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPAirports"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPAirports", value);
            }
        }
        /// <summary>
        /// Default false. Writing false stores "False" rather than deleting the value, so after the
        /// first write the name stays present and the default no longer applies.
        /// </summary>
        public bool OpenAIPReportingPoints
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPReportingPoints") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPReportingPoints"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPReportingPoints", value);
            }
        }
        /// <summary>
        /// Default false. Because the registry is read on every access, a value changed outside the
        /// application is picked up the next time this property is read.
        /// </summary>
        public bool OpenAIPNavaids
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPNavaids") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPNavaids"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPNavaids", value);
            }
        }
        /// <summary>
        /// Default false. The getter opens the key twice, once for the name list and once for the
        /// value, and each call returns a fresh RegistryKey.
        /// </summary>
        public bool OpenAIPObstacles
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPObstacles") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPObstacles"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPObstacles", value);
            }
        }
        /// <summary>
        /// Default false. The stored text must parse as a boolean: text other than "True" or
        /// "False" (ignoring case and surrounding white space) makes Convert.ToBoolean throw
        /// FormatException.
        /// </summary>
        public bool OpenAIPHangGlidings
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPHangGlidings") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPHangGlidings"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPHangGlidings", value);
            }
        }
        /// <summary>
        /// Default false, following the same read, parse and write path as the other layer flags.
        /// </summary>
        public bool OpenAIPHotspots
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPHotspots") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPHotspots"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPHotspots", value);
            }
        }
        /// <summary>
        /// Text setting that reads as an empty string until a value has been written.
        /// </summary>
        public string OpenAIPClientIDToken
        {
            get
            {
                // The existence check is required here, not just a shortcut: GetValue returns null
                // for a missing name, and calling ToString on that null would throw.
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenAIPClientIDToken"))
                {
                    // The setter writes a string, so the value is REG_SZ and ToString returns the
                    // text unchanged.
                    return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenAIPClientIDToken").ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // SetValue rejects a null value with ArgumentNullException. To clear the token,
                // assign string.Empty; that leaves the name present, holding empty text.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenAIPClientIDToken", value);
            }
        }
        /// <summary>
        /// Default false. This flag, and the five after it that share the same prefix, keep the
        /// same text-boolean format as the map-layer flags.
        /// </summary>
        public bool OpenWeatherClouds
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherClouds") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherClouds"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherClouds", value);
            }
        }
        /// <summary>
        /// Default false until "True" is written under this name.
        /// </summary>
        public bool OpenWeatherPressure
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherPressure") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherPressure"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherPressure", value);
            }
        }
        /// <summary>
        /// Default false. The get path and the set path use the same name literal, which keeps the
        /// round trip intact.
        /// </summary>
        public bool OpenWeatherRadar
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherRadar") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherRadar"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherRadar", value);
            }
        }
        /// <summary>
        /// Default false. Reading this property never creates the value; only assigning it does.
        /// </summary>
        public bool OpenWeatherWind
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherWind") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherWind"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherWind", value);
            }
        }
        /// <summary>
        /// Default false. Same read, parse and write path as the neighbouring flags.
        /// </summary>
        public bool OpenWeatherTemperature
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherTemperature") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherTemperature"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherTemperature", value);
            }
        }
        /// <summary>
        /// Default false. Last of the six weather-layer flags that share this prefix.
        /// </summary>
        public bool OpenWeatherPrecipitation
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherPrecipitation") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherPrecipitation"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherPrecipitation", value);
            }
        }
        /// <summary>
        /// Text setting with an empty-string default. It follows the same null-avoiding existence
        /// check and non-null assignment rule as the token property above.
        /// </summary>
        public string OpenWeatherAPIKey
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherAPIKey"))
                {
                    return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherAPIKey").ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherAPIKey", value);
            }
        }
        /// <summary>
        /// Map selection, stored by enum member name. Absent means MapType.OpenStreetMap. For
        /// example, assigning MapType.OpenStreetMap writes "OpenStreetMap", which Enum.Parse turns
        /// back into the same member.
        /// </summary>
        public MapType MapType
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("MapType"))
                {
                    // This Enum.Parse overload is case-sensitive. Text that matches neither a
                    // member name nor a number throws ArgumentException. Numeric text such as "3"
                    // is accepted and cast even when no member has that value.
                    return (MapType)Enum.Parse(typeof(MapType), Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("MapType").ToString());
                }
                else
                {
                    return MapType.OpenStreetMap;
                }
            }
            set
            {
                // The name is written, not the number. Renumbering enum members keeps a saved
                // choice, but renaming a member makes old stored text fail to parse.
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("MapType", value.ToString());
            }
        }
        /// <summary>
        /// Text setting with an empty-string default; assigning null is rejected by SetValue, as
        /// with the other string settings.
        /// </summary>
        public string AviationWeatherAPIToken
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("AviationWeatherAPIToken"))
                {
                    return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("AviationWeatherAPIToken").ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("AviationWeatherAPIToken", value);
            }
        }
        /// <summary>
        /// Default-true flag: the condition is inverted compared with the layer flags.
        /// </summary>
        public bool TextToSpeech
        {
            get
            {
                // Tracing it: with the name absent, Contains is false, so the negation is true and
                // || short-circuits to true without reading. With "False" stored, the result is
                // false || false, which is false.
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TextToSpeech") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TextToSpeech"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TextToSpeech", value);
            }
        }
        /// <summary>
        /// Default false, the same &amp;&amp; pattern as the layer flags, even though it sits among
        /// default-true flags.
        /// </summary>
        public bool OpenWeatherMaps20
        {
            get
            {
                return Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("OpenWeatherMaps20") && Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("OpenWeatherMaps20"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("OpenWeatherMaps20", value);
            }
        }

        /// <summary>
        /// Default true, using the inverted || pattern, so the feature stays on until "False" is
        /// explicitly stored.
        /// </summary>
        public bool ActiveFlightsVisible
        {
            get
            {
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ActiveFlightsVisible") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ActiveFlightsVisible"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ActiveFlightsVisible", value);
            }
        }
        public double Scale
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("Scale"))
                {
                    return Convert.ToDouble(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("Scale"));
                }
                else
                {
                    return 1.0;
                }
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("Scale", value);
            }
        }
        /// <summary>
        /// Static, so it can be read without an AppSettings instance. It still uses the same
        /// registry key and the default-true pattern.
        /// </summary>
        public static bool WindIndicatorVisible
        {
            get
            {
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("WindIndicatorVisible") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("WindIndicatorVisible"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("WindIndicatorVisible", value);
            }
        }
        /// <summary>
        /// Static default-true flag. Absent reads as true, and only a stored "False" hides it.
        /// </summary>
        public static bool TemperatureIndicatorVisible
        {
            get
            {
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("TemperatureIndicatorVisible") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("TemperatureIndicatorVisible"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("TemperatureIndicatorVisible", value);
            }
        }
        /// <summary>
        /// Static default-true flag with the same || short-circuit as the two above.
        /// </summary>
        public static bool ScaleVisible
        {
            get
            {
                return !Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ScaleVisible") || Convert.ToBoolean(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ScaleVisible"));
            }
            set
            {
                Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ScaleVisible", value);
            }
        }
        /// <summary>
        /// Joystick binding kept as JSON text under its value name, with null meaning unbound.
        /// Absent reads as null, so callers must handle null before using the result.
        /// </summary>
        public JoystickBinding PlayPauseBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding2"))
                {
                    // Each read deserializes a new JoystickBinding, so changing the returned
                    // object does not persist anything until it is assigned back through the
                    // setter.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PlayPauseBinding2").ToString());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A non-null binding is serialized with Json.NET defaults, which include public
                // properties and fields. Only state reachable that way survives the round trip.
                if (value != null)
                {
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PlayPauseBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    // The name check comes first because DeleteValue(string) throws
                    // ArgumentException when the value does not exist. Assigning null to an
                    // already unbound setting is therefore a no-op.
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PlayPauseBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PlayPauseBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same JSON contract as the play/pause binding: absent or deleted reads as null, and
        /// assigning null removes the stored value.
        /// </summary>
        public JoystickBinding NextBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding2"))
                {
                    // The stored text must be JSON that Json.NET can map onto JoystickBinding;
                    // malformed text throws during deserialization.
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("NextBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("NextBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("NextBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("NextBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same JSON storage and null-means-delete rule, under its own value name.
        /// </summary>
        public JoystickBinding PreviousBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("PreviousBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("PreviousBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("PreviousBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("PreviousBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Null-returning binding. Deleting the value, rather than storing empty text, keeps the
        /// absent state identical to the never-set state.
        /// </summary>
        public JoystickBinding RepeatBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("RepeatBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("RepeatBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("RepeatBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("RepeatBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern. After a null assignment, the next read takes the absent branch and returns
        /// null.
        /// </summary>
        public JoystickBinding ShuffleBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("ShuffleBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("ShuffleBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("ShuffleBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("ShuffleBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same JSON binding pattern, with the value name used consistently in the check, the read,
        /// the write and the delete.
        /// </summary>
        public JoystickBinding LikeBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("LikeBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("LikeBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("LikeBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("LikeBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern. Every read opens the key and parses the JSON again, with no cached binding
        /// object.
        /// </summary>
        public JoystickBinding FavoriteBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("FavoriteBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("FavoriteBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("FavoriteBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("FavoriteBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same JSON binding storage; a null result means no binding has been stored.
        /// </summary>
        public JoystickBinding VolumeUpBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeUpBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeUpBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeUpBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeUpBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Same JSON binding storage, with null-assignment removal guarded by the existence check.
        /// </summary>
        public JoystickBinding VolumeDownBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeDownBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeDownBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeDownBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeDownBinding2");
                    }
                }
            }
        }
        /// <summary>
        /// Stores its binding with the same JoystickBinding type and JSON round trip as the button
        /// bindings above.
        /// </summary>
        public JoystickBinding VolumeAxisBinding2
        {
            get
            {
                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding2"))
                {
                    return JsonConvert.DeserializeObject<JoystickBinding>(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValue("VolumeAxisBinding2").ToString());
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
                    Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).SetValue("VolumeAxisBinding2", JsonConvert.SerializeObject(value));
                }
                else
                {
                    if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).GetValueNames().Contains("VolumeAxisBinding2"))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Telvatix\\FSRadio", true).DeleteValue("VolumeAxisBinding2");
                    }
                }
            }
        }
    }
}
