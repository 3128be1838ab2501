/*
 * Request and response shapes for setAttivaCliente, which is sent without a token.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class FirstAccessModel
    {
        public class Input
        {
            [JsonProperty("CD_CLIENTE")]
            public string CodiceCliente { get; set; }
            [JsonProperty("CD_CFPI")]
            public string CFPI { get; set; }
            [JsonProperty("method")]
            public string Method = "setAttivaCliente";
            /// <summary>
            /// ID_FORNITORE is a string field fixed to "1" that the constructor leaves unchanged.
            /// Requests such as ElencoNotificheModel send this key as an int instead.
            /// </summary>
            [JsonProperty("ID_FORNITORE")]
            public string ID = "1";

            public Input(string codiceCliente, string cFPI)
            {
                CodiceCliente = codiceCliente;
                CFPI = cFPI;
            }
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
