/*
 * Shapes the request and reply for listing a supply's electricity self-readings with
 * getElencoAutolettureEE. The constructor fills in the token, the supply ID and a date window, and
 * Newtonsoft.Json serializes the fixed method and grant_type initializers with them. Output holds
 * the total count, a result string and the Record rows, each with meter number, meter type,
 * reading state and date, and the F1 to F3 band values as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using static Argon.Models.AutolettureEEModel.Output;

namespace Argon.Models
{
    public class AutolettureEEModel
    {
        public AutolettureEEModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoAutolettureEE";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// The constructor always overwrites these empty defaults, so a null argument is
            /// serialized as null rather than as an empty string.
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
            /// There is no JsonProperty attribute, so Newtonsoft.Json binds this to a Records key,
            /// matched case-insensitively when reading.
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
                [JsonProperty("FASCIA_F1")]
                public string FasciaF1 { get; set; }
                [JsonProperty("FASCIA_F2")]
                public string FasciaF2 { get; set; }
                [JsonProperty("FASCIA_F3")]
                public string FasciaF3 { get; set; }
            }
        }
    }
}
