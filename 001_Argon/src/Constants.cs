/*
 * Holds shared string keys, server codes and settings used across the app as plain public static
 * values. The Properties keys name entries in the application's persisted properties, and App
 * decrypts the values stored under COD_CLIENTE and TOKEN before using them.
 */
namespace Argon
{
    public static class Constants
    {
        /// <summary>
        /// The two codes differ in letter case, so whether a reply matches depends on how the
        /// caller compares the strings.
        /// </summary>
        public static class ServerResponse
        {
            public static string SUCCESS = "ok";
            public static string FAILURE = "KO";
        }

        public static class Properties
        {
            public static string COD_CLIENTE = "codCliente";
            public static string PASSWORD = "password";
            public static string TOKEN = "token";
            public static string USER_ID = "user_id";
            public static string DENOMINAZIONE = "denominazione";
            public static string EMAIL = "email";
            public static string ENCRYPTED_PASSWORD = "encrypted_password";
            public static string NOME = "nome";
            public static string COGNOME = "cognome";
        }

        /// <summary>
        /// Supply types are stored as short codes: "EE" for electricity and "GAS" for gas.
        /// </summary>
        public static class TipoFornitura
        {
            public static string LUCE = "EE";
            public static string GAS = "GAS";
        }

        public static class StatoFattura
        {
            /// <summary>
            /// The display form uses a space and the raw status uses an underscore, so each one
            /// matches only text in its own format.
            /// </summary>
            public static string DA_PAGARE_FORMATTED = "DA PAGARE";
            public static string DA_PAGARE = "DA_PAGARE";
            public static string PAGATA = "PAGATA";
        }

        public static class TipoNotifica
        {
            public static string FATTURA_EMESSA = "NT_FATT_EMESSA";
            public static string FATTURA_SCADENZA = "NT_FATT_IN_SCADENZA";
            public static string FATTURA_SCADUTA = "NT_FATT_SCADUTA";
            public static string AUTOLETTURA_CHIUSURA = "NT_AUTOLET_CHIUSURA";
            public static string AUTOLETTURA_APERTURA = "NT_AUTOLET_APERTURA";
        }

        /// <summary>
        /// Day and month are two digits and the year is four, separated by slashes. The consumption
        /// format keeps only month and year.
        /// </summary>
        public static string DatePickerFormat = "dd/MM/yyyy";
        public static string DatePickerConsumptionFormat = "MM/yyyy";
        public static int ItemsGraph = 8;

        /// <summary>
        /// Both texts are uppercase Italian messages for an expired login and an expired password.
        /// </summary>
        public static string ERROR_TOKEN_EXPIRED = "AUTENTICAZIONE SCADUTA";
        public static string ERROR_PASSWORD_EXPIRED = "PASSWORD SCADUTA";

        public enum FilterType
        {
            Forniture,
            Fatture,
            Autoletture,
            Consumi
        }

        public static string CUSTOM_PROPERTY_NUM_TEL = "NUM_TEL_APP";
        public static string NUM_PUNTI_LISTBOX = "NUM_PUNTI_LISTBOX";
    }
}
