/*
 * A slide-in user panel shows the customer name and email, decrypted from the application
 * properties, and opens a modal page for each menu entry. Every tap handler hides the menu without
 * animation before navigating. The invoices entry reads an application resource flag to choose
 * between a web page, whose URL comes from the REST manager, and the invoices page. Logout
 * unsubscribes the device, logs out and, on success, replaces the whole main page.
 */
using System;
using Argon.Models;
using Argon.Pages;
using Argon.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static Argon.Constants;

namespace Argon.SlideUpMenu
{
    public partial class UserPanelMenuView : SlideOverKit.SlideMenuView
    {
        public UserPanelMenuView()
        {
            InitializeComponent();

            HeightRequest = 350;
            IsFullScreen = true;
            MenuOrientations = SlideOverKit.MenuOrientation.RightToLeft;
            BackgroundColor = Color.FromRgb(0xa5, 0xaf, 0xb6);
            // Same grey as the panel background (0xa5 = 165, 0xaf = 175, 0xb6 = 182), but at half
            // opacity for the view behind the menu.
            BackgroundViewColor = new Color(165 / 255.0, 175 / 255.0, 182 / 255.0, 0.5);

            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the panel is requested at 400 instead of 350.
                HeightRequest += 50;
            }

            // Any exception from reading or decrypting is swallowed, so the constructor still
            // completes and the labels keep their XAML text.
            try
            {
                Denominazione.Text = Application.Current.Properties.ContainsKey(Properties.DENOMINAZIONE) ? Utilities.Decrypt((string)(Application.Current.Properties[Properties.DENOMINAZIONE].ToString())) : "";
                Email.Text = Application.Current.Properties.ContainsKey(Properties.EMAIL) ? Utilities.Decrypt((string)(Application.Current.Properties[Properties.EMAIL].ToString())) : "";
            }
            catch
            {

            }
        }


        private async void Contratti_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            await Navigation.PushModalAsync(new ContractsPage());
        }

        private async void Fatture_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            // The resource must exist and hold a bool, or the cast throws.
            if ((bool)Application.Current.Resources["WebviewCustomPayments"])
            {
                LoadCustomWebview();
            }
            else
            {
                await Navigation.PushModalAsync(new InvoicesPage());
            }
        }

        /// <summary>
        /// Runs as async void and is not awaited. A null result or an empty URL leaves the menu
        /// closed with no page opened.
        /// </summary>
        private async void LoadCustomWebview()
        {
            var result = await App.restManager.getURLCustomWebView();
            if (result == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(result.URL))
            {

                await Navigation.PushModalAsync(new NexiWebPage(result.URL));
            }
        }

        private async void Letture_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            await Navigation.PushModalAsync(new SelfReadingsPage());
        }

        private async void Consumi_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            await Navigation.PushModalAsync(new ConsumptionsPage());
        }

        private async void Pratiche_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            await Navigation.PushModalAsync(new ProceduresPage());
        }

        private async void Notifiche_Tapped(object sender, EventArgs e)
        {
            HideWithoutAnimations();
            await Navigation.PushModalAsync(new NotificationsPage());
        }

        private async void Logout_Clicked(object sender, EventArgs e)
        {
            HideWithoutAnimations(); // Chiudo il menù
            Utilities.ShowLoader();
            UnsubscribeModel.Input request = new UnsubscribeModel.Input();
            // The indexer requires the COD_CLIENTE and TOKEN keys to be present.
            request.CodCliente = Utilities.Decrypt(Application.Current.Properties[Properties.COD_CLIENTE].ToString());
            request.IDDispositivo = Utilities.SetIDDevice();
            request.Token = Utilities.Decrypt(Application.Current.Properties[Properties.TOKEN].ToString());
            // The unsubscribe result is not inspected, so logout is attempted either way.
            await App.restManager.unsubscribe(request);
            String response = await App.restManager.logout();
            // A case-insensitive match on the success constant swaps in a fresh navigation root,
            // which discards the current page stack. Any other text is shown to the user as the
            // alert message.
            if (String.Equals(response, ServerResponse.SUCCESS, StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.MainPage = new Custom.CustomNavigationPage(new FirstScreenPage());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Errore", response, "OK");
            }
            // Reached on both branches, so the loader is hidden after success or after the alert.
            Utilities.HideLoader();
        }
    }
}
