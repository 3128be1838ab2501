/*
 * Shows the invoices of one supply in a list, fetched once when the page first appears and again
 * after either date picker handler runs, with the two picker dates as the range. Each fetch
 * replaces the shared result field, and LoadData rebuilds the list items from it and moves the
 * pickers to the emission dates of the last and first records. Paid invoices download their PDF;
 * unpaid ones open a payment choice popup when the PaymentNexiEnabled resource is true, or
 * download the PDF otherwise. Two more handlers open contract or self-reading pages for the same
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Argon.Custom;
using Argon.Utils;
using Argon.Popup;
using Rg.Plugins.Popup.Services;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceSelectedPage : SlideOverKit.MenuContainerPage
    {
        /// <summary>
        /// Keeps the initial fetch to one run, so coming back from a modal page or popup does not
        /// reload the list or reset the pickers.
        /// </summary>
        private bool _firstAppearance = true;

        private int IDFornitura;

        private Models.DatiFatturaModel.Output result;
        private Models.FornitureModel.Output.Record record;
        private bool _isNexiEnabled;
        private bool _isWebViewCustom;

        public InvoiceSelectedPage(Models.FornitureModel.Output.Record record)
        {
            InitializeComponent();

            // If reading the record throws, the constructor returns after the alert, so SlideMenu,
            // the menu command and _isNexiEnabled stay unset and _isNexiEnabled keeps its default
            // of false.
            try
            {
                this.record = record;
                IDFornitura = record.IdFornitura;
                PageTitle.Text = record.POD;
                IconType.Source = record.TP_Punto == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
                return;
            }

            SlideMenu = new Argon.SlideUpMenu.UserPanelMenuView();
            TopBar.MenuCommand = new Command(() => { ShowMenu(); });

            // An unboxing cast, so the resource has to hold a bool.
            _isNexiEnabled = (bool)Application.Current.Resources["PaymentNexiEnabled"];
        }

        protected async override void OnAppearing()
        {
            if (_firstAppearance)
            {
                _firstAppearance = false;
                Utilities.ShowLoader();
                // Passing null for both dates asks for the invoices with no range.
                result = await App.restManager.getDatiFattura(IDFornitura, null, null);
                LoadData();
                Utilities.HideLoader();
            }
        }

        void LoadData()
        {
            // A null result (an error, already shown) leaves the previous list and picker dates
            // untouched; an empty one empties the list and keeps the picker dates.
            if (result == null) return;
            ListView.ItemsSource = null;
            if (result.Count == 0) return;
            List<InvoiceItem> pivotItems = new List<InvoiceItem>();

            if (result == null || result.Records == null)
            {
                return;
            }

            foreach (var invoice in result.Records)
            {
                InvoiceItem item = new InvoiceItem();
                item.Number = invoice.NumFattura;
                // Any state other than paid is shown with the formatted unpaid label.
                item.Status = invoice.Stato.Equals(Constants.StatoFattura.PAGATA) ? invoice.Stato : Constants.StatoFattura.DA_PAGARE_FORMATTED;
                // The more-actions icon appears only for unpaid invoices with Nexi enabled; every
                // other case shows the PDF icon.
                item.Icon = _isNexiEnabled ? invoice.Stato.Equals(Constants.StatoFattura.PAGATA) ? "PDF.png" : "BtnMoreActions.png" : "PDF.png";
                item.StatusColor = invoice.Stato.Equals(Constants.StatoFattura.PAGATA) ? Color.Green : Color.Red;
                // The amount is joined to the euro sign as it comes, with no number formatting.
                item.Amount = invoice.Importo + "€";
                item.Expiration = invoice.DataScadenza;


                // Each lambda captures the foreach variable, which is new on every pass, so each
                // button acts on its own invoice.
                item.ButtonCommand = invoice.Stato.Equals(Constants.StatoFattura.PAGATA) ? new Command(async () =>
                {
                    Utilities.ShowLoader();
                    await App.restManager.getPDFDocumento(invoice.IDDocumento.ToString());
                    Utilities.HideLoader();
                }) : new Command(async () =>
                {
                    // The flag is read when the button is pressed, not when the list was built.
                    if (_isNexiEnabled)
                    {
                        await PopupNavigation.Instance.PushAsync(new InvoiceChoicePopup(invoice), true);


                    }
                    else {
                        Utilities.ShowLoader();
                        await App.restManager.getPDFDocumento(invoice.IDDocumento.ToString());
                        Utilities.HideLoader();
                    }
                });

                pivotItems.Add(item);
            }
            ListView.ItemsSource = pivotItems;

            // DateFrom takes the last record's emission date and DateTo the first's. ParseExact
            // throws if a DataEmissione value does not match DatePickerFormat.
            var LastInvoice = result.Records.Last();
            var FirstInvoice = result.Records.First();

            DateFrom.Date = DateTime.ParseExact(LastInvoice.DataEmissione, Constants.DatePickerFormat, System.Globalization.CultureInfo.InvariantCulture);
            DateTo.Date = DateTime.ParseExact(FirstInvoice.DataEmissione, Constants.DatePickerFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        private async void Handle_DateFromSelected(object sender, FocusEventArgs e)
        {
            Utilities.ShowLoader();
            // The chosen date comes from the sender and the other bound from the DateTo field, so
            // the range always spans both pickers.
            string _isoDateFrom = ((Argon.Custom.BorderlessDatePicker)sender).Date.ToString(Constants.DatePickerFormat);
            string _isoDateTo = DateTo.Date.ToString(Constants.DatePickerFormat);

            result = await App.restManager.getDatiFattura(IDFornitura, _isoDateFrom, _isoDateTo);
            LoadData();
            Utilities.HideLoader();
        }

        private async void Handle_DateToSelected(object sender, FocusEventArgs e)
        {
            Utilities.ShowLoader();
            BorderlessDatePicker _datePick = (Argon.Custom.BorderlessDatePicker)sender;
            string _isoDateFrom = DateFrom.Date.ToString(Constants.DatePickerFormat);
            // Mirrors the other handler: the start comes from DateFrom and the end from the picker
            // that fired.
            string _isoDateTo = _datePick.Date.ToString(Constants.DatePickerFormat);

            result = await App.restManager.getDatiFattura(IDFornitura, _isoDateFrom, _isoDateTo);
            LoadData();
            Utilities.HideLoader();
        }

        async void Goto_Contract(System.Object sender, System.EventArgs e)
        {

            // The ContractsGrid resource chooses between the grid and the list contract page. Both
            // pages are given the same record.
            if ((bool)Application.Current.Resources["ContractsGrid"])
            {
                await Navigation.PushModalAsync(new ContractSelectedPage(this.record));
                return;
            }
            else
            {
                await Navigation.PushModalAsync(new ContractSelectedListPage(this.record));
            }
        }

        async void Goto_SelfReading(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new SelfReadingSelected(this.record));
        }
    }
}
