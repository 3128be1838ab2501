/*
 * Request and reply for setCheckClienteWhitelabel: the client is identified by fiscal code, client
 * code and supplier ID, and the reply adds an Email field to the result and the message.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class CheckClienteWhiteLabel
    {
        public CheckClienteWhiteLabel()
        {

        }

        public class Input
        {
            [JsonProperty("CD_CFPI")]
            public string CodFiscale { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            /// <summary>
            /// No token or grant_type is sent with this call, only these four keys.
            /// </summary>
            [JsonProperty("method")]
            public string Method = "setCheckClienteWhitelabel";
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
            [JsonProperty("messaggio")]
            public string Messaggio { get; set; }
            [JsonProperty("Email")]
            public string Email { get; set; }
        }
    }
}
