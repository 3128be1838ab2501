/*
 * JSON request and response shapes for the call that lists ticket types. Input sends a token with
 * a fixed method and grant type, and Output returns a count, a result string and one Record per
 * ticket type. Each Record carries its codes, descriptions, notification email and numeric limits.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Argon.Models
{
    public class TipoTicketModel
    {
        #region Inner Classes

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }

            /// <summary>
            /// Only this method name differs from the Input in TipoRichiestaModel; token and grant
            /// type are built the same way.
            /// </summary>
            [JsonProperty("method")]
            public string Method = "getTipiTicket";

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
            /// Without JsonProperty, Newtonsoft binds this to a JSON key named after the property.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("CD_TP_TICKET")]
                public string TipoTicket { get; set; }

                [JsonProperty("CD_TP_TICKET_NO_UNS")]
                public string TipoTicketNoUns { get; set; }

                [JsonProperty("DS_TP_TICKET")]
                public string DescTipoTicket { get; set; }

                [JsonProperty("DS_TP_TICKET_REPL")]
                public string DescTipoTicketRepl { get; set; }

                [JsonProperty("S_EMAIL_NOTIF")]
                public string EmailNotify { get; set; }

                /// <summary>
                /// The flag is kept as a string, so whatever text the service sends passes through
                /// unchanged.
                /// </summary>
                [JsonProperty("FL_TIQV")]
                public string Tiqv { get; set; }

                [JsonProperty("S_DESC_REPORT")]
                public string DescReport { get; set; }

                /// <summary>
                /// The day counts and percentage are ints, so a JSON null or non-numeric value here
                /// makes Newtonsoft deserialization throw.
                /// </summary>
                [JsonProperty("N_GG_MAX")]
                public int GGMax { get; set; }

                [JsonProperty("N_PERC_TARGET")]
                public int PercTarget { get; set; }

                [JsonProperty("N_GG_WARNING")]
                public int GGWarning { get; set; }
            }
        }

        #endregion
    }
}
