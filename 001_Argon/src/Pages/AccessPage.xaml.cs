/*
 * A login screen that pre-fills the client code and password from encrypted stored values, then
 * signs the user in. The constructor reads each value from Application.Current.Properties when
 * present and non-empty, otherwise from Preferences, decrypting either way. AccessBase_Clicked
 * calls login, then on success reads the decrypted client code and token back from Application
 * properties, fetches client data, registers the device for push notifications and opens MainPage
 * modally. An expired password leads to CheckPasswordPage after an alert, and any other response
 * is shown as an error.
 */
using System;
using Xamarin.Forms;
using Argon.Models;
using Xamarin.Essentials;
using Argon.Utils;

namespace Argon.Pages
{

    public partial class AccessPage : ContentPage
    {
        public AccessPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, "");

            // The cast requires the application's MainPage to be a NavigationPage; any other page
            // type throws InvalidCastException here.
            NavigationPage navigationPage = (NavigationPage)Application.Current.MainPage;
            navigationPage.BarBackgroundColor = Color.Transparent;
            navigationPage.BarTextColor = Color.White;

            // Application properties take priority over Preferences, and an empty stored string
            // counts as absent so the Preferences fallback is tried.
            if (Application.Current.Properties.ContainsKey(Constants.Properties.COD_CLIENTE) &&
                !string.IsNullOrEmpty(Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString()))
            {
                CodCliente.Text = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            }
            else
            {
                // If decryption of the Preferences value throws, the exception is swallowed and
                // the field is left empty rather than failing page creation.
                try
                {
                    var codCliente = Preferences.Get(Constants.Properties.COD_CLIENTE, string.Empty);
                    codCliente = Utilities.Decrypt(codCliente);
                    CodCliente.Text = codCliente;
                }
                catch (Exception e)
                {
                    CodCliente.Text = "";
                }
            }
            if (Application.Current.Properties.ContainsKey(Constants.Properties.PASSWORD) &&
                !string.IsNullOrEmpty(Application.Current.Properties[Constants.Properties.PASSWORD].ToString()))
            {
                Password.Text = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.PASSWORD].ToString());
            }
            else
            {
                try
                {
                    var password = Preferences.Get(Constants.Properties.PASSWORD, string.Empty);
                    password = Utilities.Decrypt(password);
                    if (!string.IsNullOrEmpty(password))
                    {
                        Password.Text = password;
                    }
                    else
                    {
                        Password.Text = "";
                    }
                }
                catch (Exception e)
                {
                    Password.Text = "";
                }
            }
        }

        async void AccessBase_Clicked(object sender, EventArgs e)
        {

            Utilities.ShowLoader();

            // The result is a plain string: a case-insensitive match with SUCCESS means logged in,
            // and anything else is a message or error code.
            String response = await App.restManager.login(CodCliente.Text, Password.Text);

            if (string.Equals(response, Constants.ServerResponse.SUCCESS, StringComparison.CurrentCultureIgnoreCase))
            {
                // Both keys are read with the indexer, so they must already be in Application
                // properties after a successful login, or a KeyNotFoundException is thrown.
                String codCliente = Utilities.Decrypt((Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString()));
                String token = Utilities.Decrypt((Application.Current.Properties[Constants.Properties.TOKEN].ToString()));

                // When esitoDatiCliente is null the error is already shown; the loader is hidden and
                // the user stays here.
                DatiClienteModel.Output esitoDatiCliente = await App.restManager.getDatiCliente(codCliente);
                if (esitoDatiCliente == null)
                {
                    Utilities.HideLoader();
                    return;
                }



                // A normal login clears the business flag; the business button below opens
                // MainPage without touching it.
                App.isUserBusiness = false;

                // Push registration failures, including a missing Firebase token, are swallowed so
                // that navigation to MainPage still happens.
                try
                {
                    var subscribeIn = new Models.SubscribeModel.Input();
                    subscribeIn.CodCliente = codCliente;
                    subscribeIn.IDDispositivo = Utilities.SetIDDevice();
                    subscribeIn.TokenFirebase = Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token;
                    subscribeIn.Token = token;
                    await App.restManager.subscribe(subscribeIn);
                }
                catch (Exception ex) { }

                await Navigation.PushModalAsync(new MainPage());
            }
            else if (response == Constants.ERROR_PASSWORD_EXPIRED)
            {
                // The async lambda is passed as an Action, so ShowMessage does not wait for
                // CheckPasswordPage to be pushed and the loader is hidden straight after the alert
                // closes.
                await ShowMessage("E' necessario aggiornare la password. Clicca su OK per procedere.", "Attenzione", "OK", async () =>
                {
                    await Navigation.PushModalAsync(new CheckPasswordPage(CodCliente.Text, true));
                });
            }
            else
            {
                // Any other server response text is shown verbatim as the error message.
                await DisplayAlert("Errore", response, "OK");
            }
            Utilities.HideLoader();


        }
        async void FirstAccess_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new RegistrationPage());
        }
        async void LostPassword_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LostPasswordPopup(), true);
        }

        async void AccessBusiness_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new MainPage());
        }

        /// <summary>
        /// Returning true consumes the back press; the ?. makes it a no-op when no
        /// ICloseApplication implementation is registered.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            DependencyService.Get<Dependency.ICloseApplication>()?.closeApplication();
            return true;
        }

        /// <summary>
        /// Awaits the alert's dismissal, then runs the callback, which may be null.
        /// </summary>
        public async System.Threading.Tasks.Task ShowMessage(string message,
                                                       string title,
                                                       string buttonText,
                                                       Action afterHideCallback)
        {
            await DisplayAlert(title,
                  message,
                  buttonText);
            afterHideCallback?.Invoke();
        }

    }
}
