/*
 * Request and response shapes for getPDFDocumento. A token and a document ID go out, and the
 * document comes back as a DOCUMENT_ENCODE string with its CONTENT_TYPE.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class PDFDocumentoModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_DOCUMENTO")]
            public string IDDocumento { get; set; }
            [JsonProperty("method")]
            public string Method = "getPDFDocumento";
            [JsonProperty("grant_type")]
            public string GrantType = "token";

            public Input(string token, string iDDocumento)
            {
                Token = token;
                IDDocumento = iDDocumento;
            }
        }

        public class Output
        {
            [JsonProperty("DOCUMENT_ENCODE")]
            public string DocumentEncode { get; set; }
            [JsonProperty("CONTENT_TYPE")]
            public string ContentType { get; set; }
            /// <summary>
            /// The reply status is read from a lowercase "status" key, not the "Result" key most
            /// other Output types here use. Success checks written for Result do not apply to it.
            /// </summary>
            [JsonProperty("status")]
            public string Status { get; set; }

        }
    }
}
