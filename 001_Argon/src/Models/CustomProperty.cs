/*
 * Request and reply for getStrCstPropForn, which sends a supplier ID and a property key and gets
 * back one string value with a result field.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class CustomProperty
    {
        public CustomProperty()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            /// <summary>
            /// Sent under CST_PROP; the matching value comes back in Output.CustomProperty under
            /// the CUSTOM_PROPERTY key.
            /// </summary>
            [JsonProperty("CST_PROP")]
            public string CustomProperty { get; set; }
            [JsonProperty("method")]
            public string Method = "getStrCstPropForn";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }

        public class Output
        {
            [JsonProperty("CUSTOM_PROPERTY")]
            public string CustomProperty { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
