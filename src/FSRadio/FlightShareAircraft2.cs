/*
 * An Aircraft variant without this file's JSON name overrides, with Callsign as its Id. It is
 * built empty or by copying from a FlightShareAircraft or from any Aircraft.
 */
using Newtonsoft.Json;

namespace FSRadio
{
    public class FlightShareAircraft2 : Aircraft
    {
        public override string Id
        {
            get
            {
                return this.Callsign;
            }
        }

        public FlightShareAircraft2()
        {
        }

        /// <summary>
        /// When the argument's static type is FlightShareAircraft, overload resolution picks this
        /// constructor, so the copy uses that type's properties rather than only the base Aircraft
        /// ones.
        /// </summary>
        public FlightShareAircraft2(FlightShareAircraft parent)
        {
            if (parent != null)
                PropertyCopier<FlightShareAircraft, FlightShareAircraft2>.Copy(parent, this);
        }

        public FlightShareAircraft2(Aircraft parent)
        {
            if (parent != null)
                PropertyCopier<Aircraft, FlightShareAircraft2>.Copy(parent, this);
        }
    }

}
