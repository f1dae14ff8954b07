/*
 * Holds the data objects of a radio app. RadioStation and Play carry station and track details,
 * and each can turn its text into base64 bitmap strings for display. Play.CreateImages also builds
 * the images of its Station. LaunchAddon maps a Launch.Addon XML element, and ListenButton groups
 * a button name with its form controls. FontFamilyEx wraps a FontFamily so that it is serialized
 * only by its name.
 */
using System;
using System.Drawing;

namespace FSRadio
{
    public class RadioStation
    {
        public RadioStation()
        {
            stationuuid = string.Empty;
        }

        /// <summary>
        /// Resets stationuuid first, then copies properties with PropertyCopier only when copy is
        /// non-null, so new RadioStation(null) gives a station with an empty uuid.
        /// </summary>
        public RadioStation(RadioStation copy)
        {
            stationuuid = string.Empty;
            if (copy != null)
                PropertyCopier<RadioStation, RadioStation>.Copy(copy, this);
        }

        public string stationuuid { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string homepage { get; set; }
        public string favicon { get; set; }
        public string tags { get; set; }
        public string country { get; set; }
        public string countrycode { get; set; }
        public string state { get; set; }
        public string statecode { get; set; }
        public string city { get; set; }
        public string language { get; set; }
        public string languagecode { get; set; }
        public string codec { get; set; }
        public int bitrate { get; set; }
        public bool hls { get; set; }
        public double geo_lat { get; set; }
        public double geo_long { get; set; }
        public double elevation { get; set; }
        public bool favorite { get; set; }

        public double distance { get; set; }
        public double maxrange { get; set; }

        /// <summary>
        /// Builds country, then " - city" with ", statecode" when both are set, then ", state" if
        /// state differs from country and city or statecode is empty; e.g. France, Paris, no
        /// statecode, state Ile-de-France gives "France - Paris, Ile-de-France".
        /// </summary>
        public string location { get { return country + (!string.IsNullOrEmpty(city) ? " - " + city + (!string.IsNullOrEmpty(statecode) ? ", " + statecode : "") : "") + (!string.IsNullOrEmpty(state) && state != country && (string.IsNullOrEmpty(city) || string.IsNullOrEmpty(statecode)) ? ", " + state : "");  } }

        public string languageImage { get; private set; }
        public string locationImage { get; private set; }
        public string nameImage { get; private set; }

        /// <summary>
        /// Null location, language or name become empty text before uppercasing, so every image
        /// property is set; all three use the same color and rendering arguments.
        /// </summary>
        public void CreateImages(Color color)
        {
            locationImage = ImageHelper.ToBase64String((location ?? string.Empty).ToUpper().ToBitmap(color,12, false, false, 232));
            languageImage = ImageHelper.ToBase64String((language ?? string.Empty).ToUpper().ToBitmap(color, 12, false, false, 232));
            nameImage = ImageHelper.ToBase64String((name ?? string.Empty).ToUpper().ToBitmap(color, 12, false, false, 232));
        }
    }

    /// <summary>
    /// SafeBool is used for the flag elements, and each property is bound to the XML element of the
    /// same name.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "Launch.Addon")]
    public class LaunchAddon
    {
        /// <summary>
        /// Disabled
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Disabled")]
        public SafeBool Disabled { get; set; }

        /// <summary>
        /// ManualLoad
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ManualLoad")]
        public SafeBool ManualLoad { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Path
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Path")]
        public string Path { get; set; }

        /// <summary>
        /// CommandLine
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "CommandLine")]
        public string CommandLine { get; set; }

