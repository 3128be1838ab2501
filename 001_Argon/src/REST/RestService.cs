/*
 * Wraps every call the app makes to its backend. Each public method builds a request model,
 * serializes it to JSON, posts it with one shared HttpClient, and deserializes the reply with one
 * shared set of JSON settings. Login writes the session (token, customer code, user id and
 * password forms) encrypted into App.Current.Properties and Preferences. Many later methods
 * decrypt the token from App.Current.Properties, so Login must have succeeded first, and Logout
 * blanks those entries. A reply whose Result or Success field is empty is parsed a second time as
 * an ErrorModel, and an ERROR_TOKEN_EXPIRED message triggers App.StartAgain. Failures come back as
 * a message string, a false flag or null, depending on the method; GetSystemProperty instead
 * rethrows every failure.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ModernHttpClient;
using Newtonsoft.Json;
using Xamarin.Forms;
using Argon.Models;
using Argon.Utils;
using Xamarin.Essentials;
using System.IO;

namespace Argon.REST
{
    /// <summary>
    /// Implements IRestService. One instance holds one HttpClient that every call reuses, so the
    /// connection settings made in the constructor apply to all requests.
    /// </summary>
    public class RestService : IRestService
    {
        /// <summary>
        /// Created once in the constructor and shared by all methods. HttpClient is meant to be
        /// reused rather than created per request, and its Timeout and buffer size cannot be
        /// changed after the first request has been sent.
        /// </summary>
        HttpClient httpClient;

        /// <summary>
        /// Used for every deserialization, and for serialization in the methods that pass it. With
        /// NullValueHandling.Ignore, a null input property is left out of the JSON instead of being
        /// sent as null.
        /// </summary>
        JsonSerializerSettings settings;
        

        public RestService()
        {
            // MissingMemberHandling.Ignore lets one response body be deserialized both as the
            // operation's Output model and as ErrorModel, without throwing on the members each
            // type lacks.
            settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            // NativeMessageHandler routes requests through the platform's native HTTP stack. The
            // 45-second Timeout applies per request and surfaces as an exception that each method
            // catches. MaxResponseContentBufferSize caps buffered bodies at 10256000 bytes, so a
            // buffered reply larger than that fails. The two download methods read with
            // ResponseHeadersRead and stream the body instead.
            httpClient = new HttpClient(new NativeMessageHandler())
            {
                Timeout = TimeSpan.FromSeconds(45),
                MaxResponseContentBufferSize = 10256000
            }; 
        }

        /// <summary>
        /// Authenticates with customer code and password. It returns output.Success on success, the
        /// server's ErrorMsg when Success is empty, or the exception message on any failure, so the
        /// caller must inspect the returned string to tell these cases apart. On success it stores
        /// the session that the later calls read.
        /// </summary>
        public async Task<string> Login(string codCliente, string password)
        {
            // Only the EncryptPassword form of the password is sent; the plain password is used
            // here only to be stored locally below.
            var encryptedPwd = Utilities.EncryptPassword(password);
            var input = new LoginModel.Input(codCliente, encryptedPwd);

            try
            {
                // Serialized without settings, so any null field of the login input is sent as a
                // JSON null rather than omitted.
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // Every operation except the two file downloads and the custom web view posts to
                // this same App.UrlRest, so the serialized input model is the only thing that
                // differs between operations.
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);
                
                // PostAsync buffers the whole body, which is why it can be read here and read
                // again as ErrorModel below. If the body is empty, the deserializer yields null
                // and reading output.Success throws; the outer catch then returns the exception
                // message.
                var output = JsonConvert.DeserializeObject<LoginModel.Output>(response.Content.ReadAsStringAsync().Result, settings);

                // An empty Success marks a failed login. The same buffered body is then read as
                // ErrorModel to get the server's message.
                if(string.IsNullOrEmpty(output.Success))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    return errorMsg.ErrorMsg;
                }

                // Each session value goes through Utilities.Encrypt before being stored. Later
                // methods call Utilities.Decrypt on TOKEN, COD_CLIENTE, USER_ID and
                // ENCRYPTED_PASSWORD, so these keys must keep being written in encrypted form.
                App.Current.Properties[Constants.Properties.COD_CLIENTE] = Utilities.Encrypt(output.CodiceCliente);
                App.Current.Properties[Constants.Properties.USER_ID] = Utilities.Encrypt(output.UserId);
                App.Current.Properties[Constants.Properties.PASSWORD] = Utilities.Encrypt(password);
                App.Current.Properties[Constants.Properties.TOKEN] = Utilities.Encrypt(output.Token);
                // ENCRYPTED_PASSWORD holds the EncryptPassword result wrapped once more by
                // Encrypt. GetURLCustomWebView decrypts it back to the EncryptPassword form and
                // sends that.
                App.Current.Properties[Constants.Properties.ENCRYPTED_PASSWORD] = Utilities.Encrypt(encryptedPwd);
                // SavePropertiesAsync writes the dictionary to storage, so the session survives an
                // app restart.
                await App.Current.SavePropertiesAsync();

                // Four of the values are mirrored into Xamarin.Essentials Preferences; USER_ID is
                // not. Any exception here is swallowed, so login still reports success once
                // Properties have been saved.
                try
                {
                    Preferences.Set(Constants.Properties.PASSWORD, Utilities.Encrypt(password));
                    Preferences.Set(Constants.Properties.TOKEN, Utilities.Encrypt(output.Token));
                    // Unlike the Properties entry, the Preferences ENCRYPTED_PASSWORD is stored as
                    // the EncryptPassword result without the extra Encrypt layer, so code reading
                    // it from Preferences must not Decrypt it.
                    Preferences.Set(Constants.Properties.ENCRYPTED_PASSWORD, encryptedPwd);
                    Preferences.Set(Constants.Properties.COD_CLIENTE, Utilities.Encrypt(output.CodiceCliente));
                }
                catch (Exception) { }

                return output.Success;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Handles a lost password for the given customer code. It uses no stored token, so it
        /// works before login. Returns Result, the server's ErrorMsg when Result is empty, or the
        /// exception message.
        /// </summary>
        public async Task<string> LostPassword(string codCliente)
        {
            var input = new LostPasswordModel.Input(codCliente);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                // An empty or missing Result marks failure, and the buffered body is then re-read
                // as ErrorModel.
                var output = JsonConvert.DeserializeObject<LostPasswordModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    return errorMsg.ErrorMsg;
                }
                    
                return output.Result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// First-access request identified by customer code plus the cfpi value. Like LostPassword,
        /// it uses no stored session and returns Result, ErrorMsg or the exception message as a
        /// plain string.
        /// </summary>
        public async Task<string> FirstAccess(string codCliente, string cfpi)
        {
            var input = new FirstAccessModel.Input(codCliente, cfpi);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<FirstAccessModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    return errorMsg.ErrorMsg;
                }
                    
                return output.Result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Ends the session on the server, then clears the local copy. The token is read and
        /// decrypted before the try, so a missing TOKEN entry throws to the caller instead of being
        /// returned as a message.
        /// </summary>
        public async Task<string> Logout()
        {
            var input = new LogoutModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()));

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<LogoutModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    // Only the exact ERROR_TOKEN_EXPIRED text restarts the app through
                    // App.StartAgain. Any other error leaves local state unchanged and is returned
                    // as the message.
                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return errorMsg.ErrorMsg;
                }

                // Local entries are blanked only after the server accepted the logout. Here
                // Properties clears COD_CLIENTE, PASSWORD and TOKEN, while the Preferences block
                // below clears its four keys.
                App.Current.Properties[Constants.Properties.COD_CLIENTE] = "";
                App.Current.Properties[Constants.Properties.PASSWORD] = "";
                App.Current.Properties[Constants.Properties.TOKEN] = "";

                try
                {
                    Preferences.Set(Constants.Properties.PASSWORD, string.Empty);
                    Preferences.Set(Constants.Properties.TOKEN, string.Empty);
                    Preferences.Set(Constants.Properties.ENCRYPTED_PASSWORD, string.Empty);
                    Preferences.Set(Constants.Properties.COD_CLIENTE, string.Empty);
                }
                catch (Exception) { }

                // Saving comes after the Preferences block, which swallows its own exceptions, so
                // the blanked Properties are persisted either way.
                await App.Current.SavePropertiesAsync();

                return output.Result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Fetches the customer's personal data for codCliente using the stored token. On success
        /// it caches Denominazione, Email, Nome and Cognome encrypted in Properties and returns the
        /// model. On any failure it shows the error itself through Utilities.ShowError and returns
        /// null, so callers need only a null check.
        /// </summary>
        public async Task<DatiClienteModel.Output> GetDatiCliente(string codCliente)
        {
            // The token is the value Login stored encrypted. It is decrypted on each call rather
            // than kept in a field, so a new login takes effect at once.
            var input = new DatiClienteModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), codCliente);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<DatiClienteModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                // This pattern recurs in the Get methods below: the message is shown here, the
                // token-expired case restarts the app, and the caller receives null.
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }

                // Cached with Encrypt like the login values, so anything reading these keys needs
                // Decrypt.
                App.Current.Properties[Constants.Properties.DENOMINAZIONE] = Utilities.Encrypt(output.Denominazione);
                App.Current.Properties[Constants.Properties.EMAIL] = Utilities.Encrypt(output.Email);
                App.Current.Properties[Constants.Properties.NOME] = Utilities.Encrypt(output.Nome);
                App.Current.Properties[Constants.Properties.COGNOME] = Utilities.Encrypt(output.Cognome);

 
                await App.Current.SavePropertiesAsync();
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Lists the supplies of the logged-in customer. Both token and customer code come from the
        /// encrypted session written by Login, so no argument is needed. Returns null after showing
        /// the error on failure.
        /// </summary>
        public async Task<FornitureModel.Output> GetElencoForniture()
        {
            
            // Read outside the try, so a missing key, or anything Decrypt throws, propagates to
            // the caller instead of being shown as an error.
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());
            var CdCliente = Utilities.Decrypt(App.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());

            var input = new FornitureModel.Input(Token, CdCliente);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<FornitureModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Details for one supply, identified by its numeric IDFornitura. Uses the same token
        /// source, error display and null-on-failure handling as GetElencoForniture.
        /// </summary>
        public async Task<DatiFornituraModel.Output> GetDatiFornitura(int IDFornitura)
        {

            var input = new DatiFornituraModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<DatiFornituraModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Invoice data for one supply over a date range. dateFrom and dateTo are forwarded as
        /// strings with no parsing or checking here, so their format is whatever the server
        /// accepts.
        /// </summary>
        public async Task<DatiFatturaModel.Output> GetDatiFattura(int IDFornitura, string dateFrom, string dateTo)
        {
            var input = new DatiFatturaModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura, dateFrom, dateTo);

            try
            {
                // From here on, inputs are serialized with settings, so a null dateFrom or dateTo
                // is omitted from the JSON rather than sent as null.
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<DatiFatturaModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
               
        }

        /// <summary>
        /// Returns the AutolettureEE records for one supply and date range. The flow is the same as
        /// GetDatiFattura apart from the models.
        /// </summary>
        public async Task<AutolettureEEModel.Output> GetAutolettureEE(int IDFornitura, string dateFrom, string dateTo)
        {
            var input = new AutolettureEEModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura, dateFrom, dateTo);

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<AutolettureEEModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Counterpart of GetAutolettureEE using the GAS models; the two differ only in request and
        /// response types.
        /// </summary>
        public async Task<AutolettureGASModel.Output> GetAutolettureGAS(int IDFornitura, string dateFrom, string dateTo)
        {
            var input = new AutolettureGASModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura, dateFrom, dateTo);

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<AutolettureGASModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Same request shape (token, supply id, date range) and same null-on-failure handling as
        /// the Autoletture calls, using the ConsumiFornituraEE models.
        /// </summary>
        public async Task<ConsumiFornituraEEModel.Output> GetConsumiFornituraEE(int IDFornitura, string dateFrom, string dateTo)
        {
            var input = new ConsumiFornituraEEModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura, dateFrom, dateTo);

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<ConsumiFornituraEEModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// GAS counterpart of GetConsumiFornituraEE, with identical flow.
        /// </summary>
        public async Task<ConsumiFornituraGASModel.Output> GetConsumiFornituraGAS(int IDFornitura, string dateFrom, string dateTo)
        {
            var input = new ConsumiFornituraGASModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDFornitura, dateFrom, dateTo);

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<ConsumiFornituraGASModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Submits an input built by the caller and sends it as given, with no stored token added
        /// here. Returns the server's Messaggio on success, otherwise ErrorMsg or the exception
        /// message. It never shows an error itself; the caller decides how to present the string.
        /// </summary>
        public async Task<string> SetNewAutoletturaEE(NewAutoletturaEEModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<NewAutoletturaEEModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                // Write operations also treat a Result equal to ServerResponse.FAILURE as failure,
                // not only an empty Result as the read methods do.
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return errorMsg.ErrorMsg;
                }
                    
                return output.Messaggio;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
          
        /// <summary>
        /// GAS counterpart of SetNewAutoletturaEE, with the same return rules.
        /// </summary>
        public async Task<string> SetNewAutoletturaGAS(NewAutoletturaGASModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<NewAutoletturaGASModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return errorMsg.ErrorMsg;
                }
                   
                return output.Messaggio;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// Sends a caller-built PraticheModel.Input unchanged and returns the list, or null after
        /// showing the error.
        /// </summary>
        public async Task<PraticheModel.Output> GetElencoPratiche(PraticheModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<PraticheModel.Output>(response.Content.ReadAsStringAsync().Result, settings);

                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Downloads a document by id into the app cache and opens it with the platform viewer.
        /// Returns the saved file path on success, the server's ErrorMsg on a non-success status,
        /// or null on an exception. A non-null result is therefore either a path or a message.
        /// </summary>
        public async Task<string> GetPDFDocumento(string IDDocumento)
        {
            var input = new PDFDocumentoModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDDocumento);
            FileStream fileStream = null;
            string filePath;

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // Built as an HttpRequestMessage rather than sent with PostAsync, so that
                // SendAsync can be called with ResponseHeadersRead.
                var requestMessage = new HttpRequestMessage(HttpMethod.Post, App.UrlRestPDF);

                requestMessage.Content = content;

                // ResponseHeadersRead returns once the headers arrive and leaves the body
                // unbuffered. A large file is streamed to disk and is not limited by the client's
                // buffer size.
                HttpResponseMessage response = await httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);

                // Success is judged by HTTP status here, not by a Result field, because a
                // successful body is the file itself.
                if (response.IsSuccessStatusCode)
                {
                    var baseFilePath = Xamarin.Essentials.FileSystem.CacheDirectory;
                    // The file is named IDDocumento plus .pdf in the cache directory.
                    // FileMode.Create overwrites an earlier download of the same id; for example,
                    // id 123 always maps to 123.pdf.
                    filePath = Path.Combine(baseFilePath, IDDocumento + ".pdf");
                    fileStream = File.Open(filePath, FileMode.Create);
                    await response.Content.CopyToAsync(fileStream);
                    // Closed before OpenAsync so the viewer receives a complete file with no open
                    // write handle. The Dispose in finally then has nothing left to release.
                    fileStream.Close();
                    await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(filePath) });
                }
                else
                {
                    // On an error status the body is expected to be ErrorModel JSON. A body that
                    // fails to deserialize throws and ends in the catch, which returns null.
                    var error = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(error.ErrorMsg);

                    if (!string.IsNullOrEmpty(error.ErrorMsg) && error.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return error.ErrorMsg;
                }

            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
            finally
            {
                
                // Covers the case where CopyToAsync throws after the file was opened, so the
                // handle is still released.
                if(fileStream != null)
                    fileStream.Dispose();
            }

            // Reached only from the success branch, where filePath has been assigned.
            return filePath;
        }

        /// <summary>
        /// Same download flow as GetPDFDocumento, posting to App.UrlRestPDF with an
        /// AllegatoPraticaModel input. The file extension comes from the response Content-Type
        /// instead of being fixed to .pdf.
        /// </summary>
        public async Task<string> GetAllegatoPratica(string IDTicket)
        {
            var input = new AllegatoPraticaModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()), IDTicket);
            FileStream fileStream = null;
            string filePath;

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var requestMessage = new HttpRequestMessage(HttpMethod.Post, App.UrlRestPDF);

                requestMessage.Content = content;

                HttpResponseMessage response = await httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);

                if (response.IsSuccessStatusCode)
                {
                    // Keeps only the media type. For example, "application/pdf; charset=utf-8"
                    // gives "application/pdf". A response without a Content-Type header makes this
                    // line throw, and the method returns null.
                    var contentType = response.Content.Headers.ContentType.ToString().Split(';')[0];
                    var baseFilePath = Xamarin.Essentials.FileSystem.CacheDirectory;
                    // Utilities.GetExtensionFromMIME maps the media type to an extension; the file
                    // is named IDTicket, a dot, and that extension, in the cache directory.
                    filePath = Path.Combine(baseFilePath, IDTicket + "." + Utilities.GetExtensionFromMIME(contentType));
                    fileStream = File.Open(filePath, FileMode.Create);
                    await response.Content.CopyToAsync(fileStream);
                    fileStream.Close();
                    await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(filePath) });
                }
                else
                {
                    var error = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(error.ErrorMsg);

                    if (!string.IsNullOrEmpty(error.ErrorMsg) && error.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return error.ErrorMsg;
                }

            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
            finally
            {

                if (fileStream != null)
                    fileStream.Dispose();
            }

            return filePath;
        }

        /// <summary>
        /// Lists notifications for the logged-in customer and supplier. Token, customer code and
        /// supplier id are all read before the try, so failures there reach the caller.
        /// </summary>
        public async Task<ElencoNotificheModel.Output> GetElencoNotifiche()
        {
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());
            var CdCliente = Utilities.Decrypt(App.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            // The IDFornitore resource is unboxed to int, so it must be stored as an int. Any
            // other type throws InvalidCastException outside the try.
            var IDFornitore = (int)App.Current.Resources["IDFornitore"];

            var input = new ElencoNotificheModel.Input(Token, CdCliente, IDFornitore);

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<ElencoNotificheModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Marks a notification as read. It writes the device id and the decrypted token into the
        /// caller's input object before sending, overwriting whatever the caller put in those two
        /// fields. Returns true for any 2xx status without reading the body, and false on other
        /// statuses or exceptions.
        /// </summary>
        public async Task<bool> SetLetturaNotifica(LetturaNotificaModel.Input input)
        {
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());

            input.IDDispositivo = Utilities.SetIDDevice();
            input.Token = Token;

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                if (response.IsSuccessStatusCode)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Asks App.UrlCustomWebview for a web view address. It sends the token, the customer code,
        /// the IDAzienda resource and the EncryptPassword form of the password recovered from
        /// Properties. There is no Result check: whatever the body deserializes to is returned,
        /// null on exceptions, and no error is shown.
        /// </summary>
        public async Task<CustomURLWebViewModel.Output> GetURLCustomWebView()
        {
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());
            var CdCliente = Utilities.Decrypt(App.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            var UserPassword = Utilities.Decrypt(App.Current.Properties[Constants.Properties.ENCRYPTED_PASSWORD].ToString());
            // Reads the IDAzienda resource, cast to string, and passes it in the supplier-id
            // position of the input, unlike the methods that use the int IDFornitore resource.
            var IDFornitore = (string)App.Current.Resources["IDAzienda"];

            var input = new CustomURLWebViewModel.Input(Token, CdCliente, IDFornitore, UserPassword);

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlCustomWebview, content);

                var output = JsonConvert.DeserializeObject<CustomURLWebViewModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                
                return output;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Token-only request for the list of request types. Returns null after showing the error
        /// on failure.
        /// </summary>
        public async Task<TipoRichiestaModel.Output> GetElencoTipiRichieste()
        {
            var input = new TipoRichiestaModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()));

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<TipoRichiestaModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends a caller-built request. Returns Messaggio on success, otherwise ErrorMsg or the
        /// exception message. Unlike the other write methods, it does not restart the app on a
        /// token-expired error.
        /// </summary>
        public async Task<string> SetInviaRichiesta(InviaRichiestaModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<InviaRichiestaModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    return errorMsg.ErrorMsg;
                }
                    

                return output.Messaggio;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Success means only a 2xx HTTP status. The response body is not read, and any exception
        /// yields false.
        /// </summary>
        public async Task<bool> Subscribe(SubscribeModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                if (response.IsSuccessStatusCode)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of Subscribe using UnsubscribeModel, with the same status-only result.
        /// </summary>
        public async Task<bool> Unsubscribe(UnsubscribeModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                if (response.IsSuccessStatusCode)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the push setting and, on success, returns the Push field of the reply. Otherwise
        /// it returns ErrorMsg or the exception message, so callers get one string for both
        /// outcomes.
        /// </summary>
        public async Task<string> SetFIPushNotification(SetFIPushNotification.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<SetFIPushNotification.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }
                    return errorMsg.ErrorMsg;
                }
                   

                return output.Push;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads the push setting, with the same return rules as SetFIPushNotification.
        /// </summary>
        public async Task<string> GetFIPushNotification(GetFIPushNotification.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<GetFIPushNotification.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return errorMsg.ErrorMsg;
                }
                    
                return output.Push;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Counts unread notifications by fetching the full list through GetElencoNotifiche. A
        /// failure there has already shown an error dialog and is counted as 0 here.
        /// </summary>
        public async Task<int> GetCountNotifiche()
        {
            var output = await GetElencoNotifiche();

            if (output == null)
                return 0;

            // The server-sent Count is checked before walking Records, so a zero Count returns 0
            // even if Records holds entries.
            if (output.Count == 0)
                return 0;

            int notifyCount = 0;

            foreach (var record in output.Records)
            {
                // Only records whose Notificata is exactly "N" are counted. For flags N, S, N the
                // result is 2; lowercase "n" or any other value is not counted.
                if (record.Notificata == "N")
                {
                    notifyCount++;
                }
            }

            return notifyCount;
        }

        /// <summary>
        /// Fetches a named property for the supplier given by the int IDFornitore resource. Returns
        /// its value, or an empty string on any failure, so an empty result can mean either a
        /// failure or an empty value.
        /// </summary>
        public async Task<string> GetCustomProperty(string customProperty)
        {
            CustomProperty.Input input = new CustomProperty.Input();
            input.CustomProperty = customProperty;
            input.IDFornitore = (int)App.Current.Resources["IDFornitore"];
            input.Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<CustomProperty.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return "";
                }
                    
                return output.CustomProperty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Generic lookup in which the reply's CustomProperty is deserialized as T. A failed Result
        /// does not stop it: after the token-expired check it still returns output.CustomProperty,
        /// whatever that holds. Any exception, including a null output, is replaced by a new
        /// Exception with no message, so callers must catch it.
        /// </summary>
        public async Task<T> GetSystemProperty<T>(string customProperty, string serviceType)
        {
            SystemParamModel.Input input = new SystemParamModel.Input();
            input.CustomProperty = customProperty;
            input.ServiceType = serviceType;
            input.Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<SystemParamModel.Output<T>>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }
                }

                return output.CustomProperty;
            }
            catch (Exception ex)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Same request model, endpoint and empty-string-on-failure rule as GetCustomProperty; the
        /// two methods differ only in name.
        /// </summary>
        public async Task<string> GetSystemParam(string customProperty)
        {
            CustomProperty.Input input = new CustomProperty.Input();
            input.CustomProperty = customProperty;
            input.IDFornitore = (int)App.Current.Resources["IDFornitore"];
            input.Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<CustomProperty.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return "";
                }

                return output.CustomProperty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        

        /// <summary>
        /// Token-only list of ticket types, using the shared show-error-and-return-null handling.
        /// </summary>
        public async Task<TipoTicketModel.Output> GetElencoTipoTicket()
        {
            var input = new TipoTicketModel.Input(Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString()));

            try
            {
                var json = JsonConvert.SerializeObject(input);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<TipoTicketModel.Output>(response.Content.ReadAsStringAsync().Result, settings);

                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }
                    
                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Opens a ticket from a caller-built input. Returns Messaggio, ErrorMsg or the exception
        /// message, in the same way as SetNewAutoletturaEE.
        /// </summary>
        public async Task<string> SetNewTicket(NewTicketModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);


                var output = JsonConvert.DeserializeObject<NewTicketModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return errorMsg.ErrorMsg;
                }

                return output.Messaggio;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        /// <summary>
        /// Returns a tuple so the caller need not interpret the message: true with Messaggio on
        /// success, false with ErrorMsg or the exception message otherwise.
        /// </summary>
        public async Task<(bool, string)> SetCambioPasswordRegister(CambioPasswordRegisterModel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);


                var output = JsonConvert.DeserializeObject<CambioPasswordRegisterModel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return (false, errorMsg.ErrorMsg);
                }

                return (true, output.Messaggio);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
        /// <summary>
        /// Uses the same tuple contract, but on success the string is the Email field of the reply
        /// rather than a message.
        /// </summary>
        public async Task<(bool, string)> SetCheckClienteWhiteLabel(CheckClienteWhiteLabel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<CheckClienteWhiteLabel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return (false, errorMsg.ErrorMsg);
                }

                return (true, output.Email);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Tuple contract as in SetCambioPasswordRegister, returning Messaggio on success.
        /// </summary>
        public async Task<(bool, string)> SetAttivaClienteWhiteLabel(AttivaClienteWhiteLabel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<AttivaClienteWhiteLabel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return (false, errorMsg.ErrorMsg);
                }

                return (true, output.Messaggio);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Tuple contract as in SetCambioPasswordRegister, returning Messaggio on success and false
        /// with the error text otherwise.
        /// </summary>
        public async Task<(bool, string)> SetConfermaAttivazioneWhiteLabel(ConfermaAttivazioneWhiteLabel.Input input)
        {
            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<ConfermaAttivazioneWhiteLabel.Output>(response.Content.ReadAsStringAsync().Result, settings);
                if (string.IsNullOrEmpty(output.Result) || output.Result == Constants.ServerResponse.FAILURE)
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return (false, errorMsg.ErrorMsg);
                }

                return (true, output.Messaggio);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Fills the token, customer code, user id and IDFornitore resource into the caller's
        /// input, overwriting those fields, then sends the query. On a server error it returns an
        /// Output whose Result is "KO" instead of null, so callers must check Result. Only an
        /// exception gives null.
        /// </summary>
        public async Task<FinestreAutoLetture.Output> GetFinestraAutoletture(FinestreAutoLetture.Input input)
        {
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());
            var CdCliente = Utilities.Decrypt(App.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            // USER_ID is written only by Login, so this method needs a session that Login created.
            var UserId = Utilities.Decrypt(App.Current.Properties[Constants.Properties.USER_ID].ToString());

            input.Token = Token;
            input.CdCliente = CdCliente;
            input.UserId = UserId;
            input.IDFornitore = (int)App.Current.Resources["IDFornitore"];

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                // The body is awaited here instead of blocked on, and the error branch reads it
                // again. This works because PostAsync buffered the content.
                var output = JsonConvert.DeserializeObject<FinestreAutoLetture.Output>(await response.Content.ReadAsStringAsync(), settings);

                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return new FinestreAutoLetture.Output() { Result = "KO" };
                }

                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sets the stored token on the caller's input, replacing any token already there, then
        /// sends the delete. Returns the reply, or null after showing the error.
        /// </summary>
        public async Task<DeleteAutoletturaModel.Output> DeleteAutolettura(DeleteAutoletturaModel.Input input)
        {
            var Token = Utilities.Decrypt(App.Current.Properties[Constants.Properties.TOKEN].ToString());

            input.Token = Token;

            try
            {
                var json = JsonConvert.SerializeObject(input, Formatting.None, settings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(App.UrlRest, content);

                var output = JsonConvert.DeserializeObject<DeleteAutoletturaModel.Output>(await response.Content.ReadAsStringAsync(), settings);

                if (string.IsNullOrEmpty(output.Result))
                {
                    var errorMsg = JsonConvert.DeserializeObject<ErrorModel>(response.Content.ReadAsStringAsync().Result, settings);
                    Utilities.ShowError(errorMsg.ErrorMsg);

                    if (!string.IsNullOrEmpty(errorMsg.ErrorMsg) && errorMsg.ErrorMsg == Constants.ERROR_TOKEN_EXPIRED)
                    {
                        App.StartAgain();
                    }

                    return null;
                }

                return output;
            }
            catch (Exception ex)
            {
                Utilities.ShowError(ex.Message);
                return null;
            }

        }
    }
}
