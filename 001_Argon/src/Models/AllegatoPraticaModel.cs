/*
 * Holds the JSON request body for the getAllegatoPratica call: an Input built from a token and a
 * ticket ID, serialized by Newtonsoft.Json together with the fixed method and grant_type values.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class AllegatoPraticaModel
    {
        public AllegatoPraticaModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_TICKET")]
            public string IDTicket { get; set; }
            [JsonProperty("method")]
            public string Method = "getAllegatoPratica";
            [JsonProperty("grant_type")]
            public string GrantType = "token";

            public Input(string token, string IDTicket)
            {
                Token = token;
                // The parameter has the same name as the property, so this. is needed to assign
                // the property instead of the parameter itself.
                this.IDTicket = IDTicket;
            }
        }
    }
}
