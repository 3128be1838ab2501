/*
 * Shows the user's notifications from the server, marks one as read when tapped, and lets the user
 * turn push notifications on or off with a switch. On each appearance OnAppearing fetches the list
 * into the shared result field, reads the current push setting into the switch, and then has
 * LoadData build the list items from result. The switch handler is detached while the server value
 * is applied, so only a user's change sends a new setting back. An exception while loading
 * restarts the app through App.StartAgain.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SlideOverKit;
using Argon.SlideUpMenu;
using Argon.Custom;
using System.Collections.Generic;
using static Argon.Models.ElencoNotificheModel;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : MenuContainerPage
    {

        /// <summary>
        /// Rebuilt from scratch by each LoadData call and then bound as the list's ItemsSource.
        /// </summary>
        List<NotificationItem> notificationItems;

        /// <summary>
        /// Used only as the loop variable in LoadData; the tap handler declares its own local item.
        /// </summary>
        NotificationItem item;
        /// <summary>
        /// Set by OnAppearing before LoadData reads it, so LoadData always sees the latest fetch.
        /// </summary>
        Output result;

        Argon.Models.LetturaNotificaModel.Input request;
        Argon.Models.SetFIPushNotification.Input setFIPushNotification;

        public NotificationsPage()
        {
            InitializeComponent();

            // The top bar's menu command and Menu_Clicked both open this panel through ShowMenu.
            SlideMenu = new UserPanelMenuView();

            TopBar.MenuCommand = new Command(
                () => { ShowMenu(); }
            );

            // Tapping on a list item
            NotificationsListView.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
            {
                // Null taps are ignored so the cast below never receives null.
                if (e.Item == null)
                    return;

                NotificationItem item = (NotificationItem)e.Item;
                // Only unread items call the server, and IsRead takes the awaited result, so the
                // item stays unread when that call returns false.
                if (!item.IsRead)
                {
                    this.request = new Argon.Models.LetturaNotificaModel.Input(item.IDNotifica);
                    item.IsRead = await App.restManager.setLetturaNotifica(this.request);
                }
                    

                //Deselect Item
                if (sender is ListView listView)
                    listView.SelectedItem = null;
            };
        }

        /// <summary>
        /// The loader is hidden after the try block, so it closes whether loading succeeds or falls
        /// into the catch.
        /// </summary>
        protected async override void OnAppearing()
        {
            Utils.Utilities.ShowLoader();
   
            try
            {
                result = await App.restManager.getElencoNotifiche();

                var getFIPushNotificationRequest = new Argon.Models.GetFIPushNotification.Input();
                getFIPushNotificationRequest.CodCliente = Utils.Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
                getFIPushNotificationRequest.IDFornitore = (int)Xamarin.Forms.Application.Current.Resources["IDFornitore"];
                getFIPushNotificationRequest.Token = Utils.Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.TOKEN].ToString());

                string response = await App.restManager.getFIPushNotification(getFIPushNotificationRequest);

                // Setting IsToggled raises Toggled, so the handler is removed first; otherwise
                // applying the server value would send it straight back and show the alert.
                Switch_Push.Toggled -= Switch_Push_Toggled;
                Switch_Push.IsToggled = Argon.Utils.Utilities.ConvertStringToBool(response);
                Switch_Push.Toggled += Switch_Push_Toggled;
                LoadData();
            }
            catch (Exception)
            {
                App.StartAgain();
            }

            Utils.Utilities.HideLoader();
        }

        private void LoadData()
        {
            // With no result (an error) ItemsSource is left as it was; zero records empty the list.
            if (this.result == null)
                return;
            if (this.result.Count == 0)
            {
                NotificationsListView.ItemsSource = null;
                return;
            }

            this.notificationItems = new List<NotificationItem>();
            foreach (Output.Record record in this.result.Records)
            {
                item = new NotificationItem();
                item.IDNotifica = record.IDNotifica;
                // The three FATTURA_ types get IconFattureSmall.png; any other type, including
                // unknown ones, gets IconLettureSmall.png.
                item.IconSource = (record.TipoNotifica == Constants.TipoNotifica.FATTURA_EMESSA) || (record.TipoNotifica == Constants.TipoNotifica.FATTURA_SCADENZA) || (record.TipoNotifica == Constants.TipoNotifica.FATTURA_SCADUTA) ? "IconFattureSmall.png" : "IconLettureSmall.png";
                item.Title = record.Titolo;
                item.Description = record.Testo;
                item.Date = record.DataInserimento;
                // Only exactly "S" counts as read; any other value, null included, marks the item
                // unread.
                item.IsRead = (record.Notificata == "S");
                this.notificationItems.Add(item);
            }
            NotificationsListView.ItemsSource = this.notificationItems;
        }

        private void Menu_Clicked(object sender, EventArgs e)
        {
            ShowMenu();
        }

        /// <summary>
        /// Runs only for user changes, because OnAppearing detaches it while applying the server
        /// value.
        /// </summary>
        private async void Switch_Push_Toggled(object sender, ToggledEventArgs e)
        {
            Utils.Utilities.ShowLoader();

            Switch toggle = (Switch)sender;

            this.setFIPushNotification = new Argon.Models.SetFIPushNotification.Input();
            this.setFIPushNotification.CodCliente = Utils.Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            this.setFIPushNotification.IDFornitore = (int)Xamarin.Forms.Application.Current.Resources["IDFornitore"];
            this.setFIPushNotification.Token = Utils.Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.TOKEN].ToString());
            // The current switch position is sent as the string produced by ConvertBoolToString.
            this.setFIPushNotification.IsActive = Argon.Utils.Utilities.ConvertBoolToString(toggle.IsToggled);

            await App.restManager.setFIPushNotification(this.setFIPushNotification);

            Utils.Utilities.HideLoader();

            // The message follows the switch position, not anything returned by the server call.
            if (toggle.IsToggled)
                await DisplayAlert("", "Push notifications abilitate", "OK");
            else
                await DisplayAlert("", "Push notifications disabilitate", "OK");
        }
    }
}
