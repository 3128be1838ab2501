/*
 * Request and response shapes for logout. The request sends only the token plus fixed method and
 * grant_type values, and reads back a Result string.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class LogoutModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("method")]
            public string Method = "logout";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            public Input(string token)
            {
                Token = token;
            }
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
