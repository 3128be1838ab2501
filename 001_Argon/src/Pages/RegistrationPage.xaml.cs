/*
 * Registration screen code-behind: it sends the two entered codes, plus the IDFornitore value from
 * application resources, to a REST check, then opens a confirmation page with the returned email
 * on success or shows the returned message in an alert.
 */
using Argon.Custom;
using Argon.Models;
using Argon.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : ContentPage {
        public RegistrationPage() {
            InitializeComponent();
        }

        private async void Registrati_Clicked(object sender, System.EventArgs e) {
            Utilities.ShowLoader();

            var p = new CheckClienteWhiteLabel.Input {
                CodCliente = CodCliente.Text,
                CodFiscale = CF.Text,

                IDFornitore = (int)Application.Current.Resources["IDFornitore"]
            };
            (bool, string) s = await App.restManager.SetCheckClienteWhiteLabel(p);
            // Item1 marks success; Item2 carries the email when it succeeds and the error text
            // when it fails.
            if (s.Item1) {
                AttivaClienteWhiteLabel.Input x = new AttivaClienteWhiteLabel.Input {
                    CodCliente = CodCliente.Text,
                    CodFiscale = CF.Text,
                    Email = s.Item2
                };
                await Navigation.PushModalAsync(new ConfirmRegistrationPage(x));
            } else {
                await DisplayAlert("Errore", s.Item2, "OK");
            }

            // Reached after either branch, so the loader is hidden whether the check succeeded or
            // failed.
            Utilities.HideLoader();
        }

        private void TempPwd_Clicked(object sender, System.EventArgs e) {
            Navigation.PushModalAsync(new CheckPasswordPage(CodCliente.Text, false));
        }

        private void GoBack_Clicked(object sender, System.EventArgs e) {
            Navigation.PopModalAsync();
        }
    }
}