        /// <summary>
        /// NewConsole
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "NewConsole")]
        public SafeBool NewConsole { get; set; }

    }

    /// <summary>
    /// Pairs a named input with the form button and reverse checkbox that show it; ListenForAxis
    /// tells axis listening from button listening.
    /// </summary>
    public class ListenButton
    {
        public bool ListenForAxis { get; set; }

        public string ButtonName { get; set; }
        public System.Windows.Forms.Button SetButton { get; set; }
        public System.Windows.Forms.CheckBox ReverseButton { get; set; }
    }

    public class Play
    {
        public string Name { get; set; } = string.Empty;
        public string Id { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string ArtistImage { get; private set; } = string.Empty;
        public string TitleImage { get; private set; } = string.Empty;
        public string NameImage { get; private set; } = string.Empty;
        public Play()
        {
        }

        /// <summary>
        /// Image strings are copied as they are rather than rebuilt. Station is copied through the
        /// RadioStation copy constructor, so a parent with a null Station still gives a new,
        /// empty-uuid station, not null.
        /// </summary>
        public Play(Play parent)
        {
            if (parent != null)
            {
                FlightId = parent.FlightId;
                Time = parent.Time;
                Name = parent.Name;
                Id = parent.Id;
                Type = parent.Type;
                Latitude = parent.Latitude;
                Longitude = parent.Longitude;
                ArtistImage = parent.ArtistImage;
                TitleImage = parent.TitleImage;
                NameImage = parent.NameImage;
                Station = new RadioStation(parent.Station);
            }
        }

        public int FlightId { get; set; }
        public DateTime? Time { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public RadioStation Station { get; set; }

        /// <summary>
        /// Takes the text before the first " - ": "Queen - Bohemian Rhapsody" gives "Queen"; with
        /// no separator, or an empty Name, it gives an empty string.
        /// </summary>
        public string Artist { get { return (!string.IsNullOrEmpty(Name) && Name.IndexOf(" - ") != -1) ? Name.Substring(0, Name.IndexOf(" - ")) : string.Empty; } }
        /// <summary>
        /// Skips the three-character separator, so the example above gives "Bohemian Rhapsody";
        /// without a separator the whole Name is the title. Unlike Artist, Name must be non-null
        /// here.
        /// </summary>
        public string Title { get { string title = Name.IndexOf(" - ") != -1 ? Name.Substring(Name.IndexOf(" - ") + 3) : Name; return title; } }
        /// <summary>
        /// Artist may be empty and still gets an image; Name and Title are used directly, so Name
        /// must be non-null before this is called.
        /// </summary>
        public void CreateImages(Color color)
        {
            ArtistImage = ImageHelper.ToBase64String(Artist.ToUpper().ToBitmap(color, 12, false, false, 232));
            TitleImage = ImageHelper.ToBase64String(Title.ToUpper().ToBitmap(color, 12, false, false, 232));
            NameImage = ImageHelper.ToBase64String(Name.ToUpper().ToBitmap(color, 12, false, false, 232));
            if (Station != null)
                Station.CreateImages(color);
        }
    }

    /// <summary>
    /// Only Name is serialized, so a FontFamily is saved as its name and rebuilt from it on load.
    /// </summary>
    [Serializable]
    public struct FontFamilyEx
    {
        public FontFamilyEx(System.Drawing.FontFamily fontFamily)
        {
            FontFamily = fontFamily;
        }

        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public System.Drawing.FontFamily FontFamily { get; set; }
        /// <summary>
        /// A null or empty name sets FontFamily to null, and a null FontFamily reads back as an
        /// empty string, so "no font" survives a round trip.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        [Newtonsoft.Json.JsonProperty()]
        public string Name { get { return FontFamily == null ? string.Empty : FontFamily.Name; } set { FontFamily = string.IsNullOrEmpty(value) ? null : new System.Drawing.FontFamily(value); } }

        /// <summary>
        /// Lets a FontFamilyEx be passed wherever a FontFamily is expected and yields the wrapped
        /// instance, possibly null.
        /// </summary>
        public static implicit operator System.Drawing.FontFamily(FontFamilyEx fontFamilyEx)
        {
            return fontFamilyEx.FontFamily;
        }

        /// <summary>
        /// Wraps any FontFamily, null included, so plain fonts can be assigned to FontFamilyEx
        /// members.
        /// </summary>
        public static implicit operator FontFamilyEx(System.Drawing.FontFamily fontFamily)
        {
            return new FontFamilyEx(fontFamily);
        }
    }
}
