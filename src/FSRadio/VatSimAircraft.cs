using Newtonsoft.Json;

namespace FSRadio
{
    /// <summary>
    /// A pilot of the VATSIM feed. The feed's other fields match the Aircraft names.
    /// </summary>
    public class VatSimAircraft : Aircraft
    {
        [JsonProperty(PropertyName = "cid")]
        public int ClientId { get; set; }

        /// <summary>
        /// The identity is the numeric client id as text.
        /// </summary>
        public override string Id
        {
            get
            {
                return this.ClientId.ToString();
            }
        }

        public VatSimAircraft()
        {
        }

        /// <summary>
        /// A null parent leaves every property at its default.
        /// </summary>
        public VatSimAircraft(Aircraft parent)
        {
            if (parent != null)
                PropertyCopier<Aircraft, VatSimAircraft>.Copy(parent, this);
        }
    }
}
