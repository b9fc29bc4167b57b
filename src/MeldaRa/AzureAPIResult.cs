/*
 * Holds a service reply's error code, message and date, read from JSON whose "error", "msg" and
 * "date" keys map onto the fields.
 */
using BelmeTix;

using Newtonsoft.Json;

namespace MeldaRa
{
    public class AzureAPIResult
    {
        [JsonProperty("error")]
        public int Error;

        [JsonProperty("msg")]
        public string Msg;

        [JsonProperty("date")]
        public string Date;

        public static AzureAPIResult FromJSON(string pStr)
        {
            return JsonConvert.DeserializeObject<AzureAPIResult>(pStr);
        }
    }

}
