/*
 * Request and reply for the cambiopwdregister call, which sends the current password, the new one
 * and its confirmation together with the client code and the supplier ID.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class CambioPasswordRegisterModel
    {
        public CambioPasswordRegisterModel()
        {

        }

        public class Input
        {
            /// <summary>
            /// Nothing here compares PasswordNew with ConfirmPassword; both are sent as they are
            /// set.
            /// </summary>
            [JsonProperty("passwordnew")]
            public string PasswordNew { get; set; }
            [JsonProperty("password")]
            public string Password { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("confirmpwd")]
            public string ConfirmPassword { get; set; }
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            [JsonProperty("method")]
            public string Method = "cambiopwdregister";
        }

        public class Output
        {
            [JsonProperty("Result")]
            public string Result { get; set; }
            /// <summary>
            /// The reply key is upper-case MESSAGGIO, unlike the lower-case messaggio used by the
            /// whitelabel replies.
            /// </summary>
            [JsonProperty("MESSAGGIO")]
            public string Messaggio { get; set; }
        }
    }
}
