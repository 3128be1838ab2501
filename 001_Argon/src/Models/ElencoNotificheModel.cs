/*
 * Request and response shapes for getElencoNotifiche. Input names a customer and an integer
 * fornitore ID along with a token. Output holds a reported total, a Result string and a list of
 * Record entries, one per notification returned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Argon.Models
{
    public class ElencoNotificheModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("method")]
            public string Method = "getElencoNotifiche";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// All three values come through this constructor, which is the only one, while method
            /// and grant_type keep their fixed field values.
            /// </summary>
            public Input(string token, string codCliente, int idFornitore)
            {
                Token = token;
                CodCliente = codCliente;
                IDFornitore = idFornitore;
            }
        }

        public class Output
        {
            /// <summary>
            /// Count is read from TotalRecordCount as the server reports it and is not derived from
            /// Records.Count.
            /// </summary>
            [JsonProperty("TotalRecordCount")]
            public int Count { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
            /// <summary>
            /// Records has no JsonProperty, so Newtonsoft.Json matches it to a "Records" key by
            /// name. If the reply omits that key, the list stays null rather than empty.
            /// </summary>
            public List<Record> Records { get; set; }

            public class Record
            {
                [JsonProperty("CD_NOTIFICA")]
                public string IDNotifica { get; set; }
                [JsonProperty("CD_TP_NOTIFICA")]
                public string TipoNotifica { get; set; }
                [JsonProperty("S_TITOLO")]
                public string Titolo { get; set; }
                [JsonProperty("S_TESTO")]
                public string Testo { get; set; }
                [JsonProperty("DT_INSERIMENTO")]
                public string DataInserimento { get; set; }
                [JsonProperty("DT_LETTURA")]
                public string DataLettura { get; set; }
                /// <summary>
                /// Flags such as FL_NOTIFICATA and FL_INVIATA_FIREBASE are kept as raw strings, so
                /// any test on them must compare the exact text the server sends.
                /// </summary>
                [JsonProperty("FL_NOTIFICATA")]
                public string Notificata { get; set; }
                [JsonProperty("FL_INVIATA_FIREBASE")]
                public string InviataFirebase { get; set; }
                [JsonProperty("CD_DISPOSITIVO")]
                public string Dispositivo { get; set; }
            }
        }
    }
}
