/*
 * Request and reply for a call that takes a session token, a client code, a company ID and a
 * password under lower-case keys, and returns either a url or an errormessage.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class CustomURLWebViewModel
    {
        public CustomURLWebViewModel()
        {

        }

        /// <summary>
        /// There is no method or grant_type field here, so the JSON body holds only these four
        /// keys, all as strings.
        /// </summary>
        public class Input
        {
            [JsonProperty("session_token")]
            public string Token { get; set; }
            [JsonProperty("codice_cliente")]            
            public string CodCliente { get; set; }
            [JsonProperty("id_azienda")]
            public string IDAzienda { get; set; }
            [JsonProperty("password")]
            public string Password { get; set; }

            public Input(string token, string codCliente, string iDAzienda, string password)
            {
                Token = token;
                CodCliente = codCliente;
                IDAzienda = iDAzienda;
                Password = password;
            }
        }

        public class Output
        {
            [JsonProperty("url")]
            public string URL { get; set; }
            [JsonProperty("errormessage")]
            public string ErrorMessage { get; set; }
        }
    }
}
