/*
 * Request shape for setLetturaNotifica. No Output type is declared for this call.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class LetturaNotificaModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_NOTIFICA")]
            public string IDNotifica { get; set; }
            [JsonProperty("ID_DISPOSITIVO")]
            public int IDDispositivo { get; set; }
            [JsonProperty("method")]
            public string Method = "setLetturaNotifica";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// Only the notification ID is set here. Token must be assigned afterwards, and
            /// IDDispositivo is sent as 0 unless it is set.
            /// </summary>
            public Input(string iDNotifica)
            {
                IDNotifica = iDNotifica;
            }
        }
    }
}
