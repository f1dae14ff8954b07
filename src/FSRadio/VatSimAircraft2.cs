/*
 * An Aircraft variant keyed by an integer ClientId, whose text form is the Id. It is built empty
 * or copied from a VatSimAircraft or from any Aircraft.
 */
using Newtonsoft.Json;

namespace FSRadio
{
    public class VatSimAircraft2 : Aircraft
    {
        public int ClientId { get; set; }

        public override string Id
        {
            get
            {
                // ClientId defaults to 0, so every instance whose ClientId is never set reports
                // the Id "0".
                return this.ClientId.ToString();
            }
        }

        public VatSimAircraft2()
        {
        }

        /// <summary>
        /// Chosen over the Aircraft overload when the argument's static type is VatSimAircraft. A
        /// null parent leaves the defaults in place.
        /// </summary>
        public VatSimAircraft2(VatSimAircraft parent)
        {
            if (parent != null)
                PropertyCopier<VatSimAircraft, VatSimAircraft2>.Copy(parent, this);
        }

        public VatSimAircraft2(Aircraft parent)
        {
            if (parent != null)
                PropertyCopier<Aircraft, VatSimAircraft2>.Copy(parent, this);
        }
    }

}
