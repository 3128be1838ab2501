/*
 * Request body for the unsubscribe call, which sends the token, a device ID and a client code
 * along with fixed method and grant type values.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class UnsubscribeModel
    {
        #region Inner Classes

        /// <summary>
        /// Has no constructor, so callers set each property themselves.
        /// </summary>
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }

            [JsonProperty("ID_DISPOSITIVO")]
            public int IDDispositivo { get; set; }

            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }

            [JsonProperty("method")]
            public string Method = "unsubscribe";

            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }

        #endregion
    }
}
