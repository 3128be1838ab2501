/*
 * Lets a user ask for a password reset for a customer code through the shared REST manager. On
 * success it confirms with an alert, closes all popups and opens the password check page for that
 * code; otherwise the server's reply is shown as the error.
 */
using System;
using System.Threading.Tasks;
using Argon.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostPasswordPopup : PopupPage
    {


        public LostPasswordPopup()
        {
            InitializeComponent();
        }

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            string codCliente = CodCliente.Text;

            string res = await App.restManager.lostPassword(codCliente);

            // The match ignores case, so any other reply, such as an empty one, goes to the error
            // branch.
            if (string.Equals(res, Constants.ServerResponse.SUCCESS, StringComparison.CurrentCultureIgnoreCase))
            {
                await DisplayAlert("", "Ti abbiamo inviato una e-mail con la password temporanea al tuo indirizzo di posta elettronica.",
                     "OK");
                await PopupNavigation.Instance.PopAllAsync(true);

                // The push runs once the popups are closed.
                await Navigation.PushModalAsync(new CheckPasswordPage(codCliente, true));
            }
            else
                await DisplayAlert("Errore", res, "OK");

        }
    }
}
