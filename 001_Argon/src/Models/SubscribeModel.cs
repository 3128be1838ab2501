/*
 * Request shape for the subscribe call. It sends a device ID, a customer code and a TOKEN_FIREBASE
 * value next to the session token, and no Output type is declared for it.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class SubscribeModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_DISPOSITIVO")]
            public int IDDispositivo { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("TOKEN_FIREBASE")]
            public string TokenFirebase { get; set; }
            [JsonProperty("method")]
            public string Method = "subscribe";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }
    }
}
