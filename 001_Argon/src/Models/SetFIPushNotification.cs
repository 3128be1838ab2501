/*
 * Request and response shapes for setFlPushNotification. Its reply fields are the same as those of
 * GetFIPushNotification.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class SetFIPushNotification
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            /// <summary>
            /// IsActive is sent as a string, matching the string Push flag in the reply. No
            /// constructor sets it, so it stays null until assigned.
            /// </summary>
            [JsonProperty("IS_ACTIVE")]
            public string IsActive { get; set; }
            [JsonProperty("method")]
            public string Method = "setFlPushNotification";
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
