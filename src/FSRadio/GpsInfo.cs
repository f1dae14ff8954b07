/*
 * Map display settings: a zoom range, the tile source, stroke width, traffic-layer flags and
 * nested OpenAIP and OpenWeatherMap option objects. Both constructors first set the same defaults.
 * The copy constructor then overwrites them from the parent, filling its own freshly created
 * option objects through PropertyCopier, so the copy never holds the parent's option instances.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace FSRadio
{
    public class GpsInfo
    {

        /// <summary>
        /// For Json
        /// </summary>

        public GpsInfo()
        {
            // Defaults: zoom from 2 to 18, stroke width 2 and OpenStreetMap tiles. The three show
            // flags and avwxAvailable stay false.
            this.strokeWidth = 2;
            this.mapType = MapType.OpenStreetMap;
            this.oaip = new OpenAIPOptions();
            this.owm = new OpenWeatherMapOptions();
            this.minZoom = 2;
            this.maxZoom = 18;
        }

        public GpsInfo(GpsInfo parent)
        {
            this.strokeWidth = 2;
            this.mapType = MapType.OpenStreetMap;
            this.oaip = new OpenAIPOptions();
            this.owm = new OpenWeatherMapOptions();
            this.minZoom = 2;
            this.maxZoom = 18;
            // A null parent yields exactly the defaults of the parameterless constructor.
            if (parent != null)
            {
                this.strokeWidth = parent.strokeWidth;
                this.avwxAvailable = parent.avwxAvailable;
                this.mapType = parent.mapType;
                this.minZoom = parent.minZoom;
                this.maxZoom = parent.maxZoom;
                this.showAiTraffic = parent.showAiTraffic;
                this.showFlightShare = parent.showFlightShare;
                this.showVatSim = parent.showVatSim;
                // A null option object on the parent keeps the fresh default here instead of
                // copying the null.
                if (parent.oaip != null)
                    PropertyCopier<OpenAIPOptions, OpenAIPOptions>.Copy(parent.oaip, this.oaip);
                if (parent.owm != null)
                    PropertyCopier<OpenWeatherMapOptions, OpenWeatherMapOptions>.Copy(parent.owm, this.owm);
            }
        }

        public int maxZoom { get; set; }
        public int minZoom { get; set; }
        public OpenAIPOptions oaip { get; set; }
        public OpenWeatherMapOptions owm { get; set; }

        public Boolean showFlightShare { get; set; }

        public Boolean showVatSim { get; set; }

        public Boolean showAiTraffic { get; set; }

        public MapType mapType { get; set; }

        public Boolean avwxAvailable { get; set; }

        public int strokeWidth { get; set; }
    }
}
