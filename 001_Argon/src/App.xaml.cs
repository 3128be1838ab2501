/*
 * Sets up the app's shared state at launch, reacts to Firebase push-notification events and lets
 * other code rebuild the page stack from the start screen. The constructor applies the device
 * culture to the localized resources, creates the shared REST manager and shows the first screen
 * inside a custom navigation page. When the app starts, it subscribes the device to the "general"
 * topic and hooks the token-refresh and notification-opened events.
 */
using Argon.Custom;
using Argon.Languages;
using Argon.Models;
using Argon.Pages;
using Argon.Utils;
using Plugin.FirebasePushNotification;
using System;
using Xamarin.Forms;
using Argon.REST;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;

namespace Argon
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared by every page, and only reassignable inside this class. It is set in the
        /// constructor, so it is null until the App instance exists.
        /// </summary>
        public static RestManager restManager { get; private set; }

        public static string UrlRest =
            "https://app1.dortadex.example/TorridexEnergia/PmManagement/jsonStandarservice";

        public static string UrlRestPDF =
            "https://app1.dortadex.example/TorridexEnergia/PmManagement/JsonStandarserviceFileStream";

        public static string UrlCustomWebview =
            "https://mie-crms.dortadex.example/external/api/app/getUrlScadenzario/";

        public static bool isUserBusiness;

        public App()
        {
            InitializeComponent();

            // Runs before any page is built, so the first screen already reads its strings in the
            // device's current culture.
            AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo; // set the RESX for resource localization

            restManager = new RestManager(new RestService());

            MainPage = new CustomNavigationPage(new FirstScreenPage());
        }

        /// <summary>
        /// Replaces the whole root page, which drops every page pushed on the old navigation stack
        /// and any modal page opened over it.
        /// </summary>
        public static void StartAgain()
        {
            Application.Current.MainPage = new CustomNavigationPage(new FirstScreenPage());
        }

        protected override void OnStart()
        {
            CrossFirebasePushNotification.Current.Subscribe("general");

            // On each token refresh, sends the client code and session token (both decrypted from
            // persisted properties), the device ID and the new Firebase token to the server. Any
            // exception, such as a key not yet stored because nobody has logged in, is caught, and
            // the call is skipped.
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
            {
                try
                {
                    SubscribeModel.Input input = new SubscribeModel.Input();
                    input.CodCliente = Utils.Utilities.Decrypt(Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
                    input.IDDispositivo = Utils.Utilities.SetIDDevice();
                    input.TokenFirebase = CrossFirebasePushNotification.Current.Token;
                    input.Token = Utils.Utilities.Decrypt(Current.Properties[Constants.Properties.TOKEN].ToString());

                    restManager.subscribe(input);
                }
                catch
                {

                }
            };

            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                
            };

            // Payloads with a "profile" or "user" key trigger no action. Any other payload opens
            // the notifications page as a modal. The push is not awaited.
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                if (p.Data.ContainsKey("profile"))
                {
                }
                else if (p.Data.ContainsKey("user"))
                {
                }

                else
                {
                    NotificationsPage thePage = new NotificationsPage();

                    Application.Current.MainPage.Navigation.PushModalAsync(thePage);
                }
            };
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
