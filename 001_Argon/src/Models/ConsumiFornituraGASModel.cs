/*
 * Request and reply for getConsumiFornituraGas, the gas version of the electricity consumption
 * model. Input is built from the token, the supply ID and a date window, and carries the fixed
 * method and grant_type values. Each Output record holds one period, its total gas consumption as
 * a double and the unit string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Argon.Models
{
    public class ConsumiFornituraGASModel
    {
        public ConsumiFornituraGASModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            /// <summary>
            /// The method string is sent exactly as written, including its mixed case.
            /// </summary>
            [JsonProperty("method")]
            public string Method = "getConsumiFornituraGas";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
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
            /// Has no attribute, so it binds to a Records key; if the reply lacks that key, the
            /// list stays null.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("CONSUMO_TOTALE_GAS")]
                public double ConsumoTotale { get; set; }
                [JsonProperty("DT_PERIODO")]
                public string Periodo { get; set; }
                [JsonProperty("UDM_CONSUMO")]
                public string UDMConsumo { get; set; }
            }
        }
    }
}
