/*
 * Request and response shapes for setNewAutoletturaEE. The request sends a point code, a reading
 * date and three double values keyed LETTURA_F1 to LETTURA_F3, and the reply carries Result and
 * messaggio.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class NewAutoletturaEEModel
    {
        /// <summary>
        /// No constructor is declared, so all fields start unset: the strings are null and the
        /// three doubles are 0. A 0 is sent as 0 rather than left out.
        /// </summary>
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CODICE_PUNTO")]
            public string CodicePunto { get; set; }
            [JsonProperty("DATA_LETTURA")]
            public string DataLettura { get; set; }
            [JsonProperty("LETTURA_F1")]
            public double FasciaF1 { get; set; }
            [JsonProperty("LETTURA_F2")]
            public double FasciaF2 { get; set; }
            [JsonProperty("LETTURA_F3")]
            public double FasciaF3 { get; set; }
            [JsonProperty("method")]
            public string Method = "setNewAutoletturaEE";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
            [JsonProperty("messaggio")]
            public string Messaggio { get; set; }
        }
    }
}
