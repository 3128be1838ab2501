/*
 * Request and response shapes for inviaPwdCliente, which is sent without a token.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class LostPasswordModel
    {
        public class Input
        {
            /// <summary>
            /// The customer code goes out under the S_LOGIN key. ID_FORNITORE is the fixed string
            /// "1", as in FirstAccessModel.
            /// </summary>
            [JsonProperty("S_LOGIN")]
            public string CodiceCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "inviaPwdCliente";
            [JsonProperty("ID_FORNITORE")]
            public string ID = "1";

            public Input(string codiceCliente)
            {
                CodiceCliente = codiceCliente;
            }
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
