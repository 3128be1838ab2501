/*
 * Each time the page appears it loads the supply list, turns every returned record into a list
 * item whose button opens that record's invoice page, and re-applies any active electricity or gas
 * filter. OnAppearing fills the results field that LoadData reads.
 */
using Argon.Custom;
using static Argon.Models.FornitureModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InvoicesPage : GenericPostHomePage
	{
		Output results;

		public InvoicesPage ()
		{
			InitializeComponent();
            SetPageTitle("Fatture");
        }

		protected async override void OnAppearing()
		{
			Utils.Utilities.ShowLoader();
			results = await App.restManager.getElencoForniture();
			LoadData();
            Utils.Utilities.HideLoader();
        }

		private void LoadData()
		{
			// A null or empty result returns before SetListViewSource, so the previously shown
			// list stays on screen.
			if (results == null)
			{
				//in caso di errore del metodo
				return;
			}

			if (results.Count == 0)
			{
				//nessun dato ricevuto
				return;
			}


            List<GenericItem> temp_list = new List<GenericItem>();
            GenericItem item;
			foreach (Output.Record record in results.Records)
			{
                item = new GenericItem();
                item.Type = record.TP_Punto;
                item.ID = record.POD;
                item.Address = record.IndirizzoFornitura;
                // Any point type other than LUCE gets the gas icon.
                item.Icon = record.TP_Punto == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";
                // The foreach variable is fresh on each iteration, so every command opens its own
                // record.
                item.ButtonCommand = new Command(async () =>
				{
					await Navigation.PushModalAsync(new InvoiceSelectedPage(record));
				});
				
                temp_list.Add(item);
			}

			SetListViewSource(temp_list);
			if (luceFilter)
			{
				// The flag is cleared before the handler runs, so the handler is called with it
				// unset.
				luceFilter = false;
				Luce_Clicked(null, null);
			}
			if (gasFilter)
			{
				gasFilter = false;
				Gas_Clicked(null, null);
			}
		}
	}
}
