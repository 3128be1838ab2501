/*
 * Request and response shapes for getElencoPratiche. Input adds an inserimento date range to the
 * token and customer code. Output returns a reported total, a Result string and a list of Record
 * entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Argon.Models
{
    public class PraticheModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoPratiche";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// DateFrom and DateTo start as empty strings, but the constructor always overwrites
            /// them. Whatever the caller passes, null included, is what gets sent.
            /// </summary>
            [JsonProperty("DT_INSERIMENTO_FROM")]
            public string DateFrom = "";
            [JsonProperty("DT_INSERIMENTO_TO")]
            public string DateTo = "";

            public Input(string token, string codCliente, string dateFrom, string dateTo)
            {
                Token = token;
                CodCliente = codCliente;
                DateFrom = dateFrom;
                DateTo = dateTo;
            }
        }

        public class Output
        {
            [JsonProperty("TotalRecordCount")]
            public int Count { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
            /// <summary>
            /// Records is bound to a "Records" key by name and stays null when the reply lacks that
            /// key, so check it before iterating.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("ID_PRATICA")]
                public int IDPratica { get; set; }
                [JsonProperty("DS_PRATICA")]
                public string DSPratica { get; set; }
                [JsonProperty("TIPO_PRATICA")]
                public string TipoPratica { get; set; }
                [JsonProperty("STATO_PRATICA")]
                public string StatoPratica { get; set; }
                [JsonProperty("DT_INSERIMENTO")]
                public string DataInserimento { get; set; }
                [JsonProperty("S_NOTE")]
                public string Note { get; set; }
                /// <summary>
                /// FL_ALLEGATO is read into a bool, unlike the string flags in
                /// ElencoNotificheModel, so the JSON value must convert to true or false.
                /// </summary>
                [JsonProperty("FL_ALLEGATO")]
                public bool Allegato { get; set; }
            }
        }
    }
}
