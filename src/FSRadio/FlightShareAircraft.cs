/*
 * Maps the JSON fields latitude, longitude, trueHeading and pilotName onto the matching Aircraft
 * overrides, so Newtonsoft.Json can fill this type straight from such payloads. The pilot name
 * lands in Callsign and doubles as the Id.
 */
using GMap.NET;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Serialization;
using Unosquare.Labs.EmbedIO;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ListView;

namespace FSRadio
{
    public class FlightShareAircraft : Aircraft
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "latitude")]
        public override double Latitude { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "longitude")]
        public override double Longitude { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "trueHeading")]
        public override double Heading { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "pilotName")]
        public override String Callsign { get; set; }

        /// <summary>
        /// Id is the callsign, so two aircraft with the same pilot name share an Id, and a null
        /// callsign gives a null Id.
        /// </summary>
        public override string Id
        {
            get
            {
                return this.Callsign;
            }
        }

        public FlightShareAircraft()
        {

        }

        /// <summary>
        /// Copies the parent's Aircraft properties through PropertyCopier. A null parent leaves
        /// every property at its default instead of throwing.
        /// </summary>
        public FlightShareAircraft(Aircraft parent)
        {
            if (parent != null)
                PropertyCopier<Aircraft, FlightShareAircraft>.Copy(parent, this);
        }
    }
}
