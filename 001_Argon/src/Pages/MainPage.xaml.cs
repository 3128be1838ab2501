/*
 * Builds the home screen: a grid of menu buttons whose commands open modal pages, a slide-up user
 * menu, and a greeting. The constructor wires each button once, choosing business filter pages or
 * per-section pages by App.isUserBusiness. For non-business users it also picks, from an app
 * resource flag, between the invoices page and a web view loaded from a server-supplied URL. Each
 * time the page appears it refreshes the greeting, the shared NumPuntiListBox value and the
 * notification badge from the REST manager.
 */
using System;
using Xamarin.Forms;
using SlideOverKit;
using Rg.Plugins.Popup.Services;
using Argon.PopupMenu;
using Argon.Custom;
using Newtonsoft.Json;
using Argon.Utils;
using Argon.Models;
using Plugin.FirebasePushNotification;

namespace Argon.Pages
{
    public partial class MainPage : MenuContainerPage
    {
        /// <summary>
        /// Static, so one value is shared by every page that reads it. It stays int.MaxValue until
        /// OnAppearing gets a non-null value from the server.
        /// </summary>
        public static int NumPuntiListBox { get; set; } = int.MaxValue;

        bool _isCustomWebviewEnabled;

        public MainPage()
        {
            InitializeComponent();

            // The resource must exist and hold a bool, or this cast throws. The flag is read only
            // here, so Fatture's behaviour is fixed for the page's lifetime.
            _isCustomWebviewEnabled = (bool)Application.Current.Resources["WebviewCustomPayments"];
            // Menu_Clicked opens this panel through ShowMenu.
            this.SlideMenu = new Argon.SlideUpMenu.UserPanelMenuView();


            // check if user is a business
            if (App.isUserBusiness)
            {
                // Business users get one FilterPage per section, each with its own FilterType.
                // Pratiche and Notifiche open the same pages in both branches.
                BtnContratti.ButtonText = "Forniture";
                BtnContratti.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new FilterPage(Constants.FilterType.Forniture));
                });

                BtnFatture.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new FilterPage(Constants.FilterType.Fatture));
                });

                BtnAutoletture.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new FilterPage(Constants.FilterType.Autoletture));
                });

                BtnConsumi.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new FilterPage(Constants.FilterType.Consumi));
                });

                BtnPratiche.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new ProceduresPage());
                });

                BtnNotifiche.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new NotificationsPage());
                });
            }
            else
            {
                BtnContratti.ButtonText = "Contratti";
                BtnContratti.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new ContractsPage());
                });

                // LoadCustomWebview is started without waiting, so the command finishes before the
                // URL request does.
                BtnFatture.BtnCommand = _isCustomWebviewEnabled
                                        ? new Command(async () =>
                                        {


                                            LoadCustomWebview();
                                        })
                                         : new Command(async () =>
                                         {
                                             await Navigation.PushModalAsync(new InvoicesPage());
                                         });
                BtnAutoletture.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new SelfReadingsPage());
                });

                BtnConsumi.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new ConsumptionsPage());
                });

                BtnPratiche.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new ProceduresPage());
                });

                BtnNotifiche.BtnCommand = new Command(async () =>
                {
                    await Navigation.PushModalAsync(new NotificationsPage());
                });
            }
        }

        /// <summary>
        /// Runs on every appearance, so a return from a modal page refreshes the greeting, the
        /// shared setting and the badge. A missing name or surname key becomes an empty string,
        /// giving "Benvenuto\n " when both are absent.
        /// </summary>
        protected override async void OnAppearing()
        {
            string name = Application.Current.Properties.ContainsKey(Constants.Properties.NOME) ?
            Utilities.Decrypt(Application.Current.Properties[Constants.Properties.NOME].ToString()) : "";
            string surname = Application.Current.Properties.ContainsKey(Constants.Properties.COGNOME) ?
            Utilities.Decrypt(Application.Current.Properties[Constants.Properties.COGNOME].ToString()) : "";

            TextHome.Text = $"Benvenuto\n{name} {surname}";

            try
            {
                // A null result or any exception leaves NumPuntiListBox at its previous value,
                // int.MaxValue on first use.
                int? numPuntiListBoxAppProperty = await App.restManager.GetSystemProperty<int?>(Constants.NUM_PUNTI_LISTBOX, "int");
                if (numPuntiListBoxAppProperty!=null)
                {
                    NumPuntiListBox = (int)numPuntiListBoxAppProperty;
                }
            }
            catch (Exception)
            {

            }

            // Unlike the call above, this one is outside the try.
            int count = await App.restManager.getCountNotifiche();
            if (count > 0)
            {
                // show badge
                BtnNotifiche.BadgeOpacity = 1;
                // A count of 3 shows the badge with the text "3". Zero or less hides it through
                // opacity 0.
                BtnNotifiche.NotificationCount = count + "";
            }
            else
            {
                BtnNotifiche.BadgeOpacity = 0;
            }
        }

        private async void LoadCustomWebview()
        {
            // There are three outcomes: a null result shows a fixed alert, a non-empty URL opens
            // NexiWebPage, and anything else shows the server's ErrorMessage.
            CustomURLWebViewModel.Output retValue = await App.restManager.getURLCustomWebView();

            if (retValue == null)
            {
                await DisplayAlert("Attenzione", "Non è stato possibile caricare le fatture", "Ok");
                return;
            }

            if (!string.IsNullOrEmpty(retValue.URL))
            {
                // Naviga verso la NexiWebpage con l'URL
                await Navigation.PushModalAsync(new NexiWebPage(retValue.URL));
            }
            else
            {
                await DisplayAlert("Attenzione", retValue.ErrorMessage, "Ok");
            }

        }

        void Menu_Clicked(object sender, EventArgs e)
        {
            ShowMenu();
        }

        async void Info_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new InfoPopupMenu(), true);
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so it does not leave the home page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
