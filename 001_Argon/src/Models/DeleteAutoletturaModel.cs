/*
 * Request and response shapes for the deleteAutolettura call, serialized with Newtonsoft.Json.
 * Output carries a Result and a message.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class DeleteAutoletturaModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CODICE_PUNTO")]
            public string CodicePunto { get; set; }
            [JsonProperty("DATA_LETTURA")]
            public string DataLettura { get; set; }
            [JsonProperty("method")]
            public string Method = "deleteAutolettura";

            /// <summary>
            /// The constructor sets only the point code and the reading date. Token stays null
            /// until it is assigned, and unlike most requests here this one sends no grant_type.
            /// </summary>
            public Input(string codicePunto, string dataLettura)
            {
                CodicePunto = codicePunto;
                DataLettura = dataLettura;
            }
        }

        public class Output
        {
            [JsonProperty("messaggio")]
            public string Message { get; set; }

            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
