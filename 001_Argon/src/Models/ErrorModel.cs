/*
 * Error body with a message, an integer code and extended text, mapped by Newtonsoft.Json keys.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class ErrorModel
    {
        [JsonProperty("error")]
        public string ErrorMsg { get; set; }
        [JsonProperty("cod_error")]
        public int ErrorCode { get; set; }
        [JsonProperty("errorEstesa")]
        public string ErrorExt { get; set; }
    }
}
