/*
 * One flag per map layer of that service, plus an available flag. all is true only when every
 * layer flag is set, and it ignores available.
 */
using GMap.NET.MapProviders;

namespace FSRadio
{
    /// <summary>
    /// OpenAIP options (https://www.openaip.net/slots/api-doc.html)
    /// </summary>
    public class OpenAIPOptions
    {
        public bool airports { get; set; }
        public bool airspaces { get; set; }
        public bool reportingPoints  { get; set; }
        public bool navaids { get; set; }
        public bool obstacles { get; set; }
        public bool hangGlidings { get; set; }
        public bool hotspots { get; set; }
        public bool available { get; set; }

        /// <summary>
        /// Each call reads the seven layer flags afresh, and &amp;&amp; stops at the first false
        /// one.
        /// </summary>
        public bool all { get { return this.airports && this.airspaces && this.reportingPoints && this.navaids && this.obstacles && this.hangGlidings && this.hotspots; } }
    }
}
