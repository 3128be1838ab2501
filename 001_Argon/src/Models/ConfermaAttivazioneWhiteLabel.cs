/*
 * Request and reply for setConfermaAttivazWhitelabel, which sends a password for the given client
 * code and supplier ID and reads back a result and a message.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class ConfermaAttivazioneWhiteLabel
    {
        public ConfermaAttivazioneWhiteLabel()
        {

        }

        public class Input
        {
            /// <summary>
            /// Serialized under the S_PASSWORD key exactly as it is set, in the JSON body.
            /// </summary>
            [JsonProperty("S_PASSWORD")]
            public string Password { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("method")]
            public string Method = "setConfermaAttivazWhitelabel";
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
