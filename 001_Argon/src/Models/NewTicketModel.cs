/*
 * Request and response shapes for setNuovoTicket. Here the fornitore ID travels as a string rather
 * than the int most other requests use.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class NewTicketModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public string IDFornitore { get; set; }
            /// <summary>
            /// The empty-string initializers on TipoTicket and Titolo are always overwritten by the
            /// only constructor. A null argument is therefore sent as null, not as an empty string.
            /// </summary>
            [JsonProperty("CD_TP_TICKET")]
            public string TipoTicket = "";
            [JsonProperty("S_TITOLO")]
            public string Titolo = "";
            [JsonProperty("S_TESTO")]
            public string Testo { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "setNuovoTicket";
            [JsonProperty("grant_type")]
            public string GrantType = "token";

            /// <summary>
            /// All six values are required and positional. Note that titolo comes before testo.
            /// </summary>
            public Input(string token, string iDFornitore, string tipoTicket, string titolo ,string testo, string codCliente)
            {
                Token = token;
                IDFornitore = iDFornitore;
                TipoTicket = tipoTicket;
                Titolo = titolo;
                Testo = testo;
                CodCliente = codCliente;
            }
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
