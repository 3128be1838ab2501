/*
 * Request and response shapes for setNewAutoletturaGAS. It mirrors NewAutoletturaEEModel but sends
 * one SEGNANTE double instead of three values.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class NewAutoletturaGASModel
    {
        /// <summary>
        /// Without a constructor, Token, CodicePunto and DataLettura stay null and Segnante stays 0
        /// unless they are assigned before serialization.
        /// </summary>
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CODICE_PUNTO")]
            public string CodicePunto { get; set; }
            [JsonProperty("DATA_LETTURA")]
            public string DataLettura { get; set; }
            [JsonProperty("SEGNANTE")]
            public double Segnante { get; set; }
            [JsonProperty("method")]
            public string Method = "setNewAutoletturaGAS";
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
