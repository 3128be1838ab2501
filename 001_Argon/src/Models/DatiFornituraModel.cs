/*
 * Request and response shapes for the getDatiForn call, written and read with Newtonsoft.Json.
 * Input is built from a token and an integer ID and carries fixed method and grant_type values.
 * Output receives the flat JSON object the call returns, one property per key. Nothing here sends
 * the request, so the caller serializes Input, posts it and deserializes the reply into Output.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class DatiFornituraModel
    {
        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }
            /// <summary>
            /// Method and GrantType are public fields, not properties, but Newtonsoft.Json still
            /// writes them because they carry JsonProperty. The initializers make every new Input
            /// send "getDatiForn" and "token" unless a caller reassigns them.
            /// </summary>
            [JsonProperty("method")]
            public string Method = "getDatiForn";
            [JsonProperty("grant_type")]
            public string GrantType = "token";
            /// <summary>
            /// This is the only constructor, so both values must be supplied at creation. An ID of
            /// 0 is sent as 0, since an int cannot be null.
            /// </summary>
            public Input(string token, int iDFornitura)
            {
                Token = token;
                IDFornitura = iDFornitura;
            }
        }

        public class Output
        {
            [JsonProperty("DATA_FIRMA")]
            public string DataFirma { get; set; }

            [JsonProperty("DT_INIZ_FORNITURA")]
            public string DataInizioFornitura { get; set; }

            [JsonProperty("TIPO_MISURATORE")]
            public string TipoMisuratore { get; set; }

            [JsonProperty("DS_INDIRIZZO_FORNITURA")]
            public string IndirizzoFornitura { get; set; }

            [JsonProperty("DOMICILIAZIONE_PAGAM")]
            public string Domiciliazione { get; set; }

            [JsonProperty("POT_DISP")]
            public string PotenzaDisponibile { get; set; }

            [JsonProperty("IND_FATTURAZIONE")]
            public string IndirizzoFatturazione { get; set; }

            /// <summary>
            /// Tensione and PotenzaImpegnata are double, while the other measures such as POT_DISP
            /// stay strings. Only these two keys must hold values the deserializer can turn into
            /// numbers.
            /// </summary>
            [JsonProperty("TENSIONE")]
            public double Tensione { get; set; }

            [JsonProperty("UDM_POTENZA")]
            public string UDM_Potenza { get; set; }

            [JsonProperty("CANALE_FATT")]
            public string CanaleFatturazione { get; set; }

            /// <summary>
            /// Result holds the call's status as text. This class does not interpret it, so the
            /// caller decides what counts as success.
            /// </summary>
            [JsonProperty("Result")]
            public string Result { get; set; }

            [JsonProperty("UDM_CONSUMO")]
            public string UDM_Consumo { get; set; }

            [JsonProperty("FREQUENZA_FATT")]
            public string FrequenzaFatturazione { get; set; }

            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }

            [JsonProperty("MODAL_PAGAM")]
            public string ModPagamento { get; set; }

            [JsonProperty("PARTITA_IVA")]
            public string PIVA { get; set; }

            [JsonProperty("CONS_CONTR")]
            public string ConsContr { get; set; }

            [JsonProperty("S_POD_PDR")]
            public string POD { get; set; }

            [JsonProperty("DS_DISTRIBUTORE")]
            public string Distributore { get; set; }

            [JsonProperty("CD_TP_PUNTO")]
            public string TipoPunto { get; set; }

            [JsonProperty("UDM_TENSIONE")]
            public string UDM_Tensione { get; set; }

            [JsonProperty("POT_IMP")]
            public double PotenzaImpegnata { get; set; }

            [JsonProperty("CODICE_FISCALE")]
            public string CodFiscale { get; set; }

            [JsonProperty("CONTO_CORRENTE")]
            public string CC { get; set; }

            [JsonProperty("TIPO_UTENZA")]
            public string TipoUtenza { get; set; }

            /// <summary>
            /// The reply echoes ID_FORNITURA as an int, the same type Input sends.
            /// </summary>
            [JsonProperty("ID_FORNITURA")]
            public int IDFornitura { get; set; }

            [JsonProperty("CLAS_MISURATORE")]
            public string ClasseMisuratore { get; set; }

            [JsonProperty("EMAIL_CLIENTE")]
            public string EmailCliente { get; set; }

            [JsonProperty("MATRICOLA_MISURATORE")]
            public string MatricolaMisuratore { get; set; }
        }
    }
}
