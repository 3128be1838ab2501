/*
 * Request and reply for getdaticliente, which fetches a client's personal and billing details by
 * client code. Input is built from a session token and the client code, and Newtonsoft.Json adds
 * the fixed method and grant_type values. Output maps the lower-case reply keys onto properties
 * for identity, tax codes, contact details, addresses, billing frequency, sending channel, payment
 * terms and payment method.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class DatiClienteModel
    {
        public DatiClienteModel()
        {

        }

        public class Input
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "getdaticliente";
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
            [JsonProperty("Result")]
            public string Result { get; set; }
            [JsonProperty("cd_cliente")]
            public string CodCliente { get; set; }
            [JsonProperty("s_denominazione")]
            public string Denominazione { get; set; }
            [JsonProperty("s_cognome")]
            public string Cognome { get; set; }
            [JsonProperty("s_nome")]
            public string Nome { get; set; }
            /// <summary>
            /// The natural-person flag arrives as a string; nothing here converts it to a boolean.
            /// </summary>
            [JsonProperty("fl_pers_fisica")]
            public string PersonaFisica { get; set; }
            /// <summary>
            /// The tax code and the VAT number are separate properties; any key the reply leaves
            /// out leaves its property null.
            /// </summary>
            [JsonProperty("s_cf")]
            public string CF { get; set; }
            [JsonProperty("s_p_iva")]
            public string PIVA { get; set; }
            [JsonProperty("s_fax")]
            public string Fax { get; set; }
            [JsonProperty("s_email")]
            public string Email { get; set; }
            [JsonProperty("s_email_pec")]
            public string EmailPec { get; set; }
            [JsonProperty("s_telefono")]
            public string Telefono { get; set; }
            [JsonProperty("s_cellulare")]
            public string Cellulare { get; set; }
            /// <summary>
            /// Each address is a single string property, with no separate street or city fields.
            /// </summary>
            [JsonProperty("indirizzo_cliente")]
            public string IndirizzoCliente { get; set; }
            [JsonProperty("indirizzo_dest")]
            public string IndirizzoDest { get; set; }
            [JsonProperty("ds_tp_freq_fatt")]
            public string FrequenzaFattura { get; set; }
            [JsonProperty("ds_canale_invio")]
            public string CanaleInvio { get; set; }
            [JsonProperty("ds_tp_term_pagam")]
            public string TermPagam { get; set; }
            [JsonProperty("ds_metodo_pagam")]
            public string MetodoPagam { get; set; }
        }
    }
}
