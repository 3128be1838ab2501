/*
 * Offers two actions for one invoice record: Paga opens a modal web page and then closes this
 * popup, and Scarica fetches the record's PDF through the shared REST manager while the loader is
 * shown.
 */
using System;
using static Argon.Models.DatiFatturaModel.Output;
using Argon.Pages;
using Argon.Utils;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceChoicePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Kept from the constructor so the download handler can pass its IDDocumento, as a string,
        /// to the REST manager.
        /// </summary>
        private Record invoice;

        public InvoiceChoicePopup(Record invoice)
        {
            InitializeComponent();
            this.invoice = invoice;
        }

        private async void Paga_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NexiWebPage("https://www.google.it"));
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void Scarica_Clicked(object sender, EventArgs e)
        {
            Utilities.ShowLoader();

            await App.restManager.getPDFDocumento(invoice.IDDocumento.ToString());

            Utilities.HideLoader();
        }
    }
}
