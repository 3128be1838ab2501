/*
 * Shows the readings fetched for one FornitureModel record, lets the user narrow them by a date
 * range, and opens the new-reading, detail, invoice and contract pages. The constructor stores the
 * record's IdFornitura and TP_Punto. Type then picks, everywhere, between the EE and GAS REST
 * calls and their Output models. OnAppearing and both date handlers fetch into the shared result
 * field and then call LoadData, which rebuilds the list and resets both date pickers from the
 * returned records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Argon.Custom;
using Xamarin.Forms.Xaml;
using Argon.Utils;
using System.Globalization;

namespace Argon.Pages
{
	public partial class SelfReadingSelected : SlideOverKit.MenuContainerPage
	{
		private int   IDFornitura;
		private string Type;
        private Models.FornitureModel.Output.Record record;
        /// <summary>
        /// Holds either an AutolettureEEModel.Output or an AutolettureGASModel.Output; LoadData
        /// casts it according to Type, so it must always match Type.
        /// </summary>
        private object result;
        public SelfReadingSelected(Models.FornitureModel.Output.Record record)
		{
			InitializeComponent();

			// If this block throws, the constructor returns before the icon, result, menu and
			// top-bar command are set, and the alert is not awaited. Type stays null, so later
			// code takes the GAS branch with IDFornitura 0.
			try
			{
                this.record = record;
                IDFornitura = record.IdFornitura;
                Type = record.TP_Punto;
                PageTitle.Text = record.POD;
			}
			catch (Exception)
			{
				DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
				return;
			}

			IconType.Source = Type == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";

            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = new Models.AutolettureEEModel.Output();
                // BtnAdd visibility is set only in the LUCE branch; for other types it keeps its
                // XAML value.
                BtnAdd.IsVisible = (Boolean)Application.Current.Resources["SelfReadingEEEnabled"];
            }
			else
            {
                result = new Models.AutolettureGASModel.Output();
            }

            SlideMenu = new SlideUpMenu.UserPanelMenuView();

			TopBar.MenuCommand = new Command(() => { ShowMenu(); });
		}

        /// <summary>
        /// Runs on every appearance, including when a modal page pushed from here closes, so the
        /// list is refetched with null dates, unlike the date handlers.
        /// </summary>
        protected override async void OnAppearing()
        {
            Utilities.ShowLoader();
            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = await App.restManager.getAutolettureEE(IDFornitura, null, null);
            }
            else
            {
                result = await App.restManager.getAutolettureGAS(IDFornitura, null, null);
            }
            LoadData();
			Utilities.HideLoader();
		}

        private void LoadData()
        {
            // A null result returns before ItemsSource is cleared, so the previous list stays on
            // screen.
            if (result == null) { return; }

            List<SelfReadingItem> items = new List<SelfReadingItem>();
            // Cleared before the empty checks below, so a result with no records shows an empty
            // list while the date pickers keep their values.
            ListView.ItemsSource = null;

            if (Type == Constants.TipoFornitura.LUCE)
            {
                if ((Models.AutolettureEEModel.Output)result == null || ((Models.AutolettureEEModel.Output)result).Records == null || ((Models.AutolettureEEModel.Output)result).Count == 0) { return; }
                    foreach (var item in ((Models.AutolettureEEModel.Output)result).Records)
                    {
                        SelfReadingItem sub = new SelfReadingItem();
                        sub.Number = item.Matricola;
                        sub.Date = item.DataAutolettura;
                        sub.Status = item.StatoAutolettura;
                        sub.Record = record;
                        sub.SelfReading = item;
                        items.Add(sub);
                    }

                ListView.ItemsSource = items;
                // The last record feeds DateFrom and the first feeds DateTo. If records run newest
                // to oldest, the pickers span the oldest to the newest reading. ParseExact throws
                // if DataAutolettura does not match Constants.DatePickerFormat.
                var last = ((Models.AutolettureEEModel.Output)result).Records.Last();
                var first = ((Models.AutolettureEEModel.Output)result).Records.First();
                DateFrom.Date = DateTime.ParseExact(last.DataAutolettura, Constants.DatePickerFormat, CultureInfo.InvariantCulture);
                DateTo.Date = DateTime.ParseExact(first.DataAutolettura, Constants.DatePickerFormat, CultureInfo.InvariantCulture);
                return;
            }

            // Same steps as the LUCE branch, applied to the GAS model.
            if ((Models.AutolettureGASModel.Output)result == null || ((Models.AutolettureGASModel.Output)result).Records == null || ((Models.AutolettureGASModel.Output)result).Count == 0) { return; }
                foreach (var item in ((Models.AutolettureGASModel.Output)result).Records)
                {
                    SelfReadingItem sub = new SelfReadingItem();
                    sub.Number = item.Matricola;
                    sub.Date = item.DataAutolettura;
                    sub.Status = item.StatoAutolettura;
                    sub.Record = record;
                    sub.SelfReading = item;
                    items.Add(sub);
                }

            ListView.ItemsSource = items;
            var last1 = ((Models.AutolettureGASModel.Output)result).Records.Last();
            var first1 = ((Models.AutolettureGASModel.Output)result).Records.First();
            DateFrom.Date = DateTime.ParseExact(last1.DataAutolettura, Constants.DatePickerFormat, CultureInfo.InvariantCulture);
            DateTo.Date = DateTime.ParseExact(first1.DataAutolettura, Constants.DatePickerFormat, CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Both date handlers do the same thing: they read both pickers and refetch with that
        /// range. LoadData then overwrites the pickers with the dates of the first and last
        /// returned records, so the shown range can narrow to the actual reading dates.
        /// </summary>
        async void Handle_DateFromSelected(object sender, FocusEventArgs e)
		{
			Utilities.ShowLoader();
			string start = DateFrom.Date.ToString(Constants.DatePickerFormat);
			string end = DateTo.Date.ToString(Constants.DatePickerFormat);

			if (Type == Constants.TipoFornitura.LUCE)
			{
                result = await App.restManager.getAutolettureEE(IDFornitura, start, end);
			}
			else
			{
                result = await App.restManager.getAutolettureGAS(IDFornitura, start, end);
			}

			LoadData();
			Utilities.HideLoader();
		}

		async void Handle_DateToSelected(object sender, FocusEventArgs e)
		{
			Utilities.ShowLoader();
			string start = DateFrom.Date.ToString(Constants.DatePickerFormat); 
			string end = DateTo.Date.ToString(Constants.DatePickerFormat);

			if (Type == Constants.TipoFornitura.LUCE)
			{
                result = await App.restManager.getAutolettureEE(IDFornitura, start, end);
			}
			else
			{
                result = await App.restManager.getAutolettureGAS(IDFornitura, start, end);
			}

			LoadData();
			Utilities.HideLoader();
		}

		async void Handle_Clicked(object sender, EventArgs e)
		{
            // When this modal closes, OnAppearing reloads the list with null dates.
            await Navigation.PushModalAsync(new NewSelfReadingPage(record));
		}

		async void Goto_Invoice(object sender, EventArgs e)
		{
			// The resource value is unboxed to bool, so the key must exist and hold a bool.
			if ((bool)Application.Current.Resources["WebviewCustomPayments"])
			{
				LoadCustomWebview();
			}
			else
			{
				await Navigation.PushModalAsync(new InvoiceSelectedPage(record));
			}
		}

		async void Goto_Contract(object sender, EventArgs e)
		{
			if ((bool)Application.Current.Resources["ContractsGrid"])
			{
				await Navigation.PushModalAsync(new ContractSelectedPage(record));

			}
			else {
				await Navigation.PushModalAsync(new ContractSelectedListPage(record));

			}
		}

        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            SelfReadingItem item = e.Item as SelfReadingItem;
            // Only items carrying both the supply record and the reading open the detail page.
            if (item.Record != null && item.SelfReading != null)
            {
                await Navigation.PushModalAsync(new SelfReadingDetailPage(item.Record, item.SelfReading));
            }
        }

		/// <summary>
		/// Called from Goto_Invoice without being awaited. A null response shows a fixed alert, and
		/// an empty URL shows the response's own ErrorMessage.
		/// </summary>
		private async void LoadCustomWebview()
		{
			Models.CustomURLWebViewModel.Output custom = await App.restManager.getURLCustomWebView();

			if (custom == null)
			{
				await this.DisplayAlert("Attenzione", "Non è stato possibile caricare le fatture", "Ok");
				return;
			}
			if (!string.IsNullOrEmpty(custom.URL))
			{
				await Navigation.PushModalAsync(new NexiWebPage(custom.URL));
			}
			else
			{
				await this.DisplayAlert("Attenzione", custom.ErrorMessage, "Ok");
			}
		}
	}
}
