/*
 * Sends the texts of the CodCliente and CFPI fields to the REST manager's first-access call, then
 * either confirms success and closes the popups or shows the returned text as an error.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstAccessPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public FirstAccessPopup()
        {
            InitializeComponent();          
        }

        async void Handle_Clicked(object sender, System.EventArgs e)
        {
            var codCliente = CodCliente.Text;
            var cfpi = CFPI.Text;
            var result = await App.restManager.firstAccess(codCliente, cfpi);
            // The comparison ignores case, so any casing of the success constant counts as
            // success, and every other reply goes to the error alert.
            if (string.Equals(result,Constants.ServerResponse.SUCCESS, StringComparison.CurrentCultureIgnoreCase))
            {
                await DisplayAlert("","Azione eseguita con successo", "OK");
                // This clears the whole popup stack, not only this popup.
                await PopupNavigation.Instance.PopAllAsync();
            } else
            {
                await DisplayAlert("Errore", result, "OK");
            }
        }
    }
}
