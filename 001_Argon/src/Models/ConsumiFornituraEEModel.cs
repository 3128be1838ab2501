/*
 * Request and reply for getConsumiFornituraEE, which returns a supply's electricity consumption
 * over a competence date window. The constructor sets the token, the supply ID and both dates, and
 * the fixed method and grant_type values are sent with them. Each Output record gives one period
 * with its total consumption for F0 to F3 and the unit of measure. The totals are doubles, not the
 * strings used by the self-reading models.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Argon.Models
{
    public class ConsumiFornituraEEModel
    {
        public ConsumiFornituraEEModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            [JsonProperty("method")]
            public string Method = "getConsumiFornituraEE";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// The initializers run first, then the constructor replaces both dates with its
            /// arguments, so these defaults never reach the JSON.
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
            public List<Record> Records { get; set; }

            public class Record
            {
                /// <summary>
                /// Newtonsoft.Json throws if the reply holds null for any of these double
                /// properties, because double is not nullable.
                /// </summary>
                [JsonProperty("CONSUMO_TOTALE_F0_EE")]
                public double ConsumoF0 { get; set; }
                [JsonProperty("CONSUMO_TOTALE_F1_EE")]
                public double ConsumoF1 { get; set; }
                [JsonProperty("CONSUMO_TOTALE_F2_EE")]
                public double ConsumoF2 { get; set; }
                [JsonProperty("CONSUMO_TOTALE_F3_EE")]
                public double ConsumoF3 { get; set; }
                [JsonProperty("DT_PERIODO")]
                public string Periodo { get; set; }
                [JsonProperty("UDM_CONSUMO")]
                public string UDMConsumo { get; set; }
            }
        }
    }
}
