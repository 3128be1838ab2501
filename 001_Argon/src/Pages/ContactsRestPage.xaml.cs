/*
 * Lets a user pick a request type fetched through the REST manager, write a message and send it,
 * then moves on to the main page. Each time the page appears it reloads the types into the picker.
 * Choosing one reveals the body and send button. Sending builds a request from decrypted stored
 * credentials, the IDFornitore resource and the selected type, then shows the reply.
 */
using System;
using System.Threading.Tasks;
using Argon.Models;
using Argon.SlideUpMenu;
using Argon.Utils;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsRestPage : MenuContainerPage
    {
        #region properties
        /// <summary>
        /// Set by OnAppearing and read by LoadData.
        /// </summary>
        Models.TipoRichiestaModel.Output result;
        #endregion

        #region init
        public ContactsRestPage()
        {
            InitializeComponent();

            SlideMenu = new UserPanelMenuView();

            TopBar.MenuCommand = new Command(() =>
            {
                ShowMenu();
            });
        }
        #endregion

        #region event
        protected override async void OnAppearing()
        {
            Utilities.ShowLoader();

            // Refetched on every appearance, not just the first.
            result = await App.restManager.getElencoTipiRichieste();

            LoadData();

            Utilities.HideLoader();
        }
        #endregion

        #region method
        void LoadData()
        {
            // Null or empty results leave the picker's previous ItemsSource in place.
            if (result == null || result.Count == 0)
                return;

            this.Object.ItemsSource = result.Records;
            this.Object.ItemDisplayBinding = new Binding("DsCasistica");
        }
        #endregion

        #region button
        async void Send_Clicked(object sender, EventArgs e)
        {
            // An empty body sends nothing and shows no alert.
            if (string.IsNullOrEmpty(this.Body.Text))
                return;

            Models.InviaRichiestaModel.Input p = new Models.InviaRichiestaModel.Input();

            p.Token = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.TOKEN].ToString());
            p.CodCliente = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            p.IDFornitore = (int)Application.Current.Resources["IDFornitore"];

            // The cast assumes a selection; the send button only becomes visible after one is
            // made.
            p.IDCasistica = ((TipoRichiestaModel.Output.Record)this.Object.SelectedItem).IDCasistica;
            p.TestoMail = this.Body.Text;

            string result = await App.restManager.setInviaRichiesta(p);

            // The reply is used as the alert title with an empty message; MainPage is pushed once
            // the alert closes.
            await ShowMessage("", result, "OK", async () =>
            {
                await this.Navigation.PushModalAsync(new MainPage());
            });
        }
        #endregion

        private void Object_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Frame_Body.IsVisible = true;
            this.ButtonSend.IsVisible = true;
        }

        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            // Runs only after the user dismisses the alert.
            afterHideCallback?.Invoke();
        }
    }
}
