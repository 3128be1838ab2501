/*
 * Lets the user confirm or change the email for a client activation and then submits that
 * activation. The constructor keeps the input object and shows its email. On confirm, the email is
 * validated, and the same object is filled with the update-mail flag, device ID, supplier ID taken
 * from application resources, and the edited email. It is then sent through the app's shared REST
 * manager. Success opens a confirmation popup, and failure shows the message returned by the call.
 */
using Argon.Popup;
using Argon.Utils;
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmRegistrationPage : ContentPage
    {
        Models.AttivaClienteWhiteLabel.Input data;

        string regexEmail = @"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$";

        public ConfirmRegistrationPage(Models.AttivaClienteWhiteLabel.Input attivaCliente)
        {
            InitializeComponent();

            data = attivaCliente;
            Email.Text = attivaCliente.Email;
        }

        void GoBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            if (ValidateEmail())
            {
                data.AggiornaMail = Utilities.ConvertBoolToString(DefaultEmail.IsChecked);
                data.IDDispositivo = Utilities.SetIDDevice();
                data.IDFornitore = (int)Application.Current.Resources["IDFornitore"];
                data.Email = Email.Text;

                Utilities.ShowLoader();
                // Item1 reports success, and Item2 holds the error text shown to the user on
                // failure.
                var result = await App.restManager.SetAttivaClienteWhiteLabel(data);
                if (result.Item1)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmRegistrationPopup(Email.Text, data.CodCliente), true);
                }
                else
                {
                    await DisplayAlert("Errore", result.Item2, "OK");
                }
                // Runs only after the awaited popup push or alert completes.
                Utilities.HideLoader();
            }
            else
            {
                await DisplayAlert("Errore", "Inserire un indirizzo email valido", "OK");
            }
        }

        bool ValidateEmail()
        {
            // Checked first because Regex.IsMatch throws on null input.
            if (string.IsNullOrEmpty(Email.Text))
            {
                return false;
            }

            if (!Regex.IsMatch(Email.Text, regexEmail))
            {
                return false;
            }

            return true;
        }
    }
}
