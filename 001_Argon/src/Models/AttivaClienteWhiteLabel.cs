/*
 * Describes the request and reply for the setAttivaClienteWhitelabel call: Input carries the
 * client's fiscal code, client code, email, device and supplier IDs and a mail-update flag, and
 * Output reads back a result string and a message.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class AttivaClienteWhiteLabel
    {
        public AttivaClienteWhiteLabel()
        {

        }

        public class Input
        {
            [JsonProperty("CD_CFPI")]
            public string CodFiscale { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("S_EMAIL")]
            public string Email { get; set; }
            [JsonProperty("ID_DISPOSITIVO")]
            public int IDDispositivo { get; set; }
            /// <summary>
            /// The flag is sent as a string, so its JSON value is whatever text the caller sets.
            /// </summary>
            [JsonProperty("FL_AGGIORNAMAIL")]
            public string AggiornaMail { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("method")]
            public string Method = "setAttivaClienteWhitelabel";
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
