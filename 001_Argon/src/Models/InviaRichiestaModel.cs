/*
 * Request and response shapes for setInviaRichiesta. The request sends the S_TESTO_MAIL text with
 * integer fornitore and casistica IDs and a customer code.
 */
using Newtonsoft.Json;

namespace Argon.Models
{
    public class InviaRichiestaModel
    {
        public class Input
        {
			/// <summary>
			/// The empty constructor allows object-initializer use, leaving every unset string null
			/// and every unset int 0. The second constructor sets all five request values at once.
			/// </summary>
			public Input() { }

			public Input(string token, int iDFornitore, int iDCasistica, string testoMail, string codCliente)
			{
				Token = token;
				IDFornitore = iDFornitore;
				IDCasistica = iDCasistica;
				TestoMail = testoMail;
				CodCliente = codCliente;
			}
            [JsonProperty("token")]
            public string Token { get; set; }
            [JsonProperty("ID_FORNITORE")]
            public int IDFornitore { get; set; }
            [JsonProperty("ID_CASISTICA")]
            public int IDCasistica { get; set; }
            [JsonProperty("S_TESTO_MAIL")]
            public string TestoMail { get; set; }
            [JsonProperty("CD_CLIENTE")]
            public string CodCliente { get; set; }
            [JsonProperty("method")]
            public string Method = "setInviaRichiesta";
            [JsonProperty("grant_type")]
            public string GrantType = "token";

        }

        public class Output
        {
			/// <summary>
			/// Newtonsoft.Json uses this parameterless constructor to build the object before it
			/// fills Result and Messaggio.
			/// </summary>
			public Output() { }
            [JsonProperty("Result")]
            public string Result { get; set; }
            [JsonProperty("messaggio")]
            public string Messaggio { get; set; }
        }
    }
}
