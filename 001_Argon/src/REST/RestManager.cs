/*
 * Gives callers one object through which every call reaches the backend service, by forwarding
 * each request to the IRestService supplied at construction. Every method passes its arguments
 * through unchanged and returns the service's Task as is, without awaiting, wrapping or catching
 * anything. The only state is that one service reference, so calls need no particular order here,
 * and any session or ordering rules live in the service.
 */
using System;
using System.Threading.Tasks;
using Argon.Models;

namespace Argon.REST
{
    public class RestManager
    {
        /// <summary>
        /// Assigned only by the constructor and never replaced, so every method on one instance
        /// talks to the same service. If it is null, each call throws NullReferenceException at the
        /// call itself rather than through the returned task.
        /// </summary>
        IRestService restService;
        /// <summary>
        /// No null check is made here, so a null service is only noticed on the first forwarded
        /// call.
        /// </summary>
        public RestManager(IRestService service)
        {
            restService = service;
        }

        /// <summary>
        /// The Task is handed back without await, so any exception thrown synchronously by the
        /// service escapes here, while asynchronous failures surface only when the caller awaits.
        /// </summary>
        public Task<string> login(string codCliente, string password)
        {
            return restService.Login(codCliente, password);
        }

        public Task<string> lostPassword(string codCliente)
        {
            return restService.LostPassword(codCliente);
        }

        public Task<string> firstAccess(string codCliente, string cfpi)
        {
            return restService.FirstAccess(codCliente, cfpi);
        }

        /// <summary>
        /// Takes no arguments, so which session or client is logged out is decided entirely inside
        /// the service.
        /// </summary>
        public Task<string> logout()
        {
            return restService.Logout();
        }

        public Task<DatiClienteModel.Output> getDatiCliente(string codCliente)
        {
            return restService.GetDatiCliente(codCliente);
        }

        public Task<FornitureModel.Output> getElencoForniture()
        {
            return restService.GetElencoForniture();
        }

        public Task<DatiFornituraModel.Output> getDatiFornitura(int IDFornitura)
        {
            return restService.GetDatiFornitura(IDFornitura);
        }

        /// <summary>
        /// The date range stays as raw strings: no parsing, format check or from-before-to check is
        /// done, so the service receives exactly what the caller passed.
        /// </summary>
        public Task<DatiFatturaModel.Output> getDatiFattura(int IDFornitura, string dateFrom, string dateTo)
        {
            return restService.GetDatiFattura(IDFornitura, dateFrom, dateTo);
        }

        public Task<AutolettureEEModel.Output> getAutolettureEE(int IDFornitura, string dateFrom, string dateTo)
        {
            return restService.GetAutolettureEE(IDFornitura, dateFrom, dateTo);
        }

        public Task<AutolettureGASModel.Output> getAutolettureGAS(int IDFornitura, string dateFrom, string dateTo)
        {
            return restService.GetAutolettureGAS(IDFornitura, dateFrom, dateTo);
        }

        public Task<ConsumiFornituraEEModel.Output> getConsumiFornituraEE(int IDFornitura, string dateFrom, string dateTo)
        {
            return restService.GetConsumiFornituraEE(IDFornitura, dateFrom, dateTo);
        }

        public Task<ConsumiFornituraGASModel.Output> getConsumiFornituraGAS(int IDFornitura, string dateFrom, string dateTo)
        {
            return restService.GetConsumiFornituraGAS(IDFornitura, dateFrom, dateTo);
        }

        public Task<string> setNewAutoletturaEE(NewAutoletturaEEModel.Input newAutoletturaEE)
        {
            return restService.SetNewAutoletturaEE(newAutoletturaEE);
        }

        public Task<string> setNewAutoletturaGAS(NewAutoletturaGASModel.Input newAutoletturaGAS)
        {
            return restService.SetNewAutoletturaGAS(newAutoletturaGAS);
        }

        public Task<PraticheModel.Output> getElencoPratiche(PraticheModel.Input input)
        {
            return restService.GetElencoPratiche(input);
        }

        /// <summary>
        /// Returns a plain string that the service produces for the document identifier; nothing
        /// here decodes or saves it.
        /// </summary>
        public Task<string> getPDFDocumento(string IDDocumento)
        {
            return restService.GetPDFDocumento(IDDocumento);
        }

        public Task<string> getAllegatoPratica(string IDTicket)
        {
            return restService.GetAllegatoPratica(IDTicket);
        }

        public Task<ElencoNotificheModel.Output> getElencoNotifiche()
        {
            return restService.GetElencoNotifiche();
        }

        /// <summary>
        /// Unlike most setters here, this one reports back a bool instead of a string, taken
        /// straight from the service.
        /// </summary>
        public Task<bool> setLetturaNotifica(LetturaNotificaModel.Input input)
        {
            return restService.SetLetturaNotifica(input);
        }

        public Task<CustomURLWebViewModel.Output> getURLCustomWebView()
        {
            return restService.GetURLCustomWebView();
        }

        public Task<TipoRichiestaModel.Output> getElencoTipiRichieste()
        {
            return restService.GetElencoTipiRichieste();
        }

        public Task<string> setInviaRichiesta(InviaRichiestaModel.Input input)
        {
            return restService.SetInviaRichiesta(input);
        }

        public Task<bool> subscribe(SubscribeModel.Input input)
        {
            return restService.Subscribe(input);
        }

        public Task<bool> unsubscribe(UnsubscribeModel.Input input)
        {
            return restService.Unsubscribe(input);
        }

        public Task<string> setFIPushNotification(SetFIPushNotification.Input input)
        {
            return restService.SetFIPushNotification(input);
        }

        public Task<string> getFIPushNotification(GetFIPushNotification.Input input)
        {
            return restService.GetFIPushNotification(input);
        }

        /// <summary>
        /// The count comes straight from the service with no caching, so each call makes a fresh
        /// request.
        /// </summary>
        public Task<int> getCountNotifiche()
        {
            return restService.GetCountNotifiche();
        }

        public Task<string> getCustomProperty(string customProperty)
        {
            return restService.GetCustomProperty(customProperty);
        }

        /// <summary>
        /// The result is an unnamed (bool, string) tuple, so callers read it as Item1 and Item2.
        /// The same shape is used by the three white-label calls below.
        /// </summary>
        public Task<(bool, string)> SetCambioPasswordRegister(CambioPasswordRegisterModel.Input input)
        {
            return restService.SetCambioPasswordRegister(input);
        }

        public Task<(bool, string)> SetCheckClienteWhiteLabel(CheckClienteWhiteLabel.Input input)
        {
            return restService.SetCheckClienteWhiteLabel(input);
        }

        public Task<(bool, string)> SetAttivaClienteWhiteLabel(AttivaClienteWhiteLabel.Input input)
        {
            return restService.SetAttivaClienteWhiteLabel(input);
        }

        public Task<(bool, string)> SetConfermaAttivazioneWhiteLabel(ConfermaAttivazioneWhiteLabel.Input input)
        {
            return restService.SetConfermaAttivazioneWhiteLabel(input);
        }

        /// <summary>
        /// T is chosen by the caller and passed straight to the service. No conversion or type
        /// check happens here, so a mismatch between T and the property's data shows up only inside
        /// the service's own handling.
        /// </summary>
        public Task<T> GetSystemProperty<T>(string customProperty, string serviceType)
        {
            return restService.GetSystemProperty<T>(customProperty, serviceType);
        }
    }
}
