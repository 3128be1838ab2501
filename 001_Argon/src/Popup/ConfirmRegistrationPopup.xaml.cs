/*
 * Shows a registration confirmation popup that tells the user where their access credentials were
 * e-mailed. When the popup closes, it opens the password check page for the stored customer code,
 * because that navigation runs in OnDisappearing rather than in the button handler.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmRegistrationPopup : PopupPage
    {
        private string CodCliente;

        public ConfirmRegistrationPopup(String email, String codCliente)
        {
            InitializeComponent();
            CodCliente = codCliente;
            // A background tap won't dismiss the popup, so the OK button is the way to close it.
            CloseWhenBackgroundIsClicked = false;

            Message.Text = String.Format("La registrazione si è conclusa con successo.\nTi abbiamo inviato una e-mail con le credenziali di accesso all'indirizzo {0}.\nClicca su OK per continuare. ", email);
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        protected override async void OnDisappearing()
        {
            // Evito di far tornare indietro il cliente
            base.OnDisappearing();
            // Runs on every disappearance, passing the code saved in the constructor.
            await Navigation.PushModalAsync(new Argon.Pages.CheckPasswordPage(CodCliente, false));
        }
    }
}
