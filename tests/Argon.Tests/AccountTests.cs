using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Argon.Custom;
using Argon.Models;
using Argon.Pages;
using Argon.Popup;
using Argon.PopupMenu;
using Argon.REST;
using Argon.SlideUpMenu;
using Argon.Utils;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Argon.Tests
{
    /// <summary>Jobs 10 to 14, 16 and 17 of the signed-in customer.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Starts from FirstScreenPage, because SignIn begins by tapping "Accedi", and returns once
        /// MainPage is the visible page.
        /// </summary>
        static MainPage SignedIn(Driver app)
        {
            app.SignIn();
            return app.Wait<MainPage>();
        }

        /// <summary>
        /// Goes through the non-generic Run first, so Result is read only after the task has
        /// completed and never blocks.
        /// </summary>
        static T Run<T>(Driver app, Task<T> task)
        {
            Run(app, (Task)task);
            return task.Result;
        }

        static void Run(Driver app, Task task)
        {
            // The host's main loop runs on the test thread, so the loop is pumped until the task
            // completes instead of blocking on the task; RunUntil returns false on timeout, which
            // fails the assertion.
            Assert.True(app.Host.RunUntil(() => task.IsCompleted));
            // GetResult rethrows a faulted task's own exception rather than wrapping it in an
            // AggregateException.
            task.GetAwaiter().GetResult();
        }

        // A customer's data at the portal (the signed-in one's by default), read under its lock.
        static T Read<T>(Driver app, Func<PortalStub.Customer, T> read, string code = Driver.Customer)
        {
            // The read delegate runs inside the lock, so it should only read data and not wait on
            // the app or the portal.
            lock (app.Portal.State.Sync)
                return read(app.Portal.State.Customer(code));
        }

        /// <summary>
        /// Single throws if notification "9102" is missing or repeated; in the first test it is the
        /// third row, the one tapped.
        /// </summary>
        static string Notification(Driver app, string field) =>
            Read(app, c => (string)c.Notifications.Single(n => (string)n["CD_NOTIFICA"] == "9102")[field]);

        // Every element under root, hidden ones too.
        static IEnumerable<Element> Everything(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Everything));

        // Taps the side menu's entry showing the text, hidden or not.
        static void MenuTap(Driver app, string text) =>
            app.TapAround(Everything(app.Host.OpenMenu).OfType<Label>().Single(l => l.Text == text));

        /// <summary>
        /// Only realized ViewCells count, and each view is cast through object, so a row whose view
        /// is not a T throws InvalidCastException.
        /// </summary>
        static List<T> Rows<T>(ListView list) => list.TemplatedItems.OfType<ViewCell>().Select(c => (T)(object)c.View).ToList();

        /// <summary>
        /// Searches with Everything so a hidden marker is still found; Single throws if the row
        /// holds no T or more than one.
        /// </summary>
        static bool Shows<T>(Element row) where T : VisualElement => Everything(row).OfType<T>().Single().IsVisible;

        /// <summary>
        /// The app keeps its token encrypted in Application properties; decrypting gives the token
        /// that portal sessions and service inputs use.
        /// </summary>
        static string StoredToken() => Utilities.Decrypt(Application.Current.Properties[Constants.Properties.TOKEN].ToString());

        [Fact]
        public void Notifications_ListAndPushSwitch_TapMarksRead_BadgeDrops()
        {
            using var app = new Driver();
            var badge = SignedIn(app).FindByName<HomePageButton>("BtnNotifiche");
            // Two of the four notifications are unread (9104 and 9102, see the markers below), so
            // the badge shows "2" and is fully opaque.
            Assert.True(app.Host.RunUntil(() => badge.NotificationCount == "2" && badge.BadgeOpacity == 1));

            app.Tap("Notifiche");
            var page = app.Wait<NotificationsPage>();
            var list = page.FindByName<ListView>("NotificationsListView");
            Assert.True(app.Host.RunUntil(() => list.ItemsSource != null));
            var rows = Rows<NotificationItem>(list);
            var data = rows.Select(r => (NotificationItem)r.BindingContext).ToList();
            // Rows come newest first, by descending notification id.
            Assert.Equal(new[] { "9104", "9103", "9102", "9101" }, data.Select(d => d.IDNotifica));
            Assert.Equal(new[] { "IconLettureSmall.png", "IconLettureSmall.png", "IconFattureSmall.png", "IconFattureSmall.png" },
                data.Select(d => ((FileImageSource)d.IconSource).File));
            // The BoxView marks an unread row: shown on 9104 and 9102, hidden on 9103 and 9101,
            // which matches the badge's 2.
            Assert.Equal(new[] { true, false, true, false }, rows.Select(Shows<BoxView>));
            // The expected body text is taken from the portal's own record, so the row shows the
            // stored text unchanged.
            Assert.Subset(app.Texts().ToHashSet(), new HashSet<string> { "Nuova fattura disponibile", Notification(app, "S_TESTO"), "13/11/2026" });

            var push = page.FindByName<Switch>("Switch_Push");
            Assert.True(push.IsToggled);
            // Switching push off makes the app confirm it in an alert and store Push "N" on the
            // customer at the portal.
            push.IsToggled = false;
            Assert.Equal("Push notifications disabilitate", app.WaitAlert().Message);
            Assert.Equal("N", Read(app, c => c.Push));

            // Row 2 is notification 9102, one of the two unread; tapping it marks the item read,
            // hides its marker and sets FL_NOTIFICATA to "S" at the portal.
            list.NotifyRowTapped(2, null);
            // data[2] is the item bound before the tap, so this passes only if that same object
            // changes, not a reloaded list.
            Assert.True(app.Host.RunUntil(() => data[2].IsRead));
            Assert.False(Shows<BoxView>(rows[2]));
            Assert.Equal("S", Notification(app, "FL_NOTIFICATA"));

            // Returning to MainPage refreshes the badge: 2 unread minus the one just read gives
            // "1".
            app.TapImage("LeftArrow.png");
            app.Wait<MainPage>();
            Assert.True(app.Host.RunUntil(() => badge.NotificationCount == "1"));
        }

        [Fact]
        public void Procedures_CasesInRange_AttachmentButtonOnlyWhereOne_OpensWithItsExtension()
        {
            using var app = new Driver();
            SignedIn(app);
            app.TapImage("MenuHamburger.png");
            MenuTap(app, "Pratiche"); // hidden as shipped; its handler opens the page
            var page = app.Wait<ProceduresPage>();
            var list = page.FindByName<ListView>("ListView");
            Assert.True(app.Host.RunUntil(() => list.ItemsSource != null));
            var rows = Rows<ProcedureItem>(list);
            // Cases are listed by opening date, newest first.
            Assert.Equal(new[] { "7003 APERTA 02/12/2026", "7002 IN LAVORAZIONE 20/10/2026", "7001 CHIUSA 12/03/2025" },
                rows.Select(r => $"{r.Number} {r.Status} {r.DateOpening}"));
            // Only rows of cases with an attachment show their button: 7003 has none, 7002 and
            // 7001 do.
            Assert.Equal(new[] { false, true, true }, rows.Select(Shows<Button>));
            var from = page.FindByName<DatePicker>("DateFrom");
            // The pickers open on the oldest and newest opening dates, 12/03/2025 and 02/12/2026.
            Assert.Equal((new DateTime(2025, 3, 12), new DateTime(2026, 12, 2)), (from.Date, page.FindByName<DatePicker>("DateTo").Date));

            ((IVisualElementController)from).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // Focus goes on before the date change and off after it, as a user's pick does, and
            // the list then reloads for the new range.
            from.Date = new DateTime(2025, 6, 1);
            ((IVisualElementController)from).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            // From 01/06/2025, case 7001 (12/03/2025) drops out and two rows remain.
            Assert.True(app.Host.RunUntil(() => Rows<ProcedureItem>(list).Count == 2));
            rows = Rows<ProcedureItem>(list);
            Assert.Equal(new[] { "7003", "7002" }, rows.Select(r => r.Number));

            // rows[1] is case 7002, one that has an attachment.
            Driver.Click(Everything(rows[1]).OfType<Button>().Single());
            Assert.True(app.Host.RunUntil(() => Launcher.OpenedFiles.Count == 1));
            Assert.Equal(Path.Combine(FileSystem.CacheDirectory, "7002.png"), Launcher.OpenedFiles[0]);
            var attachment = Read(app, c => (string)c.Cases.Single(x => (int)x["ID_PRATICA"] == 7002)["attachment"]["base64"]);
            // The file on disk must equal the portal's base64 attachment once decoded.
            Assert.Equal(Convert.FromBase64String(attachment), File.ReadAllBytes(Launcher.OpenedFiles[0]));

            // No case from 03/12/2026 on: the list empties instead of keeping the earlier rows.
            ((IVisualElementController)from).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            from.Date = new DateTime(2026, 12, 3);
            ((IVisualElementController)from).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            Assert.True(app.Host.RunUntil(() => Rows<ProcedureItem>(list).Count == 0), "the earlier cases stayed");
        }

        [Fact]
        public void ContactRequest_SendStoresIt_EmptyTextSendsNothing_PhoneDialsOrWarns()
        {
            using var app = new Driver();
            SignedIn(app);
            app.TapImage("ButtonInfo.png");
            app.Wait<InfoPopupMenu>();
            app.Tap("Contattaci via mail");
            var page = app.Wait<ContactsRestPage>();
            var picker = page.FindByName<Picker>("Object");
            // The picker fills once the request types arrive from the portal, in the portal's
            // order.
            Assert.True(app.Host.RunUntil(() => picker.Items.Count > 0));
            Assert.Equal(app.Portal.State.RequestTypes.Select(t => (string)t["DS_CASISTICA"]), picker.Items);
            // The send button stays hidden until a request type is chosen.
            Assert.DoesNotContain("INVIA EMAIL", app.Texts());

            // Index 1 shows the body frame; the request stored later carries ID_CASISTICA 2 for
            // it.
            picker.SelectedIndex = 1;
            Assert.True(page.FindByName<Frame>("Frame_Body").IsVisible);
            // With an empty body, sending does nothing: Settle runs any pending work and still no
            // alert appears and no request is stored.
            app.Tap("INVIA EMAIL");
            app.Host.Settle();
            Assert.Empty(app.Host.Alerts);
            Assert.Equal(0, Read(app, c => c.Requests.Count));

            page.FindByName<Editor>("Body").Text = "Vorrei rateizzare l'ultima bolletta.";
            app.Tap("INVIA EMAIL");
            // A successful send alerts with the new request's number in its title and returns to
            // MainPage.
            Assert.StartsWith("Richiesta n. ", app.WaitAlert().Title);
            app.Wait<MainPage>();
            var request = Read(app, c => c.Requests.Single());
            Assert.Equal("2 Vorrei rateizzare l'ultima bolletta.", $"{request["ID_CASISTICA"]} {request["S_TESTO_MAIL"]}");

            app.TapImage("ButtonInfo.png");
            app.Wait<InfoPopupMenu>();
            app.Tap("Contattaci via telefono");
            Assert.True(app.Host.RunUntil(() => PhoneDialer.Dialled.Count == 1));
            Assert.Equal("+390212345678", PhoneDialer.Dialled[0]);

            // Removing the property under the lock makes the app's next phone-number lookup fail.
            lock (app.Portal.State.Sync)
                app.Portal.State.CustomProperties.Remove(Constants.CUSTOM_PROPERTY_NUM_TEL);
            app.Tap("Contattaci via telefono");
            // The first alert, from the mail request, is still in the list, so the warning is the
            // second.
            var alert = app.WaitAlert(2);
            Assert.Equal("Attenzione: Non è stato possibile recuperare il numero di telefono. Riprova più tardi.", alert.Title + ": " + alert.Message);
            // The failed lookup dials nothing, so only the earlier call remains.
            Assert.Single(PhoneDialer.Dialled);
        }

        [Fact]
        public void SideMenu_ShowsProfile_EntriesOpenPages_SignOutEndsSession_EndedTokenRestartsApp()
        {
            using var app = new Driver();
            SignedIn(app);
            // Each side-menu entry and the page it must open; "Fatture" opens the payments web
            // page.
            var entries = new (string, Type)[]
            {
                ("Notifiche", typeof(NotificationsPage)), ("Contratti", typeof(ContractsPage)), ("Fatture", typeof(NexiWebPage)),
                ("Letture", typeof(SelfReadingsPage)), ("Consumi", typeof(ConsumptionsPage)),
            };
            foreach (var (label, type) in entries)
            {
                app.TapImage("MenuHamburger.png");
                MenuTap(app, label);
                // The page must appear and the menu must also have closed.
                Assert.True(app.Host.RunUntil(() => type.IsInstanceOfType(app.Page) && app.Host.OpenMenu == null), label);
                // Back returns to MainPage so the next entry starts from the same place.
                app.Host.PressBack();
                app.Wait<MainPage>();
            }

            app.TapImage("MenuHamburger.png");
            var menu = (UserPanelMenuView)app.Host.OpenMenu;
            // The menu shows the signed-in customer's name and email as the portal holds them.
            Assert.Subset(app.Texts().ToHashSet(), new HashSet<string> { "Rossi Mario", "mario.rossi@example.it" });
            // The backdrop behind the menu is the menu colour at half its alpha.
            Assert.Equal(menu.BackgroundColor.MultiplyAlpha(0.5), menu.BackgroundViewColor);

            // Taken before signing out, since signing out blanks the stored token.
            var token = StoredToken();
            Assert.Equal(1, Read(app, c => c.Devices.Count));
            // Signing out removes the device at the portal, ends the session and blanks the token
            // in both Application properties and Preferences.
            app.TapImage("IconLogoutSmall.png");
            app.Wait<FirstScreenPage>();
            Assert.Equal(0, Read(app, c => c.Devices.Count));
            Assert.Null(Read(app, c => app.Portal.State.Session(token)));
            Assert.Equal("", Application.Current.Properties[Constants.Properties.TOKEN]);
            Assert.Equal("", Preferences.Get(Constants.Properties.TOKEN, null));

            app.Tap("Accedi");
            app.Wait<AccessPage>();
            // A service call with the ended token returns null, sends the app back to
            // FirstScreenPage and alerts the expired-token message, even from AccessPage.
            Assert.Null(Run(app, App.restManager.getElencoPratiche(new PraticheModel.Input(token, Driver.Customer, null, null))));
            app.Wait<FirstScreenPage>();
            Assert.Equal(Constants.ERROR_TOKEN_EXPIRED, app.WaitAlert().Message);
        }

        [Fact]
        public void PushEvents_TokenRefreshSubscribesAgain_OpenedNotificationShowsNotificationsPage()
        {
            using var app = new Driver();
            SignedIn(app);
            var push = (FirebasePushNotificationStandIn)CrossFirebasePushNotification.Current;
            // Signing in registered one device with the plugin's current token.
            Assert.Equal(push.Token, Read(app, c => c.Devices.Single().FirebaseToken));

            // A refreshed token makes the app register again: the single device record follows the
            // new token.
            push.RefreshToken();
            Assert.True(app.Host.RunUntil(() => Read(app, c => c.Devices.Single().FirebaseToken) == push.Token));

            // A payload carrying "profile" leaves MainPage in place, while one carrying "body"
            // opens NotificationsPage.
            push.RaiseNotificationOpened(new Dictionary<string, object> { ["profile"] = "1" });
            app.Host.Settle();
            Assert.IsType<MainPage>(app.Page);

            push.RaiseNotificationOpened(new Dictionary<string, object> { ["body"] = "Nuova fattura" });
            app.Wait<NotificationsPage>(); // the top modal page
        }

        [Fact]
        public void ServiceCallsNoPageMakes_AnswerFromPortalState()
        {
            using var app = new Driver();
            SignedIn(app);
            // A fresh RestService called directly, for calls no page makes; each answer is checked
            // against portal state.
            var rest = new RestService();

            var types = Run(app, rest.GetElencoTipoTicket());
            Assert.Equal(app.Portal.State.TicketTypes.Select(t => (string)t["CD_TP_TICKET"]), types.Records.Select(r => r.TipoTicket));

            var message = Run(app, rest.SetNewTicket(new NewTicketModel.Input(StoredToken(), "1", "TT02", "Lettura", "Lettura stimata.", Driver.Customer)));
            var ticket = Read(app, c => c.Tickets.Single());
            // The message carries the id the portal assigned to the new ticket.
            Assert.Equal($"Ticket n. {ticket["ID_TICKET"]} aperto correttamente", message);
            Assert.Equal("TT02 Lettura stimata.", $"{ticket["CD_TP_TICKET"]} {ticket["S_TESTO"]}");

            // The portal data has the EE window for PT101 open, so the reply is successful and
            // open.
            var window = Run(app, rest.GetFinestraAutoletture(new FinestreAutoLetture.Input { CdPunto = "PT101", TipoFinestraEnum = FinestreAutoLetture.TPFinestraEnum.EE }));
            Assert.True(window.IsSuccessfull && window.IsOpen);
            Assert.Equal("Finestra autoletture EE aperta dal 01/01/2024 al 31/12/2099", window.Messaggio);

            // Deleting by date removes that reading from the first supply at the portal.
            var deleted = Run(app, rest.DeleteAutolettura(new DeleteAutoletturaModel.Input("PT101", "31/08/2026")));
            Assert.Equal("Autolettura del 31/08/2026 eliminata", deleted.Message);
            Assert.DoesNotContain("31/08/2026", Read(app, c => c.Supplies[0].Readings.Select(r => (string)r["DT_AUTOLETTURA"]).ToList()));

            Assert.Equal("+390212345678", Run(app, rest.GetSystemParam(Constants.CUSTOM_PROPERTY_NUM_TEL)));
            // None of these direct calls raised an alert in the app.
            Assert.Empty(app.Host.Alerts);
        }

        [Fact]
        public void ScreensNothingOpens_Build_FirstAccessSendsToPortal_ContactsMailsThroughDevice()
        {
            using var app = new Driver();
            // Pages built directly, without navigation, to check that they construct and bind
            // their labels and web views.
            Assert.Equal("Fatture", new FilterPage(Constants.FilterType.Fatture).FindByName<Label>("PageTitle").Text);
            Assert.Equal("file:///x.pdf", new PdfWebPage("file:///x.pdf").FindByName<CustomWebView>("PdfPage").Uri);
            Assert.Equal("GSAIDJAOSDJAS", new TestPage().FindByName<Label>("CodiceFiscale").Text);

            // The popup is pushed straight onto the popup stack, with no sign-in first.
            Run(app, PopupNavigation.Instance.PushAsync(new FirstAccessPopup()));
            app.Fill("CodCliente", "C1003");
            app.Fill("CFPI", "RSSMRA80A01H501U");
            app.Tap("Conferma");
            // A customer code and tax id that match no customer give an error; both WaitAlert
            // calls return the same first alert.
            Assert.Equal("Errore: Codice cliente e codice fiscale / partita IVA non corrispondono a nessun cliente", app.WaitAlert().Title + ": " + app.WaitAlert().Message);
            app.Fill("CFPI", "BNCGLI85M41F205X");
            app.Tap("Conferma");
            // The matching pair succeeds as the second alert, the popup closes and the portal
            // records a temporary password for C1003.
            Assert.Equal("Azione eseguita con successo", app.WaitAlert(2).Message);
            Assert.True(app.Host.RunUntil(() => PopupNavigation.Instance.PopupStack.Count == 0));
            Assert.NotNull(Read(app, c => c.TempPassword, "C1003"));

            // ContactsPage is pushed modally; its send goes through the device's mail, which the
            // host records as recipient and subject.
            Run(app, app.Host.App.MainPage.Navigation.PushModalAsync(new ContactsPage()));
            app.Wait<ContactsPage>();
            app.Tap("INVIA EMAIL");
            Assert.True(app.Host.RunUntil(() => app.Host.Mails.Count == 1));
            Assert.Equal(("contact@mail.example", "Test subject"), app.Host.Mails[0]);
        }
    }
}
