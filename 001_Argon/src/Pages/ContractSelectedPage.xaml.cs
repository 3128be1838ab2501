/*
 * Shows the details of one supply contract picked from a list. The constructor reads the list
 * record to set the title, the icon and the POD/PDR label, and wires the top bar to a slide-up
 * menu. Each time the page appears, it fetches the contract's detail data by its supply id and
 * fills the tab labels. Tab headers are recolored when the tab changes, and two handlers open the
 * invoice and self-reading pages modally.
 */
using System;
using SlideOverKit;
using Acr.UserDialogs;
using Argon.Models;
using Argon.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractSelectedPage : MenuContainerPage
    {
        /// <summary>
        /// Supply id copied from the record and used by OnAppearing for the fetch; it stays 0 if
        /// reading the record fails.
        /// </summary>
        int IDFornitura;
        String Type;
        /// <summary>
        /// Detail data from the most recent fetch, replaced on every appearance.
        /// </summary>
        Models.DatiFornituraModel.Output result;
        Models.FornitureModel.Output.Record record;

        public ContractSelectedPage(Models.FornitureModel.Output.Record record)
        {
            InitializeComponent();
            try
            {
                IDFornitura = record.IdFornitura;
                this.record = record;
                Type = record.TP_Punto;
                PageTitle.Text = record.POD;
            }catch(Exception e)
            {
                // The alert is not awaited, and the early return skips the icon, the label and the
                // menu setup, so the menu command is never assigned.
                DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
                return;
            }

            // Any type other than LUCE, including null, gets the gas icon and the PDR label.
            IconType.Source = Type == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";

            if ( Type == Constants.TipoFornitura.LUCE )
            {
                IsEE.IsToggled = true;
                LabelPODPDR.Text = "POD";
            }
            else
            {
                IsEE.IsToggled = false;
                LabelPODPDR.Text = "PDR";
            }

            SlideMenu = new Argon.SlideUpMenu.UserPanelMenuView();
            TopBar.MenuCommand = new Command(() =>
            {
                ShowMenu();
            });
        }

        /// <summary>
        /// Runs on every appearance, so coming back from a modal page fetches the data again.
        /// </summary>
        protected async override void OnAppearing()
        {
            Utilities.ShowLoader();
            result = await App.restManager.getDatiFornitura(IDFornitura);
            LoadData();
            Utilities.HideLoader();
		}

        void LoadData()
        {
            // A null result from the service leaves the labels as they were.
            if (result == null)
                return;

            Distributore.Text = result.Distributore;
            TipoMisuratore.Text = result.TipoMisuratore;
            // Value and unit are joined with no separator, for example "230" and "V" give "230V".
            Tensione.Text = result.Tensione + result.UDM_Tensione;
            ClasseMisuratore.Text = result.ClasseMisuratore;
            MatricolaMisuratore.Text = result.MatricolaMisuratore;
            PotenzaImpegnata.Text = result.PotenzaImpegnata + result.UDM_Potenza;
            PotenzaDisponibile.Text = result.PotenzaDisponibile + result.UDM_Potenza;
            CodiceFiscale.Text = result.CodFiscale;
            CodiceCliente.Text = result.CodCliente;
            POD.Text = result.POD;
            TipoUtenza.Text = result.TipoUtenza;
            Consumo.Text = result.ConsContr + result.UDM_Consumo;
            RecapitoFattura.Text = result.IndirizzoFatturazione;
            CanaleInvio.Text = result.CanaleFatturazione;
            StatoDomiciliazione.Text = result.Domiciliazione;
            Email.Text = result.EmailCliente;
            ModalitaPagamento.Text = result.ModPagamento;
            Frequenza.Text = result.FrequenzaFatturazione;
        }

        void Handle_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            // Positions 0, 1 and 2 are the technical, contract and billing tabs; the selected
            // header turns black and the others gray, and any other position leaves the colors
            // unchanged.
            switch (e.NewPosition)
            {
                case 0:
                    TabTecnico.HeaderTextColor = Xamarin.Forms.Color.Black;
                    TabContratto.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    TabFatturazione.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    break;
                case 1:
                    TabTecnico.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    TabContratto.HeaderTextColor = Xamarin.Forms.Color.Black;
                    TabFatturazione.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    break;
                case 2:
                    TabTecnico.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    TabContratto.HeaderTextColor = Xamarin.Forms.Color.Gray;
                    TabFatturazione.HeaderTextColor = Xamarin.Forms.Color.Black;
                    break;
                default:
                    break;

            }
        }

        async void Goto_Invoice(System.Object sender, System.EventArgs e)
        {
            // The unboxing cast needs the resource to exist and to hold a Boolean.
            if( (Boolean)Application.Current.Resources["WebviewCustomPayments"]){
                LoadCustomWebview();
            }
            else
            {
                await Navigation.PushModalAsync(new InvoiceSelectedPage(record));
            }
        }

        async void Goto_SelfReading(System.Object sender, System.EventArgs e)
        {
                await this.Navigation.PushModalAsync(new Argon.Pages.SelfReadingSelected(record));
        }

		/// <summary>
		/// The local result hides the page's detail field, which is left untouched.
		/// </summary>
		async void LoadCustomWebview()
		{
            Models.CustomURLWebViewModel.Output result = await App.restManager.getURLCustomWebView();
            // A null response gets a fixed message, while a response without a URL shows the
            // server's ErrorMessage instead.
            if(result == null){
                await DisplayAlert("Attenzione","Non è stato possibile caricare le fatture", "Ok");
                return;
            }
            if(!String.IsNullOrEmpty(result.URL))
                await this.Navigation.PushModalAsync(new NexiWebPage(result.URL));
            else
                await DisplayAlert("Attenzione", result.ErrorMessage, "Ok");

		}
	}
}
