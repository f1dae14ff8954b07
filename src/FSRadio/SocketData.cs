using Newtonsoft.Json;

namespace FSRadio
{
    /// <summary>
    /// Wrapper class when sending data through socket
    /// </summary>
    public class SocketData
    {
        [JsonProperty(PropertyName = "type")]
        public EventType Type { get; set; }

        [JsonProperty(PropertyName = "data")]
        public string Json { get; set; }

        /// <summary>
        /// Data and Encode are never serialized. Only type and data (the Json string) are written.
        /// </summary>
        [JsonIgnore]
        public object Data { get; set; }

        [JsonIgnore]
        public bool Encode { get; set; }
    }
}
