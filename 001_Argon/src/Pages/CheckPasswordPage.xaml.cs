/*
 * Runs a password step that first confirms activation with the entered password, then reveals a
 * change-password layout. The change step checks that the new password matches its confirmation
 * and the pattern, encrypts all three fields and sends them. On success the app restarts at a
 * fresh root page; failed checks open a pattern popup instead of sending. The constructor flag can
 * skip straight to the change step.
 */
using System;
using System.Text.RegularExpressions;
using Argon.Custom;
using Argon.Models;
using Argon.Popup;
using Argon.Utils;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckPasswordPage : ContentPage
    {
        /// <summary>
        /// Client code from the constructor, sent with both the confirmation and change requests.
        /// </summary>
        private string CodCliente;

		/// <summary>
		/// Requires a lowercase letter, an uppercase letter, a digit and a non-word character;
		/// length 8 or more. "Abcdef1!" and "Abcdefg!1" both pass.
		/// </summary>
		private string regexPassword = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*\W)[a-zA-Z0-9\S]{8,}$";

		public CheckPasswordPage(string codCliente, bool isChangePassword)
        {
            InitializeComponent();

            this.CodCliente = codCliente;

			// When true, the confirmation step is skipped by swapping which layout is visible.
			if(isChangePassword)
			{
				Layout_CheckPassword.IsVisible = false;
				Layout_ChangePassword.IsVisible = true;
			}
		}

        private void GoBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

		private async void ConfirmPwd_Clicked(object sender, EventArgs e)
		{
			Utilities.ShowLoader();

			ConfermaAttivazioneWhiteLabel.Input p = new ConfermaAttivazioneWhiteLabel.Input();
			p.CodCliente = CodCliente;
			p.Password = Password.Text;
			p.IDFornitore = (int)Application.Current.Resources["IDFornitore"];

			var res = await App.restManager.SetConfermaAttivazioneWhiteLabel(p);
			// Item1 is the success flag and Item2 the server message shown to the user.
			if(res.Item1)
			{
				Layout_CheckPassword.IsVisible = false;
				Layout_ChangePassword.IsVisible = true;
			}
			else
			{
				await DisplayAlert("Errore", res.Item2, "OK");
			}

			Utilities.HideLoader();
		}

		private async void ChangePwd_Clicked(object sender, EventArgs e)
		{
			if (ValidatePassword())
			{
				Utilities.ShowLoader();

				CambioPasswordRegisterModel.Input p = new CambioPasswordRegisterModel.Input();
				p.Password = Utilities.EncryptPassword(OldPassword.Text);
				p.PasswordNew = Utilities.EncryptPassword(NewPassword.Text);
				p.ConfirmPassword = Utilities.EncryptPassword(ConfirmPassword.Text);
				p.IDFornitore = (int)Application.Current.Resources["IDFornitore"];
				p.CodCliente = CodCliente;

				var res = await App.restManager.SetCambioPasswordRegister(p);
				if (res.Item1)
				{
					await DisplayAlert("", res.Item2, "OK");

					// Replacing MainPage discards the whole modal and navigation stack, so the
					// user cannot go back here.
					Application.Current.MainPage = new CustomNavigationPage(new FirstScreenPage());
				}
				else
				{
					await DisplayAlert("Errore", res.Item2, "OK");
				}

				Utilities.HideLoader();
			}
			else
			{
				// No request is sent and no loader is shown on this path.
				await PopupNavigation.Instance.PushAsync(new PasswordPatternPopup());
			}
		}

		private bool ValidatePassword()
		{
			// If both fields are empty (null), they count as equal. The pattern check then fails
			// on the empty string because it needs at least eight characters.
			if(NewPassword.Text != ConfirmPassword.Text)
			{
				return false;
			}

			// Null becomes empty because Regex.IsMatch throws on null input. The pattern also
			// rejects any whitespace, so "Abcdef1! x" fails.
			if (!Regex.IsMatch(NewPassword.Text ?? string.Empty, regexPassword))
			{
				return false;
			}

			return true;
		}
	}
}
