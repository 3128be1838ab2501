/*
 * Request and reply for getElencoFattForn, which lists the invoices of one supply issued within a
 * date window. Input is built from the token, the supply ID and the DT_EMISSIONE bounds, so it
 * filters on issue date and not on the competence date used by the reading and consumption models.
 * Output carries the total count, a result string and one Record per invoice. Each Record repeats
 * the supply's details alongside the document ID, number, amount, issue and due dates and status.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using static Argon.Models.DatiFatturaModel;

namespace Argon.Models
{
    public class DatiFatturaModel
    {
        public DatiFatturaModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoFattForn";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// The constructor always replaces these defaults, so passing null sends null bounds
            /// instead of empty strings.
            /// </summary>
            [JsonProperty("DT_EMISSIONE_FROM")]
            public string DateFrom = "";
            [JsonProperty("DT_EMISSIONE_TO")]
            public string DateTo = "";

            public Input(string token, int iDFornitura, string dateFrom, string dateTo)
            {
                Token = token;
                IDFornitura = iDFornitura;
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
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("ID_FORNITURA")]
                public int IDFornitura { get; set; }
                [JsonProperty("DT_INIZ_FORNITURA")]
                public string DataInizioFornitura { get; set; }
                [JsonProperty("CD_CLIENTE")]
                public string CodCliente { get; set; }
                [JsonProperty("S_POD_PDR")]
                public string POD { get; set; }
                [JsonProperty("DS_INDIRIZZO_FORNITURA")]
                public string IndirizzoFornitura { get; set; }
                [JsonProperty("CD_TP_PUNTO")]
                public string TipoPunto { get; set; }
                /// <summary>
                /// Both integer IDs make deserialization throw if the reply holds JSON null, unlike
                /// the string fields.
                /// </summary>
                [JsonProperty("ID_DOCUMENTO")]
                public int IDDocumento { get; set; }
                [JsonProperty("NUM_FATTURA")]
                public string NumFattura { get; set; }
                /// <summary>
                /// The amount is kept as a string, so its number format is exactly what the service
                /// sends.
                /// </summary>
                [JsonProperty("IMPORTO")]
                public string Importo { get; set; }
                [JsonProperty("DT_EMISSIONE")]
                public string DataEmissione { get; set; }
                [JsonProperty("DT_SCADENZA")]
                public string DataScadenza { get; set; }
                [JsonProperty("DS_STATO")]
                public string Stato { get; set; }
            }
        }
    }
}
