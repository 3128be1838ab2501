/*
 * Declares the asynchronous REST contract: login, logout and password flows, customer and
 * Fornitura queries, Autolettura submission and deletion, documents, notifications, tickets, push
 * settings and white-label activation. Every member returns a Task, so callers await each result.
 * Results take several shapes: raw strings, model Output types, booleans, an int count, or unnamed
 * (bool, string) tuples. Queries scoped to one Fornitura take an int IDFornitura, and the ranged
 * ones add string date bounds.
 */
using Argon.Models;
using System.Threading.Tasks;

namespace Argon.REST
{
    public interface IRestService
    {
        /// <summary>
        /// Credentials go in as two strings and the reply comes back as an unparsed string.
        /// </summary>
        Task<string> Login(string codCliente, string password);

        Task<string> Logout();

        Task<string> LostPassword(string codCliente);

        Task<string> FirstAccess(string codCliente, string cfpi);

        Task<DatiClienteModel.Output> GetDatiCliente(string codCliente);

        Task<FornitureModel.Output> GetElencoForniture();

        Task<DatiFornituraModel.Output> GetDatiFornitura(int IDFornitura);

        /// <summary>
        /// Date bounds are plain strings, so this contract does not fix the expected date format.
        /// </summary>
        Task<DatiFatturaModel.Output> GetDatiFattura(int IDFornitura, string dateFrom, string dateTo);

        Task<AutolettureEEModel.Output> GetAutolettureEE(int IDFornitura, string dateFrom, string dateTo);

        Task<AutolettureGASModel.Output> GetAutolettureGAS(int IDFornitura, string dateFrom, string dateTo);

        Task<ConsumiFornituraEEModel.Output> GetConsumiFornituraEE(int IDFornitura, string dateFrom, string dateTo);

        Task<ConsumiFornituraGASModel.Output> GetConsumiFornituraGAS(int IDFornitura, string dateFrom, string dateTo);

        Task<string> SetNewAutoletturaEE(NewAutoletturaEEModel.Input newAutoletturaEE);

        Task<string> SetNewAutoletturaGAS(NewAutoletturaGASModel.Input newAutoletturaGAS);

        Task<PraticheModel.Output> GetElencoPratiche(PraticheModel.Input input);

        Task<string> GetPDFDocumento(string IDDocumento);

        Task<string> GetAllegatoPratica(string IDTicket);

        Task<ElencoNotificheModel.Output> GetElencoNotifiche();

        Task<bool> SetLetturaNotifica(LetturaNotificaModel.Input input);

        Task<CustomURLWebViewModel.Output> GetURLCustomWebView();

        Task<TipoRichiestaModel.Output> GetElencoTipiRichieste();

        Task<string> SetInviaRichiesta(InviaRichiestaModel.Input input);

        Task<bool> Subscribe(SubscribeModel.Input input);

        Task<bool> Unsubscribe(UnsubscribeModel.Input input);

        Task<string> SetFIPushNotification(SetFIPushNotification.Input input);

        Task<string> GetFIPushNotification(GetFIPushNotification.Input input);

        Task<FinestreAutoLetture.Output> GetFinestraAutoletture(FinestreAutoLetture.Input input);

        Task<int> GetCountNotifiche();

        Task<string> GetCustomProperty(string customProperty);

        /// <summary>
        /// The caller picks T here, unlike GetCustomProperty, which always yields a string.
        /// </summary>
        Task<T> GetSystemProperty<T>(string customProperty, string serviceType);

        Task<TipoTicketModel.Output> GetElencoTipoTicket();

        Task<DeleteAutoletturaModel.Output> DeleteAutolettura(DeleteAutoletturaModel.Input input);

        Task<string> SetNewTicket(NewTicketModel.Input input);

        /// <summary>
        /// Tuple elements are unnamed, so callers read the flag as Item1 and the text as Item2.
        /// </summary>
        Task<(bool, string)> SetCambioPasswordRegister(CambioPasswordRegisterModel.Input input);
        Task<(bool, string)> SetCheckClienteWhiteLabel(CheckClienteWhiteLabel.Input input);
        Task<(bool, string)> SetAttivaClienteWhiteLabel(AttivaClienteWhiteLabel.Input input);
        Task<(bool, string)> SetConfermaAttivazioneWhiteLabel(ConfermaAttivazioneWhiteLabel.Input input);
    }
}
