/*
 * Lets the user submit a meter self-reading for one supply record, handling electricity or gas.
 * The constructor shows the record's identifier and address and reveals the layout that matches
 * the record type. On click, the handler validates the entries, builds the matching request with
 * the decrypted token from application properties, and sends it through the shared REST manager.
 * It then shows the reply and closes the modal page.
 */
using System;
using System.Net.Http;
using static Argon.Models.FornitureModel.Output;
using Argon.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewSelfReadingPage : ContentPage
	{
		Models.FornitureModel.Output.Record record;
		/// <summary>
		/// Set from TP_Punto; it picks both the visible layout and which request the click handler
		/// builds.
		/// </summary>
		string Type;
		public NewSelfReadingPage(Record record)
		{
			InitializeComponent();
			try
			{
				this.record = record;
				Type = record.TP_Punto;
				ID.Text = record.POD;
				Indirizzo.Text = record.IndirizzoFornitura;
				Date.Format = "dd/MM/yyyy";
			} catch(Exception e) {
				DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
				return;
			}

			//INIT
			if(Type == Constants.TipoFornitura.LUCE) {
				Layout_EE.IsVisible = true;
				Layout_GAS.IsVisible = false;
			} else {
				Layout_EE.IsVisible = false;
				Layout_GAS.IsVisible = true;
			}
		}

		/// <summary>
		/// Entries are parsed under the current culture; an empty or non-numeric field gets an
		/// error alert and nothing is sent.
		/// </summary>
		async void Handle_Clicked(object sender, System.EventArgs e)
		{
			if(Type == Constants.TipoFornitura.LUCE) {
				// All three bands must parse; the first failure stops the check and nothing is
				// sent.
				if(!double.TryParse(F1.Text, out var f1) || !double.TryParse(F2.Text, out var f2) || !double.TryParse(F3.Text, out var f3)) {
					await DisplayAlert("Errore", "Inserire una lettura valida", "OK");
					return;
				}
				var b = new Models.NewAutoletturaEEModel.Input {
					CodicePunto = record.CodPunto,
					DataLettura = Date.Date.ToString("dd/MM/yyyy"),
					FasciaF1 = f1,
					FasciaF2 = f2,
					FasciaF3 = f3,
					Token =  Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.TOKEN].ToString())
				};
				var response = await (App.restManager.setNewAutoletturaEE(b));
				// The server's text is shown as is, and the page closes whatever that text says.
				await DisplayAlert("", response, "OK");
				await Navigation.PopModalAsync();
			} else {
				if(!double.TryParse(Segnante.Text, out var segnante)) {
					await DisplayAlert("Errore", "Inserire una lettura valida", "OK");
					return;
				}
				var b = new Models.NewAutoletturaGASModel.Input {
					CodicePunto = record.CodPunto,
					DataLettura = Date.Date.ToString("dd/MM/yyyy"),
					Segnante = segnante,
					Token = Utilities.Decrypt(Xamarin.Forms.Application.Current.Properties[Constants.Properties.TOKEN].ToString())
				};
				var response = await (App.restManager.setNewAutoletturaGAS(b));
				await DisplayAlert("", response, "OK");
				await Navigation.PopModalAsync();
			}

		}
	}
}
