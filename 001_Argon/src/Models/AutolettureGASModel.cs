/*
 * Mirrors the electricity self-reading model for gas. It sends getElencoAutolettureGAS with the
 * token, the supply ID and a competence date window, all set by the constructor. Each returned
 * Record carries meter number, meter type, reading state, date and a single SEGNANTE value instead
 * of band values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using static Argon.Models.AutolettureGASModel.Output;

namespace Argon.Models
{
    public class AutolettureGASModel
    {
        public AutolettureGASModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoAutolettureGAS";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// The field initializers run before the constructor body, which always replaces both
            /// dates with its arguments.
            /// </summary>
            [JsonProperty("DT_COMPETENZA_FROM")]
            public string DateFrom = "";
            [JsonProperty("DT_COMPETENZA_TO")]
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
            /// <summary>
            /// Binds by name to a Records key; if the reply lacks that key, the list stays null.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("MATRICOLA_MIS")]
                public string Matricola { get; set; }
                [JsonProperty("TIPO_MISURATORE")]
                public string TipoMisuratore { get; set; }
                [JsonProperty("STATO_AUTOLETT")]
                public string StatoAutolettura { get; set; }
                [JsonProperty("DT_AUTOLETTURA")]
                public string DataAutolettura { get; set; }
                [JsonProperty("SEGNANTE")]
                public string Segnante { get; set; }
            }
        }
    }
}
