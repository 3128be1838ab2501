/*
 * Shows a popup whose phone and mail labels act as buttons. Tapping the phone label fetches a
 * number through the REST manager and opens the dialer. Tapping the mail label opens a contacts
 * page modally and then pops the top popup.
 */
using Argon.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.PopupMenu
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoPopupMenu
	{
		public InfoPopupMenu()
		{
			InitializeComponent();
			if (Device.RuntimePlatform == "iOS") HasSystemPadding = false;
			TapGestureRecognizer telLabelTap = new TapGestureRecognizer();
			telLabelTap.Tapped += (s, e) => { Phone_Clicked(this,EventArgs.Empty); };
			// The null-conditional skips wiring a missing label instead of throwing in the
			// constructor.
			LabelTelefono?.GestureRecognizers.Add(telLabelTap);
			TapGestureRecognizer labelMailTap = new TapGestureRecognizer();
			labelMailTap.Tapped += (s, e) => { Contacts_Clicked(this, EventArgs.Empty); };
			LabelMail?.GestureRecognizers.Add(labelMailTap);
		}

		async void Contacts_Clicked(object sender, EventArgs e)
        {
			await Navigation.PushModalAsync(new ContactsRestPage());
			await PopupNavigation.Instance.PopAsync();
        }

		async void Phone_Clicked(object sender, EventArgs e)
        {
			try
			{
				string phone = await App.restManager.getCustomProperty(Constants.CUSTOM_PROPERTY_NUM_TEL);

				if (!string.IsNullOrEmpty(phone))
				{
					PhoneDialer.Open(phone);
				}
				else
				{
					// An empty or missing number goes through the catch, so it gets the same alert
					// as a failed request.
					throw new Exception("Errore di rete");
				}
			}
			catch (Exception ex)
			{
				// The alert task is discarded, so the handler does not wait for the user to
				// dismiss it.
				_ = DisplayAlert("Attenzione", "Non è stato possibile recuperare il numero di telefono. Riprova più tardi.", "Ok");
				Console.WriteLine(ex.StackTrace);
			}

		}

	}
}
