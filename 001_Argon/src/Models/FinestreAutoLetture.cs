/*
 * Request and response shapes for getFinestraAutoletture. The window type is held as an enum and
 * sent as its name.
 */
using System;
using Newtonsoft.Json;

namespace Argon.Models
{
    public class FinestreAutoLetture
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_USER")]
            public string UserId { get; set; }
            [JsonProperty("CD_PUNTO")]
            public string CdPunto { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CdCliente { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            /// <summary>
            /// This property is getter-only, so it is written on serialization but never filled on
            /// reading. It yields "EE" or "GAS" from TipoFinestraEnum, and "EE" when the enum was
            /// never set, because that member is 0.
            /// </summary>
            [JsonProperty("CD_TP_FINESTRA")]
            public string TipoFinestra { get { return TipoFinestraEnum.ToString(); } }
            [JsonIgnore]
            public TPFinestraEnum TipoFinestraEnum { get; set; }

            [JsonProperty("method")]
            public string Method = "getFinestraAutoletture";
        }

        public class Output
        {
            [JsonProperty("ISOPEN")]
            public bool IsOpen { get; set; }
            [JsonProperty("S_MESSAGGIO")]
            public string Messaggio { get; set; }
            [JsonProperty("Result")]
            public string Result { get; set; }
            /// <summary>
            /// The check is case-sensitive: a Result of "OK" gives true, while "ok", any other text
            /// or null gives false.
            /// </summary>
            [JsonIgnore]
            public bool IsSuccessfull { get => Result?.Equals("OK") ?? false; }
        }

        public enum TPFinestraEnum
        {
            EE,
            GAS
        }
    }
}
