/*
 * Request and response shapes for getFlPushNotification. The reply's FL_PUSH_NOTIF flag arrives as
 * a string in Push.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class GetFIPushNotification
    {
        /// <summary>
        /// No constructor is declared, so Token, IDFornitore and CodCliente must be set by the
        /// caller. An unset IDFornitore is sent as 0.
        /// </summary>
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "getFlPushNotification";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }

        public class Output
        {
            [JsonProperty("FL_PUSH_NOTIF")]
            public string Push { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
