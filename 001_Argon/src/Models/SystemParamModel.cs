/*
 * Request and response shapes for getSystemParam. CD_PARAM names the parameter, and the reply is
 * generic.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class SystemParamModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_PARAM")]
            public string CustomProperty { get; set; }
            [JsonProperty("servicetype")]
            public string ServiceType { get; set; }
            [JsonProperty("method")]
            public string Method = "getSystemParam";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
        }

        public class Output<T>
        {
            /// <summary>
            /// VALORE is deserialized into T, for example Output&lt;int&gt; for a numeric value or
            /// Output&lt;string&gt; for text. A value that cannot convert to T makes
            /// deserialization fail.
            /// </summary>
            [JsonProperty("VALORE")]
            public T CustomProperty { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
        }
    }
}
