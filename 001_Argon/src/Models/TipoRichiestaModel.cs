/*
 * JSON request and response shapes for the call that lists request types. Input sends a token with
 * a fixed method and grant type. Output holds the total count, a result string and the records.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Argon.Models
{
    public class TipoRichiestaModel
    {
        #region Inner Classes

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }

            /// <summary>
            /// These are fields rather than properties, but JsonProperty still serializes them, and
            /// they keep these values unless reassigned.
            /// </summary>
            [JsonProperty("method")]
            public string Method = "getElencoTipiRichieste";

            [JsonProperty("grant_type")]
            public string GrantType = "token";

            public Input(string token)
            {
                this.Token = token;
            }
        }

        public class Output
        {
            [JsonProperty("TotalRecordCount")]
            public int Count { get; set; }

            [JsonProperty("Result")]
            public string Result { get; set; }

            /// <summary>
            /// Records has no JsonProperty, so Newtonsoft maps it to a JSON key matching its own
            /// name.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("ID_CASISTICA")]
                public int IDCasistica { get; set; }

                [JsonProperty("DS_CASISTICA")]
                public string DsCasistica { get; set; }

                [JsonProperty("S_EMAIL")]
                public string Email { get; set; }
            }
        }

        #endregion
    }
}
