/*
 * Shows the technical, contract and billing details of one supply record as three tabbed lists.
 * The constructor copies the supply id, type and POD out of the record, then sets up the icon and
 * the slide-up menu. Each time the page appears, OnAppearing wraps a REST fetch of the supply data
 * in the loader, and LoadData then fills the three ListViews from it. Tab header colours follow
 * the selected tab position. The invoice, self-reading and web page buttons open modal pages,
 * passing on the same record or a fetched URL.
 */
using System;
using static Argon.Models.DatiFornituraModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SlideOverKit;
using Argon.Utils;
using Argon.Custom;
using Xam.Plugin.TabView;

namespace Argon.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContractSelectedListPage : MenuContainerPage
	{

		/// <summary>
		/// Set once in the constructor from the record and reused by every fetch in OnAppearing.
		/// </summary>
		int IDFornitura;
		/// <summary>
		/// Decides the icon, which technical rows are added, and whether the supply identifier row
		/// is labelled POD or PDR.
		/// </summary>
		string Type;
		/// <summary>
		/// Replaced on every appearance by the REST call, and the only data source LoadData reads.
		/// </summary>
		Output result;
		Models.FornitureModel.Output.Record record;

		public ContractSelectedListPage(Models.FornitureModel.Output.Record record)
		{
			InitializeComponent();
			// If reading the record throws, an alert is shown and the constructor returns early,
			// leaving the icon, the slide menu and the menu command unset.
			try
			{
				IDFornitura = record.IdFornitura;
				this.record = record;
				Type = record.TP_Punto;
				PageTitle.Text = record.POD;
			}
			catch (Exception)
			{
				DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
				return;
			}

			// Any type other than LUCE gets the gas icon, including a null type.
			IconType.Source = Type == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";
			SlideMenu = new Argon.SlideUpMenu.UserPanelMenuView();
			TopBar.MenuCommand = new Command(() => ShowMenu());

		}

		/// <summary>
		/// Runs each time the page appears, so the data is fetched again and the lists are rebuilt
		/// on every appearance.
		/// </summary>
		protected override async void OnAppearing()
		{
			Utilities.ShowLoader();
			result = await App.restManager.getDatiFornitura(IDFornitura);
			LoadData();
			Utilities.HideLoader();
		}

		void LoadData()
		{
			// A null response leaves the lists as they were, and OnAppearing still hides the
			// loader afterwards.
			if (result == null)
			{
				return;
			}

			var listTecnico = new System.Collections.Generic.List<Custom.ContractListItem>();
			ContractListItem item;

			item = new ContractListItem { Header = "Distributore", Value = result.Distributore };
			listTecnico.Add(item);
			item = new ContractListItem { Header = "Tipo Misuratore", Value = result.TipoMisuratore };
			listTecnico.Add(item);

			// Only the meter serial number row is skipped when empty; every other row is added
			// even if its value is null or empty.
			if (!string.IsNullOrEmpty(result.MatricolaMisuratore))
			{
				item = new ContractListItem { Header = "Matricola Misuratore", Value = result.MatricolaMisuratore };
				listTecnico.Add(item);
			}

			if (Type == Constants.TipoFornitura.LUCE)
			{
				// Number and unit are joined with one space, so a Tensione of 220 with a unit of V
				// reads "220 V".
				item = new ContractListItem { Header = "Tensione", Value = result.Tensione.ToString() + " " + result.UDM_Tensione };
				listTecnico.Add(item);
				item = new ContractListItem { Header = "Potenza Impegnata", Value = result.PotenzaImpegnata.ToString() + " " + result.UDM_Potenza };
				listTecnico.Add(item);
				item = new ContractListItem { Header = "Potenza Disponibile", Value = result.PotenzaDisponibile + " " + result.UDM_Potenza };
				listTecnico.Add(item);
			}
			else
			{
				item = new ContractListItem { Header = "Classe Misuratore", Value = result.ClasseMisuratore };
				listTecnico.Add(item);
				
			}

			ListView_Tecnico.ItemsSource = listTecnico;


			var listContratto = new System.Collections.Generic.List<Custom.ContractListItem>();

			item = new ContractListItem { Header = "Codice Fiscale", Value = result.CodFiscale };
			listContratto.Add(item);
			item = new ContractListItem { Header = "Codice Cliente", Value = result.CodCliente };
			listContratto.Add(item);
			if (Type == Constants.TipoFornitura.LUCE)
			{
				item = new ContractListItem { Header = "POD", Value = result.POD };
				listContratto.Add(item);
			}
			else
			{
				// Non-LUCE supplies show the same POD field, labelled PDR instead.
				item = new ContractListItem { Header = "PDR", Value = result.POD };
				listContratto.Add(item);
			}
			item = new ContractListItem { Header = "Tipo Utenza", Value = result.TipoUtenza };
			listContratto.Add(item);
			item = new ContractListItem { Header = "Consumo annuo", Value = result.ConsContr + " " + result.UDM_Consumo };
			listContratto.Add(item);
			ListView_Contratto.ItemsSource = listContratto;

			var listFatturazione = new System.Collections.Generic.List<Custom.ContractListItem>();

			item = new ContractListItem { Header = "Recapito fattura", Value = result.IndirizzoFatturazione };
			listFatturazione.Add(item);
			item = new ContractListItem { Header = "Canale di invio", Value = result.CanaleFatturazione };
			listFatturazione.Add(item);
			item = new ContractListItem { Header = "Stato Domiciliazione", Value = result.Domiciliazione };
			listFatturazione.Add(item);
			item = new ContractListItem { Header = "Email", Value = result.EmailCliente };
			listFatturazione.Add(item);
			item = new ContractListItem { Header = "Modalità pagamento", Value = result.ModPagamento };
			listFatturazione.Add(item);
			item = new ContractListItem { Header = "Frequenza", Value = result.FrequenzaFatturazione };
			listFatturazione.Add(item);
			ListView_Fatturazione.ItemsSource = listFatturazione;
		}

		void Handle_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
		{
			// A position other than 0, 1 or 2 leaves all three header colours unchanged.
			switch (e.NewPosition)
			{
				case 0:
					TabTecnico.HeaderTextColor = Color.Black;
					TabContratto.HeaderTextColor = Color.Gray;
					TabFatturazione.HeaderTextColor = Color.Gray;
					break;
				case 1:
					TabTecnico.HeaderTextColor = Color.Gray;
					TabContratto.HeaderTextColor = Color.Black;
					TabFatturazione.HeaderTextColor = Color.Gray;
					break;
				case 2:
					TabTecnico.HeaderTextColor = Color.Gray;
					TabContratto.HeaderTextColor = Color.Gray;
					TabFatturazione.HeaderTextColor = Color.Black;
					break;
			}
		}

		async void Goto_Invoice(object sender, EventArgs e)
		{
			// The WebviewCustomPayments resource must exist and hold a bool, otherwise the lookup
			// or the cast throws.
			if ((bool)Application.Current.Resources["WebviewCustomPayments"])
			{
				LoadCustomWebview();
			}
			else
			{
				await Navigation.PushModalAsync(new InvoiceSelectedPage(record));
			}
		}

		async void Goto_SelfReading(object sender, EventArgs e)
		{
			await Navigation.PushModalAsync(new SelfReadingSelected(record));
		}

		async void LoadCustomWebview()
		{
			// The local result hides the field of the same name. A null reply shows a generic
			// alert, while an empty URL shows the server's error message instead.
			var result = await App.restManager.getURLCustomWebView();
			if (result == null)
			{
				await DisplayAlert("Attenzione", "Non è stato possibile caricare le fatture", "Ok");
				return;
			}
			if (!string.IsNullOrEmpty(result.URL))
			{
				await Navigation.PushModalAsync(new NexiWebPage(result.URL));
			}
			else
			{
				await DisplayAlert("Attenzione", result.ErrorMessage, "Ok");
			}
		}
	}
}
