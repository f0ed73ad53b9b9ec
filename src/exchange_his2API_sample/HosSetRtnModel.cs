/*
 * Data holder whose four string properties map one-to-one to JSON keys through Newtonsoft
 * attributes, so renaming a property keeps its wire name.
 */
using Newtonsoft.Json;

namespace exchange_his2API_sample
{
    public class HosSetRtnModel
    {
        [JsonProperty(PropertyName = "HOS_ID")]
        public string HOS_ID { get; set; }
        [JsonProperty(PropertyName = "mode")]
        public string mode { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string type { get; set; }
        [JsonProperty(PropertyName = "url")]
        public string url { get; set; }
    }
}
