/*
 * Runs the app's access screens against the portal stub, and every test starts from a fresh Driver
 * disposed at its end. Each test taps and fills controls by their text or name, waits for pages
 * and for numbered alerts, then checks both what the app shows and what the portal's in-memory
 * state holds. The portal state is read only under its Sync lock. The helpers below chain into
 * longer flows: Register starts the first access of C1003, FillChange fills the three password
 * fields and confirms, and ChangeAndSignIn ends a change by signing in with the new password.
 */
using System.IO;
using System.Linq;
using Argon.Custom;
using Argon.Pages;
using Argon.Popup;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Argon.Tests
{
    /// <summary>Jobs 2 to 5: sign in, expired password, lost password, registration.</summary>
    public class AccessTests
    {
        [Fact]
        public void SignIn_ShowsProfileGreetingBadgeAndDevice_AndRefillsEncryptedSessionAfterRestart()
        {
            using var app = new Driver();
            app.SignIn();
            app.Wait<MainPage>();
            var badge = app.Named<HomePageButton>("BtnNotifiche");
            // The badge may appear only after later work runs, so the host runs until its opacity
            // reaches 1 instead of checking it once.
            Assert.True(app.Host.RunUntil(() => badge.BadgeOpacity == 1), "the badge never showed");

            int unread;
            // The portal's handlers change this state under the same lock, so the count and the
            // device are read inside it.
            lock (app.Portal.State.Sync)
            {
                var customer = app.Portal.State.Customer(Driver.Customer);
                // A notification counts as unread when FL_NOTIFICATA is "N"; the badge text must
                // equal this number.
                unread = customer.Notifications.Count(n => (string)n["FL_NOTIFICATA"] == "N");
                // Sign-in must register exactly one device, with the app's device id and the push
                // plugin's current token.
                var device = Assert.Single(customer.Devices);
                Assert.Equal(Utils.Utilities.SetIDDevice(), device.Id);
                Assert.Equal(CrossFirebasePushNotification.Current.Token, device.FirebaseToken);
            }
            Assert.Contains("Benvenuto\nMario Rossi", app.Texts());
            Assert.Equal(unread.ToString(), badge.NotificationCount);

            // After a restart the stored code and password must differ from the plain values, and
            // no data file may contain the password. The sign-in form must still refill both
            // fields, so they are kept in a form the app can turn back.
            app.Restart();
            var stored = app.Host.App.Properties;
            Assert.NotEqual(Driver.Customer, stored["codCliente"]);
            Assert.NotEqual(Driver.Password, stored["password"]);
            foreach (var file in Directory.GetFiles(app.Host.DataDirectory))
                Assert.DoesNotContain(Driver.Password, File.ReadAllText(file));
            app.Tap("Accedi");
            app.Wait<AccessPage>();
            Assert.Equal(Driver.Customer, app.Named<Entry>("CodCliente").Text);
            Assert.Equal(Driver.Password, app.Named<Entry>("Password").Text);
        }

        [Fact]
        public void SignIn_WithEmptyFieldsOrWrongPassword_ShowsPortalErrorAndNoMainPage()
        {
            using var app = new Driver();
            app.Tap("Accedi");
            app.Wait<AccessPage>();
            // The alert argument counts alerts from the start: 1 here and 2 after the wrong
            // password, so the second check cannot match the first alert again.
            app.Tap("ACCEDI");
            AssertAlert(app.WaitAlert(1), "Errore", "Inserire codice cliente e password");

            app.Fill("CodCliente", Driver.Customer);
            app.Fill("Password", "Sbagliata1!");
            app.Tap("ACCEDI");
            AssertAlert(app.WaitAlert(2), "Errore", "Codice cliente o password non corretti");
            // Pending work is settled first, so a late move to the main page or a stored token
            // would show up here.
            app.Host.Settle();
            Assert.IsType<AccessPage>(app.Page);
            Assert.False(app.Host.App.Properties.ContainsKey("token"));
        }

        [Fact]
        public void ExpiredPassword_OpensChangeForm_RefusesRuleBreak_ChangesAtPortal_AndNewPasswordSignsIn()
        {
            using var app = new Driver();
            app.SignIn("C1002", "Luna2023!y");
            Assert.Equal("Attenzione", app.WaitAlert().Title);
            AssertChangeForm(app.Wait<CheckPasswordPage>());

            // "nuovapassword" fails the password rule, so the rule popup opens and the change form
            // is kept.
            FillChange(app, "Luna2023!y", "nuovapassword");
            app.Wait<PasswordPatternPopup>();
            // Popping the popup directly stands in for the background tap.
            PopupNavigation.Instance.PopAsync(); // a tap on the background closes it
            app.Wait<CheckPasswordPage>();

            ChangeAndSignIn(app, "C1002", "Luna2023!y", "Stella2025!z");
        }

        [Fact]
        public void LostPassword_UnknownCodeShowsPortalMessage_KnownCodeLeadsToChangeForm_AndNewPasswordSignsIn()
        {
            using var app = new Driver();
            app.Tap("Accedi");
            app.Wait<AccessPage>();
            app.Tap("Password dimenticata");
            app.Wait<LostPasswordPopup>();
            app.Fill("CodCliente", "C9999");
            app.Tap("Conferma");
            AssertAlert(app.WaitAlert(1), "Errore", "Codice cliente non trovato");

            app.Fill("CodCliente", Driver.Customer);
            app.Tap("Conferma");
            Assert.StartsWith("Ti abbiamo inviato una e-mail", app.WaitAlert(2).Message);
            AssertChangeForm(app.Wait<CheckPasswordPage>());
            // The lost-password popup must close once the change form is on screen.
            Assert.True(app.Host.RunUntil(() => PopupNavigation.Instance.PopupStack.Count == 0), "the popup stayed open");

            // The old password is the temporary one the portal issued, read from state as the
            // e-mail would carry it.
            ChangeAndSignIn(app, Driver.Customer, TempPassword(app, Driver.Customer), "Pioggia2025!w");
        }

        [Fact]
        public void Registration_ChecksCustomer_Activates_ConfirmsTemporaryPassword_SetsNewOne_AndSignsIn()
        {
            using var app = new Driver();
            Register(app, "BNCGLI85M41F205X");
            app.Wait<ConfirmRegistrationPage>();
            Assert.Equal("giulia.bianchi@example.it", app.Named<Entry>("Email").Text);

            app.Tap("CONFERMA");
            var popup = app.Wait<ConfirmRegistrationPopup>();
            Assert.Contains("giulia.bianchi@example.it", popup.FindByName<Label>("Message").Text);
            app.Tap("OK");
            var check = app.Wait<CheckPasswordPage>();
            // The first form asks for the temporary password; confirming it lets the portal accept
            // it as the old password in the change form.
            Assert.True(check.FindByName<Grid>("Layout_CheckPassword").IsVisible);

            var temporary = TempPassword(app, "C1003");
            app.Fill("Password", temporary);
            app.Tap("CONFERMA");
            Assert.True(app.Host.RunUntil(() => check.FindByName<Grid>("Layout_ChangePassword").IsVisible), "the change form never showed");
            ChangeAndSignIn(app, "C1003", temporary, "Neve2025!k");
        }

        [Fact]
        public void Registration_WrongCfShowsPortalMessage_InvalidEmailRefused_TempPasswordLinkOpensCheckForm()
        {
            using var app = new Driver();
            // This tax code does not belong to C1003, so the portal's mismatch message is shown
            // and the page stays.
            Register(app, "RSSMRA80A01H501U");
            AssertAlert(app.WaitAlert(1), "Errore", "Codice cliente e codice fiscale / partita IVA non corrispondono a nessun cliente");
            Assert.IsType<RegistrationPage>(app.Page);

            app.Fill("CF", "BNCGLI85M41F205X");
            app.Tap("REGISTRATI");
            app.Wait<ConfirmRegistrationPage>();
            app.Fill("Email", "giulia.bianchi@example");
            app.Tap("CONFERMA");
            AssertAlert(app.WaitAlert(2), "Errore", "Inserire un indirizzo email valido");
            app.Host.Settle();
            Assert.IsType<ConfirmRegistrationPage>(app.Page);
            // No temporary password was issued, so the invalid address was refused before the
            // portal activated the customer.
            Assert.Null(TempPassword(app, "C1003"));

            app.TapImage("LeftArrow.png");
            app.Wait<RegistrationPage>();
            app.Tap("Ho già la password provvisoria");
            var check = app.Wait<CheckPasswordPage>();
            Assert.True(check.FindByName<Grid>("Layout_CheckPassword").IsVisible);
            Assert.False(check.FindByName<Grid>("Layout_ChangePassword").IsVisible);
        }

        /// <summary>From the first screen, asks for the first access of C1003 with <paramref name="cf"/>.</summary>
        static void Register(Driver app, string cf)
        {
            app.Tap("Accedi");
            app.Wait<AccessPage>();
            app.Tap("Primo accesso");
            app.Wait<RegistrationPage>();
            app.Fill("CodCliente", "C1003");
            app.Fill("CF", cf);
            app.Tap("REGISTRATI");
        }

        static void AssertAlert(Host.Alert alert, string title, string message)
        {
            Assert.Equal(title, alert.Title);
            Assert.Equal(message, alert.Message);
        }

        static void AssertChangeForm(CheckPasswordPage page)
        {
            Assert.False(page.FindByName<Grid>("Layout_CheckPassword").IsVisible);
            Assert.True(page.FindByName<Grid>("Layout_ChangePassword").IsVisible);
        }

        static void FillChange(Driver app, string old, string neu)
        {
            app.Fill("OldPassword", old);
            app.Fill("NewPassword", neu);
            app.Fill("ConfirmPassword", neu);
            app.Tap("CONFERMA");
        }

        /// <summary>On the change form: sets the new password, sees the portal's message, the first screen, and signs in with it.</summary>
        static void ChangeAndSignIn(Driver app, string code, string old, string neu)
        {
            // Taking the count first makes the wait target the next alert, whatever earlier steps
            // showed.
            var alerts = app.Host.Alerts.Count;
            FillChange(app, old, neu);
            Assert.StartsWith("Password aggiornata correttamente", app.WaitAlert(alerts + 1).Message);
            app.Wait<FirstScreenPage>();
            // Signing in with the new password shows that the portal stored it.
            app.SignIn(code, neu);
            app.Wait<MainPage>();
        }

        static string TempPassword(Driver app, string code)
        {
            lock (app.Portal.State.Sync)
                return app.Portal.State.TempPassword(code);
        }
    }
}
