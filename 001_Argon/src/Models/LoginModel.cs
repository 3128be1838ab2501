/*
 * Request and response shapes for the login call. Input sends credentials without a token. Output
 * returns cd_cliente, a token, a success text and a user ID, all as strings.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class LoginModel
    {
        public class Input
        {
            [JsonProperty("username")]
            public string CodiceCliente { get; set; }
            [JsonProperty("password")]
            public string Password { get; set; }
            [JsonProperty("method")]
            public string Method = "login";
            /// <summary>
            /// Societa is a public field fixed to "SOC1", and the constructor does not change it.
            /// </summary>
            [JsonProperty("societa")]
            public string Societa = "SOC1";
            public Input(string codiceCliente, string password)
            {
                CodiceCliente = codiceCliente;
                Password = password;
            }
        }

        public class Output
        {
			[JsonProperty("cd_cliente")]
			public string CodiceCliente { get; set; }

			[JsonProperty("token")]
			public string Token { get; set; }

			[JsonProperty("success")]
			public string Success { get; set; }

			[JsonProperty("userId")]
			public string UserId { get; set; }
        }
    }
}
