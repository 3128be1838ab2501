/*
 * Request and response shapes for getElencoForniture. Input pairs a token with a customer code.
 * Output returns a reported total, a Result string and a list of records, one per row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Argon.Models
{
    public class FornitureModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoForniture";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            public Input(string token, string codCliente)
            {
                Token = token;
                CodCliente = codCliente;
            }
        }

        public class Output
        {
            /// <summary>
            /// TotalRecordCount is the total for the whole reply. Each Record also carries its own
            /// TOTALCOUNTROW value in Count, and neither one is checked against the length of
            /// Records.
            /// </summary>
            [JsonProperty("TotalRecordCount")]
            public int Count { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
            /// <summary>
            /// Records is matched to a "Records" key by name because it has no JsonProperty. If the
            /// key is absent, the list stays null.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("CD_CLIENTE")]
                public string CodCliente { get; set; }
                [JsonProperty("CD_CONTRATTO")]
                public string CodContratto { get; set; }
                [JsonProperty("S_POD_PDR")]
                public string POD { get; set; }
                /// <summary>
                /// IdFornitura has the same int type as the ID taken by DatiFornituraModel.Input.
                /// </summary>
                [JsonProperty("ID_FORNITURA")]
                public int IdFornitura { get; set; }
                [JsonProperty("CD_PUNTO")]
                public string CodPunto { get; set; }
                [JsonProperty("DS_INDIRIZZO_FORNITURA")]
                public string IndirizzoFornitura { get; set; }
                [JsonProperty("DT_INIZ_FORNITURA")]
                public string InizioFornitura { get; set; }
                [JsonProperty("CD_TP_PUNTO")]
                public string TP_Punto { get; set; }
                [JsonProperty("TOTALCOUNTROW")]
                public int Count { get; set; }
            }
        }
    }
}
